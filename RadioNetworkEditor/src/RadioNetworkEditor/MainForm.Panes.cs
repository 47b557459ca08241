/*
 * Runs the editor's entry point and global error dialog, and manages the document tabs that show
 * radio networks on maps. Docked panes are registered with the docking manager at load time, and
 * their shown and hidden events keep the Window menu check marks in step with the title of each
 * pane. Each network has at most one tab in _filler, found by comparing its Name with the
 * RadioNetwork stored in the tab's Tag. Each such tab holds a Panel whose lone child is a
 * RadioNetworkMapViewer. Selection is passed both ways between the explorer tree and these tabs,
 * and ping results may come from a non-UI thread and are re-queued onto the UI thread before they
 * are logged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Data;

using Crownwood.Magic.Common;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Collections;

using DalleTro.RadioNetworkEngine;
using GMap.NET;
using MHSTerminal;

using TabControl = Crownwood.Magic.Controls.TabControl;
using TabPage = Crownwood.Magic.Controls.TabPage;
using MRULib;

namespace DalleTro.RadioNetworkEditor
{
    public partial class MainForm : System.Windows.Forms.Form, IMRUClient
	{
            /// <summary>
            /// The main entry point for the application.
            /// </summary>
            [STAThread]
        static void Main(string [] args)
		{
            // GApp.Run is called outside the try block, so an exception from it is not caught by
            // the message box below.
            GApp.Run(args);
            try
            {
                // The handler is attached before the message loop starts, so exceptions raised on
                // the UI thread while the form runs go to the Abort/Retry/Ignore dialog instead of
                // ending the process.
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

                Application.Run(new MainForm());
            }
            catch (Exception error)
            {
                // Only exceptions that escape Application.Run itself reach here, for example one
                // thrown while constructing MainForm. After the message box, execution still falls
                // through to the shutdown steps.
                MessageBox.Show(error.ToString());
            }
            // Shutdown runs once the message loop returns, whether or not an exception was caught.
            // The environment is saved unless _closeWithoutSave was set, and the mutex handle is
            // released last.
            GApp.GlobalCommandTarget.CloseAll();
            if(!GApp._closeWithoutSave)
                GApp.SaveEnvironment();
            GEnv.Terminate();
            Win32.CloseHandle(GApp._globalMutex);
		}

        /// <summary>
        /// Logs one timestamped line per ping result to the Ping Monitor pane, then updates the
        /// explorer node and redraws the open map for the object's network. When called off the UI
        /// thread, InvokeRequired is true, and the method re-queues itself with BeginInvoke and
        /// returns at once without waiting.
        /// </summary>
        public void UpdatePingCheckerResult(RadioNetworkObject rno)
        {
            MethodInvoker invoker = null;
            if (this.InvokeRequired)
            {
                if (invoker == null)
                    invoker = delegate
                    {
                        UpdatePingCheckerResult(rno);
                    };
                this.BeginInvoke(invoker);
            }
            else
            {
                // Any exception in logging or refreshing is swallowed here, so it never reaches
                // the thread exception dialog. Steps after the failing one are simply skipped.
                try
                {
                    string s;
                    string s1;
                    int caretPosition;
                    int textLength;
                    bool stickyPosition;
                    RadioNetworkMapViewer rnv;

                    // The object is cast to BaseIpRadio to read Accessible; an object of any other
                    // type throws here and its result is dropped by the catch. The arguments are
                    // ordered so that {2} is the ID, giving text such as "Ping to <IpAddress>
                    // (<ID>) failed."
                    s = string.Format("Ping to {0} ({2}) {1}.", rno.IpAddress, ((BaseIpRadio)rno).Accessible ? "succeed" : "failed", rno.ID);
                    // The "G" format gives the current culture's short date plus long time,
                    // written in brackets before the message.
                    s1 = string.Format("[{0}] ", DateTime.Now.ToString("G"));

                    // Records whether the caret sat at the very end before appending. Only in that
                    // case does the view follow new output, so a user reading older lines is not
                    // scrolled away.
                    caretPosition = _pingCheckerResult.SelectionStart;
                    textLength = _pingCheckerResult.TextLength;
                    stickyPosition = (caretPosition == textLength);

                    _pingCheckerResult.AppendText(s1 + s + Environment.NewLine);

                    // remove first 100 lines of text
                    if (_pingCheckerResult.Lines.Length > 1000)
                    {
                        _pingCheckerResult.Select(0, _pingCheckerResult.GetFirstCharIndexFromLine(100));
                        // ReadOnly is lifted only around the deletion and is restored straight
                        // after, so the user still cannot type into the pane.
                        _pingCheckerResult.ReadOnly = false;
                        _pingCheckerResult.SelectedText = "";
                        _pingCheckerResult.ReadOnly = true;
                    }

                    if (stickyPosition)
                    {
                        _pingCheckerResult.SelectionStart = _pingCheckerResult.TextLength;
                        _pingCheckerResult.ScrollToCaret();
                    }
                    else
                        _pingCheckerResult.SelectionStart = caretPosition;

                    // The explorer node is refreshed whether or not a map is open.
                    // _GetRadioNetworkViewer returns null when the network has no tab, and in that
                    // case no map is redrawn.
                    _RadioNetworkPackExplorer._UpdateTreeNode(rno);
                    rnv = _GetRadioNetworkViewer(rno.RadioNetwork);
                    if (rnv != null)
                        rnv._Refresh();
                }
                catch
                {
                }
            }
        }
 
        /// <summary>
        /// Handles exceptions on the UI thread. If the details dialog itself throws, a plain stop
        /// box is shown and the finally block exits whatever is clicked. Otherwise only Abort
        /// exits; Retry and Ignore return and keep the message loop running.
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs t)
        {
            // Starting from Cancel means the Abort check below does not fire after the fallback
            // path, which has already called Application.Exit.
            DialogResult result = DialogResult.Cancel;
            try
            {
                result = ShowThreadExceptionDialog("Windows Forms Error", t.Exception);
            }
            catch
            {
                try
                {
                    MessageBox.Show("Fatal Windows Forms Error", "Fatal Windows Forms Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }

            // Exits the program when the user clicks Abort.
            if (result == DialogResult.Abort)
                Application.Exit();
        }
        /// <summary>
        /// /// Creates the error message and displays it. ///
        /// </summary>
        private static DialogResult ShowThreadExceptionDialog(string title, Exception e)
        {
            string errorMsg = "An application error occurred. Please contact the adminstrator " +
                "with the following information:\n\n";
            // Only the top exception's message and stack trace are shown; inner exceptions are not
            // included. The clicked button is returned so the caller can decide whether to exit.
            errorMsg = errorMsg + e.Message + "\n\nStack Trace:\n" + e.StackTrace;
            return MessageBox.Show(errorMsg, title, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
        }


        // Move the named content so that it is drawn over the top of other content
        // contained within the docking manager.
        public void BringContentToFront(string title)
        {
            try
            {
                // If no content has this title, the lookup or the call fails and the empty catch
                // ignores it, so the call then does nothing.
                _manager.Contents[title].BringToFront();
            }
            catch { }
        }

        public string ShownNetwork
        {
            get
            {
                // Reads the name from the viewer in the selected tab and returns an empty string
                // when no tabs are open. The "as" cast yields null if the tab's first control is
                // not a viewer, and .Name then throws.
                if (_filler.TabPages.Count > 0)
                    return (_filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer)._RadioNetwork.Name;
                else
                    return string.Empty;
            }
        }

        // Fired when the docking manager has a context menu to display
        protected void OnContextMenu(PopupMenu pm, CancelEventArgs cea)
        {
            // When _allowContextMenu is false, the menu is cancelled outright. When
            // _customContextMenu is true, the built-in "Show All" and "Hide All" entries are
            // removed; "Custom 1" is inserted at index 0 with a "-" entry at index 1, and "Custom
            // 2" and "Custom 3" are appended at the end.
            if (!_allowContextMenu)
                cea.Cancel = true;
            else
            {
                if (_customContextMenu)
                {
                    // Remove unwanted built-in menu entries
                    pm.MenuCommands.Remove(pm.MenuCommands["Show All"]);
                    pm.MenuCommands.Remove(pm.MenuCommands["Hide All"]);

                    // Add custom menu entries
                    pm.MenuCommands.Insert(0, new MenuCommand("Custom 1"));
                    pm.MenuCommands.Insert(1, new MenuCommand("-"));
                    pm.MenuCommands.Add(new MenuCommand("Custom 2"));
                    pm.MenuCommands.Add(new MenuCommand("Custom 3"));
                }
            }
        }

        // Fired when the tabbed control is created by the manager
        protected void OnTabControlCreated(TabControl tabControl)
        {
            // Apply user defined settings
            tabControl.PositionTop = !_tabsBottom;
            tabControl.Appearance = _tabAppearance;
        }

        /// <summary>
        /// Unchecks the Window menu item whose pane title matches the hidden content. Titles must
        /// equal, character for character, the strings used when the contents were added; any other
        /// title is ignored.
        /// </summary>
        private void _manager_ContentHidden(Content c, EventArgs cea)
        {
            if (c != null)
            {
                if (c.Title == "Radio Network Explorer")
                {
                    _MenuWindowExplorer.Checked = false;
                }
                else if (c.Title == "Properties")
                {
                    _MenuWindowProperties.Checked = false;
                }
                else if (c.Title == "Message")
                {
                    _MenuWindowMessage.Checked = false;
                }
                else if (c.Title == "Ping Monitor")
                {
                    _MenuWindowPingChecker.Checked = false;
                }
                else if (c.Title == "Terminal")
                {
                    _MenuWindowTerminal.Checked = false;
                }
                else if (c.Title == "Tasks")
                {
                    _MenuWindowTasks.Checked = false;
                }
                else if (c.Title == "Diagnostics")
                {
                    _MenuWindowDiagnostics.Checked = false;
                }
                else if (c.Title == "Network Traffic")
                {
                    _MenuWindowNetworkTraffic.Checked = false;
                }
                else if (c.Title == "Bandwidth Test")
                {
                    _MenuWindowBandwidthTest.Checked = false;
                }
                else if (c.Title == "Ping Test")
                {
                    _MenuWindowPingTest.Checked = false;
                }
                else if (c.Title == "Spectrum Scan")
                {
                    _MenuWindowSpectrumScan.Checked = false;
                }
            }
        }

        /// <summary>
        /// Mirror of _manager_ContentHidden: it checks the Window menu item for the pane that
        /// became visible, using the same exact-title matching.
        /// </summary>
        private void _manager_ContentShown(Content c, EventArgs cea)
        {
            if (c != null)
            {
                if (c.Title == "Radio Network Explorer")
                {
                    _MenuWindowExplorer.Checked = true;
                }
                else if (c.Title == "Properties")
                {
                    _MenuWindowProperties.Checked = true;
                }
                else if (c.Title == "Message")
                {
                    _MenuWindowMessage.Checked = true;
                }
                else if (c.Title == "Ping Monitor")
                {
                    _MenuWindowPingChecker.Checked = true;
                }
                else if (c.Title == "Terminal")
                {
                    _MenuWindowTerminal.Checked = true;
                }
                else if (c.Title == "Tasks")
                {
                    _MenuWindowTasks.Checked = true;
                }
                else if (c.Title == "Diagnostics")
                {
                    _MenuWindowDiagnostics.Checked = true;
                }
                else if (c.Title == "Network Traffic")
                {
                    _MenuWindowNetworkTraffic.Checked = true;
                }
                else if (c.Title == "Bandwidth Test")
                {
                    _MenuWindowBandwidthTest.Checked = true;
                }
                else if (c.Title == "Ping Test")
                {
                    _MenuWindowPingTest.Checked = true;
                }
                else if (c.Title == "Spectrum Scan")
                {
                    _MenuWindowSpectrumScan.Checked = true;
                }
            }
        }


        /// <summary>
        /// Builds the window in this order: MRU list, saved options, object-cache registration, the
        /// docking layout, a snapshot of that layout, an optional reload of the last workspace, and
        /// then the IP info, scan interval, ARP timer and ping checker.
        /// </summary>
        private void MainForm_Load(object sender, System.EventArgs e)
		{
            _mruManager = new MRUManager();
            // Binds the recent-workspaces list to its menu item, keeping at most 4 entries with
            // display names capped at 40.
            _mruManager.Initialize(this, _MenuFileRecentWorkspaces, @"Software\Dorvatia\RadioNetworkEditor");
            _mruManager.MaxMRULength = 4;
            _mruManager.MaxDisplayNameLength = 40;

            printDocument.DefaultPageSettings.Landscape = true;
            LoadOptions();
            _radioDiagnosticView.LoadOptions();

            // Registers the engine assembly with the object cache before the optional workspace
            // load further down in this method.
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
            
            Content c = _manager.Contents.Add(_radionetworkPackExplorer, "Radio Network Explorer", _DockingImageList, 1);
            c.DisplaySize = new System.Drawing.Size(250, 160);
            // The explorer is docked left, and its window's ParentZone is then reused so that
            // Properties is added to the same zone at index 1, after the explorer.
            WindowContent wc1 = _manager.AddContentWithState(c, State.DockLeft); 

            c = _manager.Contents.Add(_property, "Properties", _DockingImageList, 0);
            c.DisplaySize = new System.Drawing.Size(250, 160);
            _manager.AddContentToZone(c, wc1.ParentZone, 1);

            this.timerTask.Enabled = true;

            // Progress reporting must be enabled for ProgressChanged to be raised. Both handlers
            // are attached once here, at load.
            this._backgroundWorker.WorkerReportsProgress = true;
            this._backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);
            this._backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);

            c = _manager.Contents.Add(_radioTaskView, "Tasks", _DockingImageList, 1);
            c.DisplaySize = new System.Drawing.Size(400, 300);
            // wc2 is the bottom-docked window. Diagnostics, Network Traffic, Ping Test, Ping
            // Monitor and Message are added to it as further tabs next to Tasks.
            WindowContent wc2 = _manager.AddContentWithState(c, State.DockBottom);

            Content c2;
            c2 = _manager.Contents.Add(_radioDiagnosticView, "Diagnostics", _DockingImageList, 2);
            WindowContent wc2a = _manager.AddContentToWindowContent(c2, wc2);
            
            c2 = _manager.Contents.Add(_networkTrafficView, "Network Traffic", _DockingImageList, 2);
            WindowContent wc2a1 = _manager.AddContentToWindowContent(c2, wc2);

            c2 = _manager.Contents.Add(_pingTestView, "Ping Test", _DockingImageList, 2);
            WindowContent wc2c= _manager.AddContentToWindowContent(c2, wc2);

            this._pingCheckerResult.ReadOnly = true;
            this._pingCheckerResult.ContextMenuStrip = this.contextMenuStripPingChecker;
            this._pingCheckerResult.Text = "Ping Monitor Result (for IP & Broadband Modems only)...\n";
            // Putting the caret at the end of the initial text makes the sticky-position check in
            // UpdatePingCheckerResult treat the pane as at the end, so the first ping lines scroll
            // into view.
            this._pingCheckerResult.SelectionStart = this._pingCheckerResult.TextLength;
            c2 = _manager.Contents.Add(_pingCheckerResult, "Ping Monitor", _DockingImageList, 3);
            WindowContent wc3c = _manager.AddContentToWindowContent(c2, wc2);

            this._messageBox.ReadOnly = true;
            this._messageBox.ContextMenuStrip = this.contextMenuStripMessage;
            this._messageBox.Text = "Welcome to use RadioNetworkEditor...\n";
            c2 = _manager.Contents.Add(_messageBox, "Message", _DockingImageList, 3);
            WindowContent wc4c = _manager.AddContentToWindowContent(c2, wc2);

            // Captures the docking layout exactly as built above, after all panes are added and
            // before any workspace is loaded.
            _dockConfig = _manager.SaveConfigToArray();

            _Property._PropertyGrid.HelpVisible = true;
            //loading file...
            string savedWorkspace = DalleTro.RadioNetworkEditor.Properties.Settings.Default.LastLoadedWorkspace;
            // When a last workspace path is stored, the user is asked whether to reopen it. On Yes
            // it is loaded and the lock button is clicked if it is not already checked, which
            // matches what opening a workspace from the toolbar does.
            if (!string.IsNullOrEmpty(savedWorkspace))
            {
                if (DialogResult.Yes == MessageBox.Show(string.Format("Do you want to open the last loaded workspace '{0}'?", Path.GetFileNameWithoutExtension(savedWorkspace)),
                    "Load Workspace",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1))
                {
                    _RadioNetworkPackExplorer._DalleTroPack(savedWorkspace);

                    if (!toolStripBtnLock.Checked)
                           toolStripBtnLock.PerformClick();
                }
            }

            // IP information is read after the optional workspace load, and the ARP timer and ping
            // checker are started only after that.
            _IpInfos = IPInfo.GetIPInfo();

            SetupScanInterval();

            this.timerArp.Enabled = true;

            _IpPingChecker = new IPPingChecker(this);

            RadioNetworkMapViewer rnv = new RadioNetworkMapViewer();
		}

        /// <summary>
        /// Works in two modes. With an empty explorer it opens a workspace (.otp); otherwise it
        /// adds a network file (.otd) to the current workspace. CheckFileExists is off, so the
        /// dialog accepts any name and the File.Exists checks below report a missing file.
        /// </summary>
        public void openToolStripButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = DalleTro.RadioNetworkEditor.Properties.Settings.Default.InitialDir;
            openFileDialog.CheckFileExists = false;
            openFileDialog.AddExtension = true;

            if (_RadioNetworkPackExplorer._IsEmpty)
            {
                openFileDialog.FileName = "";
                openFileDialog.Title = "Open RadioNetwork Workspace";
                openFileDialog.Filter =
                    string.Format("RadioNetwork Workspace file ({0})|{1}",
                    "*.otp", "*.otp");

                if (DialogResult.OK == openFileDialog.ShowDialog(this))
                {
                    string filename = openFileDialog.FileName;
                    if (!File.Exists(filename))
                    {
                        MessageBox.Show(this, string.Format("File {0} not found!", filename));
                    }
                    else
                    {
                        // The wait cursor covers the workspace load. InitialDir is stored only
                        // after the load, so the next dialog starts in that file's folder.
                        Cursor.Current = Cursors.WaitCursor;
                        _RadioNetworkPackExplorer._DalleTroPack(filename);

                        // Opening a workspace leaves the lock button checked, clicking it only
                        // when it is unchecked, so a second open does not toggle it back off.
                        if (!toolStripBtnLock.Checked)
                               toolStripBtnLock.PerformClick();

                        Cursor.Current = Cursors.Default;
                        DalleTro.RadioNetworkEditor.Properties.Settings.Default.InitialDir = Path.GetDirectoryName(filename);
                    }
                }
            }
            else
            {
                openFileDialog.Title = "Open RadioNetwork";
                openFileDialog.Filter = "RadioNetwork files (*.otd)|*.otd";

                if (DialogResult.OK == openFileDialog.ShowDialog(this))
                {
                    string filename = openFileDialog.FileName;
                    if (!File.Exists(filename))
                    {
                        MessageBox.Show(this, string.Format("File {0} not found!", filename));
                    }
                    else
                    {
                        // For a network file, InitialDir is updated as soon as the file is found
                        // to exist, before the template and duplicate checks run.
                        DalleTro.RadioNetworkEditor.Properties.Settings.Default.InitialDir = Path.GetDirectoryName(filename);

                        RadioNetwork rno = new RadioNetwork(filename);
                        rno = RadioNetwork.LoadRadioNetwork(filename);

                        // A workspace may hold only one network whose template model is
                        // "IPSeries". This is checked before the duplicate-path check, so a second
                        // IPSeries file is rejected with that message even if it is the same file.
                        if (rno._RadioTemplate.RadioTemplateModelName == "IPSeries")
                        {
                            foreach (RadioNetwork af2 in _radionetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                            {
                                if (af2._RadioTemplate.RadioTemplateModelName == "IPSeries")
                                {
                                    MessageBox.Show("Only one IP and Broadband network could exist in each workspace!",
                                        "Template Invalid", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    return;
                                }
                            }

                        }

                        // Duplicates are found by exact string comparison of Url with the chosen
                        // path, so a path that differs only in letter case counts as a different
                        // file.
                        foreach (RadioNetwork af in _RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                        {
                            if (af.Url == filename)
                            {
                                MessageBox.Show(this, string.Format("File {0} already in the workspace!", filename));
                                return;
                            }
                        }

                        if (rno != null)
                        {
                            // The network is added to the explorer tree first and then opened in
                            // its own map tab.
                            _RadioNetworkPackExplorer._RefreshTreeView(rno);
                            _OpenFillerTab(rno);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs the new-network wizard as two loops. The outer loop picks a template, and an empty
        /// Tag means cancel. The inner loop shows the creation form: Back breaks out to pick a
        /// template again, Finish with a duplicate Url shows an error and reshows the form, and any
        /// other close returns.
        /// </summary>
        public void _MenuFileNewNetwork_Click(object sender, EventArgs e)
        {
            while (true)
            {
                frmSelectTemplate frm = new frmSelectTemplate();
                frm.ShowDialog();

                if (frm.Tag.ToString().Length == 0)
                {
                    return;
                }
                else
                {
                    this.Tag = frm.Tag;

                    frmCreateRadioNetwork frm2 = new frmCreateRadioNetwork();

                    // The template path chosen in the selection form travels through Tag and is
                    // also kept on this form's Tag.
                    RadioTemplate tempTemplate = RadioTemplate.LoadRadioTemplate(this.Tag as string);
                    if (tempTemplate == null)
                    {
                        MessageBox.Show("The selected is not a valid Radio Template!",
                            "Template Invalid", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }

                    // Same one-IPSeries-per-workspace rule as when opening a file. Here it is
                    // checked before the creation form is shown, and the check is skipped when no
                    // pack exists yet.
                    if (tempTemplate.RadioTemplateModelName == "IPSeries")
                    {
                        if(_radionetworkPackExplorer._RadioNetworkPack != null)
                            foreach (object  o in _RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                            {
                                RadioNetwork af2 = (RadioNetwork)o;
                                if (af2._RadioTemplate.RadioTemplateModelName == "IPSeries")
                                {
                                    MessageBox.Show("Only one IP and Broadband network could exist in each workspace!",
                                        "Template Invalid", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    return;
                                }
                            }
                    }

                    frm2.SetTemplate(tempTemplate);

                    // Only the first network, created into an empty explorer, may pick its
                    // directory. Later networks are given the workspace RootUri, and the directory
                    // field is disabled.
                    if (_RadioNetworkPackExplorer._IsEmpty)
                    {
                        frm2.SetDirectory(DalleTro.RadioNetworkEditor.Properties.Settings.Default.InitialDir);
                    }
                    else
                    {
                        frm2.SetDirectory(_RadioNetworkPackExplorer.RootUri);
                        frm2.DisableDirectory();
                    }

                    while (true)
                    {
                        frm2.ShowDialog();
                        if (frm2.IsGoingBack())
                        {
                            break;
                        }
                        else if (frm2.IsGoingFinish())
                        {
                            RadioNetwork rno = frm2.Tag as RadioNetwork;

                            // The Url is upper-cased before NetworkExist is called. On a match,
                            // continue reshows the same creation form.
                            if (_radionetworkPackExplorer.NetworkExist(rno.Url.ToUpper()))
                            {
                                MessageBox.Show(this, string.Format("The file {0} already exists, \nplease re-enter the network name!", rno.Url),
                                "Duplicated file name", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                                continue;
                            }

                            // The first network also creates the workspace: a randomly named pack
                            // file in the chosen directory. If that name already exists, the
                            // wizard stops without creating anything.
                            if (_RadioNetworkPackExplorer._IsEmpty)
                            {
                                string filename = DalleTro.RadioNetworkEngine.Utils.GetRandomWorkspaceFileName(frm2.GetDirectory());
                                if (File.Exists(filename))
                                {
                                    MessageBox.Show(this, string.Format("The RadioNetworkPack file {0} already exists, please open that file before add new radionetwork!", filename));
                                    return;
                                }
                                _RadioNetworkPackExplorer._NewRadioNetworkPack(filename);
                            }


                            RadioNetwork af = frm2.Tag as RadioNetwork;

                            _RadioNetworkPackExplorer._NewRadioNetwork(af);

                            // Creating a network leaves the lock button unchecked, clicking it
                            // only when it is checked. This is the opposite of the open paths,
                            // which leave it checked.
                            if (toolStripBtnLock.Checked)
                                   toolStripBtnLock.PerformClick();

                            return;
                        }
                        else
                        {
                            return ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects in the explorer whatever object the focused tab's viewer holds, and then focuses
        /// the viewer. It is also called with null arguments from _SetFillerTabFocus.
        /// </summary>
        private void _filler_PageGotFocus(object sender, EventArgs e)
        {
            if (_filler.SelectedTab == null)
                return;

            if (_filler.SelectedTab.Control is Panel)
            {
                if (_filler.SelectedTab.Control.Controls.Count == 1
                    && _filler.SelectedTab.Control.Controls[0] is RadioNetworkMapViewer)
                {
                    RadioNetworkMapViewer afm = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                    _RadioNetworkPackExplorer._SelectObject(afm._RadioNetworkObject);
                    afm.Focus();
                }
            }
        }

        private void _filler_ClosePressed(object sender, EventArgs e)
        {
            TabPage tp = _filler.SelectedTab;
            if (tp != null)
            {
                // The tab is removed from the control before it is disposed.
                _filler.TabPages.Remove(tp);
                tp.Dispose();
            }
        }

        /// <summary>
        /// Unlike _filler_PageGotFocus, this falls back to selecting the viewer's whole network
        /// when the viewer holds no selected object.
        /// </summary>
        private void _filler_SelectionChanged(object sender, EventArgs e)
        {
            if (_filler == null || _filler.SelectedTab == null)
                return;

            if (_filler.SelectedTab.Control is Panel)
            {
                if (_filler.SelectedTab.Control.Controls.Count == 1
                    && _filler.SelectedTab.Control.Controls[0] is RadioNetworkMapViewer)
                {
                    RadioNetworkMapViewer afm = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                    if (afm._RadioNetworkObject != null)
                    {
                        _RadioNetworkPackExplorer._SelectObject(afm._RadioNetworkObject);
                    }
                    else
                    {
                        _RadioNetworkPackExplorer._SelectObject(afm._RadioNetwork);
                    }
                    afm.Focus();
                }
            }
        }

        /// <summary>
        /// Walks the Parent chain to the root object that has no parent and looks up the tab for
        /// that root's network. The tree text is updated, and if a lone viewer is found, the tab
        /// title is set and the map is redrawn. Values that are not RadioNetworkObjects get a full
        /// tree node update instead.
        /// </summary>
        public void _PropertyChanged(object s)
        {
            if (s is RadioNetworkObject)
            {
                RadioNetworkObject rno = s as RadioNetworkObject;
                RadioNetworkObject o = rno;
                for (; o.Parent != null; o = o.Parent);

                _RadioNetworkPackExplorer._UpdateTreeNodeText(s);

                TabPage tp = _GetFillerTab(o);
                if (tp != null)
                {
                    if (tp.Control.Controls.Count == 1
                    && tp.Control.Controls[0] is RadioNetworkMapViewer)
                    {
                        RadioNetworkMapViewer afm = tp.Control.Controls[0] as RadioNetworkMapViewer;
                        tp.Title = "<<4>>";
                        if (afm != null)
                            afm._Refresh();
                    }
                }
            }
            else
            {
                _RadioNetworkPackExplorer._UpdateTreeNode(s);
            }
        }

        /// <summary>
        /// Returns the viewer for the tab of the given network or object. It returns null when
        /// there is no tab or the tab does not hold exactly one control that is a viewer.
        /// UpdatePingCheckerResult relies on that null to skip the redraw.
        /// </summary>
        public RadioNetworkMapViewer _GetRadioNetworkViewer(object s)
        {
            TabPage tp = _GetFillerTab(s);
            RadioNetworkMapViewer afm = null;

            if (tp != null)
            {
                if (tp.Control.Controls.Count == 1
                && tp.Control.Controls[0] is RadioNetworkMapViewer)
                {
                    afm = tp.Control.Controls[0] as RadioNetworkMapViewer;
                }
            }

            return afm;
        }

        /// <summary>
        /// Brings the matching tab forward, or opens one, and then mirrors the explorer selection
        /// on the map. For an object, the map's selections are cleared and only that object is
        /// added to its network's SelectedElements. For a network, existing selections are cleared
        /// only when exactly one element is selected.
        /// </summary>
        public void _ObjectSelectedInExplorer(object s)
        {
            TabPage tp = _GetFillerTab(s);
            RadioNetworkMapViewer afm = null;

            if (tp != null)
            {
                _filler.SelectedTab = tp;
                if (tp.Control.Controls.Count == 1
                && tp.Control.Controls[0] is RadioNetworkMapViewer)
                {
                    afm = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                    
                }
            }
            else
            {
                if (s is RadioNetworkObject)
                {
                    RadioNetworkObject rno = s as RadioNetworkObject;
                    _OpenFillerTab(rno);
                    // _OpenFillerTab leaves the new tab selected, which is why the viewer can be
                    // read from SelectedTab right after the call.
                    afm = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                }
                else
                {
                    _OpenFillerTab(s);
                    afm = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                }
            }

            if (s is RadioNetworkObject)
            {
                RadioNetworkObject rno = s as RadioNetworkObject;
                RadioNetworkObject o = rno;
                if (afm != null)
                {
                    afm._ClearSelections();
                    afm._RadioNetwork.SelectedElements.Add(o);

                    if (afm != null)
                        afm._Refresh();
                }
            }
            else
            {
                //if the count is one the viewer would no refresh its status...
                if (afm != null)
                {
                    if((s as RadioNetwork).SelectedElements.Count==1)
                        afm._ClearSelections();

                    if (afm != null)
                        afm._Refresh();
                }
            }
        }

        public void _ObjectSelectedInProperty(object s)
        {
            _RadioNetworkPackExplorer._SelectObject(s);
        }

        /// <summary>
        /// Resolves an object to its RadioNetwork and returns the first tab whose Tag network has
        /// the same Name. Any other type returns null. Each tab's Tag is cast to RadioNetwork, and
        /// two networks with equal names resolve to the same tab.
        /// </summary>
        public TabPage _GetFillerTab(object o)
        {
            TabPage res = null;
            RadioNetwork rn = null;
            if (o is RadioNetworkObject)
            {
                RadioNetworkObject rno = o as RadioNetworkObject;
                rn = rno.RadioNetwork;
            }
            else if (o is RadioNetwork)
            {
                rn = o as RadioNetwork;
            }
            else return res;

            foreach (TabPage tp in _filler.TabPages)
            {
                if (((RadioNetwork)(tp.Tag)).Name == rn.Name)
                {
                    res = tp;
                    break;
                }
            }
            
            return res;
        }

        public void _CloseFillerTab(object o)
        {
            if (o is RadioNetworkObject)
            {
                RadioNetworkObject rno = o as RadioNetworkObject;
                RadioNetworkObject r = rno;
                // Climbs to the root object before the tab lookup; _GetFillerTab then maps it to
                // its network.
                for (; r.Parent != null; r = r.Parent) ;

                o = r;
            }

            TabPage tp = _GetFillerTab(o);
            if (tp != null)
            {
                _filler.TabPages.Remove(tp);
                tp.Dispose();
            }
        }

        public void _CloseFillerAll()
        {
            _filler.TabPages.Clear();
        }

        /// <summary>
        /// Focuses the tab control and reruns the page-focus logic, so the explorer selection
        /// matches the current map.
        /// </summary>
        public void _SetFillerTabFocus()
        {
            _filler.Focus();
            _filler_PageGotFocus(null, null);
        }

        public void _ClearFillerTabSelection()
        {
                _filler.SelectedTab = null;
        }

        /// <summary>
        /// Reuses the network's existing tab or builds a new one: a white Panel holding a
        /// fill-docked viewer whose map type, center and zoom come from the network. The Tag is set
        /// to the network, which is what _GetFillerTab matches on. The title has the form
        /// "&lt;network text&gt; [&lt;template name&gt;]". Only the tab built from a network
        /// directly gets a Fixed3D border.
        /// </summary>
        public void _OpenFillerTab(object o)
        {
            TabPage p = _GetFillerTab(o);

            if (p == null)
            {
                if (o is RadioNetworkObject)
                {
                    RadioNetworkObject rno = o as RadioNetworkObject;
                    RadioNetwork rn = rno.RadioNetwork ;

                    Panel p1 = new Panel();
                    p1.BackColor = Color.White;
                    RadioNetworkMapViewer afm = new RadioNetworkMapViewer();
                    afm.Dock = DockStyle.Fill;
                    afm._MainForm = this;
                    afm._RadioNetwork = rn;
                    p1.Controls.Add(afm);

                    afm.MapScaleInfoEnabled = true;
                    // The map type is set before Position and Zoom, and all three are applied
                    // after the viewer has been added to the panel.
                    afm.SetMapType(rn.MapType);
                    afm.Position = new PointLatLng(rn.CenterLat, rn.CenterLng);
                    
                    afm.Zoom = rn.ZoomLevel;

                    p = _filler.TabPages.Add(new TabPage(rn.ToString(), p1));
                    p.Tag = rn;
                    p.Title = string.Format("{0} [{1}]", rn.ToString(), rn._RadioTemplate.RadioTemplateName);
                }
                else if (o is RadioNetwork)
                {
                    Panel p1 = new Panel();
                    p1.BackColor = Color.White;
                    p1.BorderStyle = BorderStyle.Fixed3D;
                    RadioNetworkMapViewer afm = new RadioNetworkMapViewer();
                    afm.Dock = DockStyle.Fill;
                    afm._MainForm = this;
                    afm._RadioNetwork = o as RadioNetwork;
                    p1.Controls.Add(afm);

                    afm.MapScaleInfoEnabled = true;
                    afm.SetMapType(afm._RadioNetwork.MapType);
                    afm.Position = new PointLatLng(afm._RadioNetwork.CenterLat, afm._RadioNetwork.CenterLng);
                    
                    afm.Zoom = afm._RadioNetwork.ZoomLevel;

                    TabPage tb = new TabPage(o.ToString(), p1);
                    tb.Tag = o;
                    tb.Title = string.Format("{0} [{1}]", o.ToString(), (o as RadioNetwork)._RadioTemplate.RadioTemplateName);
                    p = _filler.TabPages.Add(tb);
                }
            }

            if (p != null)
            {
                if (p.Control.Controls.Count == 1
                && p.Control.Controls[0] is RadioNetworkMapViewer)
                {
                    RadioNetworkMapViewer afm = p.Control.Controls[0] as RadioNetworkMapViewer;

                    if (o is RadioNetworkObject)
                    {
                    }
                    else if (o is RadioNetwork)
                    {
                        // When the call passes a network, the title is rebuilt even for an
                        // existing tab, so a renamed network or template is shown.
                        p.Title = string.Format("{0} [{1}]", o.ToString(), 
                            (o as RadioNetwork)._RadioTemplate.RadioTemplateName);
                    }

                    if(afm != null)
                        afm._Refresh();
                }

                // The tab is selected last, so callers can read the viewer from
                // _filler.SelectedTab as soon as this returns.
                _filler.SelectedTab = p;
            }
        }
    }
}
