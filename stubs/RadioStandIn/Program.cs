// Stand-in for the radios (devices) of a network file, written for this project. The radios are
// devices and are not rebuilt; this plain stand-in plays those of one network file so the program's own code can
// run against something real here. It keeps each radio's values in memory (the file's, then what the program
// writes) and answers only on 127.0.0.0/8. The frame layouts follow the engine code (RadioInterface,
// RadioInterfaceV6, SnmpInterface / BaseIpRadio, IpScan, frmNetworkMonitor, ConfigMe), written here apart from it.
//
//   mono RadioStandIn.exe network.otd [--pty /dev/ttyUSB9] [--configme 0x83|0x01|0x91 MAC]... [--templates DIR]
//        [--local RADIO_ID] [--firmware V4.80] [--password PW] [--discovery-address 127.0.0.1]
//
// One line per listener opened (or not), then "ready"; it runs until standard input closes or it is killed.
// Each line read from standard input sends the --configme datagrams again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RadioStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string file = null, pty = null, templates = null, local = null, firmware = "V4.80", password = null, discovery = "127.0.0.1";
            List<Tuple<byte, string>> configMe = new List<Tuple<byte, string>>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--pty": pty = args[++i]; break;
                    case "--templates": templates = args[++i]; break;
                    case "--local": local = args[++i]; break;
                    case "--firmware": firmware = args[++i]; break;
                    case "--password": password = args[++i]; break;
                    case "--discovery-address": discovery = args[++i]; break;
                    case "--configme":
                        configMe.Add(Tuple.Create(byte.Parse(args[i + 1].Replace("0x", ""), NumberStyles.HexNumber), args[i + 2]));
                        i += 2;
                        break;
                    default: file = args[i]; break;
                }
            }
            if (file == null)
            {
                Console.Error.WriteLine("usage: RadioStandIn.exe network.otd [--pty /dev/ttyUSB9] [--configme 0x83|0x01|0x91 MAC]... [--templates DIR] [--local ID] [--firmware V4.80] [--password PW] [--discovery-address 127.0.0.1]");
                return 2;
            }
            Network net = Network.Load(file, templates, local);
            LegacySession.Prepare(net, firmware);
            V6Session.Prepare(net);
            Console.WriteLine("network {0}: template {1}, {2} radios, local radio {3}", net.File, net.T.Name, net.Radios.Count, net.Local == null ? "none" : net.Local.Id);

            // the diagnostic protocol of the network's serial (legacy) or Pico (V6) radios, on its TCP port and the pty
            Action<Link> diag = null;
            if (net.Radios.Any(r => r.Kind == Kind.Legacy)) diag = l => new LegacySession(net, l).Run();
            if (net.Radios.Any(r => r.Kind == Kind.Pico)) diag = l => new V6Session(net, l, password).Run();
            string protocol = net.T.UseUAV6 ? "V6" : "legacy";
            if (diag != null)
            {
                Open(string.Format("diagnostic tcp {0}:{1} ({2}, {3})", net.IpAddress, net.IpPort, protocol, net.Method), () =>
                {
                    if (!Network.Loopback(net.IpAddress) || net.IpPort <= 0) throw new Exception("not a loopback address and port");
                    TcpPort.Listen(net.IpAddress, net.IpPort, diag);
                    return string.Format("diagnostic tcp {0}:{1} ({2}, {3})", net.IpAddress, net.IpPort, protocol, net.Method);
                });
                if (pty != null) Open("serial " + pty, () => Pty.Start(pty, diag) + " (" + protocol + ")");
            }
            foreach (Radio r in net.Radios.Where(x => x.Kind == Kind.Ip))
                Open("snmp udp " + r.Ip + ":161 " + r.Id, () =>
                {
                    if (!Network.Loopback(r.Ip)) throw new Exception("not a loopback address");
                    return new SnmpAgent(net, r).Start();
                });
            if (!Network.Loopback(discovery)) throw new ArgumentException("--discovery-address must be on 127.0.0.0/8");
            foreach (int port in net.Radios.Where(x => x.Kind == Kind.Ip).Select(x => x.T.DiscoveryPort).Distinct())
                Open("discovery udp " + discovery + ":" + port, () => new IpDiscovery(net, discovery, port).Start());
            foreach (var c in configMe) Console.WriteLine(ConfigMe.Send(net, c.Item1, c.Item2));
            Console.WriteLine("ready");
            Console.Out.Flush();

            while (Console.In.ReadLine() != null)
                foreach (var c in configMe) Console.WriteLine(ConfigMe.Send(net, c.Item1, c.Item2));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);   // input closed (started with &): the radios go on answering
            return 0;
        }

        static void Open(string what, Func<string> open)
        {
            try { Console.WriteLine(open()); }
            catch (Exception e) { Console.WriteLine("{0}: not opened: {1}", what, e.Message); }
        }
    }
}
