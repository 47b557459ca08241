/*
 * Lets the user choose a serial port, a non-SNMP radio template and a firmware file, then upgrades
 * the attached radio through the diagnostic port and logs progress in the text box. The
 * constructor fills both lists, and ValidateData enables Upgrade only when all three are set and
 * no upgrade is running. btnUpgrade_Click builds a RadioNetwork around the chosen template and
 * picks RadioInterfaceV6 (with a login step) or RadioInterface by the template's UseUAV6 flag.
 * m_upgrading, read by ValidateData and FormClosing, keeps the form open and the button disabled
 * until the upgrade returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Tools > Hard Upgrade Firmware: upgrades the firmware of the radio attached to a serial port,
    /// whatever its unit address: UA 0 of the diagnostic protocol, or the local unit of a Pico radio.
    /// Valid is false when the computer has no serial port.
    /// </summary>
    public partial class frmHardUpgrade : Form
    {
        /// <summary>
        /// False when no serial port was found; the constructor then returns early, so no templates
        /// are loaded either.
        /// </summary>
        private bool m_valid;
        /// <summary>
        /// True while btnUpgrade_Click runs; it keeps Upgrade disabled and cancels any close
        /// request.
        /// </summary>
        private bool m_upgrading = false;
        /// <summary>
        /// Kept in the same order as the cboRadioType items, so the combo box's selected index
        /// picks the template in btnUpgrade_Click.
        /// </summary>
        private IList<RadioTemplate> m_templates = new List<RadioTemplate>();

        public frmHardUpgrade()
        {
            InitializeComponent();

            string[] ports = SerialPort.GetPortNames();
            // Ordinal, case-insensitive sort compares character by character, so COM10 comes
            // before COM2.
            Array.Sort(ports, StringComparer.OrdinalIgnoreCase);
            cboPort.Items.AddRange(ports);
            m_valid = cboPort.Items.Count > 0;
            if (!m_valid)
            {
                MessageBox.Show("No serial port found on this computer.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Template loading is skipped here, and Valid reports false.
                return;
            }
            cboPort.SelectedIndex = 0;

            // the kind of radio decides the protocol: the radio templates beside the program, but the SNMP ones
            string folder = Path.GetDirectoryName(typeof(RadioTemplate).Assembly.Location);
            foreach (string file in Directory.GetFiles(folder, "*.ott"))
            {
                // Directory.GetFiles with a three-letter extension pattern also matches longer
                // extensions such as .ottx, so the exact extension is checked again.
                if (!Path.GetExtension(file).Equals(".ott", StringComparison.OrdinalIgnoreCase))
                    continue;
                try
                {
                    RadioTemplate template = RadioTemplate.LoadRadioTemplate(Path.GetFileName(file));
                    if (template != null && !template.UseSnmp)
                    {
                        // Adding to both lists together keeps combo box item i matching
                        // m_templates[i].
                        m_templates.Add(template);
                        cboRadioType.Items.Add(template.RadioTemplateName);
                    }
                }
                catch (Exception)
                {
                    // not a valid radio template: not listed
                }
            }
            if (cboRadioType.Items.Count > 0)
                cboRadioType.SelectedIndex = 0;
        }

        public bool Valid
        {
            get { return m_valid; }
        }

        private void ValidateData()
        {
            // All four conditions must hold; File.Exists is false for an empty path, so Upgrade
            // stays off until a file is chosen.
            btnUpgrade.Enabled = !m_upgrading && cboPort.SelectedIndex != -1 && cboRadioType.SelectedIndex != -1
                && File.Exists(txtFile.Text);
        }

        /// <summary>
        /// Shared by both combo boxes.
        /// </summary>
        private void cbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateData();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.CheckFileExists = true;
            ofd.Filter = "Firmware Files|*.bin;*.pkg;*.img";
            // On Cancel the previous path is kept and only validated again.
            if (DialogResult.OK == ofd.ShowDialog(this))
                txtFile.Text = ofd.FileName;
            ValidateData();
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            RadioTemplate template = m_templates[cboRadioType.SelectedIndex];
            // The network only carries the port, the diagnostic-port method and the template to
            // the radio interface; its file path lies in the temp folder.
            RadioNetwork rn = new RadioNetwork(Path.Combine(Path.GetTempPath(), "HardUpgrade.otd"));
            rn.RadioTemplateFile = template.Url;
            rn._RadioTemplate = template;
            rn.SerialMethod = CommunicationMethod.DIAGNOSTIC_PORT;
            rn.SerialPort = cboPort.Text;

            // The flag is set before ValidateData so the Upgrade button is disabled too; with
            // Close disabled and FormClosing reading the flag, the form cannot be closed
            // mid-upgrade.
            m_upgrading = true;
            cboPort.Enabled = cboRadioType.Enabled = btnBrowse.Enabled = btnClose.Enabled = false;
            ValidateData();
            this.Cursor = Cursors.WaitCursor;
            txtLog.Clear();
            UpdateStatus(string.Format("Upgrading the radio on {0} with {1}", rn.SerialPort, txtFile.Text));

            // Stays false when the connection or login fails or an exception is caught, which logs
            // FAILED.
            bool upgraded = false;
            try
            {
                // A V6 radio needs the login step and is upgraded at its current unit; otherwise
                // unit address 0 of the diagnostic protocol is used.
                if (template.UseUAV6)
                {
                    RadioInterfaceV6 uav = new RadioInterfaceV6(rn);
                    if (uav.OpenConnection())
                    {
                        try
                        {
                            if (Login(uav))
                                upgraded = uav.UpgradeRadio(RadioInterfaceV6.DIAG_PROTOCOL_CURRENT_UNIT, txtFile.Text, UpdateStatus, 1);
                        }
                        finally
                        {
                            // The port is closed even when the upgrade throws; the exception then
                            // reaches the outer catch.
                            uav.CloseConnection();
                        }
                    }
                }
                else
                {
                    RadioInterface ri = new RadioInterface(rn);
                    if (ri.OpenConnection())
                    {
                        try
                        {
                            upgraded = ri.UpgradeRadioInDiagProtocol(0, txtFile.Text, UpdateStatus);
                        }
                        finally
                        {
                            ri.CloseConnection();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is logged, and the FAILED line follows.
                UpdateStatus(ex.Message);
            }
            UpdateStatus(upgraded ? "Firmware upgrade succeeded." : "Firmware upgrade FAILED.");

            this.Cursor = Cursors.Default;
            // Reached after both success and a caught failure, so the controls become usable
            // again.
            m_upgrading = false;
            cboPort.Enabled = cboRadioType.Enabled = btnBrowse.Enabled = btnClose.Enabled = true;
            ValidateData();
        }

        /// <summary>
        /// Submits the login password when the radio asks for one (as MainForm.LoginCheck does).
        /// </summary>
        private bool Login(RadioInterfaceV6 uav)
        {
            // The radio is queried first; a password is asked for only when AccessDenied is then
            // set.
            uav.QueryCurrentUA(UpdateStatus);
            if (!uav.AccessDenied)
                return true;
            frmLogin frm = new frmLogin("Access denied, please enter the login password.");
            // Cancelling the dialog returns false, so no upgrade is attempted.
            if (DialogResult.OK != frm.ShowDialog(this))
                return false;
            string msg = null;
            if (uav.SubmitLoginPassword(frm.Password, ref msg))
                return true;
            // Logs the message that SubmitLoginPassword returned through ref when the password is
            // refused.
            UpdateStatus(msg);
            return false;
        }

        private void UpdateStatus(string value)
        {
            // Trailing CR/LF are trimmed so each message takes one log line: "Done\r\n" becomes
            // "Done" plus one newline.
            txtLog.AppendText(value.TrimEnd('\r', '\n') + Environment.NewLine);
            // Lets the log repaint during the upgrade on the UI thread; it also lets clicks
            // through, which is why the controls are disabled first.
            Application.DoEvents();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmHardUpgrade_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels any close, including from the title bar, while an upgrade runs.
            e.Cancel = m_upgrading;
        }
    }
}
