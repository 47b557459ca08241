/*
 * Draws a level bar itself, with no native progress bar. The Minimum and Maximum setters keep the
 * range ordered and re-clamp Value. Value ignores drops while IncreaseOnly is set and repaints
 * only when it changes. OnPaint fills the background, draws a bar sized by Value's share of the
 * range, then a frame, then Text centred on top. Threshold is not clamped to the range and only
 * picks the bar colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Level bar (e.g. RSSI, SNR or CCQ in a list cell): filled from Minimum up to Value, red
    /// below Threshold and green from it on, with its Text written over it.
    /// </summary>
    public class SmoothProgressBar : Control
    {
        private static readonly Color COLOR_BELOW_THRESHOLD = Color.FromArgb(230, 70, 60);
        private static readonly Color COLOR_ABOVE_THRESHOLD = Color.FromArgb(70, 190, 70);

        private bool m_increaseOnly = false;
        private int m_minimum = 0;
        private int m_maximum = 100;
        private int m_threshold = 0;
        private int m_value = 0;

        public SmoothProgressBar()
            : base()
        {
            // OnPaint draws every pixel, double buffered, so the bar doesn't flicker when updated
            // often; ResizeRedraw repaints it whole when its cell resizes it.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // The bar can't take focus, so clicking it leaves focus where it was.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = SystemColors.Window;
            ForeColor = Color.Black;
        }

        /// <summary>When true, a Value lower than the current one is ignored</summary>
        public bool IncreaseOnly
        {
            get { return m_increaseOnly; }
            set { m_increaseOnly = value; }
        }

        /// <summary>Value of an empty bar</summary>
        public int Minimum
        {
            get { return m_minimum; }
            set
            {
                m_minimum = value;
                // Raising Minimum past Maximum pulls Maximum up, so the range never inverts:
                // Minimum 150 with Maximum 100 gives 150..150.
                if (m_maximum < m_minimum)
                    m_maximum = m_minimum;
                // This re-clamp bypasses IncreaseOnly, so narrowing the range can lower Value.
                m_value = Clamp(m_value);
                Invalidate();
            }
        }

        /// <summary>Value of a full bar</summary>
        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                m_maximum = value;
                if (m_minimum > m_maximum)
                    m_minimum = m_maximum;
                m_value = Clamp(m_value);
                Invalidate();
            }
        }

        /// <summary>Values below it are drawn in the warning colour</summary>
        public int Threshold
        {
            get { return m_threshold; }
            set
            {
                m_threshold = value;
                Invalidate();
            }
        }

        /// <summary>Level shown, kept between Minimum and Maximum</summary>
        public int Value
        {
            get { return m_value; }
            set
            {
                int newValue = Clamp(value);
                // Compared after clamping: with range 0..100 and Value 100, setting 120 clamps to
                // 100 and changes nothing.
                if (m_increaseOnly && newValue < m_value)
                    return;

                if (newValue != m_value)
                {
                    m_value = newValue;
                    Invalidate();
                }
            }
        }

        private int Clamp(int value)
        {
            return Math.Max(m_minimum, Math.Min(m_maximum, value));
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rc = ClientRectangle;

            using (Brush back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, rc);
            }

            // Too small for a frame and a bar; only the background shows.
            if (rc.Width <= 2 || rc.Height <= 2)
                return;

            //bar inside a one pixel frame
            Rectangle inner = new Rectangle(rc.X + 1, rc.Y + 1, rc.Width - 2, rc.Height - 2);
            int range = m_maximum - m_minimum;
            // The long product keeps wide ranges from overflowing. With range -100..0, Value -40
            // and an inner width of 98, the bar is 60*98/100 = 58 pixels. An empty range draws no
            // bar.
            int width = range > 0 ? (int)((long)(m_value - m_minimum) * inner.Width / range) : 0;
            if (width > 0)
            {
                // A Value equal to Threshold is drawn green.
                Color color = m_value < m_threshold ? COLOR_BELOW_THRESHOLD : COLOR_ABOVE_THRESHOLD;
                using (Brush bar = new SolidBrush(color))
                {
                    g.FillRectangle(bar, new Rectangle(inner.X, inner.Y, width, inner.Height));
                }
            }

            using (Pen frame = new Pen(SystemColors.ControlDark))
            {
                // DrawRectangle covers one pixel more than its width and height, so the -1 keeps
                // the frame inside the client area.
                g.DrawRectangle(frame, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
            }

            if (!string.IsNullOrEmpty(Text))
            {
                // The text fits inside the frame and ends in an ellipsis when it is too long.
                TextRenderer.DrawText(g, Text, Font, inner, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter |
                    TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
