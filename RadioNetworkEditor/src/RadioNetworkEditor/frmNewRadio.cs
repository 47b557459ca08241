/*
 * Dialog that collects a name, template type, IP address and MAC address for a new radio. On load
 * it fills the type list from the main form's SubTemplates, skipping Id 0. A parallel list keeps
 * the file names so that a combo index maps straight to a template file. OK is enabled only when
 * the name is non-empty, a type is selected and Utils.IsValidIP accepts the IP. The caller reads
 * the properties after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public partial class frmNewRadio : Form
    {
        private MainForm m_mainForm;
        /// <summary>
        /// Kept in step with cboRadioType.Items; both are added to together in frmNewRadio_Load.
        /// </summary>
        private IList<string> m_files = new List<string>();

        public frmNewRadio(MainForm mainForm, string tempRadioName)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            this.txtRadioName.Text = tempRadioName;
        }

        private void frmNewRadio_Load(object sender, EventArgs e)
        {
            foreach (SubTemplateInfo item in m_mainForm.SubTemplates)
            {
                if (item.Id != 0)
                {
                    this.cboRadioType.Items.Add(item.Name);
                    m_files.Add(item.FileName);
                }
            }
        }

        public string RadioName
        {
            get { return txtRadioName.Text; }
        }

        /// <summary>
        /// Indexing with SelectedIndex -1 throws, so read this only after a type is chosen. The OK
        /// button enforces that choice.
        /// </summary>
        public string TemplateFileName
        {
            get { return m_files[cboRadioType.SelectedIndex]; }
        }

        public string IpAddress
        {
            get { return txtIpAddress.Text; }
        }

        public string MacAddress
        {
            get
            {
                // Twelve characters are treated as bare hex pairs: "001a2b3c4d5e" becomes
                // "00:1A:2B:3C:4D:5E". Any other text is only uppercased, with dashes turned to
                // colons, so "aa-bb-cc-dd-ee-ff" becomes "AA:BB:CC:DD:EE:FF". The text is not
                // otherwise validated.
                if (txtMacAddress.Text.Length == 12)
                    return string.Format("{0}:{1}:{2}:{3}:{4}:{5}", new string[] { txtMacAddress.Text.Substring(0, 2), txtMacAddress.Text.Substring(2, 2),
                            txtMacAddress.Text.Substring(4, 2), txtMacAddress.Text.Substring(6, 2),
                            txtMacAddress.Text.Substring(8, 2), txtMacAddress.Text.Substring(10, 2) }).ToUpper();

                return txtMacAddress.Text.ToUpper().Replace('-', ':');
            }
        }

        private void cboRadioType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void txtRadioName_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void ValidateData()
        {
            // The MAC field also calls this method, but its content plays no part in the check.
            if (txtRadioName.Text.Length > 0 && cboRadioType.SelectedIndex != -1 && Utils.IsValidIP(txtIpAddress.Text))
                btnOk.Enabled = true;
            else
                btnOk.Enabled = false;
        }

        private void txtIpAddress_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void txtMacAddress_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }
    }
}
