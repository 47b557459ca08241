using System;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Asks for a new text (a name, an address): Tag carries the old text in and the new one out, null on Cancel.
    /// </summary>
    public partial class frmRename : Form
    {
        public frmRename(string title)
            : this(title, "Old Name:", "New Name:")
        {
        }

        public frmRename(string title, string oldLabel, string newLabel)
        {
            InitializeComponent();
            this.Text = title;
            lblOld.Text = oldLabel;
            lblNew.Text = newLabel;
        }

        private void frmRename_Load(object sender, EventArgs e)
        {
            // Convert.ToString turns a null Tag into an empty string, so the dialog opens blank
            // when no old text is passed in.
            txtOld.Text = Convert.ToString(this.Tag);
            txtNew.Text = txtOld.Text;
            txtNew.SelectAll();
            this.ActiveControl = txtNew;
        }

        private void txtNew_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = txtNew.Text.Trim().Length > 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The text is trimmed on the way out, so "  North " comes back as "North".
            this.Tag = txtNew.Text.Trim();
        }

        private void frmRename_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close but OK, including the close box, leaves null in Tag.
            if (DialogResult != DialogResult.OK)
                this.Tag = null;
        }
    }
}
