/*
 * Draws a fixed 26-pixel square frame centred on a radio's position to mark it as selected; all
 * frames share one blue pen.
 */
using System;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Frame around a selected radio, centred on its position
    /// </summary>
    public class GMapMarkerRect : GMapMarker
    {
        private const int FRAME_SIZE = 26;

        private static readonly Pen s_pen = new Pen(Color.Blue, 2);

        public GMapMarkerRect(PointLatLng p)
            : base(p)
        {
            Size = new Size(FRAME_SIZE, FRAME_SIZE);
            Offset = new Point(-FRAME_SIZE / 2, -FRAME_SIZE / 2);
        }

        public override void OnRender(Graphics g)
        {
            Point pt = LocalPosition;
            // A 2-pixel pen straddles its line, so insetting by 1 and shrinking by 2 makes the
            // frame exactly fill the 26 × 26 marker.
            g.DrawRectangle(s_pen, pt.X + 1, pt.Y + 1, Size.Width - 2, Size.Height - 2);
        }
    }
}
