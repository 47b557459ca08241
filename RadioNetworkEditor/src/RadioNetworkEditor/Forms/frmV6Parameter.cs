/*
 * Lets the user pick one attribute of a radio's network template and read it from, or write it to,
 * that radio. Each click opens its own connection. The constructor fills the parameter list, and
 * choosing an entry rebuilds the value choices and the button states. Read and Write both go
 * through WithRadio, which opens the connection, logs in, runs the operation and closes it again.
 * On its first activation the form claims the main form's ComInUse flag and waits for any
 * background task to finish; on closing it clears the flag only if it was the one that set it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// "Read / Write Parameter": reads or writes one parameter, a template attribute, of a Pico radio.
    /// </summary>
    public partial class frmV6Parameter : Form
    {
        private MainForm m_mainForm;
        private BasePicoRadio m_radio;
        /// <summary>
        /// Set on the first activation, so the port is claimed once and not every time the form
        /// regains focus.
        /// </summary>
        private bool m_comReady = false;
        /// <summary>
        /// True only when this form set ComInUse itself; a flag that was already set by someone
        /// else is left for them to clear.
        /// </summary>
        private bool m_comHeld = false;

        public frmV6Parameter(MainForm mainForm, BasePicoRadio radio)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            m_radio = radio;
            this.Text = string.Format("Read / Write Parameter - {0}", radio.ID);

            cboParameter.DisplayMember = "DisplayCaption";
            foreach (RadioAttribute attribute in radio.RadioNetwork._RadioTemplate.RadioAttributes)
                cboParameter.Items.Add(attribute);
            // Setting SelectedIndex raises SelectedIndexChanged, which InitializeComponent has
            // already wired, so the value list and buttons are ready before the form is shown.
            // With no attributes, both buttons stay disabled as designed.
            if (cboParameter.Items.Count > 0)
                cboParameter.SelectedIndex = 0;
        }

        private RadioAttribute SelectedAttribute
        {
            get { return cboParameter.SelectedItem as RadioAttribute; }
        }

        private void cboParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            RadioAttribute attribute = SelectedAttribute;
            cboValue.Items.Clear();
            cboValue.Text = string.Empty;
            // The value box is not a drop-down list, so these options are only suggestions and any
            // typed text can be written.
            foreach (RadioAttributeOption option in attribute.OptionList)
                cboValue.Items.Add(option.Display);
            btnRead.Enabled = true;
            btnWrite.Enabled = !attribute.ReadOnly;
            lblStatus.Text = string.Empty;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // The name, and for Write the value, is taken here, before WithRadio disables the
            // controls.
            string name = SelectedAttribute.AttributeName;
            WithRadio(delegate (RadioInterfaceV6 uav)
            {
                // The value is read into uav.Attributes and then shown in the box; UpdateStatus
                // reports progress while the read runs.
                if (!uav.ReadAttribute(m_radio.UnitAddress, name, UpdateStatus))
                    return "Read failed.";
                cboValue.Text = Convert.ToString(uav.Attributes[name]);
                return "Read succeeded.";
            });
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            string name = SelectedAttribute.AttributeName;
            string value = cboValue.Text;
            WithRadio(delegate (RadioInterfaceV6 uav)
            {
                return uav.WriteAttribute(m_radio.UnitAddress, name, value, UpdateStatus) ? "Write succeeded." : "Write failed.";
            });
        }

        /// <summary>
        /// Opens the connection, logs in and runs the operation; its answer goes to the status line.
        /// </summary>
        private void WithRadio(Func<RadioInterfaceV6, string> operation)
        {
            this.Cursor = Cursors.WaitCursor;
            // The buttons are disabled during the call so that a second click can't start another
            // connection. Afterwards their state is rebuilt from the selected attribute, the same
            // way as in cboParameter_SelectedIndexChanged.
            btnRead.Enabled = btnWrite.Enabled = false;
            lblStatus.Text = string.Empty;
            try
            {
                RadioInterfaceV6 uav = new RadioInterfaceV6(m_radio.RadioNetwork);
                if (uav.OpenConnection())
                {
                    try
                    {
                        if (m_mainForm.LoginCheck(uav))
                            lblStatus.Text = operation(uav);
                    }
                    finally
                    {
                        // The connection is closed even when the login check or the operation
                        // throws; the exception then reaches the catch below, and its message goes
                        // to the status line.
                        uav.CloseConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
            btnRead.Enabled = true;
            btnWrite.Enabled = !SelectedAttribute.ReadOnly;
            this.Cursor = Cursors.Default;
        }

        private void UpdateStatus(string value)
        {
            lblStatus.Text = value;
            // Repaints the label while the caller is still busy on the UI thread.
            Application.DoEvents();
        }

        private void frmV6Parameter_Activated(object sender, EventArgs e)
        {
            if (!m_comReady)
            {
                m_comReady = true;
                m_comHeld = !m_mainForm.ComInUse;
                if (m_comHeld)
                {
                    this.Enabled = false;
                    m_mainForm.ComInUse = true;
                    // Polls every 10 ms while pumping messages, so the disabled form keeps
                    // repainting until the background task stops.
                    while (m_mainForm.BackgroundTaskRunning())
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    this.Enabled = true;
                }
            }
        }

        private void frmV6Parameter_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_comHeld)
                m_mainForm.ComInUse = false;
        }
    }
}
