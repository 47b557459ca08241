// Stand-in for the radios (devices) of a network file, written for this project: the IP radios' UDP discovery
// (IpScan). A request 70 63 CMD 06 + MAC (FF..FF for all) on a sub-template's DiscoveryPort is answered by each
// IP radio of that port with that MAC: CMD 00 with its information (type 0x01: MAC, 0, IP, then NUL-terminated
// description, unit address, product, firmware, mode, SSID); 90 with 0x91 + MAC + the unit address of its
// immediate master (the start of its link); 64 with that and its bridge table ("port no ...", brctl showmacs:
// itself local on port 1, the radios embedded with it on port 1, the radios linked to it and their slot radios
// on port 2); 66 (IP mesh, sub-template Id 300) with its table (all on port 2) and its mesh routes ("DEST ...");
// 80 flashes its LED. Answers go back to the sender, which can only be on the loopback network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RadioStandIn
{
    class IpDiscovery
    {
        readonly Network net;
        readonly string address;
        readonly int port;
        UdpClient udp;

        public IpDiscovery(Network n, string address, int port) { net = n; this.address = address; this.port = port; }

        public string Start()
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Parse(address), port));
            new Thread(Run) { IsBackground = true }.Start();
            return string.Format("discovery udp {0}:{1} ({2} IP radios)", address, port, net.Radios.Count(r => r.Kind == Kind.Ip && r.T.DiscoveryPort == port));
        }

        void Run()
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] d;
                try { d = udp.Receive(ref from); } catch (SocketException) { continue; }
                if (d.Length < 10 || d[0] != 0x70 || d[1] != 0x63 || !Network.Loopback(from.Address.ToString())) continue;
                byte[] mac = d.Skip(4).Take(6).ToArray();
                bool all = mac.All(b => b == 0xFF);
                List<byte[]> replies = new List<byte[]>();
                lock (Network.Sync)
                    foreach (Radio r in net.Radios.Where(x => x.Kind == Kind.Ip && x.T.DiscoveryPort == port && (all || Network.MacBytes(x.Mac).SequenceEqual(mac))))
                        replies.AddRange(Answer(r, d[2]));
                foreach (byte[] reply in replies) udp.Send(reply, reply.Length, from);
            }
        }

        IEnumerable<byte[]> Answer(Radio r, byte cmd)
        {
            bool mesh = r.T.Id == 300;
            switch (cmd)
            {
                case 0x00: yield return Info(net, r); break;
                case 0x90: foreach (byte[] b in ImmediateMaster(r)) yield return b; break;
                case 0x64:
                    if (!mesh) foreach (byte[] b in ImmediateMaster(r)) yield return b;
                    yield return PortTable(r, mesh);
                    break;
                case 0x66:
                    yield return PortTable(r, mesh);
                    yield return Routes(r);
                    break;
                case 0x80: Console.WriteLine("discovery {0}: LED flashing", r.Id); break;
            }
        }

        /// <summary>The information datagram (also ConfigMe's 0x01).</summary>
        public static byte[] Info(Network net, Radio r)
        {
            List<byte> b = new List<byte> { 0x01, 11 };
            b.AddRange(Network.MacBytes(Network.MacOf(r)));
            b.Add(0);
            IPAddress ip;
            b.AddRange(IPAddress.TryParse(r.Ip, out ip) ? ip.GetAddressBytes() : new byte[4]);
            MibObject desc = r.T.Mib == null ? null : r.T.Mib.Objects.Values.FirstOrDefault(o => string.Join(".", o.Oid) + ".0" == r.T.DescriptionOid);
            string[] strings = {
                desc != null ? r.Get(desc.Name) : r.Id, Network.Ua(r).ToString(), r.T.Model,
                Network.ValueLike(r, "Version", "Firmware"), r.Kind == Kind.Ip ? Network.ValueLike(r, "Mode") : net.Role(r), Network.ValueLike(r, "NetWork_Name", "SSID") };
            foreach (string s in strings) { b.AddRange(Encoding.ASCII.GetBytes(s)); b.Add(0); }
            return b.ToArray();
        }

        IEnumerable<byte[]> ImmediateMaster(Radio r)
        {
            string[] link = net.Links.FirstOrDefault(l => l[1] == r.Id && net.ById(l[0]) != null && net.ById(l[0]).Kind == Kind.Ip);
            if (link == null) yield break;
            ushort ua = net.ById(link[0]).IpUa;
            yield return new byte[] { 0x91, 8 }.Concat(Network.MacBytes(r.Mac)).Concat(new[] { (byte)(ua >> 8), (byte)ua }).ToArray();
        }

        byte[] PortTable(Radio r, bool mesh)
        {
            StringBuilder sb = new StringBuilder("port no\tmac addr\t\tis local?\tageing timer\n");
            Action<int, string, bool> line = (p, mac, local) => sb.AppendFormat("{0,3}\t{1}\t{2}\t\t{3,7}\n", p, Network.Colon(mac), local ? "yes" : "no", local ? "0.00" : "1.00");
            line(mesh ? 2 : 1, r.Mac, true);
            List<Radio> embedded = net.Radios.Where(x => x.Kind == Kind.Ip && x != r && (x.EmbeddedIn != "" && Network.Colon(x.EmbeddedIn) == Network.Colon(r.Mac)
                || r.EmbeddedIn != "" && Network.Colon(r.EmbeddedIn) == Network.Colon(x.Mac))).ToList();
            foreach (Radio x in embedded) line(mesh ? 2 : 1, x.Mac, false);
            if (!mesh)
                foreach (Radio n in net.Neighbours(r).Where(x => x.Kind == Kind.Ip && !embedded.Contains(x)))
                {
                    line(2, n.Mac, false);
                    foreach (DynRadio d in n.Dyn) line(2, d.Mac, false);
                }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>Mesh routes over the file's links: destination, next hop, metric, hops, ..., this radio.</summary>
        byte[] Routes(Radio r)
        {
            StringBuilder sb = new StringBuilder("DEST\tNEXT\tMETRIC\tHOPS\tSEQ\tIFACE\tFLAGS\tEXPIRE\tTXPKTS\tRXPKTS\tORIG\n");
            Dictionary<Radio, Radio> first = new Dictionary<Radio, Radio> { { r, null } };
            Dictionary<Radio, int> hops = new Dictionary<Radio, int> { { r, 0 } };
            Queue<Radio> q = new Queue<Radio>(new[] { r });
            while (q.Count > 0)
            {
                Radio x = q.Dequeue();
                foreach (Radio n in net.Neighbours(x).Where(n => n.Kind == Kind.Ip && !first.ContainsKey(n)))
                {
                    first[n] = x == r ? n : first[x];
                    hops[n] = hops[x] + 1;
                    q.Enqueue(n);
                    sb.AppendFormat("{0}\t{1}\t{2}\t{2}\t0\twlan0\tA\t0\t0\t0\t{3}\n", Network.Colon(n.Mac), Network.Colon(first[n].Mac), hops[n], Network.Colon(r.Mac));
                }
            }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
    }
}
