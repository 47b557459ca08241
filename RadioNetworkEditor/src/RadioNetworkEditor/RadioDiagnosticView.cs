/*
 * Shows diagnostics for every radio in the open network pack, both as a table and as a time chart,
 * and keeps polling the radios in the background. Initialize starts a background thread that runs
 * in a loop. Each cycle rebuilds the radio list from the main form's explorer, brings the history
 * dictionary m_rh in line with that list, and asks the explorer to queue one diagnostics query for
 * the next radio in turn. Query results come back through ProcessDiagnostics, which appends
 * samples to m_rh and refreshes that radio's table row and the chart. m_rh is shared by the poll
 * thread and the UI thread and is guarded with lock (m_rh); control updates are passed to the UI
 * thread with BeginInvoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using ZedGraph;
using Crownwood.Magic.Menus;
using DalleTro.RadioNetworkEngine; 

namespace DalleTro.RadioNetworkEditor
{
    
    public partial class RadioDiagnosticView : UserControl
    {
        /// <summary>
        /// Host form. It supplies the radio network pack explorer, the IP info list and the saved
        /// options. It is assigned first in Initialize because control events raised during
        /// initialization already call into it, for example through ForceReload.
        /// </summary>
        MainForm _mainForm;

        /// <summary>
        /// Samples per radio, keyed by NetworkRadio, which is built from the network name, the
        /// radio ID and an image index. The poll thread and the UI thread both use it; code that
        /// needs a consistent view takes lock (m_rh) on this object. AddDiagnosticsToTask also
        /// reads its keys by position.
        /// </summary>
        private RadioDiagnostic m_rh = new RadioDiagnostic();
        /// <summary>
        /// Background thread created in Initialize; its body is ThreadPollDiag.
        /// </summary>
        private Thread m_threadPollDiag;
        /// <summary>
        /// Keeps the poll loop running. StopPoll clears it. Both the outer loop and each 100 ms
        /// sleep step test it, so the thread ends soon after it is cleared.
        /// </summary>
        private bool m_poll = false;
        /// <summary>
        /// Position in m_rh.Keys of the radio last handed to the explorer for a query; -1 while
        /// nothing is tracked. AddDiagnosticsToTask advances it round-robin and wraps it to 0 after
        /// the last key.
        /// </summary>
        private int m_index = -1; //index of radio within m_rh being polled

        /// <summary>
        /// Set when the "Daily at..." poll interval is chosen. While it is set and
        /// m_triggerOnceTriggered is false, the poll loop only sleeps and watches the clock.
        /// </summary>
        private bool m_triggerOnce = false;
        /// <summary>
        /// Raised by the poll loop during the first ten seconds of the trigger minute.
        /// AddDiagnosticsToTask clears it again when the round-robin index wraps to 0, so one pass
        /// over the tracked radios runs per trigger.
        /// </summary>
        private bool m_triggerOnceTriggered = false;
        /// <summary>
        /// Daily trigger time. It is loaded from and saved to the main form's options, and compared
        /// with the hour and minute of the local clock.
        /// </summary>
        private int m_triggerHour = 0;
        private int m_triggerMin = 0;

        /// <summary>
        /// Number of 100 ms sleep steps between poll cycles: 50 gives 5 seconds and 3000 gives 5
        /// minutes. Int32.MaxValue means polling is suspended. The loop still wakes every 100 ms to
        /// re-read m_poll and this count, so a new interval or a stop takes effect at once.
        /// </summary>
        private int m_sleepCount = 50;
        
        /// <summary>
        /// Explorer selection used to filter the table in "Selected" display mode. Each UpdateView
        /// overload sets one of m_rnoSelected, m_selectedFolder and m_rnSelected and clears the
        /// other two. ReloadDataView checks them in the order radio, network, folder.
        /// </summary>
        private RadioNetworkObject m_rnoSelected = null;
        private string m_selectedFolder = string.Empty;
        private RadioNetwork m_rnSelected = null;

        /// <summary>
        /// Positions of items in a template's DiagnosticItems list and of the matching entries in a
        /// radio's ParametersHistory. ProcessDiagnostics skips the entry at INDEX_FREQUENCY. The
        /// channel and frequency cells are both split from the value of diagnostic item 5.
        /// </summary>
        private const int INDEX_RSSI = 0;
        private const int INDEX_CHILDRSSI = 1;
        private const int INDEX_TEMPERATURE = 2;
        private const int INDEX_VOLTAGE = 3;
        private const int INDEX_VSWR = 4;
        private const int INDEX_FREQUENCY = 5;
        private const int INDEX_CONNECTIONRATE = 6;
        private const int INDEX_BANDWIDTH = 7;
        /// <summary>
        /// Positions of icons in imageList. They are also stored as the image part of each
        /// NetworkRadio key. The row handlers compare a row's ImageIndex with IMAGE_EMBEDDED and
        /// IMAGE_WIRELESS to tell embedded-radio rows and client rows from the others.
        /// </summary>
        const int IMAGE_MASTER = 0;
        const int IMAGE_REPEATER = 1;
        const int IMAGE_REMOTE = 2;
        const int IMAGE_IPSERIES = 3;
        const int IMAGE_EMBEDDED = 4;
        const int IMAGE_WIRELESS = 5;

        /// <summary>
        /// Only builds the child controls. Initialize must be called afterwards to connect the main
        /// form, fill the views and start polling.
        /// </summary>
        public RadioDiagnosticView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares the toolbar and both views, builds the first radio history and starts the poll
        /// thread. Call it once, after the main form's explorer exists; most other members read
        /// _mainForm and would fail before this.
        /// </summary>
        public void Initialize(MainForm mainForm)
        {
            // Assigned before anything else: setting the display mode below raises
            // SelectedIndexChanged, and its handler ForceReload reads the explorer through
            // _mainForm.
            _mainForm = mainForm;

            // Selects the first chart attribute only when the list has entries; setting
            // SelectedIndex to 0 on an empty list would throw.
            if (toolStripComboBoxAttributes.Items.Count > 0)
                toolStripComboBoxAttributes.SelectedIndex = 0;
            
            toolStripComboBoxDisplayMode.SelectedIndex = 0;//preset to "all" display mode
            
            // Both views fill the same area and overlap. The Data and Chart buttons choose which
            // one is visible by bringing it to the front.
            zgc.Dock = DockStyle.Fill;
            _listView.Dock = DockStyle.Fill;
            // Runs the Data button's click handler, so the table starts in front and the toolbar
            // shows only the display mode items.
            toolStripButtonData.PerformClick();

            //Initialize the radio diagnostics dictionary
            List<RadioNetworkObject> radios = QueryRadioList();
            // Seeds m_rh before the thread starts. When any radio is added, this also fills the
            // table and the chart's network and device lists.
            SyncRadioHistory(radios);

            // Set before Start so the thread's first loop test succeeds.
            m_poll = true;
            m_threadPollDiag = new Thread(ThreadPollDiag);
            // A background thread does not keep the process alive at exit, so the thread needs no
            // join on shutdown.
            m_threadPollDiag.IsBackground = true;
            m_threadPollDiag.Start();
        }

        /// <summary>
        /// Only asks the poll thread to end and returns at once. The thread stops after any work in
        /// progress, or within about 100 ms if it is sleeping.
        /// </summary>
        public void StopPoll()
        {
            m_poll = false;
        }

        /// <summary>
        /// Body of the poll thread. Each cycle may refresh the radio list and queue one query, then
        /// sleeps m_sleepCount steps of 100 ms, then checks the daily trigger. Fields changed by
        /// the UI, such as m_sleepCount, are re-read on every step, so a new interval already
        /// applies to the current sleep.
        /// </summary>
        private void ThreadPollDiag()
        {
            while (m_poll)
            {
                bool okToPoll = true;

                // In daily mode nothing is queried until the trigger time has been reached.
                if (m_triggerOnce && !m_triggerOnceTriggered)
                    okToPoll = false;
                

                if (okToPoll)
                {
                    // Re-reads the explorer each cycle, so radios added or removed there are
                    // tracked or dropped before a query is queued.
                    List<RadioNetworkObject> radios = QueryRadioList();
                    SyncRadioHistory(radios);
                    // Queues at most one radio per cycle. The answer arrives later through
                    // ProcessDiagnostics.
                    AddDiagnosticsToTask();
                }

                // Sleeping in 100 ms steps lets StopPoll and interval changes act quickly.
                // Example: switching from Suspended to 5 seconds while i is already 1200 ends this
                // loop at the next check, because 50 > 1200 is false.
                int i = 0;
                while (m_poll && m_sleepCount > i)
                {
                    Thread.Sleep(100);
                    i++;
                }

                // Daily check, done after each sleep. While waiting, a cycle does no other work
                // and lasts about 5 seconds, so the clock is normally sampled at least once in the
                // first ten seconds of the chosen minute. Example: with trigger 02:30, a check at
                // 02:30:07 raises the flag and the next cycle starts querying.
                if (m_triggerOnce && !m_triggerOnceTriggered)
                {
                    DateTime dt = DateTime.Now;

                    if (m_triggerHour == dt.Hour && m_triggerMin == dt.Minute && dt.Second < 10)
                        m_triggerOnceTriggered = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds everything: re-reads the radio list, syncs m_rh, then redraws the whole table
        /// and the chart's network and device lists. The display mode handler uses it.
        /// </summary>
        public void ForceReload()
        {
            //Initialize the radio diagnostics dictionary
            List<RadioNetworkObject> radios = QueryRadioList();
            SyncRadioHistory(radios);

            ReloadDataView(radios);
            ReloadChartView();
        }

        //Scan the explorer for frag/tx
        private List<RadioNetworkObject> QueryRadioList()
        {
            // Collects every radio with an ID from all networks in the explorer's pack, covering
            // the BaseRadio, BasePicoRadio and BaseIpRadio kinds. Returns an empty list when no
            // pack is open. Any exception while walking the pack is swallowed, and the radios
            // gathered so far are returned.
            List<RadioNetworkObject> ret = new List<RadioNetworkObject>();

            try
            {
                if (_mainForm._RadioNetworkPackExplorer._RadioNetworkPack != null)
                {
                    foreach (RadioNetwork rn in _mainForm._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                        foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
                        {
                            // Repeater radios of point-to-point networks are skipped and are never
                            // diagnosed.
                            if (rno is BaseRadio && rno.ID != null)
                            {
                                //filter out the point-to-point repeaters
                                if (rn.IsPoint2Point && rno is RepeaterRadio)
                                    continue;

                                ret.Add(rno);
                            }
                            // This test is separate from the BaseRadio test above, not an else
                            // branch. IP radios whose SubFolder is "Uncommitted" are left out.
                            if (rno is BasePicoRadio && rno.ID != null)
                            {
                                ret.Add(rno);
                            }
                            else if (rno is BaseIpRadio && rno.ID != null && rno.SubFolder != "Uncommitted")
                            {
                                ret.Add(rno);
                            }
                        }
                }
            }
            catch { }

            return ret;
        }

        /// <summary>
        /// Shows or hides table columns according to which kinds of radio are in the list. Only one
        /// column set is applied: BaseRadio wins over BaseIpRadio, which wins over BasePicoRadio.
        /// So a list with both classic and IP radios shows the classic set. Device, network and
        /// last-queried stay visible whenever any radio is present.
        /// </summary>
        private void ShowCommonColumns(List<RadioNetworkObject> radios)
        {
            // Used as flags only; |= 1 leaves each at 0 or 1.
            int ConstRadios = 0;
            int ConstIpRadios = 0;
            int ConstPicoRadios = 0;
            // Positions in _listView.Columns, which follow the designer's AddRange order. Display
            // order differs only for the first two columns, with Network shown first, and that
            // does not change these positions.
            const int IndexRadio = 0;
            const int IndexNetwork = 1;
            const int IndexSsid = 2;
            const int IndexMac = 3;
            const int IndexIpAddr = 4;
            const int IndexChannel = 5;
            const int IndexBandwidth = 6;
            const int IndexFrequency = 7;
            const int IndexConnectionRate = 8;
            const int IndexRssi = 9;
            const int IndexChildRssi = 10;
            const int IndexTemperature = 11;
            const int IndexVoltage = 12;
            const int IndexVSWR = 13;
            const int IndexSnr = 14;
            const int IndexCcqTx = 15;
            const int IndexCcqRx = 16;
            const int IndexLastQueried = 17;
            const int IndexUptime = 18;

            //Check what diagnostics data should show in user interface
            foreach (RadioNetworkObject rno in radios)
            {
                if (rno is BaseRadio)
                    ConstRadios |= 1;
                else if (rno is BaseIpRadio)
                    ConstIpRadios |= 1;
                else if (rno is BasePicoRadio)
                    ConstPicoRadios |= 1;
            }

            //Decide what columns to show
            bool[] ShowIndexes = { true,  //radio        
                                    true,   //network                 
                                    false,  //ssid               
                                    false,  //mac                
                                    false,  //ip               
                                    false,  //channel
                                    false,  //bandwidth
                                    false,  //freq
                                    false,  //link-rate                  
                                    false,  //rssi                 
                                    false,  //child rssi            
                                    false,  //temperature           
                                    false,  //voltage        
                                    false,  //vswr           
                                    false,  //snr                 
                                    false,  //ccq tx                   
                                    false,  //ccq rx              
                                    true,   //last queried     
                                    false};  //uptime        

            // Classic radios show SSID, MAC, channel, bandwidth, frequency, rate, RSSI, child
            // RSSI, temperature and voltage.
            if (ConstRadios > 0)
            {
                ShowIndexes[IndexSsid] = ShowIndexes[IndexRssi] = ShowIndexes[IndexChildRssi] =
                ShowIndexes[IndexTemperature] = ShowIndexes[IndexVoltage] =
                ShowIndexes[IndexMac] = ShowIndexes[IndexChannel] = ShowIndexes[IndexBandwidth] =
                ShowIndexes[IndexFrequency] = ShowIndexes[IndexConnectionRate] = true;
            }
            else if (ConstIpRadios > 0)
            {
                // IP radios show MAC, IP address, SSID, channel, bandwidth, frequency, rate, RSSI,
                // SNR and both CCQ columns.
                ShowIndexes[IndexMac] = ShowIndexes[IndexIpAddr] = ShowIndexes[IndexSsid] = ShowIndexes[IndexChannel] =
                ShowIndexes[IndexBandwidth] = ShowIndexes[IndexFrequency] = ShowIndexes[IndexConnectionRate] = ShowIndexes[IndexRssi] =
                ShowIndexes[IndexSnr] = ShowIndexes[IndexCcqTx] = ShowIndexes[IndexCcqRx] = true;
            }
            else if (ConstPicoRadios > 0)
            {
                // Pico radios add MAC, last queried and uptime.
                ShowIndexes[IndexMac] = ShowIndexes[IndexLastQueried] = ShowIndexes[IndexUptime] = true;
            }
            // With an empty list the widths stay as they were. Otherwise each of the 19 columns
            // gets width -2, which makes the list view size it automatically, or 0, which hides
            // it. ShowIndexes must therefore hold one entry per column, in column order.
            if (ConstRadios > 0 || ConstIpRadios > 0 || ConstPicoRadios > 0)
            {
                for (int i = 0; i < ShowIndexes.Length; i++)
                {
                    _listView.Columns[i].Width = ShowIndexes[i] ? -2 : 0;
                }
            }
        }

        /// <summary>
        /// Brings m_rh in line with the radio list while holding the lock. It adds a history for
        /// each new radio, rebuilds an IP radio's history in two cases, and drops the histories of
        /// radios no longer listed. If anything changed, the table and the chart lists are
        /// reloaded.
        /// </summary>
        private void SyncRadioHistory(List<RadioNetworkObject> radios)
        {
            lock (m_rh)
            {
                //Add radios not currently tracked
                NetworkRadio nr;
                bool updatedChart = false;
                foreach (RadioNetworkObject rno in radios)
                {
                    // The image is part of the key, so a radio is tracked by network name, ID and
                    // kind; master, repeater and remote radios get different images.
                    if (rno is BaseRadio)
                    {
                        int Image = IMAGE_MASTER;
                        if (rno is RepeaterRadio)
                            Image = IMAGE_REPEATER;
                        else if (rno is RemoteRadio)
                            Image = IMAGE_REMOTE;

                        nr = new NetworkRadio(rno.RadioNetwork.Name, rno.ID, Image);

                        // For a new radio, one HistoricalData is created per template item marked
                        // KeepHistory, in template order. UpdateDataView later writes position 0
                        // to the RSSI column, 1 to child RSSI, 2 to temperature, 3 to voltage and
                        // 4 to VSWR, so this order decides what each column shows.
                        if (!m_rh.ContainsKey(nr))
                        {
                            ParametersHistory ph = new ParametersHistory();
                            foreach (DiagnosticItem di in rno.RadioNetwork._RadioTemplate.DiagnosticItems)
                            {
                                if (di.KeepHistory)
                                    ph.Add(new HistoricalData(di.Name));
                            }
                            m_rh.Add(nr, ph);
                            updatedChart = true;
                        }
                    }
                    else if (rno is BasePicoRadio)
                    {
                        // Pico radios use the IP series icon. Like classic radios, they take their
                        // items from the network's radio template.
                        int Image = IMAGE_IPSERIES;
                        nr = new NetworkRadio(rno.RadioNetwork.Name, rno.ID, Image);
                        
                        if (!m_rh.ContainsKey(nr))
                        {
                            ParametersHistory ph = new ParametersHistory();
                            foreach (DiagnosticItem di in rno.RadioNetwork._RadioTemplate.DiagnosticItems)
                            {
                                if (di.KeepHistory)
                                    ph.Add(new HistoricalData(di.Name));
                            }
                            m_rh.Add(nr, ph);
                            updatedChart = true;
                        }
                    }
                    else if (rno is BaseIpRadio)
                    {
                        BaseIpRadio bir = rno as BaseIpRadio;
                        int Image = IMAGE_IPSERIES;
                        nr = new NetworkRadio(bir.RadioNetwork.Name, bir.ID, Image);

                        //Add radios that aren't already tracked
                        if (!m_rh.ContainsKey(nr))
                        {
                            ParametersHistory ph = new ParametersHistory();
                            // IP radios take their diagnostic items from their own sub-template,
                            // not from the network's template.
                            foreach (DiagnosticItem di in bir.SubTemplate.DiagnosticItems)
                            {
                                if (di.KeepHistory)
                                    ph.Add(new HistoricalData(di.Name));
                            }
                            m_rh.Add(nr, ph);
                            updatedChart = true;
                        }

                        //Update radios that lost their history
                        else
                        {
                            //This network radio has no historical data, must be legacy radio upgrade
                            if (m_rh[nr].Count == 0)
                            {
                                // An existing IP radio history with no entries is rebuilt from the
                                // sub-template, so the radio gets its series.
                                ParametersHistory ph = new ParametersHistory();
                                foreach (DiagnosticItem di in bir.SubTemplate.DiagnosticItems)
                                {
                                    if (di.KeepHistory)
                                        ph.Add(new HistoricalData(di.Name));
                                }
                                m_rh[nr] = ph;
                                updatedChart = true;
                            }

                            //new template may not be compatible with existing history
                            else if (!bir.SubTemplate.DynamicRadio &&
                                m_rh[nr][0].AttributeName == string.Empty &&
                                !bir.SubTemplate.DynamicRadio &&
                                bir.SubTemplate.AssociationInfo == string.Empty)
                            {
                                // The history is also rebuilt when the sub-template is not
                                // dynamic, has no association info, and the history's first entry
                                // has an empty attribute name. The old samples are discarded.
                                ParametersHistory ph = new ParametersHistory();
                                foreach (DiagnosticItem di in bir.SubTemplate.DiagnosticItems)
                                {
                                    if (di.KeepHistory)
                                        ph.Add(new HistoricalData(di.Name));
                                }
                                m_rh[nr] = ph;
                                updatedChart = true;
                            }
                        }
                    }
                }

                //Go thru and remove rows that are not present
                List<NetworkRadio> removeMe = new List<NetworkRadio>();
                // removeMe starts with every tracked key, and nrWithRows collects the keys still
                // matched by a listed radio. Keys are removed only after both lists are built, so
                // m_rh is not changed while its Keys are being enumerated.
                List<NetworkRadio> nrWithRows = new List<NetworkRadio>();
                foreach (NetworkRadio olderNr in m_rh.Keys)
                {
                    removeMe.Add(olderNr);

                    // Builds each listed radio's key exactly as the adding loop did, so Equals can
                    // compare it with the tracked key.
                    foreach (RadioNetworkObject rno in radios)
                    {
                        if (rno is BaseRadio)
                        {
                            int Image = IMAGE_MASTER;
                            if (rno is RepeaterRadio)
                                Image = IMAGE_REPEATER;
                            else if (rno is RemoteRadio)
                                Image = IMAGE_REMOTE;

                            nr = new NetworkRadio(rno.RadioNetwork.Name, rno.ID, Image);

                            if (nr.Equals(olderNr))
                            {
                                nrWithRows.Add(nr);
                                break;
                            }
                        }
                        else if (rno is BasePicoRadio)
                        {
                            int Image = IMAGE_IPSERIES;
                            nr = new NetworkRadio(rno.RadioNetwork.Name, rno.ID, Image);

                            if (nr.Equals(olderNr))
                            {
                                nrWithRows.Add(nr);
                                break;
                            }
                        }
                        else if (rno is BaseIpRadio)
                        {
                            int Image = IMAGE_IPSERIES;
                            nr = new NetworkRadio(rno.RadioNetwork.Name, rno.ID, Image);

                            if (nr.Equals(olderNr))
                            {
                                nrWithRows.Add(nr);
                                break;
                            }
                        }
                    }
                }

                // Example: keys A, B and C are tracked and radios are listed for A and C. removeMe
                // holds A, B and C, nrWithRows holds A and C, and after this loop only B is left
                // to remove.
                foreach (NetworkRadio nro in m_rh.Keys)
                {
                    if (nrWithRows.Contains(nro))
                        removeMe.Remove(nro);
                }

                //finally remove the radios that need to go
                foreach (NetworkRadio remove in removeMe)
                {
                    m_rh.Remove(remove);
                    updatedChart = true;
                }

                //update the list view
                if (updatedChart)
                {
                    // Views are reloaded only when something changed; otherwise ProcessDiagnostics
                    // updates single rows through UpdateDataView. This runs inside the lock. When
                    // called from the poll thread, though, the reload delegates are queued with
                    // BeginInvoke and run later on the UI thread, outside the lock.
                    ReloadDataView(radios);
                    ReloadChartView();
                }
            }
        }
        
        /// <summary>
        /// Clears the table and rebuilds every row from m_rh and the given radio list. Each row has
        /// 19 cells in column order: device, network, SSID, MAC, IP, channel, bandwidth, frequency,
        /// rate, eight history cells (RSSI, child RSSI, temperature, voltage, VSWR, SNR, TxCCQ,
        /// RxCCQ), last queried and uptime. Below an IP radio's row come its client rows, then its
        /// dynamic slot rows with their clients, then its embedded radios.
        /// </summary>
        private void ReloadDataView(List<RadioNetworkObject> radios)
        {
            #region invoker
            // The work is wrapped in a delegate so it can be passed to the UI thread when called
            // from the poll thread; the end of the method chooses.
            MethodInvoker mi = delegate
            {
                #endregion

                ShowCommonColumns(radios);

                _listView.BeginUpdate();

                // Embedded progress bars are removed along with the rows, so the bars added below
                // start from an empty list.
                _listView.ClearEmbeddedControls();
                _listView.Items.Clear();

                foreach (NetworkRadio nrTemp in m_rh.Keys)
                {
                    // A tracked key whose radio is no longer in the list gets no row: radio stays
                    // null and both blocks below are skipped.
                    RadioNetworkObject radio = radios.Find(delegate(RadioNetworkObject x) { return (x.ID == nrTemp.Radio) && (x.RadioNetwork.Name == nrTemp.Network); });

                    if (radio != null)
                    {
                        // Display mode 1 is "Selected": only rows related to the radio, network or
                        // folder selected in the explorer are kept.
                        if (toolStripComboBoxDisplayMode.SelectedIndex == 1)
                        {
                            if (m_rnoSelected != null)
                            {
                                // Only the selected radio passes. If it is embedded in another IP
                                // radio, radio is replaced by its host, found by MAC address, so
                                // the host row and its embedded rows are drawn instead.
                                if (m_rnoSelected.ID != nrTemp.Radio || m_rnoSelected.RadioNetwork.Name != nrTemp.Network)
                                    continue;

                                if (radio is BaseIpRadio)
                                {
                                    //dont show embedded IP radios
                                    BaseIpRadio bir = (radio as BaseIpRadio);
                                    if (bir.EmbeddedIn != string.Empty)
                                    {
                                        List<RadioNetworkObject> IpRadios = radios.FindAll(delegate(RadioNetworkObject x) { return x is BaseIpRadio; });
                                        radio = IpRadios.Find(delegate(RadioNetworkObject x) { return (x as BaseIpRadio).MacAddress == bir.EmbeddedIn; });
                                    }
                                }
                            }
                            else if (m_rnSelected != null)
                            {
                                // With a network selected, every radio of that network passes
                                // except embedded IP radios, which appear under their host.
                                if (m_rnSelected.Name != nrTemp.Network)
                                    continue;

                                if (radio is BaseIpRadio)
                                {
                                    //dont show embedded IP radios
                                    BaseIpRadio bir = (radio as BaseIpRadio);
                                    if (bir.EmbeddedIn != string.Empty)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else if (m_selectedFolder != string.Empty)
                            {
                                // With a folder selected, radios in that folder or any sub folder
                                // pass. Example: folder Site matches Site and Site\North but not
                                // Site2, because of the added backslash. An embedded radio is
                                // replaced by its host and skipped if the host row is already
                                // listed.
                                if (!radio.SubFolder.Equals(m_selectedFolder) && !radio.SubFolder.StartsWith(m_selectedFolder + @"\"))
                                    continue;

                                if (radio is BaseIpRadio)
                                {
                                    //dont show embedded IP radios
                                    BaseIpRadio bir = (radio as BaseIpRadio);
                                    if (bir.EmbeddedIn != string.Empty)
                                    {
                                        List<RadioNetworkObject> IpRadios = radios.FindAll(delegate(RadioNetworkObject x) { return x is BaseIpRadio; });
                                        radio = IpRadios.Find(delegate(RadioNetworkObject x) { return (x as BaseIpRadio).MacAddress == bir.EmbeddedIn; });
                                        bool parentShown = false;
                                        foreach (ListViewItem lvi in _listView.Items)
                                        {
                                            if (lvi.Text == radio.ID)
                                            {
                                                parentShown = true;
                                                break;
                                            }
                                        }

                                        if (parentShown)
                                            continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //dont show embedded IP radios
                            if (radio is BaseIpRadio)
                            {
                                // In All mode, embedded IP radios never get a top-level row; they
                                // are drawn under their host further down.
                                BaseIpRadio bir = (radio as BaseIpRadio);
                                if (bir.EmbeddedIn != string.Empty)
                                    continue;
                            }
                        }
                    }

                    // radio can still be null here when the host of a selected embedded radio was
                    // not found; such keys get no row.
                    if (radio != null)
                    {
                        ParametersHistory ph = m_rh[nrTemp];

                        if (radio is BaseIpRadio)
                        {
                            BaseIpRadio birE = radio as BaseIpRadio;

                            //dont show embedded IP radios
                            if (birE.EmbeddedIn != string.Empty)
                                continue;

                            // Top-level IP radio row. The first cell is the ID with the key's
                            // icon, and the remaining cells are added strictly in column order, so
                            // adding or dropping one cell shifts every later column.
                            ListViewItem lvi = new ListViewItem(birE.ID, nrTemp.ImageIndex);
                            lvi.SubItems.Add(nrTemp.Network);

                            // Where the SSID comes from depends on the sub-template. Template Id
                            // 5000 reads Carrier_APN; other templates read Radio_NetWork_Name,
                            // then RadioNetworkName. If none is found the cell shows "-".
                            string Ssid = "-";
                            if (birE.SubTemplate.Id == 5000)
                            {
                                CustomizedAttribute caSsid = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_APN"; });
                                if (caSsid != null)
                                    Ssid = caSsid.Value;
                            }
                            else
                            {
                                //support legacy rxn
                                CustomizedAttribute ca = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Radio_NetWork_Name"; });
                                if (ca != null)
                                    Ssid = ca.Value;
                                else//support MMC
                                {
                                    CustomizedAttribute ca2 = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "RadioNetworkName"; });
                                    if (ca2 != null)
                                        Ssid = ca2.Value;
                                }
                            }
                            lvi.SubItems.Add(Ssid);

                            lvi.SubItems.Add(birE.MacAddress);
                            lvi.SubItems.Add(birE.IpAddress);

                            //channel
                            string val;
                           
                            // The channel comes from the attribute named by diagnostic item 5.
                            // Template 5000 shows that value unchanged. Other templates split it
                            // on '-': two parts keep the first, any other number of parts shows
                            // "-". Example: "36-5180MHz" gives channel 36.
                            if (birE.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                            {
                                val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == birE.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                if (birE.SubTemplate.Id == 5000)
                                {

                                }
                                else
                                {
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[0];
                                        else
                                            val = "-";
                                    }
                                }

                                lvi.SubItems.Add(val == string.Empty ? "-" : val);
                            }
                            else
                                lvi.SubItems.Add("-");

                            //bandwidth
                            if (birE.SubTemplate.DiagnosticItems[7].Name != string.Empty)
                            {
                                // Bandwidth is shown as stored, from the attribute named by item
                                // 7; an empty value shows "-".
                                val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == birE.SubTemplate.DiagnosticItems[7].Name; }).Value;
                                lvi.SubItems.Add(val == string.Empty ? "-" : val);
                            }
                            else
                                lvi.SubItems.Add("-");

                            //frequency
                            if (birE.SubTemplate.Id == 5000)
                            {
                                // Template 5000 shows Carrier_Frequency_Band. Other templates take
                                // the second part of item 5's value: "36-5180MHz" gives 5180MHz. A
                                // value without exactly one '-' is shown whole, and "0MHz" is
                                // shown as "-".
                                CustomizedAttribute ca = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_Frequency_Band"; });
                                if ((ca != null) && (ca.Value != null))
                                    lvi.SubItems.Add(ca.Value == string.Empty ? "-" : ca.Value);
                                else
                                    lvi.SubItems.Add("-");
                            }
                            else
                            {
                                if (birE.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == birE.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[1];

                                        if (val == "0MHz")
                                            val = string.Empty;
                                    }
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");
                            }
                            //connection rate
                            if (birE.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name != string.Empty)
                            {
                                // The rate comes from the attribute named by item
                                // INDEX_CONNECTIONRATE, as stored.
                                val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == birE.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name; }).Value;
                                lvi.SubItems.Add(val == string.Empty ? "-" : val);
                            }
                            else
                                lvi.SubItems.Add("-");

                            // Red text marks a radio the last query could not reach.
                            // UpdateDataView resets the colour on the next result.
                            if (!birE.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;

                            // Adds one cell per history entry. dtlast ends as the timestamp
                            // returned for the last entry, which is MinValue when that entry has
                            // no samples, even if earlier entries have some.
                            DateTime dtlast = DateTime.MinValue;
                            foreach (HistoricalData hd in ph)
                            {
                                dtlast = AddDataViewItem(lvi, hd, nrTemp.ImageIndex);
                            }

                            //fill up the remaining columns
                            for (int i = ph.Count; i < 8; i++)
                            {
                                // Pads the history cells to eight so the last-queried and uptime
                                // cells land in their own columns. Example: a five-entry history
                                // gets three "-" cells. The columns line up only while a history
                                // holds at most eight entries.
                                AddDataViewItem(lvi, new HistoricalData(""), IMAGE_REMOTE);
                            }

                            // Last queried is shown as month/day and 24-hour time; with no
                            // timestamp it shows "-".
                            if (dtlast != DateTime.MinValue)
                                lvi.SubItems.Add(dtlast.ToString("MM/dd HH:mm"));
                            else
                                lvi.SubItems.Add("-");

                            // Uptime is shown as stored in the Uptime attribute.
                            lvi.SubItems.Add(birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Uptime"; }).Value);

                            _listView.Items.Add(lvi);
                            // The row was just appended, so its index is Count - 1. These calls
                            // turn numeric RSSI, child RSSI, SNR and CCQ cells into embedded bars.
                            UpdateRssiField(_listView.Items.Count - 1);
                            UpdateChildRssiField(_listView.Items.Count - 1);
                            UpdateSnrField(_listView.Items.Count - 1);
                            UpdateCcqField(_listView.Items.Count - 1);

                            //additional rows may need to be added if radio is in AP mode with client radios
                            CustomizedAttribute caInfo = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == birE.SubTemplate.AssociationInfo; });
                            if (caInfo != null)
                            {
                                // Each client associated with this radio gets a row indented by
                                // two. The clients are parsed from the attribute named by the
                                // sub-template's AssociationInfo. The row's Tag holds the host
                                // MAC; UpdateDataView uses it to find and replace these rows, and
                                // the selection handler uses it to walk up to the host.
                                AssociationInfos assocInfos = AssociationInfos.Parse(caInfo.Value);
                                int iRadioCounter = 0;
                                foreach (AssociationInfo ai in assocInfos)
                                {
                                    // A client found in the network keeps its device ID and shows
                                    // the network name. Unknown clients are numbered per host:
                                    // Connection 1, Connection 2, and so on.
                                    string deviceId = birE.RadioNetwork.FindRadio(ai.MacAddress);
                                    string deviceNetwork = "-";

                                    if (deviceId == string.Empty)
                                        deviceId = string.Format("Connection {0}", ++iRadioCounter);
                                    else
                                        deviceNetwork = birE.RadioNetwork.Name;

                                    // The client's IP address comes from the main form's IP info
                                    // list, which stores MACs without colons; hence the Replace.
                                    IPInfo ipInfo = _mainForm._IpInfos.Find(delegate(IPInfo x) { return x.MacAddress == ai.MacAddress.Replace(":", ""); });

                                    lvi = new ListViewItem(deviceId, IMAGE_WIRELESS);
                                    lvi.IndentCount = 2;
                                    lvi.ForeColor = birE.Accessible ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
                                    lvi.Tag = birE.MacAddress;
                                    lvi.SubItems.Add(deviceNetwork);
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add(ai.MacAddress);
                                    lvi.SubItems.Add(ipInfo == null ? "-" : ipInfo.IPAddress);
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    // Only the receive rate is shown for these clients. RSSI goes
                                    // to the RSSI column, and the remaining cells are "-" so the
                                    // row still has 19 cells.
                                    lvi.SubItems.Add(ai.RateRx + "bps");
                                    lvi.SubItems.Add(ai.Rssi.ToString());
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");

                                    _listView.Items.Add(lvi);
                                    UpdateRssiField(_listView.Items.Count - 1);
                                    UpdateChildRssiField(_listView.Items.Count - 1);
                                    UpdateSnrField(_listView.Items.Count - 1);
                                    UpdateCcqField(_listView.Items.Count - 1);
                                }
                            }

                            // Each dynamic radio slot gets a row indented once. Its label is the
                            // slot number plus one, the ID and the operation mode, so slot 0 is
                            // shown as 1.
                            foreach (DynamicRadio dr in birE.DynamicRadios)
                            {
                                string ssid = "-";
                                CustomizedAttribute caDynSsid = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == string.Format("Radio{0}NetworkName", dr.SlotId); });
                                if (caDynSsid != null)
                                    ssid = caDynSsid.Value;

                                string radioOpMode = "-";
                                CustomizedAttribute caRadioOperationMode = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == string.Format("Radio{0}OperationMode", dr.SlotId); });
                                if (caRadioOperationMode != null)
                                    radioOpMode = caRadioOperationMode.Value;

                                lvi = new ListViewItem(string.Format("{0}. {1} ({2})", dr.SlotId + 1, dr.ID, radioOpMode), IMAGE_EMBEDDED);
                                lvi.IndentCount = 1;

                                // Grey marks a slot with no MAC address and red marks an
                                // unreachable host; red takes precedence.
                                lvi.ForeColor = System.Drawing.SystemColors.WindowText;
                                if (!birE.Accessible)
                                    lvi.ForeColor = System.Drawing.Color.Red;
                                else if (dr.MacAddress == string.Empty)
                                    lvi.ForeColor = System.Drawing.Color.DimGray;

                                lvi.SubItems.Add(birE.RadioNetwork.Name);
                                lvi.SubItems.Add(ssid);
                                lvi.SubItems.Add(dr.MacAddress);
                                lvi.SubItems.Add("-");

                                //channel
                                if (dr.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    // Dynamic radios read the host's attribute list. Their
                                    // sub-template names contain [SlotId], which is replaced by
                                    // the slot number to get the slot's own attribute. Channel and
                                    // frequency are split from that value as for the host.
                                    val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[5].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[0];
                                        else
                                            val = "-";
                                    }

                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //bandwidth
                                if (dr.SubTemplate.DiagnosticItems[7].Name != string.Empty)
                                {
                                    val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[7].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //frequency
                                if (dr.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[5].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[1];

                                        if (val == "0MHz")
                                            val = string.Empty;
                                    }
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //connection rate
                                if (dr.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name != string.Empty)
                                {
                                    val = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                // All eight history cells are "-" for slot rows, so no bars are
                                // refreshed for them.
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");
                                lvi.SubItems.Add("-");

                                // The slot row shows the host's dtlast from above as its
                                // last-queried time.
                                if (dtlast != DateTime.MinValue)
                                    lvi.SubItems.Add(dtlast.ToString("MM/dd HH:mm"));
                                else
                                    lvi.SubItems.Add("-");

                                lvi.SubItems.Add(birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Uptime"; }).Value);

                                // The Tag "<host MAC>_<slot>" marks the slot row and its client
                                // rows; UpdateDataView searches for it to refresh the slot.
                                lvi.Tag = string.Format("{0}_{1}", birE.MacAddress, dr.SlotId);
                                _listView.Items.Add(lvi);

                                //additional rows may need to be added if radio is in AP mode with client radios
                                CustomizedAttribute caInfo2 = birE.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.AssociationInfo.Replace("[SlotId]", dr.SlotId.ToString()); });
                                if (caInfo2 != null)
                                {
                                    // Client rows of a slot show the Tx/Rx rate in Mbps, RSSI, SNR
                                    // and both CCQ values. They carry the same tag as the slot
                                    // row.
                                    AssociationInfos assocInfos = AssociationInfos.Parse(caInfo2.Value, 1);
                                    int iRadioCounter = 0;
                                    foreach (AssociationInfo ai in assocInfos)
                                    {
                                        string deviceId = birE.RadioNetwork.FindRadio(ai.MacAddress);
                                        string deviceNetwork = "-";

                                        if (deviceId == string.Empty)
                                            deviceId = string.Format("Connection {0}", ++iRadioCounter);
                                        else
                                            deviceNetwork = birE.RadioNetwork.Name;

                                        IPInfo ipInfo = _mainForm._IpInfos.Find(delegate(IPInfo x) { return x.MacAddress == ai.MacAddress.Replace(":", ""); });

                                        lvi = new ListViewItem(deviceId, IMAGE_WIRELESS);
                                        lvi.IndentCount = 2;
                                        lvi.ForeColor = birE.Accessible ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
                                        lvi.Tag = string.Format("{0}_{1}", birE.MacAddress, dr.SlotId);
                                        lvi.SubItems.Add(deviceNetwork);
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add(ai.MacAddress);
                                        lvi.SubItems.Add(ipInfo == null ? "-" : ipInfo.IPAddress);
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add(ai.RateTx + "/" + ai.RateRx + " Mbps");
                                        lvi.SubItems.Add(ai.Rssi.ToString());
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add(ai.Snr.ToString());
                                        lvi.SubItems.Add(ai.CcqTx.ToString());
                                        lvi.SubItems.Add(ai.CcqRx.ToString());
                                        lvi.SubItems.Add("-");
                                        lvi.SubItems.Add("-");

                                        _listView.Items.Add(lvi);
                                        UpdateRssiField(_listView.Items.Count - 1);
                                        UpdateChildRssiField(_listView.Items.Count - 1);
                                        UpdateSnrField(_listView.Items.Count - 1);
                                        UpdateCcqField(_listView.Items.Count - 1);
                                    }

                                }
                            }

                            // Embedded radios of this host are the IP radios of the same network
                            // whose EmbeddedIn equals the host MAC. They were skipped as top-level
                            // rows and are drawn here.
                            List<RadioNetworkObject> fragBirs = radios.FindAll(delegate(RadioNetworkObject x) { return x is BaseIpRadio; });
                            List<RadioNetworkObject> fragRadios = fragBirs.FindAll(delegate(RadioNetworkObject x) { return (x as BaseIpRadio).EmbeddedIn == birE.MacAddress; });
                            fragRadios = fragRadios.FindAll(delegate(RadioNetworkObject x) { return (x as BaseIpRadio).RadioNetwork.Name == birE.RadioNetwork.Name; });

                            foreach (RadioNetworkObject fragRadio in fragRadios)
                            {
                                // Their history is looked up with IMAGE_EMBEDDED as the image part
                                // of the key.
                                ParametersHistory phFragRadio = m_rh[new NetworkRadio(fragRadio.RadioNetwork.Name, fragRadio.ID, IMAGE_EMBEDDED)];
                                BaseIpRadio ir = fragRadio as BaseIpRadio;

                                string ssid = "-";
                                if (ir.SubTemplate.Id == 5000)
                                {
                                    CustomizedAttribute caSsidInner = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_APN"; });
                                    if (caSsidInner != null)
                                        ssid = caSsidInner.Value;
                                }
                                else
                                {
                                    //support legacy rxn
                                    CustomizedAttribute ca = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Radio_NetWork_Name"; });
                                    if (ca != null)
                                        ssid = ca.Value;
                                }

                                // The three-character "6. " prefix is stripped again when rows are
                                // matched to radios: by Substring(3) in UpdateDataView and the
                                // selection handler, and by Replace in UpdateView. Embedded rows
                                // get no Tag, so UpdateDataView treats them as radio rows.
                                lvi = new ListViewItem("6. " + ((RadioNetworkObject)ir).ID, IMAGE_EMBEDDED);
                                lvi.IndentCount = 1;
                                
                                lvi.SubItems.Add(((RadioNetworkObject)ir).RadioNetwork.Name);
                                lvi.SubItems.Add(ssid);
                                lvi.SubItems.Add(ir.MacAddress);
                                lvi.SubItems.Add(((RadioNetworkObject)ir).IpAddress);

                                //channel
                                if (ir.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    val = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == ir.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[0];
                                        else
                                            val = "-";
                                    }
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //bandwidth
                                if (ir.SubTemplate.DiagnosticItems[7].Name != string.Empty)
                                {
                                    val = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == ir.SubTemplate.DiagnosticItems[7].Name; }).Value;
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //frequency
                                if (ir.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    val = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == ir.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[1];

                                        if (val == "0MHz")
                                            val = string.Empty;
                                    }
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                //connection rate
                                if (ir.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name != string.Empty)
                                {
                                    val = ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == ir.SubTemplate.DiagnosticItems[INDEX_CONNECTIONRATE].Name; }).Value;
                                    lvi.SubItems.Add(val == string.Empty ? "-" : val);
                                }
                                else
                                    lvi.SubItems.Add("-");

                                // Same eight history cells and padding as the host row, taken from
                                // the embedded radio's own history.
                                DateTime dtLastQueriedTemp = DateTime.MinValue;
                                foreach (HistoricalData hd in phFragRadio)
                                {
                                    dtLastQueriedTemp = AddDataViewItem(lvi, hd, IMAGE_EMBEDDED);
                                }

                                //fill up the remaining columns
                                for (int i2 = phFragRadio.Count; i2 < 8; i2++)
                                {
                                    AddDataViewItem(lvi, new HistoricalData(""), IMAGE_EMBEDDED);
                                }

                                if (dtlast != DateTime.MinValue)
                                    lvi.SubItems.Add(dtlast.ToString("MM/dd HH:mm"));
                                else
                                    lvi.SubItems.Add("-");

                                lvi.SubItems.Add(ir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Uptime"; }).Value);

                                _listView.Items.Add(lvi);
                                UpdateRssiField(_listView.Items.Count - 1);
                                UpdateChildRssiField(_listView.Items.Count - 1);
                                UpdateSnrField(_listView.Items.Count - 1);
                                UpdateCcqField(_listView.Items.Count - 1);
                            }
                        }
                        else if (radio is BasePicoRadio)
                        {
                            // Pico radio rows: device and network, "-" for SSID, the MAC, then "-"
                            // for the IP to rate cells, followed by history cells, last queried
                            // and uptime.
                            BasePicoRadio bprE = radio as BasePicoRadio;

                            ListViewItem lvi = new ListViewItem(nrTemp.Radio, nrTemp.ImageIndex);
                            lvi.SubItems.Add(nrTemp.Network);

                            lvi.SubItems.Add("-");

                            // Utils turns the MAC byte array into a string and formats it as a MAC
                            // address.
                            lvi.SubItems.Add(Utils.FormatMac(Utils.ByteArrayToString(bprE.MacAddress)));

                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");

                            if (!bprE.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;

                            DateTime dtlast = DateTime.MinValue;
                            foreach (HistoricalData hd in ph)
                            {
                                dtlast = AddDataViewItem(lvi, hd, nrTemp.ImageIndex);
                            }

                            //fill up the remaining columns
                            for (int i = ph.Count; i < 8; i++)
                            {
                                AddDataViewItem(lvi, new HistoricalData(""), IMAGE_REMOTE);
                            }

                            if (dtlast != DateTime.MinValue)
                                lvi.SubItems.Add(dtlast.ToString("MM/dd HH:mm"));
                            else
                                lvi.SubItems.Add("-");

                            // Uptime is decoded from the first attribute whose key contains
                            // MasterSysTime; it is "-" when no key does.
                            string uptime = "-";
                            for (int x = 0; x < bprE.CustomizedAttribute.Count; x++)
                                if (((string)bprE.CustomizedAttribute.GetKey(x)).Contains("MasterSysTime"))
                                {
                                    uptime = Utils.DecodeUptime(((string)bprE.CustomizedAttribute[bprE.CustomizedAttribute.GetKey(x)]));
                                    break;
                                }

                            lvi.SubItems.Add(uptime);

                            _listView.Items.Add(lvi);
                        }
                        else
                        {
                            // Classic radio rows fill only device and network before the history
                            // cells; their uptime is "-".
                            BaseRadio birE = radio as BaseRadio;

                            ListViewItem lvi = new ListViewItem(nrTemp.Radio, nrTemp.ImageIndex);
                            lvi.SubItems.Add(nrTemp.Network);

                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");
                            lvi.SubItems.Add("-");

                            if (!birE.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;

                            DateTime dtlast = DateTime.MinValue;
                            foreach (HistoricalData hd in ph)
                            {
                                dtlast = AddDataViewItem(lvi, hd, nrTemp.ImageIndex);
                            }

                            //fill up the remaining columns
                            for (int i = ph.Count; i < 8; i++)
                            {
                                AddDataViewItem(lvi, new HistoricalData(""), IMAGE_REMOTE);
                            }

                            if (dtlast != DateTime.MinValue)
                                lvi.SubItems.Add(dtlast.ToString("MM/dd HH:mm"));
                            else
                                lvi.SubItems.Add("-");

                            lvi.SubItems.Add("-");

                            _listView.Items.Add(lvi);
                        }
                    }
                }

                _listView.EndUpdate();
                #region invoker
            };
            // Off the UI thread, the delegate is queued and the caller goes on without waiting;
            // the delegate then reads radios and m_rh as they are when it runs. On the UI thread
            // it runs at once.
            if (_listView.InvokeRequired)
                _listView.BeginInvoke(mi);
            else
                mi();
            #endregion

        }

        /// <summary>
        /// Shows the RSSI cell as a bar from 0 to 60. Negative values are shifted by 110, positive
        /// ones by 95, then clamped to that range. Examples: -70 gives 40, -255 gives 0 with the
        /// text N/A, and 255 gives 60 with N/A. A value of 0 leaves any existing bar unchanged.
        /// Text that is not a whole number, such as "-", removes the bar.
        /// </summary>
        private void UpdateRssiField(int row)
        {
            ListViewItem lvi = _listView.Items[row];

            string strVal = lvi.SubItems[colRssi.Index].Text;
            int iVal;
            if (int.TryParse(strVal, out iVal))
            {
                if (iVal < 0)
                {

                    // Reuses the bar already embedded in this cell or embeds a new one, so a cell
                    // never holds more than one bar.
                    Control c = _listView.GetEmbeddedControl(lvi, colRssi.Index);

                    if (c == null)
                    {
                        //add the bar
                        SmoothProgressBar spbTemp = new SmoothProgressBar();
                        spbTemp.IncreaseOnly = false;
                        spbTemp.Minimum = 0;
                        spbTemp.Maximum = 60;
                        spbTemp.Threshold = 6;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 110));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == -255)
                            spbTemp.Text = "N/A";

                        _listView.AddEmbeddedControl(spbTemp, colRssi.Index, row);
                    }
                    else
                    {

                        SmoothProgressBar spbTemp = c as SmoothProgressBar;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 110));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == -255)
                            spbTemp.Text = "N/A";
                    }
                }
                else if (iVal > 0)
                {

                    Control c = _listView.GetEmbeddedControl(lvi, colRssi.Index);

                    if (c == null)
                    {
                        //add the bar
                        SmoothProgressBar spbTemp = new SmoothProgressBar();
                        spbTemp.IncreaseOnly = false;
                        spbTemp.Minimum = 0;
                        spbTemp.Maximum = 60;
                        spbTemp.Threshold = 6;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 95));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == 255)
                            spbTemp.Text = "N/A";

                        _listView.AddEmbeddedControl(spbTemp, colRssi.Index, row);
                    }
                    else
                    {

                        SmoothProgressBar spbTemp = c as SmoothProgressBar;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 95));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == 255)
                            spbTemp.Text = "N/A";
                    }
                }
            }
            else
            {
                Control c = _listView.GetEmbeddedControl(lvi, colRssi.Index);
                if (c != null)
                {
                    _listView.RemoveEmbeddedControl(c);
                }
            }
        }

        /// <summary>
        /// Same bar rules as UpdateRssiField, applied to the child RSSI column.
        /// </summary>
        private void UpdateChildRssiField(int row)
        {
            ListViewItem lvi = _listView.Items[row];

            string strVal = lvi.SubItems[colChildRssi.Index].Text;
            int iVal;
            if (int.TryParse(strVal, out iVal))
            {
                if (iVal < 0)
                {

                    Control c = _listView.GetEmbeddedControl(lvi, colChildRssi.Index);

                    if (c == null)
                    {
                        //add the bar
                        SmoothProgressBar spbTemp = new SmoothProgressBar();
                        spbTemp.IncreaseOnly = false;
                        spbTemp.Minimum = 0;
                        spbTemp.Maximum = 60;
                        spbTemp.Threshold = 6;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 110));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == -255)
                            spbTemp.Text = "N/A";

                        _listView.AddEmbeddedControl(spbTemp, colChildRssi.Index, row);
                    }
                    else
                    {

                        SmoothProgressBar spbTemp = c as SmoothProgressBar;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 110));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == -255)
                            spbTemp.Text = "N/A";
                    }
                }
                else if (iVal > 0)
                {

                    Control c = _listView.GetEmbeddedControl(lvi, colChildRssi.Index);

                    if (c == null)
                    {
                        //add the bar
                        SmoothProgressBar spbTemp = new SmoothProgressBar();
                        spbTemp.IncreaseOnly = false;
                        spbTemp.Minimum = 0;
                        spbTemp.Maximum = 60;
                        spbTemp.Threshold = 6;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 95));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == 255)
                            spbTemp.Text = "N/A";

                        _listView.AddEmbeddedControl(spbTemp, colChildRssi.Index, row);
                    }
                    else
                    {

                        SmoothProgressBar spbTemp = c as SmoothProgressBar;
                        spbTemp.Value = Math.Max(0, Math.Min(60, iVal + 95));
                        spbTemp.Text = iVal.ToString();
                        if (iVal == 255)
                            spbTemp.Text = "N/A";
                    }
                }
            }
            else
            {
                Control c = _listView.GetEmbeddedControl(lvi, colChildRssi.Index);
                if (c != null)
                {
                    _listView.RemoveEmbeddedControl(c);
                }
            }
        }

        /// <summary>
        /// SNR bar from 0 to 30, with the value clamped: 25 stays 25, 40 shows 30 and -3 shows 0.
        /// Text that is not a whole number removes the bar.
        /// </summary>
        private void UpdateSnrField(int row)
        {
            ListViewItem lvi = _listView.Items[row];

            string strVal = lvi.SubItems[colSnr.Index].Text;
            int iVal;
            if (int.TryParse(strVal, out iVal))
            {
                Control c = _listView.GetEmbeddedControl(lvi, colSnr.Index);
                if (c == null)
                {
                    //add the bar
                    SmoothProgressBar spbTemp = new SmoothProgressBar();
                    spbTemp.IncreaseOnly = false;
                    spbTemp.Minimum = 0;
                    spbTemp.Maximum = 30;
                    spbTemp.Threshold = 3;
                    spbTemp.Value = Math.Max(0, Math.Min(30, iVal));
                    spbTemp.Text = iVal.ToString();

                    _listView.AddEmbeddedControl(spbTemp, colSnr.Index, row);
                }
                else
                {

                    SmoothProgressBar spbTemp = c as SmoothProgressBar;
                    spbTemp.Value = Math.Max(0, Math.Min(30, iVal));
                    spbTemp.Text = iVal.ToString();
                }
            }
            else
            {
                Control c = _listView.GetEmbeddedControl(lvi, colSnr.Index);
                if (c != null)
                {
                    _listView.RemoveEmbeddedControl(c);
                }
            }
        }

        /// <summary>
        /// Tx and Rx CCQ bars from 0 to 100. Each value is clamped, and each bar is removed when
        /// its cell is not a whole number.
        /// </summary>
        private void UpdateCcqField(int row)
        {
            ListViewItem lvi = _listView.Items[row];

            int iVal;
            string strVal = lvi.SubItems[colCcqTx.Index].Text;
            if (int.TryParse(strVal, out iVal))
            {
                Control c = _listView.GetEmbeddedControl(lvi, colCcqTx.Index);
                if (c == null)
                {
                    //add the bar
                    SmoothProgressBar spbTemp = new SmoothProgressBar();
                    spbTemp.IncreaseOnly = false;
                    spbTemp.Minimum = 0;
                    spbTemp.Maximum = 100;
                    spbTemp.Threshold = 10;
                    spbTemp.Value = Math.Max(0, Math.Min(100, iVal));
                    spbTemp.Text = iVal.ToString();

                    _listView.AddEmbeddedControl(spbTemp, colCcqTx.Index, row);
                }
                else
                {

                    SmoothProgressBar spbTemp = c as SmoothProgressBar;
                    spbTemp.Value = Math.Max(0, Math.Min(100, iVal));
                    spbTemp.Text = iVal.ToString();
                }
            }
            else
            {
                Control c = _listView.GetEmbeddedControl(lvi, colCcqTx.Index);
                if (c != null)
                {
                    _listView.RemoveEmbeddedControl(c);
                }
            }

            strVal = lvi.SubItems[colCcqRx.Index].Text;
            if (int.TryParse(strVal, out iVal))
            {
                Control c = _listView.GetEmbeddedControl(lvi, colCcqRx.Index);
                if (c == null)
                {
                    //add the bar
                    SmoothProgressBar spbTemp = new SmoothProgressBar();
                    spbTemp.IncreaseOnly = false;
                    spbTemp.Minimum = 0;
                    spbTemp.Maximum = 100;
                    spbTemp.Threshold = 10;
                    spbTemp.Value = Math.Max(0, Math.Min(100, iVal));
                    spbTemp.Text = iVal.ToString();
                    _listView.AddEmbeddedControl(spbTemp, colCcqRx.Index, row);
                }
                else
                {

                    SmoothProgressBar spbTemp = c as SmoothProgressBar;
                    spbTemp.Value = Math.Max(0, Math.Min(100, iVal));
                    spbTemp.Text = iVal.ToString();
                }
            }
            else
            {
                Control c = _listView.GetEmbeddedControl(lvi, colCcqRx.Index);
                if (c != null)
                {
                    _listView.RemoveEmbeddedControl(c);
                }
            }
        }

        /// <summary>
        /// Appends one history cell: the most recent value as text, or "-" for NaN or an empty
        /// history. The cell's Tag is the attribute name. Returns the most recent timestamp, or
        /// MinValue when there are no samples.
        /// </summary>
        private DateTime AddDataViewItem(ListViewItem lvi, HistoricalData hd, int imageIndex)
        {
            DateTime ret = DateTime.MinValue;

            if (hd.Count > 0)
            {
                // ProcessDiagnostics stores NaN for missing, zero, null-ruled or failed readings,
                // so those show as "-".
                double val = (hd.GetMostRecentValue()).Value;
                ret = (hd.GetMostRecentValue()).Timestamp;

                ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem();
                
                if (Double.IsNaN(val))
                {
                    lvsi.Text = "-";
                }
                else
                {
                    lvsi.Text = val.ToString();
                }
                lvi.SubItems.Add(lvsi);
                lvsi.Tag = hd.AttributeName;
            }
            else
            {
                ListViewItem.ListViewSubItem lvsi = lvi.SubItems.Add("-");
                lvsi.Tag = hd.AttributeName;
            }

            return ret;
        }

        /// <summary>
        /// Refreshes one radio's row in place after a query, without rebuilding the table. It finds
        /// the first untagged row whose device and network cells match the key and updates it. For
        /// an IP radio it also refreshes the dynamic slot rows and replaces all client rows.
        /// </summary>
        private void UpdateDataView(NetworkRadio nr, RadioNetworkObject radio)
        {
            #region invoker
            MethodInvoker mi = delegate
            {
                #endregion

                _listView.BeginUpdate();

                for (int i = 0; i < _listView.Items.Count; i++)
                {
                    ListViewItem lvi = _listView.Items[i];

                    string rowHeadingRadio;

                    // Embedded rows carry the "6. " prefix; skipping three characters gives the
                    // ID.
                    if (lvi.ImageIndex == IMAGE_EMBEDDED)
                        rowHeadingRadio = lvi.SubItems[0].Text.Substring(3);
                    else
                        rowHeadingRadio = lvi.SubItems[0].Text;

                    // Requiring a null Tag limits the match to radio rows, because client and slot
                    // rows carry tags.
                    if (lvi.Tag == null && rowHeadingRadio == nr.Radio && lvi.SubItems[1].Text == nr.Network)
                    {
                        BaseIpRadio bir = null;
                        BaseRadio br = null;
                        BasePicoRadio bpr = null;
                        // The colour is reset first, so a radio that can be reached again loses
                        // its red text.
                        lvi.ForeColor = System.Drawing.SystemColors.WindowText;
                        if (radio is BaseIpRadio)
                        {
                            bir = radio as BaseIpRadio;
                            if (!bir.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;
                        }
                        else if (radio is BaseRadio)
                        {
                            br = radio as BaseRadio;
                            if (!br.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;
                        }
                        else if (radio is BasePicoRadio)
                        {
                            bpr = radio as BasePicoRadio;
                            if (!bpr.Accessible)
                                lvi.ForeColor = System.Drawing.Color.Red;
                        }

                        // IP radio text cells follow the same rules as in ReloadDataView. Unlike
                        // there, a cell whose diagnostic item has no name is left as it is instead
                        // of being set to "-".
                        if (radio is BaseIpRadio)
                        {
                            string ssid = "-";

                            if (bir.SubTemplate.Id == 5000)
                            {
                                CustomizedAttribute caSsid = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_APN"; });
                                if (caSsid != null)
                                    ssid = caSsid.Value;
                            }
                            else
                            {
                                //support legacy rxn
                                CustomizedAttribute ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Radio_NetWork_Name"; });
                                if (ca != null)
                                    ssid = ca.Value;
                                else//support MMC
                                {
                                    CustomizedAttribute ca2 = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "RadioNetworkName"; });
                                    if (ca2 != null)
                                        ssid = ca2.Value;
                                }
                            }
                            lvi.SubItems[colSsid.Index].Text = ssid == string.Empty ? "-" : ssid;

                            string val;

                            if (bir.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                            {
                                val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                if (bir.SubTemplate.Id == 5000)
                                {

                                }
                                else
                                {
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[0];
                                        else
                                            val = "-";
                                    }
                                }
                                lvi.SubItems[colChannel.Index].Text = val == string.Empty ? "-" : val;
                            }
                            if (bir.SubTemplate.DiagnosticItems[7].Name != string.Empty)
                            {
                                val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.DiagnosticItems[7].Name; }).Value;

                                lvi.SubItems[colBandwidth.Index].Text = val == string.Empty ? "-" : val;
                            }
                            if (bir.SubTemplate.Id == 5000)
                            {
                                CustomizedAttribute caBand = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_Frequency_Band"; });
                                if ((caBand != null) && (caBand.Value != null))
                                    lvi.SubItems[colFreq.Index].Text = caBand.Value == string.Empty ? "-" : caBand.Value;
                                else
                                    lvi.SubItems[colFreq.Index].Text = "-";
                            }
                            else
                            {
                                if (bir.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                {
                                    val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.DiagnosticItems[5].Name; }).Value;
                                    if (val != string.Empty)
                                    {
                                        string[] Tokens = val.Split('-');
                                        if (Tokens.Length == 2)
                                            val = Tokens[1];

                                        if (val == "0MHz")
                                            val = string.Empty;
                                    }
                                    lvi.SubItems[colFreq.Index].Text = val == string.Empty ? "-" : val;
                                }
                            }

                            if (bir.SubTemplate.DiagnosticItems[6].Name != string.Empty)
                            {
                                val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.DiagnosticItems[6].Name; }).Value;
                                lvi.SubItems[colConnectionRate.Index].Text = val == string.Empty ? "-" : val;
                            }
                        }

                        // History cells are written from fixed positions in the radio's history: 0
                        // RSSI, 1 child RSSI, 2 temperature, 3 voltage, 4 VSWR. SNR and CCQ cells
                        // are not rewritten here; only their bars are refreshed from the text
                        // already in the cells.
                        HistoricalData hd;
                        double d;

                        hd = (m_rh[nr])[0];
                        d = (hd.GetMostRecentValue()).Value;

                        lvi.SubItems[colRssi.Index].Text = Double.IsNaN(d) ? "-" : hd.GetMostRecentValue().Value.ToString();

                        UpdateRssiField(i);

                        // Child RSSI is read only for repeaters and for IP and pico radios; other
                        // radios show "-".
                        if (nr.ImageIndex == IMAGE_REPEATER || radio is BaseIpRadio || radio is BasePicoRadio)
                        {
                            hd = (m_rh[nr])[1];
                            d = (hd.GetMostRecentValue()).Value;

                            lvi.SubItems[colChildRssi.Index].Text = Double.IsNaN(d) ? "-" : hd.GetMostRecentValue().Value.ToString();
                        }
                        else
                            lvi.SubItems[colChildRssi.Index].Text = "-";

                        UpdateChildRssiField(i);

                        hd = (m_rh[nr])[2];
                        d = (hd.GetMostRecentValue()).Value;

                        lvi.SubItems[colTemperature.Index].Text = Double.IsNaN(d) ? "-" : hd.GetMostRecentValue().Value.ToString();

                        if (!(radio is BasePicoRadio))
                        {
                            hd = (m_rh[nr])[3];
                            d = (hd.GetMostRecentValue()).Value;

                            // Voltage and VSWR are shown with two decimals, so 12.3456 shows as
                            // 12.35. Pico radios skip both and skip the SNR and CCQ bars.
                            lvi.SubItems[colVoltage.Index].Text = Double.IsNaN(d) ? "-" : hd.GetMostRecentValue().Value.ToString("0.00");

                            hd = (m_rh[nr])[4];
                            d = (hd.GetMostRecentValue()).Value;

                            lvi.SubItems[colVswr.Index].Text = Double.IsNaN(d) ? "-" : hd.GetMostRecentValue().Value.ToString("0.00");

                            UpdateSnrField(i);
                            UpdateCcqField(i);
                        }

                        // Last queried takes the timestamp of the last entry read above: position
                        // 4, or position 2 for pico radios.
                        lvi.SubItems[colLastQueried.Index].Text = hd.GetMostRecentValue().Timestamp.ToString("MM/dd HH:mm");

                        if (radio is BaseRadio)
                            lvi.SubItems[colUpTime.Index].Text = "-";
                        else if (radio is BasePicoRadio)
                        {
                            string uptime = "-";
                            for (int x = 0; x < bpr.CustomizedAttribute.Count; x++)
                                if (((string)bpr.CustomizedAttribute.GetKey(x)).Contains("MasterSysTime"))
                                {
                                    uptime = Utils.DecodeUptime(((string)bpr.CustomizedAttribute[bpr.CustomizedAttribute.GetKey(x)]));
                                    break;
                                }
                            lvi.SubItems[colUpTime.Index].Text = uptime;
                        }
                        else if (radio is BaseIpRadio)
                        {
                            string uptime = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Uptime"; }).Value;
                            lvi.SubItems[colUpTime.Index].Text = uptime;

                            //dynamic radios 
                            for (int i2 = 0; i2 < bir.DynamicRadios.Count; i2++)
                            {
                                // For each dynamic slot, the slot row is searched below the radio
                                // row by its "<MAC>_<slot>" tag. A slot without a row is skipped.
                                DynamicRadio dr = bir.DynamicRadios[i2];

                                //find the matching dynamic sub row
                                for (int j = i + 1; j < _listView.Items.Count; j++)
                                {
                                    if (_listView.Items[j].Tag != null && (string)_listView.Items[j].Tag == string.Format("{0}_{1}", bir.MacAddress, dr.SlotId))
                                    {
                                        lvi = _listView.Items[j];

                                        //found it..
                                        lvi.ForeColor = System.Drawing.SystemColors.WindowText;
                                        if (!bir.Accessible)
                                            lvi.ForeColor = System.Drawing.Color.Red;
                                        else if (dr.MacAddress == string.Empty)
                                            lvi.ForeColor = System.Drawing.Color.DimGray;

                                        // Here a missing network name shows "?" rather than "-".
                                        string ssid = "?";
                                        CustomizedAttribute ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == string.Format("Radio{0}NetworkName", dr.SlotId); });
                                        if (ca != null)
                                            ssid = ca.Value;

                                        string radioOpMode = "-";
                                        CustomizedAttribute ca2 = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == string.Format("Radio{0}OperationMode", dr.SlotId); });
                                        if (ca2 != null)
                                            radioOpMode = ca2.Value;

                                        lvi.SubItems[colRadio.Index].Text = string.Format("{0}. {1} ({2})", dr.SlotId + 1, dr.ID, radioOpMode);
                                        lvi.SubItems[colSsid.Index].Text = ssid == string.Empty ? "-" : ssid;
                                        lvi.SubItems[colMac.Index].Text = dr.MacAddress;

                                        string val;

                                        //channel
                                        if (dr.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                        {
                                            val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[5].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                            if (val != string.Empty)
                                            {
                                                string[] Tokens = val.Split('-');
                                                if (Tokens.Length == 2)
                                                    val = Tokens[0];
                                                else
                                                    val = "-";
                                            }
                                            lvi.SubItems[colChannel.Index].Text = val == string.Empty ? "-" : val;
                                        }

                                        //bandwidth
                                        if (dr.SubTemplate.DiagnosticItems[7].Name != string.Empty)
                                        {
                                            val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[7].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                            lvi.SubItems[colBandwidth.Index].Text = val == string.Empty ? "-" : val;
                                        }

                                        //frequency
                                        if (dr.SubTemplate.DiagnosticItems[5].Name != string.Empty)
                                        {
                                            val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[5].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                            if (val != string.Empty)
                                            {
                                                string[] Tokens = val.Split('-');
                                                if (Tokens.Length == 2)
                                                    val = Tokens[1];

                                                if (val == "0MHz")
                                                    val = string.Empty;
                                            }
                                            lvi.SubItems[colFreq.Index].Text = val == string.Empty ? "-" : val;
                                        }

                                        //connection rate
                                        if (dr.SubTemplate.DiagnosticItems[6].Name != string.Empty)
                                        {
                                            val = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.DiagnosticItems[6].Name.Replace("[SlotId]", dr.SlotId.ToString()); }).Value;
                                            lvi.SubItems[colConnectionRate.Index].Text = val == string.Empty ? "-" : val;
                                        }

                                        lvi.SubItems[colLastQueried.Index].Text = hd.GetMostRecentValue().Timestamp.ToString("MM/dd HH:mm");
                                        lvi.SubItems[colUpTime.Index].Text = uptime;

                                        //remove current assoc info rows
                                        List<int> removeMe = new List<int>();
                                        // The client rows of this slot follow the slot row
                                        // directly and share its tag. The scan stops at the first
                                        // row with a different tag.
                                        int k = j + 1;
                                        for(; k < _listView.Items.Count; k++)
                                        {
                                            if ((string)_listView.Items[k].Tag == string.Format("{0}_{1}", bir.MacAddress, dr.SlotId))
                                                removeMe.Add(k);
                                            else
                                                break;
                                        }

                                        // Rows are removed from last to first so the earlier
                                        // stored indices stay valid. Each row's embedded bars are
                                        // removed first so none are left behind for a deleted row.
                                        k = removeMe.Count - 1;
                                        for(; k >= 0; k--)
                                        {
                                            _listView.RemoveEmbeddedControl(removeMe[k]);
                                            _listView.Items.RemoveAt(removeMe[k]);
                                        }

                                        //add the current assoc info rows
                                        CustomizedAttribute caInfo = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.AssociationInfo.Replace("[SlotId]", dr.SlotId.ToString()); });
                                        if (caInfo != null)
                                        {
                                            AssociationInfos assocInfos = AssociationInfos.Parse(caInfo.Value, 1);
                                            int iRadioCounter = 0;
                                            foreach (AssociationInfo ai in assocInfos)
                                            {
                                                string deviceId = bir.RadioNetwork.FindRadio(ai.MacAddress);
                                                string deviceNetwork = "-";

                                                if (deviceId == string.Empty)
                                                    deviceId = string.Format("Connection {0}", ++iRadioCounter);
                                                else
                                                    deviceNetwork = bir.RadioNetwork.Name;

                                                IPInfo ipInfo = _mainForm._IpInfos.Find(delegate(IPInfo x) { return x.MacAddress == ai.MacAddress.Replace(":", ""); });

                                                lvi = new ListViewItem(deviceId, IMAGE_WIRELESS);
                                                lvi.IndentCount = 2;
                                                lvi.ForeColor = bir.Accessible ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
                                                lvi.Tag = string.Format("{0}_{1}", bir.MacAddress, dr.SlotId);
                                                lvi.SubItems.Add(deviceNetwork);
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add(ai.MacAddress);
                                                lvi.SubItems.Add(ipInfo == null ? "-" : ipInfo.IPAddress);
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add(ai.RateTx + "/" + ai.RateRx + " Mbps");
                                                lvi.SubItems.Add(ai.Rssi.ToString());
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add(ai.Snr.ToString());
                                                lvi.SubItems.Add(ai.CcqTx.ToString());
                                                lvi.SubItems.Add(ai.CcqRx.ToString());
                                                lvi.SubItems.Add("-");
                                                lvi.SubItems.Add("-");

                                                // Each client is inserted directly below the slot
                                                // row, so the clients end up in reverse of the
                                                // parsed order. UpdateEmbeddedRowNum is given the
                                                // inserted row before that row's bars are refreshed.
                                                _listView.Items.Insert(j + 1, lvi);
                                                _listView.UpdateEmbeddedRowNum(j + 1);
                                                UpdateRssiField(j + 1);
                                                UpdateChildRssiField(j + 1);
                                                UpdateSnrField(j + 1);
                                                UpdateCcqField(j + 1);
                                            }
                                        }
                                        break;
                                    }
                                }
                            }

                            //need to find all tagged with lvi.tag which is this.mac
                            List<int> removeMe2 = new List<int>();
                            // The host's client rows follow the radio row directly, with the host
                            // MAC as tag. They are removed the same way and then inserted fresh
                            // below.
                            int i3 = i + 1;
                            for (; i3 < _listView.Items.Count; i3++)
                            {
                                if ((string)_listView.Items[i3].Tag == bir.MacAddress)
                                    removeMe2.Add(i3);
                                else
                                    break;
                            }

                            i3 = removeMe2.Count - 1;
                            for (; i3 >= 0; i3--)
                            {
                                _listView.RemoveEmbeddedControl(removeMe2[i3]);
                                _listView.Items.RemoveAt(removeMe2[i3]);
                            }

                            //Need to find any associated radio rows for this radio
                            CustomizedAttribute caInfo2 = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.AssociationInfo; });
                            if (caInfo2 != null)
                            {
                                AssociationInfos assocInfos = AssociationInfos.Parse(caInfo2.Value);
                                int iRadioCounter = 0;
                                foreach (AssociationInfo ai in assocInfos)
                                {
                                    string deviceId = bir.RadioNetwork.FindRadio(ai.MacAddress);
                                    string deviceNetwork = "-";

                                    if (deviceId == string.Empty)
                                        deviceId = string.Format("Connection {0}", ++iRadioCounter);
                                    else
                                        deviceNetwork = bir.RadioNetwork.Name;

                                    IPInfo ipInfo = _mainForm._IpInfos.Find(delegate(IPInfo x) { return x.MacAddress == ai.MacAddress.Replace(":", ""); });

                                    lvi = new ListViewItem(deviceId, IMAGE_WIRELESS);
                                    lvi.IndentCount = 2;
                                    lvi.ForeColor = bir.Accessible ? System.Drawing.SystemColors.WindowText : System.Drawing.Color.Red;
                                    lvi.Tag = bir.MacAddress;
                                    lvi.SubItems.Add(deviceNetwork);
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add(ai.MacAddress);
                                    lvi.SubItems.Add(ipInfo == null ? "-" : ipInfo.IPAddress);
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add(ai.RateRx + "bps");
                                    lvi.SubItems.Add(ai.Rssi.ToString());
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");
                                    lvi.SubItems.Add("-");

                                    // Inserting at i + 1 puts each client directly below the radio
                                    // row and above any slot rows, again in reverse of the parsed
                                    // order.
                                    _listView.Items.Insert(i + 1, lvi);
                                    _listView.UpdateEmbeddedRowNum(i + 1);
                                    UpdateRssiField(i + 1);
                                    UpdateChildRssiField(i + 1);
                                    UpdateSnrField(i + 1);
                                    UpdateCcqField(i + 1);
                                }
                            }
                        }
                        // Only the first matching row is updated.
                        break;
                    }
                }

                _listView.EndUpdate();
                #region invoker
            };
            if (_listView.InvokeRequired)
                _listView.BeginInvoke(mi);
            else
                mi();
            #endregion
        }

        /// <summary>
        /// Refreshes the chart's network and device lists on the UI thread. The curves themselves
        /// are drawn by UpdateChartView.
        /// </summary>
        private void ReloadChartView()
        {
            #region invoker
            MethodInvoker mi = delegate
            {
                #endregion

                ReloadNetworkList();
                ReloadRadioList();

                #region invoker
            };
            if (toolStrip1.InvokeRequired)
                toolStrip1.BeginInvoke(mi);
            else
                mi();
            #endregion

        }

        /// <summary>
        /// Rebuilds the network list from the distinct network names in m_rh. The previous
        /// selection is kept if that network is still tracked; otherwise the first network is
        /// selected. Text is cleared first so the test at the end can tell whether a selection was
        /// restored. Setting SelectedItem raises SelectedIndexChanged, which reloads the device
        /// list and redraws the chart.
        /// </summary>
        private void ReloadNetworkList()
        {
            string netSel = toolStripComboBoxNetwork.SelectedItem as string;

            toolStripComboBoxNetwork.Text = string.Empty;
            toolStripComboBoxNetwork.Items.Clear();
            foreach (NetworkRadio nr in m_rh.Keys)
            {
                if (!toolStripComboBoxNetwork.Items.Contains(nr.Network))
                {
                    toolStripComboBoxNetwork.Items.Add(nr.Network);

                    if (!String.IsNullOrEmpty(netSel) && nr.Network == netSel)
                        toolStripComboBoxNetwork.SelectedItem = nr.Network;
                }
            }

            if (string.IsNullOrEmpty(toolStripComboBoxNetwork.Text) && toolStripComboBoxNetwork.Items.Count > 0)
            {
                toolStripComboBoxNetwork.SelectedItem = toolStripComboBoxNetwork.Items[0];
            }
        }

        /// <summary>
        /// Same as ReloadNetworkList, for the device list, limited to radios of the selected
        /// network. Radios with the same ID but a different kind appear only once.
        /// </summary>
        private void ReloadRadioList()
        {
            string radSel = toolStripComboBoxRadioHighlight.SelectedItem as string;

            toolStripComboBoxRadioHighlight.Text = string.Empty;
            toolStripComboBoxRadioHighlight.Items.Clear();

            foreach (NetworkRadio nr in m_rh.Keys)
            {
                if (nr.Network == (string)toolStripComboBoxNetwork.SelectedItem)
                {
                    if (!toolStripComboBoxRadioHighlight.Items.Contains(nr.Radio))
                    {
                        toolStripComboBoxRadioHighlight.Items.Add(nr.Radio);
                        if (!String.IsNullOrEmpty(radSel) && nr.Radio == radSel)
                            toolStripComboBoxRadioHighlight.SelectedItem = nr.Radio;
                    }
                }
            }
            if (string.IsNullOrEmpty(toolStripComboBoxRadioHighlight.Text) && toolStripComboBoxRadioHighlight.Items.Count > 0)
            {
                toolStripComboBoxRadioHighlight.SelectedItem = toolStripComboBoxRadioHighlight.Items[0];
            }
        }

        /// <summary>
        /// Redraws the chart for the radio chosen in the network and device lists. It adds one
        /// curve for the static series whose name equals the chosen attribute, plus one for the
        /// first matching series in each dynamic list. Axes, grid and background are set every time
        /// because the same pane is reused.
        /// </summary>
        private void UpdateChartView()
        {
            #region invoker
            MethodInvoker mi = delegate
            {
                #endregion

                // Curve colours cycle through these four, so the fifth curve is green again.
                List<System.Drawing.Color> colorList = new List<System.Drawing.Color>(new System.Drawing.Color[] { System.Drawing.Color.Green, System.Drawing.Color.Blue, System.Drawing.Color.Purple, System.Drawing.Color.Brown });

                zgc.GraphPane.CurveList.Clear();
                zgc.GraphPane.Legend.IsVisible = false;
                zgc.GraphPane.Title.IsVisible = false;
                zgc.GraphPane.XAxis.Title.IsVisible = false;
                zgc.GraphPane.YAxis.Title.IsVisible = false;

                zgc.GraphPane.XAxis.Type = AxisType.Date;
                zgc.GraphPane.XAxis.Scale.Format = "MMM-dd HH:mm";

                zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;
                zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
                zgc.GraphPane.IsFontsScaled = false;
                zgc.GraphPane.Chart.Fill = new ZedGraph.Fill(System.Drawing.Color.White, System.Drawing.Color.LightGray, 45.0F);

                // The selections are copied into locals before the lock is taken. The locals share
                // the controls' names, so the controls themselves are reached through this.
                string toolStripComboBoxAttributes = this.toolStripComboBoxAttributes.SelectedItem as string;
                string toolStripComboBoxNetwork = this.toolStripComboBoxNetwork.Text;
                string toolStripComboBoxRadioHighlight = this.toolStripComboBoxRadioHighlight.Text;

                int cli = 0;

                lock (m_rh)
                {
                    foreach (NetworkRadio nrTemp in m_rh.Keys)
                    {
                        if (nrTemp.Network == toolStripComboBoxNetwork && nrTemp.Radio == toolStripComboBoxRadioHighlight)
                        {
                            ParametersHistory paramHistory = m_rh[nrTemp];

                            for (int j = 0; j < paramHistory.Count; j++)
                            {
                                if (paramHistory[j].AttributeName == toolStripComboBoxAttributes)
                                {
                                    HistoricalData hd = paramHistory[j];

                                    PointPairList ppl = new PointPairList();
                                    foreach (DiagData val in hd.Data)
                                    {
                                        // For attributes whose name contains RSSI in any case,
                                        // -255 is plotted as NaN instead of the value.
                                        if (toolStripComboBoxAttributes.ToUpper().Contains("RSSI") && val.Value == -255)
                                            ppl.Add(new XDate(val.Timestamp), Double.NaN);
                                        else
                                            ppl.Add(new XDate(val.Timestamp), val.Value);
                                    }

                                    // Curves are named by radio ID. The legend is hidden, so the
                                    // name is not shown.
                                    LineItem li = zgc.GraphPane.AddCurve(nrTemp.Radio.ToString(), (IPointList)ppl, colorList[cli++ % colorList.Count], SymbolType.None);

                                    break;
                                }
                            }

                            //Search for dynamic rssi radios
                            for (int j = 0; j < paramHistory.DynamicRssi.Count; j++)
                            {
                                // ProcessDiagnostics names dynamic series RSSI_, SNR_, TxCCQ_ or
                                // RxCCQ_ plus the client MAC, so each of these loops stops at its
                                // first match.
                                if (paramHistory.DynamicRssi[j].AttributeName == toolStripComboBoxAttributes)
                                {
                                    HistoricalData hd = paramHistory.DynamicRssi[j];

                                    PointPairList ppl = new PointPairList();
                                    foreach (DiagData val in hd.Data)
                                    {
                                        ppl.Add(new XDate(val.Timestamp), val.Value);
                                    }

                                    LineItem li = zgc.GraphPane.AddCurve(nrTemp.Radio.ToString(), (IPointList)ppl, colorList[cli++ % colorList.Count], SymbolType.None);

                                    break;
                                }
                            }

                            for (int j = 0; j < paramHistory.DynamicSnr.Count; j++)
                            {
                                if (paramHistory.DynamicSnr[j].AttributeName == toolStripComboBoxAttributes)
                                {
                                    HistoricalData hd = paramHistory.DynamicSnr[j];

                                    PointPairList ppl = new PointPairList();
                                    foreach (DiagData val in hd.Data)
                                    {
                                        ppl.Add(new XDate(val.Timestamp), val.Value);
                                    }

                                    LineItem li = zgc.GraphPane.AddCurve(nrTemp.Radio.ToString(), (IPointList)ppl, colorList[cli++ % colorList.Count], SymbolType.None);

                                    break;
                                }
                            }

                            for (int j = 0; j < paramHistory.DynamicCcqTx.Count; j++)
                            {
                                if (paramHistory.DynamicCcqTx[j].AttributeName == toolStripComboBoxAttributes)
                                {
                                    HistoricalData hd = paramHistory.DynamicCcqTx[j];

                                    PointPairList ppl = new PointPairList();
                                    foreach (DiagData val in hd.Data)
                                    {
                                        ppl.Add(new XDate(val.Timestamp), val.Value);
                                    }

                                    LineItem li = zgc.GraphPane.AddCurve(nrTemp.Radio.ToString(), (IPointList)ppl, colorList[cli++ % colorList.Count], SymbolType.None);

                                    break;
                                }
                            }

                            for (int j = 0; j < paramHistory.DynamicCcqRx.Count; j++)
                            {
                                if (paramHistory.DynamicCcqRx[j].AttributeName == toolStripComboBoxAttributes)
                                {
                                    HistoricalData hd = paramHistory.DynamicCcqRx[j];

                                    PointPairList ppl = new PointPairList();
                                    foreach (DiagData val in hd.Data)
                                    {
                                        ppl.Add(new XDate(val.Timestamp), val.Value);
                                    }

                                    LineItem li = zgc.GraphPane.AddCurve(nrTemp.Radio.ToString(), (IPointList)ppl, colorList[cli++ % colorList.Count], SymbolType.None);

                                    break;
                                }
                            }

                            break;
                        }
                    }
                }

                // AxisChange recomputes the axis ranges from the new curves before the control is
                // redrawn.
                zgc.AxisChange();
                zgc.Invalidate();
                zgc.Refresh();

                #region invoker
            };
            if (zgc.InvokeRequired)
                zgc.BeginInvoke(mi);
            else
                mi();
            #endregion
        }

        /// <summary>
        /// Called when a network is selected in the explorer. The table is rebuilt only in
        /// "Selected" mode, where the filter depends on the selection.
        /// </summary>
        public void UpdateView(RadioNetwork rn)
        {
            m_selectedFolder = string.Empty;
            m_rnoSelected = null;
            m_rnSelected = rn;

            if (toolStripComboBoxDisplayMode.SelectedIndex == 1)
            {
                List<RadioNetworkObject> radios = QueryRadioList();
                SyncRadioHistory(radios);
                ReloadDataView(radios);
            }
        }

        /// <summary>
        /// Called when a folder is selected; works like the network overload but filters by folder.
        /// </summary>
        public void UpdateView(string folder)
        {
            m_selectedFolder = folder;
            m_rnoSelected = null;
            m_rnSelected = null;

            if (toolStripComboBoxDisplayMode.SelectedIndex == 1)
            {
                List<RadioNetworkObject> radios = QueryRadioList();
                SyncRadioHistory(radios);
                ReloadDataView(radios);
            }
        }

        /// <summary>
        /// Called when a radio is selected. Besides the rebuild in "Selected" mode, it selects the
        /// matching table row and the matching network and device in the chart lists; their events
        /// then redraw the chart.
        /// </summary>
        public void UpdateView(RadioNetworkObject rno)
        {
            m_selectedFolder = string.Empty;
            m_rnoSelected = rno;
            m_rnSelected = null;

            if (toolStripComboBoxDisplayMode.SelectedIndex == 1)
            {
                List<RadioNetworkObject> radios = QueryRadioList();
                SyncRadioHistory(radios);
                ReloadDataView(radios);
            }

            //Update the current tab drop downs with the selected items
            if (rno is BaseRadio || rno is BaseIpRadio)
            {
                //Update the data view focus
                foreach (ListViewItem lvi in _listView.Items)
                {
                    // Top-level rows match on the ID. Embedded rows, indented once, match on the
                    // ID after removing the "6. " prefix. The network cell must match as well.
                    if (((lvi.Text == rno.ID && lvi.IndentCount == 0) || (lvi.Text.Replace("6. ", "") == rno.ID && lvi.IndentCount == 1)) && lvi.SubItems[1].Text == rno.RadioNetwork.Name)
                    {
                        lvi.Selected = true;
                        lvi.EnsureVisible();
                        break;
                    }
                }

                //Update the chart view focus
                for (int i = 0; i < toolStripComboBoxNetwork.Items.Count; i++)
                {
                    if (toolStripComboBoxNetwork.Items[i].ToString() == rno.RadioNetwork.Name)
                    {
                        toolStripComboBoxNetwork.SelectedIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < toolStripComboBoxRadioHighlight.Items.Count; i++)
                {
                    if (toolStripComboBoxRadioHighlight.Items[i].ToString() == rno.ID)
                    {
                        toolStripComboBoxRadioHighlight.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the poll interval list to m_sleepCount in 100 ms steps: index 1 gives 50 steps (5
        /// seconds) and index 4 gives 3000 steps (5 minutes). Index 5 is daily mode: it rearms the
        /// trigger, polls every 5 seconds once triggered, and shows the time button. Daily mode is
        /// switched off first, so any other choice clears it.
        /// </summary>
        private void UpdatePollInterval()
        {
            m_triggerOnce = false;
            toolStripButtonOnceAt.Visible = false;

            switch (toolStripComboBoxPollInterval.SelectedIndex)
            {
                case 0:
                    // Suspended: the count is so large that the sleep loop in practice never ends
                    // on its own; a later interval change ends it.
                    m_sleepCount = Int32.MaxValue;
                    break;
                case 1:
                    m_sleepCount = 50;//5 seconds..
                    break;
                case 2:
                    m_sleepCount = 300;//30 seconds..
                    break;
                case 3:
                    m_sleepCount = 600;//1 min
                    break;
                case 4:
                    m_sleepCount = 3000;//5 mins
                    break;
                case 5:
                    m_triggerOnce = true;
                    m_triggerOnceTriggered = false;
                    m_sleepCount = 50;
                    toolStripButtonOnceAt.Visible = true;
                    toolStripButtonOnceAt.Text = string.Format("{0:D2}:{1:D2}", m_triggerHour, m_triggerMin);
                    break;
                default:
                    m_sleepCount = 600;//1 min
                    break;
            }
        }

        /// <summary>
        /// Queues a query for the next tracked radio, round-robin, but only when the main form
        /// reports no diagnostics task still waiting; this keeps queries from piling up. Example
        /// with three radios: m_index runs 0, 1, 2, then 3 wraps to 0 and that radio is queued in
        /// the same call.
        /// </summary>
        void AddDiagnosticsToTask()
        {
            lock (m_rh)
            {

                if (!_mainForm.AwaitingDiagTaskExist)
                {
                    if (m_rh.Count > 0)
                    {
                        m_index++;
                        if (m_index >= m_rh.Count)
                        {
                            // A wrap ends a daily pass: clearing the flag stops querying until the
                            // next trigger time.
                            m_index = 0;

                            //daily trigger
                            m_triggerOnceTriggered = false;
                        }
                    }
                    else
                    {
                        // With nothing tracked, counting starts again from 0 once m_rh has radios.
                        m_index = -1;
                    }

                    //Add a query task for this radio
                    if (m_index > -1)
                    {
                        NetworkRadio nr = m_rh.Keys[m_index];
                        _mainForm._RadioNetworkPackExplorer.AddDiagnosticsToTask(nr);
                    }
                }
            }
        }


        /// <summary>
        /// Records one query result. It appends a timestamped sample to each history series, or NaN
        /// to every static series when valid is false, then updates the radio's table row and the
        /// chart. Runs under the lock. Any exception during recording is caught and swallowed,
        /// which also skips the view updates for this result.
        /// </summary>
        public void ProcessDiagnostics(RadioNetworkObject radio, bool valid)
        {

            lock (m_rh)
            {
                // A result arriving while nothing is tracked first builds m_rh from the explorer,
                // before the key is looked up.
                if (m_rh.Count == 0)
                {
                    //Initialize the radio diagnostics dictionary
                    List<RadioNetworkObject> radios = QueryRadioList();
                    SyncRadioHistory(radios);

                    ReloadDataView(radios);
                    ReloadChartView();
                }

                try
                {
                    //Calculate the index of this radio's object into m_rh
                    int Image = IMAGE_MASTER;
                    // The image part of the key is chosen as in SyncRadioHistory for repeater,
                    // remote and IP radios; any other kind keeps IMAGE_MASTER. A result whose key
                    // is not tracked is ignored.
                    if (radio is RepeaterRadio)
                        Image = IMAGE_REPEATER;
                    else if (radio is RemoteRadio)
                        Image = IMAGE_REMOTE;
                    else if (radio is BaseIpRadio)
                        Image = IMAGE_IPSERIES;

                    NetworkRadio nr = new NetworkRadio(radio.RadioNetwork.Name, radio.ID, Image);

                    if (m_rh.ContainsKey(nr))
                    {
                        ParametersHistory ph = m_rh[nr];

                        //update dynamic radios
                        if (valid && radio is BaseIpRadio)
                        {
                            BaseIpRadio bir = radio as BaseIpRadio;
                            // Refreshes the IP radio's dynamic slots from its latest attributes
                            // before their association info is read below.
                            bir.UpdateDyanmicRadios();
                        }

                        //update dynamic rssi values
                        if (valid)
                        {
                            if (radio is BaseIpRadio)
                            {
                                BaseIpRadio bir = radio as BaseIpRadio;
                                foreach (DynamicRadio dr in bir.DynamicRadios)
                                {
                                    // Each client of each slot gets RSSI_, SNR_, TxCCQ_ and RxCCQ_
                                    // series followed by its MAC. A series is created when the
                                    // client is first seen; afterwards the client keeps adding to
                                    // the same series, even when it shows up under another slot of
                                    // this radio.
                                    if (dr.SubTemplate.AssociationInfo != string.Empty)
                                    {
                                        CustomizedAttribute ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == dr.SubTemplate.AssociationInfo.Replace("[SlotId]", dr.SlotId.ToString()); });
                                        if (ca != null)
                                        {
                                            AssociationInfos assocInfos = AssociationInfos.Parse(ca.Value, 1);
                                            foreach (AssociationInfo ai in assocInfos)
                                            {
                                                string strAssocInfoName;
                                                HistoricalData d;

                                                strAssocInfoName = string.Format("RSSI_{0}", ai.MacAddress);
                                                d = ph.DynamicRssi.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                                if (d == null)
                                                {
                                                    d = new HistoricalData(strAssocInfoName);
                                                    ph.DynamicRssi.Add(d);
                                                }

                                                d.AddValue(DateTime.Now, ai.Rssi);

                                                strAssocInfoName = string.Format("SNR_{0}", ai.MacAddress);
                                                d = ph.DynamicSnr.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                                if (d == null)
                                                {
                                                    d = new HistoricalData(strAssocInfoName);
                                                    ph.DynamicSnr.Add(d);
                                                }

                                                d.AddValue(DateTime.Now, ai.Snr);

                                                strAssocInfoName = string.Format("TxCCQ_{0}", ai.MacAddress);
                                                d = ph.DynamicCcqTx.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                                if (d == null)
                                                {
                                                    d = new HistoricalData(strAssocInfoName);
                                                    ph.DynamicCcqTx.Add(d);
                                                }

                                                d.AddValue(DateTime.Now, ai.CcqTx);

                                                strAssocInfoName = string.Format("RxCCQ_{0}", ai.MacAddress);
                                                d = ph.DynamicCcqRx.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                                if (d == null)
                                                {
                                                    d = new HistoricalData(strAssocInfoName);
                                                    ph.DynamicCcqRx.Add(d);
                                                }

                                                d.AddValue(DateTime.Now, ai.CcqRx);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //update non-dynamic rssi values
                        if (valid)
                        {
                            if (radio is BaseIpRadio)
                            {
                                BaseIpRadio bir = radio as BaseIpRadio;

                                // Clients of the radio itself get RSSI, SNR and RxCCQ series in
                                // the same way; no TxCCQ series is kept for them.
                                if (bir.SubTemplate.AssociationInfo != string.Empty)
                                {
                                    CustomizedAttribute ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == bir.SubTemplate.AssociationInfo; });
                                    if (ca != null)
                                    {
                                        AssociationInfos assocInfos = AssociationInfos.Parse(ca.Value);
                                        foreach (AssociationInfo ai in assocInfos)
                                        {
                                            string strAssocInfoName;
                                            HistoricalData d;

                                            strAssocInfoName = string.Format("RSSI_{0}", ai.MacAddress);
                                            d = ph.DynamicRssi.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                            if (d == null)
                                            {
                                                d = new HistoricalData(strAssocInfoName);
                                                ph.DynamicRssi.Add(d);
                                            }

                                            d.AddValue(DateTime.Now, ai.Rssi);

                                            strAssocInfoName = string.Format("SNR_{0}", ai.MacAddress);
                                            d = ph.DynamicSnr.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                            if (d == null)
                                            {
                                                d = new HistoricalData(strAssocInfoName);
                                                ph.DynamicSnr.Add(d);
                                            }

                                            d.AddValue(DateTime.Now, ai.Snr);

                                            strAssocInfoName = string.Format("RxCCQ_{0}", ai.MacAddress);
                                            d = ph.DynamicCcqRx.Find(delegate(HistoricalData x) { return x.AttributeName == strAssocInfoName; });

                                            if (d == null)
                                            {
                                                d = new HistoricalData(strAssocInfoName);
                                                ph.DynamicCcqRx.Add(d);
                                            }

                                            d.AddValue(DateTime.Now, ai.CcqRx);
                                        }
                                    }
                                }
                            }
                        }

                        //update historical values
                        if (valid)
                        {
                            // Holds the second part of a two-part value until a later ChildRSSI
                            // entry of the same radio uses it.
                            string strchildrssival = null;

                            for (int i = 0; i < ph.Count; i++)
                            {
                                HistoricalData hdTemp = ph[i];

                                // ChildRSSI entries of non-repeater radios are not read directly;
                                // they take the second part of an earlier entry's "a,b" value.
                                // Example: an entry reads "-62,-70", so that entry records -62 and
                                // a later ChildRSSI entry records -70. Without such an earlier
                                // value NaN is recorded, so the order of template items matters.
                                if (hdTemp.AttributeName.Contains("ChildRSSI") && Image != IMAGE_REPEATER)
                                {
                                    if (strchildrssival == null)
                                        hdTemp.AddValue(DateTime.Now, Double.NaN);
                                    else
                                    {
                                        CultureInfo ci = new CultureInfo("en-US");
                                        hdTemp.AddValue(DateTime.Now, Double.Parse(strchildrssival, ci.NumberFormat));
                                    }
                                }
                                else
                                {
                                    // The entry at INDEX_FREQUENCY gets no sample at all.
                                    if (i == INDEX_FREQUENCY)
                                        continue;

                                    string val = null;

                                    if (radio is BaseRadio)
                                    {
                                        val = (string)(radio as BaseRadio).CustomizedAttribute[hdTemp.AttributeName];
                                    }
                                    else if (radio is BasePicoRadio)
                                    {
                                        val = (string)(radio as BasePicoRadio).CustomizedAttribute[hdTemp.AttributeName];
                                    }
                                    else if (radio is BaseIpRadio)
                                    {
                                        BaseIpRadio bir = radio as BaseIpRadio;
                                        // IP radios look up the attribute by name. The matching
                                        // diagnostic item supplies the null rule, which is applied
                                        // to both parts of a two-part value.
                                        CustomizedAttribute ca = (radio as BaseIpRadio).CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == hdTemp.AttributeName; });
                                        if (ca != null)
                                        {
                                            val = ca.Value;
                                            DiagnosticItem di = bir.SubTemplate.DiagnosticItems.Find(delegate(DiagnosticItem x) { return x.Name == hdTemp.AttributeName; });

                                            string[] Tokens = val.Split(',');
                                            if (Tokens.Length == 2)
                                            {
                                                val = Tokens[0];
                                                strchildrssival = Tokens[1];
                                                ProcessNullRule(di, ref strchildrssival);
                                            }

                                            ProcessNullRule(di, ref val);
                                        }
                                    }

                                    // Missing, empty and nulled values are recorded as NaN, and so
                                    // is "0" unless the attribute name contains Radio. Numbers are
                                    // parsed with en-US rules, so a period is the decimal
                                    // separator whatever the system culture.
                                    if (val == null)
                                        hdTemp.AddValue(DateTime.Now, Double.NaN);
                                    else
                                    {
                                        if (val == "0" && !hdTemp.AttributeName.Contains("Radio"))
                                            hdTemp.AddValue(DateTime.Now, Double.NaN);
                                        else if (val == string.Empty)
                                            hdTemp.AddValue(DateTime.Now, Double.NaN);
                                        else
                                        {
                                            CultureInfo ci = new CultureInfo("en-US");
                                            // Text that is not a number throws here. The catch
                                            // below then ends this round, so later entries get no
                                            // sample and the views are not updated.
                                            hdTemp.AddValue(DateTime.Now, Double.Parse(val, ci.NumberFormat));
                                        }
                                    }
                                }
                            }


                        }
                        else
                        {
                            // Failed query: every static series gets a NaN sample, so the table
                            // shows "-" for this time; the dynamic series are left unchanged.
                            foreach (HistoricalData hd in ph)
                            {
                                hd.AddValue(DateTime.Now, Double.NaN);
                            }
                        }


                        // Both updates are passed to the UI thread when called from another
                        // thread.
                        UpdateDataView(nr, radio);
                        UpdateChartView();
                    }
                }
                catch (Exception)
                {
                    // Exceptions are caught so a bad result does not reach the caller; only an
                    // empty line is written to the console.
                    Console.WriteLine();
                }
            }
        }

        /// <summary>
        /// Sets value to null when the item's null rule matches its number, and ProcessDiagnostics
        /// then records NaN. Example: operator LTE with NullRuleValue -100 turns "-105" into null
        /// and leaves "-90" alone. Text that does not parse, and any unknown operator, leave value
        /// unchanged.
        /// </summary>
        void ProcessNullRule(DiagnosticItem di, ref string value)
        {
            if (di != null && di.UseNullRule)
            {
                if (value != null)
                {
                    try
                    {
                        CultureInfo ci = new CultureInfo("en-US");
                        double d = Double.Parse(value, ci.NumberFormat);

                        switch (di.NullRuleOperator)
                        {
                            case "LTE":
                                if (d <= di.NullRuleValue)
                                    value = null;
                                break;
                            case "LT":
                                if (d < di.NullRuleValue)
                                    value = null;
                                break;
                            case "E":
                                if (d == di.NullRuleValue)
                                    value = null;
                                break;
                            case "GT":
                                if (d > di.NullRuleValue)
                                    value = null;
                                break;
                            case "GTE":
                                if (d >= di.NullRuleValue)
                                    value = null;
                                break;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Switches to the table: hides the chart's network, device, attribute and Clear History
        /// items and shows the display mode list.
        /// </summary>
        private void toolStripButtonData_Click(object sender, EventArgs e)
        {
            toolStripButtonChart.Checked = false;
            toolStripSeparatorNetwork.Visible = false;
            toolStripLabelNetwork.Visible = false;
            toolStripComboBoxNetwork.Visible = false;
            toolStripLabelRadioHighlight.Visible = false;
            toolStripComboBoxRadioHighlight.Visible = false;
            toolStripButtonClearHistory.Visible = false;
            toolStripSeparatorAttributes.Visible = false;
            toolStripLabelAttributes.Visible = false;
            toolStripComboBoxAttributes.Visible = false;

            toolStripLabelDisplayMode.Visible = true;
            toolStripComboBoxDisplayMode.Visible = true;

            toolStripButtonData.Checked = true;
            _listView.BringToFront();
        }

        /// <summary>
        /// Switches to the chart, showing the opposite set of toolbar items.
        /// </summary>
        private void toolStripButtonChart_Click(object sender, EventArgs e)
        {
            toolStripButtonData.Checked = false;
            
            toolStripSeparatorNetwork.Visible = true;
            toolStripLabelNetwork.Visible = true;
            toolStripComboBoxNetwork.Visible = true;
            toolStripLabelRadioHighlight.Visible = true;
            toolStripComboBoxRadioHighlight.Visible = true;
            toolStripButtonClearHistory.Visible = true;
            toolStripSeparatorAttributes.Visible = true;
            toolStripLabelAttributes.Visible = true;
            toolStripComboBoxAttributes.Visible = true;

            toolStripLabelDisplayMode.Visible = false;
            toolStripComboBoxDisplayMode.Visible = false;

            toolStripButtonChart.Checked = true;
            zgc.BringToFront();
        }
        
        private void toolStripComboBoxAttributes_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateChartView();
        }

        /// <summary>
        /// A new network changes which devices can be charted, so the device list is rebuilt before
        /// the chart is redrawn.
        /// </summary>
        private void toolStripComboBoxNetwork_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReloadRadioList();
            UpdateChartView();
        }

        /// <summary>
        /// Applies the new interval and saves its index in the main form's options. This also runs
        /// when LoadOptions sets the index.
        /// </summary>
        private void toolStripComboBoxPollInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdatePollInterval();

            _mainForm.Options.DiagnosticPollIntervalIndex = toolStripComboBoxPollInterval.SelectedIndex;
            _mainForm.SaveOptions();
        }

        /// <summary>
        /// Restores the poll interval and the daily time. Setting SelectedIndex runs the interval
        /// handler while the hour and minute are still the old values, so the time button text is
        /// written again after they are loaded.
        /// </summary>
        public void LoadOptions()
        {
            toolStripComboBoxPollInterval.SelectedIndex = _mainForm.Options.DiagnosticPollIntervalIndex;
            m_triggerHour = _mainForm.Options.DiagnosticDailyHr;
            m_triggerMin = _mainForm.Options.DiagnosticDailyMin;

            toolStripButtonOnceAt.Text = toolStripButtonOnceAt.Text = string.Format("{0:D2}:{1:D2}", m_triggerHour, m_triggerMin);
        }

        /// <summary>
        /// Passes a table selection on to the explorer. Radio rows select their own radio, with the
        /// prefix stripped for embedded rows. Tagged client and slot rows walk up to the nearest
        /// untagged row above, which is the radio row, and select that radio.
        /// </summary>
        private void _listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_listView.SelectedItems.Count == 1)
            {
                ListViewItem lvi = _listView.SelectedItems[0];

                if (lvi.Tag == null)
                {
                    NetworkRadio nrTemp;
                    if (lvi.ImageIndex == IMAGE_EMBEDDED)
                    {
                        string rowHeadingRadio = lvi.SubItems[0].Text.Substring(3);
                        nrTemp = new NetworkRadio(lvi.SubItems[1].Text, rowHeadingRadio, lvi.ImageIndex);
                    }
                    else
                    {
                        nrTemp = new NetworkRadio(lvi.SubItems[1].Text, lvi.SubItems[0].Text, lvi.ImageIndex);
                    }
                    _mainForm._RadioNetworkPackExplorer._SelectObject(nrTemp);
                }
                else
                {
                    int i = _listView.SelectedIndices[0];
                    while (i > 0)
                    {
                        i--;
                        if (_listView.Items[i].Tag == null)
                        {
                            lvi = _listView.Items[i];
                            NetworkRadio nrTemp = new NetworkRadio(lvi.SubItems[1].Text, lvi.SubItems[0].Text, lvi.ImageIndex);
                            _mainForm._RadioNetworkPackExplorer._SelectObject(nrTemp);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new device changes which series exist, so the attribute list is rebuilt before the
        /// chart is redrawn.
        /// </summary>
        private void toolStripComboBoxRadioHighlight_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateAttributesComboList();
            UpdateChartView();
        }

        /// <summary>
        /// Rebuilds the attribute list for the charted radio: first the named static series, then
        /// all dynamic series. The previous position is kept if still in range, else the first
        /// entry is selected; this raises the attribute handler, which redraws the chart. The
        /// position is kept, not the name, so a different attribute may end up selected.
        /// </summary>
        void UpdateAttributesComboList()
        {
            int selIndex = toolStripComboBoxAttributes.SelectedIndex;
            toolStripComboBoxAttributes.Items.Clear();

            string toolStripComboBoxNetwork = this.toolStripComboBoxNetwork.Text;
            string toolStripComboBoxRadioHighlight = this.toolStripComboBoxRadioHighlight.Text;

            lock (m_rh)
            {
                foreach (NetworkRadio nrTemp in m_rh.Keys)
                {
                    if (nrTemp.Network == toolStripComboBoxNetwork && nrTemp.Radio == toolStripComboBoxRadioHighlight)
                    {
                        ParametersHistory paramHistory = m_rh[nrTemp];

                        foreach (HistoricalData hd in paramHistory)
                        {
                            if (hd.AttributeName != string.Empty)
                                toolStripComboBoxAttributes.Items.Add(hd.AttributeName);
                        }

                        foreach (HistoricalData hd in paramHistory.DynamicRssi)
                        {
                            toolStripComboBoxAttributes.Items.Add(hd.AttributeName);
                        }

                        foreach (HistoricalData hd in paramHistory.DynamicSnr)
                        {
                            toolStripComboBoxAttributes.Items.Add(hd.AttributeName);
                        }

                        foreach (HistoricalData hd in paramHistory.DynamicCcqTx)
                        {
                            toolStripComboBoxAttributes.Items.Add(hd.AttributeName);
                        }

                        foreach (HistoricalData hd in paramHistory.DynamicCcqRx)
                        {
                            toolStripComboBoxAttributes.Items.Add(hd.AttributeName);
                        }

                        break;
                    }
                }
            }

            if (selIndex != -1 && toolStripComboBoxAttributes.Items.Count > selIndex)
                toolStripComboBoxAttributes.SelectedIndex = selIndex;
            else if (toolStripComboBoxAttributes.Items.Count > 0)
                toolStripComboBoxAttributes.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes keyboard focus whenever the pointer enters the control.
        /// </summary>
        private void RadioDiagnosticView_MouseEnter(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Clears the samples of every radio in the chart's selected network. Static series are
        /// kept but emptied; dynamic series are removed entirely. The attribute list is not rebuilt
        /// here, so a chosen dynamic attribute then draws nothing.
        /// </summary>
        private void toolStripButtonClearHistory_Click(object sender, EventArgs e)
        {
            lock (m_rh)
            {
                foreach (NetworkRadio nr in m_rh.Keys)
                {
                    if (nr.Network == toolStripComboBoxNetwork.Text)
                    {
                        for (int i = 0; i < m_rh[nr].Count; i++)
                        {
                            m_rh[nr][i].Data.Clear();
                        }
                        m_rh[nr].DynamicRssi.Clear();
                        m_rh[nr].DynamicSnr.Clear();
                        m_rh[nr].DynamicCcqTx.Clear();
                        m_rh[nr].DynamicCcqRx.Clear();
                    }
                }
            }

            UpdateChartView();
        }

        private void toolStripComboBoxNetwork_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A double-click on a row that is not a client row opens the web interface of the
        /// explorer's selected object, if that object is an IP radio. The clicks before it have
        /// already passed the row's radio to the explorer through the selection handler.
        /// </summary>
        private void _listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = _listView.HitTest(e.Location);
            if (info.Item != null)
            {
                ListViewItem lvi = info.Item;

                if (lvi.ImageIndex != IMAGE_WIRELESS)
                {
                    if (_mainForm._RadioNetworkPackExplorer._SelectedObject is BaseIpRadio)
                        _mainForm._RadioNetworkPackExplorer.LaunchWebUi(_mainForm._RadioNetworkPackExplorer._SelectedObject as BaseIpRadio);
                }

            }
        }

        /// <summary>
        /// A left or right click selects the row under the pointer, which passes the selection on
        /// to the explorer. A right click on a row that is not a client row then shows the
        /// explorer's radio menu, if it has any commands.
        /// </summary>
        private void _listView_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = _listView.HitTest(e.Location);
            if (info.Item != null)
            {
                info.Item.Selected = true;

                if (e.Button == MouseButtons.Right)
                {
                    if (info.Item.ImageIndex != IMAGE_WIRELESS)
                    {
                        if (_mainForm._RadioNetworkPackExplorer._SelectedObject is RadioNetworkObject)
                        {
                            ArrayList al = new ArrayList();
                            _mainForm._RadioNetworkPackExplorer._PopulateRadioPopMenu((RadioNetworkObject)_mainForm._RadioNetworkPackExplorer._SelectedObject, al);

                            if (al.Count > 0)
                            {
                                PopupMenu popupMenu = new PopupMenu();
                                popupMenu.MenuCommands.AddRange((MenuCommand[])al.ToArray(typeof(MenuCommand)));
                                popupMenu.Style = Crownwood.Magic.Common.VisualStyle.IDE;

                                // e is in list view coordinates. Adding the tool strip height
                                // shifts it toward this control's coordinates before
                                // PointToScreen.
                                popupMenu.TrackPopup(PointToScreen(new Point(e.X, e.Y + toolStrip1.Height)));
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Switching between All and Selected rebuilds the table with the new filter.
        /// </summary>
        private void toolStripComboBoxDisplayMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            ForceReload();
        }

        /// <summary>
        /// Only clears the table rows; polling is stopped separately with StopPoll.
        /// </summary>
        public void _Close()
        {
            _listView.Items.Clear();
        }

        /// <summary>
        /// Lets the user pick the daily trigger time. The time is stored in the fields the poll
        /// loop reads and in the saved options, and the button text is updated.
        /// </summary>
        private void toolStripButtonOnceAt_Click(object sender, EventArgs e)
        {
            frmTimePicker ftpNewTime = new frmTimePicker(m_triggerHour, m_triggerMin);
            if (DialogResult.OK == ftpNewTime.ShowDialog())
            {
                m_triggerHour = ftpNewTime.Hour;
                m_triggerMin = ftpNewTime.Minute;

                _mainForm.Options.DiagnosticDailyHr = ftpNewTime.Hour;
                _mainForm.Options.DiagnosticDailyMin = ftpNewTime.Minute;
                _mainForm.SaveOptions();

                // Shown as two-digit hour and minute, so 7 and 5 give 07:05.
                toolStripButtonOnceAt.Text = toolStripButtonOnceAt.Text = string.Format("{0:D2}:{1:D2}", m_triggerHour, m_triggerMin);
            }
        }
    }
}
