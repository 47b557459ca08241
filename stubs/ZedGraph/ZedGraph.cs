// Stand-in for the ZedGraph charting library, written for this project.
// Only what RadioNetworkEditor uses: a control that paints line/symbol curves on
// a linear or date (OLE automation date) X axis and a linear Y axis, with auto
// scaling, grids, title, legend, point-value tooltips, wheel zoom and drag pan.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZedGraph
{
    /// <summary>
    /// ZedGraph's SymbolType also has HDash, VDash and UserDefined; this stub has no such symbols.
    /// </summary>
    public enum SymbolType { Square, Diamond, Triangle, Circle, XCross, Plus, Star, TriangleDown, Default, None }

    /// <summary>
    /// Only linear and date axes exist in this stub, while ZedGraph also offers Log, Text, Ordinal
    /// and other axis types.
    /// </summary>
    public enum AxisType { Linear, Date }

    public class PointPair
    {
        public double X, Y;
        public PointPair(double x, double y) { X = x; Y = y; }
        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }

    /// <summary>
    /// In ZedGraph, IPointList also extends ICloneable; this stub asks only for Count and the
    /// indexer.
    /// </summary>
    public interface IPointList
    {
        int Count { get; }
        PointPair this[int index] { get; }
    }

    public class PointPairList : List<PointPair>, IPointList
    {
        public void Add(double x, double y) { Add(new PointPair(x, y)); }
    }

    /// <summary>A date stored as an OLE automation date (days since 1899-12-30).</summary>
    public struct XDate
    {
        public double XLDate;
        public XDate(DateTime dt) { XLDate = dt.ToOADate(); }
        public DateTime DateTime { get { return DateTime.FromOADate(XLDate); } }
        public static implicit operator double(XDate d) { return d.XLDate; }
        public override string ToString() { return DateTime.ToString(); }
    }

    public class Fill
    {
        public Color Color1, Color2;
        public float Angle;
        public bool IsVisible;
        public Fill() { }
        public Fill(Color color) { Color1 = Color2 = color; IsVisible = true; }
        public Fill(Color color1, Color color2, float angle) { Color1 = color1; Color2 = color2; Angle = angle; IsVisible = true; }

        internal void Draw(Graphics g, RectangleF r)
        {
            if (!IsVisible || r.Width <= 0 || r.Height <= 0) return;
            if (Color1 == Color2) { using (var b = new SolidBrush(Color1)) g.FillRectangle(b, r); return; }
            using (var b = new LinearGradientBrush(r, Color1, Color2, Angle)) g.FillRectangle(b, r);
        }
    }

    public class Label
    {
        public string Text;
        public bool IsVisible = true;
        internal bool Shows { get { return IsVisible && !string.IsNullOrEmpty(Text); } }
    }

    public class Legend { public bool IsVisible = true; }
    public class Chart { public Fill Fill = new Fill(Color.White); }
    public class MajorGrid { public bool IsVisible; }
    public class MinorTic { public float Size = 2.5f; }
    public class MajorTic { public float Size = 5f; }
    public class Line { public bool IsVisible = true; public float Width = 1f; public Color Color; }
    public class Symbol
    {
        public SymbolType Type;
        public float Size = 7f;
        public bool IsVisible = true;
        public Fill Fill = new Fill();
    }

    /// <summary>Axis range and labelling. Setting Min/Max turns off the matching auto flag.</summary>
    public class Scale
    {
        internal double min = 0, max = 1, step = 0.1;
        internal string format;
        public bool MinAuto = true, MaxAuto = true, MajorStepAuto = true;
        public double Min { get { return min; } set { min = value; MinAuto = false; } }
        public double Max { get { return max; } set { max = value; MaxAuto = false; } }
        public string Format { get { return format; } set { format = value; } }
    }

    public class Axis
    {
        public Label Title = new Label();
        public Scale Scale = new Scale();
        public AxisType Type = AxisType.Linear;
        public MajorGrid MajorGrid = new MajorGrid();
        public MajorTic MajorTic = new MajorTic();
        public MinorTic MinorTic = new MinorTic();

        static readonly double[] dateSteps = {
            1 / 86400.0, 5 / 86400.0, 15 / 86400.0, 30 / 86400.0, 1 / 1440.0, 5 / 1440.0, 15 / 1440.0, 30 / 1440.0,
            1 / 24.0, 3 / 24.0, 6 / 24.0, 12 / 24.0, 1, 2, 7, 14, 30, 91, 182, 365 };

        internal double NiceStep(double range)
        {
            double raw = range / 7;
            if (!(raw > 0)) return 1;
            if (Type == AxisType.Date && raw <= 365)
            {
                foreach (double s in dateSteps) if (s >= raw) return s;
            }
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / mag;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * mag;
        }

        /// <summary>Sets the auto parts of the scale from the data range (NaN when there is no data).</summary>
        internal void AutoScale(double dataMin, double dataMax)
        {
            Scale s = Scale;
            if (double.IsNaN(dataMin))
            {
                if (Type == AxisType.Date) { dataMin = DateTime.Today.ToOADate(); dataMax = dataMin + 1; }
                else { dataMin = 0; dataMax = 1; }
            }
            double lo = s.MinAuto ? dataMin : s.min, hi = s.MaxAuto ? dataMax : s.max;
            if (hi <= lo)
            {
                double d = Type == AxisType.Date ? 1 / 24.0 : Math.Max(Math.Abs(lo) * 0.1, 1);
                if (s.MinAuto) lo -= d;
                if (s.MaxAuto || hi < lo + d) hi = lo + 2 * d;
            }
            double step = s.MajorStepAuto ? NiceStep(hi - lo) : s.step;
            if (s.MinAuto) s.min = Math.Floor(lo / step + 1e-9) * step;
            if (s.MaxAuto) s.max = Math.Ceiling(hi / step - 1e-9) * step;
            if (s.MajorStepAuto) s.step = NiceStep(s.max - s.min);
        }

        internal List<double> Ticks()
        {
            var list = new List<double>();
            double step = Scale.MajorStepAuto ? NiceStep(Scale.max - Scale.min) : Scale.step;
            if (!(step > 0) || !(Scale.max > Scale.min) || (Scale.max - Scale.min) / step > 1000) return list;
            for (double v = Math.Ceiling(Scale.min / step - 1e-9) * step; v <= Scale.max + step * 1e-9; v += step)
                list.Add(Math.Abs(v) < step * 1e-9 ? 0 : v);
            return list;
        }

        internal string FormatValue(double v, List<double> ticks)
        {
            if (Type == AxisType.Date)
            {
                if (v < -657434 || v > 2958465) return "";
                string fmt = Scale.format;
                if (string.IsNullOrEmpty(fmt))
                {
                    double step = ticks.Count > 1 ? ticks[1] - ticks[0] : 1;
                    fmt = step >= 365 ? "yyyy" : step >= 1 ? "dd-MMM" : step >= 1 / 1440.0 ? "MMM-dd HH:mm" : "HH:mm:ss";
                }
                return DateTime.FromOADate(v).ToString(fmt);
            }
            if (!string.IsNullOrEmpty(Scale.format)) return v.ToString(Scale.format);
            double st = ticks.Count > 1 ? ticks[1] - ticks[0] : 1;
            int dec = Math.Max(0, Math.Min(10, -(int)Math.Floor(Math.Log10(st) + 1e-9)));
            return v.ToString("F" + dec);
        }
    }

    public class CurveItem
    {
        public Label Label = new Label();
        public IPointList Points;
        public Color Color;
        public bool IsVisible = true;
        public CurveItem(string label, IPointList points, Color color) { Label.Text = label; Points = points; Color = color; }
    }

    public class LineItem : CurveItem
    {
        public Line Line = new Line();
        public Symbol Symbol = new Symbol();
        public LineItem(string label, IPointList points, Color color, SymbolType symbolType) : base(label, points, color)
        {
            Line.Color = color;
            Symbol.Type = symbolType == SymbolType.Default ? SymbolType.Square : symbolType;
            Symbol.IsVisible = symbolType != SymbolType.None;
        }
    }

    public class CurveList : List<CurveItem> { }

    public class GraphPane
    {
        public Label Title = new Label();
        public Legend Legend = new Legend();
        public Chart Chart = new Chart();
        public Fill Fill = new Fill(Color.White);
        public Axis XAxis = new Axis(), YAxis = new Axis();
        public CurveList CurveList = new CurveList();
        /// <summary>Kept for callers; fonts are never scaled here.</summary>
        public bool IsFontsScaled = true;
        internal RectangleF chartRect;

        public LineItem AddCurve(string label, IPointList points, Color color, SymbolType symbolType)
        {
            var li = new LineItem(label, points, color, symbolType);
            CurveList.Add(li);
            return li;
        }

        /// <summary>Recomputes the auto parts of both axis scales from the curve data.</summary>
        public void AxisChange()
        {
            double x0 = double.NaN, x1 = double.NaN, y0 = double.NaN, y1 = double.NaN;
            foreach (CurveItem c in CurveList)
            {
                if (!c.IsVisible || c.Points == null) continue;
                for (int i = 0; i < c.Points.Count; i++)
                {
                    PointPair p = c.Points[i];
                    if (!IsFinite(p.X) || !IsFinite(p.Y)) continue;
                    if (!(p.X >= x0)) x0 = p.X; if (!(p.X <= x1)) x1 = p.X;
                    if (!(p.Y >= y0)) y0 = p.Y; if (!(p.Y <= y1)) y1 = p.Y;
                }
            }
            XAxis.AutoScale(x0, x1);
            YAxis.AutoScale(y0, y1);
        }

        internal static bool IsFinite(double d) { return !double.IsNaN(d) && !double.IsInfinity(d); }

        internal float ToPx(double x) { Scale s = XAxis.Scale; return chartRect.Left + (float)((x - s.min) / (s.max - s.min) * chartRect.Width); }
        internal float ToPy(double y) { Scale s = YAxis.Scale; return chartRect.Bottom - (float)((y - s.min) / (s.max - s.min) * chartRect.Height); }
        internal double FromPx(float px) { Scale s = XAxis.Scale; return s.min + (px - chartRect.Left) / chartRect.Width * (s.max - s.min); }
        internal double FromPy(float py) { Scale s = YAxis.Scale; return s.min + (chartRect.Bottom - py) / chartRect.Height * (s.max - s.min); }

        public void Draw(Graphics g, Rectangle bounds, Font font)
        {
            Fill.Draw(g, bounds);
            RectangleF r = RectangleF.Inflate(bounds, -8, -8);
            if (r.Width < 40 || r.Height < 40) return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float fh = font.GetHeight(g);
            using (var bold = new Font(font.FontFamily, font.Size * 1.3f, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center })
            {
                if (Title.Shows) { g.DrawString(Title.Text, bold, Brushes.Black, new RectangleF(r.Left, r.Top, r.Width, bold.GetHeight(g)), sf); r.Y += bold.GetHeight(g) + 4; r.Height -= bold.GetHeight(g) + 4; }
                if (Legend.IsVisible) { float h = DrawLegend(g, font, r); r.Y += h; r.Height -= h; }
                if (XAxis.Title.Shows) { r.Height -= fh + 2; g.DrawString(XAxis.Title.Text, font, Brushes.Black, new RectangleF(r.Left, r.Bottom + 2, r.Width, fh), sf); }
                if (YAxis.Title.Shows)
                {
                    var st = g.Save();
                    g.TranslateTransform(r.Left, r.Top + r.Height / 2);
                    g.RotateTransform(-90);
                    g.DrawString(YAxis.Title.Text, font, Brushes.Black, new RectangleF(-r.Height / 2, 0, r.Height, fh), sf);
                    g.Restore(st);
                    r.X += fh + 2; r.Width -= fh + 2;
                }
            }
            List<double> xt = XAxis.Ticks(), yt = YAxis.Ticks();
            float yLabelW = 0;
            var ylab = new List<string>();
            foreach (double v in yt) { string s = YAxis.FormatValue(v, yt); ylab.Add(s); yLabelW = Math.Max(yLabelW, g.MeasureString(s, font).Width); }
            r.X += yLabelW + 4; r.Width -= yLabelW + 4;
            r.Height -= fh + 4;
            float xLabelW = 0;
            var xlab = new List<string>();
            foreach (double v in xt) { string s = XAxis.FormatValue(v, xt); xlab.Add(s); xLabelW = Math.Max(xLabelW, g.MeasureString(s, font).Width); }
            float needLeft = bounds.Left + xLabelW / 2 + 2 - r.Left; // room for the first X label
            if (needLeft > 0) { r.X += needLeft; r.Width -= needLeft; }
            float needTop = bounds.Top + fh / 2 + 2 - r.Top; // room for the top Y label
            if (needTop > 0) { r.Y += needTop; r.Height -= needTop; }
            r.Width -= xLabelW / 2; // room for the last X label
            if (r.Width < 10 || r.Height < 10) return;
            chartRect = r;
            Chart.Fill.Draw(g, r);
            bool okX = XAxis.Scale.max > XAxis.Scale.min, okY = YAxis.Scale.max > YAxis.Scale.min;

            using (var grid = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
            using (var sfc = new StringFormat { Alignment = StringAlignment.Center })
            using (var sfr = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            {
                if (okX)
                {
                    float spacing = xt.Count > 1 ? Math.Abs(ToPx(xt[1]) - ToPx(xt[0])) : r.Width;
                    int every = Math.Max(1, (int)Math.Ceiling((xLabelW + 6) / Math.Max(spacing, 1)));
                    for (int i = 0; i < xt.Count; i++)
                    {
                        float px = ToPx(xt[i]);
                        if (XAxis.MajorGrid.IsVisible) g.DrawLine(grid, px, r.Top, px, r.Bottom);
                        g.DrawLine(Pens.Black, px, r.Bottom, px, r.Bottom - XAxis.MajorTic.Size);
                        if (i % every == 0) g.DrawString(xlab[i], font, Brushes.Black, px, r.Bottom + 3, sfc);
                    }
                    DrawMinorTics(g, XAxis, xt, true);
                }
                if (okY)
                {
                    float spacing = yt.Count > 1 ? Math.Abs(ToPy(yt[1]) - ToPy(yt[0])) : r.Height;
                    int every = Math.Max(1, (int)Math.Ceiling((fh + 2) / Math.Max(spacing, 1)));
                    for (int i = 0; i < yt.Count; i++)
                    {
                        float py = ToPy(yt[i]);
                        if (YAxis.MajorGrid.IsVisible) g.DrawLine(grid, r.Left, py, r.Right, py);
                        g.DrawLine(Pens.Black, r.Left, py, r.Left + YAxis.MajorTic.Size, py);
                        if (i % every == 0) g.DrawString(ylab[i], font, Brushes.Black, r.Left - 3, py, sfr);
                    }
                    DrawMinorTics(g, YAxis, yt, false);
                }
            }
            g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
            if (!okX || !okY) return;

            var clip = g.Clip;
            g.SetClip(r);
            foreach (CurveItem c in CurveList)
            {
                var li = c as LineItem;
                // Curves that are not LineItem are skipped here, whereas ZedGraph draws every
                // CurveItem kind, such as bars.
                if (!c.IsVisible || c.Points == null || li == null) continue;
                var pts = new List<PointF>();
                for (int i = 0; i < c.Points.Count; i++)
                {
                    PointPair p = c.Points[i];
                    if (!IsFinite(p.X) || !IsFinite(p.Y)) { DrawLine(g, li, pts); pts.Clear(); continue; }
                    // keep coordinates in a range GDI+ accepts
                    pts.Add(new PointF(Math.Max(-1e5f, Math.Min(1e5f, ToPx(p.X))), Math.Max(-1e5f, Math.Min(1e5f, ToPy(p.Y)))));
                }
                DrawLine(g, li, pts);
                if (li.Symbol.IsVisible)
                    for (int i = 0; i < c.Points.Count; i++)
                    {
                        PointPair p = c.Points[i];
                        if (IsFinite(p.X) && IsFinite(p.Y)) DrawSymbol(g, li.Symbol, c.Color, ToPx(p.X), ToPy(p.Y));
                    }
            }
            g.Clip = clip;
        }

        void DrawMinorTics(Graphics g, Axis a, List<double> ticks, bool isX)
        {
            // Date axes get no minor tics in this stub, while ZedGraph draws minor tics on date
            // axes too.
            if (a.MinorTic.Size <= 0 || ticks.Count < 2 || a.Type == AxisType.Date) return;
            double minor = (ticks[1] - ticks[0]) / 5;
            for (double v = ticks[0] - 4 * minor; v <= a.Scale.max; v += minor)
            {
                if (v < a.Scale.min) continue;
                if (isX) { float px = ToPx(v); g.DrawLine(Pens.Black, px, chartRect.Bottom, px, chartRect.Bottom - a.MinorTic.Size); }
                else { float py = ToPy(v); g.DrawLine(Pens.Black, chartRect.Left, py, chartRect.Left + a.MinorTic.Size, py); }
            }
        }

        static void DrawLine(Graphics g, LineItem li, List<PointF> pts)
        {
            if (!li.Line.IsVisible || pts.Count < 2) return;
            using (var pen = new Pen(li.Line.Color, li.Line.Width)) g.DrawLines(pen, pts.ToArray());
        }

        internal static void DrawSymbol(Graphics g, Symbol sym, Color color, float x, float y)
        {
            float h = sym.Size / 2;
            PointF[] poly = null;
            switch (sym.Type)
            {
                case SymbolType.Diamond: poly = new[] { new PointF(x, y - h), new PointF(x + h, y), new PointF(x, y + h), new PointF(x - h, y) }; break;
                case SymbolType.Triangle: poly = new[] { new PointF(x, y - h), new PointF(x + h, y + h), new PointF(x - h, y + h) }; break;
                case SymbolType.TriangleDown: poly = new[] { new PointF(x, y + h), new PointF(x + h, y - h), new PointF(x - h, y - h) }; break;
            }
            using (var pen = new Pen(color))
            using (var brush = new SolidBrush(sym.Fill != null && sym.Fill.IsVisible ? sym.Fill.Color1 : Color.Empty))
            {
                bool fill = sym.Fill != null && sym.Fill.IsVisible;
                if (poly != null) { if (fill) g.FillPolygon(brush, poly); g.DrawPolygon(pen, poly); return; }
                switch (sym.Type)
                {
                    case SymbolType.Circle: if (fill) g.FillEllipse(brush, x - h, y - h, 2 * h, 2 * h); g.DrawEllipse(pen, x - h, y - h, 2 * h, 2 * h); break;
                    case SymbolType.Plus: g.DrawLine(pen, x - h, y, x + h, y); g.DrawLine(pen, x, y - h, x, y + h); break;
                    case SymbolType.XCross: g.DrawLine(pen, x - h, y - h, x + h, y + h); g.DrawLine(pen, x - h, y + h, x + h, y - h); break;
                    case SymbolType.Star:
                        g.DrawLine(pen, x - h, y, x + h, y); g.DrawLine(pen, x, y - h, x, y + h);
                        g.DrawLine(pen, x - h, y - h, x + h, y + h); g.DrawLine(pen, x - h, y + h, x + h, y - h); break;
                    default: if (fill) g.FillRectangle(brush, x - h, y - h, 2 * h, 2 * h); g.DrawRectangle(pen, x - h, y - h, 2 * h, 2 * h); break;
                }
            }
        }

        /// <summary>Draws one flowing row (wrapping) of curve samples and labels; returns the height used.</summary>
        float DrawLegend(Graphics g, Font font, RectangleF r)
        {
            float fh = font.GetHeight(g), x = r.Left, y = r.Top, used = 0;
            foreach (CurveItem c in CurveList)
            {
                var li = c as LineItem;
                if (li == null || !c.IsVisible || string.IsNullOrEmpty(c.Label.Text)) continue;
                float w = 30 + g.MeasureString(c.Label.Text, font).Width + 10;
                if (x + w > r.Right && x > r.Left) { x = r.Left; y += fh + 2; }
                float cy = y + fh / 2;
                if (li.Line.IsVisible) using (var pen = new Pen(li.Line.Color, li.Line.Width)) g.DrawLine(pen, x + 2, cy, x + 24, cy);
                if (li.Symbol.IsVisible) DrawSymbol(g, li.Symbol, c.Color, x + 13, cy);
                g.DrawString(c.Label.Text, font, Brushes.Black, x + 28, y);
                x += w;
                used = y + fh + 4 - r.Top;
            }
            return used;
        }
    }

    public class ZedGraphControl : Control
    {
        GraphPane pane = new GraphPane();
        readonly ToolTip tip = new ToolTip();
        string tipText;
        Point dragStart;
        bool dragging;
        double[] saved; // scale before the first zoom/pan, restored by a double click
        bool[] savedAuto;

        public ZedGraphControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public GraphPane GraphPane { get { return pane; } set { pane = value ?? new GraphPane(); Invalidate(); } }
        public bool IsShowPointValues { get; set; }
        public bool IsEnableHZoom { get; set; } = true;
        public bool IsEnableVZoom { get; set; } = true;
        public bool IsEnableHPan { get; set; } = true;
        public bool IsEnableVPan { get; set; } = true;
        public bool IsEnableWheelZoom { get; set; } = true;
        /// <summary>
        /// Nothing in this stub reads this value, whereas in ZedGraph it is the modifier for point
        /// selection together with IsEnableSelection.
        /// </summary>
        public Keys SelectModifierKeys { get; set; } = Keys.Shift;
        // scroll bar settings: kept for callers, no scroll bars are shown
        public double ScrollGrace { get; set; }
        public double ScrollMinX { get; set; }
        public double ScrollMaxX { get; set; }
        public double ScrollMinY { get; set; }
        public double ScrollMaxY { get; set; }
        public double ScrollMinY2 { get; set; }
        public double ScrollMaxY2 { get; set; }

        public void AxisChange() { pane.AxisChange(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            try { pane.Draw(e.Graphics, ClientRectangle, Font); }
            catch (Exception ex) { e.Graphics.DrawString(ex.Message, Font, Brushes.Red, 2, 2); }
        }

        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }

        bool InChart(Point p) { return pane.chartRect.Width > 0 && pane.chartRect.Contains(p); }

        void SaveScale()
        {
            if (saved != null) return;
            Scale x = pane.XAxis.Scale, y = pane.YAxis.Scale;
            saved = new[] { x.min, x.max, y.min, y.max };
            savedAuto = new[] { x.MinAuto, x.MaxAuto, y.MinAuto, y.MaxAuto };
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!IsEnableWheelZoom || !InChart(e.Location) || !(IsEnableHZoom || IsEnableVZoom)) return;
            SaveScale();
            // Each wheel event scales the visible range by 0.8 or 1.25 around the pointer,
            // whatever the size of Delta, while ZedGraph sizes its step from ZoomStepFraction.
            double f = e.Delta > 0 ? 0.8 : 1.25;
            if (IsEnableHZoom) Zoom(pane.XAxis.Scale, pane.FromPx(e.X), f);
            if (IsEnableVZoom) Zoom(pane.YAxis.Scale, pane.FromPy(e.Y), f);
            Invalidate();
        }

        static void Zoom(Scale s, double at, double f) { s.Min = at - (at - s.min) * f; s.Max = at + (s.max - at) * f; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A plain left drag pans here, while in ZedGraph a left drag draws a zoom rectangle
            // and panning takes Ctrl with the left button or the middle button.
            if (e.Button == MouseButtons.Left && InChart(e.Location) && (IsEnableHPan || IsEnableVPan)) { dragging = true; dragStart = e.Location; Capture = true; }
        }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); dragging = false; Capture = false; }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (saved == null) return;
            Scale x = pane.XAxis.Scale, y = pane.YAxis.Scale;
            x.min = saved[0]; x.max = saved[1]; y.min = saved[2]; y.max = saved[3];
            x.MinAuto = savedAuto[0]; x.MaxAuto = savedAuto[1]; y.MinAuto = savedAuto[2]; y.MaxAuto = savedAuto[3];
            saved = null;
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging && e.Location != dragStart)
            {
                SaveScale();
                if (IsEnableHPan) { double d = pane.FromPx(dragStart.X) - pane.FromPx(e.X); Scale s = pane.XAxis.Scale; s.Min = s.min + d; s.Max = s.max + d; }
                if (IsEnableVPan) { double d = pane.FromPy(dragStart.Y) - pane.FromPy(e.Y); Scale s = pane.YAxis.Scale; s.Min = s.min + d; s.Max = s.max + d; }
                dragStart = e.Location;
                Invalidate();
                return;
            }
            if (!IsShowPointValues) return;
            string text = InChart(e.Location) ? NearestPointText(e.Location) : null;
            if (text == tipText) return;
            tipText = text;
            if (text == null) tip.Hide(this); else tip.Show(text, this, e.X + 12, e.Y + 12);
        }

        string NearestPointText(Point at)
        {
            double best = 8 * 8;
            string text = null;
            foreach (CurveItem c in pane.CurveList)
            {
                if (!c.IsVisible || c.Points == null) continue;
                for (int i = 0; i < c.Points.Count; i++)
                {
                    PointPair p = c.Points[i];
                    if (!GraphPane.IsFinite(p.X) || !GraphPane.IsFinite(p.Y)) continue;
                    double dx = pane.ToPx(p.X) - at.X, dy = pane.ToPy(p.Y) - at.Y;
                    if (dx * dx + dy * dy >= best) continue;
                    best = dx * dx + dy * dy;
                    string xs = pane.XAxis.Type == AxisType.Date ? DateTime.FromOADate(p.X).ToString("g") : p.X.ToString("G6");
                    text = (string.IsNullOrEmpty(c.Label.Text) ? "" : c.Label.Text + ": ") + xs + ", " + p.Y.ToString("G6");
                }
            }
            return text;
        }
    }
}
