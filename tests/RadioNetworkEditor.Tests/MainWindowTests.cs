/*
 * Opens the main window and checks that its docking manager holds a content pane for each expected
 * title. The form is closed explicitly inside the using block, so it is both closed and disposed.
 */
using System.Linq;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using DalleTro.RadioNetworkEditor;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowOpensWithItsPanes()
        {
            using (MainForm form = Ui.OpenMainForm())
            {
                DockingManager manager = Ui.Get<DockingManager>(form, "_manager");
                string[] titles = Enumerable.Range(0, manager.Contents.Count).Select(i => manager.Contents[i].Title).ToArray();
                // The titles found form the superset, so the check passes only when every listed
                // pane is present, while extra panes are allowed.
                Assert.Subset(new System.Collections.Generic.HashSet<string>(titles), new System.Collections.Generic.HashSet<string>(
                    new[] { "Radio Network Explorer", "Properties", "Tasks", "Diagnostics", "Network Traffic", "Ping Test", "Ping Monitor", "Message" }));
                form.Close();
            }
        }
    }
}
