/*
 * Lets the user pick one of the radio template's factory settings and send it to one radio after a
 * yes/no confirmation. The constructor fills the list from the template, and selecting an item
 * enables the load button. The click handler opens a connection through one of two radio
 * interfaces, chosen by the template's UseUAV6 flag, and sends the template's factory command with
 * the chosen setting's value. It closes any connection it opened, and it sets DialogResult to OK
 * only when the radio reports success.
 */
using System;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Lists the template's factory settings and loads the chosen one into the radio
    /// (unit address ua, or MAC address mac for UseUAV6 templates). DialogResult is OK once loaded.
    /// </summary>
    public partial class frmFactorySetting : Form
    {
        private MainForm m_mainForm;
        private RadioNetwork m_radioNetwork;
        private ushort m_ua;
        private string m_mac;

        public frmFactorySetting(MainForm mainForm, RadioNetwork radioNetwork, ushort ua, string mac)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            m_radioNetwork = radioNetwork;
            m_ua = ua;
            m_mac = mac;
            foreach (FactorySetting setting in radioNetwork._RadioTemplate.FactorySettings)
                lstSettings.Items.Add(setting);
        }

        private void lstSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no item is selected, so Load is enabled only while a
            // setting is chosen.
            btnLoad.Enabled = lstSettings.SelectedIndex != -1;
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            FactorySetting setting = lstSettings.SelectedItem as FactorySetting;
            // Any answer other than Yes returns before a connection is opened.
            if (DialogResult.Yes != MessageBox.Show(this, string.Format("Load the factory setting '{0}' into the radio?", setting.Name),
                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                return;

            int command = m_radioNetwork._RadioTemplate.FactoryCommand;
            bool loaded = false;
            // The cursor is reset after the catch, so it returns to normal whether loading
            // succeeded, failed or threw.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // UseUAV6 templates address the radio by the MAC parsed from m_mac and must pass
                // LoginCheck first; other templates use the unit address m_ua with no login step.
                if (m_radioNetwork._RadioTemplate.UseUAV6)
                {
                    RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);
                    if (uav.OpenConnection())
                    {
                        try
                        {
                            if (m_mainForm.LoginCheck(uav))
                                loaded = uav.LoadFactorySetting(Utils.ParseMac(m_mac), command, setting.Value);
                        }
                        finally
                        {
                            // The finally block closes the connection even when LoginCheck or
                            // LoadFactorySetting throws; the exception then reaches the outer
                            // catch.
                            uav.CloseConnection();
                        }
                    }
                }
                else
                {
                    RadioInterface ri = new RadioInterface(m_radioNetwork);
                    if (ri.OpenConnection())
                    {
                        try
                        {
                            loaded = ri.LoadFactorySetting(m_ua, command, setting.Value);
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
                // After an exception, loaded is still false, so the general failure message is
                // shown as well.
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Cursor = Cursors.Default;

            // loaded also stays false when OpenConnection or LoginCheck returns false; in that
            // case only the general failure message appears.
            if (loaded)
                DialogResult = DialogResult.OK;
            else
                MessageBox.Show(this, "Loading the factory setting failed.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
