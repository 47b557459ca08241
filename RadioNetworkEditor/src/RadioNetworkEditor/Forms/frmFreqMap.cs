/*
 * Edits the network's frequency tables in a grid with one row per table. Each row holds a
 * read-only table number, a unit address, and a start and an end cell for each of
 * FrequencyTable.MAX_SUBBANDS ranges, with UNUSED shown as an empty cell. Committed edits go
 * straight into the RadioNetwork's FrequencyTable objects. Reads and writes run RadioAccessThread
 * operations on a worker thread through RunAccess, which keeps the form disabled until the
 * operation ends. A write can target the local radio or every radio in the network. ComInUse is
 * claimed on first activation and released on closing in the same way as in frmFreqHopTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// "Frequency Restrictions...": the network's frequency tables (a unit address and 8 frequency ranges each),
    /// edited in place and read from / written to the radios with RadioAccessThread.
    /// </summary>
    public partial class frmFreqMap : Form
    {
        /// <summary>
        /// UNUSED marks an unused range bound. Typing 65535 stores the same value as an empty cell,
        /// so that cell shows empty after the grid is reloaded.
        /// </summary>
        private const ushort UNUSED = 0xFFFF;

        private MainForm m_mainForm;
        private RadioNetwork m_radioNetwork;
        private bool m_comReady = false;
        private bool m_comHeld = false;

        public frmFreqMap(MainForm mainForm, RadioNetwork radioNetwork)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            m_radioNetwork = radioNetwork;
            this.Text = string.Format("Frequency Restrictions - {0}", radioNetwork.Name);

            // Column 0 holds the table number and column 1 the unit address. Range k (counting
            // from 0) uses columns 2k+2 for start and 2k+3 for end, so k=0 gives columns 2 and 3,
            // headed "Start 1" and "End 1". LoadGrid and CellEndEdit depend on this layout.
            dgvTables.Columns.Add("colTable", "Table");
            dgvTables.Columns.Add("colUnitAddress", "Unit Address");
            for (int i = 1; i <= FrequencyTable.MAX_SUBBANDS; i++)
            {
                dgvTables.Columns.Add("colStart" + i, "Start " + i);
                dgvTables.Columns.Add("colEnd" + i, "End " + i);
            }
            dgvTables.Columns[0].ReadOnly = true;
            LoadGrid();
        }

        private void LoadGrid()
        {
            dgvTables.Rows.Clear();
            for (int t = 0; t < m_radioNetwork.FrequencyTables.Length; t++)
            {
                FrequencyTable table = m_radioNetwork.FrequencyTables[t];
                object[] cells = new object[2 + 2 * FrequencyTable.MAX_SUBBANDS];
                cells[0] = t;
                cells[1] = table.UnitAddress;
                for (int k = 0; k < FrequencyTable.MAX_SUBBANDS; k++)
                {
                    FrequencyRange range = table.FreqRanges[k];
                    // A null range shows as two empty cells, the same as a range whose bounds are
                    // both UNUSED.
                    cells[2 + 2 * k] = FreqText(range == null ? UNUSED : range.StartFreq);
                    cells[3 + 2 * k] = FreqText(range == null ? UNUSED : range.EndFreq);
                }
                dgvTables.Rows.Add(cells);
            }
        }

        private static string FreqText(ushort freq)
        {
            return freq == UNUSED ? string.Empty : freq.ToString();
        }

        private void dgvTables_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Column 0 is read-only and is not checked.
            if (e.ColumnIndex < 1)
                return;
            string text = Convert.ToString(e.FormattedValue).Trim();
            ushort value;
            // Only range cells (column 2 and up) may be empty; the unit address must be a number
            // from 0 to 65535.
            if (e.ColumnIndex > 1 && text.Length == 0)
                return;
            if (!ushort.TryParse(text, out value))
            {
                dgvTables.Rows[e.RowIndex].ErrorText = "A number from 0 to 65535 is expected (an empty range is not used).";
                e.Cancel = true;
            }
        }

        private void dgvTables_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Clearing the error text here removes a message left by an earlier cancelled
            // validation.
            dgvTables.Rows[e.RowIndex].ErrorText = string.Empty;
            if (e.ColumnIndex < 1)
                return;

            FrequencyTable table = m_radioNetwork.FrequencyTables[e.RowIndex];
            string text = Convert.ToString(dgvTables[e.ColumnIndex, e.RowIndex].Value).Trim();
            if (e.ColumnIndex == 1)
            {
                table.UnitAddress = ushort.Parse(text);
                return;
            }

            // For example, column 7 gives k = (7-2)/2 = 2, and (7-2)%2 = 1 selects EndFreq, so it
            // is the end of range 2, headed "End 3".
            int k = (e.ColumnIndex - 2) / 2;
            // A missing range is created with both bounds UNUSED on its first edit, so setting
            // only a start leaves its end UNUSED.
            if (table.FreqRanges[k] == null)
                table.FreqRanges[k] = new FrequencyRange(UNUSED, UNUSED);
            ushort freq = text.Length == 0 ? UNUSED : ushort.Parse(text);
            if ((e.ColumnIndex - 2) % 2 == 0)
                table.FreqRanges[k].StartFreq = freq;
            else
                table.FreqRanges[k].EndFreq = freq;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            dgvTables.EndEdit();
            // RunAccess returns only after the read ends, so LoadGrid then shows whatever the read
            // stored. It also runs after an error.
            RadioAccessThread access = new RadioAccessThread(m_radioNetwork, null);
            RunAccess(access.ReadFreqTables);
            LoadGrid();
        }

        private void btnWriteLocal_Click(object sender, EventArgs e)
        {
            // NewWriteAccess commits any pending cell edit before the write starts.
            RadioAccessThread access = NewWriteAccess();
            RunAccess(access.WriteFreqTablesLocal);
        }

        private void btnWriteAll_Click(object sender, EventArgs e)
        {
            // the remote radios first and the master last, so that no radio is cut off before it is written
            List<BaseRadio> radios = new List<BaseRadio>();
            // Only BaseRadio objects are collected; all other network objects are skipped.
            foreach (RadioNetworkObject rno in m_radioNetwork.RadioNetworkObjects)
            {
                if (rno is BaseRadio)
                    radios.Add(rno as BaseRadio);
            }
            // MasterRadio is tested before RepeaterRadio. OrderBy is a stable sort, so radios in
            // the same group keep their order in RadioNetworkObjects.
            radios = radios.OrderBy(r => r is MasterRadio ? 2 : (r is RepeaterRadio ? 1 : 0)).ToList();

            RadioAccessThread access = NewWriteAccess();
            // One access object is reused, with Radio reassigned for each radio. An exception from
            // one radio ends the loop, so the radios after it, including the master, are not
            // written.
            RunAccess(delegate
            {
                foreach (BaseRadio radio in radios)
                {
                    access.Radio = radio;
                    access.WriteFreqTables();
                }
            });
        }

        private RadioAccessThread NewWriteAccess()
        {
            // EndEdit here lets both write buttons commit a pending cell edit before the tables
            // are read from the network.
            dgvTables.EndEdit();
            RadioAccessThread access = new RadioAccessThread(m_radioNetwork, null);
            // the network's repeaters are written along with the tables
            access.OtherParam = string.Join(",", m_radioNetwork.GetRepeaters());
            return access;
        }

        /// <summary>
        /// Runs a RadioAccessThread operation in a worker thread; the operation's own window shows its progress.
        /// </summary>
        private void RunAccess(ThreadStart operation)
        {
            // The form stays disabled while its message loop keeps running, so no second operation
            // can start until this one ends.
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            string error = null;
            Thread worker = new Thread(delegate ()
            {
                try
                {
                    operation();
                }
                catch (Exception ex)
                {
                    // The worker stores only the exception message. The message box shows it on
                    // the UI thread once the thread has ended.
                    error = ex.Message;
                }
            });
            worker.Start();
            // Polling every 10 ms with DoEvents keeps the window responsive until the worker
            // thread has finished.
            while (worker.IsAlive)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            this.Cursor = Cursors.Default;
            this.Enabled = true;
            if (error != null)
                MessageBox.Show(this, error, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void frmFreqMap_Activated(object sender, EventArgs e)
        {
            if (!m_comReady)
            {
                m_comReady = true;
                // opened from the local configuration, the port is already held by it
                m_comHeld = !m_mainForm.ComInUse;
                if (m_comHeld)
                {
                    // The form is disabled while it waits for the main form's background tasks to
                    // finish.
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

        private void frmFreqMap_FormClosing(object sender, FormClosingEventArgs e)
        {
            // ComInUse is cleared only if this form set it on activation.
            if (m_comHeld)
                m_mainForm.ComInUse = false;
        }
    }
}
