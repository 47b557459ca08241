// Stand-in for the radios (devices) of a network file, written for this project: a radio's own datagrams to the
// program's ConfigMe listener on 127.0.0.1:20007 (ConfigMe.cs): 0x83 ConfigMe (MAC, IP), 0x01 its discovery
// information, 0x91 its status (MAC, RSSI and temperature as the radio holds them: magnitude, degrees + 55).
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace RadioStandIn
{
    static class ConfigMe
    {
        public static string Send(Network net, byte type, string mac)
        {
            byte[] d;
            Radio r;
            lock (Network.Sync)
            {
                r = net.Radios.FirstOrDefault(x => x.Kind != Kind.Legacy && Network.MacOf(x) != "" && Network.MacBytes(Network.MacOf(x)).SequenceEqual(Network.MacBytes(mac)));
                if (r == null) return "configme: no radio with MAC " + mac;
                byte[] m = Network.MacBytes(mac);
                IPAddress ip;
                byte[] ipb = IPAddress.TryParse(r.Ip, out ip) ? ip.GetAddressBytes() : new byte[4];
                switch (type)
                {
                    case 0x83: d = new byte[] { 0x83, 10 }.Concat(m).Concat(ipb).ToArray(); break;
                    case 0x01: d = IpDiscovery.Info(net, r); break;
                    case 0x91:
                        long rssi, temp;
                        if (r.Kind == Kind.Ip)
                        {   // the IP radios' diagnostics hold dBm and degrees as text
                            rssi = -Network.Num(Network.ValueLike(r, "RSSI").Split(',')[0].Split('.')[0]);
                            temp = Network.Num(Network.ValueLike(r, "Temp").Split('.')[0]) + 55;
                        }
                        else
                        {
                            rssi = Network.Num(Network.ValueLike(r, "Rssi"));
                            string t = Network.ValueLike(r, "Temperature");
                            temp = t == "" ? 55 : Network.Num(t);
                        }
                        d = new byte[] { 0x91, 8 }.Concat(m).Concat(new[] { (byte)Math.Max(0, Math.Min(255, rssi)), (byte)Math.Max(0, Math.Min(255, temp)) }).ToArray();
                        break;
                    default: return "configme: unknown type 0x" + type.ToString("X2");
                }
            }
            using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                u.Send(d, d.Length, new IPEndPoint(IPAddress.Loopback, 20007));
            return string.Format("configme udp 127.0.0.1:20007 sent 0x{0:X2} of {1} ({2} bytes)", type, r.Id, d.Length);
        }
    }
}
