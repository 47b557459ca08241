/*
 * Drives the Radio Network Explorer tree through its private handlers and popup-menu commands on
 * workspaces opened in a Desk, then checks the tree, the engine objects, the files and the map.
 * Modal dialogs are answered by handlers registered with Ui before the command that opens them
 * runs. Rename chains such handlers so that one command can meet a refusal message and then a
 * second dialog. Drag and drop is simulated by building the explorer's internal drop payload
 * through reflection and calling its private DragOver and DragDrop handlers directly. The rules
 * section checks where drops are allowed and that duplicate or malformed names are refused.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>The Radio Network Explorer: its tree of the workspace and the commands of its nodes' popup menus.</summary>
    public class ExplorerTests : IDisposable
    {
        /// <summary>
        /// A new Desk for each test, since xUnit creates a new instance for each; Dispose releases
        /// it.
        /// </summary>
        private readonly Desk desk = new Desk();

        public void Dispose()
        {
            ((System.Collections.ArrayList)typeof(ClipBoard).GetField("RadioNetworkObjects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            desk.Dispose();
        }

        /// <summary>Answers the next frmRename with the text (Cancel when null), running before first.</summary>
        private static void Rename(string text, Action before = null)
        {
            // Must be called before the command that opens the dialog, because the handler runs
            // when the form appears.
            Ui.WhenShown<frmRename>(f =>
            {
                // before runs while this dialog is still open, so it can register answers for the
                // message box and the next frmRename that pressing OK brings up.
                if (before != null)
                    before();
                if (text == null)
                {
                    Ui.Get<Button>(f, "btnCancel").PerformClick();
                    return;
                }
                Ui.Get<TextBox>(f, "txtNew").Text = text;
                Ui.Get<Button>(f, "btnOk").PerformClick();
            });
        }

        /// <summary>The drag event the tree gets when the radio is dragged over the node (keyState 8: Ctrl held).</summary>
        private DragEventArgs Dragged(RadioNetworkObject radio, TreeNode over, int keyState = 0)
        {
            // The drop payload type is internal to the editor assembly, so it is looked up by name
            // and built through its non-public constructor.
            Type argType = typeof(RadioNetworkPackExplorer).Assembly.GetType("DalleTro.RadioNetworkEditor.RadioNetworkPackExplorerDropArg");
            object arg = Activator.CreateInstance(argType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { radio }, null);
            // Scrolls the node into view so that its Bounds describe where it is actually drawn.
            over.EnsureVisible();
            // DragEventArgs takes screen coordinates: the point is 2 pixels into the node at half
            // its height, mapped from tree client coordinates to the screen.
            Point p = desk.Tree.PointToScreen(new Point(over.Bounds.X + 2, over.Bounds.Y + over.Bounds.Height / 2));
            // Copy and Move are offered, and Effect starts as None, so whatever DragOver leaves in
            // Effect is its verdict.
            return new DragEventArgs(new DataObject(arg), keyState, p.X, p.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.None);
        }

        private DragEventArgs Raise(string handler, DragEventArgs e)
        {
            // The handlers are private, so they are invoked by reflection with the tree as sender.
            typeof(RadioNetworkPackExplorer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(desk.Explorer, new object[] { desk.Tree, e });
            // Lets queued window messages run before the result is checked.
            Application.DoEvents();
            return e;
        }

        private DragDropEffects Over(RadioNetworkObject radio, TreeNode node, int keyState = 0)
        {
            return Raise("_RadioNetworkPackTree_DragOver", Dragged(radio, node, keyState)).Effect;
        }

        [Fact]
        public void WorkspaceTreeShowsItsNetworksWithTheirFoldersAndRadios()
        {
            desk.Open(desk.Serial(), desk.Ip());

            TreeNode root = desk.Tree.Nodes[0];
            Assert.Equal("Site", root.Text);
            // The networks sit directly under the workspace root node.
            Assert.Equal(new[] { "Field", "Plant" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode gate = desk.Node(desk.Radio("Plant", "Gate"));
            Assert.Same(desk.Node(desk.Net("Plant")), gate.Parent);
            // The radios Hill and Pump appear as child nodes of Gate.
            Assert.Equal(new[] { "Hill", "Pump" }, gate.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode field = desk.Node(desk.Net("Field"));
            // IP radios are shown as "ID : address", and the Yard folder is listed before Tower.
            Assert.Equal(new[] { "Yard", "Tower : 127.0.0.21" }, field.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Shed : 127.0.0.22", desk.Folder("Yard").Nodes.Cast<TreeNode>().Single().Text);
        }

        [Fact]
        public void RenameNetworkRenamesItsFileAndTheWorkspaceEntry()
        {
            desk.Open(desk.Serial());

            // Registered first, so the menu command's frmRename receives "Works".
            Rename("Works");
            desk.Menu(desk.Node(desk.Net("Plant")), "_OnPopMenuRenameNetwork");

            RadioNetwork works = desk.Net("Works");
            Assert.Equal("Works", desk.Node(works).Text);
            // The rename acts on disk: Works.otd exists, Plant.otd is gone, and the workspace file
            // now names Works.otd.
            Assert.True(File.Exists(Path.Combine(desk.Dir, "Works.otd")));
            Assert.False(File.Exists(Path.Combine(desk.Dir, "Plant.otd")));
            Assert.Contains("Works.otd", File.ReadAllText(Path.Combine(desk.Dir, "Site.otp")));
        }

        [Fact]
        public void CreateFolderAddsItUnderTheNetwork()
        {
            desk.Open(desk.Ip());

            Rename("Pumps");
            desk.Menu(desk.Node(desk.Net("Field")), "_OnPopMenuCreateFolder");

            Assert.True(desk.Net("Field").FolderExist("Pumps"));
            // The new folder node is selected and placed under the network node, and Modified
            // flags the change as unsaved.
            Assert.Same(desk.Folder("Pumps"), desk.Tree.SelectedNode);
            Assert.Same(desk.Node(desk.Net("Field")), desk.Folder("Pumps").Parent);
            Assert.True(desk.Explorer.Modified);
        }

        [Fact]
        public void RenameFolderTakesItsDevicesAlong()
        {
            RadioNetwork field = desk.Ip();
            // Colour and visibility are set on the engine object before opening, so the rename has
            // to carry them over to the saved folder.
            field.Folders.Single().Color = Color.Orange;
            field.Folders.Single().Visible = false;
            desk.Open(field);

            Rename("Barn");
            desk.Menu(desk.Folder("Yard"), "_OnPopMenuRenameFolder");
            // Saves everything so the renamed folder can be checked from the .otd on disk.
            desk.Explorer._SaveAll();

            FolderObject barn = RadioNetwork.LoadRadioNetwork(Path.Combine(desk.Dir, "Field.otd")).Folders.Single();
            // Colours are compared as ARGB because Color equality also compares the colour's name,
            // and a reloaded colour is not the named Orange.
            Assert.Equal(new object[] { "Barn", Color.Orange.ToArgb(), false }, new object[] { barn.FullPath, barn.Color.ToArgb(), barn.Visible });

            // The device in the folder now names Barn, and no tree node for Yard remains.
            Assert.Equal("Barn", desk.Radio("Field", "Shed").SubFolder);
            Assert.Null(desk.Folder("Yard"));
            Assert.Equal("Shed : 127.0.0.22", desk.Folder("Barn").Nodes.Cast<TreeNode>().Single().Text);
        }

        [Fact]
        public void FolderColourChosenInTheColourDialogMarksItsDevicesOnTheMap()
        {
            desk.Open(desk.Ip());
            RadioNetworkMapViewer map = desk.Map("Field");
            ColorDialog colours = Ui.Get<ColorDialog>(desk.Explorer, "colorDialog");
            // The colour dialog is matched by its "Color" title; the handler sets the colour on
            // the explorer's ColorDialog and then clicks OK, as a user's pick would.
            Desk.WhenShown(f => f.Text == "Color", dialog =>
            {
                colours.Color = Color.Orange;
                Ui.ClickButton(dialog, "OK");
            });

            desk.Menu(desk.Folder("Yard"), "_OnPopMenuSetFolderColor");

            Assert.Equal(Color.Orange.ToArgb(), desk.Net("Field").Folders.Single(f => f.FullPath == "Yard").Color.ToArgb());
            // Shed's marker on the map's "radios" overlay is found through its Tag, which holds
            // the engine object.
            GMapMarkerDorvatia shed = map.Overlays.First(o => o.Id == "radios").Markers.OfType<GMapMarkerDorvatia>().Single(m => ((RadioNetworkObject)m.Tag).ID == "Shed");
            Assert.Equal(Color.Orange.ToArgb(), shed.BackgroundColor.ToArgb());
        }

        [Fact]
        public void IpRadioDroppedOnAFolderMovesIntoIt()
        {
            desk.Open(desk.Ip());
            RadioNetworkObject tower = desk.Radio("Field", "Tower");

            // DragOver sets the effect, and the same args, now carrying Move, are handed on to
            // DragDrop.
            DragEventArgs e = Raise("_RadioNetworkPackTree_DragOver", Dragged(tower, desk.Folder("Yard")));
            Assert.Equal(DragDropEffects.Move, e.Effect);
            Raise("_RadioNetworkPackTree_DragDrop", e);

            Assert.Equal("Yard", tower.SubFolder);
            Assert.Same(desk.Folder("Yard"), desk.Node(tower).Parent);

            RadioNetworkObject shed = desk.Radio("Field", "Shed");
            // This DragDrop is raised with no DragOver before it; Shed already lies in Yard, and
            // dropping it onto Tower, now also in Yard, leaves it there.
            Raise("_RadioNetworkPackTree_DragDrop", Dragged(shed, desk.Node(tower)));
            Assert.Equal("Yard", shed.SubFolder);
        }

        [Fact]
        public void CopiedRadioIsPastedIntoTheNetworkWithItsSettings()
        {
            desk.Open(desk.Serial());
            ((BaseRadio)desk.Radio("Plant", "Pump")).CustomizedAttribute["A05_TxPower"] = "25";

            desk.Menu(desk.Node(desk.Radio("Plant", "Pump")), "_OnPopMenuCopy");
            // Copy on Pump's node, then paste on the network's node.
            desk.Menu(desk.Node(desk.Net("Plant")), "_OnPopMenuPaste");

            // The pasted radio gets a new ID, Remote1, and unit address 8, but keeps the radio
            // type and the copied attribute value.
            BaseRadio copy = (BaseRadio)desk.Radio("Plant", "Remote1");
            Assert.IsType<RemoteRadio>(copy);
            Assert.Equal("25", copy.CustomizedAttribute["A05_TxPower"]);
            Assert.Equal(8, copy.UnitAddress);
            Assert.NotNull(desk.Node(copy));
            Assert.True(desk.Explorer.Modified);
        }

        [Fact]
        public void RemoveDeviceDeletesTheRadioFromTheNetworkTreeAndMap()
        {
            desk.Open(desk.Serial());
            RadioNetworkMapViewer map = desk.Map("Plant");
            RadioNetworkObject pump = desk.Radio("Plant", "Pump");

            // The confirmation that mentions this text is answered Yes; the answer is registered
            // before the delete command shows the confirmation.
            Ui.AnswerMessageBox("permanently delete \"Pump\"", "Yes");
            desk.Menu(desk.Node(pump), "_OnPopMenuDeleteRadioNetworkObject");

            Assert.Null(desk.Radio("Plant", "Pump"));
            Assert.Null(desk.Node(pump));
            // The radio's marker is also gone from the map's "radios" overlay.
            Assert.DoesNotContain(map.Overlays.First(o => o.Id == "radios").Markers, m => m.Tag == pump);
        }

        [Fact]
        public void RemoveNetworkTakesItOutOfTheWorkspaceAndKeepsItsFile()
        {
            desk.Open(desk.Serial(), desk.Ip());
            RadioNetwork plant = desk.Net("Plant");

            Ui.AnswerMessageBox("remove the network \"Plant\"", "Yes");
            // Removing the network takes it out of the workspace and the tree and closes its map
            // viewer, but its .otd stays on disk.
            desk.Menu(desk.Node(plant), "_OnPopMenuDeleteTreeNode");

            Assert.Equal(new[] { "Field" }, desk.Explorer._RadioNetworkPack.RadioNetworks.Cast<RadioNetwork>().Select(n => n.Name));
            Assert.Null(desk.Node(plant));
            Assert.Null(desk.Form._GetRadioNetworkViewer(plant));
            Assert.True(File.Exists(plant.Url));
        }

        [Fact]
        public void PingTestFromTheNetworkMenuPingsItsDevices()
        {
            desk.Open(desk.Ip());
            ListView pings = Ui.Get<ListView>(desk.Form._PingTestView, "_listView");

            desk.Menu(desk.Node(desk.Net("Field")), "_OnPopMenuPingTest");

            // Each IP device is listed once, with its address in the second column; the list is
            // sorted so that row order does not matter.
            Assert.Equal(new[] { "Shed 127.0.0.22", "Tower 127.0.0.21" },
                pings.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).OrderBy(x => x));
            // where this machine answers no ICMP echo (some sandboxes), each device must at least have been tried
            int column = LoopbackAnswersPings() ? 10 : 9;
            // Every row must replace "-" in the chosen column before the wait's limit of 30 runs
            // out.
            Assert.True(Ui.WaitFor(() => pings.Items.Cast<ListViewItem>().All(i => i.SubItems[column].Text != "-"), 30), "the pings did not come back");
        }

        private static bool LoopbackAnswersPings()
        {
            try
            {
                // Sends one ping to loopback with a 3000 ms timeout; a PingException, which is
                // raised where the ping cannot be sent at all, counts as no answer.
                return new System.Net.NetworkInformation.Ping().Send("127.0.0.1", 3000).Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (System.Net.NetworkInformation.PingException)
            {
                return false;
            }
        }

        [Fact]
        public void DailyPollTimeIsPickedWithTheTimePicker()
        {
            desk.Open(desk.Serial());
            RadioDiagnosticView view = desk.Form._RadioDiagnosticView;
            Options options = desk.Form.Options;
            // The current choices are kept so the finally block can put them back and write them
            // out with SaveOptions.
            int index = options.DiagnosticPollIntervalIndex, hour = options.DiagnosticDailyHr, minute = options.DiagnosticDailyMin;
            ToolStripComboBox interval = Ui.Get<ToolStripComboBox>(view, "toolStripComboBoxPollInterval");
            ToolStripButton at = Ui.Get<ToolStripButton>(view, "toolStripButtonOnceAt");
            try
            {
                // The interval box is set to index 5 before the time button is used; finally
                // restores the original index.
                interval.SelectedIndex = 5;
                Ui.WhenShown<frmTimePicker>(f =>
                {
                    Ui.Get<DateTimePicker>(f, "dtpTime").Value = DateTime.Today.AddHours(6).AddMinutes(30);
                    Ui.Get<Button>(f, "btnOk").PerformClick();
                });
                at.PerformClick();

                Assert.Equal("06:30", at.Text);
                Assert.Equal(6, options.DiagnosticDailyHr);
                Assert.Equal(30, options.DiagnosticDailyMin);
                // The hour also reaches the program's stored settings, not only Options.
                Assert.Equal(6, Ui.Setting("DiagnosticDailyHr"));
            }
            finally
            {
                interval.SelectedIndex = index;
                options.DiagnosticDailyHr = hour;
                options.DiagnosticDailyMin = minute;
                desk.Form.SaveOptions();
            }
        }

        // ----- rules -----

        [Fact]
        public void DropIsAllowedOnlyWhereTheDraggedRadioMayGo()
        {
            // Two serial networks, Plant and Works, each with a radio named Hill, plus the IP
            // network Field.
            desk.Open(desk.Serial(), desk.Serial("Works"), desk.Ip());
            RadioNetworkObject gate = desk.Radio("Plant", "Gate"), hill = desk.Radio("Plant", "Hill"), pump = desk.Radio("Plant", "Pump");
            RadioNetworkObject tower = desk.Radio("Field", "Tower"), shed = desk.Radio("Field", "Shed");

            // An IP radio may be moved onto a folder or onto its own network; with Ctrl held (key
            // state 8) the drop becomes a copy.
            Assert.Equal(DragDropEffects.Move, Over(tower, desk.Folder("Yard")));
            Assert.Equal(DragDropEffects.Copy, Over(tower, desk.Folder("Yard"), 8));
            Assert.Equal(DragDropEffects.Move, Over(shed, desk.Node(desk.Net("Field"))));
            // It gets None over another network, the workspace root, or another IP radio.
            Assert.Equal(DragDropEffects.None, Over(tower, desk.Node(desk.Net("Plant"))));
            Assert.Equal(DragDropEffects.None, Over(tower, desk.Tree.Nodes[0]));
            Assert.Equal(DragDropEffects.None, Over(tower, desk.Node(shed)));

            // In a serial network Pump may go under Hill, but Gate may not go under Hill and Hill
            // may not go under Pump.
            Assert.Equal(DragDropEffects.Move, Over(pump, desk.Node(hill)));
            Assert.Equal(DragDropEffects.None, Over(gate, desk.Node(hill)));
            Assert.Equal(DragDropEffects.None, Over(hill, desk.Node(pump)));
            // No radio crosses into another network or onto an IP radio.
            Assert.Equal(DragDropEffects.None, Over(pump, desk.Node(desk.Radio("Works", "Hill"))));
            Assert.Equal(DragDropEffects.None, Over(pump, desk.Node(tower)));
        }

        [Fact]
        public void DeviceAndFolderNamesMustBeUniqueInTheirNetwork()
        {
            desk.Open(desk.Serial(), desk.Ip());

            // Pressing OK with a name already in use brings up the refusal message and then
            // frmRename again; before answers that message with OK and cancels the second dialog,
            // so Pump keeps its name.
            Rename("Hill", () => { Ui.AnswerMessageBox("'Hill' is duplicated", "OK"); Rename(null); });
            desk.Menu(desk.Node(desk.Radio("Plant", "Pump")), "_OnPopMenuRenameRadio");
            Assert.NotNull(desk.Radio("Plant", "Pump"));

            // A chain of three dialogs: the existing name Yard is refused, then a name containing
            // a backslash is refused, then the third dialog is cancelled, leaving Yard as the only
            // folder.
            Rename("Yard", () =>
            {
                Ui.AnswerMessageBox("'Yard' already exists", "OK");
                Rename("Big\\Yard", () => { Ui.AnswerMessageBox("cannot contain", "OK"); Rename(null); });
            });
            desk.Menu(desk.Node(desk.Net("Field")), "_OnPopMenuCreateFolder");
            Assert.Equal(new[] { "Yard" }, desk.Net("Field").Folders.Cast<FolderObject>().Select(f => f.FullPath));
        }
    }
}
