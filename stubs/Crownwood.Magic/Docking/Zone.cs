// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MagicTabControl = Crownwood.Magic.Controls.TabControl;
using MagicTabPage = Crownwood.Magic.Controls.TabPage;

namespace Crownwood.Magic.Docking
{
    /// <summary>A pane docked to one side of the container; its WindowContents are stacked along
    /// that side with bars between them, and a grip on its inner edge resizes it.</summary>
    public class Zone : Panel
    {
        private const int GripSize = 4, MinSize = 30;
        internal readonly List<WindowContent> Windows = new List<WindowContent>();
        private readonly Grip _edge;
        private readonly List<Grip> _bars = new List<Grip>();

        internal Zone(State state)
        {
            State = state;
            Dock = state == State.DockLeft ? DockStyle.Left : state == State.DockRight ? DockStyle.Right
                 : state == State.DockTop ? DockStyle.Top : DockStyle.Bottom;
            _edge = new Grip(!Stacked);
            _edge.Dragged += ResizeZone;
            Controls.Add(_edge);
        }

        public State State { get; }

        // Left/right zones stack their windows top to bottom, top/bottom zones left to right.
        private bool Stacked => State == State.DockLeft || State == State.DockRight;

        internal bool HasVisibleContent => Windows.Any(w => w.HasVisibleContent);

        /// <summary>Size along the docking direction (width of a left zone, height of a bottom one).</summary>
        internal int Extent
        {
            get => Stacked ? Width : Height;
            set { if (Stacked) Width = Math.Max(MinSize, value); else Height = Math.Max(MinSize, value); }
        }

        internal void InsertWindow(int index, WindowContent window)
        {
            Windows.Insert(Math.Max(0, Math.Min(index, Windows.Count)), window);
            window.ParentZone = this;
            Controls.Add(window);
            UpdateZone();
        }

        internal void RemoveWindow(WindowContent window)
        {
            Windows.Remove(window);
            Controls.Remove(window);
            window.ParentZone = null;
            UpdateZone();
        }

        internal void UpdateZone()
        {
            foreach (WindowContent window in Windows)
                window.Visible = window.HasVisibleContent;
            Visible = HasVisibleContent;
            PerformLayout();
        }

        private void ResizeZone(Point delta)
        {
            int d = Stacked ? delta.X : delta.Y;
            if (State == State.DockRight || State == State.DockBottom) d = -d;
            int max = Parent == null ? int.MaxValue : (Stacked ? Parent.ClientSize.Width : Parent.ClientSize.Height) - MinSize;
            Extent = Math.Min(Extent + d, Math.Max(MinSize, max));
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle r = ClientRectangle;
            switch (State)
            {
                case State.DockLeft: _edge.Bounds = new Rectangle(r.Right - GripSize, r.Top, GripSize, r.Height); r.Width -= GripSize; break;
                case State.DockRight: _edge.Bounds = new Rectangle(r.Left, r.Top, GripSize, r.Height); r.X += GripSize; r.Width -= GripSize; break;
                case State.DockTop: _edge.Bounds = new Rectangle(r.Left, r.Bottom - GripSize, r.Width, GripSize); r.Height -= GripSize; break;
                default: _edge.Bounds = new Rectangle(r.Left, r.Top, r.Width, GripSize); r.Y += GripSize; r.Height -= GripSize; break;
            }

            List<WindowContent> shown = Windows.Where(w => w.HasVisibleContent).ToList();
            while (_bars.Count < Math.Max(0, shown.Count - 1))
            {
                var bar = new Grip(Stacked);
                int index = _bars.Count;
                bar.Dragged += delta => MoveBar(index, Stacked ? delta.Y : delta.X);
                _bars.Add(bar);
                Controls.Add(bar);
            }
            for (int i = 0; i < _bars.Count; i++)
                _bars[i].Visible = i < shown.Count - 1;
            if (shown.Count == 0) return;

            int start = Stacked ? r.Top : r.Left, end = Stacked ? r.Bottom : r.Right;
            int total = Math.Max(0, end - start - GripSize * (shown.Count - 1));
            double sum = shown.Sum(w => w.Weight);
            int pos = start;
            for (int i = 0; i < shown.Count; i++)
            {
                int len = i == shown.Count - 1 ? Math.Max(0, end - pos) : (int)(total * shown[i].Weight / sum);
                shown[i].Bounds = Stacked ? new Rectangle(r.Left, pos, r.Width, len) : new Rectangle(pos, r.Top, len, r.Height);
                pos += len;
                if (i == shown.Count - 1) break;
                _bars[i].Bounds = Stacked ? new Rectangle(r.Left, pos, r.Width, GripSize) : new Rectangle(pos, r.Top, GripSize, r.Height);
                pos += GripSize;
            }
        }

