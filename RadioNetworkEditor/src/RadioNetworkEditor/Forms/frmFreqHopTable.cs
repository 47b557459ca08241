/*
 * Shows the network's frequency hopping table in a two-column grid and keeps it in step with the
 * table array on RadioNetwork. Each committed cell edit is written straight into the array, while
 * a read from the local radio fills the array and then rebuilds the grid. Reads and writes go
 * through WithLocalRadio, which opens a RadioInterfaceV6 connection, checks the login and shows
 * the operation's returned text in the status label. On first activation the form claims the main
 * form's ComInUse flag if it is free and waits for background tasks to finish. On closing it
 * releases the flag only if it claimed it.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// "Frequency Hopping Tables...": the network's frequency hopping table, edited in place and read from /
    /// written to the local Pico radio with RadioInterfaceV6.
    /// </summary>
    public partial class frmFreqHopTable : Form
    {
        private MainForm m_mainForm;
        private RadioNetwork m_radioNetwork;
        /// <summary>
        /// m_comReady records that first-activation handling has already run; m_comHeld records
        /// that this form set ComInUse and must clear it again.
        /// </summary>
        private bool m_comReady = false;
        private bool m_comHeld = false;

        public frmFreqHopTable(MainForm mainForm, RadioNetwork radioNetwork)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            m_radioNetwork = radioNetwork;
            this.Text = string.Format("Frequency Hopping Tables - {0}", radioNetwork.Name);
            LoadGrid();
        }

        /// <summary>
        /// A stored 0 is shown as an empty cell and an empty cell is stored as 0. For example,
        /// {1200, 0} gives the rows "0 | 1200" and "1 | ". Row i always holds array entry i.
        /// </summary>
        private void LoadGrid()
        {
            dgvHops.Rows.Clear();
            uint[] table = m_radioNetwork.FrequencyHoppingTable;
            for (int i = 0; i < table.Length; i++)
                dgvHops.Rows.Add(i, table[i] == 0 ? string.Empty : table[i].ToString());
        }

        private void dgvHops_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the Frequency column is checked, because the Entry column is read-only.
            if (e.ColumnIndex != colFrequency.Index)
                return;
            string text = Convert.ToString(e.FormattedValue).Trim();
            uint frequency;
            // Empty text is accepted. Anything else must parse as a uint, so "-5" or "12.5" keep
            // the cell in edit mode and set the row's error text.
            if (text.Length > 0 && !uint.TryParse(text, out frequency))
            {
                dgvHops.Rows[e.RowIndex].ErrorText = "A frequency (a whole number) is expected; empty: entry not used.";
                e.Cancel = true;
            }
        }

        private void dgvHops_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Clearing the error text here removes a message left by an earlier cancelled
            // validation once the edit finally ends.
            dgvHops.Rows[e.RowIndex].ErrorText = string.Empty;
            if (e.ColumnIndex != colFrequency.Index)
                return;
            // Validation has already passed, so uint.Parse only sees a valid number. The row index
            // is the array index because LoadGrid adds the rows in array order.
            string text = Convert.ToString(dgvHops[e.ColumnIndex, e.RowIndex].Value).Trim();
            m_radioNetwork.FrequencyHoppingTable[e.RowIndex] = text.Length == 0 ? 0 : uint.Parse(text);
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // EndEdit commits any cell still being edited into the array before the radio is
            // contacted.
            dgvHops.EndEdit();
            WithLocalRadio(delegate (RadioInterfaceV6 uav)
            {
                // two halves of RadioNetwork.MAX_FREQ_HOP_TABLE_ENTRIES frequencies each
                ArrayList halves = uav.ReadFreqHoppingTable();
                if (halves == null)
                    return "Reading the frequency hopping table failed.";
                int index = 0;
                foreach (ArrayList half in halves)
                {
                    foreach (uint frequency in half)
                    {
                        // Frequencies past the array's length are dropped. If the radio returns
                        // fewer values, the remaining entries keep their earlier values.
                        if (index < m_radioNetwork.FrequencyHoppingTable.Length)
                            m_radioNetwork.FrequencyHoppingTable[index++] = frequency;
                    }
                }
                return "Frequency hopping table read.";
            });
            // The grid is rebuilt even when the read failed or threw; it then shows the array
            // unchanged.
            LoadGrid();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            dgvHops.EndEdit();
            WithLocalRadio(delegate (RadioInterfaceV6 uav)
            {
                // The save step runs only after the write succeeds, and the status shows the
                // message of the first step that failed.
                if (!uav.WriteFreqHoppingTable(m_radioNetwork.FrequencyHoppingTable))
                    return "Writing the frequency hopping table failed.";
                if (!uav.SaveFreqHoppingTable())
                    return "Saving the frequency hopping table failed.";
                return "Frequency hopping table written and saved.";
            });
        }

        /// <summary>
        /// Opens the connection to the local Pico radio, logs in and runs the operation; its answer goes to the status line.
        /// </summary>
        private void WithLocalRadio(Func<RadioInterfaceV6, string> operation)
        {
            this.Cursor = Cursors.WaitCursor;
            // The status is cleared first, so it stays empty when OpenConnection or LoginCheck
            // returns false.
            lblStatus.Text = string.Empty;
            try
            {
                RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);
                if (uav.OpenConnection())
                {
                    try
                    {
                        if (m_mainForm.LoginCheck(uav))
                            lblStatus.Text = operation(uav);
                    }
                    finally
                    {
                        // The finally block closes the connection even when the operation throws;
                        // the exception message then goes to the status label.
                        uav.CloseConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
            this.Cursor = Cursors.Default;
        }

        private void frmFreqHopTable_Activated(object sender, EventArgs e)
        {
            if (!m_comReady)
            {
                m_comReady = true;
                // If ComInUse is already set when the form first activates, this form does not
                // hold the port and leaves the flag alone on closing.
                m_comHeld = !m_mainForm.ComInUse;
                if (m_comHeld)
                {
                    // The form is disabled while it polls every 10 ms. DoEvents keeps the message
                    // loop running until no background task is left.
                    this.Enabled = false;
                    m_mainForm.ComInUse = true;
                    while (m_mainForm.BackgroundTaskRunning())
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    this.Enabled = true;
                }
            }
        }

        private void frmFreqHopTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            // ComInUse is cleared only if this form set it on activation.
            if (m_comHeld)
                m_mainForm.ComInUse = false;
        }
    }
}
