/*
 * Lists the devices found on a radio's LAN, one row per MAC address, with IP address, host name
 * and vendor. A timer tick runs the scan once. Rows for MACs without known IP info are added
 * directly, while rows for MACs with IP info are built by a BackgroundWorker off the UI thread.
 * Columns sort on header click through the ListViewColumnSorter, and closing the form stops the
 * scan loop.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public partial class frmLanConnectedDevices : Form
    {
        MainForm _mainForm = null;
        BaseIpRadio _radio = null;
        ListViewColumnSorter _lvwColumnSorter;

        /// <summary>
        /// radio must not be null, since its ID is read for the title here and its fields are read
        /// by the scan.
        /// </summary>
        public frmLanConnectedDevices(MainForm mainForm, BaseIpRadio radio)
        {
            InitializeComponent();

            _lvwColumnSorter = new ListViewColumnSorter();
            listView.ListViewItemSorter = _lvwColumnSorter;

            _mainForm = mainForm;
            _radio = radio;
            this.Text = string.Format("LAN Devices - {0}", radio.ID);
        }

        bool _close = false;
        /// <summary>
        /// The timer is enabled in the designer with a 500 ms interval; disabling it at once makes
        /// the scan run a single time after the form appears.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {   
            timer.Enabled = false;

            SubTemplateInfo sti = _mainForm.SubTemplates.Find(x => x.FileName == _radio.SubTemplateFile);
            
            this.Cursor = Cursors.WaitCursor;

            IpScan ipScan = new IpScan(); 
            var macAddresss = ipScan.LanDeviceScan(sti, _radio.MacAddress);
            toolStripStatusLabelConnected.Text = string.Format("Connected: {0}", macAddresss.Count);
            foreach (var macAddress in macAddresss)
            {
                // IP info is keyed by MAC address without colons, so the scanned MAC is stripped
                // before matching.
                var ipInfo = _mainForm._IpInfos.Find(x => x.MacAddress == macAddress.Replace(":", ""));
                if (ipInfo != null)
                {
                    toolStripStatusLabel.Text = string.Format("Scanning {0}...", Utils.FormatMac(macAddress));
                    // Only one background job can run at a time, so the loop waits for the
                    // previous one while pumping messages. This lets its RunWorkerCompleted
                    // handler add the row and lets FormClosing set _close to end the scan.
                    while(bgw.IsBusy && !_close)
                    {
                        Thread.Sleep(10);
                        Application.DoEvents();
                    }
                    if (_close)
                        break;
                    bgw.RunWorkerAsync(ipInfo);
                }
                else
                {
                    // Without IP info the row shows "-" for IP and host; the vendor comes from the
                    // first six hex digits of the colon-less MAC.
                    string[] items = new string[] { macAddress, "-", "-", MacVendorDecoder.Instance.Decode(macAddress.Replace(":", "").Substring(0,6)) };
                    AddListViewItem(items);
                }
            }
            this.Cursor = Cursors.Default;
        }

        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            IPInfo ipInfo = e.Argument as IPInfo;

            string[] items = new string[4];
            items[0] = ipInfo.MacAddress;
            items[1] = ipInfo.IPAddress;
            items[2] = ipInfo.HostName;
            items[3] = MacVendorDecoder.Instance.Decode(ipInfo.MacAddress.Substring(0, 6));
            // A host name equal to the IP address means no name was resolved, so it is shown as
            // "-".
            if (items[2] == items[1]) items[2] = "-";
            e.Result = items;
        }

        /// <summary>
        /// Runs on the UI thread, where the row is added and the status text cleared.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string[] items = e.Result as string[];
            AddListViewItem(items);
            toolStripStatusLabel.Text = string.Empty;
        }

        private void AddListViewItem(string[] items)
        {
            var lvItem = new ListViewItem(new string[] { Utils.FormatMac(items[0]), items[1], items[2], items[3] });
            lock (listView.Items)
            {
                listView.Items.Add(lvItem);
                toolStripStatusLabelProcessed.Text = string.Format("Processed: {0}", listView.Items.Count);
            }
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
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

            listView.SetSortIcon(e.Column, _lvwColumnSorter.Order);

            // Perform the sort with these new sort options.
            listView.BeginUpdate();
            listView.Sort();
            listView.EndUpdate();
        }

        private void frmLanDevices_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Read by the wait loop in timer_Tick, which stops starting lookups once it sees this
            // flag.
            _close = true;
        }
    }
}
