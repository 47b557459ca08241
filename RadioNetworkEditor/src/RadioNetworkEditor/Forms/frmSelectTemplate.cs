/*
 * Lists the radio templates found beside the engine assembly and hands back the chosen one's file
 * name through Tag. Load fills the list box and m_files together, so a row index also indexes the
 * file name. Picking a row enables Next, a double-click presses it, and its click copies the file
 * name into Tag. FormClosing clears Tag again unless the dialog ends with OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// File > New > RadioNetwork, first step: lists the radio templates (*.ott) beside the program.
    /// Tag is the chosen template's file name, "" on Cancel.
    /// </summary>
    public partial class frmSelectTemplate : Form
    {
        /// <summary>
        /// Parallel to lstTemplates.Items: entry i is the file name of the template shown in row i,
        /// and only files that loaded are added to both.
        /// </summary>
        private IList<string> m_files = new List<string>();

        public frmSelectTemplate()
        {
            InitializeComponent();
            this.Tag = string.Empty;
        }

        private void frmSelectTemplate_Load(object sender, EventArgs e)
        {
            // RadioTemplate.LoadRadioTemplate looks for the file in the engine's folder
            string folder = Path.GetDirectoryName(typeof(RadioTemplate).Assembly.Location);
            foreach (string file in Directory.GetFiles(folder, "*.ott"))
            {
                // A three-letter pattern in Directory.GetFiles also matches longer extensions such
                // as ".ottx", so the exact extension is checked here.
                if (!Path.GetExtension(file).Equals(".ott", StringComparison.OrdinalIgnoreCase))
                    continue;
                try
                {
                    RadioTemplate template = RadioTemplate.LoadRadioTemplate(Path.GetFileName(file));
                    if (template != null)
                    {
                        lstTemplates.Items.Add(template.RadioTemplateName);
                        m_files.Add(Path.GetFileName(file));
                    }
                }
                catch (Exception)
                {
                    // not a valid radio template: not listed
                }
            }
            // Selecting the first row raises SelectedIndexChanged, which enables Next.
            if (lstTemplates.Items.Count > 0)
                lstTemplates.SelectedIndex = 0;
        }

        private void lstTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnNext.Enabled = lstTemplates.SelectedIndex != -1;
        }

        private void lstTemplates_DoubleClick(object sender, EventArgs e)
        {
            if (btnNext.Enabled)
                btnNext.PerformClick();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next is enabled only while a row is selected, so the index here is never -1.
            this.Tag = m_files[lstTemplates.SelectedIndex];
        }

        private void frmSelectTemplate_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                this.Tag = string.Empty;
        }
    }
}
