/*
 * Collects a workspace name and an existing folder, which the caller reads through GetName and
 * GetDirectory after closing. OK is enabled only when the trimmed name is non-empty, has no
 * invalid file-name characters and the folder exists.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// File > New > Workspace: the name and folder of the new workspace; Tag is null on Cancel.
    /// </summary>
    public partial class frmCreateWorkspace : Form
    {
        public frmCreateWorkspace()
        {
            InitializeComponent();
        }

        public void SetDirectory(string directory)
        {
            txtDirectory.Text = directory;
        }

        public string GetName()
        {
            return txtName.Text.Trim();
        }

        public string GetDirectory()
        {
            return txtDirectory.Text.Trim();
        }

        private void ValidateData()
        {
            string name = GetName();
            // Runs on every edit of either box, so OK is never enabled for a folder that does not
            // exist.
            btnOk.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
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

        private void btnOk_Click(object sender, EventArgs e)
        {
            // btnOk carries DialogResult.OK, so the form closes after this handler with the name
            // in Tag.
            this.Tag = GetName();
        }

        private void frmCreateWorkspace_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing Tag on any other result means a non-null Tag marks a confirmed name.
            if (DialogResult != DialogResult.OK)
                this.Tag = null;
        }
    }
}
