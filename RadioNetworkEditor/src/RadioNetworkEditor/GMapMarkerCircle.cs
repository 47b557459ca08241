using System;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Ring around a radio, centred on its position (e.g. the ends of a link being drawn)
    /// </summary>
    public class GMapMarkerCircle : GMapMarker
    {
        private const int RING_SIZE = 30;

        /// <summary>Pen of the ring</summary>
        public Pen Pen = new Pen(Color.Blue, 3);

        public GMapMarkerCircle(PointLatLng p)
            : base(p)
        {
            Size = new Size(RING_SIZE, RING_SIZE);
            // Minus half the size centres the ring on the point: (-15, -15) for 30.
            Offset = new Point(-RING_SIZE / 2, -RING_SIZE / 2);
        }

        public override void OnRender(Graphics g)
        {
            Point pt = LocalPosition;
            // A pen's stroke is centred on the outline. Insetting by half the width, rounded up,
            // keeps the stroke inside Size: pen 3 gives inset 2 and a 26x26 ellipse.
            int inset = (int)Math.Ceiling(Pen.Width / 2);
            g.DrawEllipse(Pen, pt.X + inset, pt.Y + inset, Size.Width - 2 * inset, Size.Height - 2 * inset);
        }
    }
}
