// Stand-in for the radios (devices) of a network file, written for this project: the SNMP agent of the IP radios.
// SNMP v1 (and v2c) GET, GETNEXT and SET on UDP 161 of each IP radio's own loopback address, community "public"
// to read and "private" to read and write; BER is encoded here, apart from the engine's SNMP library.
// The objects: every scalar of the MIBs of the radio's sub-template (and of its slot radios'), instance .0,
// valued from the network file; the sub-template's attributes with their own OIDs; sysDescr, sysObjectID
// (the MIB's enterprise + the sub-template Id) and sysUpTime. DescriptionOid starts as the radio's ID,
// AssociationInfo and the DynamicRadio list (slot, sub-template file, MAC per line, as BaseIpRadio
// .UpdateDyanmicRadios reads it) are made from the file's links and slot radios when it holds no text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RadioStandIn
{
    static class Ber
    {
        public static byte[] Tlv(byte tag, byte[] v)
        {
            List<byte> r = new List<byte> { tag };
            if (v.Length < 128) r.Add((byte)v.Length);
            else if (v.Length < 256) { r.Add(0x81); r.Add((byte)v.Length); }
            else { r.Add(0x82); r.Add((byte)(v.Length >> 8)); r.Add((byte)v.Length); }
            r.AddRange(v);
            return r.ToArray();
        }
        public static byte[] Seq(byte tag, params byte[][] parts) { return Tlv(tag, parts.SelectMany(p => p).ToArray()); }
        public static byte[] Int(long v, byte tag = 0x02)
        {
            List<byte> b = new List<byte>();
            do { b.Insert(0, (byte)v); v >>= 8; } while (!(v == 0 && (b[0] & 0x80) == 0 || v == -1 && (b[0] & 0x80) != 0));
            return Tlv(tag, b.ToArray());
        }
        public static byte[] Unsigned(uint v, byte tag) { return Int((long)v, tag); }
        public static byte[] Str(string s) { return Tlv(0x04, Encoding.UTF8.GetBytes(s)); }
        public static byte[] Oid(uint[] arcs)
        {
            // The first two arcs are packed into one byte as arcs[0] * 40 + arcs[1], whereas BER
            // writes that sum in base-128 like every later arc, so the two encodings part once the
            // sum reaches 128, as for 2.100.
            List<byte> b = new List<byte> { (byte)(arcs[0] * 40 + arcs[1]) };
            foreach (uint a in arcs.Skip(2))
            {
                List<byte> g = new List<byte> { (byte)(a & 0x7F) };
                for (uint x = a >> 7; x > 0; x >>= 7) g.Insert(0, (byte)(0x80 | (x & 0x7F)));
                b.AddRange(g);
            }
            return Tlv(0x06, b.ToArray());
        }

        /// <summary>Reads one TLV at pos: its tag and content; pos moves past it.</summary>
        public static byte[] Read(byte[] d, ref int pos, out byte tag)
        {
            tag = d[pos++];
            int len = d[pos++];
            // Only lengths above 0x80 take the long form; the BER indefinite-length marker 0x80 is
            // read here as a plain length of 128 bytes.
            if (len > 0x80) { int n = len & 0x7F; len = 0; while (n-- > 0) len = (len << 8) | d[pos++]; }
            byte[] v = new byte[len];
            Array.Copy(d, pos, v, 0, len);
            pos += len;
            return v;
        }
        public static long ToLong(byte[] v)
        {
            long r = v.Length > 0 && (v[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in v) r = (r << 8) | b;
            return r;
        }
        public static uint[] ToOid(byte[] v)
        {
            // The first byte is split as v[0] / 40 and v[0] % 40, whereas BER gives arc 2 with the
            // rest for any value of 80 or more: 2.45 arrives as 125 and reads here as 3.5.
            List<uint> r = new List<uint> { (uint)(v[0] / 40), (uint)(v[0] % 40) };
            uint a = 0;
            for (int i = 1; i < v.Length; i++) { a = (a << 7) | (uint)(v[i] & 0x7F); if ((v[i] & 0x80) == 0) { r.Add(a); a = 0; } }
            return r.ToArray();
        }
    }

    class SnmpAgent
    {
        class Obj { public string Name; public uint[] Oid; public string Syntax; public bool Writable; public Dictionary<string, int> Named = new Dictionary<string, int>(); }

        readonly Network net;
        readonly Radio radio;
        readonly List<Obj> objs = new List<Obj>();
        UdpClient udp;

        public SnmpAgent(Network n, Radio r)
        {
            net = n; radio = r;
            Template t = r.T;
            Add("sysDescr", "1.3.6.1.2.1.1.1.0", "DisplayString", false);
            Add("sysObjectID", "1.3.6.1.2.1.1.2.0", "OBJECT IDENTIFIER", false);
            Add("sysUpTime", "1.3.6.1.2.1.1.3.0", "TimeTicks", false);
            foreach (Template st in new[] { t }.Concat(r.Dyn.Select(d => d.T)))
            {
                if (st.Mib != null)
                    foreach (MibObject m in st.Mib.Objects.Values.Where(x => x.Scalar))
                        if (!objs.Any(o => o.Name == m.Name))
                            objs.Add(new Obj { Name = m.Name, Oid = m.Oid.Concat(new uint[] { 0 }).ToArray(), Syntax = m.Syntax, Writable = m.Writable, Named = m.Named });
                foreach (Attr a in st.Attrs.Where(x => x.Snmp != "" && !objs.Any(o => o.Name == x.Name)))
                    Add(a.Name, a.Snmp, a.Type == 0 || a.Type == 2 ? "INTEGER" : "DisplayString", !a.ReadOnly);
            }
            foreach (string oid in new[] { t.DescriptionOid, t.CommitOid, t.ResetOid })
            {
                Obj o = Find(oid);
                if (oid != "" && o == null) Add(oid, oid, oid == t.DescriptionOid ? "DisplayString" : "INTEGER", true);
                else if (o != null) o.Writable = true;
            }
            objs.Sort((a, b) => Compare(a.Oid, b.Oid));
            Obj desc = Find(t.DescriptionOid);
            if (desc != null && radio.Get(desc.Name) == "") radio.V[desc.Name] = radio.Id;
        }

        void Add(string name, string oid, string syntax, bool writable)
        {
            objs.Add(new Obj { Name = name, Oid = oid.TrimStart('.').Split('.').Select(uint.Parse).ToArray(), Syntax = syntax, Writable = writable });
        }

        Obj Find(string oid)
        {
            if (oid == "") return null;
            uint[] o = oid.TrimStart('.').Split('.').Select(uint.Parse).ToArray();
            return objs.FirstOrDefault(x => x.Oid.SequenceEqual(o));
        }

        static int Compare(uint[] a, uint[] b)
        {
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Length.CompareTo(b.Length);
        }

        public string Start()
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Parse(radio.Ip), 161));
            new Thread(Run) { IsBackground = true }.Start();
            return string.Format("snmp udp {0}:161 {1} ({2}, sysObjectID ends {3}, {4} objects)", radio.Ip, radio.Id, radio.T.Name, radio.T.Id, objs.Count);
        }

        void Run()
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] req;
                try { req = udp.Receive(ref from); } catch (SocketException) { continue; } catch (ObjectDisposedException) { return; }
                try
                {
                    byte[] resp;
                    lock (Network.Sync) resp = Handle(req);
                    if (resp != null) udp.Send(resp, resp.Length, from);
                }
                catch (Exception e) { Console.Error.WriteLine("snmp " + radio.Ip + ": " + e.Message); }
            }
        }

        byte[] Handle(byte[] req)
        {
            int p = 0; byte tag;
            byte[] msg = Ber.Read(req, ref p, out tag);
            p = 0;
            long version = Ber.ToLong(Ber.Read(msg, ref p, out tag));
            string community = Encoding.ASCII.GetString(Ber.Read(msg, ref p, out tag));
            byte pduType;
            byte[] pdu = Ber.Read(msg, ref p, out pduType);
            // Only version 0 (v1) and 1 (v2c) get an answer; an SNMPv3 message gets none, and
            // neither does a SET made with the read community.
            if (version > 1 || !(community == "private" || community == "public" && pduType != 0xA3)) return null;  // v1: no answer to a wrong community
            p = 0;
            long reqId = Ber.ToLong(Ber.Read(pdu, ref p, out tag));
            Ber.Read(pdu, ref p, out tag); Ber.Read(pdu, ref p, out tag);
            byte[] list = Ber.Read(pdu, ref p, out tag);
            List<uint[]> oids = new List<uint[]>();
            List<byte[]> values = new List<byte[]>();
            for (int q = 0; q < list.Length;)
            {
                byte[] vb = Ber.Read(list, ref q, out tag);
                int r = 0;
                oids.Add(Ber.ToOid(Ber.Read(vb, ref r, out tag)));
                values.Add(vb.Skip(r).ToArray());
            }
            int error = 0, index = 0;
            List<byte[]> outBinds = new List<byte[]>();
            for (int i = 0; i < oids.Count && error == 0; i++)
            {
                // A GetBulk PDU (0xA5) falls through to the exact-match branch like a Get, with
                // its non-repeaters and max-repetitions fields skipped unread, whereas RFC 3416
                // has a GetBulk walk on past each name like repeated GetNext requests.
                Obj o = pduType == 0xA1 ? objs.FirstOrDefault(x => Compare(x.Oid, oids[i]) > 0) : objs.FirstOrDefault(x => x.Oid.SequenceEqual(oids[i]));
                if (o == null && version == 1 && pduType != 0xA3)
                {   // v2c: exception values instead of an error
                    // An unknown name in a v2c Get is always answered with noSuchObject (0x80),
                    // never noSuchInstance (0x81), though RFC 3416 separates the two.
                    outBinds.Add(Ber.Seq(0x30, Ber.Oid(oids[i]), Ber.Tlv((byte)(pduType == 0xA1 ? 0x82 : 0x80), new byte[0])));
                    continue;
                }
                if (o == null) { error = 2; index = i + 1; break; }                          // noSuchName
                if (pduType == 0xA3)
                {
                    if (!o.Writable) { error = version == 1 ? 17 : 2; index = i + 1; break; }   // notWritable / noSuchName
                    string v = Decode(o, values[i]);
                    if (v == null) { error = version == 1 ? 7 : 3; index = i + 1; break; }      // wrongType / badValue
                }
                outBinds.Add(Ber.Seq(0x30, Ber.Oid(o.Oid), pduType == 0xA3 ? values[i] : Encode(o)));
            }
            if (pduType == 0xA3 && error == 0)
                for (int i = 0; i < oids.Count; i++) Set(objs.First(x => x.Oid.SequenceEqual(oids[i])), Decode(objs.First(x => x.Oid.SequenceEqual(oids[i])), values[i]));
            if (error != 0)  // the request's variable bindings come back with the error
                outBinds = oids.Select((o, i) => Ber.Seq(0x30, Ber.Oid(o), values[i])).ToList();
            byte[] respPdu = Ber.Seq(0xA2, Ber.Int(reqId), Ber.Int(error), Ber.Int(index), Ber.Seq(0x30, outBinds.ToArray()));
            return Ber.Seq(0x30, Ber.Int(version), Ber.Str(community), respPdu);
        }

        static byte Tag(string syntax)
        {
            switch (syntax)
            {
                case "INTEGER": case "Integer32": return 0x02;
                case "IpAddress": return 0x40;
                case "Counter": case "Counter32": return 0x41;
                case "Gauge": case "Gauge32": case "Unsigned32": return 0x42;
                case "TimeTicks": return 0x43;
                case "OBJECT IDENTIFIER": return 0x06;
                default: return 0x04;
            }
        }

        /// <summary>The value a SET brings, as stored; null if its type or value does not fit the object.</summary>
        string Decode(Obj o, byte[] tlv)
        {
            int p = 0; byte tag;
            byte[] v = Ber.Read(tlv, ref p, out tag);
            if (tag != Tag(o.Syntax)) return null;
            switch (tag)
            {
                case 0x04: return Encoding.UTF8.GetString(v);
                case 0x40: return v.Length == 4 ? new IPAddress(v).ToString() : null;
                case 0x06: return string.Join(".", Ber.ToOid(v));
                case 0x02:
                    long l = Ber.ToLong(v);
                    return o.Named.Count > 0 && !o.Named.ContainsValue((int)l) ? null : l.ToString(CultureInfo.InvariantCulture);
                default: return Ber.ToLong(new byte[] { 0 }.Concat(v).ToArray()).ToString(CultureInfo.InvariantCulture);
            }
        }

        void Set(Obj o, string v)
        {
            if (o.Oid.SequenceEqual(Oid(radio.T.ResetOid)))
            {
                radio.Boot = DateTime.UtcNow; radio.UptimeAtLoad = TimeSpan.Zero;
                Console.WriteLine("snmp {0}: reset", radio.Id);
            }
            else if (o.Oid.SequenceEqual(Oid(radio.T.CommitOid)))
                Console.WriteLine("snmp {0}: commit", radio.Id);
            radio.V[o.Name] = v;
        }

        static uint[] Oid(string s) { return s == "" ? new uint[0] : s.Split('.').Select(uint.Parse).ToArray(); }

        byte[] Encode(Obj o)
        {
            TimeSpan up = radio.UptimeAtLoad + (DateTime.UtcNow - radio.Boot);
            switch (o.Name)
            {
                case "sysDescr": return Ber.Str(radio.T.Description);
                case "sysObjectID": return Ber.Oid((radio.T.Mib != null ? radio.T.Mib.Enterprise() : new uint[] { 1, 3, 6, 1, 4, 1 }).Concat(new uint[] { radio.T.Id }).ToArray());
                case "sysUpTime": return Ber.Unsigned((uint)(up.Ticks / 100000), 0x43);
            }
            string v = Value(o.Name);
            byte tag = Tag(o.Syntax);
            switch (tag)
            {
                case 0x02:
                    int named;
                    return Ber.Int(o.Named.TryGetValue(v, out named) ? named : Network.Num(v));
                case 0x40: IPAddress ip; return Ber.Tlv(0x40, IPAddress.TryParse(v, out ip) ? ip.GetAddressBytes() : new byte[4]);
                case 0x06: return Ber.Oid(v == "" ? new uint[] { 0, 0 } : Oid(v.TrimStart('.')));
                case 0x04: return Ber.Str(v);
                default: return Ber.Unsigned((uint)Network.Num(v), tag);
            }
        }

        /// <summary>The value of a named object: what the file or a write holds, else what the file's links and slots give.</summary>
        string Value(string name)
        {
            string v = radio.Get(name);
            if (v != "") return v;
            if (name == radio.T.AssociationInfo)
            {
                StringBuilder sb = new StringBuilder("ADDR TXRATE TXPKTS RXRATE RXPKTS RSSI\n");
                foreach (Radio n in net.Neighbours(radio))
                {
                    string[] rates = n.Get("Diag_Connection_Rate").Split('/');
                    int rssi;
                    if (!int.TryParse(n.Get("Diag_RSSI").Split(',')[0], out rssi)) rssi = -255;
                    sb.AppendFormat("{0} {1} {2} {3} {4} {5}\n", n.Mac, rates[0] == "" ? "-" : rates[0], Network.Num(n.Get("Wireless_TxPackets")),
                        rates.Length > 1 ? rates[1] : rates[0] == "" ? "-" : rates[0], Network.Num(n.Get("Wireless_RxPackets")), rssi);
                }
                return sb.ToString();
            }
            if (name == radio.T.DynamicRadioName)
                return string.Concat(radio.Dyn.Select(d => string.Format("{0}\t{1}\t{2}\n", d.Slot, d.SubTemplateFile, d.Mac)));   // slot, sub-template file, MAC
            return v;
        }
    }
}
