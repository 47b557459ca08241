/*
 * Listens for UDP datagrams on a fixed port on a thread started by the constructor, and passes
 * what it decodes to the main form. The loop checks for data, sleeping 10 ms when none is waiting,
 * and tries three parsers in a fixed order. The first parser that matches chooses the callback: a
 * configuration reply with MAC and IP, a discovery record with several text fields, or a status
 * report with signal strength and temperature. Close only sets a flag; the loop sees it, closes
 * the socket and ends. Any exception ends the thread after printing its message, and the MainForm
 * callbacks run on this listener thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public class ConfigMeServer
    {
        private const ushort LISTEN_PORT = 20007;
        private const byte CONFIG_ME_ID = 131;

        private const byte SDP_ACTIVE_INQUIRY = 0x01;
        private Thread m_thread;
        private MainForm m_mainForm;

        /// <summary>
        /// Read by the loop in RunServer on every pass; after Close sets it, the loop stops within
        /// about one 10 ms sleep or after the datagram it is handling.
        /// </summary>
        private bool m_exit = false;

        public ConfigMeServer(MainForm mainForm)
        {
            m_mainForm = mainForm;
            // start listening for ConfigMe response
            m_thread = new Thread(new ThreadStart(RunServer));
            // The thread starts before the constructor returns, so callbacks can reach the form at
            // once. A new Thread is a foreground thread by default, so it keeps the process alive
            // until Close is called.
            m_thread.Start();
        }

        private void RunServer()
        {
            try
            {
                IPEndPoint listenEndPoint = new IPEndPoint(IPAddress.Any, LISTEN_PORT);
                Socket listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                listenSocket.Bind(listenEndPoint);
                // ReceiveFrom overwrites this endpoint with each datagram's source, and no parser
                // uses it.
                IPEndPoint remoteIPEndPoint = new IPEndPoint(IPAddress.Any, 0);
                EndPoint senderEP = (EndPoint)remoteIPEndPoint;

                Console.WriteLine(string.Format("Config Me Server listening on port {0}", listenEndPoint.Port));

                while (!m_exit)
                {
                    // Checking Available instead of blocking in ReceiveFrom lets the loop notice
                    // m_exit without another thread closing the socket.
                    if (listenSocket.Available > 0)
                    {
                        byte[] buffer = new byte[1024];
                        int dataLength;
                        dataLength = listenSocket.ReceiveFrom(buffer, ref senderEP);
                        string mac = string.Empty;
                        string ip = string.Empty;
                        string desc = string.Empty;
                        int ua = 0;
                        string productName = string.Empty;
                        string firmwareVer = string.Empty;
                        string _mode = string.Empty;
                        string _ssid = string.Empty;

                        // These are defaults passed by ref; a parser overwrites them only on a
                        // match.
                        int rssi = -255;
                        int temperature = 0;

                        // Order matters: a 12-byte packet starting 131, 10 is taken as a config
                        // reply before the other parsers see it, discovery is tried before status,
                        // and a packet that matches none is dropped.
                        if (ParseConfigMeResp(buffer, dataLength, ref mac, ref ip))
                        {
                            m_mainForm.ConfigMe(mac, ip);
                        }
                        else if (ParseNetworkDiscovery(buffer, dataLength, ref mac, ref ip, ref desc, ref ua,
                            ref productName, ref firmwareVer, ref _mode, ref _ssid))
                        {
                            DiscoveryInfo info = new DiscoveryInfo(mac, ip, desc, (ushort)ua, productName, firmwareVer, _mode, _ssid);
                            m_mainForm.DiscoverMe(info);
                        }
                        else if (ParseStatus(buffer, dataLength, ref mac, ref rssi, ref temperature))
                        {
                            m_mainForm.ReportStatus(mac, rssi, temperature);
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
                listenSocket.Close();
                Console.WriteLine("Server Closed");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private bool ParseConfigMeResp(byte[] data, int dataLength, ref string mac, ref string ip)
        {
            bool success = false;
            int index = 0;

            try
            {
                // Because of short-circuit evaluation, index moves past a byte only when the
                // earlier checks held. Example: bytes 131, 10, then six MAC bytes, then C0 A8 01
                // 05, give the IP 192.168.1.5.
                if (dataLength == 12 && data[index++] == CONFIG_ME_ID && data[index++] == 10)
                {
                    mac = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    data[index++], data[index++], data[index++], data[index++], data[index++], data[index++]);
                    ip = string.Format("{0}.{1}.{2}.{3}", data[index++], data[index++], data[index++], data[index++]);
                    success = true;
                }
            }
            catch
            {
                // ignore
            }
            return success;
        }

        private bool ParseNetworkDiscovery(byte[] data, int dataLength, ref string mac, ref string ip, ref string desc, ref int ua,
            ref string productName, ref string firmwareVer, ref string mode, ref string ssid)
        {
            bool success = false;
            int index = 0;
            // Expected layout: byte 1 is a length, bytes 2-7 the MAC, byte 9 starts the IP, then
            // six zero-terminated strings in order: description, a decimal number, product name,
            // firmware version, mode and SSID.
            if (data[index++] == SDP_ACTIVE_INQUIRY)
            {
                int length = data[index++];
                // The declared length is only compared with the received size; the fields are read
                // regardless of it.
                if (dataLength > length)
                {
                    mac = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    data[index++], data[index++], data[index++], data[index++], data[index++], data[index++]);
                    index += 1; // reserved
                    ip = string.Format("{0}.{1}.{2}.{3}", data[index++], data[index++], data[index++], data[index++]);

                    byte temp;
                    // Each string ends at a zero byte or at dataLength, whichever comes first.
                    // Every byte becomes one char, and a string missing from the packet keeps the
                    // caller's empty value.
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        desc += (char)temp;
                    }
                    string str = string.Empty;
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        str += (char)temp;
                    }
                    // Empty or non-numeric text gives 0, and "42" gives 42. RunServer casts the
                    // result to ushort, so 70000 becomes 4464.
                    if (!int.TryParse(str, out ua))
                    {
                        ua = 0;
                    }
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        productName += (char)temp;
                    }
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        firmwareVer += (char)temp;
                    }
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        mode += (char)temp;
                    }
                    while (index < dataLength)
                    {
                        temp = data[index++];
                        if (temp == 0)
                            break;

                        ssid += (char)temp;
                    }

                    success = true;
                }
            }
            return success;
        }

        private bool ParseStatus(byte[] data, int dataLength, ref string mac, ref int rssi, ref int temperature)
        {
            bool success = false;
            int index = 0;
            // The status layout is byte 1 a length, bytes 2-7 the MAC, byte 8 the signal value and
            // byte 9 the temperature.
            if (data[index++] == 0x91)
            {
                int length = data[index++];
                if (dataLength > length)
                {
                    mac = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    data[index++], data[index++], data[index++], data[index++], data[index++], data[index++]);
                    // The byte is negated, so 70 gives -70.
                    rssi = -data[index++];
                    // The byte is offset by 55, so 80 gives 25.
                    temperature = data[index++] - 55;

                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Does not wait for the thread; the loop closes the socket itself.
        /// </summary>
        public void Close()
        {
            m_exit = true;
        }

    }//end class


}