        // Moves the bar after the index-th shown window: weight passes between its two neighbours.
        private void MoveBar(int index, int delta)
        {
            List<WindowContent> shown = Windows.Where(w => w.HasVisibleContent).ToList();
            if (index + 1 >= shown.Count) return;
            int total = (Stacked ? ClientSize.Height : ClientSize.Width) - GripSize * shown.Count;
            if (total <= 0) return;
            double sum = shown.Sum(w => w.Weight), step = delta * sum / total, min = MinSize * sum / total;
            WindowContent a = shown[index], b = shown[index + 1];
            step = Math.Max(min - a.Weight, Math.Min(step, b.Weight - min));
            if (a.Weight + step < min || b.Weight - step < min) return;
            a.Weight += step;
            b.Weight -= step;
            PerformLayout();
        }
    }

    /// <summary>A window of a zone: a caption (title, hide button) over tabs holding its contents.</summary>
    public class WindowContent : Panel
    {
        private readonly DockingManager _manager;
        private readonly MagicTabControl _tabs;
        private readonly Label _caption;
        internal readonly List<Content> Contents = new List<Content>();
        internal double Weight = 1;

        internal WindowContent(DockingManager manager)
        {
            _manager = manager;
            _tabs = new MagicTabControl
            {
                Dock = DockStyle.Fill,
                Appearance = MagicTabControl.VisualAppearance.MultiForm,
                Style = manager.Style,
                ShowClose = false,
                HideTabsWhenSingle = true
            };
            _tabs.SelectionChanged += (s, e) => UpdateCaption();

            var captionBar = new Panel { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.InactiveCaption };
            _caption = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                ForeColor = SystemColors.InactiveCaptionText,
                BackColor = SystemColors.InactiveCaption
            };
            _caption.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right) _manager.ShowContextMenu(_caption.PointToScreen(e.Location));
            };
            var hide = new Label
            {
                Dock = DockStyle.Right,
                Width = 18,
                Text = "\u00d7",
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = SystemColors.InactiveCaptionText,
                BackColor = SystemColors.InactiveCaption
            };
            hide.Click += (s, e) => { Content c = SelectedContent; if (c != null) _manager.HideContent(c); };
            captionBar.Controls.Add(_caption);
            captionBar.Controls.Add(hide);

            Controls.Add(_tabs);
            Controls.Add(captionBar);
            manager.OnTabControlCreated(_tabs);
        }

        public Zone ParentZone { get; internal set; }
        public State State => ParentZone?.State ?? State.Floating;

        internal bool HasVisibleContent => Contents.Any(c => c.VisibleFlag);

        internal Content SelectedContent => Contents.FirstOrDefault(c => c.HasPage(_tabs.SelectedTab));

        internal void AddContent(Content content)
        {
            Contents.Add(content);
            content.ParentWindowContent = this;
            content.LastState = State;
        }

        internal void RemoveContent(Content content)
        {
            Contents.Remove(content);
            if (_tabs.TabPages.Contains(content.Page)) _tabs.TabPages.Remove(content.Page);
            content.ParentWindowContent = null;
        }

        internal void SelectContent(Content content)
        {
            if (_tabs.TabPages.Contains(content.Page)) _tabs.SelectedTab = content.Page;
        }

        /// <summary>Makes the tabs match the visible contents, in order, then relayouts the zone.</summary>
        internal void UpdatePages()
        {
            List<Content> shown = Contents.Where(c => c.VisibleFlag).ToList();
            foreach (MagicTabPage page in _tabs.TabPages.ToList())
                if (!shown.Any(c => c.HasPage(page))) _tabs.TabPages.Remove(page);
            for (int i = 0; i < shown.Count; i++)
            {
                MagicTabPage page = shown[i].Page;
                if (i < _tabs.TabPages.Count && _tabs.TabPages[i] == page) continue;
                _tabs.TabPages.Remove(page);
                _tabs.TabPages.Insert(i, page);
            }
            UpdateCaption();
            ParentZone?.UpdateZone();
        }

        internal void UpdateCaption() => _caption.Text = SelectedContent?.Title ?? string.Empty;
    }

    /// <summary>A thin bar that reports mouse drags (in screen pixels).</summary>
    internal sealed class Grip : Control
    {
        private Point _last;
        public event Action<Point> Dragged;

        public Grip(bool horizontalBar)
        {
            Cursor = horizontalBar ? Cursors.HSplit : Cursors.VSplit;
            BackColor = SystemColors.Control;
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _last = Cursor.Position;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left) return;
            Point p = Cursor.Position;
            if (p == _last) return;
            var delta = new Point(p.X - _last.X, p.Y - _last.Y);
            _last = p;
            Dragged?.Invoke(delta);
        }
    }
}
