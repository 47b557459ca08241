/*
 * Main window of the radio network editor. The constructor builds a tabbed centre area and a
 * docking manager around it, then runs the designer layout. It then replaces three image-list
 * slots with embedded icons and links the child views back to this form. Last it creates the
 * ConfigMe server, the sub-template list and the task worker. The form holds state that other
 * parts of the program share: options, the radio task list, IP entries, the diagnostic logger and
 * the views, all exposed through read-only properties. Order matters: the docking manager gets its
 * inner control before InitializeComponent and its outer control after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Common;
using Chris.Beckett.MenuImageLib;
using MRULib;
using DalleTro.RadioNetworkEngine;
using Timer = System.Windows.Forms.Timer;
using TabControl = Crownwood.Magic.Controls.TabControl;

namespace DalleTro.RadioNetworkEditor
{
    public partial class MainForm : Form, IMRUClient
    {
// ReSharper disable once UnusedMethodReturnValue.Global
        [DllImport("gdi32.dll")]
        public static extern long BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int rasterOp);

        /// <summary>
        /// Indices into a toolbar image list for the pointer and panel images.
        /// </summary>
        private const int _IMG_IDX_POINTER = 0;
        private const int _IMG_IDX_PANEL = 1;

        /// <summary>
        /// Master, repeater and remote use indices 1 to 3, the same _WinFormsImgList slots the
        /// constructor overwrites with embedded icons, so these values and those assignments must
        /// stay in step.
        /// </summary>
        private const int _IMG_IDX_MASTER = 1;
        private const int _IMG_IDX_REPEATER = 2;
        private const int _IMG_IDX_REMOTE = 3;
        private const int _IMG_IDX_LINKLINE= 4;


        /// <summary>
        /// Seven consecutive indices, 0 to 6, one per dockable panel image.
        /// </summary>
        private const int _IMG_IDX_PROPERTIES = 0;
        private const int _IMG_IDX_EXPLORER = 1;
        private const int _IMG_IDX_DIAGNOSTIC = 2;
        private const int _IMG_IDX_MESSAGEBOX = 3;
        private const int _IMG_IDX_SERIALTERMINAL = 4;
        private const int _IMG_IDX_PING = 5;
        private const int _IMG_IDX_PINGCHECKERRESULT = 6;
        private ToolStripButton toolStripBtnIp;
        private MenuItem _MenuWindowDefaultLayout;
        private MenuItem menuItem9;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel toolStripNetworkScanIcon;
        private MenuItem _MenuWindowBandwidthTest;
        private MenuItem _MenuWindowPingTest;
        private MenuItem _MenuWindowSpectrumScan;
        private MenuItem _MenuWindowNetworkTraffic;
        private MenuItem menuItem3;
        private Timer timerArp;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabelDistance;
        private ContextMenuStrip contextMenuStripMessage;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private Bitmap memoryImage = null;
        private MenuItem _MenuFileRecentWorkspaces;
        private MenuItem menuItem10;
        private string memoryText = string.Empty;
        private Timer timerDiagLogger;
        private MenuItem _MenuToolsDiagLogger;
        private ToolStripStatusLabel toolStripStatusLabelLog;
        private ToolStripButton toolStripBtnPico;
        private MenuItem _MenuWindowPingChecker;
        private ContextMenuStrip contextMenuStripPingChecker;
        private ToolStripMenuItem pingCheckerCopyAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem pingCheckerClearToolStripMenuItem;
        private MainMenu _MainMenu;
        private MenuItem menuItem4;
        private IContainer components;
        private ArrayList configMeHistory = new ArrayList();
        /// <summary>
        /// The explorer, property panel, task view and other views are created at field
        /// initialisation, so they exist before the constructor hands them a reference to this
        /// form.
        /// </summary>
        private RadioNetworkPackExplorer _radionetworkPackExplorer = new RadioNetworkPackExplorer();
        private MRUManager _mruManager;
        private RichTextBox _pingCheckerResult = new RichTextBox();
        private RichTextBox _messageBox = new RichTextBox();
        private PropertyPanel _property = new PropertyPanel();
        private RadioTaskView _radioTaskView = new RadioTaskView();
        private BackgroundWorker _backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Stays null until the last step of the constructor builds it from _backgroundWorker and
        /// _options.
        /// </summary>
        private TaskWorker _taskWorker;
        /// <summary>
        /// Settings for the docking manager's context menu and tab layout.
        /// </summary>
        protected bool _allowContextMenu = true;
        protected bool _customContextMenu = false;
        protected bool _tabsBottom = true;
        protected DockingManager _manager = null;
        protected TabControl _filler = null;
        protected TabControl.VisualAppearance _tabAppearance = TabControl.VisualAppearance.MultiForm;
        public ImageList _WinFormsImgList;
        private ImageList _DockingImageList;
        private MenuItem _MenuFile;
        private MenuItem _MenuFileOpen;
        private MenuItem _MenuFileSave;
        private MenuItem _MenuFileExit;
        private MenuItem _MenuFileNew;
        private MenuItem _MenuTools;
        private MenuItem _MenuFileClose;
        private MenuItem _MenuEdit;
        private MenuItem _MenuEditCut;
        private MenuItem _MenuEditCopy;
        private MenuItem _MenuEditPaste;
        private MenuItem _MenuEditDelete;
        private MenuItem menuItem7;
        private MenuItem _MenuEditRefresh;
        private ImageList _imageList;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton printToolStripButton;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton helpToolStripButton;
        private ToolStrip _toolstrip;
        private MenuItem menuItem1;
        private MenuItem _MenuToolsDiscoverNetwork;
        private MenuItem _MenuToolsTerminal;
        private MenuItem _MenuToolsATgSpectrum;
        private ToolStripButton toolStripSepc;
        /// <summary>
        /// Public start time; its value is set outside this code.
        /// </summary>
        public DateTime DelayStart;
        private MenuItem menuItem2;
        private MenuItem _MenuFileSaveAs;
        private ToolStripSeparator toolStripSeparator2;
        private MenuItem _MenuFilePrintSettings;
        private MenuItem _MenuFilePrint;
        private MenuItem _MenuFilePrintPreview;
        private MenuItem menuItem8;
        private Options _options = new Options();
        /// <summary>
        /// The constructor passes this same list instance to _radioTaskView.Initialize.
        /// </summary>
        private List<RadioTask> _radioTasks = new List<RadioTask>();
        private ConfigMeServer _configMeServer;
        private RadioTask _diagTask;
        private RadioTask _networkScanTask;
        private RadioTask _statsTask;
        /// <summary>
        /// Starts empty, then the constructor replaces it with the list returned by
        /// SnmpInterface.GetSubTemplates.
        /// </summary>
        private List<SubTemplateInfo> _subTemplates = new List<SubTemplateInfo>();
        private System.Drawing.Printing.PrintDocument printDocument;

        public List<IPInfo> _IpInfos = new List<IPInfo>();
        private MenuItem _MenuHelp;
        private MenuItem _MenuHelpAbout;
        private ToolStripTextBox UnitAddr;
        private Splitter splitter1;
        private MenuItem _MenuWindow;
        private MenuItem _MenuWindowExplorer;
        private MenuItem _MenuWindowMessage;
        private MenuItem _MenuWindowTerminal;
        private MenuItem menuItem5;
        private MenuItem _MenuWindowShowAll;
        private MenuItem _MenuWindowHideAll;
        private MenuItem _MenuWindowProperties;
        private MenuItem _MenuFileOpenWorkspace;
        private MenuItem _MenuFileOpenNetwork;
        private MenuItem _MenuFileNewWorkspace;
        private MenuItem _MenuFileNewNetwork;
        private MenuImage _menuImage;
        private MenuItem _MenuToolsHardUpgrade;
        private ToolStripButton toolStripHardUpgrade;
        private ToolStripButton toolStripNetworkDiscovery;
        private ToolStripButton toolStripSerialTerminal;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripBtnPointer;
        private ToolStripButton toolStripBtnLink;
        private ToolStripButton toolStripBtnMaster;
        private ToolStripButton toolStripBtnRepeater;
        private ToolStripButton toolStripBtnRemote;
        private MenuItem menuItem6;
        private MenuItem _MenuToolsOptions;
        private Timer timerTask;

        /// <summary>
        /// Public diagnostic logger, created with the form.
        /// </summary>
        public DiagLogger _diagLogger = new DiagLogger();

        /// <summary>
        /// Read-only access to the explorer instance that the form created; callers get the shared
        /// object, not a copy.
        /// </summary>
        public RadioNetworkPackExplorer _RadioNetworkPackExplorer
        {
            get { return _radionetworkPackExplorer; }
        }

        public PropertyPanel _Property
        {
            get { return _property; }
        }

        public RadioTaskView _RadioTaskView
        {
            get { return _radioTaskView; }
        }

        private MenuItem _MenuWindowTasks;
        /// <summary>
        /// Starts true; TaskRun below exposes it with no setter.
        /// </summary>
        private bool _taskRun = true;
        private MenuItem _MenuWindowDiagnostics;
        private BandwidthTestView _bandwidthTestView = new BandwidthTestView();
        private PingTestView _pingTestView = new PingTestView();
        private NetworkTrafficView _networkTrafficView = new NetworkTrafficView();
        private SpectrumScanView _spectrumScanView = new SpectrumScanView();
        /// <summary>
        /// Public flag, initially false, that other code can set.
        /// </summary>
        public bool ComInUse = false;
        private Timer timerNetworkScan;
        private RadioDiagnosticView _radioDiagnosticView = new RadioDiagnosticView();
        /// <summary>
        /// Byte buffer for docking configuration; it has no initial value here.
        /// </summary>
        private byte[] _dockConfig;
        private ToolStripButton toolStripBtnLock;
        private ToolStripButton toolStripLocal;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSplitButton toolStripSplitButtonZoomIn;
        private ToolStripMenuItem toolStripMenuItemZoomInNetwork;
        private ToolStripMenuItem toolStripMenuItemZoomInWorkspace;
        public IPPingChecker _IpPingChecker;

        public bool TaskRun
        {
            get { return _taskRun; }
        }

        /// <summary>
        /// The toolbar buttons are exposed read-only so other components can read or change their
        /// state.
        /// </summary>
        public System.Windows.Forms.ToolStripButton ToolStripBtnPointer
        {
            get { return toolStripBtnPointer; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnLink
        {
            get { return toolStripBtnLink; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnMaster
        {
            get { return toolStripBtnMaster; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnRepeater
        {
            get { return toolStripBtnRepeater; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnRemote
        {
            get { return toolStripBtnRemote; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnIp
        {
            get { return toolStripBtnIp; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnPico
        {
            get { return toolStripBtnPico; }
        }
        public System.Windows.Forms.ToolStripButton ToolStripBtnLock
        {
            get { return toolStripBtnLock; }
        }

        public BandwidthTestView _BandwidthTestView
        {
            get { return _bandwidthTestView; }
        }

        public PingTestView _PingTestView
        {
            get { return _pingTestView; }
        }

        public NetworkTrafficView _NetworkTrafficView
        {
            get { return _networkTrafficView; }
        }

        public SpectrumScanView _SpectrumScanView
        {
            get { return _spectrumScanView; }
        }

        public ConfigMeServer _ConfigMeServer
        {
            get { return _configMeServer; }
        }

        public RadioDiagnosticView _RadioDiagnosticView
        {
            get { return _radioDiagnosticView; }
        }

        /// <summary>
        /// The options object is created once with the form; the task worker gets the same instance
        /// in the constructor.
        /// </summary>
        public Options Options
        {
            get { return _options; }
        }

        public List<SubTemplateInfo> SubTemplates
        {
            get { return _subTemplates; }
        }

#region Initialization

        public MainForm()
        {
            // The style is fixed to IDE, so the conditional below always yields
            // BorderStyle.FixedSingle.
            VisualStyle style = VisualStyle.IDE;
            BorderStyle borderStyle = (style == VisualStyle.Plain ? BorderStyle.None : BorderStyle.FixedSingle);

            // Create the fill control
            _filler = new TabControl();
            // The centre tab control shows documents as tabs and fills whatever space the docked
            // panels leave.
            _filler.Appearance = TabControl.VisualAppearance.MultiDocument;
            _filler.Dock = DockStyle.Fill;
            _filler.Style = style;
            _filler.IDEPixelBorder = true;
            // No close button on the centre tabs.
            _filler.ShowClose = false;
            _filler.PageGotFocus += new EventHandler(_filler_PageGotFocus);
            _filler.ClosePressed += new EventHandler(_filler_ClosePressed);
            _filler.SelectionChanged +=new EventHandler(_filler_SelectionChanged);
            // The filler is added to Controls before the docking manager exists, so the manager
            // can be told to surround it.
            this.Controls.Add(_filler);

            // Create the docking manager
            _manager = new DockingManager(this, style);
            // The manager reports context-menu requests, newly created tab controls, and panels
            // being hidden or shown back to this form.
            _manager.ContextMenu += new DockingManager.ContextMenuHandler(OnContextMenu);
            _manager.TabControlCreated += new DockingManager.TabControlCreatedHandler(OnTabControlCreated);
            _manager.ContentHidden += new DockingManager.ContentHandler(_manager_ContentHidden);
            _manager.ContentShown += new DockingManager.ContentHandler(_manager_ContentShown);

            // Tell manager which control is 'filling' and needs to be surrounded
            _manager.InnerControl = _filler;

            // Designer code runs after the filler and manager exist, so any designer-placed
            // controls fit into that layout.
            InitializeComponent();

            // _statusStrip has no initializer in this class, so it is set as the outer control
            // only after InitializeComponent has run; docked panels stay inside the status strip.
            _manager.OuterControl = this._statusStrip;

            // Load image from embeded resources
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "MasterIcon.ico");
            // Each icon is read from a manifest resource named relative to the form type's
            // namespace. Icon picks the size nearest the image list's size, and ToBitmap plus
            // GetThumbnailImage scale it to exactly that size. If a resource is missing, the
            // stream is null and the Icon constructor throws.
            Bitmap bm = new Icon(stream, _WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height).ToBitmap();
            // Assigning by index replaces an existing image, so the designer must already have
            // filled at least four slots; otherwise the ImageCollection setter throws.
            _WinFormsImgList.Images[1] = bm.GetThumbnailImage(_WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height, null, IntPtr.Zero);

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "RepeaterIcon.ico");
            bm = new Icon(stream, _WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height).ToBitmap();
            _WinFormsImgList.Images[2] = bm.GetThumbnailImage(_WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height, null, IntPtr.Zero);

            stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "RemoteIcon.ico");
            bm = new Icon(stream, _WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height).ToBitmap();
            _WinFormsImgList.Images[3] = bm.GetThumbnailImage(_WinFormsImgList.ImageSize.Width, _WinFormsImgList.ImageSize.Height, null, IntPtr.Zero);


            // The explorer and property panel get a back-reference to this form so they can reach
            // its shared state.
            _radionetworkPackExplorer._MainForm = this;
            _property._MainForm = this;
            // The task view gets both the form and the shared task list, so tasks added to
            // _radioTasks belong to the list the view was given.
            _radioTaskView.Initialize(this, _radioTasks);
            _radioDiagnosticView.Initialize(this);

            _networkTrafficView.Initialize(this);
            _pingTestView.Initialize(this);
            _spectrumScanView.Initialize(this);

            // The server is built after the views are initialised and receives this form as its
            // owner.
            _configMeServer = new ConfigMeServer(this);

            // To avoid the flickering
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Sub-templates are loaded once at start-up; if the call throws, the form is not
            // constructed.
            _subTemplates = SnmpInterface.GetSubTemplates();

            // The task worker is built last and shares this form's background worker and options
            // instance.
            _taskWorker = new TaskWorker(_backgroundWorker, _options);
        }
        /// <summary>
        /// With disposing true, the designer container and everything registered in it are disposed
        /// before the base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
#endregion
    }
}
