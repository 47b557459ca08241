/*
 * Edits the network's ChannelTables array in a grid whose row index is the array index.
 * CellValidating rejects bad text and keeps the cell in edit mode; CellEndEdit parses the accepted
 * text into the ChannelTable object for that row. Radio transfers go either through a
 * RadioInterfaceV6 on the UI thread (WithLocalRadio) or through RadioAccessThread on a worker
 * thread that the UI polls until it ends (RunAccess). On first activation the form claims
 * MainForm.ComInUse if it is free and waits for background tasks to finish; on closing it releases
 * the flag only if it claimed it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// "Channel Frequency Tables...": the network's channel tables (a frequency within the template's
    /// ChannelMapFreqMin..Max and a bandwidth / direction code each), edited in place and read from /
    /// written to the radios: with RadioAccessThread, or with RadioInterfaceV6 for UseUAV6 templates.
    /// </summary>
    public partial class frmChannelMap : Form
    {
        private MainForm m_mainForm;
        private RadioNetwork m_radioNetwork;
        private RadioTemplate m_template;
        /// <summary>
        /// Makes the Activated handler's claim run once, on the first activation.
        /// </summary>
        private bool m_comReady = false;
        /// <summary>
        /// True only when this form set ComInUse, so closing leaves another owner's claim alone.
        /// </summary>
        private bool m_comHeld = false;

        public frmChannelMap(MainForm mainForm, RadioNetwork radioNetwork)
        {
            InitializeComponent();
            m_mainForm = mainForm;
            m_radioNetwork = radioNetwork;
            m_template = radioNetwork._RadioTemplate;
            this.Text = string.Format("Channel Frequency Tables - {0}", radioNetwork.Name);
            lblRange.Text = string.Format("Frequency from {0} to {1}; an empty frequency: channel not used.",
                m_template.ChannelMapFreqMin, m_template.ChannelMapFreqMax);
            // the Pico radios' tables are read and written through the local radio only
            btnWriteAll.Visible = !m_template.UseUAV6;
            LoadGrid();
        }

        private void LoadGrid()
        {
            dgvChannels.Rows.Clear();
            for (int i = 0; i < m_radioNetwork.ChannelTables.Length; i++)
            {
                ChannelTable channel = m_radioNetwork.ChannelTables[i];
                // A zero frequency shows as an empty cell, and CellEndEdit maps an empty cell back
                // to 0.
                dgvChannels.Rows.Add(i, channel.Frequency == 0 ? string.Empty : channel.Frequency.ToString(), channel.BwDir);
            }
        }

        private void dgvChannels_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // FormattedValue is the proposed text, checked before it is committed.
            string text = Convert.ToString(e.FormattedValue).Trim();
            string error = null;
            // An empty frequency is allowed (channel unused); with limits 400000..470000, "480000"
            // or "abc" is rejected.
            if (e.ColumnIndex == colFrequency.Index && text.Length > 0)
            {
                uint frequency;
                if (!uint.TryParse(text, out frequency) || frequency < m_template.ChannelMapFreqMin || frequency > m_template.ChannelMapFreqMax)
                    error = lblRange.Text;
            }
            else if (e.ColumnIndex == colBwDir.Index)
            {
                byte bwDir;
                // byte.TryParse rejects empty text and "256"; UseUAV6 templates also reject 16 to
                // 255.
                if (!byte.TryParse(text, out bwDir) || (m_template.UseUAV6 && bwDir > 15))
                    error = string.Format("A number from 0 to {0} is expected.", m_template.UseUAV6 ? 15 : 255);
            }
            if (error != null)
            {
                dgvChannels.Rows[e.RowIndex].ErrorText = error;
                // Cancel keeps the cell in edit mode; CellEndEdit clears the row error once the
                // text is accepted.
                e.Cancel = true;
            }
        }

        private void dgvChannels_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            dgvChannels.Rows[e.RowIndex].ErrorText = string.Empty;
            ChannelTable channel = m_radioNetwork.ChannelTables[e.RowIndex];
            // Parse needs no guard because CellValidating only lets through text that parses.
            string text = Convert.ToString(dgvChannels[e.ColumnIndex, e.RowIndex].Value).Trim();
            if (e.ColumnIndex == colFrequency.Index)
                channel.Frequency = text.Length == 0 ? 0 : uint.Parse(text);
            else if (e.ColumnIndex == colBwDir.Index)
                channel.BwDir = byte.Parse(text);
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // Commits any cell still being edited through the validating and end-edit handlers
            // before the tables are used.
            dgvChannels.EndEdit();
            if (m_template.UseUAV6)
            {
                WithLocalRadio(delegate (RadioInterfaceV6 uav)
                {
                    ArrayList channels = uav.ReadChannelTable();
                    if (channels == null)
                        return "Reading the channel table failed.";
                    // Copies by index up to the shorter length: 20 read entries into 16 tables
                    // replace all 16, while 10 entries leave tables 10 to 15 unchanged.
                    for (int i = 0; i < channels.Count && i < m_radioNetwork.ChannelTables.Length; i++)
                        m_radioNetwork.ChannelTables[i] = (ChannelTable)channels[i];
                    return "Channel table read.";
                });
            }
            else
            {
                RadioAccessThread access = new RadioAccessThread(m_radioNetwork, null);
                RunAccess(access.ReadChannelTables);
            }
            // RunAccess returns only once the worker has ended, so the grid shows the result of
            // either path.
            LoadGrid();
        }

        private void btnWriteLocal_Click(object sender, EventArgs e)
        {
            dgvChannels.EndEdit();
            if (m_template.UseUAV6)
            {
                // The password is asked before connecting; Cancel returns with nothing sent.
                frmLogin frm = new frmLogin("Password to save the channel table in the radio (empty if the radio has none):");
                if (DialogResult.OK != frm.ShowDialog(this))
                    return;
                WithLocalRadio(delegate (RadioInterfaceV6 uav)
                {
                    if (!uav.WriteChannelTable(m_radioNetwork.ChannelTables))
                        return "Writing the channel table failed.";
                    // Saving runs only after the write succeeded; a nonzero result is shown as the
                    // error number.
                    byte result = uav.SaveChannelTable(frm.Password);
                    if (result != 0)
                        return string.Format("Saving the channel table failed (error {0}).", result);
                    return "Channel table written and saved.";
                });
            }
            else
            {
                RadioAccessThread access = new RadioAccessThread(m_radioNetwork, null);
                RunAccess(access.WriteChannelTablesLocal);
            }
        }

        private void btnWriteAll_Click(object sender, EventArgs e)
        {
            dgvChannels.EndEdit();
            // the remote radios first and the master last, so that no radio is cut off before it is written
            List<BaseRadio> radios = new List<BaseRadio>();
            foreach (RadioNetworkObject rno in m_radioNetwork.RadioNetworkObjects)
            {
                if (rno is BaseRadio)
                    radios.Add(rno as BaseRadio);
            }
            // OrderBy is stable: [Master, Remote A, Repeater, Remote B] becomes [Remote A, Remote
            // B, Repeater, Master].
            radios = radios.OrderBy(r => r is MasterRadio ? 2 : (r is RepeaterRadio ? 1 : 0)).ToList();

            // One access object is reused and its Radio set before each write; an exception ends
            // the loop, leaving later radios unwritten.
            RadioAccessThread access = new RadioAccessThread(m_radioNetwork, null);
            RunAccess(delegate
            {
                foreach (BaseRadio radio in radios)
                {
                    access.Radio = radio;
                    access.WriteChannelTables();
                }
            });
        }

        /// <summary>
        /// Opens the connection to the local Pico radio, logs in and runs the operation; its answer goes to the status line.
        /// </summary>
        private void WithLocalRadio(Func<RadioInterfaceV6, string> operation)
        {
            // The operation runs on the UI thread and blocks it until the radio answers.
            this.Cursor = Cursors.WaitCursor;
            lblStatus.Text = string.Empty;
            try
            {
                RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);
                if (uav.OpenConnection())
                {
                    try
                    {
                        // When LoginCheck fails the operation is skipped and the status stays
                        // empty.
                        if (m_mainForm.LoginCheck(uav))
                            lblStatus.Text = operation(uav);
                    }
                    finally
                    {
                        uav.CloseConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the operation or the connection, ends up here
                // as the status text.
                lblStatus.Text = ex.Message;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs a RadioAccessThread operation in a worker thread; the operation's own window shows its progress.
        /// </summary>
        private void RunAccess(ThreadStart operation)
        {
            // Disabling the form keeps a second click from starting another operation while
            // DoEvents pumps messages.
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
                    // The closure's error variable is written by the worker and read only after
                    // the polling loop sees the thread end.
                    error = ex.Message;
                }
            });
            worker.Start();
            while (worker.IsAlive)
            {
                // Polling every 10 ms keeps the UI painting while the worker runs.
                Thread.Sleep(10);
                Application.DoEvents();
            }
            this.Cursor = Cursors.Default;
            this.Enabled = true;
            lblStatus.Text = error ?? string.Empty;
        }

        private void frmChannelMap_Activated(object sender, EventArgs e)
        {
            if (!m_comReady)
            {
                m_comReady = true;
                // Claims the flag only if no one holds it; otherwise this form uses the port
                // without owning the flag.
                m_comHeld = !m_mainForm.ComInUse;
                if (m_comHeld)
                {
                    this.Enabled = false;
                    m_mainForm.ComInUse = true;
                    // Waits, with the form disabled, until MainForm reports no background task
                    // running.
                    while (m_mainForm.BackgroundTaskRunning())
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    this.Enabled = true;
                }
            }
        }

        private void frmChannelMap_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_comHeld)
                m_mainForm.ComInUse = false;
        }
    }
}
