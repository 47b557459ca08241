using System;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// A Pico radio added on the map: its name, and its MAC address in a Mesh network or its unit address otherwise.
    /// </summary>
    public partial class frmNewRadio2 : Form
    {
        private bool m_mesh;

        public frmNewRadio2(MainForm mainForm, string tempRadioName, bool mesh)
        {
            InitializeComponent();
            m_mesh = mesh;
            txtRadioName.Text = tempRadioName;
            lblMacAddress.Visible = txtMacAddress.Visible = mesh;
            lblUnitAddress.Visible = nudUnitAddress.Visible = !mesh;
            // Runs once here so that OK matches the suggested name before any edit.
            ValidateData();
        }

        public string RadioName
        {
            get { return txtRadioName.Text.Trim(); }
        }

        /// <summary>The MAC address as XX:XX:XX:XX:XX:XX, "-" when the network is not a Mesh network.</summary>
        public string MacAddress
        {
            get
            {
                if (!m_mesh)
                    return "-";
                return Utils.FormatMac(MacDigits()).ToUpper();
            }
        }

        public ushort UnitAddress
        {
            // The box is limited to 1 to 65534, so the cast never overflows.
            get { return (ushort)nudUnitAddress.Value; }
        }

        private string MacDigits()
        {
            // Both ':' and '-' separators are accepted and removed.
            return txtMacAddress.Text.Trim().Replace(":", "").Replace("-", "");
        }

        private void ValidateData()
        {
            bool valid = RadioName.Length > 0;
            if (m_mesh)
                valid = valid && MacDigits().Length == 12 && Utils.IsValidMAC(MacDigits());
            btnOk.Enabled = valid;
        }

        private void txtRadioName_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void txtMacAddress_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }
    }
}
