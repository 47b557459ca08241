/*
 * Draws one radio as a map marker. The constructor picks an icon by type from a shared cache and
 * sizes the marker to that icon, at most 32 pixels a side, with an offset that centres it on the
 * position. OnRender paints an optional folder-colour square, then the icon, faded to 45 % opacity
 * for radios of other networks. When no icon could be loaded, it paints a coloured disc with a
 * letter instead. BackgroundColor and OtherLayer can change after construction and take effect on
 * the next render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// A radio on the map: its icon centred on its position, over the colour of its folder.
    /// The type is the one the map viewer gives: 0 master, 1 repeater, 2 remote (also the
    /// pico radios' modes), 20 a mesh pico radio, else the MarkerId of an IP radio's
    /// sub-template. Radios of the other networks (OtherLayer) are drawn faded.
    /// </summary>
    public class GMapMarkerDorvatia : GMapMarker
    {
        private const int TYPE_MASTER = 0;
        private const int TYPE_REPEATER = 1;
        private const int TYPE_REMOTE = 2;
        private const int TYPE_IP = 3;
        private const int TYPE_PICO = 20;

        private const int MAX_ICON_SIZE = 32;
        private const int BACKGROUND_MARGIN = 3;
        /// <summary>
        /// In OnRender this gives 255 × 0.45 = 114.75, truncated to an alpha of 114.
        /// </summary>
        private const float OTHER_LAYER_OPACITY = 0.45f;

        //the resources hand out a new bitmap on each read
        private static readonly Dictionary<int, Bitmap> s_icons = new Dictionary<int, Bitmap>();

        /// <summary>
        /// Shared by all markers, so the fallback letter needs no new font on each render.
        /// </summary>
        private static readonly Font s_fallbackFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold, GraphicsUnit.Point);

        private readonly int m_type;
        private readonly Bitmap m_icon;
        private Color m_backgroundColor = Color.Transparent;
        private bool m_otherLayer = false;

        public GMapMarkerDorvatia(PointLatLng p, int type)
            : base(p)
        {
            m_type = type;
            m_icon = GetIcon(type);

            // Used when the type has no icon; it is then also the size of the fallback disc.
            Size iconSize = new Size(16, 16);
            if (m_icon != null)
            {
                iconSize = m_icon.Size;
                if (iconSize.Width > MAX_ICON_SIZE || iconSize.Height > MAX_ICON_SIZE)
                {
                    // Both sides are scaled by the same factor to keep the proportions. A 64 × 48
                    // icon gives min(0.5, 0.667) = 0.5 and becomes 32 × 24. Math.Max keeps a very
                    // thin icon at least 1 pixel wide.
                    float scale = Math.Min((float)MAX_ICON_SIZE / iconSize.Width, (float)MAX_ICON_SIZE / iconSize.Height);
                    iconSize = new Size(Math.Max(1, (int)(iconSize.Width * scale)), Math.Max(1, (int)(iconSize.Height * scale)));
                }
            }

            Size = iconSize;
            // Minus half the size, so the marker's centre sits on its position: a 32 × 24 marker
            // gets (-16, -12).
            Offset = new Point(-iconSize.Width / 2, -iconSize.Height / 2);
        }

        /// <summary>Colour of the radio's folder, drawn around the icon (Transparent: none)</summary>
        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        /// <summary>The radio belongs to another network than the one shown: drawn faded</summary>
        public bool OtherLayer
        {
            get { return m_otherLayer; }
            set { m_otherLayer = value; }
        }

        public override void OnRender(Graphics g)
        {
            Rectangle rc = new Rectangle(LocalPosition, Size);
            int alpha = m_otherLayer ? (int)(255 * OTHER_LAYER_OPACITY) : 255;

            // A colour with alpha 0, such as the Transparent default, draws no background at all.
            if (m_backgroundColor.A != 0)
            {
                // The square reaches 3 pixels beyond the icon on every side, so a 16 × 16 icon
                // gets a 22 × 22 background.
                Rectangle back = Rectangle.Inflate(rc, BACKGROUND_MARGIN, BACKGROUND_MARGIN);
                // The background is never more opaque than its own colour: a faded marker uses the
                // smaller of 114 and the colour's alpha.
                using (Brush b = new SolidBrush(Color.FromArgb(Math.Min(alpha, (int)m_backgroundColor.A), m_backgroundColor)))
                {
                    g.FillRectangle(b, back);
                }
            }

            if (m_icon != null)
            {
                if (m_otherLayer)
                {
                    ColorMatrix cm = new ColorMatrix();
                    // Matrix33 multiplies the alpha channel, so each icon pixel keeps its colour
                    // at 45 % of its opacity. The icon is drawn scaled into rc, the possibly
                    // reduced marker size.
                    cm.Matrix33 = OTHER_LAYER_OPACITY;
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        ia.SetColorMatrix(cm);
                        g.DrawImage(m_icon, rc, 0, 0, m_icon.Width, m_icon.Height, GraphicsUnit.Pixel, ia);
                    }
                }
                else
                {
                    // This also scales an oversized icon down to the size chosen in the
                    // constructor.
                    g.DrawImage(m_icon, rc);
                }
            }
            else
            {
                DrawFallback(g, rc, alpha);
            }
        }

        /// <summary>
        /// Without the image resources: a disc with the type's letter
        /// </summary>
        private void DrawFallback(Graphics g, Rectangle rc, int alpha)
        {
            Color color;
            string letter;
            // Types without a letter, such as sub-template marker ids, get a plain steel-blue
            // disc.
            switch (m_type)
            {
                case TYPE_MASTER:
                    color = Color.Red;
                    letter = "M";
                    break;
                case TYPE_REPEATER:
                    color = Color.DarkOrange;
                    letter = "R";
                    break;
                case TYPE_REMOTE:
                    color = Color.ForestGreen;
                    letter = "S";
                    break;
                case TYPE_IP:
                    color = Color.SteelBlue;
                    letter = "I";
                    break;
                case TYPE_PICO:
                    color = Color.MediumPurple;
                    letter = "P";
                    break;
                default:
                    color = Color.SteelBlue;
                    letter = string.Empty;
                    break;
            }

            using (Brush b = new SolidBrush(Color.FromArgb(alpha, color)))
            {
                g.FillEllipse(b, rc);
            }
            // The outline uses the same alpha as the fill, so a faded marker fades as a whole.
            using (Pen p = new Pen(Color.FromArgb(alpha, Color.Black)))
            {
                g.DrawEllipse(p, rc);
            }
            if (letter.Length > 0)
            {
                // Centring both ways puts the letter in the middle of the disc.
                using (StringFormat sf = new StringFormat())
                using (Brush b = new SolidBrush(Color.FromArgb(alpha, Color.White)))
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(letter, s_fallbackFont, b, rc, sf);
                }
            }
        }

        /// <summary>
        /// Icon of a type, null when the resources have none
        /// </summary>
        private static Bitmap GetIcon(int type)
        {
            // The cache is static and shared by every marker, so lookups and fills are locked
            // against markers built on other threads.
            lock (s_icons)
            {
                Bitmap icon;
                if (!s_icons.TryGetValue(type, out icon))
                {
                    try
                    {
                        icon = ReadIcon(type);
                    }
                    catch (Exception)
                    {
                        // A failed read is cached as null as well, so that resource is not tried
                        // again and markers of that type use the fallback.
                        icon = null;
                    }
                    s_icons[type] = icon;
                }
                return icon;
            }
        }

        private static Bitmap ReadIcon(int type)
        {
            switch (type)
            {
                case TYPE_MASTER:
                    return Properties.Resources.DorvatiaIconM16;
                case TYPE_REPEATER:
                    return Properties.Resources.DorvatiaIconR16;
                case TYPE_REMOTE:
                    return Properties.Resources.DorvatiaIconS16;
                case TYPE_IP:
                    return Properties.Resources.green_MarkerI;
                case TYPE_PICO:
                    return Properties.Resources.green_MarkerP;
                // Any other type, such as a sub-template marker id, gets the generic marker.
                default:
                    return Properties.Resources.green_Marker;
            }
        }
    }
}
