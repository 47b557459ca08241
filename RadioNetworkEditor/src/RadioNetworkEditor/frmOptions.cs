/*
 * Shows the fields of an Options object in a tabbed dialog and writes the edited values back into
 * that same object. The constructor copies each value into its control, and GetOptions reads the
 * controls back. Times are stored in milliseconds but shown as whole seconds, so loading divides
 * by 1000 and saving multiplies by 1000. Three checkbox handlers enable or disable the controls
 * that depend on them. GetOptions changes the caller's object whenever it is called, even if the
 * dialog was cancelled.
 */
using System;
using System.Windows.Forms;

using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public partial class frmOptions : Form
    {
        /// <summary>
        /// Holds the instance passed to the constructor; GetOptions updates and returns this
        /// object, not a new one.
        /// </summary>
        private Options m_options;

        public frmOptions(Options options)
        {
            InitializeComponent();

            m_options = options;

            // Any format other than DMS selects the decimal-degree button.
            if (m_options.CoordinateFormat == COORDINATE_FORMAT.DMS)
                rbDMS.Checked = true;
            else
                rbD.Checked = true;

            if (m_options.DistanceFormat == DISTANCE_FORMAT.MILES)
                rbMiles.Checked = true;
            else
                rbKms.Checked = true;

            chkShowOtherNetworks.Checked = m_options.ShowOtherNetworks;

            chkShowRanges.Checked = m_options.ShowRanges;
            nudRanges.Enabled = m_options.ShowRanges;
            // Setting NumericUpDown.Value outside Minimum..Maximum throws, so a stored Ranges of 0
            // would fail here.
            nudRanges.Value = m_options.Ranges;

            // Must be -1 to 4, matching the five designer items; any other index throws.
            cboScanInterval.SelectedIndex = m_options.ScanIntervalIndex;
            nudBroadcastRepeatTimes.Value = m_options.BroadcastRepeatTimes;
            // Shows milliseconds as seconds, so 3000 becomes 3. The result must stay within the
            // control's 1–20 range or setting Value throws.
            nudPingTestTimeout.Value = m_options.PingTestTimeout / 1000;

            txtReadCommunity.Text = m_options.ReadCommunity;
            txtWriteCommunity.Text = m_options.WriteCommunity;
            // nudTimeout's minimum is 10, so a stored Timeout below 10000 fails here.
            nudTimeout.Value = m_options.Timeout / 1000;

            chkDiagnosticPingCheck.Checked = m_options.UsePingDiagnostic;
            nudPingTimeout.Value = m_options.PingTimeout / 1000;

            // Changing Checked raises CheckedChanged, which enables gbPingChecker to match.
            chkPingChecker.Checked = m_options.UsePingChecker;
            nudPingCheckerInterval.Value = m_options.PingCheckerInterval / 1000;
            nudPingCheckerTimeout.Value = m_options.PingCheckerTimeout / 1000;
            nudPingCheckerRetry.Value = m_options.PingCheckerRetry;

            txtEmailAddress.Text = m_options.EmailAddress;
            txtPort.Text = m_options.PortNumber;
            txtPassword.Text = m_options.Password;
        }

        public Options GetOptions()
        {
            if (rbDMS.Checked)
                m_options.CoordinateFormat = COORDINATE_FORMAT.DMS;
            else
                m_options.CoordinateFormat = COORDINATE_FORMAT.D;

            if (rbMiles.Checked)
                m_options.DistanceFormat = DISTANCE_FORMAT.MILES;
            else
                m_options.DistanceFormat = DISTANCE_FORMAT.KMS;

            m_options.ShowOtherNetworks = chkShowOtherNetworks.Checked;

            m_options.ShowRanges = chkShowRanges.Checked;
            m_options.Ranges = (int)nudRanges.Value;

            m_options.ScanIntervalIndex = cboScanInterval.SelectedIndex;
            m_options.BroadcastRepeatTimes = (int)nudBroadcastRepeatTimes.Value;
            // Converts seconds back to milliseconds, so 3 is saved as 3000.
            m_options.PingTestTimeout = (int)(nudPingTestTimeout.Value * 1000);

            m_options.ReadCommunity = txtReadCommunity.Text;
            m_options.WriteCommunity = txtWriteCommunity.Text;
            m_options.Timeout = (int)(nudTimeout.Value * 1000);

            m_options.UsePingDiagnostic = chkDiagnosticPingCheck.Checked;
            m_options.PingTimeout = (int)(nudPingTimeout.Value * 1000);

            m_options.UsePingChecker = chkPingChecker.Checked;
            m_options.PingCheckerInterval = (int)(nudPingCheckerInterval.Value * 1000);
            m_options.PingCheckerTimeout = (int)(nudPingCheckerTimeout.Value * 1000);
            m_options.PingCheckerRetry = (int)(nudPingCheckerRetry.Value);

            m_options.EmailAddress = txtEmailAddress.Text;
            m_options.PortNumber = txtPort.Text;
            m_options.Password = txtPassword.Text;

            // Advance is true only when the typed text compares equal to this fixed string.
            m_options.Advance = (0 == txtAdvance.Text.CompareTo("ADVANCED_OPTION_PASSWORD"));

            return m_options;

        }

        private void chkShowRanges_CheckedChanged(object sender, EventArgs e)
        {
            nudRanges.Enabled = chkShowRanges.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form, and ShowDialog then returns OK.
            DialogResult = DialogResult.OK;
        }

        private void chkDiagnosticPingCheck_CheckedChanged(object sender, EventArgs e)
        {
            gbDiagnosticPingCheck.Enabled = chkDiagnosticPingCheck.Checked;
        }

        private void chkPingChecker_CheckedChanged(object sender, EventArgs e)
        {
            gbPingChecker.Enabled = chkPingChecker.Checked;
        }
    }
}
