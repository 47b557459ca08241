// Stand-in for the radios (devices) of a network file, written for this project: a small MIB reader.
// Enough of SMIv1/v2 for the radios' MIBs: OBJECT IDENTIFIER assignments and OBJECT-TYPEs (their SYNTAX,
// named numbers and ACCESS) under { parent n } or { iso org(3) ... n }; macros and everything else are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace RadioStandIn
{
    class MibObject
    {
        public string Name, Syntax = "", Access = "";
        public uint[] Oid;
        public Dictionary<string, int> Named = new Dictionary<string, int>();   // INTEGER { label(n) }
        public bool Scalar { get { return Syntax != "" && !Syntax.StartsWith("SEQUENCE") && Access != "not-accessible"; } }
        public bool Writable { get { return Access == "read-write" || Access == "write-only" || Access == "read-create"; } }
    }

    class Mib
    {
        public Dictionary<string, MibObject> Objects = new Dictionary<string, MibObject>();

        public static Mib Load(params string[] files)
        {
            Mib m = new Mib();
            Dictionary<string, uint[]> oids = new Dictionary<string, uint[]>
            {
                { "iso", new uint[] { 1 } }, { "ccitt", new uint[] { 0 } }, { "joint-iso-ccitt", new uint[] { 2 } },
                { "internet", new uint[] { 1, 3, 6, 1 } }, { "mib-2", new uint[] { 1, 3, 6, 1, 2, 1 } },
                { "enterprises", new uint[] { 1, 3, 6, 1, 4, 1 } },
            };
            List<Tuple<MibObject, string>> pending = new List<Tuple<MibObject, string>>();
            foreach (string f in files.Where(File.Exists))
            {
                // An ASN.1 comment runs here from -- to the end of the line, whereas ASN.1 also
                // ends a comment at a second -- on the same line, so any text after that second --
                // is dropped as well.
                string text = Regex.Replace(File.ReadAllText(f), "--[^\n]*", "");
                text = Regex.Replace(text, "\"[^\"]*\"", "\"\"");
                text = Regex.Replace(text, @"\bMACRO\s*::=\s*BEGIN.*?\bEND\b", "MACRO", RegexOptions.Singleline);
                // NAME <kind> ... ::= { ... }
                foreach (Match mt in Regex.Matches(text, @"([A-Za-z][\w-]*)\s+(OBJECT\s+IDENTIFIER|OBJECT-TYPE|MODULE-IDENTITY|OBJECT-IDENTITY|OBJECT-GROUP|NOTIFICATION-TYPE)\b((?:(?!::=).)*?)::=\s*\{([^}]*)\}", RegexOptions.Singleline))
                {
                    MibObject o = new MibObject { Name = mt.Groups[1].Value };
                    string body = mt.Groups[3].Value;
                    if (mt.Groups[2].Value == "OBJECT-TYPE")
                    {
                        Match s = Regex.Match(body, @"SYNTAX\s+(.*?)\s+(?:UNITS|MAX-ACCESS|ACCESS)\b", RegexOptions.Singleline);
                        o.Syntax = Regex.Replace(Regex.Replace(s.Groups[1].Value, @"\(.*\)", "").Trim(), @"\s+", " ");
                        foreach (Match nn in Regex.Matches(s.Groups[1].Value, @"([a-z][\w-]*)\s*\(\s*(-?\d+)\s*\)"))
                            o.Named[nn.Groups[1].Value] = int.Parse(nn.Groups[2].Value);
                        if (o.Syntax.StartsWith("INTEGER")) o.Syntax = "INTEGER";
                        o.Access = Regex.Match(body, @"ACCESS\s+([\w-]+)").Groups[1].Value;
                    }
                    pending.Add(Tuple.Create(o, mt.Groups[4].Value));
                }
            }
            // resolve parents until nothing more resolves
            for (bool more = true; more;)
            {
                more = false;
                foreach (var p in pending.ToList())
                {
                    uint[] oid = Resolve(p.Item2, oids);
                    if (oid == null) continue;
                    p.Item1.Oid = oid;
                    oids[p.Item1.Name] = oid;
                    if (p.Item1.Syntax != "") m.Objects[p.Item1.Name] = p.Item1;
                    pending.Remove(p);
                    more = true;
                }
            }
            return m;
        }

        static uint[] Resolve(string value, Dictionary<string, uint[]> oids)
        {
            List<uint> r = new List<uint>();
            foreach (string part in value.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m = Regex.Match(part, @"^(?:[\w-]*\()?(\d+)\)?$");
                if (m.Success) r.Add(uint.Parse(m.Groups[1].Value));
                else if (r.Count == 0 && oids.ContainsKey(part)) r.AddRange(oids[part]);
                else return null;
            }
            return r.ToArray();
        }

        /// <summary>The enterprise subtree the MIB defines its objects under (1.3.6.1.4.1.n), for sysObjectID.</summary>
        public uint[] Enterprise()
        {
            MibObject o = Objects.Values.FirstOrDefault(x => x.Oid.Length > 6 && x.Oid.Take(6).SequenceEqual(new uint[] { 1, 3, 6, 1, 4, 1 }));
            return o == null ? new uint[] { 1, 3, 6, 1, 4, 1 } : o.Oid.Take(7).ToArray();
        }
    }
}
