// Stand-in for the radios (devices) of a network file, written for this project: the radios' state.
// Reads the network file (.otd, as RadioNetwork.Save writes it) and the radio templates directly,
// without the engine, and keeps each radio's values in memory as the device holds them (raw: option
// values, magnitudes for RSSI, ...); the protocol files answer from and write to this state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace RadioStandIn
{
    enum Kind { Legacy, Pico, Ip }

    class Opt { public string Display, Value; }

    /// <summary>One attribute of a radio template (RadioTemplate.cs reads the same XML).</summary>
    class Attr
    {
        public string Name, Default = "", GetAT = "", SetAT = "", GetDiag = "", SetDiag = "", Snmp = "";
        public int Type = 1, ParamId = -1, ParamSize;
        public bool Network, ReadOnly, MasterOff, RepeaterOff, RemoteOff;
        public long Min = long.MinValue, Max = long.MaxValue;
        public List<Opt> Options = new List<Opt>();
        public List<byte> Vectors = new List<byte>();
    }

    class Template
    {
        public string Name = "", Model = "", Description = "", MibFile = "", DescriptionOid = "", CommitOid = "", ResetOid = "";
        public string AssociationInfo = "", DynamicRadioName = "";
        public bool UseUAV6;
        public uint Id = uint.MaxValue;
        public int DiscoveryPort = 30000, FactoryCommand = -1;
        public List<Attr> Attrs = new List<Attr>();
        public Mib Mib;

        public Attr Like(string part) { return Attrs.FirstOrDefault(a => a.Name.Contains(part)); }

        public static Template Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            XmlElement root = doc["RadioTemplate"];
            Template t = new Template();
            t.Name = root.GetAttribute("RadioTemplateName");
            t.Model = root.GetAttribute("RadioTemplateModelName");
            t.Description = root.GetAttribute("RadioTemplateDescription");
            t.UseUAV6 = root.GetAttribute("UseUAV6") == "true";
            t.MibFile = root.GetAttribute("MibFile");
            t.DescriptionOid = root.GetAttribute("DescriptionOid").TrimStart('.');
            t.CommitOid = root.GetAttribute("CommitWriteOid").TrimStart('.');
            t.ResetOid = root.GetAttribute("ResetCmdOid").TrimStart('.');
            t.AssociationInfo = root.GetAttribute("AssociationInfo");
            uint id; if (uint.TryParse(root.GetAttribute("Id"), out id)) t.Id = id;
            int port; if (int.TryParse(root.GetAttribute("DiscoveryPort"), out port)) t.DiscoveryPort = port;
            XmlElement factory = root["FactorySettings"];
            if (factory != null) int.TryParse(factory.GetAttribute("FactoryCommand"), out t.FactoryCommand);
            XmlElement dyn = root["DynamicRadio"];
            if (dyn != null) t.DynamicRadioName = dyn.GetAttribute("Name");
            XmlElement attrs = root["RadioTemplateAttributes"];
            if (attrs != null)
                foreach (XmlElement e in attrs.ChildNodes.OfType<XmlElement>().Where(x => x.Name == "Attribute"))
                {
                    Attr a = new Attr();
                    a.Name = e.GetAttribute("Name");
                    int.TryParse(e.GetAttribute("Type"), out a.Type);
                    a.Network = e.GetAttribute("IsNetworkLevel") == "true";
                    a.ReadOnly = e.GetAttribute("ReadOnly") == "true";
                    a.MasterOff = e.GetAttribute("MasterDisabled") == "true";
                    a.RepeaterOff = e.GetAttribute("RepeaterDisabled") == "true";
                    a.RemoteOff = e.GetAttribute("RemoteDisabled") == "true";
                    long l;
                    if (long.TryParse(e.GetAttribute("MinValue"), out l)) a.Min = l;
                    if (long.TryParse(e.GetAttribute("MaxValue"), out l)) a.Max = l;
                    a.Default = e.GetAttribute("DefaultValue");
                    a.GetAT = e.GetAttribute("getAT"); a.SetAT = e.GetAttribute("setAT");
                    a.GetDiag = e.GetAttribute("getDIAG"); a.SetDiag = e.GetAttribute("setDIAG");
                    a.Snmp = (e.HasAttribute("setSNMP") ? e.GetAttribute("setSNMP") : e.GetAttribute("getSNMP")).TrimStart('.');
                    if (e.HasAttribute("parameterId")) a.ParamId = int.Parse(e.GetAttribute("parameterId"));
                    if (e.HasAttribute("parameterSize")) a.ParamSize = int.Parse(e.GetAttribute("parameterSize"));
                    foreach (XmlElement o in e.GetElementsByTagName("Option"))
                        a.Options.Add(new Opt { Display = o.GetAttribute("Display"), Value = o.GetAttribute("Value") });
                    foreach (XmlElement v in e.GetElementsByTagName("Vector"))
                        a.Vectors.Add(byte.Parse(v.GetAttribute("Value")));
                    t.Attrs.Add(a);
                }
            if (t.MibFile != "")
                t.Mib = Mib.Load(Path.Combine(Path.GetDirectoryName(path), "RFC1065-SMI.MIB"), Path.Combine(Path.GetDirectoryName(path), t.MibFile));
            return t;
        }
    }

    class DynRadio { public int Slot; public string Mac, SubTemplateFile; public Template T; }

    /// <summary>One radio of the network file; the protocol files add their own state (partial class).</summary>
    partial class Radio
    {
        public string Id, Type, Ip = "", Mac = "", EmbeddedIn = "";
        public Kind Kind;
        public Template T;                                   // the network template, or the sub-template of an IP radio
        public Dictionary<string, string> V = new Dictionary<string, string>();   // raw values by attribute / MIB object name
        public ushort IpUa;
        public List<DynRadio> Dyn = new List<DynRadio>();
        public DateTime Boot = DateTime.UtcNow;              // reset restarts it
        public TimeSpan UptimeAtLoad;

        public string Get(string name) { string v; return V.TryGetValue(name, out v) ? v : ""; }
        public override string ToString() { return Id; }
    }

    class Network
    {
        public static readonly object Sync = new object();  // every read or write of radio state holds it

        public string File, Dir, Method = "", IpAddress = "";
        public int IpPort;
        public Template T;
        public List<string> TemplateDirs = new List<string>();
        public Dictionary<string, string> NetAttrs = new Dictionary<string, string>();
        public List<Radio> Radios = new List<Radio>();
        public List<string[]> Links = new List<string[]>();  // { start ID, end ID }
        public ushort[][] FreqTables = new ushort[16][];     // { UA, start0, end0, ... start7, end7 }
        public uint[] ChanFreq = new uint[64];
        public byte[] ChanBw = new byte[64];
        public uint[] HopTable = new uint[100];
        public Radio Local;

        public static Network Load(string file, string templateDir, string localId)
        {
            Network n = new Network();
            n.File = Path.GetFullPath(file);
            n.Dir = Path.GetDirectoryName(n.File);
            if (templateDir != null) n.TemplateDirs.Add(templateDir);
            n.TemplateDirs.Add(n.Dir);
            n.TemplateDirs.Add(Directory.GetCurrentDirectory());
            n.TemplateDirs.Add(AppDomain.CurrentDomain.BaseDirectory);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(n.File);
            XmlElement root = doc["RadioNetwork"];
            n.T = Template.Load(n.FindTemplate(root["RadioTemplateFile"].GetAttribute("File")));
            n.Method = Value(root, "SerialMethod");
            n.IpAddress = Value(root, "SerialIpAddress");
            int.TryParse(Value(root, "SerialIpPort"), out n.IpPort);
            foreach (XmlElement a in Children(root["RadioNetworkAttributes"], "Attribute"))
                n.NetAttrs[a.GetAttribute("Name")] = a.GetAttribute("Value");

            for (int i = 0; i < 16; i++)
            {
                n.FreqTables[i] = new ushort[17];
                for (int j = 0; j < 17; j++) n.FreqTables[i][j] = 0xFFFF;
            }
            int ft = 0;
            foreach (XmlElement e in Children(root["FrequencyTables"], "FrequencyTable"))
            {
                if (ft >= 16) break;
                ushort ua = ushort.Parse(e.GetAttribute("UA"));
                n.FreqTables[ft][0] = ua == 0 ? (ushort)0xFFFF : ua;   // what FrequencyTable.GetDataArray sends for it
                for (int j = 0; j < 8; j++)
                {
                    n.FreqTables[ft][1 + 2 * j] = ushort.Parse(e.GetAttribute("RangeStart" + j));
                    n.FreqTables[ft][2 + 2 * j] = ushort.Parse(e.GetAttribute("RangeEnd" + j));
                }
                ft++;
            }
            foreach (XmlElement e in Children(root["ChannelTables"], "ChannelTable"))
            {
                int ch = int.Parse(e.GetAttribute("Channel"));
                if (ch < 0 || ch >= 64) continue;
                n.ChanFreq[ch] = uint.Parse(e.GetAttribute("Frequency"));
                n.ChanBw[ch] = byte.Parse(e.GetAttribute("BwDir"));
            }
            int hop = 0;
            foreach (XmlElement e in Children(root["FrequencyHoppingTable"], "FrequencyHoppingEntry"))
                if (hop < n.HopTable.Length) n.HopTable[hop++] = uint.Parse(e.GetAttribute("Frequency"));

            foreach (XmlElement e in Children(root["RadioNetworkObjects"], "RadioNetworkObject"))
            {
                string type = e.GetAttribute("Type");
                Dictionary<string, string> props = Children(e, "Property").ToDictionary(p => p.GetAttribute("Name"), p => p.GetAttribute("Value"));
                if (type.EndsWith("RadioLink"))
                {
                    n.Links.Add(new string[] { Prop(props, "StartNode"), Prop(props, "EndNode") });
                    continue;
                }
                Radio r = new Radio { Id = Prop(props, "ID"), Type = type, Ip = Prop(props, "IpAddress") };
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (XmlElement a in Children(e, "Attribute"))
                    if (a.HasAttribute("Value")) values[a.GetAttribute("Name")] = a.GetAttribute("Value");
                if (props.ContainsKey("SubTemplateFile") || type.Contains("IpRadio"))
                    n.LoadIpRadio(r, props, values, e);
                else
                    n.LoadDiagRadio(r, values);
                n.Radios.Add(r);
            }
            n.Local = localId != null ? n.Radios.First(r => r.Id == localId)
                : n.Radios.FirstOrDefault(r => r.Kind != Kind.Ip && n.IsMaster(r)) ?? n.Radios.FirstOrDefault(r => r.Kind != Kind.Ip);
            return n;
        }

        void LoadDiagRadio(Radio r, Dictionary<string, string> values)
        {
            r.Kind = T.UseUAV6 ? Kind.Pico : Kind.Legacy;
            r.T = T;
            foreach (Attr a in T.Attrs)
            {
                if (!a.Network && r.Kind == Kind.Legacy &&
                    (a.MasterOff && Role(r) == "Master" || a.RepeaterOff && Role(r) == "Repeater" || a.RemoteOff && Role(r) == "Remote"))
                    continue;
                string v;
                if (!(a.Network ? NetAttrs : values).TryGetValue(a.Name, out v) || v == "" && a.Type == 0) v = a.Default;
                r.V[a.Name] = ToRaw(a, v);
            }
        }

        void LoadIpRadio(Radio r, Dictionary<string, string> props, Dictionary<string, string> values, XmlElement e)
        {
            r.Kind = Kind.Ip;
            r.Mac = Prop(props, "MacAddress");
            r.EmbeddedIn = Prop(props, "EmbeddedIn");
            ushort.TryParse(Prop(props, "UA"), out r.IpUa);
            r.T = Template.Load(FindTemplate(Prop(props, "SubTemplateFile")));
            foreach (XmlElement d in Children(e, "DynRadio"))
            {
                DynRadio dr = new DynRadio { Slot = int.Parse(d.GetAttribute("SlotId")), Mac = d.GetAttribute("MacAddress"), SubTemplateFile = d.GetAttribute("SubTemplateFile") };
                dr.T = Template.Load(FindTemplate(dr.SubTemplateFile));
                r.Dyn.Add(dr);
            }
            foreach (var kv in values) r.V[kv.Key] = kv.Value;
            MibObject desc = r.T.Mib == null ? null : r.T.Mib.Objects.Values.FirstOrDefault(o => string.Join(".", o.Oid) + ".0" == r.T.DescriptionOid);
            if (desc != null && r.Get(desc.Name) == "") r.V[desc.Name] = r.Id;    // the device name starts as the radio's ID
            TimeSpan up;
            if (TimeSpan.TryParse(r.Get("Uptime"), CultureInfo.InvariantCulture, out up)) r.UptimeAtLoad = up;
        }

        public string FindTemplate(string name)
        {
            foreach (string d in TemplateDirs)
                if (System.IO.File.Exists(Path.Combine(d, name))) return Path.Combine(d, name);
            throw new FileNotFoundException("template not found in " + string.Join(", ", TemplateDirs), name);
        }

        // ----- values -----

        /// <summary>The device's raw value of a value as the program shows it (the inverse of its conversions).</summary>
        public string ToRaw(Attr a, string display)
        {
            Opt o = a.Options.FirstOrDefault(x => x.Display == display);
            if (o != null) return o.Value;
            if (a.Type == 4) return display.Replace(":", "").Replace("-", "").ToUpperInvariant();
            double d;
            if (a.Type != 0 || !double.TryParse(display, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return display;
            string n = a.Name;
            if (T.UseUAV6)
            {
                if (n.Contains("Temperature")) d += 55;
                else if (n.Contains("Rssi") || n.Contains("Noise")) d = -d;
            }
            else if (n.Contains("RSSI")) d = -d;
            else if (n.Contains("Temperature")) d += 55;
            else if (n.Contains("Voltage")) d /= T.Model.Contains("NANO") ? 0.11788672 : 0.14179687;
            else if (n.Contains("VSWR")) d *= 1000;
            return ((long)Math.Round(d)).ToString(CultureInfo.InvariantCulture);
        }

        public static string Display(Attr a, string raw)
        {
            Opt o = a.Options.FirstOrDefault(x => x.Value == raw);
            return o != null ? o.Display : raw;
        }

        public static long Num(string raw)
        {
            long l;
            return long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
        }

        /// <summary>Checks a raw value written by the program; null if the device refuses it.</summary>
        public static string Check(Attr a, string raw)
        {
            if (a.Options.Count > 0) return a.Options.Any(o => o.Value == raw) ? raw : null;
            if (a.Type != 0) return raw;
            long l;
            if (!long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return null;
            return l < a.Min || l > a.Max ? null : l.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Values that run on their own: uptimes (the MasterSysTime of a Pico radio in 1/100 s).</summary>
        public static string Live(Radio r, Attr a)
        {
            if (a.Name.Contains("SysTime"))
                return ((ulong)Num(r.Get(a.Name)) + (ulong)(DateTime.UtcNow - r.Boot).TotalMilliseconds / 10).ToString();
            return r.Get(a.Name);
        }

        /// <summary>Factory defaults: every attribute but the unit address (so the radio stays reachable); network ones if full.</summary>
        public void Defaults(Radio r, bool network)
        {
            foreach (Attr a in r.T.Attrs)
                if (r.V.ContainsKey(a.Name) && !a.Name.Contains("UnitAddress") && !a.Name.Contains("MacAddress") && (network || !a.Network))
                    r.V[a.Name] = ToRaw(a, a.Default);
        }

        // ----- addresses and routes -----

        public string Role(Radio r)
        {
            if (r.Kind == Kind.Legacy)
                return r.Type.EndsWith("MasterRadio") ? "Master" : r.Type.EndsWith("RepeaterRadio") ? "Repeater" : "Remote";
            Attr a = r.T.Like("OperatingMode");
            return a == null ? "" : Display(a, r.Get(a.Name));
        }

        public bool IsMaster(Radio r) { return Role(r) == "Master"; }

        /// <summary>The 16 bit unit address of a serial or Pico radio.</summary>
        public static ushort Ua(Radio r)
        {
            if (r.Kind == Kind.Ip) return r.IpUa;
            Attr a = r.T.Like("UnitAddress");
            return a == null ? (ushort)0 : (ushort)Num(r.Get(a.Name));
        }

        /// <summary>The 6 byte unit address of a Pico radio (BasePicoRadio.UnitAddress): its MAC in a Mesh network.</summary>
        public static byte[] Ua6(Radio r)
        {
            Attr type = r.T.Like("NetworkType");
            bool mesh = type != null && Display(type, r.Get(type.Name)) == "Mesh";
            string s = mesh ? r.Get("A01_MacAddress") : r.Get("A02_UnitAddress");
            if (s.Length != 12) s = Convert.ToString(Num(s), 16);
            s = s.PadLeft(12, '0');
            byte[] b = new byte[6];
            for (int i = 0; i < 6; i++) b[i] = Convert.ToByte(s.Substring(2 * i, 2), 16);
            return b;
        }

        public Radio ById(string id) { return Radios.FirstOrDefault(r => r.Id == id); }

        /// <summary>The radio this one links to towards the master: the start of its link, else its roaming address (as AutoLink).</summary>
        public Radio Parent(Radio r)
        {
            if (IsMaster(r)) return null;
            string[] link = Links.FirstOrDefault(l => l[1] == r.Id && ById(l[0]) != null);
            if (link != null) return ById(link[0]);
            Attr roam = r.T.Like(r.Kind == Kind.Pico ? "Roam" : "RoamingAddress");
            if (roam == null) return null;
            return Radios.FirstOrDefault(x => x != r && x.Kind == r.Kind && Ua(x).ToString() == r.Get(roam.Name));
        }

        /// <summary>Hops from the master, or -1 when no chain of parents reaches one.</summary>
        public int Distance(Radio r)
        {
            for (int d = 0; r != null && d < 64; d++, r = Parent(r))
                if (IsMaster(r)) return d;
            return -1;
        }

        public List<Radio> Children(Radio r) { return Radios.Where(x => x.Kind == r.Kind && Parent(x) == r).OrderBy(Ua).ToList(); }

        /// <summary>Radios linked to an IP radio, either way.</summary>
        public List<Radio> Neighbours(Radio r)
        {
            return Links.Where(l => l[0] == r.Id || l[1] == r.Id).Select(l => ById(l[0] == r.Id ? l[1] : l[0])).Where(x => x != null && x != r).Distinct().ToList();
        }

        // ----- XML helpers -----

        static string Value(XmlElement root, string tag) { return root[tag] == null ? "" : root[tag].GetAttribute("Value"); }
        static string Prop(Dictionary<string, string> p, string name) { string v; return p.TryGetValue(name, out v) ? v : ""; }
        static IEnumerable<XmlElement> Children(XmlElement e, string tag)
        {
            return e == null ? Enumerable.Empty<XmlElement>() : e.ChildNodes.OfType<XmlElement>().Where(x => x.Name == tag);
        }

        /// <summary>A MAC address as brctl and the discovery replies write it: 00:0f:92:...</summary>
        public static string Colon(string mac)
        {
            string h = mac.Replace(":", "").Replace("-", "").ToLowerInvariant();
            return string.Join(":", Enumerable.Range(0, h.Length / 2).Select(i => h.Substring(2 * i, 2)));
        }

        public static byte[] MacBytes(string mac)
        {
            string h = mac.Replace(":", "").Replace("-", "").PadLeft(12, '0');
            return Enumerable.Range(0, 6).Select(i => Convert.ToByte(h.Substring(2 * i, 2), 16)).ToArray();
        }

        /// <summary>The MAC of an IP or Pico radio.</summary>
        public static string MacOf(Radio r) { return r.Kind == Kind.Ip ? r.Mac : r.Get("A01_MacAddress"); }

        /// <summary>The first value whose name contains one of the words (any case).</summary>
        public static string ValueLike(Radio r, params string[] words)
        {
            foreach (string w in words)
                foreach (var kv in r.V)
                    if (kv.Key.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0) return kv.Value;
            return "";
        }

        public static bool Loopback(string ip)
        {
            System.Net.IPAddress a;
            return System.Net.IPAddress.TryParse(ip, out a) && a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && a.GetAddressBytes()[0] == 127;
        }
    }
}
