/*
 * Shows live per-address traffic statistics reported by a device the status text calls the Master,
 * reached over a serial port or a TCP connection depending on the network's communication method.
 * When the form is activated it waits until the main form frees the channel, opens the connection,
 * sets ComInUse and starts a worker thread that sends an enable command and then reads fixed
 * 15-byte report frames, through the serial DataReceived event or by polling the TCP stream. Each
 * decoded frame goes to OutputData, which moves onto the UI thread, updates SlaveInfo records in
 * m_slaveHistory for the uaDirect address and, when it differs, the uaSource address, and mirrors
 * them into list rows keyed by address. Closing clears m_running so the worker sends the disable
 * command and exits, then the port or socket is closed and ComInUse released.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;

#endregion

namespace DalleTro.RadioNetworkEditor
{
	/// <summary>
	/// Description of frmNetworkMonitor.
	/// </summary>
	public partial class frmNetworkMonitor : Form
	{
        /// <summary>
        /// Every report frame is read as exactly this many bytes; decoding uses offsets 0 through
        /// 14, and fewer pending bytes than this are left for a later read.
        /// </summary>
        const int MIN_REPORT_BUFFER_LENGTH = 15;

        RadioNetworkEngine.RadioNetwork m_radioNetwork;
        MainForm m_mainForm;
        SerialPort m_comport;
        TcpClient m_tcpclnt;
        NetworkStream m_stm;
        Thread m_threadMonitor;
        /// <summary>
        /// Per-address records shared by OutputData on the UI thread and the Clear button; list
        /// rows are keyed by the same unit address as text.
        /// </summary>
        List<SlaveInfo> m_slaveHistory;
        ListViewColumnSorter lvColumnSorter;

        /// <summary>
        /// m_started and m_error end the connect loop in the Activated handler, m_running keeps the
        /// worker thread looping, and m_closing lets the connect loop stop once the form starts
        /// closing.
        /// </summary>
        bool m_started = false;
        bool m_running = false;
        bool m_error = false;
        bool m_closing = false;

        public frmNetworkMonitor(Form parent, RadioNetworkEngine.RadioNetwork radioNetwork)
		{
            m_mainForm = parent as MainForm;
            m_radioNetwork = radioNetwork;

			InitializeComponent();

            m_slaveHistory = new List<SlaveInfo>();

            // A width of -2 makes WinForms size each column to fit its header text; the first
            // column then gets a fixed width.
            foreach (ColumnHeader ch in lvData.Columns)
                ch.Width = -2;
            chRadio.Width = 125;

            // Assigning the sorter here makes lvData.Sort use it; header clicks change its column
            // and order.
            lvColumnSorter = new ListViewColumnSorter();
            lvData.ListViewItemSorter = lvColumnSorter;
        }

        /// <summary>
        /// Activated fires each time the form gains focus, but the loop runs only until a
        /// connection succeeds or fails, so later activations return at once. While the main form
        /// is busy it sleeps one second per pass on the UI thread, calling Application.DoEvents so
        /// the form can still be closed, which sets m_closing and ends the wait.
        /// </summary>
        private void frmNetworkMonitor_Activated(object sender, EventArgs e)
        {
            while (!m_started && !m_error)
            {
                slStatus.Text = "Waiting for connection to Master...";
                Application.DoEvents();
                if (m_closing)
                    break;

                if (m_mainForm.BackgroundTaskRunning() || m_mainForm.ComInUse)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                // The baud rate is fixed at 115200; port name, data bits, stop bits and parity
                // come from the network settings.
                if (m_radioNetwork.SerialMethod == RadioNetworkEngine.CommunicationMethod.DIAGNOSTIC_PORT)
                {
                    m_comport = new SerialPort();
                    m_comport.PortName = m_radioNetwork.SerialPort.ToString();
                    m_comport.BaudRate = 115200;
                    m_comport.DataBits = m_radioNetwork.SerialDataBits;
                    m_comport.StopBits = m_radioNetwork.SerialStopBits;
                    m_comport.Parity = m_radioNetwork.SerialParity;

                    try
                    {
                        m_comport.Open();

                        if (m_comport.IsOpen)
                        {
                            // ComInUse is claimed only after a successful open, together with
                            // m_started, which FormClosing checks before releasing it.
                            m_started = true;
                            m_mainForm.ComInUse = true;
                            slStatus.Text = "Connection to Master established...";

                            m_running = true;
                            // MonitorThread sends the enable command and hooks DataReceived, so
                            // frame decoding runs off the UI thread.
                            m_threadMonitor = new Thread(MonitorThread);
                            m_threadMonitor.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // m_error ends the loop, and Close runs FormClosing, where m_started is
                        // still false so ComInUse is left untouched.
                        m_error = true;
                        MessageBox.Show(ex.Message + Environment.NewLine + "Please verify connection and retry.");
                        System.Threading.Thread.Sleep(1000);
                        this.Close();
                    }
                }
                else if (m_radioNetwork.SerialMethod == RadioNetworkEngine.CommunicationMethod.IP_DIAGNOSTIC)
                {
                    m_tcpclnt = new TcpClient();

                    try
                    {
                        // Connect blocks the UI thread until it succeeds or throws; a failure
                        // takes the same error path as the serial case.
                        m_tcpclnt.Connect(m_radioNetwork.IpAddress, m_radioNetwork.IpPort);

                        if (m_tcpclnt.Connected)
                        {
                            // The stream is kept for the worker thread, which writes commands to
                            // it and reads frames from it.
                            m_stm = m_tcpclnt.GetStream();

                            m_started = true;
                            m_mainForm.ComInUse = true;
                            slStatus.Text = "Connection to Master established...";

                            m_running = true;
                            m_threadMonitor = new Thread(MonitorThreadTcp);
                            m_threadMonitor.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        m_error = true;
                        MessageBox.Show(ex.Message + Environment.NewLine + "Please verify connection and retry.");
                        System.Threading.Thread.Sleep(1000);
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Raised by SerialPort on a thread other than the UI thread. Only whole frames are read:
        /// with 32 bytes pending, 32 / 15 = 2 frames are read and the 2 remaining bytes stay in the
        /// port's buffer for a later event.
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] retData = new byte[256];
            int iBytes = m_comport.BytesToRead;
            if (iBytes == 0)
                return;

            // Less than one frame pending: leave the bytes buffered until more arrive.
            if (iBytes < MIN_REPORT_BUFFER_LENGTH)
                return;

            for (int i = 0; i < iBytes / MIN_REPORT_BUFFER_LENGTH; i++)
            {
                for (int j = 0; j < MIN_REPORT_BUFFER_LENGTH; j++)
                {
                    retData[j] = (byte)m_comport.ReadByte();
                }

                // A frame is accepted only when its fixed header bytes match; otherwise the whole
                // receive buffer is discarded to drop the misaligned bytes.
                if (retData[0] == 14 && retData[3] == 159 && retData[4] == 255 && retData[5] == 255 && retData[6] == 1)
                {
                    // Addresses are big-endian byte pairs: 0x01 followed by 0x2C gives 1 × 256 +
                    // 44 = 300.
                    UInt16 uaOrigin = (UInt16)((retData[7] * 256) + retData[8]);
                    UInt16 uaDirect = (UInt16)((retData[9] * 256) + retData[10]);
                    byte seq = retData[11];
                    // The RSSI byte holds a magnitude and is negated, so 85 becomes -85.
                    int rssi = -retData[12];
                    UInt16 pktSize = (UInt16)((retData[13] * 256) + retData[14]);

                    OutputData(uaOrigin, uaDirect, seq, rssi, pktSize);
                }
                else
                {
                    System.Console.WriteLine("Discard buffer");
                    m_comport.DiscardInBuffer();
                }
            }
        }

        /// <summary>
        /// Called from the serial event thread or the TCP worker; off the UI thread it posts itself
        /// with BeginInvoke and returns without waiting, so the list and m_slaveHistory are only
        /// touched on the UI thread.
        /// </summary>
        private void OutputData(UInt16 uaSource, UInt16 uaDirect, byte seq, int rssi, UInt16 pktSize)
        {
            if (lvData.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate
                {
                    OutputData(uaSource, uaDirect, seq, rssi, pktSize);
                });
            }
            else
            {
                int iconIndex = -1;

                // The uaDirect address gets a record created with direct = true, the only kind
                // whose RSSI window, sequence tracking and missed count UpdateInfo maintains.
                SlaveInfo slaveRadio = m_slaveHistory.Find(x => x.UA == uaDirect);
                if (slaveRadio == null)
                {
                    // find radio that isn't on the list
                    bool found = false;

                    // An address not yet recorded is matched against the network's radios to take
                    // the radio's ID as display name and pick an image: 2 for a RemoteRadio, 1 for
                    // a RepeaterRadio, and -1, meaning no image, for any other radio type.
                    foreach (RadioNetworkEngine.RadioNetworkObject radioObject in m_radioNetwork.RadioNetworkObjects)
                    {
                        if (radioObject is RadioNetworkEngine.BaseRadio)
                        {
                            RadioNetworkEngine.BaseRadio radio = radioObject as RadioNetworkEngine.BaseRadio;
                            if (radio.UnitAddress == uaDirect)
                            {
                                if (radio is RadioNetworkEngine.RemoteRadio)
                                    iconIndex = 2;
                                else if (radio is RadioNetworkEngine.RepeaterRadio)
                                    iconIndex = 1;

                                slaveRadio = new SlaveInfo(uaDirect, radio.ID, true);
                                slaveRadio.UpdateInfo(seq, rssi, pktSize);
                                m_slaveHistory.Add(slaveRadio);

                                found = true;
                            }
                        }
                    }

                    // Addresses absent from the network are still tracked, under the name
                    // "Unknown".
                    if (!found)
                    {
                        // add new radio because it wasn't found
                        slaveRadio = new SlaveInfo(uaDirect, "Unknown", true);
                        slaveRadio.UpdateInfo(seq, rssi, pktSize);
                        m_slaveHistory.Add(slaveRadio);
                    }
                }
                else
                {
                    // update existing radio
                    slaveRadio.UpdateInfo(seq, rssi, pktSize);
                }

                // Rows are keyed by the address string so an existing row is updated in place;
                // sub-item indexes follow the designer's column order, 0 being the name and 1 the
                // address.
                if (lvData.Items.ContainsKey(slaveRadio.UA.ToString()))
                {
                    // A record's Direct flag is fixed when it is created, so this column reflects
                    // the role in which the address was first seen.
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[2].Text = slaveRadio.Direct ? "No" : "Yes";
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[3].Text = slaveRadio.AvgRssi.ToString();
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[4].Text = slaveRadio.Sent.ToString();
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[5].Text = slaveRadio.Missed.ToString();
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[6].Text = slaveRadio.BytesTx.ToString();
                    lvData.Items[slaveRadio.UA.ToString()].SubItems[7].Text = slaveRadio.LastEvent.ToString();
                }
                else
                {
                    ListViewItem entry = lvData.Items.Add(slaveRadio.UA.ToString(), slaveRadio.RadioName, iconIndex);
                    entry.SubItems.Add(slaveRadio.UA.ToString());
                    entry.SubItems.Add(slaveRadio.Direct ? "No" : "Yes");
                    entry.SubItems.Add(slaveRadio.AvgRssi.ToString());
                    entry.SubItems.Add(slaveRadio.Sent.ToString());
                    entry.SubItems.Add(slaveRadio.Missed.ToString());
                    entry.SubItems.Add(slaveRadio.BytesTx.ToString());
                    entry.SubItems.Add(slaveRadio.LastEvent.ToString());
                }

                // When the two addresses differ, the uaSource address gets its own record with
                // direct = false, which only counts packets and bytes.
                if (uaSource != uaDirect)
                {
                    slaveRadio = m_slaveHistory.Find(x => x.UA == uaSource);
                    if (slaveRadio == null)
                    {
                        // find radio that isn't on the list
                        bool found = false;

                        foreach (RadioNetworkEngine.RadioNetworkObject radioObject in m_radioNetwork.RadioNetworkObjects)
                        {
                            if (radioObject is RadioNetworkEngine.BaseRadio)
                            {
                                RadioNetworkEngine.BaseRadio radio = radioObject as RadioNetworkEngine.BaseRadio;
                                if (radio.UnitAddress == uaSource)
                                {
                                    if (radio is RadioNetworkEngine.RemoteRadio)
                                        iconIndex = 2;
                                    else if (radio is RadioNetworkEngine.RepeaterRadio)
                                        iconIndex = 1;

                                    slaveRadio = new SlaveInfo(uaSource, radio.ID, false);
                                    slaveRadio.UpdateInfo(seq, rssi, pktSize);
                                    m_slaveHistory.Add(slaveRadio);

                                    found = true;
                                }
                            }
                        }

                        if (!found)
                        {
                            // add new radio because it wasn't found
                            slaveRadio = new SlaveInfo(uaSource, "Unknown", false);
                            slaveRadio.UpdateInfo(seq, rssi, pktSize);
                            m_slaveHistory.Add(slaveRadio);
                        }
                    }
                    else
                    {
                        // update existing radio
                        slaveRadio.UpdateInfo(seq, rssi, pktSize);
                    }
                }

                // Rows for these records show "-" for RSSI and missed packets, since UpdateInfo
                // keeps neither for non-direct records.
                if (uaSource != uaDirect)
                {
                    if (lvData.Items.ContainsKey(slaveRadio.UA.ToString()))
                    {
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[2].Text = slaveRadio.Direct ? "No" : "Yes";
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[3].Text = "-";
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[4].Text = slaveRadio.Sent.ToString();
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[5].Text = "-";
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[6].Text = slaveRadio.BytesTx.ToString();
                        lvData.Items[slaveRadio.UA.ToString()].SubItems[7].Text = slaveRadio.LastEvent.ToString();
                    }
                    else
                    {
                        ListViewItem entry = lvData.Items.Add(slaveRadio.UA.ToString(), slaveRadio.RadioName, iconIndex);
                        entry.SubItems.Add(slaveRadio.UA.ToString());
                        entry.SubItems.Add(slaveRadio.Direct ? "No" : "Yes");
                        entry.SubItems.Add("-");
                        entry.SubItems.Add(slaveRadio.Sent.ToString());
                        entry.SubItems.Add("-");
                        entry.SubItems.Add(slaveRadio.BytesTx.ToString());
                        entry.SubItems.Add(slaveRadio.LastEvent.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The enable command is sent and its reply read before DataReceived is hooked, so the
        /// reply bytes are not taken for report frames. The loop only keeps the thread alive until
        /// FormClosing clears m_running while port_DataReceived decodes frames. If enabling fails,
        /// the thread goes straight to sending disable and ends without a message.
        /// </summary>
        private void MonitorThread()
        {
            if (EnableSlaveInfoReporting())
            {
                m_comport.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

                while (m_running)
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                }

                // Removing a new delegate instance works because delegates with the same target
                // and method compare equal.
                m_comport.DataReceived -= new SerialDataReceivedEventHandler(port_DataReceived);
            }

            // Exceptions are swallowed here, for example when FormClosing has already closed the
            // port after its one-second Join timeout.
            try
            {
                DisableSlaveInfoReporting();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives the reply 30 ms to arrive, then reads whatever is pending, at most 256 bytes.
        /// Success needs byte 0 = 4, byte 3 = 158 and byte 4 = 1, matching the command's last byte;
        /// if nothing arrived, byte 0 keeps the array's initial 0 and the check fails. Exceptions
        /// from the write or reads reach the caller.
        /// </summary>
        private bool EnableSlaveInfoReporting()
        {
            bool success = false;

            byte[] retData = new byte[256];
            m_comport.Write(new byte[] { 0x04, 0x00, 0x00, 0x3a, 0x01 }, 0, 5);
            Thread.Sleep(30);

            int iBytes = m_comport.BytesToRead;
            for (int i = 0; i < Math.Min(256, iBytes); i++)
            {
                retData[i] = (byte)m_comport.ReadByte();
            }

            if (retData[0] == 4 && retData[3] == 158 && retData[4] == 1) // 0x9E = 158
            {
                System.Console.WriteLine("ACK for enable slave info reporting received.");
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Same exchange as EnableSlaveInfoReporting with last command byte 0, and the reply must
        /// carry 0 at byte 4.
        /// </summary>
        private bool DisableSlaveInfoReporting()
        {
            bool success = false;

            byte[] retData = new byte[256];
            m_comport.Write(new byte[] { 0x04, 0x00, 0x00, 0x3a, 0x00 }, 0, 5);
            Thread.Sleep(30);

            int iBytes = m_comport.BytesToRead;
            for (int i = 0; i < Math.Min(256, iBytes); i++)
            {
                retData[i] = (byte)m_comport.ReadByte();
            }

            if (retData[0] == 4 && retData[3] == 158 && retData[4] == 0)
            {
                System.Console.WriteLine("ACK for disable slave info reporting received.");
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Unlike the serial path, this worker polls the stream itself every 10 ms and decodes
        /// frames on its own thread, passing each one to OutputData.
        /// </summary>
        private void MonitorThreadTcp()
        {
            // emptyQueueCounter counts consecutive polls without data; smallCounter counts polls
            // that found only part of a frame and is reset only when it reaches its own threshold.
            int emptyQueueCounter = 0;
            int smallCounter = 0;

            if (EnableSlaveInfoReportingTcp())
            {
                while (m_running)
                {
                    Thread.Sleep(10);
                    Application.DoEvents();

                    if (m_stm.DataAvailable)
                    {
                        byte[] retData = new byte[256];

                        Int32 iBytes = m_tcpclnt.Available;

                        // 1 to 14 bytes is less than a frame, so nothing is read; after 1001 such
                        // polls the stream is flushed and the enable command resent.
                        if (iBytes > 0 && iBytes < MIN_REPORT_BUFFER_LENGTH)
                        {
                            smallCounter++;
                            if (smallCounter > 1000)
                            {
                                m_stm.Flush();
                                EnableSlaveInfoReportingTcp();
                                smallCounter = 0;
                            }
                        }
                        else
                        {
                            // Reads whole frames only: with 47 bytes available, 47 / 15 = 3 frames
                            // are read and 2 bytes remain for the next poll.
                            for (int i = 0; i < iBytes / MIN_REPORT_BUFFER_LENGTH; i++)
                            {
                                for (int j = 0; j < MIN_REPORT_BUFFER_LENGTH; j++)
                                {
                                    retData[j] = (byte)m_stm.ReadByte();
                                }

                                if (retData[0] == 14 && retData[3] == 159 && retData[4] == 255 && retData[5] == 255 && retData[6] == 1)
                                {
                                    UInt16 uaSource = (UInt16)((retData[7] * 256) + retData[8]);
                                    UInt16 uaDirect = (UInt16)((retData[9] * 256) + retData[10]);
                                    byte seq = retData[11];
                                    int rssi = -retData[12];
                                    UInt16 pktSize = (UInt16)((retData[13] * 256) + retData[14]);

                                    OutputData(uaSource, uaDirect, seq, rssi, pktSize);
                                }
                                else
                                {
                                    // On a header mismatch every byte currently available is read
                                    // and thrown away to drop the misaligned data.
                                    if (m_stm.DataAvailable)
                                    {
                                        Int32 iBytesT = m_tcpclnt.Available;
                                        byte[] retDataT = new byte[iBytesT];
                                        m_stm.Read(retDataT, 0, iBytesT);
                                    }
                                }
                            }
                        }

                        // reset counter
                        emptyQueueCounter = 0;
                    }
                    else
                    {
                        // Each idle poll sleeps at least 10 ms, so the enable command is resent
                        // after at least about ten seconds without data, and the counter starts
                        // over.
                        emptyQueueCounter++;
                        if (emptyQueueCounter > 1000) // happens after a few seconds of no data -- probably need to re-enable...
                        {
                            EnableSlaveInfoReportingTcp();
                            emptyQueueCounter = 0;
                        }
                    }
                }

                // Reached once FormClosing clears m_running; its result is not used.
                DisableSlaveInfoReportingTcp();
            }
            else
            {
                // Reached when the enable command got no acknowledgement; the message is shown
                // from the worker thread, which then ends.
                MessageBox.Show("No Responses from Master..." + Environment.NewLine + "Please verify connection and retry.");
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Sends the enable command, waits 100 ms, then makes up to 10 attempts: with at least 4
        /// bytes available it reads up to 256 of them and checks for the acknowledgement, otherwise
        /// it sleeps another 100 ms. With no reply it returns false after roughly 1.1 seconds; any
        /// exception also gives false. When called again from the polling loop, report bytes read
        /// in that pass are consumed here rather than decoded.
        /// </summary>
        private bool EnableSlaveInfoReportingTcp()
        {
            bool success = false;

            try
            {
                byte[] retData = new byte[256];
                m_stm.Write(new byte[] { 0x04, 0x00, 0x00, 0x3a, 0x01 }, 0, 5);
                Thread.Sleep(100);

                for (int i = 0; i < 10; i++)
                {
                    Int32 iBytes = m_tcpclnt.Available;

                    if (iBytes >= 4)
                    {
                        for (int j = 0; j < Math.Min(256, iBytes); j++)
                        {
                            retData[j] = (byte)m_stm.ReadByte();
                        }

                        if (retData[0] == 4 && retData[3] == 158 && retData[4] == 1) // 0x9E = 158
                        {
                            System.Console.WriteLine("ACK for enable slave info reporting received.");
                            success = true;
                            break;
                        }
                    }
                    else
                    {
                        // wait a bit for data to show up
                        Thread.Sleep(100);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return success;
        }

        /// <summary>
        /// Single-shot counterpart of EnableSlaveInfoReportingTcp with last command byte 0: one 100
        /// ms wait, one read of up to 256 pending bytes, success only if byte 4 is 0, and false on
        /// any exception.
        /// </summary>
        private bool DisableSlaveInfoReportingTcp()
        {
            bool success = false;

            try
            {
                byte[] retData = new byte[256];
                m_stm.Write(new byte[] { 0x04, 0x00, 0x00, 0x3a, 0x00 }, 0, 5);
                Thread.Sleep(100);

                Int32 iBytes = m_tcpclnt.Available;
                for (int i = 0; i < Math.Min(256, iBytes); i++)
                {
                    retData[i] = (byte)m_stm.ReadByte();
                }

                if (retData[0] == 4 && retData[3] == 158 && retData[4] == 0)
                {
                    System.Console.WriteLine("ACK for disable slave info reporting received.");
                    success = true;
                }
            }
            catch (System.Exception)
            {
            }

            return success;
        }

        /// <summary>
        /// Clearing m_running first lets the worker leave its loop and send the disable command
        /// while the connection is still open; Join waits at most one second, after which the port
        /// or socket is closed anyway. m_closing ends the Activated wait loop if it is still
        /// running.
        /// </summary>
        void frmNetworkMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
			m_running = false;
            m_closing = true;
            if(m_threadMonitor != null)
                m_threadMonitor.Join(1000);

            if (m_comport != null)
            {
                if (m_comport.IsOpen)
                    m_comport.Close();
            }

            if (m_tcpclnt != null)
            {
                if (m_tcpclnt.Connected)
                    m_tcpclnt.Close();
            }

            // ComInUse is released only if this form claimed it, which happens together with
            // setting m_started.
            if (m_started)
                m_mainForm.ComInUse = false;
        }

        /// <summary>
        /// Clicking the current sort column flips between ascending and descending; any other
        /// column becomes the sort column, starting ascending.
        /// </summary>
        void lvData_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == lvColumnSorter.SortColumn)
            {
                if (lvColumnSorter.Order == SortOrder.Ascending)
                {
                    lvColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                lvColumnSorter.SortColumn = e.Column;
                lvColumnSorter.Order = SortOrder.Ascending;
            }

            lvData.Sort();
        }

        /// <summary>
        /// With records and rows gone, the next report for an address creates a fresh record, so
        /// its counters, RSSI window and sequence tracking restart from zero.
        /// </summary>
        void btnClear_Click(object sender, EventArgs e)
        {
            lock (m_slaveHistory)
            {
                m_slaveHistory.Clear();
            }
            lvData.Items.Clear();
        }
	}

    /// <summary>
    /// Statistics for one unit address. Records created as direct keep a rolling RSSI window, a
    /// previous sequence number for loss counting, and overflow-guarded counters; non-direct
    /// records only count packets, bytes and the last event time. UpdateInfo and Reset lock on the
    /// instance, while the getters read without locking.
    /// </summary>
    public class SlaveInfo
    {
        /// <summary>
        /// AvgRssi averages at most this many of the latest readings.
        /// </summary>
        static int RSSI_QUEUE_SIZE = 10;

        string m_radioName;
        UInt16 m_ua;
        bool m_direct;
        Queue<int> m_rssi;
        int m_missed;
        int m_prevSeq;
        int m_sent;
        int m_bytesTx;
        DateTime m_lastEvent;

        public SlaveInfo(UInt16 ua, string radioName, bool direct)
        {
            m_radioName = radioName;
            m_ua = ua;
            m_direct = direct;
            m_rssi = new Queue<int>(RSSI_QUEUE_SIZE);
            m_missed = 0;
            // -1 means no sequence number seen yet, so the first packet adds nothing to the missed
            // count.
            m_prevSeq = -1;
            m_sent = 0;
            m_bytesTx = 0;
            m_lastEvent = DateTime.Now;
        }

        public string RadioName
        {
            get
            {
                return m_radioName;
            }
        }

        public UInt16 UA
        {
            get
            {
                return m_ua;
            }
        }

        public bool Direct
        {
            get
            {
                return m_direct;
            }
        }

        /// <summary>
        /// Integer average truncated toward zero: {-80, -85, -90} gives -255 / 3 = -85, and {-80,
        /// -81} gives -161 / 2 = -80. An empty window, as for every non-direct record, returns 0.
        /// </summary>
        public int AvgRssi
        {
            get
            {
                int rssi = 0;
                if (m_rssi.Count > 0)
                {
                    foreach (int i in m_rssi)
                        rssi += i;

                    return rssi / m_rssi.Count;
                }
                else
                    return 0;
            }
        }

        public int Missed
        {
            get
            {
                return m_missed;
            }
        }

        public int Sent
        {
            get
            {
                return m_sent;
            }
        }

        public int BytesTx
        {
            get
            {
                return m_bytesTx;
            }
        }

        public DateTime LastEvent
        {
            get
            {
                return m_lastEvent;
            }
        }

        public void UpdateInfo(byte seq, int rssi, UInt16 pktSize)
        {
            lock (this)
            {
                if (m_direct) // direct can update rssi
                {
                    // Dropping the oldest readings first keeps the queue at RSSI_QUEUE_SIZE.
                    while (m_rssi.Count >= RSSI_QUEUE_SIZE)
                        m_rssi.Dequeue();
                    m_rssi.Enqueue(rssi);
                    if (m_prevSeq != -1)
                    {
                        // The step between consecutive sequence numbers, less one, is added as
                        // missed: prevSeq 10 and seq 13 give 3, adding 2. When seq is smaller, 255
                        // is added: prevSeq 250 and seq 3 give -247 + 255 = 8, adding 7.
                        int missed = seq - m_prevSeq;
                        if (missed < 0)
                            missed += 255; // wrap-around condition

                        // Leaves room for one more step of up to 255 before the int would
                        // overflow.
                        if (m_missed >= int.MaxValue - 255) // quite unlikely!
                            m_missed = missed - 1; // restart counter
                        else
                            m_missed += missed - 1;
                    }
                    m_prevSeq = seq;
                    if (m_sent >= int.MaxValue) // quite unlikely!
                        m_sent = 0; // restart counter
                    else
                        m_sent++;

                    // Leaves room for one more packet size of up to 65535 before the int would
                    // overflow.
                    if (m_bytesTx >= int.MaxValue - 65535) // quite unlikely!
                        m_bytesTx = pktSize; // restart counter
                    else
                        m_bytesTx += pktSize;

                    m_lastEvent = DateTime.Now;
                }
                else // not direct cannot update rssi
                {
                    m_sent++; // increment by one only
                    m_bytesTx += pktSize;
                    m_lastEvent = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Clears the statistics but keeps the name, address and Direct flag.
        /// </summary>
        public void Reset()
        {
            lock (this)
            {
                m_rssi.Clear();
                m_missed = 0;
                m_prevSeq = -1;
                m_sent = 0;
                m_bytesTx = 0;
                m_lastEvent = DateTime.Now;
            }
        }

    }
}
