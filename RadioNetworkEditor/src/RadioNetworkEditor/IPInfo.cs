using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// A device this machine has talked to: an entry of its neighbour (ARP) table.
    /// MacAddress is 12 upper-case hex digits without separators (as the views compare it
    /// with association lists once their colons are taken out).
    /// </summary>
    public class IPInfo
    {
        private const string PROC_NET_ARP = "/proc/net/arp";

        //ATF_COM in the Flags column of /proc/net/arp: the entry is complete
        private const int ATF_COM = 0x2;

        /// <summary>
        /// The pattern needs six hex pairs with the same separator throughout, through the
        /// backreference \1. A mix of ':' and '-' does not match.
        /// </summary>
        private static readonly Regex s_macPattern = new Regex(
            "^[0-9A-Fa-f]{2}([:-])[0-9A-Fa-f]{2}(\\1[0-9A-Fa-f]{2}){4}$", RegexOptions.Compiled);

        /// <summary>
        /// The pattern needs four dotted groups of one to three digits. TryParse then rejects
        /// groups out of range, such as 300. TryParse alone would also accept short forms like
        /// "1.2".
        /// </summary>
        private static readonly Regex s_ipPattern = new Regex(
            "^\\d{1,3}(\\.\\d{1,3}){3}$", RegexOptions.Compiled);

        private readonly string m_macAddress;
        private readonly string m_ipAddress;
        private string m_hostName = null;

        public IPInfo(string macAddress, string ipAddress)
        {
            m_macAddress = macAddress;
            m_ipAddress = ipAddress;
        }

        /// <summary>MAC address: 12 upper-case hex digits, no separators</summary>
        public string MacAddress
        {
            get { return m_macAddress; }
        }

        /// <summary>IPv4 address, dotted</summary>
        public string IPAddress
        {
            get { return m_ipAddress; }
        }

        /// <summary>
        /// Name of the device by reverse DNS, looked up the first time (it can take a while);
        /// the IP address itself when it has no name
        /// </summary>
        public string HostName
        {
            get
            {
                // The result is kept after the first lookup, and so is the fallback to the
                // address. The check is not locked, so two threads can both resolve the name.
                if (m_hostName == null)
                {
                    string name = m_ipAddress;
                    try
                    {
                        // A malformed address makes Parse throw. It is caught below, and the name
                        // stays the address.
                        IPHostEntry entry = Dns.GetHostEntry(System.Net.IPAddress.Parse(m_ipAddress));
                        if (!string.IsNullOrEmpty(entry.HostName))
                            name = entry.HostName;
                    }
                    catch (Exception)
                    {
                        //no name: keep the address
                    }
                    m_hostName = name;
                }
                return m_hostName;
            }
        }

        /// <summary>
        /// Devices in this machine's neighbour table (/proc/net/arp, else "arp -a");
        /// empty if it can't be read
        /// </summary>
        public static List<IPInfo> GetIPInfo()
        {
            try
            {
                // Where the kernel table exists, it is read directly; otherwise "arp -a" is run.
                if (File.Exists(PROC_NET_ARP))
                    return ParseArpTable(File.ReadAllText(PROC_NET_ARP));

                return ParseArpTable(RunArp());
            }
            catch (Exception)
            {
                return new List<IPInfo>();
            }
        }

        /// <summary>
        /// Entries of a neighbour table, as /proc/net/arp or "arp -a" print it: on each line an
        /// IPv4 address then, further on, a MAC address (with ':' or '-'); other lines (titles)
        /// are skipped, and so are incomplete entries (zero MAC, or /proc/net/arp flags without
        /// ATF_COM), broadcast and multicast addresses, and repeated (MAC, IP) pairs.
        /// </summary>
        public static List<IPInfo> ParseArpTable(string table)
        {
            List<IPInfo> ret = new List<IPInfo>();
            if (string.IsNullOrEmpty(table))
                return ret;

            // Splitting on both '\n' and '\r' and dropping empty entries handles "\r\n" line ends.
            foreach (string line in table.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length < 2)
                    continue;

                //the first address on the line ("(a.b.c.d)" in the BSD format of arp -a)
                System.Net.IPAddress ip = null;
                int ipToken = -1;
                for (int i = 0; i < tokens.Length && ip == null; i++)
                {
                    // The BSD format puts the address in parentheses, as in "(a.b.c.d)".
                    string token = tokens[i].Trim('(', ')');
                    System.Net.IPAddress candidate;
                    if (s_ipPattern.IsMatch(token) && System.Net.IPAddress.TryParse(token, out candidate))
                    {
                        ip = candidate;
                        ipToken = i;
                    }
                }
                if (ip == null)
                    continue;

                //Flags column of /proc/net/arp: IP, HW type, Flags, HW address, Mask, Device
                if (ipToken == 0 && tokens.Length >= 4 && tokens[2].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    int flags;
                    if (int.TryParse(tokens[2].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out flags)
                        && (flags & ATF_COM) == 0)
                        continue;
                }

                string mac = null;
                // The MAC address is searched for only after the address token.
                for (int i = ipToken + 1; i < tokens.Length; i++)
                {
                    if (s_macPattern.IsMatch(tokens[i]))
                    {
                        mac = tokens[i].Replace(":", "").Replace("-", "").ToUpperInvariant();
                        break;
                    }
                }

                // A MAC address of all zeros marks an entry that has not been resolved.
                if (mac == null || mac == "000000000000")
                    continue;

                //broadcast and multicast: group bit of the first octet
                if ((Convert.ToByte(mac.Substring(0, 2), 16) & 0x01) != 0)
                    continue;

                string ipAddress = ip.ToString();
                // Only exact (MAC, IP) repeats are dropped, such as the same entry seen on two
                // interfaces. The same MAC with another IP is kept.
                if (ret.Exists(delegate(IPInfo x) { return x.MacAddress == mac && x.IPAddress == ipAddress; }))
                    continue;

                ret.Add(new IPInfo(mac, ipAddress));
            }

            return ret;
        }

        private static string RunArp()
        {
            ProcessStartInfo psi = new ProcessStartInfo("arp", "-a");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;

            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                // The output is read to the end before waiting, so the child cannot block on a
                // full pipe. The wait is at most 5 s, and what was read is returned anyway.
                p.WaitForExit(5000);
                return output;
            }
        }
    }
}
