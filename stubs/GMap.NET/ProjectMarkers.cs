// Stand-in for GMap.NET written for this project. NOT part of the GMap.NET library:
// RadioNetworkMapViewer uses the marker classes GMapMarkerDorvatia, GMapMarkerRect and
// GMapMarkerCircle, whose sources are missing from the repository. They are kept here,
// drawn with plain shapes, only so that the editor builds and shows its radios; they belong
// in the editor, and a copy there (namespace DalleTro.RadioNetworkEditor) would take
// precedence over these without any conflict.
using System.Drawing;

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>A radio: a disc coloured by type (0 master, 1 repeater, 2 remote, 20 pico,
    /// else a template marker id), ringed with the folder colour; faded for other networks.</summary>
    public class GMapMarkerDorvatia : GMapMarker
    {
        static readonly Font labelFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold, GraphicsUnit.Point);
        static readonly StringFormat centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        public GMapMarkerDorvatia(PointLatLng p, int type) : base(p)
        {
            Type = type;
            Size = new Size(20, 20);
            Offset = new Point(-10, -10);
        }

        public int Type { get; }
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public bool OtherLayer { get; set; }

        public override void OnRender(Graphics g)
        {
            Rectangle r = new Rectangle(LocalPosition, Size);
            int alpha = OtherLayer ? 110 : 255;
            if (BackgroundColor.A != 0)
                using (Brush b = new SolidBrush(Color.FromArgb(System.Math.Min(alpha, (int)BackgroundColor.A), BackgroundColor)))
                    g.FillEllipse(b, Rectangle.Inflate(r, 4, 4));
            Color c = Type == 0 ? Color.Red : Type == 1 ? Color.DarkOrange : Type == 2 ? Color.ForestGreen
                    : Type == 20 ? Color.MediumPurple : Color.SteelBlue;
            string label = Type == 0 ? "M" : Type == 1 ? "R" : Type == 2 ? "S" : Type == 20 ? "P" : Type.ToString();
            using (Brush b = new SolidBrush(Color.FromArgb(alpha, c))) g.FillEllipse(b, r);
            using (Pen p = new Pen(Color.FromArgb(alpha, IsMouseOver ? Color.Yellow : Color.Black), IsMouseOver ? 2 : 1)) g.DrawEllipse(p, r);
            using (Brush b = new SolidBrush(Color.FromArgb(alpha, Color.White))) g.DrawString(label, labelFont, b, r, centered);
        }
    }

    /// <summary>Selection frame around a radio.</summary>
    public class GMapMarkerRect : GMapMarker
    {
        public Pen Pen = new Pen(Color.Blue, 2);

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
            Size = new Size(28, 28);
            Offset = new Point(-14, -14);
        }

        public override void OnRender(Graphics g)
        {
            g.DrawRectangle(Pen, new Rectangle(LocalPosition, Size));
        }
    }

    /// <summary>Ring around a radio being linked.</summary>
    public class GMapMarkerCircle : GMapMarker
    {
        public Pen Pen = new Pen(Color.Blue, 3);

        public GMapMarkerCircle(PointLatLng p) : base(p)
        {
            Size = new Size(32, 32);
            Offset = new Point(-16, -16);
        }

        public override void OnRender(Graphics g)
        {
            g.DrawEllipse(Pen, new Rectangle(LocalPosition, Size));
        }
    }
}
