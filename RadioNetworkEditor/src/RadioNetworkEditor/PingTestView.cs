/*
 * Pings a set of devices one at a time on a one-second timer and shows each device's reply
 * statistics as a row in a details list view. AddPingObjects merges entries into m_pingObjects,
 * skipping any whose IP is already present, and RefreshListView rebuilds every row from that list.
 * Each tick picks the next active entry round-robin and sends one asynchronous ping; the
 * completion handler stores the round-trip time, or -2 when there was no successful reply, and
 * rewrites that entry's row in place. Initialize must run before the first tick, because the
 * timeout is read from the main form's options and the payload buffer is built there. Menu
 * handlers pause, resume, reset or delete the selected entries or all of them, then rebuild the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public partial class PingTestView : UserControl
    {
        /// <summary>
        /// Creates one Ping that is reused for every send, so m_pingInProgress has to keep ticks
        /// from overlapping sends. DontFragment asks that echo packets not be split.
        /// </summary>
        public PingTestView() 
        {
            InitializeComponent();
            _lvwColumnSorter = new ListViewColumnSorter();
            _listView.ListViewItemSorter = _lvwColumnSorter;
            m_pingSender = new Ping();
            m_pingSender.PingCompleted += new PingCompletedEventHandler(m_pingSender_PingCompleted);
            m_pingOptions = new PingOptions();
            m_pingOptions.DontFragment = true;
        }

        /// <summary>
        /// The start/stop button toggles state, so PerformClick turns m_inProgress from false to
        /// true and enables the timer. Each further call flips the running state again.
        /// </summary>
        public void Initialize(MainForm mainForm)
        {
            m_mainForm = mainForm;
            SetBuffer();
            toolStripBtnStartStop.PerformClick();
        }



        /// <summary>
        /// Payload of 32 'A' characters, one byte each in ASCII.
        /// </summary>
        public void SetBuffer()
        {
            string data = new string('A', 32);
            m_pingBuffer = System.Text.Encoding.ASCII.GetBytes(data);
        }
        #region Class members

        /// <summary>
        /// Start/stop state of the test, mirrored by timer.Enabled and the button icon.
        /// </summary>
        bool m_inProgress = false;
        List<PingObject> m_pingObjects = new List<PingObject>();
        Ping m_pingSender;
        PingOptions m_pingOptions;
        byte[] m_pingBuffer;
        /// <summary>
        /// Position of the last entry picked by timer_Tick. It starts at -1 so the first search
        /// begins at index 0.
        /// </summary>
        int m_index = -1;
        ListViewColumnSorter _lvwColumnSorter;
        /// <summary>
        /// Set when a send starts and cleared in the completion handler, so at most one ping is
        /// outstanding.
        /// </summary>
        bool m_pingInProgress = false;
        MainForm m_mainForm;


        /// <summary>
        /// e.UserState is the PingObject passed to SendAsync. An exception, a missing reply or any
        /// status other than Success is stored as ReplyTime -2, which the list shows as "timed
        /// out".
        /// </summary>
        void m_pingSender_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            PingReply reply = e.Reply;
            PingObject po = e.UserState as PingObject;
            if (e.Error == null && reply != null && reply.Status == IPStatus.Success)
            {
                po.ReplyTime = reply.RoundtripTime;
            }
            else
            {
                //Attempted to ping, but no reply.
                po.ReplyTime = -2;
            }
            int index;
            lock (m_pingObjects)
            {
                // Entries are looked up by IP, the key used for de-duplication. If the entry was
                // deleted or cleared while its ping was outstanding, it is not found and no row is
                // touched.
                index = m_pingObjects.FindIndex(x => x.IpAddress == po.IpAddress);
                if (index != -1)
                {
                    m_pingObjects[index] = po;
                    RefreshPingObject(po);
                }
            }
            // Cleared even when the entry was gone, so the next tick can send again.
            m_pingInProgress = false;
        }

        private void toolStripBtnStartStop_Click(object sender, EventArgs e)
        {
            m_inProgress = !m_inProgress;
            if (m_inProgress)
            {
                toolStripBtnStartStop.Image = Properties.Resources.Aqua_Stop_icon;
                toolStripBtnStartStop.ToolTipText = "Stop Ping Test";
                timer.Enabled = true;
            }
            else
            {
                toolStripBtnStartStop.Image = Properties.Resources.Aqua_Play_icon;
                toolStripBtnStartStop.ToolTipText = "Start Ping Test";
                timer.Enabled = false;
            }
        }

        /// <summary>
        /// Ticks are skipped while a ping is outstanding. Otherwise m_index advances with
        /// wraparound until it reaches an active entry or has made Count tries. For example, with 3
        /// entries, m_index 2, entry 0 paused and entry 1 active, it visits 0 and then 1 and pings
        /// entry 1. If none is active, the loop stops on an inactive entry and the Active check
        /// below sends nothing.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!m_pingInProgress)
            {
                PingObject po = null;
                lock (m_pingObjects)
                {
                    if (m_pingObjects.Count > 0)
                    {
                        int prevIndex = m_index;
                        int tries = 0;
                        do
                        {
                            m_index++;
                            // Also pulls m_index back into range when the list has shrunk since
                            // the last tick.
                            if (m_index >= m_pingObjects.Count)
                                m_index = 0;
                            po = m_pingObjects[m_index];
                            tries++;
                        }
                        while (!po.Active && m_index != prevIndex && m_index != -1 && tries < m_pingObjects.Count);
                    }
                }
                if (po != null)
                {               
                    if(m_pingSender != null)
                        if (po.Active)
                        {
                            m_pingInProgress = true;
                            m_pingSender.SendAsync(po.IpAddress, m_mainForm.Options.PingTestTimeout, m_pingBuffer, m_pingOptions, po);
                        }
                }
            }
        }

        /// <summary>
        /// Rebuilds every row. Sentinels become "-": a ReplyTime of -1, a min, max or average of
        /// -1, a Succeed of int.MinValue, and a time of DateTime.MinValue. A ReplyTime of -2
        /// becomes "timed out". The order of the row values must match the column order and the
        /// sub-item indexes used in RefreshPingObject.
        /// </summary>
        void RefreshListView()
        {
            _listView.BeginUpdate();
            _listView.Items.Clear();
            lock (m_pingObjects)
            {
                foreach (PingObject po in m_pingObjects)
                {
                    string sReplyTime = "-";
                    if (po.ReplyTime == -2)
                        sReplyTime = "timed out";
                    else if (po.ReplyTime > -1)
                        sReplyTime = po.ReplyTime.ToString();
                    string sMinReplyTime = (po.MinReplyTime == -1) ? "-" : po.MinReplyTime.ToString();
                    string sMaxReplyTime = (po.MaxReplyTime == -1) ? "-" : po.MaxReplyTime.ToString();
                    string sAvgReplyTime = (po.AvgReplyTime == -1) ? "-" : po.AvgReplyTime.ToString("0");
                    string sSucceed = (po.Succeed == int.MinValue) ? "-" : po.Succeed.ToString();
                    ListViewItem lvi = new ListViewItem(new string[] { po.RadioName, po.IpAddress, sReplyTime, sMinReplyTime, sMaxReplyTime, sAvgReplyTime, po.Tests.ToString(), po.Timeouts.ToString(), sSucceed, (po.LastPing == DateTime.MinValue) ? "-" : po.LastPing.ToString("MMM dd, hh:mm:ss tt"), (po.LastRespond == DateTime.MinValue) ? "-" : po.LastRespond.ToString("MMM dd, hh:mm:ss tt") });
                    // Image 0 is the play icon for active entries and image 1 is the pause icon
                    // for paused ones.
                    lvi.ImageIndex = po.Active ? 0 : 1;
                    //Saving radio network names separatedly from RadioName as a Tag because RadioName might have been modified by the user
                    lvi.Tag = new NetworkRadio(po.RadioNetwork, po.RadioName, 0);
                    _listView.Items.Add(lvi);
                }
            }
            _listView.EndUpdate();

            // The "all" menu is assigned here only when rows exist; _listView_ItemSelectionChanged
            // switches between the menus afterwards.
            if (_listView.Items.Count > 0)
                _listView.ContextMenuStrip = contextMenuStripAll;
        }

        /// <summary>
        /// Updates the sub-items of one existing row instead of rebuilding the list. Only the first
        /// row whose first-column text equals RadioName is used, and nothing happens if there is
        /// none. Indexes 2 to 10 follow the designer's column order.
        /// </summary>
        void RefreshPingObject(PingObject po)
        {
            string sReplyTime = "-";
            if (po.ReplyTime == -2)
                sReplyTime = "timed out";
            else if (po.ReplyTime > -1)
                sReplyTime = po.ReplyTime.ToString();
            string sMinReplyTime = (po.MinReplyTime == -1) ? "-" : po.MinReplyTime.ToString();
            string sMaxReplyTime = (po.MaxReplyTime == -1) ? "-" : po.MaxReplyTime.ToString();
            string sAvgReplyTime = (po.AvgReplyTime == -1) ? "-" : po.AvgReplyTime.ToString("0");
            string sSucceed = (po.Succeed == int.MinValue) ? "-" : po.Succeed.ToString();

            ListViewItem lvi = null;
            foreach(ListViewItem li in _listView.Items)
            {
                if (li.Text == po.RadioName)
                {
                    lvi = li;
                    break;
                }
            }

            if (lvi != null)
            {
                _listView.BeginUpdate();
                lvi.SubItems[2].Text = sReplyTime;
                lvi.SubItems[3].Text = sMinReplyTime;
                lvi.SubItems[4].Text = sMaxReplyTime;
                lvi.SubItems[5].Text = sAvgReplyTime;
                lvi.SubItems[6].Text = po.Tests.ToString();
                lvi.SubItems[7].Text = po.Timeouts.ToString();
                lvi.SubItems[8].Text = sSucceed;
                lvi.SubItems[9].Text = (po.LastPing == DateTime.MinValue) ? "-" : po.LastPing.ToString("MMM dd, hh:mm:ss tt");
                lvi.SubItems[10].Text = (po.LastRespond == DateTime.MinValue) ? "-" : po.LastRespond.ToString("MMM dd, hh:mm:ss tt");
                _listView.EndUpdate();
            }
        }

        /// <summary>
        /// An entry whose IP is already listed is skipped, so adding the same devices again neither
        /// duplicates rows nor replaces existing statistics.
        /// </summary>
        public void AddPingObjects(IList<PingObject> pingObjects)
        {
            lock (m_pingObjects)
            {
                foreach (PingObject po in pingObjects)
                {
                    if (m_pingObjects.Find(x => x.IpAddress == po.IpAddress) == null)
                        m_pingObjects.Add(po);
                }
            }

            RefreshListView();
        }

        /// <summary>
        /// Also wired to "Delete All" and called through _Close.
        /// </summary>
        private void toolStripBtnClear_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                m_pingObjects.Clear();
            }
            RefreshListView();
        }

        #endregion

        /// <summary>
        /// Clicking the sorted column again reverses its direction. A new column starts ascending.
        /// </summary>
        private void _listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == _lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (_lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    _lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    _lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                _lvwColumnSorter.SortColumn = e.Column;
                _lvwColumnSorter.Order = SortOrder.Ascending;
            }
            //Set the sort icons
            _listView.SetSortIcon(e.Column, _lvwColumnSorter.Order);            
            // Perform the sort with these new sort options.
            _listView.BeginUpdate();
            _listView.Sort();
            _listView.EndUpdate();
        }

        /// <summary>
        /// Selected rows are matched back to entries by their first-column text against RadioName,
        /// taking the first match. Paused entries stay listed, but timer_Tick passes over them.
        /// </summary>
        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (ListViewItem lvi in _listView.SelectedItems)
                {
                    PingObject po = m_pingObjects.Find(x => x.RadioName == lvi.Text);
                    if (po != null)
                        po.Active = false;
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Same name matching as pause, and marks the matched entries active again.
        /// </summary>
        private void resumeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (ListViewItem lvi in _listView.SelectedItems)
                {
                    PingObject po = m_pingObjects.Find(x => x.RadioName == lvi.Text);
                    if (po != null)
                        po.Active = true;
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Matches entries by name like pause and calls Reset on each match.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (ListViewItem lvi in _listView.SelectedItems)
                {
                    PingObject po = m_pingObjects.Find(x => x.RadioName == lvi.Text);
                    if (po != null)
                        po.Reset();
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Removes the matched entries. Their rows disappear when the list is rebuilt.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (ListViewItem lvi in _listView.SelectedItems)
                {
                    PingObject po = m_pingObjects.Find(x => x.RadioName == lvi.Text);
                    if (po != null)
                        m_pingObjects.Remove(po);
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Marks every entry active, whether or not its row is selected.
        /// </summary>
        private void resumeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (PingObject po in m_pingObjects)
                {
                    po.Active = true;
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Marks every entry paused, so no further pings are sent.
        /// </summary>
        private void pauseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (PingObject po in m_pingObjects)
                {
                    po.Active = false;
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Calls Reset on every entry, then rebuilds the list to show the new values.
        /// </summary>
        private void resetAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (m_pingObjects)
            {
                foreach (PingObject po in m_pingObjects)
                {
                    po.Reset();
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Acts only on a single selection. The Tag built in RefreshListView carries the network
        /// name and radio name and is passed to the pack explorer.
        /// </summary>
        private void _listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Select the radio network on PackExplorer...
            if (_listView.SelectedItems.Count == 1)
            {
                ListViewItem lvi = _listView.SelectedItems[0];
                if (lvi.Tag is NetworkRadio)
                {
                    m_mainForm._RadioNetworkPackExplorer._SelectObject(lvi.Tag as NetworkRadio);
                }
            }
        }

        /// <summary>
        /// Ctrl+A selects every row.
        /// </summary>
        private void _listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                foreach (ListViewItem lvi in _listView.Items)
                {
                    lvi.Selected = true;
                }
            }
        }

        /// <summary>
        /// Runs the same handler as the Remove All button, which clears every entry.
        /// </summary>
        public void _Close()
        {
            toolStripBtnClear.PerformClick();
        }

        /// <summary>
        /// Removes every entry whose RadioNetwork equals the network's Name, then rebuilds the
        /// list.
        /// </summary>
        public void RemoveNetwork(RadioNetwork rn)
        {
            List<PingObject> pos;
            lock (m_pingObjects)
            {
                pos = m_pingObjects.FindAll(x => x.RadioNetwork == (rn as RadioNetwork).Name);
                foreach (PingObject po in pos)
                {
                    m_pingObjects.Remove(po);
                }
            }
            RefreshListView();
        }

        /// <summary>
        /// Chooses the right-click menu: none for an empty list, the "all" menu when nothing is
        /// selected, and the per-selection menu otherwise.
        /// </summary>
        private void _listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (_listView.Items.Count == 0)
            {
                _listView.ContextMenuStrip = null;
            }
            else if(_listView.SelectedItems.Count == 0)
            {
                _listView.ContextMenuStrip = contextMenuStripAll;
            }
            else
            {
                _listView.ContextMenuStrip = contextMenuStrip;
            }
        }
    }
}
