/*
 * Finds devices on the local network by sending UDP datagrams to a discovery port and building a
 * list of DiscoveryInfo entries keyed by MAC from the replies. NetworkScan starts one RunDiscovery
 * thread per SubTemplateInfo, then moves all threads through five receive phases by setting the
 * timeup flags one after another. Each phase lasts until five seconds pass with no datagram,
 * because both sides share the tick field. The threads and NetworkScan share discoveryInfos under
 * lockObject, and NetworkScan finally sets ObjectId from the product name or an SNMP query.
 * LanDeviceScan and FlashLed each send one request aimed at a single MAC, and IpDiscovery with its
 * callbacks is an asynchronous receive path that feeds the same list.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;

namespace DalleTro.RadioNetworkEngine
{
    public class IpScan
    {
        /// <summary>
        /// Command byte that RunDiscovery writes at offset 2 of the request in phases three to
        /// five, but only for templates with Id 1 or 0x64.
        /// </summary>
        static readonly byte CMD_IMMEDIATE_MASTER = 0x90;
        /// <summary>
        /// First byte of a reply that ParseImmediateMaster accepts; the receive loops in phases two
        /// to five also test it before they parse.
        /// </summary>
        static readonly byte RESPONSE_IMMEDIATE_MASTER = 0x91;
        // Where discovery requests go and the local address they are sent from (appSettings "DiscoveryAddress" / "DiscoveryLocalAddress"); by default the broadcast address and the first Ethernet interface.
        static readonly IPAddress DiscoveryAddress = IPAddress.Parse(ConfigurationManager.AppSettings["DiscoveryAddress"] ?? IPAddress.Broadcast.ToString());
        /// <summary>
        /// When set, this address replaces the scanned interface list in NetworkScan and is the
        /// bind address in RunLanDiscovery, IpDiscovery and FlashLed. Both settings go through
        /// IPAddress.Parse in the static initializer, so an invalid value makes the first use of
        /// IpScan throw a TypeInitializationException.
        /// </summary>
        static readonly IPAddress DiscoveryLocalAddress = ConfigurationManager.AppSettings["DiscoveryLocalAddress"] == null ? null : IPAddress.Parse(ConfigurationManager.AppSettings["DiscoveryLocalAddress"]);

        /// <summary>
        /// Socket of the asynchronous path only: IpDiscovery creates it, ReceiveData and SendData
        /// complete operations on it, and closing it ends the receive chain.
        /// </summary>
        Socket serverSocket;
        /// <summary>
        /// Receive buffer shared by IpDiscovery and ReceiveData; it is zeroed before each
        /// BeginReceiveFrom, so bytes from an earlier datagram don't remain behind a shorter one.
        /// </summary>
        byte[] dataStream = new byte[1024];
        /// <summary>
        /// Result list shared by NetworkScan, every RunDiscovery thread and ReceiveData; each
        /// NetworkScan call replaces it, and the code adds only MACs not already present, so each
        /// MAC appears at most once.
        /// </summary>
        List<DiscoveryInfo> discoveryInfos;

        /// <summary>
        /// Phase-end flags. NetworkScan sets them in order timeup to timeup5, and the loop in
        /// RunDiscovery that polls a flag exits once it is true, after which the thread sends the
        /// next request.
        /// </summary>
        bool timeup = false;
        bool timeup2 = false;
        bool timeup3 = false;
        bool timeup4 = false;
        bool timeup5 = false;
        /// <summary>
        /// Start of the current wait phase in milliseconds. NetworkScan sets it at each phase start
        /// and every RunDiscovery thread sets it again on each received datagram, so a phase ends
        /// only after five seconds of silence.
        /// </summary>
        int tick = 0;
        /// <summary>
        /// Guards discoveryInfos; every lookup, add and reset of the list takes this lock.
        /// </summary>
        object lockObject = new object();

        public IpScan()
        {
        }

        // return list of responses
        public List<DiscoveryInfo> NetworkScan(IList<SubTemplateInfo> subTemplates, string readCommunity, int timeout)
        {
            // A new list is created on each call, so a list returned by an earlier call is not
            // changed by later scans. The flags are cleared so that new threads start in phase
            // one.
            lock (lockObject)
            {
                this.discoveryInfos = new List<DiscoveryInfo>();
                timeup = timeup2 = timeup3 = timeup4 = timeup5 = false;
            }

            List<IPAddress> addresses = new List<IPAddress>();
            // Builds the local send addresses. Only Ethernet adapters that are up are used, so
            // wireless and tunnel adapters are skipped.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Ethernet || adapter.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                IPInterfaceProperties properties = adapter.GetIPProperties();
                foreach (IPAddressInformation anycast in properties.UnicastAddresses)
                {
                    if (IPAddress.IsLoopback(anycast.Address))
                    {
                        continue;
                    }
                    if (anycast.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        continue;
                    }
                    addresses.Add(anycast.Address);
                    break;
                }
            }

            // A configured local address replaces the whole list, including an empty one, so a
            // scan can run even when no adapter qualifies.
            if (DiscoveryLocalAddress != null) addresses = new List<IPAddress> { DiscoveryLocalAddress };
            // One thread per template. The inner loop breaks after its first pass, so each thread
            // uses only addresses[0]; with an empty list no thread starts, and the scan still
            // waits through its phases and returns an empty list.
            foreach (SubTemplateInfo sti in subTemplates)
            {
                // discover list of IP on this computer's LAN
                foreach (IPAddress iPAddress in addresses)
                {
                    // ParameterizedThreadStart passes a single object, so the template and the
                    // address travel in an ArrayList that RunDiscovery reads back by index 0 and
                    // 1.
                    ArrayList list = new ArrayList();
                    list.Add(sti);
                    list.Add(iPAddress);
                    // Each thread binds DiscoveryPort - 1 on the same local address. If two
                    // templates share a DiscoveryPort, the second Bind throws and that thread only
                    // logs the message.
                    Thread th = new Thread(new ParameterizedThreadStart(RunDiscovery));
                    th.Start(list);
                    break;
                }
            }

            // wait for the thread to be completed before the next one
            // 5 times of 5sec each
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 0", tick);
            // Waits until diff exceeds 5000 ms. A negative diff, as when Environment.TickCount
            // wraps, also ends the wait. Worker threads move tick forward on each datagram, so a
            // reply at 4.9 s keeps this phase open until about 9.9 s.
            while (true)
            {
                int diff = Environment.TickCount - tick;
                if ((diff > 5000) || (diff < 0)) {
                    break;
                }
                Thread.Sleep(100);
            }

            // Ends phase one; each thread leaves its first receive loop and sends the phase-two
            // request that matches its template Id.
            timeup = true;
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 1", tick);
            while (true)
            {
                int diff = Environment.TickCount - tick;
                if ((diff > 5000) || (diff < 0))
                {
                    break;
                }
                Thread.Sleep(100);
            }

            // Ends phase two, where the threads read immediate master replies and the "port" and
            // "DEST" text tables.
            timeup2 = true;
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 2", tick);
            while (true)
            {
                int diff = Environment.TickCount - tick;
                if ((diff > 5000) || (diff < 0))
                {
                    break;
                }
                Thread.Sleep(100);
            }

            // Ends phase three; threads for Id 1 or 0x64 resend the immediate master command.
            timeup3 = true;
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 3", tick);
            while (true)
            {
                int diff = Environment.TickCount - tick;
                if ((diff > 5000) || (diff < 0))
                {
                    break;
                }
                Thread.Sleep(100);
            }

            // Ends phase four; the same resend happens once more for Id 1 or 0x64.
            timeup4 = true;
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 4", tick);
            while (true)
            {
                int diff = Environment.TickCount - tick;
                if ((diff > 5000) || (diff < 0))
                {
                    break;
                }
                Thread.Sleep(100);
            }

            // Ends phase five; the threads close their sockets. NetworkScan does not wait for them
            // to exit and goes straight on to the ObjectId pass.
            timeup5 = true;
            tick = Environment.TickCount;
            Console.WriteLine("{0} - 5", tick);
            // Sets ObjectId from the product name prefix under the lock. The order matters:
            // "IPMESH" and "IPn3G" are tested before "IP", and "VIP2" before "VIP", because the
            // shorter prefix also matches. "IPn3G-x" gives 5000, not 1. Entries matching no prefix
            // keep the template Id set at discovery, unless the Type test below applies.
            lock (lockObject)
            {
                foreach (DiscoveryInfo oi in this.discoveryInfos)
                {
                    if (oi.ProductName.StartsWith("IPMESH"))
                    {
                        oi.ObjectId = 300;
                    }
                    else if (oi.ProductName.StartsWith("IPn3G"))
                    {
                        oi.ObjectId = 5000;
                    }
                    else
                    if (oi.ProductName.StartsWith("IP"))
                    {
                        oi.ObjectId = 1;
                    }
                    else
                    if (oi.ProductName.StartsWith("nanoIP"))
                    {
                        oi.ObjectId = 100;
                    }
                    else
                    if (oi.ProductName.StartsWith("VIP2"))
                    {
                        oi.ObjectId = 300;
                    }
                    else
                    if (oi.ProductName.StartsWith("VIP"))
                    {
                        oi.ObjectId = 1000;
                    }
                    else
                    if ((oi.Type & 0x00000001) > 0)
                    {
                        Console.WriteLine("Query snmp for {0}", oi.IP);

                        // oid starts at 0, so when Pingable returns false the entry's ObjectId
                        // becomes 0 and the template Id is overwritten.
                        uint oid = 0;
                        if (SnmpInterface.Pingable(oi.IP))
                        {
                            SnmpInterface.GetObjectId(ref oid, oi.IP, readCommunity, timeout);
                        }
                        oi.ObjectId = oid;
                    }
                }
            }

            return this.discoveryInfos;
        }

        //
        public List<string> LanDeviceScan(SubTemplateInfo sti, string macAddress)
        {
            // Runs synchronously on the caller's thread and returns whatever RunLanDiscovery
            // collected, which is an empty list after a timeout or an exception.
            List<string> macList = RunLanDiscovery(sti, macAddress);
            return macList;
        }

        //
        // RunDiscovery will receive in its value a parameter of type SubTemplateInfo containing the devices that the 
        // user has selected for discovery with "True" for the Discover property.
        //
        void RunDiscovery(object obj)
        {
            // The index order must match the ArrayList built in NetworkScan: the template first,
            // then the local address.
            ArrayList parameters = obj as ArrayList;
            SubTemplateInfo sti = parameters[0] as SubTemplateInfo;
            IPAddress ipAddress = parameters[1] as IPAddress;

            // Every socket or parse exception in the five phases lands in the catch below, which
            // logs the message and ends this thread.
            try
            {
                // bind on the port just below the devices' discovery port
                IPEndPoint ipep = new IPEndPoint(ipAddress, sti.DiscoveryPort - 1);
                Socket discoveryClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // The broadcast option is needed before SendTo may target a broadcast address,
                // which is DiscoveryAddress unless configured otherwise.
                discoveryClientSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                discoveryClientSocket.Bind(ipep);

                // ReceiveFrom overwrites this endpoint with each datagram's sender.
                IPEndPoint ipEndPointLocal = new IPEndPoint(IPAddress.Any, 0);
                EndPoint EpLocal = (EndPoint)ipEndPointLocal;
                Console.WriteLine(String.Format("Server listening on port {0}", ipep.Port));
                // Requests go to DiscoveryAddress at DiscoveryPort; replies are expected on
                // DiscoveryPort - 1 at the bound local address.
                IPEndPoint ipEndPointRemote = new IPEndPoint(DiscoveryAddress, sti.DiscoveryPort);
                EndPoint EpRemote = (EndPoint)ipEndPointRemote;

                // The command byte sits at index 2 of the request; phase one sends 0x00.
                byte CMD_SCAN_DISCOVER = 0x00;

                // Network Discovery
                byte[] discoverReqMasterMode = new byte[]{ 
                    0x70, 0x63, 0x00, 0x06, 
                    0xff, 0xff, 0xff, 0xff, 
                    0xff, 0xff };
                // The same array is reused in every phase with only index 2 changed. Bytes 4 to 9
                // stay 0xff here, while LanDeviceScan and FlashLed put a target MAC in them.
                discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;

                discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);

                // Phase-one receive loop. It polls Available and sleeps 10 ms when nothing is
                // waiting, so it can notice timeup without blocking inside ReceiveFrom.
                while (timeup == false)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        // Pushes back the end of the current phase in NetworkScan, so a steady
                        // stream of replies keeps the phase open.
                        tick = Environment.TickCount;
                        // A fresh, zero-filled 10240-byte buffer per datagram, so bytes past the
                        // received length read as zero in the parser.
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);
                        Console.WriteLine("received : " + receive.ToString() + " bytes");

                        // Only replies whose first byte is 1 are parsed here; any other datagram
                        // in phase one is logged as an orphan with its length.
                        if (receive >= 1 && data[0] == 0x01)
                        {
                            // parse network discovery

                            // Decode data
                            // 0x01, strlen(MAC),
                            // "xx:xx:xx:xx:xx:xx", 0,
                            // "xxx.xxx.xxx.xxx", 0,
                            // "Description", 0,
                            // (ushort)FirmwareUA, 0,
                            // mProductName: "ProductName", 0,
                            // mUIDesign: "UIDesign", 0,
                            // Mode, 0,
                            // ActiveSSID, 0,

                            string ip = string.Empty;
                            string desc = string.Empty;
                            int ua = 0;

                            string macAddress = string.Empty;
                            string productName = string.Empty;
                            string firmwareVer = string.Empty;
                            string mode = string.Empty;
                            string ssid = string.Empty;

                            // The parser appends to the ref strings, so they must start empty, as
                            // they do here. It returns false when the first byte is not 1 or the
                            // length test fails.
                            if (ParseNetworkDiscovery(data, receive, ref macAddress, ref ip, ref desc, ref ua, ref productName, ref firmwareVer, ref mode, ref ssid))
                            {
                                lock (lockObject)
                                {
                                    // Entries are matched by MAC string, which the parser formats
                                    // as upper-case hex pairs joined by colons. The first reply
                                    // creates the entry with ObjectId set to the template Id;
                                    // later replies for the same MAC only update its fields.
                                    if (discoveryInfos.Find(x => x.MAC == macAddress) == null)
                                    {
                                        DiscoveryInfo oi = new DiscoveryInfo(macAddress, ip, desc, (ushort)ua, productName, firmwareVer, mode, ssid);
                                        oi.ObjectId = sti.Id;
                                        discoveryInfos.Add(oi);
                                        Console.WriteLine("MAC: " + macAddress + " IP: " + ip);
                                    }
                                    else
                                    {
                                        DiscoveryInfo oi = discoveryInfos.Find(x => x.MAC == macAddress);
                                        oi.UpdateDiscoveryInfo(ip, desc, (ushort)ua, productName, firmwareVer, mode, ssid);
                                    }
                                }

                                Debug.WriteLine(String.Format("Discovery {0}, {1}, {2}, {3}", macAddress, ua, productName, receive));
                            }
                        }
                        else
                        {
                            Console.WriteLine("orphan {0}", receive);
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }

                // Chooses the phase-two command by template Id. 0x12C (300) sends 0x66; 1, 0x64
                // (100) and 0x1388 (5000) send 0x64. For any other Id nothing is sent, and the
                // loop only collects late replies.
                if (sti.Id == 0x0000012C)
                {
                    // IP Mesh
                    CMD_SCAN_DISCOVER = 0x66;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }
                else if (sti.Id == 0x00000001 || sti.Id == 0x00000064)       // same response as Immediate Master Mode!!!
                {
                    // IP or nanoIP or n2+3
                    CMD_SCAN_DISCOVER = 0x64;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }
                else if (sti.Id == 0x00001388)       // same response as Immediate Master Mode!!!
                {
                    // n2+3
                    CMD_SCAN_DISCOVER = 0x64;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }

                // Phase-two receive loop. It handles three reply forms: binary immediate master
                // replies, text tables that start with "port", and text tables that start with
                // "DEST".
                while (timeup2 == false)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        tick = Environment.TickCount;
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);

                        // Immediate master replies carry only a MAC and ua. A new MAC gets an
                        // entry built from those two values with the template Id; a known one only
                        // has its ua updated.
                        if (receive >= 1 &&
                                data[0] == RESPONSE_IMMEDIATE_MASTER)
                        {
                            string mac = string.Empty;
                            ushort ua = 0;

                            if (ParseImmediateMaster(data, receive, ref mac, ref ua))
                            {
                                lock (lockObject)
                                {
                                    if (discoveryInfos.Find(x => x.MAC == mac) == null)
                                    {
                                        DiscoveryInfo oi = new DiscoveryInfo(mac, ua);
                                        oi.ObjectId = sti.Id;
                                        discoveryInfos.Add(oi);
                                    }
                                    else
                                    {
                                        DiscoveryInfo oi = discoveryInfos.Find(x => x.MAC == mac);
                                        oi.UpdateDiscoveryInfo(ua);
                                    }
                                }
                            }

                        }
                        else if (receive >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "port")
                        {
                            // local Immediate Master mode??
                            string s = Encoding.ASCII.GetString(data, 0, receive);
                            // Splitting on both CR and LF with empty entries removed turns CRLF
                            // line endings into one line each, with no blank lines.
                            string[] sa = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            // Collects the MACs of rows taken as network rows; the passes below
                            // attach connected and embedded MACs to the entries for these MACs.
                            List<string> list = new List<string>();

                            // For template 0x12C, a row counts when it contains "00:0f:92", "yes"
                            // and " 2\t" anywhere in the line. The second tab-separated field is
                            // the MAC, upper-cased to match DiscoveryInfo MACs. Row "
                            // 2\t00:0f:92:01:02:03\tyes" gives "00:0F:92:01:02:03".
                            if (sti.Id == 0x0000012C)
                            {
                                #region code for IP mesh

                                foreach (string line in sa)
                                {
                                    string l = line;
                                    if (l.Contains("00:0f:92") && l.Contains("yes") && l.Contains(" 2\t"))
                                    {
                                        // network mac
                                        string[] ls = l.Split(new char[] { '\t' });
                                        list.Add(ls[1].ToUpper());
                                    }
                                }

                                #endregion
                            }
                            else if (sti.Id == 0x00000001 || sti.Id == 0x00000064 || sti.Id == 0x00001388)
                            {
                                #region code for IP/nanoIP/n2+3

                                // For Ids 1, 0x64 and 0x1388, the same test uses " 1\t" instead of
                                // " 2\t".
                                foreach (string line in sa)
                                {
                                    string l = line;
                                    if (l.Contains("00:0f:92") && l.Contains("yes") && l.Contains(" 1\t"))
                                    {
                                        // network mac
                                        string[] ls = l.Split(new char[] { '\t' });
                                        list.Add(ls[1].ToUpper());
                                    }
                                }

                                // Only network MACs already in the list are used; unknown ones are
                                // skipped. Every row with "no" and " 2\t" is then added to the
                                // ConnectedMac of each known network MAC in this reply.
                                foreach (string nmac in list)
                                {
                                    DiscoveryInfo oi = null;

                                    lock (lockObject)
                                    {
                                        oi = this.discoveryInfos.Find(x => x.MAC == nmac);
                                    }

                                    if (oi == null)
                                    {
                                        continue;
                                    }

                                    foreach (string line in sa)
                                    {
                                        string l = line;
                                        if (l.Contains("00:0f:92") && l.Contains("no") && l.Contains(" 2\t"))
                                        {
                                            // network mac
                                            string[] ls = l.Split(new char[] { '\t' });
                                            oi.ConnectedMac.Add(ls[1].ToUpper());
                                        }
                                    }
                                }

                                #endregion
                            }

                            // Second pass for embedded MACs. For 0x12C, each row with "00:0f:92",
                            // "no" and " 2\t" is added to the EmbeddedMac of every known network
                            // MAC collected above.
                            if (sti.Id == 0x0000012C)
                            {
                                foreach (string line in sa)
                                {
                                    string l = line;
                                    if (l.Contains("00:0f:92") && l.Contains("no") && l.Contains(" 2\t"))
                                    {
                                        foreach (string nmac in list)
                                        {
                                            DiscoveryInfo oi = null;
                                            lock (lockObject)
                                            {
                                                oi = this.discoveryInfos.Find(x => x.MAC == nmac);
                                            }
                                            if (oi == null)
                                            {
                                                continue;
                                            }

                                            // embedded mac
                                            string[] ls = l.Split(new char[] { '\t' });
                                            oi.EmbeddedMac.Add(ls[1].ToUpper());
                                        }
                                    }
                                }
                            }
                            else if (sti.Id == 0x00000001 || sti.Id == 0x00000064 || sti.Id == 0x00001388)       // cmd_discover_master == cmd_immediate_master
                            {
                                // For Ids 1, 0x64 and 0x1388, rows with "no" and " 1\t" go to
                                // EmbeddedMac. Each lookup takes the lock separately for the Find
                                // only.
                                foreach (string line in sa)
                                {
                                    string l = line;
                                    if (l.Contains("00:0f:92") && l.Contains("no") && l.Contains(" 1\t"))
                                    {
                                        foreach (string nmac in list)
                                        {
                                            DiscoveryInfo oi = null;
                                            lock (lockObject)
                                            {
                                                oi = this.discoveryInfos.Find(x => x.MAC == nmac);
                                            }
                                            if (oi == null)
                                            {
                                                continue;
                                            }

                                            // embedded mac
                                            string[] ls = l.Split(new char[] { '\t' });
                                            oi.EmbeddedMac.Add(ls[1].ToUpper());
                                        }
                                    }
                                }
                            }
                        }
                        else if (receive >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "DEST")
                        {
                            // vip2?
                            string s = Encoding.ASCII.GetString(data, 0, receive);
                            // "DEST" table. Each line is split on tabs and spaces. Only lines of
                            // exactly 11 words whose first two words are equal are used: word 0 is
                            // added to the ConnectedMac of the entry whose MAC equals word 10
                            // upper-cased. Lines for MACs not yet known are ignored.
                            string[] sa = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string line in sa)
                            {
                                string l = line;
                                string[] words = l.Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                if (words.Length == 11)
                                {
                                    if (words[0] == words[1])
                                    {
                                        lock (lockObject)
                                        {
                                            DiscoveryInfo oi = this.discoveryInfos.Find(x => x.MAC == words[10].ToUpper());
                                            if (oi != null)
                                            {
                                                oi.ConnectedMac.Add(words[0].ToUpper());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }

                // Phases three to five resend the immediate master command only for Ids 1 and
                // 0x64. Other templates send nothing, but their loops still accept immediate
                // master replies.
                if (sti.Id == 0x00000001 || sti.Id == 0x00000064)       // cmd_discover_master == cmd_immediate_master
                {
                    CMD_SCAN_DISCOVER = CMD_IMMEDIATE_MASTER;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }

                // Phase-three loop. Only immediate master replies are parsed; any other datagram
                // is read and dropped, so it does not stay queued for later phases.
                while (timeup3 == false)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        tick = Environment.TickCount;
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);

                        if (receive >= 1 &&
                                data[0] == RESPONSE_IMMEDIATE_MASTER)
                        {
                            string mac = string.Empty;
                            ushort ua = 0;

                            if (ParseImmediateMaster(data, receive, ref mac, ref ua))
                            {
                                lock (lockObject)
                                {
                                    if (discoveryInfos.Find(x => x.MAC == mac) == null)
                                    {
                                        DiscoveryInfo oi = new DiscoveryInfo(mac, ua);
                                        oi.ObjectId = sti.Id;
                                        discoveryInfos.Add(oi);
                                    }
                                    else
                                    {
                                        DiscoveryInfo oi = discoveryInfos.Find(x => x.MAC == mac);
                                        oi.UpdateDiscoveryInfo(ua);
                                    }
                                }

                                Console.WriteLine("3rd Immediate Master {0} - {1}", mac, ua);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }

                // Second resend for Ids 1 and 0x64; replies from the same MAC update the existing
                // entry's ua rather than adding a new one.
                if (sti.Id == 0x00000001 || sti.Id == 0x00000064)       // cmd_discover_master == cmd_immediate_master
                {
                    CMD_SCAN_DISCOVER = CMD_IMMEDIATE_MASTER;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }

                // Phase-four loop, handled the same way as phase three.
                while (timeup4 == false)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        tick = Environment.TickCount;
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);

                        if (receive >= 1 &&
                                data[0] == RESPONSE_IMMEDIATE_MASTER)
                        {
                            string mac = string.Empty;
                            ushort ua = 0;

                            if (ParseImmediateMaster(data, receive, ref mac, ref ua))
                            {
                                lock (lockObject)
                                {
                                    if (discoveryInfos.Find(x => x.MAC == mac) == null)
                                    {
                                        DiscoveryInfo oi = new DiscoveryInfo(mac, ua);
                                        oi.ObjectId = sti.Id;
                                        discoveryInfos.Add(oi);
                                    }
                                    else
                                    {
                                        DiscoveryInfo oi = discoveryInfos.Find(x => x.MAC == mac);
                                        oi.UpdateDiscoveryInfo(ua);
                                    }
                                }

                                Console.WriteLine("4th Immediate Master {0} - {1}", mac, ua);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }

                // Third and last resend for Ids 1 and 0x64.
                if (sti.Id == 0x00000001 || sti.Id == 0x00000064)       // cmd_discover_master == cmd_immediate_master
                {
                    CMD_SCAN_DISCOVER = CMD_IMMEDIATE_MASTER;
                    discoverReqMasterMode[2] = CMD_SCAN_DISCOVER;
                    discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);
                }

                // Phase-five loop; it runs until NetworkScan sets timeup5, just before the
                // ObjectId pass.
                while (timeup5 == false)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        tick = Environment.TickCount;
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);

                        if (receive >= 1 &&
                                data[0] == RESPONSE_IMMEDIATE_MASTER)
                        {
                            string mac = string.Empty;
                            ushort ua = 0;

                            if (ParseImmediateMaster(data, receive, ref mac, ref ua))
                            {
                                lock (lockObject)
                                {
                                    if (discoveryInfos.Find(x => x.MAC == mac) == null)
                                    {
                                        DiscoveryInfo oi = new DiscoveryInfo(mac, ua);
                                        oi.ObjectId = sti.Id;
                                        discoveryInfos.Add(oi);
                                    }
                                    else
                                    {
                                        DiscoveryInfo oi = discoveryInfos.Find(x => x.MAC == mac);
                                        oi.UpdateDiscoveryInfo(ua);
                                    }
                                }

                                Console.WriteLine("5th Immediate Master {0} - {1}", mac, ua);
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }

                // The socket is closed here after the last phase; this frees DiscoveryPort - 1 for
                // the next scan.
                discoveryClientSocket.Close();
                Console.WriteLine("Server Closed");
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// Sends one request aimed at macAddress and returns the upper-cased MACs read from the
        /// first "port" table reply. With no such reply, or on any exception, it returns the list
        /// as filled so far, normally empty.
        /// </summary>
        List<string> RunLanDiscovery(SubTemplateInfo sti, string macAddress)
        {
            List<string> list = new List<string>();

            try
            {
                // bind on port
                IPEndPoint ipep = new IPEndPoint(DiscoveryLocalAddress ?? IPAddress.Any, 0);
                Socket discoveryClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                discoveryClientSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                discoveryClientSocket.Bind(ipep);

                IPEndPoint ipEndPointLocal = new IPEndPoint(IPAddress.Any, 0);
                EndPoint EpLocal = (EndPoint)ipEndPointLocal;
                Console.WriteLine(String.Format("Server listening on port {0}", ipep.Port));
                IPEndPoint ipEndPointRemote = new IPEndPoint(DiscoveryAddress, sti.DiscoveryPort);
                EndPoint EpRemote = (EndPoint)ipEndPointRemote;

                // Network Discovery
                byte CMD_CONNECTED_CLIENT_TABLE = 0x00;
                // Ids 1, 0x64 and 0x12C use command 0x64, others 0x00; unlike RunDiscovery, 0x12C
                // also gets 0x64 here.
                if (sti.Id == 0x00000001 || sti.Id == 0x00000064 || sti.Id == 0x0000012C) CMD_CONNECTED_CLIENT_TABLE = 0x64;
                byte[] discoverReqMasterMode = new byte[]{ 
                    0x70, 0x63, 0x00, 0x06, 
                    0xff, 0xff, 0xff, 0xff, 
                    0xff, 0xff };
                discoverReqMasterMode[2] = CMD_CONNECTED_CLIENT_TABLE;

                // Each colon-separated part is parsed as hex into bytes 4 onward:
                // "00:0F:92:01:02:03" fills bytes 4 to 9 with 0x00, 0x0F, 0x92, 0x01, 0x02, 0x03.
                // Fewer parts leave trailing 0xff bytes. More than six parts, or a non-hex part,
                // throws into the catch, and the list comes back empty.
                string[] words = macAddress.Split(':');
                for (int i = 0; i < words.Length; i++)
                {
                    discoverReqMasterMode[4 + i] = Convert.ToByte(words[i], 16);
                }

                discoveryClientSocket.SendTo(discoverReqMasterMode, EpRemote);

                // Only empty polls raise idleCount, each followed by a 10 ms sleep, so the call
                // gives up after about one second of silence in total. The gaps add up across
                // datagrams and are not reset.
                int idleCount = 0;
                while (idleCount < 100)
                {
                    if (discoveryClientSocket.Available > 0)
                    {
                        byte[] data = new byte[10240];
                        int receive = discoveryClientSocket.ReceiveFrom(data, ref EpLocal);

                        // Network discovery replies (first byte 1) are read and ignored; they
                        // don't count as idle polls.
                        if (receive >= 1 && data[0] == 0x01)
                        {

                            // network discovery response, ignored here

                            // Decode data
                            // 0x01, strlen(MAC),
                            // "xx:xx:xx:xx:xx:xx", 0,
                            // "xxx.xxx.xxx.xxx", 0,
                            // "Description", 0,
                            // (ushort)FirmwareUA, 0,
                            // mProductName: "ProductName", 0,
                            // mUIDesign: "UIDesign", 0,
                            // Mode, 0,
                            // ActiveSSID, 0,

                        }
                        else if (receive >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "port")
                        {
                            string s = Encoding.ASCII.GetString(data);
                            string[] sa = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string line in sa)
                            {
                                // Client mode
                                // port    macadd-unit     active  user-id user-state      ip-addr mask-len        macadd-eth      send-cnt        rcv-cnt
                                // 2       no              yes     no      connected       -       -               aa:bb:cc:dd:ee  0       2073

                                string l = line;
                                // A row counts when it contains "no" and "1\t"; its second
                                // tab-separated field is taken as the Ethernet MAC and
                                // upper-cased.
                                if (l.Contains("no") && l.Contains("1\t"))
                                {
                                    // ethernet mac
                                    string[] ls = l.Split(new char[] { '\t' });
                                    list.Add(ls[1].ToUpper());
                                }
                            }
                            // Stops at the first "port" reply, so tables from other devices
                            // arriving later are not read.
                            break;
                        }
                    }
                    else
                    {
                        idleCount++;
                        Thread.Sleep(10);
                    }
                }

                discoveryClientSocket.Close();
                Console.WriteLine("Server Closed");
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }

            return list;
        }

        /// <summary>
        /// Asynchronous scan. It binds port + 1, starts a receive chain into dataStream, sends the
        /// fixed request with command 0x00 to DiscoveryAddress at port, waits four seconds and
        /// closes the socket. Closing makes the pending receive end with ObjectDisposedException in
        /// ReceiveData, which stops the chain.
        /// </summary>
        void IpDiscovery(int port)
        {
            try
            {
                serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                serverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);

                // Binds one above the device port, where RunDiscovery uses one below.
                IPEndPoint ipep = new IPEndPoint(DiscoveryLocalAddress ?? IPAddress.Any, port + 1);

                Console.WriteLine((port + 1).ToString());
                serverSocket.Bind(ipep);

                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                EndPoint Remote = (EndPoint)sender;

                for (int i = 0; i < dataStream.Length; i++)
                    dataStream[i] = 0;

                // Start the receive before sending, so a reply that arrives at once is not missed.
                serverSocket.BeginReceiveFrom(dataStream, 0, dataStream.Length, SocketFlags.None, ref Remote, new AsyncCallback(ReceiveData), Remote);

                byte[] httpHeader = new byte[] {
                        0x70, 0x63, 0x00, 0x06, 
                        0xff, 0xff, 0xff, 0xff, 
                        0xff, 0xff};

                IPEndPoint sendIPEndPoint = new IPEndPoint(DiscoveryAddress, port);
                EndPoint sendEndPoint = (EndPoint)sendIPEndPoint;

                serverSocket.BeginSendTo(httpHeader, 0, httpHeader.Length, SocketFlags.None, sendEndPoint, new AsyncCallback(SendData), sendEndPoint);
                // The four-second sleep is the whole collection window; entries added by
                // ReceiveData after this point are still placed in discoveryInfos.
                Thread.Sleep(4000);
                if (serverSocket != null)
                    serverSocket.Close();
            }
            catch (Exception exp)
            {
                Console.WriteLine("Load Error: " + exp.Message);
            }
        }

        /// <summary>
        /// Completes one receive, adds the reply to discoveryInfos if its MAC is new, then arms the
        /// next receive. Unlike RunDiscovery it neither updates existing entries nor sets ObjectId.
        /// </summary>
        void ReceiveData(IAsyncResult asyncResult)
        {
            try
            {
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                EndPoint Remote = (EndPoint)sender;
                int bytesRead = serverSocket.EndReceiveFrom(asyncResult, ref Remote);

                // Parse and list errors are swallowed so one bad datagram doesn't end the chain.
                // With discoveryInfos still null, as before any NetworkScan, the Find throws and
                // the reply is dropped here.
                try
                {
                    string macAddress = string.Empty;
                    string ip = string.Empty;
                    string desc = string.Empty;
                    int ua = 0;

                    string productName = string.Empty;
                    string firmwareVer = string.Empty;
                    string mode = string.Empty;
                    string ssid = string.Empty;

                    if (ParseNetworkDiscovery(dataStream, bytesRead, ref macAddress, ref ip, ref desc, ref ua, ref productName, ref firmwareVer, ref mode, ref ssid))
                    {
                        lock (lockObject)
                        {
                            if (discoveryInfos.Find(x => x.MAC == macAddress) == null)
                                discoveryInfos.Add(new DiscoveryInfo(macAddress, ip, desc, (ushort)ua, productName, firmwareVer, mode, ssid));
                        }
                    }
                }
                catch
                {
                }

                // Zero the shared buffer before reuse, so bytes from this datagram are not read as
                // part of the next one.
                for (int i = 0; i < dataStream.Length; i++)
                    dataStream[i] = 0;

                // Re-arming from inside the callback keeps exactly one receive outstanding until
                // the socket is closed.
                serverSocket.BeginReceiveFrom(dataStream, 0, dataStream.Length, SocketFlags.None, ref Remote, new AsyncCallback(ReceiveData), Remote);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exp)
            {
                Console.WriteLine("ReceiveData Error: " + exp.Message);
            }
        }

        /// <summary>
        /// Completion callback for the BeginSendTo in IpDiscovery; any failure is only logged.
        /// </summary>
        void SendData(IAsyncResult asyncResult)
        {
            try
            {
                serverSocket.EndSend(asyncResult);
            }
            catch (Exception exp)
            {
                Console.WriteLine("SendData Error: " + exp.Message);
            }
        }

        #region internal functions

        bool ParseNetworkDiscovery(byte[] data, int dataLength, ref string mac, ref string ip, ref string desc, ref int ua, ref string productName, ref string firmwareVer, ref string mode, ref string ssid)
        {
            // 20130430
            // Parser Network Discovery data
            bool rc = false;
            int i = 0;

            // 1st byte: NETWORK
            if (data[i++] == 1)
            {
                byte b;
                int msgLen = (int)data[i++]; // string length for MAC = 17
                // The only length test compares dataLength with the length byte. Indices 2 to 12
                // are read even from a shorter datagram; in RunDiscovery's fresh buffer those
                // bytes read as zero.
                if (dataLength > msgLen)
                {
                    // MAC
                    mac = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                        data[i++], data[i++], data[i++], data[i++],
                        data[i++], data[i++]);
                    i++;

                    // IP
                    ip = string.Format("{0}.{1}.{2}.{3}", data[i++], data[i++], data[i++], data[i++]);

                    // Description
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        desc += ((char)b).ToString();
                    }

                    // Firmware UA
                    string str = string.Empty;
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        str += ((char)b).ToString();
                    }
                    // The firmware UA text is parsed as a decimal int, and anything non-numeric or
                    // empty gives 0. Callers cast it to ushort, so "70000" becomes 4464.
                    if (int.TryParse(str, out ua) == false)
                    {
                        ua = 0;
                    }

                    // Product name
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        productName += ((char)b).ToString();
                    }

                    // Firmware Ver
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        firmwareVer += ((char)b).ToString();
                    }

                    // Mode
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        mode += ((char)b).ToString();
                    }

                    // SSID
                    while (i < dataLength)
                    {
                        b = data[i++];
                        if (b == 0)
                        {
                            break;
                        }
                        ssid += ((char)b).ToString();
                    }

                    // The result is true once the length test passes, even when the text fields
                    // were cut short.
                    rc = true;
                }
            }

            return rc;
        }

        /// <summary>
        /// Reads an immediate master reply: byte 0 = RESPONSE_IMMEDIATE_MASTER, byte 1 = length,
        /// bytes 2 to 7 = MAC, bytes 8 and 9 = ua. It uses the same single length test as
        /// ParseNetworkDiscovery.
        /// </summary>
        bool ParseImmediateMaster(byte[] data, int dataLength, ref string mac, ref ushort uaImmediateMaster)
        {
            // 20130430
            // Parser Immediate Master data
            bool rc = false;
            int i = 0;

            // 1st byte: NETWORK
            if (data[i++] == RESPONSE_IMMEDIATE_MASTER)
            {
                int msgLen = (int)data[i++]; // string length for MAC = 17
                if (dataLength > msgLen)
                {
                    // MAC
                    mac = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                        data[i++], data[i++], data[i++], data[i++],
                        data[i++], data[i++]);

                    // UA
                    uaImmediateMaster = (ushort)((data[i++] << 8) + data[i++]);

                    rc = true;
                }
            }

            return rc;
        }

        #endregion

        // IN: MAC Address
        // RESULT: flash the LED of the device
        public void FlashLed(SubTemplateInfo sti, string macAddress)
        {
            try
            {
                // Request with command byte 0x80 at index 2 and the target MAC in bytes 4 to 9; it
                // is sent once and no reply is read.
                byte[] snmpGetLedMsg = new byte[] {
                    0x70, 0x63, 0x00 | 0x80, 0x06, 
                    0xff, 0xff, 0xff, 0xff, 
                    0xff, 0xff,
                };

                string[] words = macAddress.Split(new char[] { ':' });
                // Only a MAC of exactly six colon-separated parts is sent; any other form returns
                // without sending or logging. A non-hex part throws into the catch.
                if (words.Length == 6)
                {
                    snmpGetLedMsg[4] = Convert.ToByte(words[0], 16);
                    snmpGetLedMsg[5] = Convert.ToByte(words[1], 16);
                    snmpGetLedMsg[6] = Convert.ToByte(words[2], 16);
                    snmpGetLedMsg[7] = Convert.ToByte(words[3], 16);
                    snmpGetLedMsg[8] = Convert.ToByte(words[4], 16);
                    snmpGetLedMsg[9] = Convert.ToByte(words[5], 16);

                    Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    clientSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                    // Without a configured local address the socket stays unbound until SendTo,
                    // which lets the operating system choose the local address and port.
                    if (DiscoveryLocalAddress != null) clientSocket.Bind(new IPEndPoint(DiscoveryLocalAddress, 0));

                    IPEndPoint sendIPEndPoint = new IPEndPoint(DiscoveryAddress, sti.DiscoveryPort);
                    EndPoint sendEndPoint = (EndPoint)sendIPEndPoint;

                    clientSocket.SendTo(snmpGetLedMsg, sendEndPoint);

                    clientSocket.Close();
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.ToString());
            }
        }
    }
}
