/*
 * Drives the main window through its File, Window, Tools and Help commands, answers the dialogs
 * each command opens, and checks the open workspace, tabs, panes, files and settings afterwards.
 * Every test runs inside Run, which shows the form and at the end closes it without the offer to
 * save. Fixtures are written through the engine by Workspace and EngineFileTests.NewNetwork into a
 * per-test temp folder, which the constructor makes the program's InitialDir. The tests change the
 * program's settings and its MRU registry key under the current user, and both outlive a test, so
 * they are read at construction and put back in Dispose. The last test reads Linux's /proc to see
 * which UDP ports the process holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using Crownwood.Magic.Docking;
using Microsoft.Win32;
using Xunit;
using TabControl = Crownwood.Magic.Controls.TabControl;
using PropertyGrid = mbrPropertyGrid.PropertyGrid;

namespace RadioNetworkEditor.Tests
{
    /// <summary>The main window's File, Window, Tools and Help jobs, through its menus and the dialogs they open.</summary>
    public class FileAndWindowTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance; Dispose deletes it with its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rne-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor points InitialDir at the test folder, so Dispose can restore
        /// the earlier value.
        /// </summary>
        private readonly string initialDir = (string)Ui.Setting("InitialDir");
        private const string MruKey = @"Software\Dorvatia\RadioNetworkEditor\MRU";
        /// <summary>
        /// A snapshot of the MRU values, which is null when the key does not exist, so Dispose can
        /// tell a missing key from an empty one.
        /// </summary>
        private readonly Dictionary<string, object> mru = ReadMru();

        public FileAndWindowTests()
        {
            Directory.CreateDirectory(dir);
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
            // Points the program's InitialDir at the test folder; the new-network test then
            // expects Plant.otd to be saved there.
            Ui.Setting("InitialDir", dir);
        }

        public void Dispose()
        {
            Ui.Setting("InitialDir", initialDir);
            // LastLoadedWorkspace is cleared rather than restored, and Save writes the settings
            // out.
            Ui.Setting("LastLoadedWorkspace", string.Empty);
            Settings("Save");
            // false means a missing key raises no error; the values are written back only when a
            // snapshot was taken, otherwise the key stays deleted.
            Registry.CurrentUser.DeleteSubKeyTree(MruKey, false);
            if (mru != null)
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MruKey))
                    foreach (KeyValuePair<string, object> v in mru)
                        key.SetValue(v.Key, v.Value);
            Directory.Delete(dir, true);
        }

        private static Dictionary<string, object> ReadMru()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(MruKey))
                return key == null ? null : key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));
        }

        /// <summary>Calls Save or Reload on the program's settings.</summary>
        private static void Settings(string method)
        {
            // The settings class is found by name in the program's assembly; Default is its static
            // instance.
            object settings = typeof(MainForm).Assembly.GetType("DalleTro.RadioNetworkEditor.Properties.Settings").GetProperty("Default").GetValue(null, null);
            // Type.EmptyTypes selects the parameterless overload of Save or Reload.
            settings.GetType().GetMethod(method, Type.EmptyTypes).Invoke(settings, null);
        }

        /// <summary>A workspace Site.otp in the test folder holding the given networks ("Name:Template.ott"), written through the engine.</summary>
        private string Workspace(params string[] networks)
        {
            string otp = Path.Combine(dir, "Site.otp");
            RadioNetworkPack pack = new RadioNetworkPack(otp);
            foreach (string n in networks)
            {
                // Each entry is split on ':' into the network name and the template file, so
                // neither part may contain a colon.
                string[] p = n.Split(':');
                EngineFileTests.NewNetwork(dir, p[0], p[1]).Save();
                // Listed by relative name; each .otd lies in dir next to Site.otp.
                pack.AddRadioNetwork(p[0] + ".otd");
            }
            pack.Save(null);
            return otp;
        }

        private static string[] Networks(MainForm form)
        {
            RadioNetworkPack pack = form._RadioNetworkPackExplorer._RadioNetworkPack;
            // Returns an empty array when no workspace is open.
            return pack == null ? new string[0] : pack.RadioNetworks.Cast<RadioNetwork>().Select(n => n.Name).ToArray();
        }

        /// <summary>Runs the test on the shown main window, then closes it (without the offer to save) so its threads end.</summary>
        private static void Run(MainForm form, Action<MainForm> test)
        {
            form.Show();
            Application.DoEvents();
            try
            {
                test(form);
            }
            finally
            {
                if (!form.IsDisposed)
                {
                    // Clearing Modified means Close makes no offer to save; it is skipped when no
                    // workspace is open.
                    if (!form._RadioNetworkPackExplorer._IsEmpty)
                        form._RadioNetworkPackExplorer.Modified = false;
                    // Forms the test has already disposed, for example through File > Exit, are
                    // skipped.
                    form.Close();
                    form.Dispose();
                }
            }
        }

        private static string[] TabTitles(MainForm form)
        {
            TabControl filler = Ui.Get<TabControl>(form, "_filler");
            return filler.TabPages.Cast<Crownwood.Magic.Controls.TabPage>().Select(p => p.Title).ToArray();
        }

        [Theory]
        [InlineData("SerialFH900.ott")]
        [InlineData("Pico900.ott")]
        [InlineData("IPSeries.ott")]
        public void NewWorkspaceAndNetworkOpenItsMapWithTheTemplatesNetworkAttributes(string templateFile)
        {
            RadioTemplate template = RadioTemplate.LoadRadioTemplate(templateFile);
            Run(Ui.OpenMainForm(), form =>
            {
                // Each dialog's answer is registered before the menu click that shows it.
                Ui.WhenShown<frmCreateWorkspace>(f =>
                {
                    Ui.Get<TextBox>(f, "txtName").Text = "Site";
                    Ui.ClickButton(f, "OK");
                });
                Ui.Click(form, "_MenuFileNewWorkspace");
                Ui.WhenShown<frmSelectTemplate>(f =>
                {
                    // The template is picked by its position in the dialog's private m_files list,
                    // and that position is used as the list box index.
                    Ui.Get<ListBox>(f, "lstTemplates").SelectedIndex = Ui.Get<IList<string>>(f, "m_files").IndexOf(templateFile);
                    Ui.ClickButton(f, "Next >");
                });
                Ui.WhenShown<frmCreateRadioNetwork>(f =>
                {
                    Ui.Get<TextBox>(f, "txtName").Text = "Plant";
                    Ui.ClickButton(f, "Finish");
                });
                Ui.Click(form, "_MenuFileNewNetwork");

                // Only the new network's map is open, titled with the network name and the
                // template name.
                Assert.Equal(new[] { "Plant [" + template.RadioTemplateName + "]" }, TabTitles(form));
                PropertyGrid grid = form._Property._PropertyGrid;
                Assert.Equal(template.RadioTemplateName, grid["N03_Template"].ValueString);
                // Compares sorted lists of name=value pairs: the grid must hold exactly the
                // template's visible network-level attributes, each at its default; grid items
                // without a TemplateAttribute are left out.
                Assert.Equal(
                    template.RadioAttributes.Cast<RadioAttribute>().Where(a => a.IsNetworkLevel && a.visible).Select(a => a.AttributeName + "=" + a.DefaultValue).OrderBy(x => x),
                    Enumerable.Range(0, grid.ItemsCount).Select(i => grid.GetItemByIndex(i)).Where(i => i.TemplateAttribute != null)
                        .Select(i => i.TemplateAttribute.AttributeName + "=" + i.ValueString).OrderBy(x => x));

                Ui.Click(form, "_MenuFileSave");
                // The saved file lies in the test folder and reloads with the chosen template.
                Assert.Equal(template.RadioTemplateName, RadioNetwork.LoadRadioNetwork(Path.Combine(dir, "Plant.otd"))._RadioTemplate.RadioTemplateName);
            });
        }

        [Fact]
        public void OpenWorkspaceFromTheFileMenuOpensItsNetworks()
        {
            string otp = Workspace("Pipe:SerialFH900.ott", "Mesh:Pico900.ott");
            Run(Ui.OpenMainForm(), form =>
            {
                Ui.AnswerFileDialog(otp);
                Ui.Click(form, "_MenuFileOpenWorkspace");

                Assert.Equal(new[] { "Pipe", "Mesh" }, Networks(form));
                // Opening the workspace opens a map tab for Pipe, the first network, only.
                Assert.Equal(new[] { "Pipe [SerialFH900]" }, TabTitles(form));
                // The opened workspace heads the recent-workspaces list.
                Assert.Contains("Site.otp", Ui.Get<MenuItem>(form, "_MenuFileRecentWorkspaces").MenuItems[0].Text);

                // Workspace rewrites the same Site.otp, now holding only Campus; opening it
                // replaces the open workspace, so the tabs and the tree list Campus alone.
                Ui.AnswerFileDialog(Workspace("Campus:IPSeries.ott"));
                Ui.Click(form, "_MenuFileOpenWorkspace");
                Assert.Equal(new[] { "Campus [IPSeries]" }, TabTitles(form));
                Assert.Equal(new[] { "Campus" }, Ui.Get<TreeView>(form._RadioNetworkPackExplorer, "_RadioNetworkPackTree").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        [Fact]
        public void OpenNetworkFromTheFileMenuOpensItsWorkspaceOrAddsItToTheOpenOne()
        {
            string otp = Workspace("Pipe:SerialFH900.ott", "Mesh:Pico900.ott");
            string other = Path.Combine(dir, "Other");
            Directory.CreateDirectory(other);
            EngineFileTests.NewNetwork(other, "Campus", "IPSeries.ott").Save();
            Run(Ui.OpenMainForm(), form =>
            {
                // Mesh.otd lies beside Site.otp, so opening it opens the whole workspace, with a
                // tab for Mesh only.
                Ui.AnswerFileDialog(Path.Combine(dir, "Mesh.otd"));
                Ui.Click(form, "_MenuFileOpenNetwork");
                Assert.Equal(new[] { "Pipe", "Mesh" }, Networks(form));
                Assert.Equal(new[] { "Mesh [Pico900]" }, TabTitles(form));

                // Campus lies in another folder, so it is added to the workspace already open.
                Ui.AnswerFileDialog(Path.Combine(other, "Campus.otd"));
                Ui.Click(form, "_MenuFileOpenNetwork");
                Assert.Equal(new[] { "Pipe", "Mesh", "Campus" }, Networks(form));
                Assert.Contains("Campus [IPSeries]", TabTitles(form));
            });
        }

        [Fact]
        public void RecentWorkspacesMenuReopensAWorkspace()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            Run(Ui.OpenMainForm(), form =>
            {
                form.AddMRU(otp);
                Ui.Get<MenuItem>(form, "_MenuFileRecentWorkspaces").MenuItems[0].PerformClick();
                // Lets the work the click queued on the message loop run before the checks.
                Application.DoEvents();

                Assert.Equal(new[] { "Pipe" }, Networks(form));
                Assert.Equal(new[] { "Pipe [SerialFH900]" }, TabTitles(form));
            });
        }

        [Fact]
        public void StartupOffersToReopenTheLastWorkspace()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            // Set before the form is built, along with the answer below, because the offer to
            // reopen comes during startup; new MainForm is used here rather than Ui.OpenMainForm.
            Ui.Setting("LastLoadedWorkspace", otp);
            Ui.AnswerMessageBox("open the last loaded workspace 'Site'", "Yes");
            Run(new MainForm(), form =>
            {
                Assert.Equal(new[] { "Pipe" }, Networks(form));
                Assert.Equal(new[] { "Pipe [SerialFH900]" }, TabTitles(form));
            });
        }

        [Fact]
        public void ToolbarOpenOpensAWorkspaceThenAddsANetwork()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            string other = Path.Combine(dir, "Other");
            Directory.CreateDirectory(other);
            EngineFileTests.NewNetwork(other, "Mesh", "Pico900.ott").Save();
            Run(Ui.OpenMainForm(), form =>
            {
                Ui.AnswerFileDialog(otp);
                // The first toolbar Open takes a workspace file; the second takes a network file,
                // which is added to that workspace.
                Ui.Get<ToolStripButton>(form, "openToolStripButton").PerformClick();
                Assert.Equal(new[] { "Pipe" }, Networks(form));

                Ui.AnswerFileDialog(Path.Combine(other, "Mesh.otd"));
                Ui.Get<ToolStripButton>(form, "openToolStripButton").PerformClick();
                Assert.Equal(new[] { "Pipe", "Mesh" }, Networks(form));
                Assert.Contains("Mesh [Pico900]", TabTitles(form));
            });
        }

        [Fact]
        public void SaveAllWritesTheNetworksAndTheWorkspace()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            Run(Ui.OpenMainForm(), form =>
            {
                form.OpenMRUFile(otp);
                RadioNetwork pipe = form._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks[0];
                EngineFileTests.AddRadio<MasterRadio>(pipe, "Gate", "1");
                // The workspace file is deleted so the checks below show that Save writes it
                // again.
                File.Delete(otp);

                Ui.Click(form, "_MenuFileSave");

                Assert.NotNull(RadioNetwork.LoadRadioNetwork(pipe.Url).GetRadioNetworkObject("Gate"));
                Assert.Equal(new[] { "Pipe" }, RadioNetworkPack.FromXml(otp, null).RadioNetworks.Cast<RadioNetwork>().Select(n => n.Name));
                // Saving also records the workspace as the last one loaded.
                Assert.Equal(otp, Ui.Setting("LastLoadedWorkspace"));
            });
        }

        [Fact]
        public void CloseAndExitAskToSaveAModifiedWorkspace()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            string pipeFile = Path.Combine(dir, "Pipe.otd");
            Run(Ui.OpenMainForm(), form =>
            {
                form.OpenMRUFile(otp);
                EngineFileTests.AddRadio<MasterRadio>(form._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks[0], "Gate", "1");
                // Modified is set by hand so that Close asks about saving.
                form._RadioNetworkPackExplorer.Modified = true;
                Ui.AnswerMessageBox("save the workspace", "Yes");
                // Answering Yes saves and closes: the explorer is empty and Gate is in the file.
                Ui.Click(form, "_MenuFileClose");
                Assert.True(form._RadioNetworkPackExplorer._IsEmpty);
                Assert.NotNull(RadioNetwork.LoadRadioNetwork(pipeFile).GetRadioNetworkObject("Gate"));

                form.OpenMRUFile(otp);
                EngineFileTests.AddRadio<MasterRadio>(form._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks[0], "Pump", "2");
                form._RadioNetworkPackExplorer.Modified = true;
                Ui.AnswerMessageBox("save the workspace", "No");
                // Answering No exits without saving, so Pump is not in the file; Run's finally
                // skips the form because it is disposed.
                Ui.Click(form, "_MenuFileExit");
                Assert.True(form.IsDisposed);
                Assert.Null(RadioNetwork.LoadRadioNetwork(pipeFile).GetRadioNetworkObject("Pump"));
            });
        }

        [Fact]
        public void WindowMenuShowsAndHidesEachPaneAndRestoresTheLayout()
        {
            Dictionary<string, string> panes = new Dictionary<string, string>
            {
                { "_MenuWindowExplorer", "Radio Network Explorer" }, { "_MenuWindowProperties", "Properties" },
                { "_MenuWindowTasks", "Tasks" }, { "_MenuWindowDiagnostics", "Diagnostics" },
                { "_MenuWindowNetworkTraffic", "Network Traffic" }, { "_MenuWindowPingTest", "Ping Test" },
                { "_MenuWindowPingChecker", "Ping Monitor" }, { "_MenuWindowMessage", "Message" },
            };
            Run(Ui.OpenMainForm(), form =>
            {
                DockingManager manager = Ui.Get<DockingManager>(form, "_manager");
                // True only when every pane has the given visibility and its menu item the
                // matching check mark.
                Func<bool, bool> all = shown => panes.All(p => manager.Contents[p.Value].Visible == shown && Ui.Get<MenuItem>(form, p.Key).Checked == shown);
                foreach (KeyValuePair<string, string> pane in panes)
                {
                    // Each Window item toggles its pane: the first click hides the pane and
                    // unchecks the item, the second click shows the pane again.
                    Ui.Click(form, pane.Key);
                    Assert.False(manager.Contents[pane.Value].Visible, pane.Value);
                    Assert.False(Ui.Get<MenuItem>(form, pane.Key).Checked, pane.Value);
                    Ui.Click(form, pane.Key);
                    Assert.True(manager.Contents[pane.Value].Visible, pane.Value);
                }

                Ui.Click(form, "_MenuWindowHideAll");
                Assert.True(all(false));
                Ui.Click(form, "_MenuWindowShowAll");
                Assert.True(all(true));
                Ui.Click(form, "_MenuWindowHideAll");
                // Default Layout brings every pane back after Hide All.
                Ui.Click(form, "_MenuWindowDefaultLayout");
                Assert.True(all(true));
            });
        }

        [Fact]
        public void MessageAndPingMonitorPanesCopyAllAndClear()
        {
            Run(Ui.OpenMainForm(), form =>
            {
                // Puts text in the message pane; the ping monitor pane must already hold text,
                // since NotEmpty checks both panes.
                form.UpdateMessageBox("Network 'Pipe' saved.");
                foreach (string[] pane in new[] { new[] { "_messageBox", "copyToolStripMenuItem", "clearToolStripMenuItem" },
                    new[] { "_pingCheckerResult", "pingCheckerCopyAllToolStripMenuItem", "pingCheckerClearToolStripMenuItem" } })
                {
                    RichTextBox box = Ui.Get<RichTextBox>(form, pane[0]);
                    // Clearing first keeps earlier clipboard content from passing the comparison.
                    Clipboard.Clear();
                    Ui.Get<ToolStripMenuItem>(form, pane[1]).PerformClick();
                    Assert.Equal(box.Text, Clipboard.GetText());
                    Assert.NotEmpty(box.Text);
                    Ui.Get<ToolStripMenuItem>(form, pane[2]).PerformClick();
                    Assert.Equal(string.Empty, box.Text);
                    // Copy All is used once more, on the emptied pane.
                    Ui.Get<ToolStripMenuItem>(form, pane[1]).PerformClick();
                }
            });
        }

        [Fact]
        public void PageSetupPrintPreviewAndPrintLayTheSelectedMapOnAPage()
        {
            string otp = Workspace("Pipe:SerialFH900.ott");
            Run(Ui.OpenMainForm(), form =>
            {
                // A fixed window size gives the map viewer a definite client size for the captured
                // image.
                form.Size = new System.Drawing.Size(1200, 850);
                RadioNetworkPackExplorer explorer = form._RadioNetworkPackExplorer;
                // Opens the workspace directly through the explorer and selects its network node,
                // which the print commands then use.
                explorer._DalleTroPack(otp);
                Ui.Get<TreeView>(explorer, "_RadioNetworkPackTree").SelectedNode = explorer._GetTreeNode(explorer._RadioNetworkPack.RadioNetworks[0]);
                Application.DoEvents();
                PrintDocument document = Ui.Get<PrintDocument>(form, "printDocument");
                int pages = 0;
                // Counts the pages rendered across preview and print.
                document.PrintPage += (s, e) => pages++;

                Ui.WhenDialogShown<PageSetupDialog>(d =>
                {
                    Ui.Get<RadioButton>(d, "radio_portrait").Checked = true;
                    Ui.Get<Button>(d, "button_ok").PerformClick();
                });
                Ui.Click(form, "_MenuFilePrintSettings");
                Assert.False(document.DefaultPageSettings.Landscape);

                Ui.WhenShown<PrintPreviewDialog>(f =>
                {
                    // Waits for the preview to render a page before closing it.
                    Ui.WaitFor(() => pages > 0, 10);
                    f.Close();
                });
                Ui.Click(form, "_MenuFilePrintPreview");
                Assert.Equal(1, pages);
                // The preview lays out the selected network's name and an image of its map at the
                // viewer's client size.
                Assert.Equal("Pipe", Ui.Get<string>(form, "memoryText"));
                Assert.Equal(form._GetRadioNetworkViewer(explorer._SelectedObject).ClientSize, Ui.Get<System.Drawing.Bitmap>(form, "memoryImage").Size);

                Ui.WhenDialogShown<PrintDialog>(d => Ui.Get<Button>(d, "accept_button").PerformClick());
                Ui.Click(form, "_MenuFilePrint");
                // Print renders one more page, for two in all.
                Assert.Equal(2, pages);
            });
        }

        [Fact]
        public void HelpAboutShowsTheProgramsNameAndVersion()
        {
            Run(Ui.OpenMainForm(), form =>
            {
                string shown = null;
                Ui.WhenShown<AboutBox>(f =>
                {
                    shown = f.Text + " " + Ui.Get<Label>(f, "lblVersion").Text;
                    Ui.ClickButton(f, "OK");
                });
                Ui.Click(form, "_MenuHelpAbout");

                // The dialog must show the program's name and the version of its assembly.
                Assert.Equal("About RadioNetworkEditor Version " + typeof(MainForm).Assembly.GetName().Version, shown);
            });
        }

        [Fact]
        public void OptionsAreKeptInTheSettingsAcrossARestart()
        {
            // A unique value, so a match after the restart cannot come from an earlier run.
            string community = "site-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string before = (string)Ui.Setting("ReadCommunity");
            try
            {
                Run(Ui.OpenMainForm(), form =>
                {
                    Ui.WhenShown<frmOptions>(f =>
                    {
                        Ui.Get<TextBox>(f, "txtReadCommunity").Text = community;
                        Ui.Get<TextBox>(f, "txtEmailAddress").Text = "ops@example.com";
                        Ui.ClickButton(f, "OK");
                    });
                    Ui.Click(form, "_MenuToolsOptions");
                    Assert.Equal("ops@example.com", form.Options.EmailAddress);
                });
                // The in-memory value is overwritten and Reload reads the stored settings back, so
                // the second window sees the community only if OK saved it.
                Ui.Setting("ReadCommunity", "public");
                Settings("Reload");

                Run(Ui.OpenMainForm(), form =>
                {
                    Assert.Equal(community, form.Options.ReadCommunity);
                });
            }
            finally
            {
                // Puts the original community back and saves it.
                Ui.Setting("ReadCommunity", before);
                Settings("Save");
            }
        }

        [Fact]
        public void ClosingTheMainWindowStopsItsListenerAndPolling()
        {
            Run(Ui.OpenMainForm(), form =>
            {
                // The window holds UDP port 20007 once it is up; the wait gives the socket time to
                // open.
                Assert.True(Ui.WaitFor(() => HoldsUdpPort(20007), 5));
                // Taken before Close, while the view still exists.
                System.Threading.Thread poll = Ui.Get<System.Threading.Thread>(form._RadioDiagnosticView, "m_threadPollDiag");

                form.Close();

                Assert.True(Ui.WaitFor(() => !HoldsUdpPort(20007), 10));
                // The poll thread must end within 10 s of the window closing.
                Assert.True(poll.Join(10000));
            });
        }

        /// <summary>
        /// libc readlink writes a symlink's target without a trailing NUL and returns the byte
        /// count, or -1 on failure.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>Whether this process holds a UDP socket on the port (mono binds with SO_REUSEADDR, so a second bind proves nothing):
        /// the sockets of /proc/net/udp on that port, matched by inode with the ones in /proc/self/fd.</summary>
        private static bool HoldsUdpPort(int port)
        {
            byte[] buffer = new byte[256];
            // Each /proc/self/fd entry links to what its descriptor is open on, and sockets read
            // "socket:[inode]"; a failed readlink gives -1, clamped to 0, which yields an empty
            // string.
            HashSet<string> mine = new HashSet<string>(Directory.GetFiles("/proc/self/fd")
                .Select(fd => System.Text.Encoding.ASCII.GetString(buffer, 0, Math.Max(0, readlink(fd, buffer, buffer.Length)))));
            // After the header row, field 1 of /proc/net/udp is the local address as hex IP:port
            // and field 9 is the inode; the port is matched as four upper-case hex digits, so
            // 20007 becomes 4E27.
            return File.ReadAllLines("/proc/net/udp").Skip(1).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Any(c => c[1].EndsWith(":" + port.ToString("X4")) && mine.Contains("socket:[" + c[9] + "]"));
        }
    }
}
