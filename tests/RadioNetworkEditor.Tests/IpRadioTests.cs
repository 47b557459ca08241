/*
 * Runs the editor's IP-radio features end to end. Each test builds networks of BaseIpRadio objects
 * in its own temp folder and starts StandIn processes on saved .otd files. It then opens a
 * workspace in a real MainForm and drives its panes, popup-menu handlers and private members by
 * reflection through the Ui helpers. Open is the shared entry point: it saves the networks into
 * Site.otp, loads that file and sets the form field, which Dispose later closes. Outcomes are
 * polled with Ui.WaitFor under a bound. The tests after the "rules" marker call the parser, SNMP
 * and discovery code directly, without a window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using Crownwood.Magic.Menus;
using Xunit;
using ZedGraph;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// The IP network's jobs, through the main window, its panes and the explorer's popup-menu handlers, against the
    /// stand-in radio playing IP radios on 127.0.0.2 and 127.0.0.3 (SNMP on UDP 161, discovery on 127.0.0.1:30000).
    /// </summary>
    public class IpRadioTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder for
        /// networks, Site.otp and sub-template copies, and Dispose deletes it recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rne-ip-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set only by Open. Tests that never open a window leave it null, and Dispose then skips
        /// the window teardown.
        /// </summary>
        private MainForm form;

        /// <summary>
        /// Registers the assembly that holds RadioNetworkObject with RadioNetworkObjectCache before
        /// any test builds or loads a network.
        /// </summary>
        public IpRadioTests()
        {
            Directory.CreateDirectory(dir);
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
        }

        /// <summary>
        /// The explorer's Modified flag is reset before Close. DoEvents then runs the messages
        /// queued by the close, and the LastLoadedWorkspace setting is reset, so the next test's
        /// window does not start from this test's workspace.
        /// </summary>
        public void Dispose()
        {
            if (form != null)
            {
                form._RadioNetworkPackExplorer.Modified = false;
                form.Close();
                form.Dispose();
                Application.DoEvents();
                Ui.Setting("LastLoadedWorkspace", string.Empty);
            }
            // Runs last, whether or not a window was opened.
            Directory.Delete(dir, true);
        }

        // ----- helpers -----

        /// <summary>An IP radio of the sample sub-template with the given attribute values (name, value, ...).</summary>
        private static BaseIpRadio AddIp(RadioNetwork rn, string id, string ip, string mac, params string[] values)
        {
            // Extra arguments are read as name/value pairs, two at a time. For example,
            // "Diag_RSSI", "-61" sets that attribute's Value to "-61". Each name must already be
            // in CustomizedAttributes once PopulateSubTemplateAttribute has run, because the
            // result of Find is used directly.
            BaseIpRadio r = new BaseIpRadio();
            r.RadioNetwork = rn;
            r.ID = id;
            r.IpAddress = ip;
            r.MacAddress = mac;
            r.Latitude = 51.1;
            // Shifts each radio east by 0.01 for every object already in the network. In Radios,
            // Tower gets -114.1 and Dock gets -114.09.
            r.Longitude = -114.1 + rn.RadioNetworkObjects.Count * 0.01;
            r.SubTemplateFile = "IPRadio.ott.sub";
            r.SubTemplate = RadioTemplate.LoadRadioTemplate(r.SubTemplateFile);
            // The attributes are loaded before PopulateSubTemplateAttribute fills the radio's
            // CustomizedAttributes from the sub-template. The loop below can only set names that
            // exist after that step.
            r.SubTemplate.LoadAttributes(-1);
            Utils.PopulateSubTemplateAttribute(r);
            for (int i = 0; i < values.Length; i += 2)
                r.CustomizedAttributes.Find(a => a.AttributeName == values[i]).Value = values[i + 1];
            rn.AddElement(r);
            return r;
        }

        /// <summary>
        /// The devices, as the stand-in plays them: master Tower (127.0.0.2) linked to Dock (127.0.0.3), with readings and
        /// network names of their own (no point-to-point pairing); with a LAN device, the radio Cell (127.0.0.4) embedded
        /// in Tower. Saved as Radios.otd.
        /// </summary>
        private RadioNetwork Radios(bool lanDevice = false)
        {
            // The readings set here are what later tests expect back from the device over SNMP or
            // discovery. For example, Tower's Diag_RSSI is -61, Dock's is -67 and Tower's
            // Wireless_TxBytes is 5000000. The file is saved so that a StandIn can be started on
            // its Url.
            RadioNetwork rn = EngineFileTests.NewNetwork(dir, "Radios", "IPSeries.ott");
            BaseIpRadio tower = AddIp(rn, "Tower", "127.0.0.2", "00:0F:92:00:00:02", "Radio_NetWork_Name", "North", "Radio_Operation_Mode", "master",
                "Software_Version", "V2.1", "Diag_RSSI", "-61", "Diag_Temperature", "38", "Wireless_TxBytes", "5000000", "Wireless_RxPackets", "812",
                "Uptime", "5.00:00:00");
            BaseIpRadio dock = AddIp(rn, "Dock", "127.0.0.3", "00:0F:92:00:00:03", "Radio_NetWork_Name", "South", "Radio_Operation_Mode", "slave",
                "Software_Version", "V2.1", "Diag_RSSI", "-67", "Diag_Temperature", "41", "Diag_Connection_Rate", "54/48");
            rn.AddRadioLink(tower, dock);
            if (lanDevice)
                AddIp(rn, "Cell", "127.0.0.4", "00:0F:92:00:00:04").EmbeddedIn = tower.MacAddress;
            rn.Save();
            return rn;
        }

        /// <summary>The program's own network Campus: the same two radios, without readings, Tower under the given name.</summary>
        private RadioNetwork Campus(string towerId = "Tower")
        {
            // Not saved here, because Open saves it. It carries no readings, so any value the
            // tests later find on it has come from the device. The towerId parameter lets a test
            // give Tower another ID while its IP and MAC still match the device.
            RadioNetwork rn = EngineFileTests.NewNetwork(dir, "Campus", "IPSeries.ott");
            BaseIpRadio tower = AddIp(rn, towerId, "127.0.0.2", "00:0F:92:00:00:02");
            BaseIpRadio dock = AddIp(rn, "Dock", "127.0.0.3", "00:0F:92:00:00:03");
            rn.AddRadioLink(tower, dock);
            return rn;
        }

        /// <summary>Saves the network (after the one given first, if any) in a workspace and opens it in a new main window, as File > Open Workspace does.</summary>
        private RadioNetwork Open(RadioNetwork rn, RadioNetwork first = null)
        {
            // The networks are added in order, first then rn, so rn is last. The method returns
            // the last network of the pack as the explorer loaded it. Tests work on that returned
            // network, not on the argument.
            string otp = Path.Combine(dir, "Site.otp");
            RadioNetworkPack pack = new RadioNetworkPack(otp);
            // Drops the optional first network when it is null.
            foreach (RadioNetwork n in new[] { first, rn }.Where(n => n != null))
            {
                n.Save();
                // Only the file name is stored, because every network is saved in the same folder
                // as Site.otp.
                pack.AddRadioNetwork(Path.GetFileName(n.Url));
            }
            pack.Save(null);
            form = Ui.OpenMainForm();
            // Loads the workspace file into the explorer. DoEvents then lets the window build its
            // tree before tests look at it.
            form._RadioNetworkPackExplorer._DalleTroPack(otp);
            Application.DoEvents();
            return form._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks.Cast<RadioNetwork>().Last();
        }

        private IEnumerable<string> TreeTexts()
        {
            Stack<TreeNode> nodes = new Stack<TreeNode>(Ui.Get<TreeView>(form._RadioNetworkPackExplorer, "_RadioNetworkPackTree").Nodes.Cast<TreeNode>());
            while (nodes.Count > 0)
            {
                TreeNode n = nodes.Pop();
                yield return n.Text;
                foreach (TreeNode m in n.Nodes)
                    nodes.Push(m);
            }
        }

        /// <summary>Selects the object in the explorer and clicks the entry of the popup menu a right-click on its node brings up.</summary>
        private void Menu(object o, string entry)
        {
            // Builds the popup entries with the same populate methods used on a right-click. It
            // then clicks the only entry with the given text. Assert.Single fails the test if the
            // entry is missing or appears twice.
            RadioNetworkPackExplorer explorer = form._RadioNetworkPackExplorer;
            explorer._SelectObject(o);
            Application.DoEvents();
            ArrayList commands = new ArrayList();
            // Networks and radios have separate menus. Anything that is not a RadioNetwork is cast
            // to RadioNetworkObject.
            if (o is RadioNetwork)
                explorer._PopulateNetworkPopMenu((RadioNetwork)o, commands);
            else
                explorer._PopulateRadioPopMenu((RadioNetworkObject)o, commands);
            Assert.Single(commands.Cast<MenuCommand>(), c => c.Text == entry).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the attribute's current Value. The attribute must be present in
        /// CustomizedAttributes.
        /// </summary>
        private static string Value(BaseIpRadio radio, string name)
        {
            return radio.CustomizedAttributes.Find(a => a.AttributeName == name).Value;
        }

        private static RadioLink Link(RadioNetwork rn, string a, string b)
        {
            // Finds a link in either direction, because && binds tighter than ||: it matches a to
            // b or b to a. Returns null when no link joins the two IDs.
            return rn.RadioNetworkObjects.OfType<RadioLink>().FirstOrDefault(l => l.StartNode == a && l.EndNode == b || l.StartNode == b && l.EndNode == a);
        }

        /// <summary>The lines the stand-in prints from now on (its events: SNMP writes, LED flashing, ...).</summary>
        private static List<string> Follow(StandIn standIn)
        {
            // Reads the StandIn's private process output on a background thread, so the thread
            // never keeps the test run alive. The thread ends when ReadLine returns null. The list
            // is shared with Printed under a lock on the list itself. It must be called before the
            // action whose output the test waits for.
            List<string> lines = new List<string>();
            StreamReader output = Ui.Get<Process>(standIn, "process").StandardOutput;
            new Thread(() =>
            {
                string line;
                while ((line = output.ReadLine()) != null)
                    lock (lines)
                        lines.Add(line);
            }) { IsBackground = true }.Start();
            return lines;
        }

        /// <summary>
        /// Needs an exact whole-line match, checked under the same lock that the reader thread
        /// uses.
        /// </summary>
        private static bool Printed(List<string> lines, string text)
        {
            return Ui.WaitFor(() => { lock (lines) return lines.Contains(text); }, 20);
        }

        /// <summary>Answers the next "Error" message box (the ConfigMe listener shows it from its own thread), handing its text over.</summary>
        private static void WhenErrorShown(Action<string> seen)
        {
            // A WinForms timer ticks on the UI thread every 50 ms and looks for a visible
            // MessageBoxForm titled Error. It gives up 30 seconds after this call. It must be
            // armed before the box can appear, which is why the ConfigMe test calls it before
            // starting its StandIn.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            DateTime until = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm" && f.Text == "Error");
                // Keeps polling while no box is found and the deadline has not passed.
                if (box == null && DateTime.Now < until)
                    return;
                // Disposed before the callback runs, so at most one box is handled. On timeout the
                // callback is never called.
                timer.Dispose();
                if (box == null)
                    return;
                // The text is read from the box's private field before OK closes it.
                seen(Ui.Get<string>(box, "msgbox_text"));
                Ui.ClickButton(box, "OK");
            };
            timer.Start();
        }

        private static void SaveSettings()
        {
            // Reaches the editor's Settings.Default through reflection and calls Save on it, so a
            // restored setting is also written to disk.
            object settings = typeof(MainForm).Assembly.GetType("DalleTro.RadioNetworkEditor.Properties.Settings").GetProperty("Default").GetValue(null, null);
            settings.GetType().GetMethod("Save").Invoke(settings, null);
        }

        // ----- jobs -----

        [Fact]
        public void NetworkScanAddsTheIpRadiosWithTheirSubTemplateAndLinksThemFromTheAssociationList()
        {
            // A serial network from TaskWorkerTests is opened first, with its own StandIn, so
            // Campus is the second network the scan reaches.
            RadioNetwork plant = TaskWorkerTests.SerialNetwork(dir);
            using (new StandIn(Radios().Url))
            using (new StandIn(plant.Url))
            {
                // Campus starts with no radios; everything asserted below comes from the scan.
                RadioNetwork campus = Open(EngineFileTests.NewNetwork(dir, "Campus", "IPSeries.ott"), plant);
                // the periodic scan (Options > scan interval) of every network, Campus the second
                typeof(MainForm).GetMethod("timerNetworkScan_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

                Assert.True(Ui.WaitFor(() => TreeTexts().Contains("Dock : 127.0.0.3"), 120), "the scan found no radio");
                Assert.Contains("Tower : 127.0.0.2", TreeTexts());
                BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
                // The scan gives the found radio the sample sub-template and reads
                // Software_Version V2.1 from the device.
                Assert.Equal("IPRadio.ott.sub", tower.SubTemplateFile);
                Assert.Equal("V2.1", Value(tower, "Software_Version"));

                // Reading the settings fetches the association list, from which the Tower–Dock
                // link of type 3 is built.
                Menu(tower, "Read Radio Settings");
                Assert.True(Ui.WaitFor(() => Link(campus, "Tower", "Dock") != null, 60), "no link from the association list");
                Assert.Equal(3, Link(campus, "Tower", "Dock").LinkType);
            }
        }

        [Fact]
        public void DiagnosticsPanePollsTheIpRadiosKeepsTheirHistoryAndChartsIt()
        {
            // The Pipeline sample is copied from the test assembly's folder, so Dispose removes
            // the copy along with the folder.
            string otd = Path.Combine(dir, "Pipeline.otd");   // the shipped sample, with its stand-in
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "Pipeline.otd"), otd);
            using (new StandIn(Radios().Url))
            using (new StandIn(otd))
            {
                RadioNetwork campus = Open(Campus(), RadioNetwork.LoadRadioNetwork(otd));
                RadioDiagnosticView view = form._RadioDiagnosticView;
                // Brings the Diagnostics content to the front inside the docking manager.
                Ui.Get<Crownwood.Magic.Docking.DockingManager>(form, "_manager").Contents["Diagnostics"].BringToFront();   // shown, as a user has it
                ListView list = Ui.Get<ListView>(view, "_listView");
                ToolStripComboBox interval = Ui.Get<ToolStripComboBox>(view, "toolStripComboBoxPollInterval");
                // The poll interval is restored in the finally block, whatever the outcome.
                int saved = interval.SelectedIndex;
                try
                {
                    interval.SelectedIndex = 1;   // every 5 seconds
                    RadioDiagnostic history = Ui.Get<RadioDiagnostic>(view, "m_rh");
                    // History is keyed by NetworkRadio built from the network name and radio ID.
                    // This picks the Diag_RSSI series of one Campus radio.
                    Func<string, HistoricalData> rssi = id => history[new NetworkRadio("Campus", id, 0)].First(h => h.AttributeName == "Diag_RSSI");
                    // The cell text comes from the row whose Tag is null and whose text is the ID.
                    // The column is found through the index of the named ColumnHeader field.
                    Func<string, string, string> cell = (id, column) => list.Items.Cast<ListViewItem>().Where(i => i.Tag == null && i.Text == id)
                        .Select(i => i.SubItems[Ui.Get<ColumnHeader>(view, column).Index].Text).FirstOrDefault();   // the radio's own row
                    // the window resized all along: it answers, and the list fills, also after Pipeline's polls
                    // (a window frozen in the list's updating state is let go after 80 s, to fail rather than hang)
                    bool froze = false;
                    // This System.Threading.Timer fires once, after 80000 ms, on a pool thread, so
                    // it calls EndUpdate through BeginInvoke on the list's thread. WaitFor gives
                    // up before that, at a bound of 70. If the list fills in time, the using block
                    // disposes the timer before it fires and froze stays false.
                    using (new System.Threading.Timer(o => { froze = true; list.BeginInvoke((MethodInvoker)list.EndUpdate); }, null, 80000, Timeout.Infinite))
                        Assert.True(Ui.WaitFor(() => { form.Width ^= 1; return history[new NetworkRadio("Pipeline", "Well-7", 0)][0].Data.Count > 0
                            && cell("Tower", "colRssi") == "-61"; }, 70), "the list was not filled");
                    Assert.False(froze, "the window froze");
                    Assert.True(Ui.WaitFor(() => rssi("Tower").Data.Any(d => d.Value == -61) && rssi("Dock").Data.Any(d => d.Value == -67), 60),
                        "no RSSI in the history");
                    Assert.True(Ui.WaitFor(() => cell("Well-7", "colRssi") == "-71" && cell("Well-7", "colTemperature") == "41", 60), "Well-7's row was not filled");

                    // Selecting Dock makes the chart use Dock's history. The first curve must hold
                    // Dock's reading of -67.
                    form._RadioNetworkPackExplorer._SelectObject(campus.GetRadioNetworkObject("Dock"));
                    Ui.Get<ToolStripButton>(view, "toolStripButtonChart").PerformClick();
                    Application.DoEvents();
                    GraphPane pane = Ui.Get<ZedGraphControl>(view, "zgc").GraphPane;
                    Assert.Equal("Diag_RSSI", Ui.Get<ToolStripComboBox>(view, "toolStripComboBoxAttributes").SelectedItem);
                    Assert.Contains(Enumerable.Range(0, pane.CurveList[0].Points.Count), i => pane.CurveList[0].Points[i].Y == -67);
                }
                finally
                {
                    interval.SelectedIndex = saved;
                }
            }
        }

        [Fact]
        public void NetworkTrafficPaneShowsTheCountersReadFromTheSelectedRadio()
        {
            using (new StandIn(Radios().Url))
            {
                RadioNetwork campus = Open(Campus());
                BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
                // The traffic pane's ListView is read directly through its private field.
                ListView counters = Ui.Get<ListView>(form._NetworkTrafficView, "listView");

                Menu(tower, "Read Radio Settings");

                // The 5000000 Wireless_TxBytes appear as "4.8 M". That is 5000000 / 1048576 ≈
                // 4.77, rounded to one decimal, so the unit is binary megabytes. The fourth column
                // after the name shows Wireless_RxPackets, 812.
                Assert.True(Ui.WaitFor(() => counters.Items.Count == 1 && counters.Items[0].SubItems[1].Text == "4.8 M", 60), "no counters");
                Assert.Equal("Wireless", counters.Items[0].Text);
                Assert.Equal("812", counters.Items[0].SubItems[4].Text);
            }
        }

        [Fact]
        public void ReadAndWriteAttributeInThePropertiesPaneReachTheRadio()
        {
            // Tower on the sample sub-template with a writable integer, Radio_Channel, added
            string sub = Path.Combine(dir, "Channel.ott.sub");
            // Copies the sample sub-template and inserts Radio_Channel as the first attribute:
            // integer type 0, writable, default 6, range 1 to 11.
            File.WriteAllText(sub, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "IPRadio.ott.sub")).Replace("<RadioTemplateAttributes>",
                "<RadioTemplateAttributes><Attribute Name=\"Radio_Channel\" Caption=\"Channel\" Type=\"0\" ReadOnly=\"false\" Category=\"02_Radio\" DefaultValue=\"6\" MinValue=\"1\" MaxValue=\"11\" getSNMP=\"1.3.6.1.4.1.32473.1.2.9.0\" />"));
            // Applied both to the file the StandIn plays and to Campus, so the device and the
            // editor both know Radio_Channel. SubTemplateFile is set to the copy's full path.
            Func<RadioNetwork, RadioNetwork> channel = n => { BaseIpRadio t = (BaseIpRadio)n.GetRadioNetworkObject("Tower"); t.SubTemplateFile = sub;
                t.CustomizedAttributes.Add(new CustomizedAttribute("Radio_Channel", "6")); n.Save(); return n; };
            using (new StandIn(channel(Radios()).Url))
            {
                RadioNetwork campus = Open(channel(Campus()));
                BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
                mbrPropertyGrid.PropertyGrid grid = form._Property._PropertyGrid;
                form._RadioNetworkPackExplorer._SelectObject(tower);
                Application.DoEvents();
                // The read and write menu items act on the property selected in the grid.
                grid.SelectedItem = grid["Radio_NetWork_Name"];

                Ui.Get<ToolStripMenuItem>(form._Property, "readAttributeToolStripMenuItem").PerformClick();
                // Campus has no reading of its own, so "North" can only come from the device.
                Assert.True(Ui.WaitFor(() => grid["Radio_NetWork_Name"].ValueString == "North", 30), "the value was not read");

                Desk.Type(grid, "Radio_NetWork_Name", "Harbour");
                Ui.Get<ToolStripMenuItem>(form._Property, "writeAttributeToolStripMenuItem").PerformClick();

                // The write runs as a RadioTask. The value is then read back with a separate
                // SnmpInterface using the public and private communities and a 2000 timeout.
                Assert.True(Desk.Ran(Ui.Get<List<RadioTask>>(form, "_radioTasks").Last()));
                string name = string.Empty;
                Assert.True(new SnmpInterface(tower, "public", "private", 2000).ReadAttribute(ref name, tower.IpAddress, "Radio_NetWork_Name"));
                Assert.Equal("Harbour", name);

                grid.SelectedItem = grid["Radio_Channel"];
                // 9 lies inside the attribute's range of 1 to 11.
                Desk.Type(grid, "Radio_Channel", "9");
                Ui.Get<ToolStripMenuItem>(form._Property, "writeAttributeToolStripMenuItem").PerformClick();

                Assert.True(Desk.Ran(Ui.Get<List<RadioTask>>(form, "_radioTasks").Last()));
                Assert.True(new SnmpInterface(tower, "public", "private", 2000).ReadAttribute(ref name, tower.IpAddress, "Radio_Channel"));
                Assert.Equal("9", name);
            }
        }

        [Fact]
        public void ReadDeviceNameRenamesTheRadioAfterTheDevice()
        {
            using (new StandIn(Radios().Url))
            {
                // Tower is opened under the ID Mast, while its IP and MAC still match the device.
                RadioNetwork campus = Open(Campus("Mast"));

                Menu(campus.GetRadioNetworkObject("Mast"), "Read Device Name");

                // The radio is now found under the device's name, and its tree node shows the new
                // ID.
                Assert.IsType<BaseIpRadio>(campus.GetRadioNetworkObject("Tower"));
                Assert.Contains("Tower : 127.0.0.2", TreeTexts());
            }
        }

        [Fact]
        public void RenameDeviceWritesAndCommitsTheNameOnTheDevice()
        {
            using (StandIn standIn = new StandIn(Radios().Url))
            {
                List<string> printed = Follow(standIn);
                RadioNetwork campus = Open(Campus());
                BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
                // Both handlers are registered before the menu click, because the rename dialog
                // and any failure box open during it.
                Ui.WhenShown<frmRename>(f =>
                {
                    Ui.Get<TextBox>(f, "txtNew").Text = "Lighthouse";
                    Ui.ClickButton(f, "OK");
                });

                Ui.AnswerMessageBox("Rename of the device failed", "OK");
                Menu(tower, "Rename Device");

                Assert.Equal("Lighthouse", tower.ID);
                // The device reports a commit after the name write. The test then reads the name
                // back as the SNMP description, which Tower reports as its ID.
                Assert.True(Printed(printed, "snmp Tower: commit"), "no commit");
                string name = string.Empty;
                Assert.True(new SnmpInterface(tower, "public", "private", 2000).ReadDescription(ref name));
                Assert.Equal("Lighthouse", name);
            }
        }

        [Fact]
        public void RebootDeviceRestartsTheRadio()
        {
            using (StandIn standIn = new StandIn(Radios().Url))
            {
                List<string> printed = Follow(standIn);
                RadioNetwork campus = Open(Campus());
                BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
                SnmpInterface snmp = new SnmpInterface(tower, "public", "private", 2000);
                string uptime = string.Empty;
                // The device's uptime is Tower's "5.00:00:00" from Radios, which is five days.
                Assert.True(snmp.ReadAttribute(ref uptime, tower.IpAddress, "Uptime"));
                Assert.StartsWith("5.00:", uptime);

                Menu(tower, "Reboot Device");

                Assert.True(Printed(printed, "snmp Tower: reset"), "no reset");
                Assert.True(snmp.ReadAttribute(ref uptime, tower.IpAddress, "Uptime"));
                // After the reset, the uptime starts again at "00:00:".
                Assert.StartsWith("00:00:", uptime);
            }
        }

        [Fact]
        public void FlashLedsAsksTheRadioToFlash()
        {
            using (StandIn standIn = new StandIn(Radios().Url))
            {
                List<string> printed = Follow(standIn);
                RadioNetwork campus = Open(Campus());

                // the menu offers Flash LEDs on IP mesh radios (sub-template Id 300) only; its handler serves any IP radio
                form._RadioNetworkPackExplorer._SelectObject(campus.GetRadioNetworkObject("Tower"));
                typeof(RadioNetworkPackExplorer).GetMethod("_OnPopMenuFlashLeds", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form._RadioNetworkPackExplorer, new object[] { null, EventArgs.Empty });

                Assert.True(Printed(printed, "discovery Tower: LED flashing"), "no LED flashing");
            }
        }

        [Fact]
        public void LanConnectedDevicesListsTheDevicesOnTheRadiosLan()
        {
            using (new StandIn(Radios(lanDevice: true).Url))
            {
                RadioNetwork campus = Open(Campus());
                string[] listed = null;
                string status = null;
                // Runs when the dialog opens. It waits up to its bound for rows, captures the rows
                // and the status, then closes the dialog so the menu click can return.
                Ui.WhenShown<frmLanConnectedDevices>(f =>
                {
                    ListView list = Ui.Get<ListView>(f, "listView");
                    Ui.WaitFor(() => list.Items.Count > 0, 20);
                    listed = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    status = Ui.Get<ToolStripStatusLabel>(f, "toolStripStatusLabelConnected").Text;
                    f.Close();
                });

                Menu(campus.GetRadioNetworkObject("Tower"), "LAN Connected Devices...");

                // Only Cell, which is embedded in Tower, is listed.
                Assert.Equal(new[] { "00:0F:92:00:00:04" }, listed);
                Assert.Equal("Connected: 1", status);
            }
        }

        [Fact]
        public void ConfigMeListenerSelectsTheRadioAsksForItsWebPageTakesItsStatusAndAddsAnAnnouncedRadio()
        {
            // Opened with no StandIn running yet. The device only starts, with its announcements,
            // after the handlers below are in place.
            RadioNetwork campus = Open(Campus());
            BaseIpRadio tower = (BaseIpRadio)campus.GetRadioNetworkObject("Tower");
            // the status goes to the attributes of the carrier modems' sub-templates, which the sample sub-template lacks
            tower.CustomizedAttributes.Add(new CustomizedAttribute("Carrier_RSSI", "-255"));
            tower.CustomizedAttributes.Add(new CustomizedAttribute("Carrier_Core_Temp", "0"));
            tower.Accessible = false;
            // mono cannot hand a web page to a browser here: Process.Start("http://127.0.0.2") fails and the program says so
            string error = null;
            object selected = null;
            // the listener waits on the error box, so the radio it selected is seen before the announced radio selects its network
            WhenErrorShown(text => { error = text; selected = form._RadioNetworkPackExplorer._SelectedObject; });

            // Each "--configme" option is followed by a code and a MAC. The first two name Tower,
            // and the last names Cell, which Campus lacks.
            using (new StandIn(Radios(lanDevice: true).Url, "--configme", "0x91", tower.MacAddress, "--configme", "0x83", tower.MacAddress,
                "--configme", "0x01", "00:0F:92:00:00:04"))
            {
                Assert.True(Ui.WaitFor(() => campus.RadioNetworkObjects.OfType<BaseIpRadio>().Any(r => r.MacAddress == "00:0F:92:00:00:04"), 30), "Cell was not added");
                // The added radio's SubTemplate.Id is compared as an unsigned 5000, to match its
                // type.
                Assert.Equal(5000u, campus.RadioNetworkObjects.OfType<BaseIpRadio>().Single(r => r.MacAddress == "00:0F:92:00:00:04").SubTemplate.Id);
                Assert.True(Ui.WaitFor(() => error != null, 30), "the web page was not asked for");
                // The box text carries the exception's stack trace, so the failed attempt to open
                // the web page shows up as the LaunchWebUi frame.
                Assert.Contains("at DalleTro.RadioNetworkEditor.MainForm.LaunchWebUi", error);
                Assert.Same(tower, selected);
                Assert.Contains("Launch Web UI command received from 127.0.0.2", Ui.Get<RichTextBox>(form, "_messageBox").Text);
                // The carrier attributes take Tower's readings from Radios: Diag_RSSI -61 and
                // Diag_Temperature 38.
                Assert.Equal("-61", Value(tower, "Carrier_RSSI"));
                Assert.Equal("38", Value(tower, "Carrier_Core_Temp"));
                Assert.True(tower.Accessible);
            }
        }

        [Fact]
        public void PingMonitorReportsTheIpRadiosAnswering()
        {
            // The setting is restored in memory and written back to disk, because the Options
            // dialog changes it.
            bool saved = (bool)Ui.Setting("UsePingChecker");
            try
            {
                Open(Campus());
                Ui.WhenShown<frmOptions>(f =>
                {
                    Ui.Get<CheckBox>(f, "chkPingChecker").Checked = true;
                    Ui.ClickButton(f, "OK");
                });
                // Opens the Options dialog through the menu item; the handler registered above
                // ticks the ping checker and confirms.
                Ui.Click(form, "_MenuToolsOptions");

                RichTextBox monitor = Ui.Get<RichTextBox>(form, "_pingCheckerResult");
                Assert.True(Ui.WaitFor(() => monitor.Text.Contains("Ping to 127.0.0.2 (Tower) succeed.") && monitor.Text.Contains("Ping to 127.0.0.3 (Dock) succeed."), 30),
                    monitor.Text);
            }
            finally
            {
                Ui.Setting("UsePingChecker", saved);
                SaveSettings();
            }
        }

        [Fact]
        public void PingTestPingsTheNetworksRadios()
        {
            RadioNetwork campus = Open(Campus());
            // The Ping Test pane's ListView is read directly through its private field.
            ListView results = Ui.Get<ListView>(form._PingTestView, "_listView");

            Menu(campus, "Ping Test");

            // Rows are keyed by the radio ID in the first column.
            Func<string, ListViewItem> row = id => results.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == id);
            int ms;
            // A reply counts only once the third column parses as an integer. The out variable is
            // just a discard.
            Assert.True(Ui.WaitFor(() => row("Tower") != null && int.TryParse(row("Tower").SubItems[2].Text, out ms)
                && row("Dock") != null && int.TryParse(row("Dock").SubItems[2].Text, out ms), 30), "no ping reply");
            Assert.Equal("127.0.0.2", row("Tower").SubItems[1].Text);
            // Column 7 of Tower's row must read "0".
            Assert.Equal("0", row("Tower").SubItems[7].Text);
        }

        // ----- rules -----

        [Fact]
        public void AssociationListsAreReadColumnByColumnSkippingTitlesAndBadLines()
        {
            // The header line names the columns, so values are taken by column name. The line with
            // a MAC is kept and upper-cased. "not a radio" and "None" are dropped, and \n and \r\n
            // endings are both accepted. From "54 10 48 12 -67", the RXRATE column gives "48" and
            // RSSI gives -67.
            AssociationInfo master = Assert.Single(AssociationInfos.Parse(
                "ADDR TXRATE TXPKTS RXRATE RXPKTS RSSI\n00:0f:92:00:00:03 54 10 48 12 -67\r\nnot a radio\nNone\n"));
            Assert.Equal("00:0F:92:00:00:03", master.MacAddress);
            Assert.Equal("48", master.RateRx);
            Assert.Equal(-67, master.Rssi);

            // With the second argument 1, the RSSI is derived from the other columns. Here SIGNAL
            // 60 with NOISE -95 gives -35, which is -95 + 60.
            AssociationInfo slave = Assert.Single(AssociationInfos.Parse("ADDR SNR NOISE SIGNAL TXRATE RXRATE\n00:0f:92:00:00:05 30 -95 60 54 48\n", 1));
            Assert.Equal(new object[] { 30, -95, -35, "54", "48" }, new object[] { slave.Snr, slave.Noise, slave.Rssi, slave.RateTx, slave.RateRx });
            // A single CCQ column, here 90, fills CcqTx.
            AssociationInfo ccq = Assert.Single(AssociationInfos.Parse("ADDR CCQ SNR NOISE SIGNAL TXRATE RXRATE\n00:0f:92:00:00:05 90 30 -95 60 54 48\n", 1));
            Assert.Equal(new object[] { 90, 30, -35, "48" }, new object[] { ccq.CcqTx, ccq.Snr, ccq.Rssi, ccq.RateRx });
            // RX_CCQ 80 fills CcqRx and TX_CCQ 90 fills CcqTx. The RSSI is still derived as -35.
            AssociationInfo rxCcq = Assert.Single(AssociationInfos.Parse("ADDR RX_CCQ TX_CCQ SNR NOISE SIGNAL TXRATE RXRATE\n00:0f:92:00:00:05 80 90 30 -95 60 54 48\n", 1));
            Assert.Equal(new object[] { 80, 90, -35, "48" }, new object[] { rxCcq.CcqRx, rxCcq.CcqTx, rxCcq.Rssi, rxCcq.RateRx });

            // Null input gives an empty result rather than a failure.
            Assert.Empty(AssociationInfos.Parse(null));
        }

        [Fact]
        public void SnmpFailsWhenTheRadioDoesNotAnswerOrTheCommunityIsWrong()
        {
            RadioNetwork rn = Radios();
            BaseIpRadio tower = (BaseIpRadio)rn.GetRadioNetworkObject("Tower");
            // Silent is added after Radios has saved the file, so the StandIn started on that file
            // has no device at 127.0.0.9.
            BaseIpRadio silent = AddIp(rn, "Silent", "127.0.0.9", "00:0F:92:00:00:09");
            using (new StandIn(rn.Url))
            {
                string value = string.Empty;
                Assert.True(new SnmpInterface(tower, "public", "private", 1000).ReadDescription(ref value));

                // A wrong read community fails. The short 300 timeout keeps each expected failure
                // quick.
                Assert.False(new SnmpInterface(tower, "guess", "guess", 300).ReadDescription(ref value));
                // A write that uses the read community as its write community fails.
                Assert.False(new SnmpInterface(tower, "public", "public", 300).WriteDescription("Intruder"));
                Assert.False(new SnmpInterface(tower, "public", "private", 300).ReadAttribute(ref value, tower.IpAddress, "No_Such_Attribute"));
                Assert.False(new SnmpInterface(silent, "public", "private", 300).ReadAttribute(ref value, silent.IpAddress, "Software_Version"));
                uint objectId = 0;
                Assert.False(SnmpInterface.GetObjectId(ref objectId, silent.IpAddress, "public", 300));
                // A final read shows the device still answers and kept its name, so the refused
                // write did not rename it.
                Assert.True(new SnmpInterface(tower, "public", "private", 1000).ReadDescription(ref value));
                Assert.Equal("Tower", value);
            }
        }

        [Fact]
        public void DiscoveryLinksEmbeddedRadiosSlotRadiosAndPointToPointPairsOfOneNetworkName()
        {
            // Everything here is in memory: no file is saved and no StandIn runs.
            RadioNetwork rn = EngineFileTests.NewNetwork(dir, "Campus", "IPSeries.ott");
            BaseIpRadio host = AddIp(rn, "Host", "127.0.0.2", "00:0F:92:00:00:02");
            BaseIpRadio unit = AddIp(rn, "Unit", "127.0.0.5", "00:0F:92:00:00:05");
            BaseIpRadio rack = AddIp(rn, "Rack", "127.0.0.6", "00:0F:92:00:00:06");
            // Rack's slot radio carries the MAC that hostInfo lists as connected. That is how the
            // Host–Rack link is made.
            rack.DynamicRadios.Add(new DynamicRadio { ID = "Rack:1", SlotId = 0, MacAddress = "00:0F:92:00:00:16", Parent = rack });
            BaseIpRadio near = AddIp(rn, "Near", "127.0.0.7", "00:0F:92:00:00:07", "Radio_NetWork_Name", "Bridge");
            BaseIpRadio far = AddIp(rn, "Far", "127.0.0.8", "00:0F:92:00:00:08", "Radio_NetWork_Name", "Bridge");
            BaseIpRadio stranger = AddIp(rn, "Stranger", "127.0.0.9", "00:0F:92:00:00:09", "Radio_NetWork_Name", "Other");
            // Far and Stranger both name UA 10, which is Near, as their immediate master. Only Far
            // shares Near's network name, Bridge.
            near.UA = 10;
            far.UA = 11;
            far.UAImmediateMaster = 10;
            stranger.UA = 12;
            stranger.UAImmediateMaster = 10;
            DiscoveryInfo hostInfo = new DiscoveryInfo(host.MacAddress, host.IpAddress, "Host", 0, "IPRadio", "V2.1", "master", "") { ObjectId = 1 };
            hostInfo.EmbeddedMac.Add(unit.MacAddress);
            hostInfo.ConnectedMac.Add("00:0F:92:00:00:16");
            DiscoveryInfo unitInfo = new DiscoveryInfo(unit.MacAddress, unit.IpAddress, "Unit", 0, "PTP900C", "V1.0", "", "") { ObjectId = 3 };
            // Unit also names Host as embedded, so the embedding is listed from both sides.
            unitInfo.EmbeddedMac.Add(host.MacAddress);

            Assert.True(rn.ProcessDiscoveryInfo(new List<DiscoveryInfo> { hostInfo, unitInfo }));

            // Unit is embedded in Host and moved to Host's position, away from its own offset of
            // -114.09.
            Assert.Equal(host.MacAddress, unit.EmbeddedIn);
            Assert.Equal(new[] { host.Latitude, host.Longitude }, new[] { unit.Latitude, unit.Longitude });
            // The discovery data yields three link types: 2 for the embedded pair, 3 for the
            // connected slot radio, and 1 for the same-name pair.
            Assert.Equal(2, Link(rn, "Unit", "Host").LinkType);
            Assert.Equal(3, Link(rn, "Host", "Rack").LinkType);
            Assert.Equal(1, Link(rn, "Far", "Near").LinkType);
            // A different network name stops the link, even though Stranger names Near as its
            // master.
            Assert.Null(Link(rn, "Stranger", "Near"));
            // A second call whose only entry is for Rack returns false.
            Assert.False(rn.ProcessDiscoveryInfo(new List<DiscoveryInfo> { new DiscoveryInfo(rack.MacAddress, 0) { ObjectId = 1 } }));
        }
    }
}
