#pragma warning disable 1591

namespace DalleTro.RadioNetworkEditor
{
    partial class MainForm
    {
        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            _MainMenu = new System.Windows.Forms.MainMenu(components);
            _MenuFile = new System.Windows.Forms.MenuItem();
            _MenuFileNew = new System.Windows.Forms.MenuItem();
            _MenuFileNewWorkspace = new System.Windows.Forms.MenuItem();
            _MenuFileNewNetwork = new System.Windows.Forms.MenuItem();
            _MenuFileOpen = new System.Windows.Forms.MenuItem();
            _MenuFileOpenWorkspace = new System.Windows.Forms.MenuItem();
            _MenuFileOpenNetwork = new System.Windows.Forms.MenuItem();
            _MenuFileClose = new System.Windows.Forms.MenuItem();
            menuItem2 = new System.Windows.Forms.MenuItem();
            _MenuFileSave = new System.Windows.Forms.MenuItem();
            _MenuFileSaveAs = new System.Windows.Forms.MenuItem();
            menuItem4 = new System.Windows.Forms.MenuItem();
            _MenuFilePrintSettings = new System.Windows.Forms.MenuItem();
            _MenuFilePrint = new System.Windows.Forms.MenuItem();
            _MenuFilePrintPreview = new System.Windows.Forms.MenuItem();
            menuItem8 = new System.Windows.Forms.MenuItem();
            _MenuFileRecentWorkspaces = new System.Windows.Forms.MenuItem();
            menuItem10 = new System.Windows.Forms.MenuItem();
            _MenuFileExit = new System.Windows.Forms.MenuItem();
            _MenuEdit = new System.Windows.Forms.MenuItem();
            _MenuEditCut = new System.Windows.Forms.MenuItem();
            _MenuEditCopy = new System.Windows.Forms.MenuItem();
            _MenuEditPaste = new System.Windows.Forms.MenuItem();
            _MenuEditDelete = new System.Windows.Forms.MenuItem();
            menuItem7 = new System.Windows.Forms.MenuItem();
            _MenuEditRefresh = new System.Windows.Forms.MenuItem();
            _MenuTools = new System.Windows.Forms.MenuItem();
            _MenuToolsHardUpgrade = new System.Windows.Forms.MenuItem();
            menuItem1 = new System.Windows.Forms.MenuItem();
            _MenuToolsDiscoverNetwork = new System.Windows.Forms.MenuItem();
            _MenuToolsTerminal = new System.Windows.Forms.MenuItem();
            _MenuToolsATgSpectrum = new System.Windows.Forms.MenuItem();
            _MenuToolsDiagLogger = new System.Windows.Forms.MenuItem();
            menuItem6 = new System.Windows.Forms.MenuItem();
            _MenuToolsOptions = new System.Windows.Forms.MenuItem();
            _MenuWindow = new System.Windows.Forms.MenuItem();
            _MenuWindowExplorer = new System.Windows.Forms.MenuItem();
            _MenuWindowProperties = new System.Windows.Forms.MenuItem();
            menuItem3 = new System.Windows.Forms.MenuItem();
            _MenuWindowTerminal = new System.Windows.Forms.MenuItem();
            _MenuWindowTasks = new System.Windows.Forms.MenuItem();
            _MenuWindowDiagnostics = new System.Windows.Forms.MenuItem();
            _MenuWindowNetworkTraffic = new System.Windows.Forms.MenuItem();
            _MenuWindowBandwidthTest = new System.Windows.Forms.MenuItem();
            _MenuWindowPingTest = new System.Windows.Forms.MenuItem();
            _MenuWindowSpectrumScan = new System.Windows.Forms.MenuItem();
            _MenuWindowPingChecker = new System.Windows.Forms.MenuItem();
            _MenuWindowMessage = new System.Windows.Forms.MenuItem();
            menuItem5 = new System.Windows.Forms.MenuItem();
            _MenuWindowDefaultLayout = new System.Windows.Forms.MenuItem();
            menuItem9 = new System.Windows.Forms.MenuItem();
            _MenuWindowShowAll = new System.Windows.Forms.MenuItem();
            _MenuWindowHideAll = new System.Windows.Forms.MenuItem();
            _MenuHelp = new System.Windows.Forms.MenuItem();
            _MenuHelpAbout = new System.Windows.Forms.MenuItem();
            _WinFormsImgList = new System.Windows.Forms.ImageList(components);
            _DockingImageList = new System.Windows.Forms.ImageList(components);
            _imageList = new System.Windows.Forms.ImageList(components);
            _toolstrip = new System.Windows.Forms.ToolStrip();
            newToolStripButton = new System.Windows.Forms.ToolStripButton();
            openToolStripButton = new System.Windows.Forms.ToolStripButton();
            saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            printToolStripButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            cutToolStripButton = new System.Windows.Forms.ToolStripButton();
            copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            pasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripNetworkDiscovery = new System.Windows.Forms.ToolStripButton();
            toolStripHardUpgrade = new System.Windows.Forms.ToolStripButton();
            toolStripSerialTerminal = new System.Windows.Forms.ToolStripButton();
            toolStripSepc = new System.Windows.Forms.ToolStripButton();
            toolStripLocal = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripBtnPointer = new System.Windows.Forms.ToolStripButton();
            toolStripBtnLink = new System.Windows.Forms.ToolStripButton();
            toolStripBtnMaster = new System.Windows.Forms.ToolStripButton();
            toolStripBtnRepeater = new System.Windows.Forms.ToolStripButton();
            toolStripBtnRemote = new System.Windows.Forms.ToolStripButton();
            toolStripBtnIp = new System.Windows.Forms.ToolStripButton();
            toolStripBtnPico = new System.Windows.Forms.ToolStripButton();
            toolStripBtnLock = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripSplitButtonZoomIn = new System.Windows.Forms.ToolStripSplitButton();
            toolStripMenuItemZoomInNetwork = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItemZoomInWorkspace = new System.Windows.Forms.ToolStripMenuItem();
            toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            UnitAddr = new System.Windows.Forms.ToolStripTextBox();
            printDocument = new System.Drawing.Printing.PrintDocument();
            splitter1 = new System.Windows.Forms.Splitter();
            timerTask = new System.Windows.Forms.Timer(components);
            timerNetworkScan = new System.Windows.Forms.Timer(components);
            _statusStrip = new System.Windows.Forms.StatusStrip();
            toolStripNetworkScanIcon = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabelDistance = new System.Windows.Forms.ToolStripStatusLabel();
            toolStripStatusLabelLog = new System.Windows.Forms.ToolStripStatusLabel();
            timerArp = new System.Windows.Forms.Timer(components);
            contextMenuStripMessage = new System.Windows.Forms.ContextMenuStrip(components);
            copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            timerDiagLogger = new System.Windows.Forms.Timer(components);
            contextMenuStripPingChecker = new System.Windows.Forms.ContextMenuStrip(components);
            pingCheckerCopyAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            pingCheckerClearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _menuImage = new Chris.Beckett.MenuImageLib.MenuImage(components);
            _toolstrip.SuspendLayout();
            _statusStrip.SuspendLayout();
            contextMenuStripMessage.SuspendLayout();
            contextMenuStripPingChecker.SuspendLayout();
            SuspendLayout();
            // 
            // _MainMenu
            // 
            _MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuFile, _MenuEdit, _MenuTools, _MenuWindow, _MenuHelp });
            // 
            // _MenuFile
            // 
            _MenuFile.Index = 0;
            _MenuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuFileNew, _MenuFileOpen, _MenuFileClose, menuItem2, _MenuFileSave, _MenuFileSaveAs, menuItem4, _MenuFilePrintSettings, _MenuFilePrint, _MenuFilePrintPreview, menuItem8, _MenuFileRecentWorkspaces, menuItem10, _MenuFileExit });
            _MenuFile.Text = "&File";
            // 
            // _MenuFileNew
            // 
            _menuImage.SetMenuImage(_MenuFileNew, "7");
            _MenuFileNew.Index = 0;
            _MenuFileNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuFileNewWorkspace, _MenuFileNewNetwork });
            _MenuFileNew.OwnerDraw = true;
            _MenuFileNew.Text = "&New";
            // 
            // _MenuFileNewWorkspace
            // 
            _menuImage.SetMenuImage(_MenuFileNewWorkspace, null);
            _MenuFileNewWorkspace.Index = 0;
            _MenuFileNewWorkspace.OwnerDraw = true;
            _MenuFileNewWorkspace.Text = "Workspace";
            _MenuFileNewWorkspace.Click += new System.EventHandler(_MenuFileNewWorkspace_Click);
            // 
            // _MenuFileNewNetwork
            // 
            _menuImage.SetMenuImage(_MenuFileNewNetwork, null);
            _MenuFileNewNetwork.Index = 1;
            _MenuFileNewNetwork.OwnerDraw = true;
            _MenuFileNewNetwork.Text = "RadioNetwork";
            _MenuFileNewNetwork.Click += new System.EventHandler(_MenuFileNewNetwork_Click);
            // 
            // _MenuFileOpen
            // 
            _menuImage.SetMenuImage(_MenuFileOpen, "8");
            _MenuFileOpen.Index = 1;
            _MenuFileOpen.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuFileOpenWorkspace, _MenuFileOpenNetwork });
            _MenuFileOpen.OwnerDraw = true;
            _MenuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            _MenuFileOpen.Text = "&Open";
            // 
            // _MenuFileOpenWorkspace
            // 
            _menuImage.SetMenuImage(_MenuFileOpenWorkspace, null);
            _MenuFileOpenWorkspace.Index = 0;
            _MenuFileOpenWorkspace.OwnerDraw = true;
            _MenuFileOpenWorkspace.Text = "Workspace";
            _MenuFileOpenWorkspace.Click += new System.EventHandler(_MenuFileOpenWorkspace_Click);
            // 
            // _MenuFileOpenNetwork
            // 
            _menuImage.SetMenuImage(_MenuFileOpenNetwork, null);
            _MenuFileOpenNetwork.Index = 1;
            _MenuFileOpenNetwork.OwnerDraw = true;
            _MenuFileOpenNetwork.Text = "RadioNetwork";
            _MenuFileOpenNetwork.Click += new System.EventHandler(_MenuFileOpenNetwork_Click);
            // 
            // _MenuFileClose
            // 
            _menuImage.SetMenuImage(_MenuFileClose, null);
            _MenuFileClose.Index = 2;
            _MenuFileClose.OwnerDraw = true;
            _MenuFileClose.Text = "&Close";
            _MenuFileClose.Click += new System.EventHandler(_MenuFileClose_Click);
            // 
            // menuItem2
            // 
            _menuImage.SetMenuImage(menuItem2, null);
            menuItem2.Index = 3;
            menuItem2.OwnerDraw = true;
            menuItem2.Text = "-";
            // 
            // _MenuFileSave
            // 
            _menuImage.SetMenuImage(_MenuFileSave, "11");
            _MenuFileSave.Index = 4;
            _MenuFileSave.OwnerDraw = true;
            _MenuFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
            _MenuFileSave.Text = "&Save All";
            _MenuFileSave.Click += new System.EventHandler(_MenuFileSave_Click);
            // 
            // _MenuFileSaveAs
            // 
            _menuImage.SetMenuImage(_MenuFileSaveAs, "11");
            _MenuFileSaveAs.Index = 5;
            _MenuFileSaveAs.OwnerDraw = true;
            _MenuFileSaveAs.Text = "Save As...";
            _MenuFileSaveAs.Visible = false;
            _MenuFileSaveAs.Click += new System.EventHandler(_MenuFileSaveAs_Click);
            // 
            // menuItem4
            // 
            _menuImage.SetMenuImage(menuItem4, null);
            menuItem4.Index = 6;
            menuItem4.OwnerDraw = true;
            menuItem4.Text = "-";
            // 
            // _MenuFilePrintSettings
            // 
            _menuImage.SetMenuImage(_MenuFilePrintSettings, null);
            _MenuFilePrintSettings.Index = 7;
            _MenuFilePrintSettings.OwnerDraw = true;
            _MenuFilePrintSettings.Text = "Page Setup...";
            _MenuFilePrintSettings.Click += new System.EventHandler(_MenuFilePrintSettings_Click);
            // 
            // _MenuFilePrint
            // 
            _menuImage.SetMenuImage(_MenuFilePrint, "10");
            _MenuFilePrint.Index = 8;
            _MenuFilePrint.OwnerDraw = true;
            _MenuFilePrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            _MenuFilePrint.Text = "&Print...";
            _MenuFilePrint.Click += new System.EventHandler(_MenuFilePrint_Click);
            // 
            // _MenuFilePrintPreview
            // 
            _menuImage.SetMenuImage(_MenuFilePrintPreview, null);
            _MenuFilePrintPreview.Index = 9;
            _MenuFilePrintPreview.OwnerDraw = true;
            _MenuFilePrintPreview.Text = "Print Preview...";
            _MenuFilePrintPreview.Click += new System.EventHandler(_MenuFilePrintPreview_Click);
            // 
            // menuItem8
            // 
            _menuImage.SetMenuImage(menuItem8, null);
            menuItem8.Index = 10;
            menuItem8.OwnerDraw = true;
            menuItem8.Text = "-";
            // 
            // _MenuFileRecentWorkspaces
            // 
            _menuImage.SetMenuImage(_MenuFileRecentWorkspaces, null);
            _MenuFileRecentWorkspaces.Index = 11;
            _MenuFileRecentWorkspaces.OwnerDraw = true;
            _MenuFileRecentWorkspaces.Text = "Recent Workspaces";
            // 
            // menuItem10
            // 
            _menuImage.SetMenuImage(menuItem10, null);
            menuItem10.Index = 12;
            menuItem10.OwnerDraw = true;
            menuItem10.Text = "-";
            // 
            // _MenuFileExit
            // 
            _menuImage.SetMenuImage(_MenuFileExit, null);
            _MenuFileExit.Index = 13;
            _MenuFileExit.OwnerDraw = true;
            _MenuFileExit.Text = "E&xit";
            _MenuFileExit.Click += new System.EventHandler(_MenuFileExit_Click);
            // 
            // _MenuEdit
            // 
            _MenuEdit.Index = 1;
            _MenuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuEditCut, _MenuEditCopy, _MenuEditPaste, _MenuEditDelete, menuItem7, _MenuEditRefresh });
            _MenuEdit.Text = "&Edit";
            _MenuEdit.Visible = false;
            // 
            // _MenuEditCut
            // 
            _menuImage.SetMenuImage(_MenuEditCut, "1");
            _MenuEditCut.Index = 0;
            _MenuEditCut.OwnerDraw = true;
            _MenuEditCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
            _MenuEditCut.Text = "Cu&t";
            _MenuEditCut.Click += new System.EventHandler(cutToolStripButton_Click);
            // 
            // _MenuEditCopy
            // 
            _menuImage.SetMenuImage(_MenuEditCopy, "0");
            _MenuEditCopy.Index = 1;
            _MenuEditCopy.OwnerDraw = true;
            _MenuEditCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            _MenuEditCopy.Text = "&Copy";
            _MenuEditCopy.Click += new System.EventHandler(copyToolStripButton_Click);
            // 
            // _MenuEditPaste
            // 
            _menuImage.SetMenuImage(_MenuEditPaste, "4");
            _MenuEditPaste.Index = 2;
            _MenuEditPaste.OwnerDraw = true;
            _MenuEditPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
            _MenuEditPaste.Text = "&Paste";
            _MenuEditPaste.Click += new System.EventHandler(pasteToolStripButton_Click);
            // 
            // _MenuEditDelete
            // 
            _menuImage.SetMenuImage(_MenuEditDelete, "2");
            _MenuEditDelete.Index = 3;
            _MenuEditDelete.OwnerDraw = true;
            _MenuEditDelete.Text = "&Delete";
            _MenuEditDelete.Click += new System.EventHandler(_MenuEditDelete_Click);
            // 
            // menuItem7
            // 
            _menuImage.SetMenuImage(menuItem7, null);
            menuItem7.Index = 4;
            menuItem7.OwnerDraw = true;
            menuItem7.Text = "-";
            // 
            // _MenuEditRefresh
            // 
            _menuImage.SetMenuImage(_MenuEditRefresh, null);
            _MenuEditRefresh.Index = 5;
            _MenuEditRefresh.OwnerDraw = true;
            _MenuEditRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
            _MenuEditRefresh.Text = "&Refresh";
            // 
            // _MenuTools
            // 
            _MenuTools.Index = 2;
            _MenuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuToolsHardUpgrade, menuItem1, _MenuToolsDiscoverNetwork, _MenuToolsTerminal, _MenuToolsATgSpectrum, _MenuToolsDiagLogger, menuItem6, _MenuToolsOptions });
            _MenuTools.Text = "&Tools";
            // 
            // _MenuToolsHardUpgrade
            // 
            _menuImage.SetMenuImage(_MenuToolsHardUpgrade, "15");
            _MenuToolsHardUpgrade.Index = 0;
            _MenuToolsHardUpgrade.OwnerDraw = true;
            _MenuToolsHardUpgrade.Text = "Hard Upgrade Firmware";
            _MenuToolsHardUpgrade.Click += new System.EventHandler(_MenuToolsHardUpgrade_Click);
            // 
            // menuItem1
            // 
            _menuImage.SetMenuImage(menuItem1, null);
            menuItem1.Index = 1;
            menuItem1.OwnerDraw = true;
            menuItem1.Text = "-";
            // 
            // _MenuToolsDiscoverNetwork
            // 
            _menuImage.SetMenuImage(_MenuToolsDiscoverNetwork, "16");
            _MenuToolsDiscoverNetwork.Index = 2;
            _MenuToolsDiscoverNetwork.OwnerDraw = true;
            _MenuToolsDiscoverNetwork.Text = "Network Scan";
            _MenuToolsDiscoverNetwork.Click += new System.EventHandler(_MenuToolsDiscoverNetwork_Click);
            // 
            // _MenuToolsTerminal
            // 
            _menuImage.SetMenuImage(_MenuToolsTerminal, "14");
            _MenuToolsTerminal.Index = 3;
            _MenuToolsTerminal.OwnerDraw = true;
            _MenuToolsTerminal.Text = "Terminal";
            _MenuToolsTerminal.Click += new System.EventHandler(_MenuToolsTerminal_Click);
            // 
            // _MenuToolsATgSpectrum
            // 
            _menuImage.SetMenuImage(_MenuToolsATgSpectrum, "13");
            _MenuToolsATgSpectrum.Index = 4;
            _MenuToolsATgSpectrum.OwnerDraw = true;
            _MenuToolsATgSpectrum.Text = "ATg Spectrum";
            _MenuToolsATgSpectrum.Click += new System.EventHandler(_MenuToolsATgSpectrum_Click);
            // 
            // _MenuToolsDiagLogger
            // 
            _menuImage.SetMenuImage(_MenuToolsDiagLogger, null);
            _MenuToolsDiagLogger.Index = 5;
            _MenuToolsDiagLogger.OwnerDraw = true;
            _MenuToolsDiagLogger.Text = "Serial Logger";
            _MenuToolsDiagLogger.Click += new System.EventHandler(_MenuToolsDiagLogger_Click);
            // 
            // menuItem6
            // 
            _menuImage.SetMenuImage(menuItem6, null);
            menuItem6.Index = 6;
            menuItem6.OwnerDraw = true;
            menuItem6.Text = "-";
            // 
            // _MenuToolsOptions
            // 
            _menuImage.SetMenuImage(_MenuToolsOptions, null);
            _MenuToolsOptions.Index = 7;
            _MenuToolsOptions.OwnerDraw = true;
            _MenuToolsOptions.Text = "&Options...";
            _MenuToolsOptions.Click += new System.EventHandler(_MenuToolsOptions_Click);
            // 
            // _MenuWindow
            // 
            _MenuWindow.Index = 3;
            _MenuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuWindowExplorer, _MenuWindowProperties, menuItem3, _MenuWindowTerminal, _MenuWindowTasks, _MenuWindowDiagnostics, _MenuWindowNetworkTraffic, _MenuWindowBandwidthTest, _MenuWindowPingTest, _MenuWindowSpectrumScan, _MenuWindowPingChecker, _MenuWindowMessage, menuItem5, _MenuWindowDefaultLayout, menuItem9, _MenuWindowShowAll, _MenuWindowHideAll });
            _MenuWindow.Text = "&Window";
            // 
            // _MenuWindowExplorer
            // 
            _MenuWindowExplorer.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowExplorer, null);
            _MenuWindowExplorer.Index = 0;
            _MenuWindowExplorer.OwnerDraw = true;
            _MenuWindowExplorer.Text = "Radio Network Explorer";
            _MenuWindowExplorer.Click += new System.EventHandler(_MenuWindowExplorer_Click);
            // 
            // _MenuWindowProperties
            // 
            _MenuWindowProperties.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowProperties, null);
            _MenuWindowProperties.Index = 1;
            _MenuWindowProperties.OwnerDraw = true;
            _MenuWindowProperties.Text = "Properties";
            _MenuWindowProperties.Click += new System.EventHandler(_MenuWindowProperties_Click);
            // 
            // menuItem3
            // 
            _menuImage.SetMenuImage(menuItem3, null);
            menuItem3.Index = 2;
            menuItem3.OwnerDraw = true;
            menuItem3.Text = "-";
            // 
            // _MenuWindowTerminal
            // 
            _MenuWindowTerminal.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowTerminal, null);
            _MenuWindowTerminal.Index = 3;
            _MenuWindowTerminal.OwnerDraw = true;
            _MenuWindowTerminal.Text = "Terminal";
            _MenuWindowTerminal.Visible = false;
            _MenuWindowTerminal.Click += new System.EventHandler(_MenuWindowTerminal_Click);
            // 
            // _MenuWindowTasks
            // 
            _MenuWindowTasks.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowTasks, null);
            _MenuWindowTasks.Index = 4;
            _MenuWindowTasks.OwnerDraw = true;
            _MenuWindowTasks.Text = "Tasks";
            _MenuWindowTasks.Click += new System.EventHandler(_MenuWindowTasks_Click);
            // 
            // _MenuWindowDiagnostics
            // 
            _MenuWindowDiagnostics.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowDiagnostics, null);
            _MenuWindowDiagnostics.Index = 5;
            _MenuWindowDiagnostics.OwnerDraw = true;
            _MenuWindowDiagnostics.Text = "Diagnostics";
            _MenuWindowDiagnostics.Click += new System.EventHandler(_MenuWindowDiagnostics_Click);
            // 
            // _MenuWindowNetworkTraffic
            // 
            _MenuWindowNetworkTraffic.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowNetworkTraffic, null);
            _MenuWindowNetworkTraffic.Index = 6;
            _MenuWindowNetworkTraffic.OwnerDraw = true;
            _MenuWindowNetworkTraffic.Text = "Network Traffic";
            _MenuWindowNetworkTraffic.Click += new System.EventHandler(_MenuWindowNetworkTraffic_Click);
            // 
            // _MenuWindowBandwidthTest
            // 
            _MenuWindowBandwidthTest.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowBandwidthTest, null);
            _MenuWindowBandwidthTest.Index = 7;
            _MenuWindowBandwidthTest.OwnerDraw = true;
            _MenuWindowBandwidthTest.Text = "Bandwidth Test";
            _MenuWindowBandwidthTest.Visible = false;
            _MenuWindowBandwidthTest.Click += new System.EventHandler(_MenuWindowBandwidthTest_Click);
            // 
            // _MenuWindowPingTest
            // 
            _MenuWindowPingTest.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowPingTest, null);
            _MenuWindowPingTest.Index = 8;
            _MenuWindowPingTest.OwnerDraw = true;
            _MenuWindowPingTest.Text = "Ping Test";
            _MenuWindowPingTest.Click += new System.EventHandler(_MenuWindowPingTest_Click);
            // 
            // _MenuWindowSpectrumScan
            // 
            _MenuWindowSpectrumScan.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowSpectrumScan, null);
            _MenuWindowSpectrumScan.Index = 9;
            _MenuWindowSpectrumScan.OwnerDraw = true;
            _MenuWindowSpectrumScan.Text = "Spectrum Scan";
            _MenuWindowSpectrumScan.Visible = false;
            _MenuWindowSpectrumScan.Click += new System.EventHandler(_MenuWindowSpectrumScan_Click);
            // 
            // _MenuWindowPingChecker
            // 
            _MenuWindowPingChecker.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowPingChecker, null);
            _MenuWindowPingChecker.Index = 10;
            _MenuWindowPingChecker.OwnerDraw = true;
            _MenuWindowPingChecker.Text = "Ping Monitor";
            _MenuWindowPingChecker.Click += new System.EventHandler(_MenuWindowPingChecker_Click);
            // 
            // _MenuWindowMessage
            // 
            _MenuWindowMessage.Checked = true;
            _menuImage.SetMenuImage(_MenuWindowMessage, null);
            _MenuWindowMessage.Index = 11;
            _MenuWindowMessage.OwnerDraw = true;
            _MenuWindowMessage.Text = "Message";
            _MenuWindowMessage.Click += new System.EventHandler(_MenuWindowMessage_Click);
            // 
            // menuItem5
            // 
            _menuImage.SetMenuImage(menuItem5, null);
            menuItem5.Index = 12;
            menuItem5.OwnerDraw = true;
            menuItem5.Text = "-";
            // 
            // _MenuWindowDefaultLayout
            // 
            _menuImage.SetMenuImage(_MenuWindowDefaultLayout, null);
            _MenuWindowDefaultLayout.Index = 13;
            _MenuWindowDefaultLayout.OwnerDraw = true;
            _MenuWindowDefaultLayout.Text = "Default Layout";
            _MenuWindowDefaultLayout.Click += new System.EventHandler(_MenuWindowDefaultLayout_Click);
            // 
            // menuItem9
            // 
            _menuImage.SetMenuImage(menuItem9, null);
            menuItem9.Index = 14;
            menuItem9.OwnerDraw = true;
            menuItem9.Text = "-";
            // 
            // _MenuWindowShowAll
            // 
            _menuImage.SetMenuImage(_MenuWindowShowAll, null);
            _MenuWindowShowAll.Index = 15;
            _MenuWindowShowAll.OwnerDraw = true;
            _MenuWindowShowAll.Text = "Show All";
            _MenuWindowShowAll.Click += new System.EventHandler(_MenuWindowShowAll_Click);
            // 
            // _MenuWindowHideAll
            // 
            _menuImage.SetMenuImage(_MenuWindowHideAll, null);
            _MenuWindowHideAll.Index = 16;
            _MenuWindowHideAll.OwnerDraw = true;
            _MenuWindowHideAll.Text = "Hide All";
            _MenuWindowHideAll.Click += new System.EventHandler(_MenuWindowHideAll_Click);
            // 
            // _MenuHelp
            // 
            _MenuHelp.Index = 4;
            _MenuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { _MenuHelpAbout });
            _MenuHelp.Text = "&Help";
            // 
            // _MenuHelpAbout
            // 
            _menuImage.SetMenuImage(_MenuHelpAbout, null);
            _MenuHelpAbout.Index = 0;
            _MenuHelpAbout.OwnerDraw = true;
            _MenuHelpAbout.Text = "&About";
            _MenuHelpAbout.Click += new System.EventHandler(_MenuHelpAbout_Click);
            // 
            // _WinFormsImgList
            // 
            _WinFormsImgList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("_WinFormsImgList.ImageStream");
            _WinFormsImgList.TransparentColor = System.Drawing.Color.Transparent;
            _WinFormsImgList.Images.SetKeyName(0, "");
            _WinFormsImgList.Images.SetKeyName(1, "");
            _WinFormsImgList.Images.SetKeyName(2, "");
            _WinFormsImgList.Images.SetKeyName(3, "");
            _WinFormsImgList.Images.SetKeyName(4, "");
            // 
            // _DockingImageList
            // 
            _DockingImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("_DockingImageList.ImageStream");
            _DockingImageList.TransparentColor = System.Drawing.Color.Transparent;
            _DockingImageList.Images.SetKeyName(0, "");
            _DockingImageList.Images.SetKeyName(1, "");
            _DockingImageList.Images.SetKeyName(2, "");
            _DockingImageList.Images.SetKeyName(3, "");
            _DockingImageList.Images.SetKeyName(4, "");
            _DockingImageList.Images.SetKeyName(5, "ping_icon.jpg");
            // 
            // _imageList
            // 
            _imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("_imageList.ImageStream");
            _imageList.TransparentColor = System.Drawing.Color.Transparent;
            _imageList.Images.SetKeyName(0, "");
            _imageList.Images.SetKeyName(1, "");
            _imageList.Images.SetKeyName(2, "");
            _imageList.Images.SetKeyName(3, "");
            _imageList.Images.SetKeyName(4, "");
            _imageList.Images.SetKeyName(5, "");
            _imageList.Images.SetKeyName(6, "");
            _imageList.Images.SetKeyName(7, "");
            _imageList.Images.SetKeyName(8, "");
            _imageList.Images.SetKeyName(9, "");
            _imageList.Images.SetKeyName(10, "");
            _imageList.Images.SetKeyName(11, "");
            _imageList.Images.SetKeyName(12, "");
            _imageList.Images.SetKeyName(13, "");
            _imageList.Images.SetKeyName(14, "");
            _imageList.Images.SetKeyName(15, "");
            _imageList.Images.SetKeyName(16, "");
            // 
            // _toolstrip
            // 
            _toolstrip.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            _toolstrip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            _toolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { newToolStripButton, openToolStripButton, saveToolStripButton, printToolStripButton, toolStripSeparator, cutToolStripButton, copyToolStripButton, pasteToolStripButton, toolStripSeparator1, toolStripNetworkDiscovery, toolStripHardUpgrade, toolStripSerialTerminal, toolStripSepc, toolStripLocal, toolStripSeparator3, toolStripBtnPointer, toolStripBtnLink, toolStripBtnMaster, toolStripBtnRepeater, toolStripBtnRemote, toolStripBtnIp, toolStripBtnPico, toolStripBtnLock, toolStripSeparator2, toolStripSplitButtonZoomIn, toolStripButtonZoomOut, toolStripSeparator4, helpToolStripButton, UnitAddr });
            _toolstrip.Location = new System.Drawing.Point(0, 0);
            _toolstrip.Name = "_toolstrip";
            _toolstrip.Size = new System.Drawing.Size(891, 38);
            _toolstrip.TabIndex = 1;
            _toolstrip.Text = "toolStrip1";
            // 
            // newToolStripButton
            // 
            newToolStripButton.Image = (System.Drawing.Image)resources.GetObject("newToolStripButton.Image");
            newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            newToolStripButton.Margin = new System.Windows.Forms.Padding(2);
            newToolStripButton.Name = "newToolStripButton";
            newToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            newToolStripButton.Size = new System.Drawing.Size(40, 34);
            newToolStripButton.Text = "&New";
            newToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            newToolStripButton.Click += new System.EventHandler(newToolStripButton_Click);
            // 
            // openToolStripButton
            // 
            openToolStripButton.Image = (System.Drawing.Image)resources.GetObject("openToolStripButton.Image");
            openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            openToolStripButton.Name = "openToolStripButton";
            openToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            openToolStripButton.Size = new System.Drawing.Size(43, 35);
            openToolStripButton.Text = "&Open";
            openToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            openToolStripButton.Click += new System.EventHandler(openToolStripButton_Click);
            // 
            // saveToolStripButton
            // 
            saveToolStripButton.Image = (System.Drawing.Image)resources.GetObject("saveToolStripButton.Image");
            saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            saveToolStripButton.Name = "saveToolStripButton";
            saveToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            saveToolStripButton.Size = new System.Drawing.Size(42, 35);
            saveToolStripButton.Text = "&Save";
            saveToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            saveToolStripButton.Click += new System.EventHandler(_MenuFileSave_Click);
            // 
            // printToolStripButton
            // 
            printToolStripButton.Image = (System.Drawing.Image)resources.GetObject("printToolStripButton.Image");
            printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            printToolStripButton.Name = "printToolStripButton";
            printToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            printToolStripButton.Size = new System.Drawing.Size(38, 35);
            printToolStripButton.Text = "&Print";
            printToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            printToolStripButton.Visible = false;
            printToolStripButton.Click += new System.EventHandler(_MenuFilePrint_Click);
            // 
            // toolStripSeparator
            // 
            toolStripSeparator.Name = "toolStripSeparator";
            toolStripSeparator.Size = new System.Drawing.Size(6, 38);
            // 
            // cutToolStripButton
            // 
            cutToolStripButton.Image = (System.Drawing.Image)resources.GetObject("cutToolStripButton.Image");
            cutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            cutToolStripButton.Name = "cutToolStripButton";
            cutToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            cutToolStripButton.Size = new System.Drawing.Size(33, 35);
            cutToolStripButton.Text = "C&ut";
            cutToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            cutToolStripButton.Visible = false;
            cutToolStripButton.Click += new System.EventHandler(cutToolStripButton_Click);
            // 
            // copyToolStripButton
            // 
            copyToolStripButton.Image = (System.Drawing.Image)resources.GetObject("copyToolStripButton.Image");
            copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            copyToolStripButton.Name = "copyToolStripButton";
            copyToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            copyToolStripButton.Size = new System.Drawing.Size(42, 35);
            copyToolStripButton.Text = "&Copy";
            copyToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            copyToolStripButton.Visible = false;
            copyToolStripButton.Click += new System.EventHandler(copyToolStripButton_Click);
            // 
            // pasteToolStripButton
            // 
            pasteToolStripButton.Image = (System.Drawing.Image)resources.GetObject("pasteToolStripButton.Image");
            pasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            pasteToolStripButton.Name = "pasteToolStripButton";
            pasteToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            pasteToolStripButton.Size = new System.Drawing.Size(44, 35);
            pasteToolStripButton.Text = "&Paste";
            pasteToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            pasteToolStripButton.Visible = false;
            pasteToolStripButton.Click += new System.EventHandler(pasteToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 38);
            toolStripSeparator1.Visible = false;
            // 
            // toolStripNetworkDiscovery
            // 
            toolStripNetworkDiscovery.Image = (System.Drawing.Image)resources.GetObject("toolStripNetworkDiscovery.Image");
            toolStripNetworkDiscovery.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripNetworkDiscovery.Name = "toolStripNetworkDiscovery";
            toolStripNetworkDiscovery.Size = new System.Drawing.Size(36, 35);
            toolStripNetworkDiscovery.Text = "Scan";
            toolStripNetworkDiscovery.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripNetworkDiscovery.ToolTipText = "Scan for new radio units";
            toolStripNetworkDiscovery.Click += new System.EventHandler(toolStripNetworkDiscovery_Click);
            // 
            // toolStripHardUpgrade
            // 
            toolStripHardUpgrade.Image = (System.Drawing.Image)resources.GetObject("toolStripHardUpgrade.Image");
            toolStripHardUpgrade.ImageTransparentColor = System.Drawing.Color.Green;
            toolStripHardUpgrade.Name = "toolStripHardUpgrade";
            toolStripHardUpgrade.Size = new System.Drawing.Size(52, 35);
            toolStripHardUpgrade.Text = "Upgrade";
            toolStripHardUpgrade.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripHardUpgrade.ToolTipText = "Wired Firmware Upgrade";
            toolStripHardUpgrade.Click += new System.EventHandler(toolStripHardUpgrade_Click);
            // 
            // toolStripSerialTerminal
            // 
            toolStripSerialTerminal.Image = (System.Drawing.Image)resources.GetObject("toolStripSerialTerminal.Image");
            toolStripSerialTerminal.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripSerialTerminal.Name = "toolStripSerialTerminal";
            toolStripSerialTerminal.Size = new System.Drawing.Size(50, 35);
            toolStripSerialTerminal.Text = "Terminal";
            toolStripSerialTerminal.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripSerialTerminal.ToolTipText = "Serial Diagnostic Terminal";
            toolStripSerialTerminal.Visible = false;
            toolStripSerialTerminal.Click += new System.EventHandler(toolStripSerialTerminal_Click);
            // 
            // toolStripSepc
            // 
            toolStripSepc.Image = (System.Drawing.Image)resources.GetObject("toolStripSepc.Image");
            toolStripSepc.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripSepc.Name = "toolStripSepc";
            toolStripSepc.Size = new System.Drawing.Size(38, 35);
            toolStripSepc.Text = "Noise";
            toolStripSepc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripSepc.ToolTipText = "Radio Channel Noise";
            toolStripSepc.Visible = false;
            toolStripSepc.Click += new System.EventHandler(toolStripSepc_Click);
            // 
            // toolStripLocal
            // 
            toolStripLocal.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.configuration;
            toolStripLocal.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripLocal.Name = "toolStripLocal";
            toolStripLocal.Size = new System.Drawing.Size(37, 35);
            toolStripLocal.Text = "Local";
            toolStripLocal.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripLocal.ToolTipText = "Local Configuration";
            toolStripLocal.Click += new System.EventHandler(toolStripLocal_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 38);
            // 
            // toolStripBtnPointer
            // 
            toolStripBtnPointer.Checked = true;
            toolStripBtnPointer.CheckOnClick = true;
            toolStripBtnPointer.CheckState = System.Windows.Forms.CheckState.Checked;
            toolStripBtnPointer.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Pointer;
            toolStripBtnPointer.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnPointer.Name = "toolStripBtnPointer";
            toolStripBtnPointer.Size = new System.Drawing.Size(44, 35);
            toolStripBtnPointer.Text = "Pointer";
            toolStripBtnPointer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnPointer.ToolTipText = "Select or move radios, pan map (Ctrl + P)";
            toolStripBtnPointer.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnLink
            // 
            toolStripBtnLink.CheckOnClick = true;
            toolStripBtnLink.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Link;
            toolStripBtnLink.ImageTransparentColor = System.Drawing.Color.White;
            toolStripBtnLink.Name = "toolStripBtnLink";
            toolStripBtnLink.Size = new System.Drawing.Size(30, 35);
            toolStripBtnLink.Text = "Link";
            toolStripBtnLink.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnLink.ToolTipText = "Establish Radios Relations (Ctrl + L)";
            toolStripBtnLink.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnMaster
            // 
            toolStripBtnMaster.CheckOnClick = true;
            toolStripBtnMaster.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.DorvatiaIconM16;
            toolStripBtnMaster.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            toolStripBtnMaster.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnMaster.Name = "toolStripBtnMaster";
            toolStripBtnMaster.Size = new System.Drawing.Size(44, 35);
            toolStripBtnMaster.Text = "Master";
            toolStripBtnMaster.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnMaster.ToolTipText = "Add Master Radio (Ctrl + M)";
            toolStripBtnMaster.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnRepeater
            // 
            toolStripBtnRepeater.CheckOnClick = true;
            toolStripBtnRepeater.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.DorvatiaIconR16;
            toolStripBtnRepeater.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            toolStripBtnRepeater.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnRepeater.Name = "toolStripBtnRepeater";
            toolStripBtnRepeater.Size = new System.Drawing.Size(55, 35);
            toolStripBtnRepeater.Text = "Repeater";
            toolStripBtnRepeater.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnRepeater.ToolTipText = "Add Repeater Radio (Ctrl + R)";
            toolStripBtnRepeater.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnRemote
            // 
            toolStripBtnRemote.CheckOnClick = true;
            toolStripBtnRemote.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.DorvatiaIconS16;
            toolStripBtnRemote.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            toolStripBtnRemote.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnRemote.Name = "toolStripBtnRemote";
            toolStripBtnRemote.Size = new System.Drawing.Size(47, 35);
            toolStripBtnRemote.Text = "Remote";
            toolStripBtnRemote.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnRemote.ToolTipText = "Add Remote Radio (Ctrl + S)";
            toolStripBtnRemote.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnIp
            // 
            toolStripBtnIp.CheckOnClick = true;
            toolStripBtnIp.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.circle_black;
            toolStripBtnIp.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnIp.Name = "toolStripBtnIp";
            toolStripBtnIp.Size = new System.Drawing.Size(49, 35);
            toolStripBtnIp.Text = "IP Radio";
            toolStripBtnIp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnIp.ToolTipText = "IP or Broadband Radio";
            toolStripBtnIp.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnPico
            // 
            toolStripBtnPico.CheckOnClick = true;
            toolStripBtnPico.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.circle_black;
            toolStripBtnPico.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnPico.Name = "toolStripBtnPico";
            toolStripBtnPico.Size = new System.Drawing.Size(31, 35);
            toolStripBtnPico.Text = "Pico";
            toolStripBtnPico.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnPico.Click += new System.EventHandler(toolStripBtn_Click);
            // 
            // toolStripBtnLock
            // 
            toolStripBtnLock.CheckOnClick = true;
            toolStripBtnLock.Image = (System.Drawing.Image)resources.GetObject("toolStripBtnLock.Image");
            toolStripBtnLock.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripBtnLock.Name = "toolStripBtnLock";
            toolStripBtnLock.Size = new System.Drawing.Size(34, 35);
            toolStripBtnLock.Text = "Lock";
            toolStripBtnLock.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripBtnLock.ToolTipText = "Lock Radio Locations";
            toolStripBtnLock.Click += new System.EventHandler(toolStripBtnLock_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 38);
            // 
            // toolStripSplitButtonZoomIn
            // 
            toolStripSplitButtonZoomIn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripMenuItemZoomInNetwork, toolStripMenuItemZoomInWorkspace });
            toolStripSplitButtonZoomIn.Image = DalleTro.RadioNetworkEditor.Properties.Resources.Zoom_In_icon;
            toolStripSplitButtonZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripSplitButtonZoomIn.Name = "toolStripSplitButtonZoomIn";
            toolStripSplitButtonZoomIn.Size = new System.Drawing.Size(61, 35);
            toolStripSplitButtonZoomIn.Text = "Zoom In";
            toolStripSplitButtonZoomIn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripSplitButtonZoomIn.ButtonClick += new System.EventHandler(toolStripSplitButtonZoomIn_ButtonClick);
            // 
            // toolStripMenuItemZoomInNetwork
            // 
            toolStripMenuItemZoomInNetwork.Image = DalleTro.RadioNetworkEditor.Properties.Resources.Zoom_In_network_icon;
            toolStripMenuItemZoomInNetwork.Name = "toolStripMenuItemZoomInNetwork";
            toolStripMenuItemZoomInNetwork.Size = new System.Drawing.Size(157, 22);
            toolStripMenuItemZoomInNetwork.Text = "Zoom to Network";
            toolStripMenuItemZoomInNetwork.ToolTipText = "Zoom to Network";
            toolStripMenuItemZoomInNetwork.Visible = false;
            toolStripMenuItemZoomInNetwork.Click += new System.EventHandler(toolStripMenuItemZoomInNetwork_Click);
            // 
            // toolStripMenuItemZoomInWorkspace
            // 
            toolStripMenuItemZoomInWorkspace.Image = DalleTro.RadioNetworkEditor.Properties.Resources.Zoom_to_All_icon;
            toolStripMenuItemZoomInWorkspace.Name = "toolStripMenuItemZoomInWorkspace";
            toolStripMenuItemZoomInWorkspace.Size = new System.Drawing.Size(157, 22);
            toolStripMenuItemZoomInWorkspace.Text = "Zoom to All";
            toolStripMenuItemZoomInWorkspace.ToolTipText = "Zoom to All";
            toolStripMenuItemZoomInWorkspace.Click += new System.EventHandler(toolStripMenuItemZoomInWorkspace_Click);
            // 
            // toolStripButtonZoomOut
            // 
            toolStripButtonZoomOut.Image = DalleTro.RadioNetworkEditor.Properties.Resources.Zoom_Out_icon;
            toolStripButtonZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            toolStripButtonZoomOut.Size = new System.Drawing.Size(58, 35);
            toolStripButtonZoomOut.Text = "Zoom Out";
            toolStripButtonZoomOut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            toolStripButtonZoomOut.ToolTipText = "Zoom Out";
            toolStripButtonZoomOut.Click += new System.EventHandler(toolStripButtonZoomOut_Click);
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 38);
            toolStripSeparator4.Visible = false;
            // 
            // helpToolStripButton
            // 
            helpToolStripButton.Image = (System.Drawing.Image)resources.GetObject("helpToolStripButton.Image");
            helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            helpToolStripButton.Name = "helpToolStripButton";
            helpToolStripButton.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            helpToolStripButton.Size = new System.Drawing.Size(38, 35);
            helpToolStripButton.Text = "He&lp";
            helpToolStripButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            helpToolStripButton.Visible = false;
            // 
            // UnitAddr
            // 
            UnitAddr.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            UnitAddr.Name = "UnitAddr";
            UnitAddr.Size = new System.Drawing.Size(152, 38);
            UnitAddr.Text = "Search Unit";
            UnitAddr.ToolTipText = "Search Unit (eg. Unit Address, Device Name, IP, MAC)";
            UnitAddr.TextChanged += new System.EventHandler(UnitAddr_Enter);
            UnitAddr.Click += new System.EventHandler(UnitAddr_Click);
            // 
            // printDocument
            // 
            printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printDocument_PrintPage);
            // 
            // splitter1
            // 
            splitter1.Location = new System.Drawing.Point(0, 38);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(3, 65);
            splitter1.TabIndex = 3;
            splitter1.TabStop = false;
            // 
            // timerTask
            // 
            timerTask.Enabled = true;
            timerTask.Interval = 1000;
            timerTask.Tick += new System.EventHandler(timerTask_Tick);
            // 
            // timerNetworkScan
            // 
            timerNetworkScan.Interval = 300000;
            timerNetworkScan.Tick += new System.EventHandler(timerNetworkScan_Tick);
            // 
            // _statusStrip
            // 
            _statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripNetworkScanIcon, toolStripStatusLabel1, toolStripStatusLabelDistance, toolStripStatusLabelLog });
            _statusStrip.Location = new System.Drawing.Point(3, 81);
            _statusStrip.Name = "_statusStrip";
            _statusStrip.Size = new System.Drawing.Size(888, 22);
            _statusStrip.TabIndex = 5;
            // 
            // toolStripNetworkScanIcon
            // 
            toolStripNetworkScanIcon.Image = DalleTro.RadioNetworkEditor.Properties.Resources.icon_loading_red_16x16;
            toolStripNetworkScanIcon.Name = "toolStripNetworkScanIcon";
            toolStripNetworkScanIcon.Size = new System.Drawing.Size(16, 17);
            toolStripNetworkScanIcon.Visible = false;
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(767, 17);
            toolStripStatusLabel1.Spring = true;
            // 
            // toolStripStatusLabelDistance
            // 
            toolStripStatusLabelDistance.Name = "toolStripStatusLabelDistance";
            toolStripStatusLabelDistance.Size = new System.Drawing.Size(0, 17);
            toolStripStatusLabelDistance.ToolTipText = "Distance between the two selected devices";
            // 
            // toolStripStatusLabelLog
            // 
            toolStripStatusLabelLog.Name = "toolStripStatusLabelLog";
            toolStripStatusLabelLog.Size = new System.Drawing.Size(106, 17);
            toolStripStatusLabelLog.Text = "Serial Log Disabled";
            toolStripStatusLabelLog.Click += new System.EventHandler(toolStripStatusLabelLog_Click);
            // 
            // timerArp
            // 
            timerArp.Interval = 300000;
            timerArp.Tick += new System.EventHandler(timerArp_Tick);
            // 
            // contextMenuStripMessage
            // 
            contextMenuStripMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { copyToolStripMenuItem, toolStripMenuItem1, clearToolStripMenuItem });
            contextMenuStripMessage.Name = "contextMenuStripMessage";
            contextMenuStripMessage.Size = new System.Drawing.Size(162, 54);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
            copyToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            copyToolStripMenuItem.Text = "Copy All";
            copyToolStripMenuItem.Click += new System.EventHandler(copyToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(158, 6);
            // 
            // clearToolStripMenuItem
            // 
            clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            clearToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            clearToolStripMenuItem.Text = "Clear";
            clearToolStripMenuItem.Click += new System.EventHandler(clearToolStripMenuItem_Click);
            // 
            // timerDiagLogger
            // 
            timerDiagLogger.Enabled = true;
            timerDiagLogger.Interval = 5000;
            timerDiagLogger.Tick += new System.EventHandler(timerDiagLogger_Tick);
            // 
            // contextMenuStripPingChecker
            // 
            contextMenuStripPingChecker.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { pingCheckerCopyAllToolStripMenuItem, toolStripSeparator5, pingCheckerClearToolStripMenuItem });
            contextMenuStripPingChecker.Name = "contextMenuStripPingChecker";
            contextMenuStripPingChecker.Size = new System.Drawing.Size(162, 54);
            // 
            // pingCheckerCopyAllToolStripMenuItem
            // 
            pingCheckerCopyAllToolStripMenuItem.Name = "pingCheckerCopyAllToolStripMenuItem";
            pingCheckerCopyAllToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control;
            pingCheckerCopyAllToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            pingCheckerCopyAllToolStripMenuItem.Text = "Copy All";
            pingCheckerCopyAllToolStripMenuItem.Click += new System.EventHandler(pingCheckerCopyAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(158, 6);
            // 
            // pingCheckerClearToolStripMenuItem
            // 
            pingCheckerClearToolStripMenuItem.Name = "pingCheckerClearToolStripMenuItem";
            pingCheckerClearToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            pingCheckerClearToolStripMenuItem.Text = "Clear";
            pingCheckerClearToolStripMenuItem.Click += new System.EventHandler(pingCheckerClearToolStripMenuItem_Click);
            // 
            // _menuImage
            // 
            _menuImage.ImageList = _imageList;
            // 
            // MainForm
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(891, 103);
            Controls.Add(_statusStrip);
            Controls.Add(splitter1);
            Controls.Add(_toolstrip);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            IsMdiContainer = true;
            KeyPreview = true;
            Menu = _MainMenu;
            Name = "MainForm";
            Text = "RadioNetworkEditor";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            Load += new System.EventHandler(MainForm_Load);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(MainForm_FormClosing);
            KeyDown += new System.Windows.Forms.KeyEventHandler(MainForm_KeyDown);
            _toolstrip.ResumeLayout(false);
            _toolstrip.PerformLayout();
            _statusStrip.ResumeLayout(false);
            _statusStrip.PerformLayout();
            contextMenuStripMessage.ResumeLayout(false);
            contextMenuStripPingChecker.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
