/*
 * Second step of creating a radio network: it collects a network name and an existing folder, and
 * on Finish builds a RadioNetwork at folder\name.otd on the template given to SetTemplate. After
 * the dialog closes, the caller reads IsGoingBack and IsGoingFinish, which FormClosing sets from
 * the DialogResult that Back or Finish leaves.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// File > New > RadioNetwork, second step: the name and folder of the new network.
    /// On Finish, Tag is the new RadioNetwork built on the template chosen in the first step.
    /// </summary>
    public partial class frmCreateRadioNetwork : Form
    {
        /// <summary>
        /// Set by SetTemplate, which must run before Finish because btnFinish_Click reads its Url.
        /// </summary>
        private RadioTemplate m_template;
        /// <summary>
        /// Both flags are written only in FormClosing, so they stay false until the dialog closes.
        /// </summary>
        private bool m_goingBack = false;
        private bool m_goingFinish = false;

        public frmCreateRadioNetwork()
        {
            InitializeComponent();
        }

        public void SetTemplate(RadioTemplate template)
        {
            m_template = template;
            txtTemplate.Text = template.RadioTemplateName;
        }

        public void SetDirectory(string directory)
        {
            // When this changes the text, txtDirectory_TextChanged fires and revalidates the
            // Finish button.
            txtDirectory.Text = directory;
        }

        public void DisableDirectory()
        {
            txtDirectory.Enabled = false;
            btnBrowse.Enabled = false;
        }

        public bool IsGoingBack()
        {
            return m_goingBack;
        }

        public bool IsGoingFinish()
        {
            return m_goingFinish;
        }

        public string GetDirectory()
        {
            return txtDirectory.Text.Trim();
        }

        private void ValidateData()
        {
            string name = txtName.Text.Trim();
            // Finish is enabled only for a non-empty name with no invalid file-name characters and
            // a folder that exists; an empty directory box fails Directory.Exists.
            btnFinish.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && Directory.Exists(GetDirectory());
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void txtDirectory_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = GetDirectory();
            if (DialogResult.OK == dlg.ShowDialog(this))
                txtDirectory.Text = dlg.SelectedPath;
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Example: folder "C:\nets" and name " north " give "C:\nets\north.otd".
            string url = Path.Combine(GetDirectory(), txtName.Text.Trim() + ".otd");
            if (File.Exists(url))
            {
                MessageBox.Show(this, string.Format("The file {0} already exists, \nplease re-enter the network name!", url),
                    "Duplicated file name", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Returning without setting DialogResult keeps the dialog open so the name can be
                // changed.
                return;
            }

            RadioNetwork rn = new RadioNetwork(url);
            rn.RadioTemplateFile = m_template.Url;
            rn._RadioTemplate = m_template;
            Utils.PopulateCustomizedAttribute(rn);
            this.Tag = rn;
            DialogResult = DialogResult.OK;
        }

        private void frmCreateRadioNetwork_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Back closes with Retry and Finish with OK; Cancel or the close box leaves both flags
            // false.
            m_goingBack = (DialogResult == DialogResult.Retry);
            m_goingFinish = (DialogResult == DialogResult.OK);
        }
    }
}
