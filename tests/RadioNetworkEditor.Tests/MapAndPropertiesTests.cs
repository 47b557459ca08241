/*
 * Drives the editor's main window through its own controls and handlers, as a user would. Desk
 * builds serial, IP and Pico networks in a fresh temp directory, saves them into a Site.otp
 * workspace and opens that in a new main window. Each test then reaches the window's map,
 * explorer, property grid and task list through Desk, mostly by reflection on non-public members,
 * and pumps the message loop after each step. Open must run before any member that reads Form.
 * Dispose closes the window and deletes the directory. Lookups after Open go through Net and
 * Radio, because the window loads its own copies of the networks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using GMap.NET;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// A workspace on disk opened in the main window, as File > Open Workspace leaves it (unlocked), with the
    /// means to drive its map, explorer menus and property grid the way a user does.
    /// </summary>
    internal sealed class Desk : IDisposable
    {
        /// <summary>
        /// A unique directory per Desk, so parallel or repeated runs never share workspace files;
        /// Dispose deletes it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "rne-desk-" + Guid.NewGuid().ToString("N"));
        public MainForm Form;

        public Desk()
        {
            Directory.CreateDirectory(Dir);
            // Done in the constructor, so it precedes every network built by the methods below.
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
        }

        /// <summary>
        /// Like the other accessors here, it dereferences Form, so it throws NullReferenceException
        /// until Open has run.
        /// </summary>
        public RadioNetworkPackExplorer Explorer { get { return Form._RadioNetworkPackExplorer; } }
        public TreeView Tree { get { return Ui.Get<TreeView>(Explorer, "_RadioNetworkPackTree"); } }
        public List<RadioTask> Tasks { get { return Ui.Get<List<RadioTask>>(Form, "_radioTasks"); } }
        public mbrPropertyGrid.PropertyGrid Grid { get { return Form._Property._PropertyGrid; } }

        // ----- building the workspace -----

        internal static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port; the listener is stopped at once and
            // only the number is kept.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A network reached on the IP diagnostic port 127.0.0.1:(free port).</summary>
        public RadioNetwork Network(string name, string template)
        {
            RadioNetwork rn = EngineFileTests.NewNetwork(Dir, name, template);
            // Each network is set to IP diagnostic on loopback with a port of its own, so networks
            // in one workspace never share an endpoint.
            rn.SerialMethod = CommunicationMethod.IP_DIAGNOSTIC;
            rn.IpAddress = "127.0.0.1";
            rn.IpPort = FreePort();
            return rn;
        }

        /// <summary>Master Gate (1) with repeater Hill (5) and remote Pump (7) under it, a few km apart.</summary>
        public RadioNetwork Serial(string name = "Plant")
        {
            RadioNetwork rn = Network(name, "SerialFH900.ott");
            MasterRadio gate = EngineFileTests.AddRadio<MasterRadio>(rn, "Gate", "1");
            RepeaterRadio hill = EngineFileTests.AddRadio<RepeaterRadio>(rn, "Hill", "5");
            RemoteRadio pump = EngineFileTests.AddRadio<RemoteRadio>(rn, "Pump", "7");
            // Only these two coordinates are set here; the rest come from AddRadio. Pump's
            // longitude of -114.05 keeps it east of the rubber band that the shift-drag test draws
            // up to -114.09.
            hill.Latitude = 51.13;
            pump.Longitude = -114.05;
            hill.CustomizedAttribute[hill.RoamingAddressKey] = "1";
            pump.CustomizedAttribute[pump.RoamingAddressKey] = "1";
            // Both links start at Gate, so Hill and Pump begin as its children; the link test
            // later moves Pump under Hill.
            rn.AddRadioLink(gate, hill);
            rn.AddRadioLink(gate, pump);
            // Center and zoom give the map a view around the radios when its tab opens.
            rn.CenterLat = 51.11;
            rn.CenterLng = -114.08;
            rn.ZoomLevel = 12;
            return rn;
        }

        public static BaseIpRadio AddIp(RadioNetwork rn, string id, string ip, string mac, string folder = "")
        {
            BaseIpRadio r = new BaseIpRadio();
            r.RadioNetwork = rn;
            r.ID = id;
            r.IpAddress = ip;
            r.MacAddress = mac;
            r.SubFolder = folder;
            // Radios are staggered north by 0.01 degrees for each object already in the network,
            // e.g. with two objects present the latitude is 51.12, so markers do not overlap on
            // the map.
            r.Latitude = 51.1 + rn.RadioNetworkObjects.Count * 0.01;
            r.Longitude = -114.1;
            // The sub template is loaded and its attributes read before
            // PopulateSubTemplateAttribute runs on the radio, and AddElement comes last, once the
            // radio is fully set.
            r.SubTemplateFile = "IPRadio.ott.sub";
            r.SubTemplate = RadioTemplate.LoadRadioTemplate("IPRadio.ott.sub");
            r.SubTemplate.LoadAttributes(-1);
            Utils.PopulateSubTemplateAttribute(r);
            rn.AddElement(r);
            return r;
        }

        /// <summary>IP radios Tower (127.0.0.21) and Shed (127.0.0.22, in folder Yard).</summary>
        public RadioNetwork Ip(string name = "Field")
        {
            RadioNetwork rn = Network(name, "IPSeries.ott");
            rn.CenterLat = 51.11;
            rn.CenterLng = -114.1;
            rn.ZoomLevel = 12;
            // The folder is added before Shed, which names it as its SubFolder.
            rn.AddFolder("Yard", true);
            AddIp(rn, "Tower", "127.0.0.21", "00:0F:92:00:00:21");
            AddIp(rn, "Shed", "127.0.0.22", "00:0F:92:00:00:22", "Yard");
            return rn;
        }

        public static BasePicoRadio AddPico(RadioNetwork rn, string id, string ua, string mode, string mac)
        {
            BasePicoRadio radio = new BasePicoRadio();
            radio.RadioNetwork = rn;
            // The vital keys are set before ActualUnitAddressKey, MacAddressKey and
            // OperatingModeKey are used below as dictionary keys.
            Utils.GetPicoVitalKeys(radio);
            Utils.PopulateCustomizedAttribute(radio);
            radio.ID = id;
            radio.Latitude = 51.1;
            // Staggered east by 0.02 degrees for each object already present, e.g. the second
            // radio sits at -114.08.
            radio.Longitude = -114.1 + rn.RadioNetworkObjects.Count * 0.02;
            radio.CustomizedAttribute[radio.ActualUnitAddressKey] = ua;
            radio.CustomizedAttribute[radio.MacAddressKey] = mac;
            radio.CustomizedAttribute[radio.OperatingModeKey] = mode;
            rn.AddElement(radio);
            return radio;
        }

        /// <summary>Pico master Base (1).</summary>
        public RadioNetwork Pico(string name = "Mesa")
        {
            RadioNetwork rn = Network(name, "Pico900.ott");
            rn.CenterLat = 51.1;
            rn.CenterLng = -114.09;
            rn.ZoomLevel = 12;
            // The master takes unit address 1, which the duplicate-address test relies on when it
            // offers 1 again.
            AddPico(rn, "Base", "1", "Master", "000F92000001");
            return rn;
        }

        /// <summary>Saves the networks in a workspace Site.otp and opens it in a new main window.</summary>
        public Desk Open(params RadioNetwork[] networks)
        {
            // The networks are saved into Dir beside Site.otp, so the pack records only each file
            // name.
            string otp = Path.Combine(Dir, "Site.otp");
            RadioNetworkPack pack = new RadioNetworkPack(otp);
            foreach (RadioNetwork rn in networks)
            {
                rn.Save();
                pack.AddRadioNetwork(Path.GetFileName(rn.Url));
            }
            // The pack is saved only after every network has been saved and added.
            pack.Save(null);
            Form = Ui.OpenMainForm();
            // A large window gives the map enough pixels for the offsets the tests click at.
            Form.Size = new System.Drawing.Size(1400, 1100);
            // Pumping messages before and after loading lets the window finish its startup, then
            // build the tree, tabs and grid from the workspace.
            Application.DoEvents();
            Explorer._DalleTroPack(otp);
            Application.DoEvents();
            return this;
        }

        /// <summary>The network of that name as the window loaded it.</summary>
        public RadioNetwork Net(string name)
        {
            // Reads the network instance the explorer loaded, not the one passed to Open, so
            // changes made through the UI are visible here. First throws InvalidOperationException
            // when no network has that name.
            return Explorer._RadioNetworkPack.RadioNetworks.Cast<RadioNetwork>().First(n => n.Name == name);
        }

        public RadioNetworkObject Radio(string network, string id)
        {
            return Net(network).GetRadioNetworkObject(id);
        }

        public void Dispose()
        {
            if (Form != null)
            {
                // Modified is cleared before Close, so closing meets an unmodified workspace
                // whatever the test changed.
                Explorer.Modified = false;
                Form.Close();
                Form.Dispose();
                Application.DoEvents();
                // The LastLoadedWorkspace setting is emptied once the window is gone, since Dir
                // and its Site.otp are deleted next.
                Ui.Setting("LastLoadedWorkspace", string.Empty);
            }
            // Only IOException is swallowed, so a locked file leaves the directory behind instead
            // of failing the test; other exceptions still propagate.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        // ----- the map -----

        /// <summary>The map of the network, its tab opened as a click on the network in the explorer does.</summary>
        public RadioNetworkMapViewer Map(string network)
        {
            // Selecting the network in the explorer comes first, as a click on it does; the viewer
            // is fetched afterwards and the loop is pumped so the map has its size before tests
            // convert coordinates.
            Select(Net(network));
            RadioNetworkMapViewer map = Form._GetRadioNetworkViewer(Net(network));
            Application.DoEvents();
            return map;
        }

        public static System.Drawing.Point At(RadioNetworkMapViewer map, double lat, double lng)
        {
            // Converts to pixels local to the map control; the casts truncate, e.g. 412.9 becomes
            // 412. That is why position checks after a drag allow only four decimal places.
            GPoint p = map.FromLatLngToLocal(new PointLatLng(lat, lng));
            return new System.Drawing.Point((int)p.X, (int)p.Y);
        }

        public static System.Drawing.Point At(RadioNetworkMapViewer map, RadioNetworkObject radio)
        {
            return At(map, radio.Latitude, radio.Longitude);
        }

        /// <summary>Raises the map's OnMouseDown / OnMouseMove / OnMouseUp as the pointer does.</summary>
        public static void Mouse(RadioNetworkMapViewer map, string what, System.Drawing.Point p, MouseButtons button = MouseButtons.Left)
        {
            // Control's protected OnMouseDown, OnMouseMove or OnMouseUp is found by reflection and
            // invoked on the map, so the map's own overrides run as they would for real pointer
            // input. A hover move gets a click count of 0; every other event gets 1.
            MethodInfo m = typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance);
            m.Invoke(map, new object[] { new MouseEventArgs(button, what == "Move" && button == MouseButtons.None ? 0 : 1, p.X, p.Y, 0) });
            Application.DoEvents();
        }

        public static void Click(RadioNetworkMapViewer map, System.Drawing.Point p, MouseButtons button = MouseButtons.Left)
        {
            // A hover move first gives the map the pointer position before the button goes down.
            Mouse(map, "Move", p, MouseButtons.None);
            Mouse(map, "Down", p, button);
            Mouse(map, "Up", p, button);
        }

        public static void Drag(RadioNetworkMapViewer map, System.Drawing.Point from, System.Drawing.Point to)
        {
            Mouse(map, "Move", from, MouseButtons.None);
            Mouse(map, "Down", from);
            // An intermediate move with the button held sits at the integer midpoint, e.g. from
            // (100,100) to (140,60) it passes (120,80), so the map sees real motion before the
            // final position.
            Mouse(map, "Move", new System.Drawing.Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), MouseButtons.Left);
            Mouse(map, "Move", to, MouseButtons.Left);
            Mouse(map, "Up", to);
        }

        /// <summary>Holds the Shift key down (as the X keyboard state the program reads) while act runs.</summary>
        public static void WithShift(Action act)
        {
            // Requires the X11 backend type of the Windows Forms implementation; where it is
            // absent, x11 is null and the next line throws. The key state table is indexed by
            // virtual key, and 0x80 marks Shift as down.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            state[(int)Keys.ShiftKey] = 0x80;
            // The finally clears Shift even when act throws, so later input in the same window is
            // not read as shifted.
            try { act(); }
            finally { state[(int)Keys.ShiftKey] = 0; }
        }

        public void Tool(string button)
        {
            // The button is found by its field name on the form; PerformClick runs its handler as
            // a user click does.
            Ui.Get<ToolStripButton>(Form, button).PerformClick();
            Application.DoEvents();
        }

        // ----- explorer and menus -----

        public void Select(object o)
        {
            Explorer._SelectObject(o);
            Application.DoEvents();
        }

        public TreeNode Node(object o)
        {
            return Explorer._GetTreeNode(o);
        }

        /// <summary>Selects the node and runs a popup menu handler of the explorer, as choosing it in the node's menu does.</summary>
        public void Menu(TreeNode node, string handler, object sender = null)
        {
            // The node is made the tree's selection first, as a right-click would, before its
            // handler is run.
            Tree.SelectedNode = node;
            Application.DoEvents();
            // The handler is looked up by name, public or not, and must take (object, EventArgs);
            // an unknown name leaves m null and the Invoke below throws.
            MethodInfo m = typeof(RadioNetworkPackExplorer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            m.Invoke(Explorer, new object[] { sender, EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>Once a form that matches opens, runs act on it (for dialogs of a type shared with other windows).</summary>
        public static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread and keeps ticking inside a modal
            // dialog's message loop. So it must be started before the action that opens the
            // dialog, and act then runs while that action is still blocked.
            Timer timer = new Timer { Interval = 50 };
            DateTime until = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && match(x));
                // Polls every 50 ms for up to 30 seconds; past the deadline the timer stops and
                // act never runs, leaving the dialog to be handled elsewhere.
                if (f == null && DateTime.Now < until)
                    return;
                timer.Stop();
                timer.Dispose();
                if (f != null)
                    act(f);
            };
            timer.Start();
        }

        /// <summary>Once a popup menu opens, clicks its item reached by the texts (submenu items after their parent).</summary>
        public static void WhenMenuShown(params string[] path)
        {
            Timer timer = new Timer { Interval = 50 };
            DateTime until = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                // Walks the toolstrip manager's private list of weak references to find the first
                // visible context menu, since the popup is not reachable from the map itself.
                List<WeakReference> strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                ContextMenuStrip menu = strips.Select(w => w.Target).OfType<ContextMenuStrip>().FirstOrDefault(c => c.Visible);
                if (menu == null && DateTime.Now < until)
                    return;
                timer.Stop();
                timer.Dispose();
                if (menu == null)
                    return;
                ToolStripItemCollection items = menu.Items;
                ToolStripMenuItem item = null;
                // Each text picks a menu item at the current level and descends into its
                // drop-down, e.g. "Map Type..." then "None". First throws when a text is missing,
                // and path needs at least one text for item to be set.
                foreach (string text in path)
                {
                    item = items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
                    items = item.DropDownItems;
                }
                // The menu is closed before the item is clicked, so the handler runs with no popup
                // left open.
                menu.Close();
                item.PerformClick();
            };
            timer.Start();
        }

        /// <summary>The explorer's node of the folder with that path.</summary>
        public TreeNode Folder(string path)
        {
            // The explicit parameter types pick the string overload of the private _GetFolderNode.
            return (TreeNode)typeof(RadioNetworkPackExplorer).GetMethod("_GetFolderNode", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null).Invoke(Explorer, new object[] { path });
        }

        public ListView TaskList { get { return Ui.Get<ListView>(Form._RadioTaskView, "_listView"); } }

        /// <summary>The Tasks pane's pause / resume button.</summary>
        public void PlayPause()
        {
            // The first click after the window opens pauses the scheduler, so tasks queued
            // afterwards stay Pending; a second click resumes it.
            Ui.Get<ToolStripButton>(Form._RadioTaskView, "toolStripButtonPlayPause").PerformClick();
        }

        /// <summary>Waits until the task ran (processed or failed) and the window took its result.</summary>
        public static bool Ran(RadioTask task, int seconds = 60)
        {
            // Besides the task state, this requires every open main window's background worker to
            // be idle, so the window has finished handling the result before the test reads it.
            // The default allowance is 60 seconds.
            return Ui.WaitFor(() => (task.State == RadioTask.TaskState.Processed || task.State == RadioTask.TaskState.Failed)
                && !Application.OpenForms.OfType<MainForm>().Any(f => Ui.Get<System.ComponentModel.BackgroundWorker>(f, "_backgroundWorker").IsBusy), seconds);
        }

        /// <summary>The value shown in the property grid row of that key.</summary>
        public string Shown(string key)
        {
            // Asserting first gives a failure that names the missing key, instead of a
            // NullReferenceException on ValueString.
            Assert.True(Grid[key] != null, "no row " + key);
            return Grid[key].ValueString;
        }

        /// <summary>Types the text into the property grid row of that key and commits it as Enter does.</summary>
        public void Type(string key, string text)
        {
            Type(Grid, key, text);
        }

        public static void Type(mbrPropertyGrid.PropertyGrid grid, string key, string text)
        {
            object item = grid[key];
            // The grid keeps its rows in a private dictionary keyed by item; the row's Editor
            // control receives the text and the private Commit applies it, so the grid's own
            // validation and prompts run.
            IDictionary rows = Ui.Get<IDictionary>(grid, "_rows");
            object row = rows[item];
            Control editor = (Control)row.GetType().GetField("Editor").GetValue(row);
            editor.Text = text;
            typeof(mbrPropertyGrid.PropertyGrid).GetMethod("Commit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { row, text, false });
            Application.DoEvents();
        }
    }

    /// <summary>The map of a network (its tools, pointer, lock, undo, zoom and menus), the Properties pane and the Tasks pane.</summary>
    public class MapAndPropertiesTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a fresh instance for each test, so each test gets its own Desk, window and
        /// directory, and Dispose tears them down after it.
        /// </summary>
        private readonly Desk desk = new Desk();

        public void Dispose()
        {
            desk.Dispose();
        }

        // ----- map -----

        [Fact]
        public void MasterRepeaterAndRemoteToolsAddLinkedRadiosWhereTheMapIsClicked()
        {
            // The network starts without radios, so each tool adds the only radio of its kind and
            // the Single lookups below are exact.
            RadioNetwork plant = desk.Network("Plant", "SerialFH900.ott");
            desk.Open(plant);
            RadioNetworkMapViewer map = desk.Map("Plant");
            System.Drawing.Point center = new System.Drawing.Point(map.Width / 2, map.Height / 2);
            // The geographic point under the click is taken before clicking, and the master's
            // position is compared to it to six decimal places.
            PointLatLng clicked = map.FromLocalToLatLng(center.X, center.Y);

            desk.Tool("toolStripBtnMaster");
            Desk.Click(map, center);
            desk.Tool("toolStripBtnRepeater");
            // The clicks are 60 and 120 pixels to the right; the assertions below require the
            // repeater to hang under the master and the remote under the repeater.
            Desk.Click(map, new System.Drawing.Point(center.X + 60, center.Y));
            desk.Tool("toolStripBtnRemote");
            Desk.Click(map, new System.Drawing.Point(center.X + 120, center.Y + 10));

            RadioNetwork rn = desk.Net("Plant");
            MasterRadio master = rn.RadioNetworkObjects.OfType<MasterRadio>().Single();
            RepeaterRadio repeater = rn.RadioNetworkObjects.OfType<RepeaterRadio>().Single();
            RemoteRadio remote = rn.RadioNetworkObjects.OfType<RemoteRadio>().Single();
            Assert.Equal(clicked.Lat, master.Latitude, 6);
            Assert.Equal(clicked.Lng, master.Longitude, 6);
            Assert.Same(master, repeater.Parent);
            Assert.Same(repeater, remote.Parent);
            Assert.Equal(1, master.UnitAddress);
            Assert.NotNull(desk.Node(remote));
        }

        [Fact]
        public void IpRadioToolAddsTheRadioDescribedInTheNewRadioDialog()
        {
            desk.Open(desk.Ip());
            RadioNetworkMapViewer map = desk.Map("Field");
            System.Drawing.Point spot = new System.Drawing.Point(map.Width / 2 + 40, map.Height / 2);
            PointLatLng clicked = map.FromLocalToLatLng(spot.X, spot.Y);
            desk.Tool("toolStripBtnIp");
            // Registered before the click that opens the dialog.
            Ui.WhenShown<frmNewRadio>(f =>
            {
                Ui.Get<TextBox>(f, "txtRadioName").Text = "Pole";
                Ui.Get<ComboBox>(f, "cboRadioType").SelectedItem = "IPRadio";
                Ui.Get<TextBox>(f, "txtIpAddress").Text = "127.0.0.23";
                // The MAC is typed in lower case without separators; the radio must store it upper
                // case with colons, as 00:0F:92:00:00:23.
                Ui.Get<TextBox>(f, "txtMacAddress").Text = "000f92000023";
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });

            Desk.Click(map, spot);

            BaseIpRadio pole = (BaseIpRadio)desk.Radio("Field", "Pole");
            Assert.Equal("127.0.0.23", pole.IpAddress);
            Assert.Equal("00:0F:92:00:00:23", pole.MacAddress);
            Assert.Equal("IPRadio.ott.sub", pole.SubTemplateFile);
            Assert.Equal(clicked.Lng, pole.Longitude, 6);
            Assert.NotNull(desk.Node(pole));
        }

        [Fact]
        public void PicoToolAddsARadioWithTheUnitAddressOfTheDialogLinkedToTheMaster()
        {
            desk.Open(desk.Pico());
            RadioNetworkMapViewer map = desk.Map("Mesa");
            desk.Tool("toolStripBtnPico");
            Ui.WhenShown<frmNewRadio2>(f =>
            {
                Ui.Get<TextBox>(f, "txtRadioName").Text = "Well";
                Ui.Get<NumericUpDown>(f, "nudUnitAddress").Value = 2;
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });

            Desk.Click(map, new System.Drawing.Point(map.Width / 2 + 50, map.Height / 2 + 20));

            // The ID is only checked to start with the typed name, and the new radio must be
            // linked from the master Base.
            BasePicoRadio well = desk.Net("Mesa").RadioNetworkObjects.OfType<BasePicoRadio>().Single(r => r.ID != "Base");
            Assert.StartsWith("Well", well.ID);
            Assert.Equal("2", well.CustomizedAttribute["A02_UnitAddress"]);
            Assert.Contains(desk.Net("Mesa").RadioNetworkObjects.OfType<RadioLink>(), l => l.StartNode == "Base" && l.EndNode == well.ID);
            Assert.NotNull(desk.Node(well));
        }

        [Fact]
        public void NewPicoRadioWithANameOrUnitAddressInUseIsAskedForAgain()
        {
            desk.Open(desk.Pico());
            RadioNetworkMapViewer map = desk.Map("Mesa");
            desk.Tool("toolStripBtnPico");
            int refused = 0;
            // Declared before it is assigned, so the lambda can call itself for the next dialog in
            // the chain.
            Action<string, ushort, Action> answer = null;
            // Each answer fills in the dialog, runs next to register the handlers for what
            // follows, and only then presses OK, so those handlers are armed before OK can trigger
            // them.
            answer = (name, ua, next) => Ui.WhenShown<frmNewRadio2>(f =>
            {
                Ui.Get<TextBox>(f, "txtRadioName").Text = name;
                Ui.Get<NumericUpDown>(f, "nudUnitAddress").Value = ua;
                next();
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });
            Action refuse = () => Ui.AnswerMessageBox("already exist", "OK");
            // Three attempts: "Base" fails because that name is in use, "Well" with address 1
            // fails because Base holds 1, and "Well" with address 3 is accepted. The counter rises
            // when the second and third dialogs appear, so it ends at 2.
            answer("Base", 3, () => { refuse(); answer("Well", 1, () => { refused++; refuse(); answer("Well", 3, () => refused++); }); });

            Desk.Click(map, new System.Drawing.Point(map.Width / 2 + 50, map.Height / 2));

            Assert.Equal(2, refused);
            BasePicoRadio well = desk.Net("Mesa").RadioNetworkObjects.OfType<BasePicoRadio>().Single(r => r.ID != "Base");
            Assert.Equal("3", well.CustomizedAttribute["A02_UnitAddress"]);
        }

        [Fact]
        public void LinkToolLinksTheDraggedRadioToTheRadioItIsDroppedOn()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            RadioNetworkObject pump = desk.Radio("Plant", "Pump"), hill = desk.Radio("Plant", "Hill");
            desk.Tool("toolStripBtnLink");

            // Dragging Pump onto Hill with the link tool must reparent it from Gate to Hill, both
            // in the network and in the explorer tree.
            Desk.Drag(map, Desk.At(map, pump), Desk.At(map, hill));

            Assert.Same(hill, pump.Parent);
            Assert.Same(hill, desk.Node(pump).Parent.Tag);
        }

        [Fact]
        public void PointerSelectsTheClickedRadioAndMovesItWhereItIsDragged()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            RadioNetworkObject pump = desk.Radio("Plant", "Pump");
            // The drop point is 40 pixels left and 30 down; its position is computed before the
            // drag for comparison.
            System.Drawing.Point from = Desk.At(map, pump), to = new System.Drawing.Point(from.X - 40, from.Y + 30);
            PointLatLng target = map.FromLocalToLatLng(to.X, to.Y);

            Desk.Click(map, from);
            Assert.Same(pump, desk.Explorer._SelectedObject);
            Desk.Drag(map, from, to);

            // Four decimal places, because the pixel positions were truncated to integers.
            Assert.Equal(target.Lat, pump.Latitude, 4);
            Assert.Equal(target.Lng, pump.Longitude, 4);
            Assert.True(desk.Explorer.Modified);
        }

        [Fact]
        public void ShiftDragDrawsARubberBandThatSelectsTheRadiosInside()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");

            // The band spans latitude 51.09 to 51.14 and longitude -114.11 to -114.09. Hill at
            // 51.13 can fall inside it, while Pump at -114.05 lies east of it, so only Gate and
            // Hill are expected.
            Desk.WithShift(() => Desk.Drag(map, Desk.At(map, 51.14, -114.11), Desk.At(map, 51.09, -114.09)));

            Assert.Equal(new[] { "Gate", "Hill" }, desk.Net("Plant").SelectedElements.Cast<RadioNetworkObject>().Select(r => r.ID).OrderBy(x => x));
        }

        [Fact]
        public void TwoRadiosSelectedShowTheirDistanceInTheStatusBar()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");

            // Holding Shift makes the second click add Pump to the selection, so two radios are
            // selected.
            Desk.WithShift(() =>
            {
                Desk.Click(map, Desk.At(map, desk.Radio("Plant", "Gate")));
                Desk.Click(map, Desk.At(map, desk.Radio("Plant", "Pump")));
            });

            // The status text uses two decimals and the km unit.
            Assert.Equal("3.50 km", Ui.Get<ToolStripStatusLabel>(desk.Form, "toolStripStatusLabelDistance").Text);
        }

        [Fact]
        public void LockKeepsRadiosInPlaceAndTurnsOffTheAddTools()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            RadioNetworkObject pump = desk.Radio("Plant", "Pump");
            double lat = pump.Latitude, lng = pump.Longitude;

            desk.Tool("toolStripBtnLock");
            // With the lock on, the drag must leave Pump exactly where it was, and the add and
            // link tools must be disabled.
            Desk.Drag(map, Desk.At(map, pump), new System.Drawing.Point(Desk.At(map, pump).X - 50, Desk.At(map, pump).Y + 50));

            Assert.Equal(lat, pump.Latitude);
            Assert.Equal(lng, pump.Longitude);
            Assert.False(Ui.Get<ToolStripButton>(desk.Form, "toolStripBtnMaster").Enabled);
            Assert.False(Ui.Get<ToolStripButton>(desk.Form, "toolStripBtnLink").Enabled);
        }

        [Fact]
        public void CtrlZUndoesTheLastChangeOnTheMap()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            desk.Tool("toolStripBtnRemote");
            Desk.Click(map, new System.Drawing.Point(map.Width / 2, map.Height / 2 + 40));
            Assert.NotNull(desk.Radio("Plant", "Remote1"));

            // Ctrl+Z goes to the form's own OnKeyDown, invoked through reflection as a real key
            // press would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desk.Form, new object[] { new KeyEventArgs(Keys.Control | Keys.Z) });
            Application.DoEvents();

            RadioNetwork plant = desk.Net("Plant");
            Assert.Null(plant.GetRadioNetworkObject("Remote1"));
            // Undo leaves the three original radios, keeps the map bound to the same network
            // instance and removes Remote1's tree node.
            Assert.Equal(3, plant.RadioNetworkObjects.OfType<BaseRadio>().Count());
            Assert.Same(plant, map._RadioNetwork);
            Assert.Null(desk.Explorer._GetTreeNode(desk.Form._GetRadioNetworkViewer(plant)._RadioNetwork).Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text.StartsWith("Remote1")));

            Ui.WhenShown<frmRename>(f =>
            {
                Ui.Get<TextBox>(f, "txtNew").Text = "Works";
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });
            desk.Menu(desk.Node(plant), "_OnPopMenuRenameNetwork");
            // After the rename, the single map tab shows the new name followed by the template
            // name in brackets.
            Assert.Equal(new[] { "Works [SerialFH900]" }, Ui.Get<Crownwood.Magic.Controls.TabControl>(desk.Form, "_filler").TabPages.Cast<Crownwood.Magic.Controls.TabPage>().Select(p => p.Title));
            desk.Tool("toolStripBtnRemote");
            // The undone name Remote1 can be taken again in the renamed network.
            Desk.Click(map, new System.Drawing.Point(map.Width / 2, map.Height / 2 + 40));
            Assert.NotNull(desk.Radio("Works", "Remote1"));
        }

        [Fact]
        public void ZoomButtonsZoomTheMapAndZoomToAllShowsEveryRadio()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            double zoom = map.Zoom;

            Ui.Get<ToolStripSplitButton>(desk.Form, "toolStripSplitButtonZoomIn").PerformButtonClick();
            // One zoom-in raises the zoom by 1; two zoom-outs then leave it 1 below the start.
            Assert.Equal(zoom + 1, map.Zoom);
            Ui.Get<ToolStripButton>(desk.Form, "toolStripButtonZoomOut").PerformClick();
            Ui.Get<ToolStripButton>(desk.Form, "toolStripButtonZoomOut").PerformClick();
            Assert.Equal(zoom - 1, map.Zoom);

            // The view is moved far from the radios first, so zooming to the workspace has to
            // bring each one back into view.
            map.Position = new PointLatLng(40, -100);
            Ui.Get<ToolStripMenuItem>(desk.Form, "toolStripMenuItemZoomInWorkspace").PerformClick();

            foreach (RadioNetworkObject r in desk.Net("Plant").RadioNetworkObjects.OfType<BaseRadio>())
                Assert.True(map.ViewArea.Contains(new PointLatLng(r.Latitude, r.Longitude)), r.ID + " is out of view");
        }

        [Fact]
        public void MapTypeChosenInTheMapMenuIsKeptByTheNetwork()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");

            // Registered before the right-click that opens the popup; (10,10) is a corner spot for
            // a right-click on the map.
            Desk.WhenMenuShown("Map Type...", "None");
            Desk.Click(map, new System.Drawing.Point(10, 10), MouseButtons.Right);

            Assert.Same(GMap.NET.MapProviders.EmptyProvider.Instance, map.MapProvider);
            Assert.Equal("None", desk.Net("Plant").MapType);
            Assert.False(map.MapScaleInfoEnabled);
        }

        [Fact]
        public void RightClickOnARadioOffersItsMenu()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            RadioNetworkObject pump = desk.Radio("Plant", "Pump");

            // The menu item opens the rename dialog, so both handlers are registered before the
            // right-click on Pump.
            Desk.WhenMenuShown("Rename Device");
            Ui.WhenShown<frmRename>(f =>
            {
                Ui.Get<TextBox>(f, "txtNew").Text = "Sump";
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });
            Desk.Click(map, Desk.At(map, pump), MouseButtons.Right);

            Assert.Equal("Sump", pump.ID);
            // The new name must reach the radio's marker on the "radios" overlay and its tree node
            // as well as its ID.
            Assert.Equal("Sump", map.Overlays.First(o => o.Id == "radios").Markers.Single(m => m.Tag == pump).ToolTipText);
            Assert.StartsWith("Sump", desk.Node(pump).Text);
        }

        // ----- Properties pane -----

        [Fact]
        public void PropertiesShowTheAttributesOfTheSelectedNetworkRadioIpRadioPicoRadioOrFolder()
        {
            desk.Open(desk.Serial(), desk.Ip(), desk.Pico());

            desk.Select(desk.Net("Plant"));
            Assert.Equal("Plant", desk.Shown("N01_NetworkName"));
            Assert.Equal("Point_Multipoint", desk.Shown("N_NetworkType"));
            desk.Select(desk.Radio("Plant", "Pump"));
            Assert.Equal("Pump", desk.Shown("00__RadioName"));
            Assert.Equal("7", desk.Shown("A02_UnitAddress"));
            desk.Select(desk.Net("Field"));
            // As with Mesa below, the network is selected before its radio.
            desk.Select(desk.Radio("Field", "Shed"));
            Assert.Equal("127.0.0.22", desk.Shown("02_IpAddress"));
            Assert.Equal("00:0F:92:00:00:22", desk.Shown("01_MacAddress"));
            desk.Tree.SelectedNode = desk.Folder("Yard");
            Application.DoEvents();
            Assert.Equal("Yard", desk.Shown("F01_FolderName"));
            // Only Shed is in Yard, so the folder reports one device.
            Assert.Equal("1", desk.Shown("F02_NumDevices"));
            desk.Select(desk.Net("Mesa"));
            desk.Select(desk.Radio("Mesa", "Base"));
            Assert.Equal("Base", desk.Shown("00__RadioName"));
            Assert.Equal("Master", desk.Shown("A03_OperatingMode"));
        }

        [Fact]
        public void AttributeEditedInThePropertiesChangesTheRadio()
        {
            desk.Open(desk.Serial());
            desk.Select(desk.Radio("Plant", "Pump"));

            desk.Type("A05_TxPower", "25");

            Assert.Equal("25", ((BaseRadio)desk.Radio("Plant", "Pump")).CustomizedAttribute["A05_TxPower"]);
        }

        [Fact]
        public void UnitAddressInUseOrOutOfRangeIsRefused()
        {
            desk.Open(desk.Serial());
            BaseRadio pump = (BaseRadio)desk.Radio("Plant", "Pump");
            desk.Select(pump);

            // The message box is answered before typing, since committing the value raises it. 5
            // is Hill's address, so Pump keeps 7 in both the radio and the grid.
            Ui.AnswerMessageBox("Unit Address of 5 cannot be used", "OK");
            desk.Type("A02_UnitAddress", "5");
            Assert.Equal(7, pump.UnitAddress);
            Assert.Equal("7", desk.Shown("A02_UnitAddress"));

            Ui.AnswerMessageBox("Unit Address of 1 cannot be used", "OK");
            // 1 belongs to Gate and is refused with a message; 70000 is the out-of-range case, and
            // neither changes the address.
            desk.Type("A02_UnitAddress", "1");
            desk.Type("A02_UnitAddress", "70000");
            Assert.Equal(7, pump.UnitAddress);

            // 9 is free and accepted.
            desk.Type("A02_UnitAddress", "9");
            Assert.Equal(9, pump.UnitAddress);
        }

        [Fact]
        public void ApplyOnAChangedNetworkQueuesTheUploadOfItsGlobalSettings()
        {
            desk.Open(desk.Serial());
            // Paused, so the queued task stays in the list for inspection.
            desk.PlayPause();
            desk.Select(desk.Net("Plant"));
            Assert.False(desk.Grid.ButtonApplyVisible);

            // A changed network setting shows the Apply button; applying queues one upload of the
            // global settings addressed to the master Gate and clears NetworkParamChanged.
            desk.Type("N11_HopInterval", "150ms");
            Assert.True(desk.Grid.ButtonApplyVisible);
            Ui.Get<ToolStripButton>(desk.Grid, "_apply").PerformClick();

            RadioTask task = desk.Tasks.Single();
            Assert.Equal(RadioTask.TaskType.UploadGlobalSettingsToAll, task.Task);
            Assert.Same(desk.Radio("Plant", "Gate"), task.Radio);
            Assert.Equal("150ms", desk.Net("Plant").CustomizedAttribute["N11_HopInterval"]);
            Assert.False(desk.Net("Plant").NetworkParamChanged);
        }

        [Fact]
        public void ReadAttributeQueuesAReadOfTheSelectedRow()
        {
            desk.Open(desk.Serial());
            desk.PlayPause();
            desk.Select(desk.Radio("Plant", "Pump"));
            // The selected grid row decides which attribute the read task carries.
            desk.Grid.SelectedItem = desk.Grid["A05_TxPower"];

            Ui.Get<ToolStripMenuItem>(desk.Form._Property, "readAttributeToolStripMenuItem").PerformClick();

            RadioTask task = desk.Tasks.Single();
            Assert.Equal(RadioTask.TaskType.ReadAttribute, task.Task);
            Assert.Same(desk.Radio("Plant", "Pump"), task.Radio);
            Assert.Equal("A05_TxPower", ((RadioAttribute)task.TaskObject).AttributeName);
        }

        [Fact]
        public void WriteAttributeOfTheUnitAddressAsksTheAddressTheRadioAnswersTo()
        {
            desk.Open(desk.Serial());
            desk.PlayPause();
            desk.Select(desk.Radio("Plant", "Pump"));
            ToolStripMenuItem write = Ui.Get<ToolStripMenuItem>(desk.Form._Property, "writeAttributeToolStripMenuItem");

            desk.Grid.SelectedItem = desk.Grid["A02_UnitAddress"];
            // Only the unit-address write opens this dialog, and the 12 entered becomes the task's
            // OldUA; the TxPower write gets ushort.MaxValue instead.
            Ui.WhenShown<frmOrigUA>(f =>
            {
                Ui.Get<NumericUpDown>(f, "nudOrigUA").Value = 12;
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });
            write.PerformClick();
            desk.Grid.SelectedItem = desk.Grid["A05_TxPower"];
            write.PerformClick();

            Assert.Equal(2, desk.Tasks.Count);
            Assert.All(desk.Tasks, t => Assert.Equal(RadioTask.TaskType.UploadAttribute, t.Task));
            Assert.Equal("A02_UnitAddress", ((RadioAttribute)desk.Tasks[0].TaskObject).AttributeName);
            Assert.Equal(12, desk.Tasks[0].OldUA);
            Assert.Equal(ushort.MaxValue, desk.Tasks[1].OldUA);
        }

        // ----- Tasks pane -----

        [Fact]
        public void ReadRadioSettingsTaskRunsOnTheRadioAndShowsProcessed()
        {
            desk.Open(desk.Serial());
            using (new StandIn(desk.Net("Plant").Url))
            {
                desk.Menu(desk.Node(desk.Radio("Plant", "Pump")), "_OnPopMenuReadRemoteRadio");
                RadioTask task = desk.Tasks.Single();
                Assert.Equal("Pump", desk.TaskList.Items[0].Text);

                Assert.True(Desk.Ran(task));
                Application.DoEvents();

                Assert.Equal(RadioTask.TaskState.Processed, task.State);
                // Column 3 of the task list shows the state; a processed task is shown green.
                Assert.StartsWith("Processed", desk.TaskList.Items[0].SubItems[3].Text);
                Assert.Equal(System.Drawing.Color.Green, desk.TaskList.Items[0].ForeColor);
            }
        }

        [Fact]
        public void TaskOnANetworkWhoseRadioDoesNotAnswerFailsWithTheReason()
        {
            desk.Open(desk.Serial());

            // No StandIn scope here, and the task must fail, with its progress text as the reason
            // shown in red.
            desk.Menu(desk.Node(desk.Radio("Plant", "Pump")), "_OnPopMenuReadRemoteRadio");
            RadioTask task = desk.Tasks.Single();
            Assert.True(Desk.Ran(task));
            Application.DoEvents();

            Assert.Equal(RadioTask.TaskState.Failed, task.State);
            Assert.False(string.IsNullOrEmpty(task.Progress));
            Assert.Equal("Failed : " + task.Progress, desk.TaskList.Items[0].SubItems[3].Text);
            Assert.Equal(System.Drawing.Color.Red, desk.TaskList.Items[0].ForeColor);
        }

        [Fact]
        public void PausedOrDelayedSchedulerHoldsTasksUntilItMayRun()
        {
            desk.Open(desk.Serial());
            TreeNode pump = desk.Node(desk.Radio("Plant", "Pump"));

            // The first PlayPause pauses the scheduler, and the task must still be Pending after
            // the wait; the second resumes it and the task then runs.
            desk.PlayPause();
            desk.Menu(pump, "_OnPopMenuReadRemoteRadio");
            Ui.WaitFor(() => false, 3);
            Assert.Equal(RadioTask.TaskState.Pending, desk.Tasks[0].State);
            desk.PlayPause();
            Assert.True(Desk.Ran(desk.Tasks[0]));

            DateTimePicker delay = Ui.Get<DateTimePicker>(desk.Form._RadioTaskView, "dtpDelayStart");
            // A checked delay start an hour ahead holds a new task Pending; moving the delay one
            // second into the past lets it run.
            delay.Checked = true;
            delay.Value = DateTime.Now.AddHours(1);
            desk.Menu(pump, "_OnPopMenuReadRemoteRadio");
            Ui.WaitFor(() => false, 3);
            Assert.Equal(RadioTask.TaskState.Pending, desk.Tasks[1].State);
            delay.Value = DateTime.Now.AddSeconds(-1);
            Assert.True(Desk.Ran(desk.Tasks[1]));
        }

        [Fact]
        public void DeleteRemovesTheSelectedTaskAndDeleteProcessedTasksTheProcessedOnes()
        {
            desk.Open(desk.Serial());
            using (new StandIn(desk.Net("Plant").Url))
            {
                desk.Menu(desk.Node(desk.Radio("Plant", "Pump")), "_OnPopMenuReadRemoteRadio");
                Assert.True(Desk.Ran(desk.Tasks[0]));
                // Pump's task has already run; pausing here keeps the Hill and Gate tasks pending,
                // so Delete Processed removes only Pump's.
                desk.PlayPause();
                desk.Menu(desk.Node(desk.Radio("Plant", "Hill")), "_OnPopMenuReadRemoteRadio");
                desk.Menu(desk.Node(desk.Radio("Plant", "Gate")), "_OnPopMenuReadRemoteRadio");

                Ui.Get<ToolStripMenuItem>(desk.Form._RadioTaskView, "deleteProcessedTasksToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "Hill", "Gate" }, desk.TaskList.Items.Cast<ListViewItem>().Select(i => i.Text));

                desk.TaskList.Items[0].Selected = true;
                // Deleting the selected row must remove Hill's task both from the list and from
                // the window's task collection.
                Ui.Get<ToolStripMenuItem>(desk.Form._RadioTaskView, "deleteToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "Gate" }, desk.TaskList.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Gate" }, desk.Tasks.Select(t => t.Radio.ID));
            }
        }

        [Fact]
        public void SearchUnitFindsARadioByUnitAddressNameIpAddressOrMacAddress()
        {
            desk.Open(desk.Serial(), desk.Ip());
            ToolStripTextBox search = Ui.Get<ToolStripTextBox>(desk.Form, "UnitAddr");

            desk.Select(desk.Net("Plant"));
            // "7" matches Pump's unit address, and "hil" matches Hill by a partial name in another
            // letter case. Each search is made within the network selected just before it.
            search.Text = "7";
            Assert.Same(desk.Radio("Plant", "Pump"), desk.Explorer._SelectedObject);
            search.Text = "hil";
            Assert.Same(desk.Radio("Plant", "Hill"), desk.Explorer._SelectedObject);

            desk.Select(desk.Net("Field"));
            search.Text = "127.0.0.22";
            Assert.Same(desk.Radio("Field", "Shed"), desk.Explorer._SelectedObject);
            // The lower-case MAC matches Tower's upper-case stored address.
            search.Text = "00:0f:92:00:00:21";
            Assert.Same(desk.Radio("Field", "Tower"), desk.Explorer._SelectedObject);
        }
    }
}
