/*
 * Drives the editor's diagnostic-port features end to end. Each test starts a StandIn radio
 * process bound to a saved network file, saves a workspace into a temp directory for that test,
 * opens it in the MainForm and works the resulting dialogs through reflection on their private
 * controls and fields. Modal dialogs and message boxes are handled by WinForms timers that are
 * armed before the call that opens them, because that call does not return until the dialog
 * closes. Results are checked from what the dialog showed, or by reading the radio back over a
 * separate connection once the dialog is gone. Dispose closes the window and removes the
 * directory, and xUnit makes a new instance for each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// The diagnostic-port radio jobs through the program's own windows (the main window's explorer and toolbar,
    /// the dialogs they open), against the stand-in radio on a loopback port.
    /// </summary>
    public class DiagnosticRadioTests : IDisposable
    {
        /// <summary>
        /// A fresh directory per test instance, so workspaces, network files and logs from other
        /// tests do not collide.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rne-diag-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set only by OpenInEditor; Dispose reads null as meaning no window was opened.
        /// </summary>
        private MainForm form;

        public DiagnosticRadioTests()
        {
            Directory.CreateDirectory(dir);
            // The object cache is given the engine assembly up front, before any network file in
            // the test is saved or loaded.
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
        }

        public void Dispose()
        {
            // Closes any wait boxes a dialog left open. ToList copies the collection first,
            // because closing a form removes it from OpenForms during the loop.
            foreach (Form f in Application.OpenForms.OfType<wait_message>().ToList())
                f.Close();
            if (form != null)
            {
                // Clearing Modified first keeps the explorer from treating the workspace as having
                // unsaved changes when the window closes.
                form._RadioNetworkPackExplorer.Modified = false;
                form.Close();
                form.Dispose();
                // Lets the close messages run before the setting is reset.
                Application.DoEvents();
                // Clears the stored workspace so no later main window is pointed at this test's
                // workspace, which is deleted next.
                Ui.Setting("LastLoadedWorkspace", string.Empty);
            }
            // A file that is still held open must not fail the test, so an IOException here is
            // dropped.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // ----- helpers -----

        /// <summary>Saves the networks in a workspace and opens it in the main window; returns the first network as the window loaded it.</summary>
        private RadioNetwork OpenInEditor(params RadioNetwork[] networks)
        {
            // Networks are added by file name only, so they must lie beside Site.otp; Radios and
            // Empty both build them in dir.
            string otp = Path.Combine(dir, "Site.otp");
            RadioNetworkPack pack = new RadioNetworkPack(otp);
            foreach (RadioNetwork rn in networks)
            {
                // Each network is saved first so the file the pack names exists when the window
                // loads it.
                rn.Save();
                pack.AddRadioNetwork(Path.GetFileName(rn.Url));
            }
            pack.Save(null);
            form = Ui.OpenMainForm();
            form._RadioNetworkPackExplorer._DalleTroPack(otp);
            Application.DoEvents();
            // The window reads the files itself, so tests act on and check this loaded instance
            // rather than the objects passed in.
            return Loaded(networks[0].Name);
        }

        private RadioNetwork Loaded(string name)
        {
            // The name must match exactly (case-sensitive); First throws if the window loaded no
            // such network.
            return form._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks.Cast<RadioNetwork>().First(n => n.Name == name);
        }

        /// <summary>Selects the object's node in the explorer.</summary>
        private void Select(object o)
        {
            RadioNetworkPackExplorer explorer = form._RadioNetworkPackExplorer;
            // The tree is private, so it is fetched by field name. Tests call this before a
            // toolbar button or a menu handler so that the button or handler acts on this node.
            Ui.Get<TreeView>(explorer, "_RadioNetworkPackTree").SelectedNode = explorer._GetTreeNode(o);
            Application.DoEvents();
        }

        /// <summary>Selects the object's node in the explorer and runs a popup menu handler, as choosing it in the node's menu does.</summary>
        private void Menu(object o, string handler)
        {
            Select(o);
            RadioNetworkPackExplorer explorer = form._RadioNetworkPackExplorer;
            // The handler is looked up by name and called with a null sender. A misspelt name
            // makes GetMethod return null, and the call then throws a NullReferenceException.
            typeof(RadioNetworkPackExplorer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(explorer, new object[] { null, EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// Runs open, which shows the modal dialog T; once it is shown, activates it (there is no window manager
        /// under Xvfb to raise Activated, on which the dialogs take the port), and when it is ready does act in it
        /// and closes it. Rethrows what act threw.
        /// </summary>
        private static void InDialog<T>(Action open, Action<T> act, Func<T, bool> ready = null) where T : Form
        {
            Exception error = null;
            // shown records that act got its turn, activated that OnActivated was raised once, and
            // busy that a tick has not yet returned.
            bool shown = false, activated = false, busy = false;
            Timer timer = new Timer { Interval = 50 };
            // After 60 seconds the timer stops waiting, whether for the dialog to appear or for
            // ready to turn true.
            DateTime until = DateTime.Now.AddSeconds(60);
            timer.Tick += (s, e) =>
            {
                // A tick that re-enters through a message loop while an earlier tick is still
                // running returns at once, so the dialog is not handled twice.
                if (busy)
                    return;
                busy = true;
                try
                {
                    // Only a visible instance counts, so a T that is not yet shown or is already
                    // closed is ignored.
                    T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                    if (f == null)
                    {
                        // If no dialog appears by the deadline, the timer is stopped and shown
                        // stays false, which the assertion after open reports.
                        if (DateTime.Now > until)
                            timer.Dispose();
                        return;
                    }
                    if (!activated)
                    {
                        activated = true;
                        // OnActivated is protected, so it is called through reflection, and only
                        // once per dialog.
                        typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
                    }
                    // Not ready yet but still within the time limit: try again on the next tick,
                    // 50 ms later.
                    if (ready != null && !ready(f) && DateTime.Now < until)
                        return;
                    // The timer is stopped before act runs. Clicks inside act that pump messages,
                    // or a nested InDialog, therefore raise no further ticks here.
                    timer.Dispose();
                    shown = true;
                    try
                    {
                        // Reaching this point past the deadline while still not ready means a
                        // timeout is reported instead of acting on the dialog, and the dialog is
                        // closed.
                        if (ready != null && !ready(f))
                            throw new TimeoutException("not ready");
                        // Whatever act does, the finally block closes the dialog, which ends its
                        // ShowDialog and lets open return. Exceptions are kept in error and
                        // rethrown after open returns.
                        act(f);
                    }
                    catch (Exception ex) { error = ex; }
                    finally { f.Close(); }
                }
                finally { busy = false; }
            };
            // The timer starts before open because open blocks in the dialog's modal loop, and the
            // ticks then run inside that loop.
            timer.Start();
            open();
            // Also stops the timer when open returned without the dialog ever appearing.
            timer.Dispose();
            Assert.True(shown, typeof(T).Name + " was not shown");
            // Rethrown with the dialog type in the message and the original as the inner
            // exception; assertion failures inside act surface this way.
            if (error != null)
                throw new Exception(typeof(T).Name + ": " + error.Message, error);
        }

        /// <summary>Answers the next message box with its first button and keeps its text.</summary>
        private static void AnswerMessageBox(List<string> texts)
        {
            // Arms a one-shot watcher and returns at once. It must be called before the action
            // that shows the box, since that action blocks until the box is answered.
            Timer timer = new Timer { Interval = 50 };
            DateTime until = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                // The message box form is matched by its type name only.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.GetType().Name == "MessageBoxForm");
                // Waits up to 30 seconds. If no box appears by then, the timer stops and nothing
                // is added, so the caller's assertion on texts fails instead.
                if (f == null && DateTime.Now < until)
                    return;
                timer.Dispose();
                if (f == null)
                    return;
                // The text is read from the box's private field before the click closes it.
                texts.Add(Ui.Get<string>(f, "msgbox_text"));
                Ui.All(f).OfType<Button>().First().PerformClick();
            };
            timer.Start();
        }

        private static void Click(Form f, string button)
        {
            Ui.Get<Button>(f, button).PerformClick();
            Application.DoEvents();
        }

        /// <summary>The property grid item of a template attribute in the local radio dialog.</summary>
        private static mbrPropertyGrid.PropertyItemGeneric Item(frmLocal f, string attribute)
        {
            mbrPropertyGrid.PropertyGrid grid = Ui.Get<mbrPropertyGrid.PropertyGrid>(f, "propertyGrid");
            // Walks the grid by index and takes the first item bound to that template attribute;
            // First throws if the dialog shows no such attribute.
            return Enumerable.Range(0, grid.ItemsCount).Select(grid.GetItemByIndex)
                .First(i => i.TemplateAttribute != null && i.TemplateAttribute.AttributeName == attribute);
        }

        /// <summary>Types text into a grid cell and leaves it, as the user does; false if the grid refused it.</summary>
        private static bool EditCell(DataGridView grid, int column, int row, string text)
        {
            grid.CurrentCell = grid[column, row];
            // BeginEdit(true) selects the whole cell text, which is then replaced as if typed.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            // EndEdit returns false when the cell's validation rejects the text. CancelEdit then
            // restores the old value, so the grid does not stay in edit mode for the next call.
            bool ok = grid.EndEdit();
            if (!ok)
                grid.CancelEdit();
            return ok;
        }

        /// <summary>The stand-in's network: serial radios Gate (1), Hill (5) and Pump (7), in a file of its own (Radios.otd).</summary>
        private RadioNetwork Radios(string template)
        {
            // SerialFH900 gets the serial network; every other template name gets a Pico network
            // built on that template.
            return template == "SerialFH900.ott" ? TaskWorkerTests.SerialNetwork(dir, "Radios") : TaskWorkerTests.PicoNetwork(dir, "Radios", template);
        }

        /// <summary>The editor's network on the same port as the stand-in's, without its radios.</summary>
        private static RadioNetwork Empty(RadioNetwork radios)
        {
            // Uses the same directory and template as the StandIn's network. Copying the
            // connection settings below makes the editor talk to the same StandIn, so any radio
            // value a dialog shows has to come from the wire.
            RadioNetwork rn = EngineFileTests.NewNetwork(Path.GetDirectoryName(radios.Url), "Plant", radios.RadioTemplateFile);
            rn.SerialMethod = radios.SerialMethod;
            rn.IpAddress = radios.IpAddress;
            rn.IpPort = radios.IpPort;
            return rn;
        }

        private void Toolbar(string button)
        {
            Ui.Get<ToolStripButton>(form, button).PerformClick();
            Application.DoEvents();
        }

        private static bool ComReady(Form f)
        {
            // Used as InDialog's ready check, so act runs only once the dialog's private
            // m_comReady flag is set.
            return Ui.Get<bool>(f, "m_comReady");
        }

        // ----- Local radio dialog -----

        [Fact]
        public void LocalRadioReadSettingsShowsTheLocalRadiosValues()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            // --local Well makes the StandIn answer as the radio Well. The editor's network holds
            // no radios, so the values read below can only have come from the radio.
            using (new StandIn(radios.Url, "--local", "Well"))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                string power = null, address = null, mode = null;

                // The toolbar's local-radio button acts on the network selected just before it.
                InDialog<frmLocal>(() => { Select(rn); Toolbar("toolStripLocal"); }, f =>
                {
                    Click(f, "btnRead");
                    power = Item(f, "A04_TxPower").ValueString;
                    address = Item(f, "A02_UnitAddress").ValueString;
                    mode = Item(f, "A03_OperatingMode").ValueString;
                }, ComReady);

                Assert.Equal(new[] { "24", "2", "Slave(Remote)" }, new[] { power, address, mode });
            }
        }

        [Fact]
        public void LocalRadioWriteSettingsWritesTheLocalRadio()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            using (new StandIn(radios.Url, "--local", "Well"))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));

                InDialog<frmLocal>(() => { Select(rn); Toolbar("toolStripLocal"); }, f =>
                {
                    // Read first, so the grid holds the radio's values before one of them is
                    // changed and written.
                    Click(f, "btnRead");
                    Item(f, "A04_TxPower").ValueString = "21";
                    Click(f, "btnWrite");
                }, ComReady);

                // Checked over a fresh V6 connection after the dialog has closed, addressed by
                // Well's unit address taken from the StandIn's own network file.
                byte[] well = ((BasePicoRadio)radios.GetRadioNetworkObject("Well")).UnitAddress;
                Assert.Equal("21", TaskWorkerTests.WithV6(radios, v6 => v6.ReadAttribute(well, "A04_TxPower", s => { }) ? v6.Attributes["A04_TxPower"] : null));
            }
        }

        [Fact]
        public void LocalRadioPollDiagnosticsShowsTheRadiosDiagnostics()
        {
            RadioNetwork radios = Radios("SerialFH900.ott");
            using (new StandIn(radios.Url, "--local", "Pump"))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                bool polled = false;

                InDialog<frmLocal>(() => { Select(rn); Toolbar("toolStripLocal"); }, f =>
                {
                    // The first click starts polling and the second stops it; WaitFor gives the
                    // RSSI 20 seconds to show.
                    Click(f, "btnPoll");
                    polled = Ui.WaitFor(() => Item(f, "A18_RSSI").ValueString == "-70", 20);
                    Click(f, "btnPoll");
                    Ui.WaitFor(() => false, 4);     // the polling thread ends its round
                }, ComReady);

                Assert.True(polled, "the RSSI polled from the radio was not shown");
            }
        }

        [Fact]
        public void LocalRadioFirmwareUpgradeLoadsTheFileIntoTheLocalRadio()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            string firmware = Path.Combine(dir, "fw.bin");
            // A 64 KiB file of repeating bytes. Its content is not checked, only that the upload
            // runs to its end.
            File.WriteAllBytes(firmware, Enumerable.Range(0, 0x10000).Select(i => (byte)(i % 251)).ToArray());
            // The stored InitialDir is kept here and put back after the dialog, so this test
            // leaves the setting as it found it.
            object initialDir = Ui.Setting("InitialDir");
            using (new StandIn(radios.Url, "--local", "Well"))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                List<string> boxes = new List<string>();
                string status = null;

                InDialog<frmLocal>(() => { Select(rn); Toolbar("toolStripLocal"); }, f =>
                {
                    // Both answers are armed before the click, because the file dialog and any
                    // message box would block it.
                    Ui.AnswerFileDialog(firmware);
                    AnswerMessageBox(boxes);
                    Click(f, "btnFirmware");
                    status = Ui.Get<ToolStripStatusLabel>(f, "toolStripStatus").Text;
                }, ComReady);
                Ui.Setting("InitialDir", initialDir);

                // No message box may appear; the status line alone reports the outcome.
                Assert.Empty(boxes);
                Assert.Equal("Please wait for the modem to flash and reboot.", status);
            }
        }

        [Fact]
        public void LocalRadioAddToNetworkAddsTheRadioUnderItsParent()
        {
            RadioNetwork radios = Radios("SerialFH900.ott");
            RadioNetwork plant = Empty(radios);
            // The editor's network has the master Gate and the repeater Hill linked below it, with
            // Hill roaming to address 1. The StandIn answers as Pump, which is not in this
            // network.
            MasterRadio gate = EngineFileTests.AddRadio<MasterRadio>(plant, "Gate", "1");
            RepeaterRadio hill = EngineFileTests.AddRadio<RepeaterRadio>(plant, "Hill", "5");
            hill.CustomizedAttribute["A03_RoamingAddress"] = "1";
            plant.AddRadioLink(gate, hill);
            using (new StandIn(radios.Url, "--local", "Pump"))
            {
                RadioNetwork rn = OpenInEditor(plant);

                InDialog<frmLocal>(() => { Select(rn); Toolbar("toolStripLocal"); }, f =>
                {
                    Click(f, "btnRead");
                    Click(f, "btnAddToNetwork");
                }, ComReady);

                // Exactly one remote radio must be added, with Pump's address 7, the power read
                // from the radio and Hill as its parent.
                RemoteRadio added = Assert.Single(rn.RadioNetworkObjects.OfType<RemoteRadio>());
                Assert.Equal(7, added.UnitAddress);
                Assert.Equal("25", added.CustomizedAttribute["A05_TxPower"]);
                Assert.Same(rn.GetRadioNetworkObject("Hill"), added.Parent);
            }
        }

        // ----- Login, Find Local Unit -----

        [Fact]
        public void LoginSendsThePasswordToTheRadio()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            // --password makes the StandIn demand that password before granting access.
            using (new StandIn(radios.Url, "--password", "secret"))
            {
                RadioNetwork rn = OpenInEditor(radios);
                List<string> boxes = new List<string>();

                // Login is a network menu item. Its dialog is answered with the right password,
                // and the resulting box is recorded.
                InDialog<frmLogin>(() => Menu(rn, "_OnPopMenuLogin"), f =>
                {
                    Ui.Get<TextBox>(f, "txtPassword").Text = "secret";
                    AnswerMessageBox(boxes);
                    Click(f, "btnOk");
                });

                Assert.Equal(new[] { "Login succeeded!" }, boxes);
            }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndIsNotAskedWhenTheRadioHasNone()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            List<string> boxes = new List<string>();
            using (new StandIn(radios.Url, "--password", "secret"))
            {
                RadioNetwork rn = OpenInEditor(radios);
                InDialog<frmLogin>(() => Menu(rn, "_OnPopMenuLogin"), f =>
                {
                    Ui.Get<TextBox>(f, "txtPassword").Text = "guess";
                    AnswerMessageBox(boxes);
                    Click(f, "btnOk");
                });
            }
            // The second StandIn, started without a password, takes over the same port while the
            // window stays open, so the network is looked up again by name.
            using (new StandIn(radios.Url))
            {
                // No login dialog is expected this time, so the box is armed before the menu call,
                // which shows it straight away.
                AnswerMessageBox(boxes);
                Menu(Loaded("Radios"), "_OnPopMenuLogin");
            }

            // The one list collects both boxes in the order they appeared.
            Assert.Equal(new[] { "Login Invalid, please try again.", "Access Granted" }, boxes);
        }

        [Fact]
        public void FindLocalUnitNamesTheRadioOnThePort()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            using (new StandIn(radios.Url, "--local", "Well"))
            {
                RadioNetwork rn = OpenInEditor(radios);
                // The window's private task list is captured before the menu call, so the task
                // that the call adds can be found.
                List<RadioTask> tasks = Ui.Get<List<RadioTask>>(form, "_radioTasks");

                Menu(rn, "_OnPopMenuQueryLocalUA");

                RadioTask task = Assert.Single(tasks);
                Assert.True(Desk.Ran(task, 30));
                Assert.Equal("Local unit is Well", task.Progress);
                // The found unit must be the loaded network's own Well object.
                Assert.Same(rn.GetRadioNetworkObject("Well"), task.TaskObject);
            }
        }

        // ----- Network Scan -----

        [Fact]
        public void NetworkScanAddsEachPicoRadioOnceWithItsAddress()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            // A third Pico radio is added to the StandIn's network file and saved before the
            // StandIn starts, so the scan can find three.
            TaskWorkerTests.AddPico(radios, "Pump", "3", "Slave(Remote)", "000F92000003");
            radios.Save();
            using (new StandIn(radios.Url))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                // Scanning twice checks that radios found again are not added a second time.
                for (int scan = 0; scan < 2; scan++)
                {
                    Select(rn);
                    Ui.Click(form, "_MenuToolsDiscoverNetwork");
                    // A scan counts as over once the window's private scan task field is back to
                    // null, allowing up to 60 seconds each.
                    Assert.True(Ui.WaitFor(() => Ui.Get<RadioTask>(form, "_networkScanTask") == null, 60), "the scan did not end");
                }

                // One line per radio: the MAC address and the value under the radio's
                // actual-address key.
                Assert.Equal(new[] { "000000000001 1", "000000000002 2", "000000000003 3" }, rn.RadioNetworkObjects.OfType<BasePicoRadio>()
                    .Select(r => Utils.ByteArrayToString(r.MacAddress) + " " + r.CustomizedAttribute[r.ActualUnitAddressKey]));
            }
        }

        // ----- Network Sniffer, Noise RSSI Level -----

        [Fact]
        public void NetworkSnifferListsTheSlavesHeardByTheMaster()
        {
            RadioNetwork radios = Radios("SerialFH900.ott");
            using (new StandIn(radios.Url))
            {
                RadioNetwork rn = OpenInEditor(radios);
                string[] hill = null, pump = null;

                // The ready check waits for the monitor's private m_started flag.
                InDialog<frmNetworkMonitor>(() => Menu(rn, "_OnPopMenuNetworkMonitor"), f =>
                {
                    ListView list = Ui.Get<ListView>(f, "lvData");
                    // Rows are keyed by unit address; the dialog is given 15 seconds to hear both
                    // slaves.
                    Ui.WaitFor(() => list.Items.ContainsKey("5") && list.Items.ContainsKey("7"), 15);
                    // The first four columns of a row, as text.
                    Func<string, string[]> row = ua => list.Items[ua].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(x => x.Text).ToArray();
                    hill = row("5");
                    pump = row("7");
                }, f => Ui.Get<bool>(f, "m_started"));

                Assert.Equal(new[] { "Hill", "5", "No", "-60" }, hill);
                Assert.Equal(new[] { "Pump", "7", "Yes", "-" }, pump);
            }
        }

        [Fact]
        public void NoiseRssiLevelReadsTheNoiseOfEachHoppingChannel()
        {
            RadioNetwork radios = Radios("Pico900.ott");
            using (new StandIn(radios.Url))
            {
                RadioNetwork rn = OpenInEditor(radios);
                int[] noise = null;
                double[] khz = null;
                string pattern = null;

                // Opened from the Well radio's own menu, not from the network's.
                InDialog<frmNoiseRssi>(() => Menu(rn.GetRadioNetworkObject("Well"), "_OnPopMenuNoiseRssiTable"), f =>
                {
                    pattern = Ui.Get<Label>(f, "lblHopPatternStatus").Text;
                    Ui.Get<CheckBox>(f, "chk0").Checked = true;
                    Click(f, "btnGet");
                    // The Noise column of each table row, then the X values of the graph's first
                    // curve, which the test expects in kHz.
                    noise = Ui.Get<System.Data.DataTable>(f, "m_dataTable").Rows.Cast<System.Data.DataRow>().Select(r => (int)r["Noise"]).ToArray();
                    ZedGraph.IPointList points = Ui.Get<ZedGraph.ZedGraphControl>(f, "zgc").GraphPane.CurveList[0].Points;
                    khz = Enumerable.Range(0, points.Count).Select(i => points[i].X).ToArray();
                }, f => Ui.Get<GroupBox>(f, "gbSignal").Enabled);

                // The hop-pattern label must not show the read failure.
                Assert.NotEqual("Read Hop Pattern failed!", pattern);
                Assert.Equal(new[] { -90, -90, -90 }, noise);
                Assert.Equal(new[] { 902000.0, 902400.0, 902800.0 }, khz);
            }
        }

        // ----- Frequency, channel and hopping tables -----

        [Fact]
        public void FrequencyRestrictionsAreReadFromAndWrittenToTheLocalRadio()
        {
            RadioNetwork radios = Radios("SerialFH900.ott");
            // Table 0 is set in the StandIn's file before the StandIn starts, so a read from the
            // radio returns these values.
            radios.FrequencyTables[0].UnitAddress = 7;
            radios.FrequencyTables[0].FreqRanges[0] = new FrequencyRange(902, 915);
            radios.Save();
            using (new StandIn(radios.Url, "--local", "Pump"))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                string[] read = null;

                InDialog<frmFreqMap>(() => Menu(rn, "_OnPopMenuFrequencyRestrictions"), f =>
                {
                    DataGridView grid = Ui.Get<DataGridView>(f, "dgvTables");
                    Click(f, "btnRead");
                    // Row 0, columns 1 to 4; the fourth cell is expected empty.
                    read = new[] { 1, 2, 3, 4 }.Select(c => Convert.ToString(grid[c, 0].Value)).ToArray();
                    // Row 1 is the second table, and its values are written to the radio below.
                    EditCell(grid, 1, 1, "5");
                    EditCell(grid, 2, 1, "920");
                    EditCell(grid, 3, 1, "925");
                    Click(f, "btnWriteLocal");
                });

                Assert.Equal(new[] { "7", "902", "915", "" }, read);
                FrequencyTable table = new FrequencyTable();
                // Read back after the dialog has closed, over a connection of its own, and
                // compared with the row-1 edits.
                RadioInterface ri = new RadioInterface(radios);
                Assert.True(ri.OpenConnection(false));
                Assert.True(ri.RequestFreqTable(ref table, 0, 1));
                ri.CloseConnection();
                Assert.Equal(5, table.UnitAddress);
                Assert.Equal(new FrequencyRange(920, 925), table.FreqRanges[0]);
            }
        }

        [Fact]
        public void ChannelTablesAreReadFromAndWrittenToTheLocalPicoRadio()
        {
            RadioNetwork radios = Radios("Pico400FH.ott");
            // Channel 0 is set in the StandIn's file before the StandIn starts.
            radios.ChannelTables[0].Frequency = 406500;
            radios.ChannelTables[0].BwDir = 3;
            radios.Save();
            using (new StandIn(radios.Url))
            {
                RadioNetwork rn = OpenInEditor(Empty(radios));
                string[] read = null;
                string status = null;

                InDialog<frmChannelMap>(() => Menu(rn, "_OnPopMenuChannelFrequencyTables"), f =>
                {
                    DataGridView grid = Ui.Get<DataGridView>(f, "dgvChannels");
                    Click(f, "btnRead");
                    read = new[] { 1, 2 }.Select(c => Convert.ToString(grid[c, 0].Value)).ToArray();
                    EditCell(grid, 1, 1, "450000");
                    EditCell(grid, 2, 1, "2");
                    // Writing asks for a login. This nested InDialog answers it with OK without
                    // typing a password, and it works because the outer timer is already stopped.
                    InDialog<frmLogin>(() => Click(f, "btnWriteLocal"), login => Click(login, "btnOk"));
                    status = Ui.Get<Label>(f, "lblStatus").Text;
                });

                Assert.Equal(new[] { "406500", "3" }, read);
                Assert.Equal("Channel table written and saved.", status);
                // Index 1 of the radio's answer matches grid row 1.
                ChannelTable channel = (ChannelTable)TaskWorkerTests.WithV6(radios, v6 => v6.ReadChannelTable())[1];
                Assert.Equal(450000u, channel.Frequency);
                Assert.Equal(2, channel.BwDir);
            }
        }

        [Fact]
        public void FrequencyHoppingTableIsReadFromAndWrittenToTheLocalPicoRadio()
        {
            RadioNetwork radios = Radios("Pico400FH.ott");
            using (new StandIn(radios.Url))
            {
                Assert.True(TaskWorkerTests.WithV6(radios, v6 => v6.WriteFreqHoppingTable(radios.FrequencyHoppingTable)));   // the radio's own table (not in a channel-map network's file)
                RadioNetwork rn = OpenInEditor(Empty(radios));
                string[] read = null;
                string status = null;

                InDialog<frmFreqHopTable>(() => Menu(rn, "_OnPopMenuFrequencyHoppingTables"), f =>
                {
                    DataGridView grid = Ui.Get<DataGridView>(f, "dgvHops");
                    Click(f, "btnRead");
                    // Column 1 of the first four rows. The radio holds three hops, so the fourth
                    // cell is empty.
                    read = Enumerable.Range(0, 4).Select(r => Convert.ToString(grid[1, r].Value)).ToArray();
                    // Fills that empty fourth row.
                    EditCell(grid, 1, 3, "903200000");
                    Click(f, "btnWrite");
                    status = Ui.Get<Label>(f, "lblStatus").Text;
                });

                Assert.Equal(new[] { "902000000", "902400000", "902800000", "" }, read);
                Assert.Equal("Frequency hopping table written and saved.", status);
                // The first element of the radio's answer holds the hop frequencies; index 3 is
                // the edited row.
                ArrayList first = (ArrayList)TaskWorkerTests.WithV6(radios, v6 => v6.ReadFreqHoppingTable())[0];
                Assert.Equal(903200000u, first[3]);
            }
        }

        [Fact]
        public void TableDialogsHoldTheRadiosTableSizesAndRefuseValuesOutOfRange()
        {
            // Two networks in one workspace: a serial one for frequency restrictions, and a
            // Pico400FH one for the channel, hopping and link-rate dialogs.
            RadioNetwork serial = TaskWorkerTests.SerialNetwork(dir, "Plant");
            RadioNetwork pico = TaskWorkerTests.PicoNetwork(dir, "Mesa", "Pico400FH.ott");
            OpenInEditor(serial, pico);
            List<string> seen = new List<string>();
            // Turns EditCell's result into a word, so the whole run can be checked in one
            // assertion.
            Func<DataGridView, int, int, string, string> edit = (g, c, r, text) => EditCell(g, c, r, text) ? "ok" : "refused";
            ArrayList menu = new ArrayList();
            // Builds Mesa's network menu directly and checks that the three table dialogs are
            // among its items.
            form._RadioNetworkPackExplorer._PopulateNetworkPopMenu(Loaded("Mesa"), menu);
            Assert.Superset(new HashSet<string> { "Link Rate / Bandwidth Selection...", "Channel Frequency Tables...", "Frequency Hopping Tables..." },
                new HashSet<string>(menu.Cast<Crownwood.Magic.Menus.MenuCommand>().Select(c => c.Text)));

            InDialog<frmFreqMap>(() => Menu(Loaded("Plant"), "_OnPopMenuFrequencyRestrictions"), f =>
            {
                DataGridView g = Ui.Get<DataGridView>(f, "dgvTables");
                // The grid size goes first, then the result of each edit in order.
                seen.Add(g.Rows.Count + "x" + g.Columns.Count);
                // Column 1 refuses empty and 70000; column 2 accepts empty but not text; column 3
                // accepts 928.
                seen.AddRange(new[] { edit(g, 1, 0, ""), edit(g, 1, 0, "70000"), edit(g, 2, 0, ""), edit(g, 2, 0, "abc"), edit(g, 3, 0, "928") });
            });
            InDialog<frmChannelMap>(() => Menu(Loaded("Mesa"), "_OnPopMenuChannelFrequencyTables"), f =>
            {
                DataGridView g = Ui.Get<DataGridView>(f, "dgvChannels");
                seen.Add(g.Rows.Count.ToString());
                // Channel frequency: 405999 and 470001 are refused and 470000 is accepted; the
                // next column refuses 16 and accepts 15.
                seen.AddRange(new[] { edit(g, 1, 0, "405999"), edit(g, 1, 0, "470001"), edit(g, 1, 0, "470000"), edit(g, 2, 0, "16"), edit(g, 2, 0, "15") });
            });
            InDialog<frmFreqHopTable>(() => Menu(Loaded("Mesa"), "_OnPopMenuFrequencyHoppingTables"), f =>
            {
                DataGridView g = Ui.Get<DataGridView>(f, "dgvHops");
                seen.Add(g.Rows.Count.ToString());
                // Hop frequency: a fraction is refused, while empty and a whole number are
                // accepted.
                seen.AddRange(new[] { edit(g, 1, 0, "9.5"), edit(g, 1, 0, ""), edit(g, 1, 0, "903000000") });
            });
            InDialog<frmLinkBandwidth>(() => Menu(Loaded("Mesa"), "_OnPopMenuLinkRateBandwidth"), f =>
            {
                ComboBox rate = Ui.Get<ComboBox>(f, "cboLinkRate");
                // The items joined with '/', then the selected item after a space.
                seen.Add(string.Join("/", rate.Items.Cast<string>()) + " " + rate.SelectedItem);
                // Only this dialog is closed with OK; the others are simply closed by InDialog.
                rate.SelectedItem = "9600 bps";
                Click(f, "btnOk");
            });

            Assert.Equal(new[]
            {
                "16x18", "refused", "refused", "ok", "refused", "ok",
                "64", "refused", "refused", "ok", "refused", "ok",
                "100", "refused", "ok", "ok",
                "9600 bps/19.2 Kbps 19.2 Kbps"
            }, seen);
            // The accepted edits are expected in the loaded networks, even for the three table
            // dialogs that were closed without OK.
            Assert.Equal(928, Loaded("Plant").FrequencyTables[0].FreqRanges[0].EndFreq);
            Assert.Equal(470000u, Loaded("Mesa").ChannelTables[0].Frequency);
            Assert.Equal(903000000u, Loaded("Mesa").FrequencyHoppingTable[0]);
            Assert.Equal("9600 bps", Loaded("Mesa").CustomizedAttribute["N10_LinkRate"]);
        }

        // ----- the serial port (a pty made by the stand-in through socat) -----

        [Fact]
        public void SerialLoggerReadsTheRadioOverTheSerialPort()
        {
            // Fails at once, with a clear cause, when the pty preload library is not loaded.
            Assert.Contains("ptyshim.so", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");   // from pty.runsettings
            // A device name made unique with a free port number, so concurrent runs do not share
            // it.
            string port = "/dev/ttyUSB" + TaskWorkerTests.FreePort();
            RadioNetwork radios = Radios("SerialFH900.ott");
            // The network is set to reach its radios over the serial port, and it is saved before
            // the StandIn reads it.
            radios.SerialMethod = CommunicationMethod.DIAGNOSTIC_PORT;
            radios.SerialPort = port;
            radios.Save();
            string log = Path.Combine(dir, "SerialLogger.log"), received = null;
            using (StandIn standIn = new StandIn(radios.Url, "--pty", port))
            {
                // The StandIn announces the serial port it made, and that output is checked before
                // the editor uses the port.
                Assert.Contains(standIn.Lines, l => l.StartsWith("serial " + port + " (socat"));
                OpenInEditor(radios);
                // The task worker's private stats log is pointed into the temp directory, so the
                // test can find what the logger writes.
                Ui.Get<TaskWorker>(form, "_taskWorker").StatsLogFile = log;

                InDialog<frmDiagLogger>(() => Ui.Click(form, "_MenuToolsDiagLogger"), f =>
                {
                    CheckedListBox list = Ui.Get<CheckedListBox>(f, "clbRadios");
                    // Items read "network - radio"; only Pump is ticked for logging.
                    list.SetItemChecked(list.Items.IndexOf("Radios - Pump"), true);
                    Ui.Get<CheckBox>(f, "chkActive").Checked = true;
                    Click(f, "btnOk");
                });

                Assert.True(Ui.WaitFor(() => File.Exists(log), 30), "nothing was logged");
                // The logger is turned off and background work is allowed to end, so the port is
                // free for the terminal.
                form._diagLogger.Active = false;
                Ui.WaitFor(() => !form.BackgroundTaskRunning(), 30);

                // Tools > Terminal on the same port: the radio's answer to "AT"
                InDialog<SerialPortTerminal.frmTerminal>(() => Ui.Click(form, "_MenuToolsTerminal"), f =>
                {
                    Ui.Get<ComboBox>(f, "cboPort").SelectedItem = port;
                    Click(f, "btnOpen");
                    foreach (string[] line in new[] { new[] { "None", "+++" }, new[] { "CR", "AT" } })   // "+++" alone: AT command mode
                    {
                        Ui.Get<ComboBox>(f, "cboEnding").SelectedItem = line[0];
                        Ui.Get<TextBox>(f, "txtSend").Text = line[1];
                        // Clearing before each send leaves only the reply to that line, so after
                        // the loop received holds the answer to AT.
                        Click(f, "btnClear");
                        Click(f, "btnSend");
                        // Each reply is given 10 seconds to end in OK.
                        Ui.WaitFor(() => (received = Ui.Get<TextBox>(f, "txtReceived").Text).EndsWith("OK" + Environment.NewLine), 10);
                    }
                });
            }
            // The first logged line must carry the network, the radio and its diagnostic values.
            Assert.Contains(", Radios, Pump, A18_RSSI=-70, A19_ChildRSSI=", File.ReadAllLines(log)[0]);
            // The expected text is the echoed command followed by OK.
            Assert.Equal("AT" + Environment.NewLine + "OK" + Environment.NewLine, received);
        }
    }
}
