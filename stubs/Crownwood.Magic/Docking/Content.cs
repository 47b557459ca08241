// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System.Drawing;
using System.Windows.Forms;
using MagicTabPage = Crownwood.Magic.Controls.TabPage;

namespace Crownwood.Magic.Docking
{
    /// <summary>Where a zone sits in the container. Floating is not supported by the stand-in.</summary>
    public enum State
    {
        Floating,
        DockTop,
        DockBottom,
        DockLeft,
        DockRight
    }

    /// <summary>A control managed by the <see cref="DockingManager"/>: shown as a tab of a WindowContent.</summary>
    public class Content
    {
        private string _title;
        private ImageList _imageList;
        private int _imageIndex;
        private MagicTabPage _page;
        internal bool VisibleFlag;
        internal State LastState = State.DockLeft;

        public Content(DockingManager manager, System.Windows.Forms.Control control, string title, ImageList imageList, int imageIndex)
        {
            DockingManager = manager;
            Control = control;
            _title = title ?? string.Empty;
            _imageList = imageList;
            _imageIndex = imageIndex;
        }

        public DockingManager DockingManager { get; }
        public System.Windows.Forms.Control Control { get; }

        public string Title
        {
            get => _title;
            set
            {
                _title = value ?? string.Empty;
                if (_page != null) _page.Title = _title;
                ParentWindowContent?.UpdateCaption();
            }
        }

        /// <summary>Size used for the zone this content starts in (its width for left/right zones, its height for top/bottom ones).</summary>
        public Size DisplaySize { get; set; } = new Size(200, 200);

        /// <summary>Whether the content is shown (not the effective visibility of its control).</summary>
        public bool Visible => VisibleFlag;

        /// <summary>The window (group of tabs) the content belongs to, null when not docked.</summary>
        public WindowContent ParentWindowContent { get; internal set; }

        /// <summary>Shows the content if hidden and selects its tab.</summary>
        public void BringToFront()
        {
            if (!VisibleFlag) DockingManager.ShowContent(this);
            ParentWindowContent?.SelectContent(this);
        }

        internal MagicTabPage Page =>
            _page ?? (_page = new MagicTabPage(_title, Control) { ImageList = _imageList, ImageIndex = _imageIndex });

        internal bool HasPage(MagicTabPage page) => page != null && _page == page;
    }
}
