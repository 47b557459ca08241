// Stand-in for the radios (devices) of a network file, written for this project: the Pico radios' V6 diagnostic
// protocol (RadioInterfaceV6). Frames [len][UA 6][magic 2][control][cmd][payload][CRC-16 hi lo], len the index
// of the last byte before the CRC (CRC-16/CCITT, initial 0xFFFF, over everything before it). UA 0 is the radio
// the program is connected to, FF..FF every radio; a request whose control asks for an ack (2) is answered by the
// radio addressed with its own UA, the magic echoed, control 0 (8 with error codes, 0x18 access denied) and the
// command echoed (+20 for a Pico400 template), then [sub-command][status][...]. Values travel little-endian.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RadioStandIn
{
    partial class Radio
    {
        public uint[] V6ChanFreq; public byte[] V6ChanBw;
        public uint[] Hops;
        public byte[][] NoiseTables = new byte[8][];    // noise 0..5 (action 0/1), RSSI 6..7 (action 2/3) per hop channel
        public byte UpgradeStatus;                      // RadioInterfaceV6.UpgradeStatus bits
        public byte[] UpgradeImage;                     // the image downloaded since the preload (blank FF where nothing came)
        public int UpgradeEnd;                          // the end of its last segment
    }

    class V6Session
    {
        const byte Read = 0, Write = 4, Special = 8, Login = 0x0C, UaParam = 0x50;
        readonly Network net;
        readonly Link link;
        readonly string password;
        bool loggedIn;

        public V6Session(Network n, Link l, string password) { net = n; link = l; this.password = password; loggedIn = password == null; }

        public static void Prepare(Network n)
        {
            foreach (Radio r in n.Radios.Where(x => x.Kind == Kind.Pico))
            {
                r.V6ChanFreq = (uint[])n.ChanFreq.Clone(); r.V6ChanBw = (byte[])n.ChanBw.Clone();
                r.Hops = (uint[])n.HopTable.Clone();
            }
        }

        public void Run()
        {
            while (link.WaitFor(1, -1))
            {
                int len = link.Peek(0);
                if (!link.WaitFor(len + 3, 1000)) { link.Take(link.Count); continue; }
                byte[] f = link.Take(len + 3);
                ushort crc = LegacySession.Crc16(f.Take(len + 1), 0xFFFF);
                if (f.Length < 11 || crc != (f[len + 1] << 8 | f[len + 2])) continue;   // a frame with a bad CRC is dropped
                lock (Network.Sync) Frame(f.Take(len + 1).ToArray());
            }
        }

        void Frame(byte[] f)
        {
            byte[] ua = f.Skip(1).Take(6).ToArray();
            bool all = ua.All(b => b == 0xFF), local = ua.All(b => b == 0);
            bool ack = (f[9] & 2) != 0;
            byte cmd = f[10];
            int offset = net.T.Name.StartsWith("Pico400") ? 20 : 0;
            byte[] p = f.Skip(11).ToArray();
            foreach (Radio r in net.Radios.Where(x => x.Kind == Kind.Pico && (all || local ? (all || x == net.Local) : Network.Ua6(x).SequenceEqual(ua))).ToList())
            {
                byte control = 0;
                byte[] body;
                if (!loggedIn && cmd - offset != Login) { control = 0x18; body = new byte[] { cmd }; }
                else body = Exec(r, (byte)(cmd - offset), p, ref control);
                if (body == null || !ack) continue;
                body[0] = cmd;
                List<byte> resp = new List<byte> { 0 };
                resp.AddRange(Network.Ua6(r));
                resp.Add(f[7]); resp.Add(f[8]);
                resp.Add(control);
                resp.AddRange(body);
                resp[0] = (byte)(resp.Count - 1);
                ushort crc = LegacySession.Crc16(resp, 0xFFFF);
                resp.Add((byte)(crc >> 8)); resp.Add((byte)crc);
                link.Send(resp.ToArray());
                if (!all && !local) break;
            }
        }

        /// <summary>The reply payload (its first byte is replaced by the command as sent), or null for no reply.</summary>
        byte[] Exec(Radio r, byte cmd, byte[] p, ref byte control)
        {
            switch (cmd)
            {
                case Read:
                    List<byte> body = new List<byte> { cmd };
                    foreach (byte id in p)
                    {
                        Attr a = r.T.Attrs.FirstOrDefault(x => x.ParamId == id && r.V.ContainsKey(x.Name));
                        if (a != null) { body.Add(id); body.AddRange(Encode(r, a)); }
                        else if (id == UaParam) { ushort u = Network.Ua(r); body.AddRange(new byte[] { id, (byte)u, (byte)(u >> 8) }); }
                        else if (p.Length == 1) { control = 8; body.AddRange(new byte[] { id, 1 }); }   // UnknownParameter
                    }
                    return body.ToArray();
                case Write: return WriteParams(r, p, ref control);
                case Login:
                    string given = Encoding.ASCII.GetString(p.Skip(2).TakeWhile(b => b != 0).ToArray());
                    bool ok = password == null || given == password;
                    loggedIn |= ok;
                    return new byte[] { cmd, p.Length > 0 ? p[0] : (byte)1, (byte)(ok ? 0 : 2) };   // [login][sub][error]: 0 ok, 2 login invalid
                case Special: return p.Length == 0 ? null : Spec(r, p);
            }
            return null;
        }

        static byte[] Encode(Radio r, Attr a)
        {
            string v = Network.Live(r, a);
            switch (a.Type)
            {
                case 1: return Encoding.UTF8.GetBytes(v);
                case 4: return FromHex(v.PadLeft(2 * a.ParamSize, '0'), a.ParamSize).Reverse().ToArray();   // shown most significant first, sent LE
                case 5: return FromHex((v + new string('0', 2 * a.ParamSize)).Substring(0, 2 * a.ParamSize), a.ParamSize);
                default: return BitConverter.GetBytes((ulong)Network.Num(v)).Take(Math.Max(1, a.ParamSize)).ToArray();
            }
        }

        static byte[] FromHex(string s, int size)
        {
            s = s.Length > 2 * size ? s.Substring(s.Length - 2 * size) : s;
            return Enumerable.Range(0, size).Select(i => { byte b; return byte.TryParse(s.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out b) ? b : (byte)0; }).ToArray();
        }

        /// <summary>[id][value]...: all or nothing; errors are id / code pairs (1 unknown, 2 out of range, 3 size).</summary>
        static byte[] WriteParams(Radio r, byte[] p, ref byte control)
        {
            List<byte> errors = new List<byte>(), ids = new List<byte>();
            Dictionary<Attr, string> values = new Dictionary<Attr, string>();
            for (int i = 0; i < p.Length;)
            {
                byte id = p[i++];
                Attr a = r.T.Attrs.FirstOrDefault(x => x.ParamId == id && r.V.ContainsKey(x.Name));
                if (a == null) { errors.AddRange(new byte[] { id, 1 }); break; }
                int size = a.Type == 1 ? p.Length - i : a.ParamSize;
                if (i + size > p.Length || a.ReadOnly) { errors.AddRange(new byte[] { id, (byte)(a.ReadOnly ? 2 : 3) }); break; }
                byte[] v = p.Skip(i).Take(size).ToArray();
                i += size;
                string raw;
                switch (a.Type)
                {
                    case 1: raw = Encoding.ASCII.GetString(v.TakeWhile(b => b != 0).ToArray()); break;
                    case 4: raw = string.Concat(v.Reverse().Select(b => b.ToString("X2"))); break;
                    case 5: raw = string.Concat(v.Select(b => b.ToString("X2"))); break;
                    default: raw = BitConverter.ToUInt64(v.Concat(new byte[8]).Take(8).ToArray(), 0).ToString(); break;
                }
                raw = a.Type == 1 || a.Type == 4 || a.Type == 5 ? raw : Network.Check(a, raw);
                if (raw == null) errors.AddRange(new byte[] { id, 2 });
                else { values[a] = raw; ids.Add(id); }
            }
            if (errors.Count > 0) { control = 8; return new byte[] { Write }.Concat(errors).ToArray(); }
            foreach (var kv in values) r.V[kv.Key.Name] = kv.Value;
            return new byte[] { Write }.Concat(ids).ToArray();
        }

        byte[] Spec(Radio r, byte[] p)
        {
            byte sub = p[0];
            Func<byte[], byte[]> ok = rest => new byte[] { Special, sub, 0 }.Concat(rest).ToArray();
            switch (sub)
            {
                case 1: return Upgrade(r, p);
                case 2: for (int i = 0; i < 8; i++) r.NoiseTables[i] = Enumerable.Repeat((byte)255, Pattern(r).Count).ToArray(); Console.WriteLine("v6 {0}: statistics cleared", r.Id); return ok(new byte[0]);
                case 3: Console.WriteLine("v6 {0}: parameters saved", r.Id); return ok(new byte[0]);
                case 4:     // reset: the uptime starts again from 0
                    r.Boot = DateTime.UtcNow;
                    foreach (Attr a in r.T.Attrs.Where(x => x.Name.Contains("SysTime") && r.V.ContainsKey(x.Name))) r.V[a.Name] = "0";
                    Console.WriteLine("v6 {0}: reset", r.Id); return ok(new byte[0]);
                case 5:     // noise / RSSI per hop channel, as magnitudes: get (action 0, 2) or clear (1, 3)
                    if (p.Length < 3) return null;
                    int table = (p[1] >= 2 ? 6 : 0) + p[2];
                    if (table > 7) return null;
                    int n = Pattern(r).Count;
                    if (p[1] == 1 || p[1] == 3) r.NoiseTables[table] = Enumerable.Repeat((byte)255, n).ToArray();
                    byte[] t = r.NoiseTables[table] ?? Enumerable.Repeat(Level(r, p[1] >= 2 ? "Rssi" : "Noise"), n).ToArray();
                    return ok(new byte[] { p[1], p[2] }.Concat(t.Take(n)).ToArray());
                case 6: return HopPattern(r, p);
                case 8: return ChannelTable(r, p);
                case 9:     // hopping table: 2 halves of 50 frequencies
                    if (p.Length < 3) return null;
                    if (p[1] == 0 && p[2] < 2) return ok(new byte[] { 0, p[2] }.Concat(r.Hops.Skip(50 * p[2]).Take(50).SelectMany(BitConverter.GetBytes)).ToArray());
                    if (p[1] == 2 && p[2] < 2 && p.Length >= 203) { for (int i = 0; i < 50; i++) r.Hops[50 * p[2] + i] = BitConverter.ToUInt32(p, 3 + 4 * i); return ok(new byte[] { 2 }); }
                    if (p[1] == 3) { Console.WriteLine("v6 {0}: hopping table saved", r.Id); return ok(new byte[] { 3 }); }
                    return null;
            }
            return null;
        }

        static byte Level(Radio r, string part)
        {
            Attr a = r.T.Attrs.FirstOrDefault(x => x.Name.Contains(part) && r.V.ContainsKey(x.Name));
            return (byte)Math.Min(255, Math.Max(0, a == null ? 255 : Network.Num(r.Get(a.Name))));
        }

        /// <summary>The radio's hop pattern: the entries of its hopping table in use, as 1-based indexes.</summary>
        static List<ushort> Pattern(Radio r)
        {
            return Enumerable.Range(0, r.Hops.Length).Where(i => r.Hops[i] != 0).Select(i => (ushort)(i + 1)).Take(100).ToList();
        }

        /// <summary>A Seed pattern: the table's first frequency in MHz as TxFreq, the step between its first two in kHz as the channel spacing.</summary>
        static byte[] HopPattern(Radio r, byte[] p)
        {
            List<ushort> pat = Pattern(r);
            uint[] used = r.Hops.Where(h => h != 0).ToArray();
            ushort tx = (ushort)(used.Length > 0 ? used[0] / 1000000 : 0), space = (ushort)(used.Length > 1 ? Math.Abs((long)used[1] - used[0]) / 1000 : 0);
            List<byte> b = new List<byte> { Special, 6, 0 };
            byte action = p.Length >= 3 ? p[1] : (byte)0xFF;
            if (action == 0) return null;                    // "read" has no reply
            if (action != 0xFF) b.AddRange(new[] { action, p[2] });
            if (action == 2)
            {   // RSSI range of the channels and their frequencies
                b.Add(1); b.Add((byte)used.Length);
                b.AddRange(BitConverter.GetBytes((uint)Level(r, "Rssi"))); b.AddRange(BitConverter.GetBytes((uint)Level(r, "Rssi")));
                foreach (uint h in used) b.AddRange(BitConverter.GetBytes(h));
                return b.ToArray();
            }
            b.Add(0);
            b.AddRange(BitConverter.GetBytes((ushort)pat.Count));
            b.Add((byte)pat.Count);
            b.AddRange(BitConverter.GetBytes(tx)); b.AddRange(BitConverter.GetBytes(space)); b.AddRange(BitConverter.GetBytes((ushort)0));
            b.AddRange(BitConverter.GetBytes((uint)Network.Ua(r)));          // sync word
            if (action == 1) b.AddRange(BitConverter.GetBytes(used.Length > 0 ? used[0] : 0u));
            foreach (ushort c in pat) b.AddRange(BitConverter.GetBytes(c));
            return b.ToArray();
        }

        byte[] ChannelTable(Radio r, byte[] p)
        {
            if (p.Length < 2) return null;
            Func<byte[], byte[]> ok = rest => new byte[] { Special, 8, 0 }.Concat(rest).ToArray();
            switch (p[1])
            {
                case 0:     // read count channels from start: frequency, bandwidth / direction << 4
                    if (p.Length < 4) return null;
                    List<byte> b = new List<byte> { 0 };
                    for (int i = p[2]; i < p[2] + p[3]; i++)
                    {
                        b.AddRange(BitConverter.GetBytes(i < 64 ? r.V6ChanFreq[i] : 0u));
                        b.Add((byte)(i < 64 ? r.V6ChanBw[i] << 4 : 0));
                    }
                    return ok(b.ToArray());
                case 2:
                    if (p.Length < 4) return null;
                    for (int i = p[2]; i < Math.Min(64, p[2] + p[3]); i++) { r.V6ChanFreq[i] = 0; r.V6ChanBw[i] = 0; }
                    return ok(new byte[] { 2 });
                case 3:
                    if (p.Length < 9 || p[2] >= 64) return null;
                    r.V6ChanFreq[p[2]] = BitConverter.ToUInt32(p, 4);
                    r.V6ChanBw[p[2]] = (byte)(p[8] >> 4);
                    return ok(new byte[] { 3 });
                case 4:     // save, with the login password (8 bytes)
                    string given = Encoding.ASCII.GetString(p.Skip(2).Take(8).TakeWhile(x => x != 0).ToArray());
                    bool good = password == null || given == password;
                    if (good) Console.WriteLine("v6 {0}: channel table saved", r.Id);
                    return new byte[] { Special, 8, (byte)(good ? 0 : 2), 4 };
            }
            return null;
        }

        /// <summary>
        /// Firmware upgrade: preload, status, download (segment LE), CRC check, arm (magic 17 71), flash. The CRC check passes when
        /// the image ends with the CRC-16 of what comes before it (big-endian, LegacySession.Crc16): its CRC-16 as a whole is then 0.
        /// </summary>
        static byte[] Upgrade(Radio r, byte[] p)
        {
            if (p.Length < 2) return null;
            byte action = p[1];
            byte[] ack = { Special, 1, 0, action };
            switch (action)
            {
                case 0: r.UpgradeStatus = 0x08; r.UpgradeImage = null; return ack;                         // flashPreloadDone
                case 1: return ack.Concat(new[] { r.UpgradeStatus }).ToArray();
                case 2:                                                                                          // new data: a CRC check is due again
                    int at = p.Length < 4 + 128 ? -1 : BitConverter.ToUInt16(p, 2) * 128;
                    if (at < 0 || at + 128 > 0x80000) return null;
                    if (r.UpgradeImage == null) { r.UpgradeImage = Enumerable.Repeat((byte)0xFF, 0x80000).ToArray(); r.UpgradeEnd = 0; }  // the first since the preload (a local upgrade has none)
                    Array.Copy(p, 4, r.UpgradeImage, at, 128);
                    r.UpgradeEnd = Math.Max(r.UpgradeEnd, at + 128);
                    r.UpgradeStatus &= unchecked((byte)~0x07); return ack;
                case 3:                                                                                          // done; result bit = failure
                    bool good = r.UpgradeImage != null && LegacySession.Crc16(r.UpgradeImage.Take(r.UpgradeEnd)) == 0;
                    r.UpgradeStatus = (byte)(r.UpgradeStatus & ~0x07 | 0x01 | (good ? 0 : 0x04));
                    Console.WriteLine("v6 {0}: firmware image of {1} bytes, CRC check {2}", r.Id, r.UpgradeEnd, good ? "passed" : "failed");
                    return ack;
                case 4:
                    if (p.Length < 4 || p[2] != 0x17 || p[3] != 0x71) return new byte[] { Special, 1, 1, action };
                    r.UpgradeStatus |= 0x20; return ack;                                                       // upgradeScheduled
                case 5:
                    if ((r.UpgradeStatus & 0x20) == 0) return new byte[] { Special, 1, 1, action };
                    r.UpgradeStatus = 0; r.UpgradeImage = null; r.Boot = DateTime.UtcNow;
                    Console.WriteLine("v6 {0}: firmware flashed, restarted", r.Id);
                    return ack;
            }
            return null;
        }
    }
}
