// Stand-in for the radios (devices) of a network file, written for this project: the serial radios' legacy
// diagnostic protocol (RadioInterface): frames [len][UA hi][UA lo][cmd][data], len counting the bytes after
// it; UA 0 is the radio the program is connected to, 0xFFFF all radios (done, never answered); a reply comes
// from the radio addressed, with its own UA and cmd + 100 (100 for a parameter read by vector). Writes,
// resets and factory settings are not answered, as RadioInterface reads no reply to them. Also its AT command
// mode ("+++" alone, then text lines echoed as a modem does) and the Network Sniffer stream (cmd 0x3A).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace RadioStandIn
{
    partial class Radio
    {
        public ushort[][] FreqTables;               // { UA, start0, end0, ... }, as the network file's
        public List<ushort> Repeaters = new List<ushort>();
        public uint[] ChanFreq; public byte[] ChanBw;
        public byte[] Ram;                          // firmware upgrade image, 2048 segments of 128 bytes
        public bool Armed;
        public string Firmware;
        public byte SniffSeq;
    }

    class LegacySession
    {
        const int Segments = 2048, SegmentSize = 128;
        readonly Network net;
        readonly Link link;
        bool at, lineEnd;
        volatile bool sniffing;

        public LegacySession(Network n, Link l) { net = n; link = l; }

        public static void Prepare(Network n, string firmware)
        {
            foreach (Radio r in n.Radios.Where(x => x.Kind == Kind.Legacy))
            {
                r.FreqTables = n.FreqTables.Select(t => (ushort[])t.Clone()).ToArray();
                r.ChanFreq = (uint[])n.ChanFreq.Clone(); r.ChanBw = (byte[])n.ChanBw.Clone();
                r.Firmware = firmware;
            }
        }

        public void Run()
        {
            StringBuilder line = new StringBuilder();
            while (link.WaitFor(1, -1))
            {
                if (at)
                {
                    char c = (char)link.Take(1)[0];
                    if (c != '\r' && c != '\n') line.Append(c);
                    else if (line.Length > 0) { At(line.ToString()); line.Clear(); }
                    continue;
                }
                if (lineEnd && (link.Peek(0) == '\n' || link.Peek(0) == '\r')) { link.Take(1); continue; }   // the rest of "ATA\r\n"
                lineEnd = false;
                // "+++" with nothing after it for a while: AT command mode
                if (link.Peek(0) == '+' && !link.WaitFor(4, 400) && link.Count == 3 && link.Peek(1) == '+' && link.Peek(2) == '+')
                {
                    link.Take(3);
                    at = true;
                    link.Send(Encoding.ASCII.GetBytes("OK\r\n"));
                    continue;
                }
                int len = link.Peek(0);
                if (!link.WaitFor(len + 1, 1000)) { link.Take(link.Count); continue; }   // a broken frame: drop it
                Frame(link.Take(len + 1));
            }
            sniffing = false;
        }

        void Frame(byte[] f)
        {
            if (f.Length < 4) return;
            ushort ua = (ushort)(f[1] << 8 | f[2]);
            byte cmd = f[3];
            byte[] data = f.Skip(4).ToArray();
            if (cmd == 0x3A && data.Length == 1) { Sniffer(data[0] == 1); return; }
            lock (Network.Sync)
            {
                IEnumerable<Radio> to = ua == 0 ? new[] { net.Local } : net.Radios.Where(r => r.Kind == Kind.Legacy && (ua == 0xFFFF || Network.Ua(r) == ua)).Take(ua == 0xFFFF ? int.MaxValue : 1);
                foreach (Radio r in to.Where(x => x != null && x.Kind == Kind.Legacy).ToList())
                {
                    byte[] reply = Exec(r, cmd, data);
                    if (reply != null && ua != 0xFFFF) link.Send(reply);
                }
            }
        }

        static byte[] Reply(Radio r, params byte[] body)
        {
            ushort ua = Network.Ua(r);
            return new byte[] { (byte)(body.Length + 2), (byte)(ua >> 8), (byte)ua }.Concat(body).ToArray();
        }

        static byte[] Text(Radio r, int cmd, string s) { return Reply(r, new[] { (byte)(cmd + 100) }.Concat(Encoding.ASCII.GetBytes(s)).ToArray()); }

        byte[] Exec(Radio r, byte cmd, byte[] data)
        {
            Template t = r.T;
            Attr special = t.Attrs.FirstOrDefault(a => a.GetDiag == cmd.ToString() && cmd != 20 && a.Vectors.Count == 0 && r.V.ContainsKey(a.Name));
            switch (cmd)
            {
                case 20:    // read parameters by vector: vector, value byte (values span their vectors, most significant first); no vector: all
                    List<byte> body = new List<byte> { 100 };
                    foreach (byte v in data.Length > 0 ? data : t.Attrs.Where(a => r.V.ContainsKey(a.Name)).SelectMany(a => a.Vectors).Take(120).ToArray())
                    {
                        Attr a = t.Attrs.FirstOrDefault(x => x.Vectors.Contains(v) && r.V.ContainsKey(x.Name));
                        if (a == null) continue;
                        ulong val = (ulong)Network.Num(Network.Live(r, a));
                        body.Add(v); body.Add((byte)(val >> 8 * (a.Vectors.Count - 1 - a.Vectors.IndexOf(v))));
                    }
                    return Reply(r, body.ToArray());
                case 40: return Text(r, cmd, special != null ? r.Get(special.Name) : r.Firmware);
                case 41: return Text(r, cmd, special != null ? r.Get(special.Name) : r.Id);
                case 57: return Text(r, cmd, special != null ? r.Get(special.Name) : t.Model);
                case 44:    // frequency table: id, its UA, 8 ranges
                    if (data.Length < 1 || data[0] >= 16) return null;
                    return Reply(r, new byte[] { 144, data[0] }.Concat(r.FreqTables[data[0]].SelectMany(x => new[] { (byte)(x >> 8), (byte)x })).ToArray());
                case 82:
                    if (data.Length < 35 || data[0] >= 16) return null;
                    for (int i = 0; i < 17; i++) r.FreqTables[data[0]][i] = (ushort)(data[1 + 2 * i] << 8 | data[2 + 2 * i]);
                    return Reply(r, 182, data[0]);
                // This only prints a line. Unlike a real radio, which keeps its saved tables,
                // nothing goes to lasting storage here: tables written by command 82 live only in
                // r.FreqTables for this run, and Prepare copies the network file's tables over
                // them again.
                case 83: Console.WriteLine("diag {0}: frequency tables saved", r.Id); return Reply(r, 183);
                case 84:
                    r.Repeaters = Enumerable.Range(0, data.Length / 2).Select(i => (ushort)(data[2 * i] << 8 | data[2 * i + 1])).ToList();
                    return Reply(r, 184);
                case 92: return Channel(r, data);
                case 62: return Routing(r, data);
                case 45:    // discovery: the unit addresses of the radios routed to the master
                    return Reply(r, new byte[] { 145 }.Concat(net.Radios.Where(x => x.Kind == Kind.Legacy && net.Distance(x) >= 0)
                        .SelectMany(x => new[] { (byte)(Network.Ua(x) >> 8), (byte)Network.Ua(x) })).ToArray());
                case 65: return Upgrade(r, data);
                // A reset here only records the new boot time and prints a line. Unlike a real
                // radio, nothing restarts, so the radio's values, frequency tables and channel
                // settings stay as they were and the serial session goes on.
                case 255: r.Boot = DateTime.UtcNow; Console.WriteLine("diag {0}: reset", r.Id); return null;
            }
            if (cmd == 47 || cmd == t.FactoryCommand)
            {   // factory settings: 1 keeps the network settings
                net.Defaults(r, data.Length == 0 || data[0] != 1);
                Console.WriteLine("diag {0}: factory settings {1}", r.Id, data.Length > 0 ? data[0] : 0);
                return null;
            }
            if (special != null && data.Length == 0) return Text(r, cmd, r.Get(special.Name));
            Write(r, cmd, data);
            return null;
        }

        /// <summary>A write by setDIAG: vector / value byte pairs, or the text of an attribute without vectors.</summary>
        static void Write(Radio r, byte cmd, byte[] data)
        {
            List<Attr> attrs = r.T.Attrs.Where(a => a.SetDiag == cmd.ToString() && !a.ReadOnly && r.V.ContainsKey(a.Name)).ToList();
            Attr text = attrs.FirstOrDefault(a => a.Vectors.Count == 0);
            if (text != null && (attrs.Count == 1 || data.Length % 2 == 1)) { r.V[text.Name] = Encoding.ASCII.GetString(data); return; }
            Dictionary<Attr, ulong> values = new Dictionary<Attr, ulong>();
            for (int i = 0; i + 1 < data.Length; i += 2)
            {
                Attr a = attrs.FirstOrDefault(x => x.Vectors.Contains(data[i]));
                if (a == null) continue;
                if (!values.ContainsKey(a)) values[a] = (ulong)Network.Num(r.Get(a.Name));
                int shift = 8 * (a.Vectors.Count - 1 - a.Vectors.IndexOf(data[i]));
                values[a] = values[a] & ~(0xFFUL << shift) | (ulong)data[i + 1] << shift;
            }
            foreach (var kv in values)
            {
                string v = Network.Check(kv.Key, kv.Value.ToString());
                if (v != null) r.V[kv.Key.Name] = v;   // a value the radio refuses is dropped
            }
        }

        byte[] Channel(Radio r, byte[] data)
        {
            if (data.Length < 2) return null;
            byte ch = data[1];
            if (data[0] == 0)
            {
                bool ok = ch < 64;
                uint f = ok ? r.ChanFreq[ch] : 0;
                return Reply(r, 192, (byte)(ok ? 0 : 1), ch, (byte)(f >> 24), (byte)(f >> 16), (byte)(f >> 8), (byte)f, ok ? r.ChanBw[ch] : (byte)0);
            }
            if (ch == 255) { r.ChanFreq = new uint[64]; r.ChanBw = new byte[64]; return Reply(r, 192, 1, 255); }
            if (ch >= 64 || data.Length < 7) return null;
            r.ChanFreq[ch] = (uint)(data[2] << 24 | data[3] << 16 | data[4] << 8 | data[5]);
            r.ChanBw[ch] = data[6];
            return Reply(r, 192, 1, ch);
        }

        /// <summary>Routes from the file's links (else the roaming addresses): next = towards the master, prev = first child.</summary>
        byte[] Routing(Radio r, byte[] data)
        {
            if (data.Length < 1) return null;
            Func<Radio, byte[]> entry = x =>
            {
                Radio parent = net.Parent(x), child = net.Children(x).FirstOrDefault();
                ushort ua = Network.Ua(x), next = parent != null ? Network.Ua(parent) : net.IsMaster(x) ? ua : (ushort)0, prev = child != null ? Network.Ua(child) : (ushort)0;
                int d = net.Distance(x);
                return new[] { (byte)(ua >> 8), (byte)ua, (byte)(next >> 8), (byte)next, (byte)(prev >> 8), (byte)prev, (byte)(d < 0 ? 255 : d) };
            };
            List<Radio> routed = net.Radios.Where(x => x.Kind == Kind.Legacy && net.Distance(x) >= 0).OrderBy(Network.Ua).ToList();
            switch (data[0])
            {
                case 2:     // number of slaves
                    int n = routed.Count(x => !net.IsMaster(x));
                    return Reply(r, 162, 2, (byte)(n >> 8), (byte)n);
                case 1:     // segment s of the table: entries 32 s .. 32 s + 31; status 1 past the end
                    int s = data.Length > 1 ? data[1] : 0;
                    bool ok = s == 0 || s * 32 < routed.Count;
                    return Reply(r, new byte[] { 162, 1, (byte)s, (byte)(ok ? 0 : 1) }.Concat(routed.Skip(s * 32).Take(ok ? 32 : 0).SelectMany(entry)).ToArray());
                case 0:     // this unit: UA, next, prev, number of children, distance
                    byte[] e = entry(r);
                    int c = net.Children(r).Count;
                    return Reply(r, 162, 0, e[0], e[1], e[2], e[3], e[4], e[5], (byte)(c >> 8), (byte)c, e[6]);
            }
            return null;
        }

        /// <summary>Firmware upgrade: clear the RAM image, download segments, CRC-16 of the whole image, arm (magic 6001), flash.</summary>
        byte[] Upgrade(Radio r, byte[] data)
        {
            if (data.Length < 1) return null;
            switch (data[0])
            {
                case 0:
                    r.Ram = Enumerable.Repeat((byte)0xFF, Segments * SegmentSize).ToArray();
                    r.Armed = false;
                    return Reply(r, 165, 0);
                case 1:
                    if (r.Ram == null || data.Length < 3 + SegmentSize) return null;
                    int seg = data[1] << 8 | data[2];
                    if (seg < Segments) Array.Copy(data, 3, r.Ram, seg * SegmentSize, SegmentSize);
                    return Reply(r, 165, 1, data[1], data[2]);
                case 4:
                    ushort crc = Crc16(r.Ram ?? Enumerable.Repeat((byte)0xFF, Segments * SegmentSize).ToArray());
                    return Reply(r, 165, 4, (byte)(crc >> 8), (byte)crc);
                case 2:
                    if (data.Length < 3 || (data[1] << 8 | data[2]) != 6001 || r.Ram == null) return null;
                    r.Armed = true;
                    return Reply(r, 165, 2);
                case 3:
                    if (!r.Armed) return Reply(r, 165, 3, 1);
                    // Unlike a real radio, which would run the downloaded image, this flash throws
                    // the image away and only stamps the boot time. Firmware keeps its old text,
                    // so command 40 still reports the same version afterwards.
                    r.Armed = false; r.Ram = null; r.Boot = DateTime.UtcNow;
                    Console.WriteLine("diag {0}: firmware flashed, restarted", r.Id);
                    return Reply(r, 165, 3, 0);
            }
            return null;
        }

        /// <summary>CRC-16/CCITT: polynomial 0x1021, most significant bit first, initial value 0, no final XOR.</summary>
        public static ushort Crc16(IEnumerable<byte> bytes, ushort crc = 0)
        {
            foreach (byte b in bytes)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        // ----- AT command mode: the local radio, values as the radio holds them (option values, magnitudes) -----

        void At(string line)
        {
            string reply = "ERROR";
            string u = line.ToUpperInvariant();
            lock (Network.Sync)
            {
                Radio r = net.Local;
                Attr get = r.T.Attrs.FirstOrDefault(a => a.GetAT != "" && a.GetAT.ToUpperInvariant() == u && r.V.ContainsKey(a.Name));
                Attr set = r.T.Attrs.FirstOrDefault(a => a.SetAT != "" && u.StartsWith(a.SetAT.ToUpperInvariant()) && !a.ReadOnly && r.V.ContainsKey(a.Name));
                // AT&W answers OK but stores nothing. Unlike a modem, whose AT&W writes its
                // settings to lasting memory, values changed here by AT commands or by diagnostic
                // writes are held only in r.V for the life of this process.
                if (u == "AT" || u == "AT&W") reply = "OK";
                else if (u == "ATA") { at = false; lineEnd = true; reply = "OK"; }
                else if (u.StartsWith("AT&F")) { net.Defaults(r, u != "AT&F1"); reply = "OK"; }
                else if (get != null) reply = Network.Live(r, get) + "\r\nOK";
                else if (set != null)
                {
                    string v = Network.Check(set, line.Substring(set.SetAT.Length).Trim());
                    if (v != null) { r.V[set.Name] = v; reply = "OK"; }
                }
            }
            link.Send(Encoding.ASCII.GetBytes(line + "\r\n" + reply + "\r\n"));
        }

        // ----- Network Sniffer: 15 byte reports of the slaves' traffic heard by the master, once a second each -----

        void Sniffer(bool on)
        {
            Radio m;
            lock (Network.Sync) m = net.Local;
            ushort mua = Network.Ua(m);
            link.Send(new byte[] { 4, (byte)(mua >> 8), (byte)mua, 158, (byte)(on ? 1 : 0) });
            if (!on || sniffing) { sniffing = on; return; }
            sniffing = true;
            new Thread(() =>
            {
                while (sniffing && !link.Closed)
                {
                    lock (Network.Sync)
                        foreach (Radio src in net.Radios.Where(x => x.Kind == Kind.Legacy && !net.IsMaster(x) && net.Distance(x) > 0))
                        {
                            Radio direct = src;
                            while (net.Distance(direct) > 1) direct = net.Parent(direct);
                            Attr rssi = direct.T.Like("RSSI");
                            long level = rssi == null ? 0 : Math.Min(255, Math.Max(0, Network.Num(direct.Get(rssi.Name))));
                            ushort s = Network.Ua(src), d = Network.Ua(direct);
                            int size = 16 + 2 * net.Distance(src);
                            link.Send(new byte[] { 14, (byte)(mua >> 8), (byte)mua, 159, 255, 255, 1, (byte)(s >> 8), (byte)s, (byte)(d >> 8), (byte)d,
                                src.SniffSeq++, (byte)level, (byte)(size >> 8), (byte)size });
                        }
                    Thread.Sleep(1000);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
