// Stand-in for GMap.NET written for this project (the real library is not served by any
// registry here). A map control that draws no tiles: it keeps the map type by name and
// paints its overlays (polygons, routes, markers, tooltips) in Web Mercator pixels around
// Position at Zoom, with the selected area, centre cross and scale bar. Mouse: drag with
// DragButton to pan (not when the press is on a marker), wheel to zoom at the cursor.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GMap.NET.Internals;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public class GMapControl : UserControl
    {
        PointLatLng position = new PointLatLng(0, 0);
        double zoom = 2;
        GMapProvider mapProvider = EmptyProvider.Instance;
        RectLatLng selectedArea;
        bool showCenter = true, scaleInfo;
        bool dragging, handCursor;
        Point dragStart;
        double dragCx, dragCy;

        public GMapControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Overlays.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (GMapOverlay o in e.NewItems) o.Control = this;
                Invalidate();
            };
        }

        /// <summary>Raised only once the control has a window handle, like the library's "started" map.</summary>
        public event PositionChanged OnPositionChanged;
        public event MapZoomChanged OnMapZoomChanged;
        public event MapDrag OnMapDrag;
        public event MapTypeChanged OnMapTypeChanged;

        bool Started { get { return IsHandleCreated && !IsDisposed; } }

        /// <summary>Repaints soon; callable from any thread (overlay and marker changes use it).</summary>
        internal void Repaint()
        {
            if (!IsHandleCreated) return;
            if (InvokeRequired) BeginInvoke((MethodInvoker)Invalidate);
            else Invalidate();
        }

        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();
        public GMaps Manager { get { return Singleton<GMaps>.Instance; } }
        public MouseButtons DragButton { get; set; } = MouseButtons.Right;
        public bool CanDragMap { get; set; } = true;
        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 17;
        public Pen ScalePen { get; set; } = new Pen(Color.Blue, 1);

        public bool ShowCenter { get { return showCenter; } set { showCenter = value; Invalidate(); } }
        public bool MapScaleInfoEnabled { get { return scaleInfo; } set { scaleInfo = value; Invalidate(); } }
        public RectLatLng SelectedArea { get { return selectedArea; } set { selectedArea = value; Invalidate(); } }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                if (value == position) return;
                position = value;
                Invalidate();
                if (Started) OnPositionChanged?.Invoke(position);
            }
        }

        public double Zoom
        {
            get { return zoom; }
            set
            {
                double z = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (z == zoom) return;
                zoom = z;
                Invalidate();
                if (Started) OnMapZoomChanged?.Invoke();
            }
        }

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set
            {
                if (value == null || value == mapProvider) return;
                mapProvider = value;
                Invalidate();
                if (Started) OnMapTypeChanged?.Invoke(value);
            }
        }

        /// <summary>The geographic rectangle currently shown.</summary>
        public RectLatLng ViewArea
        {
            get
            {
                PointLatLng tl = FromLocalToLatLng(0, 0), br = FromLocalToLatLng(Width, Height);
                return RectLatLng.FromLTRB(tl.Lng, tl.Lat, br.Lng, br.Lat);
            }
        }

        #region Projection between geographic and local coordinates
        void CenterPixel(out double cx, out double cy) { MercatorProjection.ToPixel(position, zoom, out cx, out cy); }

        void ToLocal(PointLatLng p, out double x, out double y)
        {
            double cx, cy;
            CenterPixel(out cx, out cy);
            MercatorProjection.ToPixel(p, zoom, out x, out y);
            x += Width / 2 - cx;
            y += Height / 2 - cy;
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            double x, y;
            ToLocal(point, out x, out y);
            return new GPoint((long)Math.Round(x), (long)Math.Round(y));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            double cx, cy;
            CenterPixel(out cx, out cy);
            return MercatorProjection.FromPixel(cx + x - Width / 2, cy + y - Height / 2, zoom);
        }
        #endregion

        #region Zooming to fit
        /// <summary>Centres on rect and takes the largest zoom (MinZoom..MaxZoom) at which it fits.</summary>
        public bool SetZoomToFitRect(RectLatLng rect)
        {
            if (rect.IsEmpty) return false;
            PointLatLng tl = new PointLatLng(rect.Top, rect.Left), br = new PointLatLng(rect.Bottom, rect.Right);
            int z = MaxZoom;
            double x1, y1, x2, y2;
            for (; ; z--)
            {
                MercatorProjection.ToPixel(tl, z, out x1, out y1);
                MercatorProjection.ToPixel(br, z, out x2, out y2);
                if (z <= MinZoom || (Math.Abs(x2 - x1) <= Width && Math.Abs(y2 - y1) <= Height)) break;
            }
            Position = MercatorProjection.FromPixel((x1 + x2) / 2, (y1 + y2) / 2, z);
            Zoom = z;
            return true;
        }

        /// <summary>Fits the visible markers of the overlay with this id (all overlays when null).</summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            double left = double.MaxValue, right = double.MinValue, top = double.MinValue, bottom = double.MaxValue;
            foreach (GMapOverlay o in Overlays)
            {
                if ((overlayId != null && o.Id != overlayId) || !o.IsVisibile) continue;
                foreach (GMapMarker m in o.Markers)
                {
                    if (!m.IsVisible) continue;
                    left = Math.Min(left, m.Position.Lng); right = Math.Max(right, m.Position.Lng);
                    top = Math.Max(top, m.Position.Lat); bottom = Math.Min(bottom, m.Position.Lat);
                }
            }
            return left <= right && SetZoomToFitRect(RectLatLng.FromLTRB(left, top, right, bottom));
        }
        #endregion

        #region Mouse
        /// <summary>Sets IsMouseOver of every marker for the pointer at pt; true when over any.</summary>
        bool UpdateMouseOver(Point pt, bool inside)
        {
            bool any = false, changed = false;
            foreach (GMapOverlay o in Overlays)
                foreach (GMapMarker m in o.Markers)
                {
                    bool over = inside && o.IsVisibile && m.IsVisible && m.LocalArea.Contains(pt);
                    if (over != m.IsMouseOver) { m.IsMouseOver = over; changed = true; }
                    any |= over;
                }
            if (changed) Invalidate();
            if (any && !handCursor) { Cursor = Cursors.Hand; handCursor = true; }
            else if (!any && handCursor) { Cursor = Cursors.Default; handCursor = false; }
            return any;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            bool overMarker = UpdateMouseOver(e.Location, true);
            if (!overMarker && e.Button == DragButton && CanDragMap)
            {
                dragging = true;
                dragStart = e.Location;
                CenterPixel(out dragCx, out dragCy);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging && CanDragMap)
            {
                Position = MercatorProjection.FromPixel(dragCx - (e.X - dragStart.X), dragCy - (e.Y - dragStart.Y), zoom);
                if (Started) OnMapDrag?.Invoke();
            }
            else
            {
                UpdateMouseOver(e.Location, true);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragging = false;
            UpdateMouseOver(e.Location, true);
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!dragging) UpdateMouseOver(Point.Empty, false);
            base.OnMouseLeave(e);
        }

        /// <summary>One zoom level per wheel notch, keeping the point under the cursor in place.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            PointLatLng under = FromLocalToLatLng(e.X, e.Y);
            double old = zoom;
            // This stub keeps the point under the cursor fixed, whereas GMap.NET's default wheel
            // mode moves the map so that the point under the cursor becomes the centre.
            Zoom = Math.Round(zoom) + Math.Sign(e.Delta);
            if (zoom != old && !dragging)
            {
                double x, y;
                MercatorProjection.ToPixel(under, zoom, out x, out y);
                Position = MercatorProjection.FromPixel(x - (e.X - Width / 2), y - (e.Y - Height / 2), zoom);
            }
            base.OnMouseWheel(e);
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // GDI+ misbehaves with huge coordinates, so shapes are clipped to a margin around the view
            RectangleF bounds = new RectangleF(-1000, -1000, Width + 2000, Height + 2000);
            Rectangle markerBounds = Rectangle.Inflate(ClientRectangle, 200, 200);

            foreach (GMapOverlay o in Overlays)
            {
                if (!o.IsVisibile) continue;
                foreach (GMapPolygon p in o.Polygons)
                {
                    if (!p.IsVisible || p.Points.Count < 3) continue;
                    PointF[] pts = ClipPolygon(Locals(p.Points), bounds);
                    if (pts.Length < 3) continue;
                    if (p.Fill != null) g.FillPolygon(p.Fill, pts);
                    if (p.Stroke != null) g.DrawPolygon(p.Stroke, pts);
                }
                foreach (GMapRoute r in o.Routes)
                {
                    if (!r.IsVisible || r.Stroke == null) continue;
                    List<double[]> pts = Locals(r.Points);
                    for (int i = 1; i < pts.Count; i++)
                    {
                        double x0 = pts[i - 1][0], y0 = pts[i - 1][1], x1 = pts[i][0], y1 = pts[i][1];
                        if (ClipSegment(ref x0, ref y0, ref x1, ref y1, bounds))
                            g.DrawLine(r.Stroke, (float)x0, (float)y0, (float)x1, (float)y1);
                    }
                }
                foreach (GMapMarker m in o.Markers)
                    if (m.IsVisible && markerBounds.IntersectsWith(m.LocalArea)) m.OnRender(g);
            }

            // tooltips last, above every overlay
            foreach (GMapOverlay o in Overlays)
            {
                if (!o.IsVisibile) continue;
                foreach (GMapMarker m in o.Markers)
                {
                    if (!m.IsVisible || m.ToolTip == null || string.IsNullOrEmpty(m.ToolTipText)) continue;
                    if (m.ToolTipMode == MarkerTooltipMode.Always || (m.ToolTipMode == MarkerTooltipMode.OnMouseOver && m.IsMouseOver))
                        if (markerBounds.IntersectsWith(m.LocalArea)) m.ToolTip.OnRender(g);
                }
            }

            if (!selectedArea.IsEmpty)
            {
                GPoint a = FromLatLngToLocal(new PointLatLng(selectedArea.Top, selectedArea.Left));
                GPoint b = FromLatLngToLocal(new PointLatLng(selectedArea.Bottom, selectedArea.Right));
                Rectangle r = Rectangle.FromLTRB((int)Math.Min(a.X, b.X), (int)Math.Min(a.Y, b.Y), (int)Math.Max(a.X, b.X), (int)Math.Max(a.Y, b.Y));
                using (Brush fill = new SolidBrush(Color.FromArgb(33, Color.RoyalBlue))) g.FillRectangle(fill, r);
                using (Pen pen = new Pen(Color.FromArgb(150, Color.RoyalBlue), 1)) g.DrawRectangle(pen, r);
            }

            if (showCenter)
            {
                int cx = Width / 2, cy = Height / 2;
                g.DrawLine(Pens.Red, cx - 5, cy, cx + 5, cy);
                g.DrawLine(Pens.Red, cx, cy - 5, cx, cy + 5);
            }

            if (scaleInfo && ScalePen != null) DrawScale(g);

            base.OnPaint(e);
        }

        void DrawScale(Graphics g)
        {
            double metersPerPixel = Math.Cos(position.Lat * Math.PI / 180) * 2 * Math.PI * MercatorProjection.EarthRadiusKm * 1000
                                    / MercatorProjection.MapSize(zoom);
            if (metersPerPixel <= 0 || Height < 40) return;
            double target = metersPerPixel * 100, step = Math.Pow(10, Math.Floor(Math.Log10(target)));
            double meters = target / step >= 5 ? 5 * step : target / step >= 2 ? 2 * step : step;
            int px = (int)(meters / metersPerPixel), x = 10, y = Height - 10;
            g.DrawLine(ScalePen, x, y, x + px, y);
            g.DrawLine(ScalePen, x, y - 5, x, y);
            g.DrawLine(ScalePen, x + px, y - 5, x + px, y);
            string text = meters >= 1000 ? string.Format("{0:0.##} km", meters / 1000) : string.Format("{0:0} m", meters);
            using (Brush b = new SolidBrush(ScalePen.Color)) g.DrawString(text, Font, b, x + 2, y - 5 - Font.Height);
        }

        List<double[]> Locals(List<PointLatLng> points)
        {
            List<double[]> list = new List<double[]>(points.Count);
            foreach (PointLatLng p in points)
            {
                double x, y;
                ToLocal(p, out x, out y);
                list.Add(new[] { x, y });
            }
            return list;
        }

        /// <summary>Liang-Barsky clipping of a segment to r; false when nothing is left.</summary>
        static bool ClipSegment(ref double x0, ref double y0, ref double x1, ref double y1, RectangleF r)
        {
            double dx = x1 - x0, dy = y1 - y0, t0 = 0, t1 = 1;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { x0 - r.Left, r.Right - x0, y0 - r.Top, r.Bottom - y0 };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0) { if (q[i] < 0) return false; continue; }
                double t = q[i] / p[i];
                if (p[i] < 0) { if (t > t1) return false; if (t > t0) t0 = t; }
                else { if (t < t0) return false; if (t < t1) t1 = t; }
            }
            double sx = x0, sy = y0;
            x0 = sx + t0 * dx; y0 = sy + t0 * dy;
            x1 = sx + t1 * dx; y1 = sy + t1 * dy;
            return true;
        }

        /// <summary>Sutherland-Hodgman clipping of a polygon to r.</summary>
        static PointF[] ClipPolygon(List<double[]> pts, RectangleF r)
        {
            double[] limit = { r.Left, r.Right, r.Top, r.Bottom };
            for (int edge = 0; edge < 4 && pts.Count > 0; edge++)
            {
                int axis = edge < 2 ? 0 : 1;
                bool low = edge % 2 == 0;
                Func<double[], bool> inside = v => low ? v[axis] >= limit[edge] : v[axis] <= limit[edge];
                List<double[]> output = new List<double[]>();
                double[] prev = pts[pts.Count - 1];
                foreach (double[] cur in pts)
                {
                    bool curIn = inside(cur), prevIn = inside(prev);
                    if (curIn != prevIn)
                    {
                        double t = (limit[edge] - prev[axis]) / (cur[axis] - prev[axis]);
                        output.Add(new[] { prev[0] + t * (cur[0] - prev[0]), prev[1] + t * (cur[1] - prev[1]) });
                    }
                    if (curIn) output.Add(cur);
                    prev = cur;
                }
                pts = output;
            }
            return pts.ConvertAll(v => new PointF((float)v[0], (float)v[1])).ToArray();
        }
        #endregion
    }
}
