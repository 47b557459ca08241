// Stand-in for Lextm.SharpSnmpLib, written for this project (the real library is not
// available from any registry here). Only the members the engine uses are offered.
// This file: a small reader for SMI MIB modules (OBJECT IDENTIFIER, OBJECT-TYPE and type
// assignments) and a registry that resolves the numeric object identifiers across modules.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Lextm.SharpSnmpLib.Mib
{
    /// <summary>A named node defined by a MIB module (<c>name ... ::= { parent value }</c>).</summary>
    public interface IEntity
    {
        string Name { get; }
        /// <summary>Name of the node this one hangs from, as written in the module.</summary>
        string Parent { get; }
    }

    public interface IModule
    {
        string Name { get; }
        /// <summary>The nodes of the module, in the order they are written.</summary>
        IList<IEntity> Entities { get; }
    }

    /// <summary>A node of the object tree whose numeric object identifier is known.</summary>
    public interface IDefinition
    {
        string Name { get; }
        string ModuleName { get; }
        uint[] GetNumericalForm();
    }

    /// <summary>An OBJECT-TYPE definition.</summary>
    public sealed class ObjectType : IEntity
    {
        internal ObjectType(string name, string moduleName, OidValue oid)
        {
            Name = name;
            ModuleName = moduleName;
            Parent = oid.Parent;
            AccessType = AccessType.NotAccessible;
            Description = string.Empty;
            DataType = SnmpType.Unknown;
            IntegerOptions = new Dictionary<int, string>();
        }

        public string Name { get; }
        public string Parent { get; }
        public string ModuleName { get; }
        public AccessType AccessType { get; internal set; }
        /// <summary>Base SNMP type of the SYNTAX clause (INTEGER and enumerations give Integer32).</summary>
        public SnmpType DataType { get; private set; }
        /// <summary>The named numbers of an enumerated SYNTAX (number to name), in the written order.</summary>
        public IDictionary<int, string> IntegerOptions { get; private set; }
        public string Description { get; internal set; }

        internal TypeInfo Syntax { get; set; }

        internal void ResolveSyntax(Func<string, TypeInfo> lookup)
        {
            List<KeyValuePair<int, string>> options;
            DataType = TypeInfo.Resolve(Syntax, lookup, out options);
            var dict = new Dictionary<int, string>();
            foreach (var o in options) dict[o.Key] = o.Value;
            IntegerOptions = dict;
        }

        public override string ToString() { return ModuleName + "::" + Name; }
    }

    /// <summary>Reads MIB files.</summary>
    public static class Parser
    {
        /// <summary>Parses every module of a MIB file.</summary>
        public static IEnumerable<IModule> Compile(string fileName)
        {
            var modules = new MibReader(File.ReadAllText(fileName), fileName).ReadModules();
            foreach (var m in modules)
                m.ResolveSyntaxes(name => modules.Select(x => x.FindType(name, null)).FirstOrDefault(t => t != null));
            return modules.Cast<IModule>().ToList();
        }
    }

    /// <summary>The modules known to the program and the object tree made from them.</summary>
    public sealed class DefaultObjectRegistry
    {
        private static readonly DefaultObjectRegistry _instance = new DefaultObjectRegistry();
        private readonly List<MibModule> _modules = new List<MibModule>();
        private readonly object _lock = new object();

        private DefaultObjectRegistry() { Tree = new ObjectTree(); }

        public static DefaultObjectRegistry Instance { get { return _instance; } }

        public ObjectTree Tree { get; private set; }

        /// <summary>Parses a MIB file, imports its modules and refreshes the tree.</summary>
        public void Compile(string fileName)
        {
            Import(Parser.Compile(fileName));
            Refresh();
        }

        /// <summary>Adds modules (a module of the same name is replaced). Call <see cref="Refresh"/> afterwards.</summary>
        public void Import(IEnumerable<IModule> modules)
        {
            if (modules == null) throw new ArgumentNullException(nameof(modules));
            lock (_lock)
            {
                foreach (MibModule m in modules.Cast<MibModule>())
                {
                    int i = _modules.FindIndex(x => x.Name == m.Name);
                    if (i >= 0) _modules[i] = m; else _modules.Add(m);
                }
            }
        }

        /// <summary>Resolves the numeric form of every node of every module and the syntax of every object type.</summary>
        public void Refresh()
        {
            lock (_lock)
            {
                var tree = new ObjectTree();
                var memo = new Dictionary<string, uint[]>();
                var busy = new HashSet<string>();
                foreach (MibModule m in _modules)
                {
                    foreach (var pair in m.OidValues)
                    {
                        uint[] numerical = ResolveNode(m, pair.Key, memo, busy);
                        if (numerical != null) tree.Add(new Definition(pair.Key, m.Name, numerical));
                    }
                    MibModule module = m;
                    module.ResolveSyntaxes(name => FindType(module, name));
                }
                Tree = tree;
            }
        }

        private MibModule Module(string name) { return _modules.FirstOrDefault(x => x.Name == name); }

        private TypeInfo FindType(MibModule m, string name)
        {
            return m.FindType(name, Module)
                ?? _modules.Select(x => x.FindType(name, null)).FirstOrDefault(t => t != null);
        }

        /// <summary>Numeric form of <paramref name="name"/> as seen from module <paramref name="m"/>, or null.</summary>
        private uint[] ResolveNode(MibModule m, string name, Dictionary<string, uint[]> memo, HashSet<string> busy)
        {
            OidValue oid;
            if (m.OidValues.TryGetValue(name, out oid))
            {
                string key = m.Name + "::" + name;
                uint[] done;
                if (memo.TryGetValue(key, out done)) return done;
                if (!busy.Add(key)) return null; // circular definition
                uint[] result = null;
                uint[] root = oid.Root == null ? new uint[0] : ResolveReference(m, oid.Root, memo, busy);
                if (root != null) result = root.Concat(oid.Arcs).ToArray();
                busy.Remove(key);
                memo[key] = result;
                return result;
            }
            return ResolveReference(m, name, memo, busy);
        }

        /// <summary>Looks a referenced name up: the module itself, its IMPORTS, any module, then the SMI roots.</summary>
        private uint[] ResolveReference(MibModule m, string name, Dictionary<string, uint[]> memo, HashSet<string> busy)
        {
            if (m.OidValues.ContainsKey(name)) return ResolveNode(m, name, memo, busy);
            string from;
            MibModule source;
            if (m.Imports.TryGetValue(name, out from) && (source = Module(from)) != null && source.OidValues.ContainsKey(name))
            {
                uint[] r = ResolveNode(source, name, memo, busy);
                if (r != null) return r;
            }
            foreach (MibModule other in _modules)
            {
                if (other == m || !other.OidValues.ContainsKey(name)) continue;
                uint[] r = ResolveNode(other, name, memo, busy);
                if (r != null) return r;
            }
            uint[] wellKnown;
            return WellKnownNodes.TryGetValue(name, out wellKnown) ? wellKnown : null;
        }

        /// <summary>Roots of the OID tree and the SMI nodes that vendor MIBs import without their modules being compiled.</summary>
        private static readonly Dictionary<string, uint[]> WellKnownNodes = new Dictionary<string, uint[]>
        {
            { "ccitt", new uint[] { 0 } }, { "iso", new uint[] { 1 } }, { "joint-iso-ccitt", new uint[] { 2 } },
            { "zeroDotZero", new uint[] { 0, 0 } },
            { "org", new uint[] { 1, 3 } }, { "dod", new uint[] { 1, 3, 6 } }, { "internet", new uint[] { 1, 3, 6, 1 } },
            { "directory", new uint[] { 1, 3, 6, 1, 1 } }, { "mgmt", new uint[] { 1, 3, 6, 1, 2 } },
            { "mib-2", new uint[] { 1, 3, 6, 1, 2, 1 } }, { "transmission", new uint[] { 1, 3, 6, 1, 2, 1, 10 } },
            { "experimental", new uint[] { 1, 3, 6, 1, 3 } }, { "private", new uint[] { 1, 3, 6, 1, 4 } },
            { "enterprises", new uint[] { 1, 3, 6, 1, 4, 1 } }, { "security", new uint[] { 1, 3, 6, 1, 5 } },
            { "snmpV2", new uint[] { 1, 3, 6, 1, 6 } }, { "snmpDomains", new uint[] { 1, 3, 6, 1, 6, 1 } },
            { "snmpProxys", new uint[] { 1, 3, 6, 1, 6, 2 } }, { "snmpModules", new uint[] { 1, 3, 6, 1, 6, 3 } },
        };
    }

    /// <summary>The resolved nodes, found by module and name.</summary>
    public sealed class ObjectTree
    {
        private readonly Dictionary<string, IDefinition> _byName = new Dictionary<string, IDefinition>();

        internal void Add(IDefinition d) { _byName[d.ModuleName + "::" + d.Name] = d; }

        /// <summary>The definition of <paramref name="name"/> in module <paramref name="moduleName"/>, or null.</summary>
        public IDefinition Find(string moduleName, string name)
        {
            IDefinition d;
            return _byName.TryGetValue(moduleName + "::" + name, out d) ? d : null;
        }
    }

    internal sealed class Definition : IDefinition
    {
        private readonly uint[] _numerical;
        public Definition(string name, string moduleName, uint[] numerical)
        {
            Name = name;
            ModuleName = moduleName;
            _numerical = numerical;
        }
        public string Name { get; }
        public string ModuleName { get; }
        public uint[] GetNumericalForm() { return (uint[])_numerical.Clone(); }
        public override string ToString() { return ModuleName + "::" + Name + " " + string.Join(".", _numerical); }
    }

    /// <summary>An OID value as written: an optional root name followed by numbers.</summary>
    internal sealed class OidValue
    {
        public string Root;            // name the value starts from, null when it starts with a number
        public uint[] Arcs;            // the numbers after the root
        public string Parent;          // nearest named component before the last one
    }

    /// <summary>A node that is not an OBJECT-TYPE (OBJECT IDENTIFIER, MODULE-IDENTITY, OBJECT-GROUP, ...).</summary>
    internal sealed class Entity : IEntity
    {
        public Entity(string name, string moduleName, OidValue oid)
        {
            Name = name;
            ModuleName = moduleName;
            Parent = oid.Parent;
        }
        public string Name { get; }
        public string Parent { get; }
        public string ModuleName { get; }
        public override string ToString() { return ModuleName + "::" + Name; }
    }

    /// <summary>A type as written in SYNTAX or in a type assignment.</summary>
    internal sealed class TypeInfo
    {
        public TypeInfo(string name, int applicationTag, List<KeyValuePair<int, string>> namedNumbers)
        {
            Name = name;
            ApplicationTag = applicationTag;
            NamedNumbers = namedNumbers ?? new List<KeyValuePair<int, string>>();
        }
        public string Name { get; }
        public int ApplicationTag { get; }   // n of [APPLICATION n], -1 when untagged
        public List<KeyValuePair<int, string>> NamedNumbers { get; }

        private static readonly Dictionary<string, SnmpType> BaseTypes = new Dictionary<string, SnmpType>
        {
            { "INTEGER", SnmpType.Integer32 }, { "Integer32", SnmpType.Integer32 },
            { "OCTET STRING", SnmpType.OctetString }, { "BITS", SnmpType.OctetString }, { "BIT STRING", SnmpType.OctetString },
            { "OBJECT IDENTIFIER", SnmpType.ObjectIdentifier }, { "NULL", SnmpType.Null },
            { "SEQUENCE", SnmpType.Sequence }, { "CHOICE", SnmpType.Unknown },
            { "IpAddress", SnmpType.IPAddress }, { "NetworkAddress", SnmpType.IPAddress },
            { "Counter", SnmpType.Counter32 }, { "Counter32", SnmpType.Counter32 },
            { "Gauge", SnmpType.Gauge32 }, { "Gauge32", SnmpType.Gauge32 }, { "Unsigned32", SnmpType.Gauge32 },
            { "TimeTicks", SnmpType.TimeTicks }, { "Opaque", SnmpType.Opaque }, { "Counter64", SnmpType.Counter64 },
        };

        private static readonly Dictionary<int, SnmpType> ApplicationTypes = new Dictionary<int, SnmpType>
        {
            { 0, SnmpType.IPAddress }, { 1, SnmpType.Counter32 }, { 2, SnmpType.Gauge32 },
            { 3, SnmpType.TimeTicks }, { 4, SnmpType.Opaque }, { 6, SnmpType.Counter64 },
        };

        /// <summary>Common SNMPv2-TC conventions, used only when no compiled module defines them.</summary>
        private static readonly Dictionary<string, TypeInfo> Conventions = new Dictionary<string, TypeInfo>
        {
            { "DisplayString", Simple("OCTET STRING") }, { "PhysAddress", Simple("OCTET STRING") },
            { "MacAddress", Simple("OCTET STRING") }, { "DateAndTime", Simple("OCTET STRING") },
            { "SnmpAdminString", Simple("OCTET STRING") }, { "OwnerString", Simple("OCTET STRING") },
            { "TimeStamp", Simple("TimeTicks") }, { "TimeInterval", Simple("INTEGER") },
            { "InterfaceIndex", Simple("INTEGER") }, { "TestAndIncr", Simple("INTEGER") },
            { "AutonomousType", Simple("OBJECT IDENTIFIER") }, { "VariablePointer", Simple("OBJECT IDENTIFIER") },
            { "RowPointer", Simple("OBJECT IDENTIFIER") },
            { "TruthValue", Enumerated("true", 1, "false", 2) },
            { "RowStatus", Enumerated("active", 1, "notInService", 2, "notReady", 3, "createAndGo", 4, "createAndWait", 5, "destroy", 6) },
        };

        private static TypeInfo Simple(string name) { return new TypeInfo(name, -1, null); }

        private static TypeInfo Enumerated(params object[] pairs)
        {
            var list = new List<KeyValuePair<int, string>>();
            for (int i = 0; i < pairs.Length; i += 2) list.Add(new KeyValuePair<int, string>((int)pairs[i + 1], (string)pairs[i]));
            return new TypeInfo("INTEGER", -1, list);
        }

        /// <summary>Follows type references down to an SNMP base type; the first named numbers met are the options.</summary>
        public static SnmpType Resolve(TypeInfo type, Func<string, TypeInfo> lookup, out List<KeyValuePair<int, string>> options)
        {
            options = new List<KeyValuePair<int, string>>();
            for (int depth = 0; type != null && depth < 32; depth++)
            {
                if (options.Count == 0) options = type.NamedNumbers;
                SnmpType result;
                if (type.ApplicationTag >= 0)
                    return ApplicationTypes.TryGetValue(type.ApplicationTag, out result) ? result : SnmpType.Unknown;
                if (BaseTypes.TryGetValue(type.Name, out result)) return result;
                TypeInfo next = lookup == null ? null : lookup(type.Name);
                if (next == null) Conventions.TryGetValue(type.Name, out next);
                type = next;
            }
            return SnmpType.Unknown;
        }
    }

    internal sealed class MibModule : IModule
    {
        public MibModule(string name)
        {
            Name = name;
            Entities = new List<IEntity>();
        }
        public string Name { get; }
        public IList<IEntity> Entities { get; }
        public readonly Dictionary<string, OidValue> OidValues = new Dictionary<string, OidValue>();
        public readonly Dictionary<string, string> Imports = new Dictionary<string, string>();   // symbol -> module
        public readonly Dictionary<string, TypeInfo> Types = new Dictionary<string, TypeInfo>();

        public void Add(IEntity entity, OidValue oid)
        {
            Entities.Add(entity);
            OidValues[entity.Name] = oid;
        }

        /// <summary>A type assignment of this module, or (with <paramref name="modules"/>) of the module it is imported from.</summary>
        public TypeInfo FindType(string name, Func<string, MibModule> modules)
        {
            TypeInfo t;
            if (Types.TryGetValue(name, out t)) return t;
            string from;
            MibModule source;
            if (modules != null && Imports.TryGetValue(name, out from) && (source = modules(from)) != null && source != this)
                return source.FindType(name, null);
            return null;
        }

        public void ResolveSyntaxes(Func<string, TypeInfo> lookup)
        {
            foreach (ObjectType o in Entities.OfType<ObjectType>())
                o.ResolveSyntax(name => FindType(name, null) ?? lookup(name));
        }
    }

    /// <summary>Tokenizer and recursive reader for the subset of ASN.1 used by SMI MIB modules.</summary>
    internal sealed class MibReader
    {
        private sealed class Token
        {
            public string Text;
            public bool Quoted;
            public int Line;
        }

        private readonly List<Token> _tokens = new List<Token>();
        private readonly string _fileName;
        private int _pos;

        public MibReader(string text, string fileName)
        {
            _fileName = fileName;
            Tokenize(text);
        }

        private void Tokenize(string s)
        {
            int i = 0, line = 1;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\n') { line++; i++; continue; }
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++; // comment to the end of the line
                    continue;
                }
                int start = i, startLine = line;
                if (c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; i < s.Length; i++)
                    {
                        if (s[i] == '"')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '"') { sb.Append('"'); i++; continue; }
                            break;
                        }
                        if (s[i] == '\n') line++;
                        sb.Append(s[i]);
                    }
                    i++;
                    _tokens.Add(new Token { Text = sb.ToString(), Quoted = true, Line = startLine });
                    continue;
                }
                if (c == '\'')
                {   // 'hex'H or 'binary'B
                    i = s.IndexOf('\'', i + 1);
                    i = i < 0 ? s.Length : Math.Min(i + 2, s.Length);
                }
                else if (string.CompareOrdinal(s, i, "::=", 0, 3) == 0) i += 3;
                else if (string.CompareOrdinal(s, i, "..", 0, 2) == 0) i += 2;
                else if (char.IsLetterOrDigit(c) || c == '-' || c == '_')
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || (s[i] == '-' && !(i + 1 < s.Length && s[i + 1] == '-'))))
                        i++;
                }
                else i++;
                _tokens.Add(new Token { Text = s.Substring(start, i - start), Line = startLine });
            }
        }

        private Token Peek { get { return _pos < _tokens.Count ? _tokens[_pos] : null; } }

        private bool Is(string text)
        {
            Token t = Peek;
            return t != null && !t.Quoted && t.Text == text;
        }

        private Token Next()
        {
            if (_pos >= _tokens.Count) throw Error("unexpected end of file");
            return _tokens[_pos++];
        }

        private void Expect(string text)
        {
            Token t = Next();
            if (t.Quoted || t.Text != text) throw Error("expected '" + text + "' but found '" + t.Text + "'", t);
        }

        private SnmpException Error(string message, Token at = null)
        {
            at = at ?? (_tokens.Count > 0 ? _tokens[Math.Min(_pos, _tokens.Count - 1)] : null);
            return new SnmpException(string.Format("{0}({1}): {2}", _fileName, at == null ? 0 : at.Line, message));
        }

        private void SkipPast(string text)
        {
            while (!Is(text)) Next();
            Next();
        }

        private void SkipGroup(string open, string close)
        {
            Expect(open);
            for (int depth = 1; depth > 0;)
            {
                if (Is(open)) depth++;
                else if (Is(close)) depth--;
                Next();
            }
        }

        public List<MibModule> ReadModules()
        {
            var modules = new List<MibModule>();
            while (Peek != null) modules.Add(ReadModule());
            return modules;
        }

        private MibModule ReadModule()
        {
            var module = new MibModule(Next().Text);
            if (Is("{")) SkipGroup("{", "}");
            Expect("DEFINITIONS");
            SkipPast("::=");
            Expect("BEGIN");
            while (!Is("END"))
            {
                if (Is("IMPORTS")) { Next(); ReadImports(module); }
                else if (Is("EXPORTS")) SkipPast(";");
                else if (Is(";")) Next();
                else ReadAssignment(module);
            }
            Next();
            return module;
        }

        private void ReadImports(MibModule module)
        {
            var symbols = new List<string>();
            while (!Is(";"))
            {
                Token t = Next();
                if (t.Text == ",") continue;
                if (t.Text == "FROM" && !t.Quoted)
                {
                    string from = Next().Text;
                    foreach (string s in symbols) module.Imports[s] = from;
                    symbols.Clear();
                    if (Is("{")) SkipGroup("{", "}");
                }
                else symbols.Add(t.Text);
            }
            Next();
        }

        private void ReadAssignment(MibModule module)
        {
            Token nameToken = Next();
            string name = nameToken.Text;
            if (Is("MACRO"))
            {   // e.g. OBJECT-TYPE MACRO ::= BEGIN ... END
                Next();
                SkipPast("::=");
                Expect("BEGIN");
                SkipPast("END");
                return;
            }
            if (Is("::="))
            {
                Next();
                module.Types[name] = ReadType();
                return;
            }
            if (Is("OBJECT-TYPE"))
            {
                Next();
                ReadObjectType(module, name);
                return;
            }
            // Other value assignments: OBJECT IDENTIFIER, MODULE-IDENTITY, OBJECT-IDENTITY, NOTIFICATION-TYPE,
            // OBJECT-GROUP, TRAP-TYPE (whose value is a plain number), ...
            Token kind = Peek;
            bool oidValued = kind != null && !kind.Quoted && (kind.Text == "OBJECT" || IsMacroName(kind.Text));
            while (!Is("::="))
            {
                if (Peek == null || Is("END")) throw Error("no '::=' after '" + name + "'", nameToken);
                if (Is("{")) SkipGroup("{", "}"); else Next();
            }
            Next();
            if (Is("{"))
            {
                OidValue oid = ReadOidValue();
                if (oidValued && oid != null) module.Add(new Entity(name, module.Name, oid), oid);
            }
            else Next();
        }

        private static bool IsMacroName(string text)
        {
            return text.Length > 1 && char.IsUpper(text[0]) && text.All(ch => char.IsUpper(ch) || char.IsDigit(ch) || ch == '-');
        }

        private void ReadObjectType(MibModule module, string name)
        {
            Token nameToken = _tokens[_pos - 2];
            TypeInfo syntax = null;
            AccessType access = AccessType.NotAccessible;
            string description = string.Empty;
            while (!Is("::="))
            {
                if (Peek == null || Is("END")) throw Error("no '::=' after '" + name + "'", nameToken);
                Token t = Next();
                if (t.Quoted) continue;
                switch (t.Text)
                {
                    case "SYNTAX": syntax = ReadType(); break;
                    case "ACCESS":
                    case "MAX-ACCESS": access = ParseAccess(Next()); break;
                    case "DESCRIPTION": description = Next().Text; break;
                    default:
                        if (Is("{")) SkipGroup("{", "}"); // INDEX, AUGMENTS, DEFVAL
                        break;                            // STATUS, UNITS, REFERENCE: their value is skipped next
                }
            }
            Next();
            OidValue oid = Is("{") ? ReadOidValue() : null;
            if (oid == null) { Next(); return; }
            var objectType = new ObjectType(name, module.Name, oid)
            {
                AccessType = access,
                Description = description,
                Syntax = syntax ?? new TypeInfo("?", -1, null),
            };
            module.Add(objectType, oid);
        }

        private AccessType ParseAccess(Token t)
        {
            switch (t.Text)
            {
                case "read-only": return AccessType.ReadOnly;
                case "read-write": return AccessType.ReadWrite;
                case "read-create": return AccessType.ReadCreate;
                case "write-only": return AccessType.WriteOnly;
                case "accessible-for-notify": return AccessType.AccessibleForNotify;
                case "not-accessible": return AccessType.NotAccessible;
                default: throw Error("unknown access '" + t.Text + "'", t);
            }
        }

        /// <summary>Reads a type: tags, TEXTUAL-CONVENTION, SEQUENCE, CHOICE, named numbers and constraints.</summary>
        private TypeInfo ReadType()
        {
            if (Is("["))
            {   // [APPLICATION n] IMPLICIT type
                Next();
                int tag = -1;
                bool application = false;
                while (!Is("]"))
                {
                    string part = Next().Text;
                    int n;
                    if (part == "APPLICATION") application = true;
                    else if (application && int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out n)) tag = n;
                }
                Next();
                if (Is("IMPLICIT") || Is("EXPLICIT")) Next();
                TypeInfo inner = ReadType();
                return application ? new TypeInfo(inner.Name, tag, inner.NamedNumbers) : inner;
            }
            if (Is("TEXTUAL-CONVENTION"))
            {
                Next();
                while (!Is("SYNTAX"))
                {
                    if (Is("{")) SkipGroup("{", "}"); else Next();
                }
                Next();
                return ReadType();
            }

            Token first = Next();
            string name = first.Text;
            switch (name)
            {
                case "OCTET":
                case "BIT":
                    Expect("STRING");
                    name += " STRING";
                    break;
                case "OBJECT":
                    Expect("IDENTIFIER");
                    name = "OBJECT IDENTIFIER";
                    break;
                case "SEQUENCE":
                case "SET":
                    if (Is("(")) SkipGroup("(", ")");
                    if (Is("OF")) { Next(); ReadType(); }
                    else SkipGroup("{", "}");
                    return new TypeInfo("SEQUENCE", -1, null);
                case "CHOICE":
                    SkipGroup("{", "}");
                    return new TypeInfo("CHOICE", -1, null);
            }
            var namedNumbers = Is("{") ? ReadNamedNumbers() : null;
            if (Is("(")) SkipGroup("(", ")");
            return new TypeInfo(name, -1, namedNumbers);
        }

        /// <summary>{ name(number), ... }</summary>
        private List<KeyValuePair<int, string>> ReadNamedNumbers()
        {
            var list = new List<KeyValuePair<int, string>>();
            Expect("{");
            while (!Is("}"))
            {
                Token label = Next();
                if (label.Text == ",") continue;
                Expect("(");
                Token number = Next();
                int n;
                if (!int.TryParse(number.Text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n))
                    throw Error("bad number '" + number.Text + "' for '" + label.Text + "'", number);
                Expect(")");
                list.Add(new KeyValuePair<int, string>(n, label.Text));
            }
            Next();
            return list;
        }

        /// <summary>{ root name(n) ... n }; null when the braces hold something else.</summary>
        private OidValue ReadOidValue()
        {
            Expect("{");
            var names = new List<string>();
            var arcs = new List<uint>();
            string root = null;
            bool valid = true;
            while (!Is("}"))
            {
                Token t = Next();
                uint n;
                if (uint.TryParse(t.Text, NumberStyles.None, CultureInfo.InvariantCulture, out n))
                {
                    arcs.Add(n);
                    names.Add(null);
                }
                else if (!t.Quoted && Is("("))
                {   // name(number)
                    Next();
                    Token number = Next();
                    valid &= uint.TryParse(number.Text, NumberStyles.None, CultureInfo.InvariantCulture, out n);
                    Expect(")");
                    arcs.Add(n);
                    names.Add(t.Text);
                }
                else if (!t.Quoted && names.Count == 0 && t.Text.All(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_'))
                {
                    root = t.Text;
                    names.Add(t.Text);
                }
                else
                {
                    valid = false;
                    if (t.Text == "{") { _pos--; SkipGroup("{", "}"); }
                }
            }
            Next();
            if (!valid || names.Count == 0) return null;
            string parent = names.Take(names.Count - 1).LastOrDefault(x => x != null) ?? root;
            return new OidValue { Root = root, Arcs = arcs.ToArray(), Parent = parent };
        }
    }
}
