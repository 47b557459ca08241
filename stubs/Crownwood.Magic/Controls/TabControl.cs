// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Controls
{
    /// <summary>A page of a <see cref="TabControl"/>; its Control fills the page.</summary>
    public class TabPage : Panel
    {
        private string _title = string.Empty;
        private System.Windows.Forms.Control _control;
        private ImageList _imageList;
        private int _imageIndex = -1;
        internal TabControl Owner;


        public TabPage(string title, System.Windows.Forms.Control control)
        {
            Title = title;
            Control = control;
        }

        public string Title
        {
            get => _title;
            set { _title = value ?? string.Empty; Text = _title; Owner?.RefreshTabs(); }
        }

        /// <summary>The control shown in the page (docked to fill it).</summary>
        public System.Windows.Forms.Control Control
        {
            get => _control;
            set
            {
                if (_control != null) Controls.Remove(_control);
                _control = value;
                if (_control != null)
                {
                    _control.Dock = DockStyle.Fill;
                    Controls.Add(_control);
                }
            }
        }

        public ImageList ImageList
        {
            get => _imageList;
            set { _imageList = value; Owner?.RefreshTabs(); }
        }

        public int ImageIndex
        {
            get => _imageIndex;
            set { _imageIndex = value; Owner?.RefreshTabs(); }
        }
    }

    /// <summary>Pages with a strip of tab headers (and an optional close button) on top or bottom.</summary>
    public class TabControl : Panel
    {
        public enum VisualAppearance { MultiDocument, MultiForm }

        private const int CloseWidth = 18;
        private readonly TabPageCollection _pages = new TabPageCollection();
        private readonly Strip _strip;
        private readonly Panel _body;
        private TabPage _selected;
        private VisualAppearance _appearance = VisualAppearance.MultiForm;
        private VisualStyle _style = VisualStyle.IDE;
        private bool _positionTop, _showClose = true, _idePixelBorder;
        private bool _hideTabsWhenSingle;

        /// <summary>Raised when SelectedTab changes (also to null).</summary>
        public event EventHandler SelectionChanged;
        /// <summary>Raised when the focus moves into a page.</summary>
        public event EventHandler PageGotFocus;
        /// <summary>Raised when the close button of the tab strip is clicked.</summary>
        public event EventHandler ClosePressed;

        public TabControl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            _pages.Inserted = OnPageInserted;
            _pages.Removed = OnPageRemoved;
            _pages.Cleared = OnPagesCleared;
            _body = new Panel { Dock = DockStyle.Fill };
            _strip = new Strip(this) { Height = 22 };
            Controls.Add(_body);
            Controls.Add(_strip);
            UpdateStrip();
        }

        public TabPageCollection TabPages => _pages;

        public VisualAppearance Appearance
        {
            get => _appearance;
            set { _appearance = value; UpdateStrip(); }
        }

        public VisualStyle Style
        {
            get => _style;
            set { _style = value; _strip.Invalidate(); }
        }

        /// <summary>Draws a one pixel border round the control.</summary>
        public bool IDEPixelBorder
        {
            get => _idePixelBorder;
            set { _idePixelBorder = value; Padding = value ? new Padding(1) : Padding.Empty; Invalidate(); }
        }

        public bool ShowClose
        {
            get => _showClose;
            set { _showClose = value; _strip.Invalidate(); }
        }

        /// <summary>Tabs above the pages (MultiDocument always has them on top).</summary>
        public bool PositionTop
        {
            get => _positionTop;
            set { _positionTop = value; UpdateStrip(); }
        }

        /// <summary>Used by the docking windows: no tab strip while there is a single page.</summary>
        internal bool HideTabsWhenSingle
        {
            get => _hideTabsWhenSingle;
            set { _hideTabsWhenSingle = value; UpdateStrip(); }
        }

        public TabPage SelectedTab
        {
            get => _selected;
            set
            {
                if (value == null || value == _selected || !_pages.Contains(value)) return; // as the library: a null page is not selected
                if (_selected != null) _selected.Visible = false;
                _selected = value;
                if (_selected != null)
                {
                    _selected.Visible = true;
                    _selected.BringToFront();
                }
                _strip.Invalidate();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void RefreshTabs() => _strip.Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_idePixelBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void UpdateStrip()
        {
            _strip.Dock = _appearance == VisualAppearance.MultiDocument || _positionTop ? DockStyle.Top : DockStyle.Bottom;
            _strip.Visible = !(_hideTabsWhenSingle && _pages.Count <= 1);
            _strip.Invalidate();
        }

        private void OnPageInserted(TabPage page)
        {
            page.Owner = this;
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            page.Enter += OnPageEnter;
            _body.Controls.Add(page);
            UpdateStrip();
            if (_selected == null) SelectedTab = page;
        }

        private void Detach(TabPage page)
        {
            page.Enter -= OnPageEnter;
            _body.Controls.Remove(page);
            page.Owner = null;
            page.Visible = true;
        }

        private void OnPageRemoved(TabPage page, int index)
        {
            Detach(page);
            UpdateStrip();
            if (page != _selected) return;
            _selected = null;
            if (_pages.Count > 0)
                SelectedTab = _pages[Math.Min(index, _pages.Count - 1)];
            else
                SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPagesCleared(TabPage[] pages)
        {
            foreach (TabPage page in pages)
                Detach(page);
            UpdateStrip();
            if (_selected == null) return;
            _selected = null;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPageEnter(object sender, EventArgs e) => PageGotFocus?.Invoke(this, EventArgs.Empty);

        // Header rectangles of the pages (shrunk to fit) and of the close button.
        private List<Rectangle> TabRects(Graphics g, out Rectangle closeRect)
        {
            int height = _strip.Height - 2, top = _strip.Dock == DockStyle.Top ? 2 : 0;
            closeRect = _showClose ? new Rectangle(_strip.Width - CloseWidth - 2, top, CloseWidth, height) : Rectangle.Empty;
            int available = _strip.Width - 4 - (_showClose ? CloseWidth + 2 : 0);
            var widths = new List<int>();
            int total = 0;
            foreach (TabPage page in _pages)
            {
                int w = TextRenderer.MeasureText(g, page.Title, Font).Width + 12 + (HasImage(page) ? 18 : 0);
                widths.Add(w);
                total += w;
            }
            var rects = new List<Rectangle>();
            int x = 2;
            foreach (int w in widths)
            {
                int width = total > available && widths.Count > 0 ? Math.Max(1, available / widths.Count) : w;
                rects.Add(new Rectangle(x, top, width, height));
                x += width;
            }
            return rects;
        }

        private static bool HasImage(TabPage page) =>
            page.ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < page.ImageList.Images.Count;

        // ImageList hands out a new copy each time: the caller disposes it.
        private static Image PageImage(TabPage page) => HasImage(page) ? page.ImageList.Images[page.ImageIndex] : null;

        private void PaintStrip(Graphics g)
        {
            g.Clear(SystemColors.Control);
            bool top = _strip.Dock == DockStyle.Top;
            int edge = top ? _strip.Height - 1 : 0;
            g.DrawLine(SystemPens.ControlDark, 0, edge, _strip.Width, edge);
            List<Rectangle> rects = TabRects(g, out Rectangle closeRect);
            for (int i = 0; i < rects.Count; i++)
            {
                TabPage page = _pages[i];
                Rectangle r = rects[i];
                if (page == _selected)
                {
                    g.FillRectangle(SystemBrushes.Window, r);
                    g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - (top ? 0 : 1));
                }
                else
                {
                    g.DrawLine(SystemPens.ControlDark, r.Right - 1, r.Top + 3, r.Right - 1, r.Bottom - 3);
                }
                Rectangle text = Rectangle.FromLTRB(r.Left + 6, r.Top, r.Right - 4, r.Bottom);
                using (Image image = PageImage(page))
                {
                    if (image != null)
                    {
                        g.DrawImage(image, r.Left + 4, r.Top + (r.Height - 16) / 2, 16, 16);
                        text.X += 18;
                        text.Width -= 18;
                    }
                }
                TextRenderer.DrawText(g, page.Title, Font, text, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            }
            if (_showClose)
                TextRenderer.DrawText(g, "\u00d7", Font, closeRect, _pages.Count > 0 ? SystemColors.ControlText : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void StripMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            List<Rectangle> rects;
            Rectangle closeRect;
            using (Graphics g = _strip.CreateGraphics())
                rects = TabRects(g, out closeRect);
            if (_showClose && closeRect.Contains(e.Location))
            {
                if (_pages.Count > 0) ClosePressed?.Invoke(this, EventArgs.Empty);
                return;
            }
            for (int i = 0; i < rects.Count; i++)
            {
                if (!rects[i].Contains(e.Location)) continue;
                TabPage page = _pages[i];
                SelectedTab = page;
                page.SelectNextControl(null, true, true, true, false);
                return;
            }
        }

        private sealed class Strip : System.Windows.Forms.Control
        {
            private readonly TabControl _owner;

            public Strip(TabControl owner)
            {
                _owner = owner;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                         ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.Selectable, false);
            }

            protected override void OnPaint(PaintEventArgs e) => _owner.PaintStrip(e.Graphics);

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                _owner.StripMouseDown(e);
            }
        }
    }
}
