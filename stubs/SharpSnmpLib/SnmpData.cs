// Stand-in for Lextm.SharpSnmpLib, written for this project (the real library is not
// available from any registry here). Only the members the engine uses are offered.
// This file: SNMP data types, variables, object identifiers and their BER encoding.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    /// <summary>SNMP versions (the numbers are the ones carried in the message).</summary>
    public enum VersionCode { V1 = 0, V2 = 1 }

    /// <summary>Access level of a MIB object (ACCESS / MAX-ACCESS clause).</summary>
    public enum AccessType { NotAccessible, AccessibleForNotify, ReadOnly, ReadWrite, ReadCreate, WriteOnly }

    /// <summary>BER tags of the SNMP data types and PDUs.</summary>
    public enum SnmpType
    {
        /// <summary>
        /// The library's SnmpType also names tags that this stub's enum cannot express, such as
        /// GetBulkRequestPdu, InformRequestPdu, TrapV2Pdu and ReportPdu.
        /// </summary>
        Integer32 = 0x02, OctetString = 0x04, Null = 0x05, ObjectIdentifier = 0x06, Sequence = 0x30,
        IPAddress = 0x40, Counter32 = 0x41, Gauge32 = 0x42, TimeTicks = 0x43, Opaque = 0x44, Counter64 = 0x46,
        NoSuchObject = 0x80, NoSuchInstance = 0x81, EndOfMibView = 0x82,
        GetRequestPdu = 0xA0, GetNextRequestPdu = 0xA1, ResponsePdu = 0xA2, SetRequestPdu = 0xA3, TrapV1Pdu = 0xA4,
        Unknown = 0xFFFF
    }

    public class SnmpException : Exception
    {
        public SnmpException(string message) : base(message) { }
    }

    /// <summary>A value that can travel in a variable binding.</summary>
    public interface ISnmpData
    {
        /// <summary>The complete BER encoding (tag, length, contents).</summary>
        byte[] ToBytes();
    }

    /// <summary>A variable binding: an object identifier and its value.</summary>
    public sealed class Variable
    {
        public Variable(ObjectIdentifier id) : this(id, new Null()) { }
        public Variable(ObjectIdentifier id, ISnmpData data)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Data = data ?? new Null();
        }
        public ObjectIdentifier Id { get; }
        public ISnmpData Data { get; }
        public override string ToString() { return "Variable: Id: " + Id + "; Data: " + Data; }
    }

    public sealed class ObjectIdentifier : ISnmpData
    {
        private readonly uint[] _arcs;

        public ObjectIdentifier(string dotted) : this(Convert(dotted)) { }
        public ObjectIdentifier(uint[] numerical)
        {
            if (numerical == null) throw new ArgumentNullException(nameof(numerical));
            if (numerical.Length < 2) throw new ArgumentException("an object identifier needs at least two arcs", nameof(numerical));
            if (numerical[0] > 2 || (numerical[0] < 2 && numerical[1] >= 40))
                throw new ArgumentException("invalid first arcs " + numerical[0] + "." + numerical[1], nameof(numerical));
            _arcs = (uint[])numerical.Clone();
        }

        /// <summary>Parses "1.3.6.1..." (a leading dot is allowed) into its arcs.</summary>
        public static uint[] Convert(string dotted)
        {
            if (dotted == null) throw new ArgumentNullException(nameof(dotted));
            string s = dotted.Trim();
            if (s.StartsWith(".", StringComparison.Ordinal)) s = s.Substring(1);
            if (s.Length == 0) throw new ArgumentException("empty object identifier", nameof(dotted));
            return s.Split('.').Select(p => uint.Parse(p, NumberStyles.None, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>A new identifier made of <paramref name="numerical"/> followed by <paramref name="extra"/>.</summary>
        public static ObjectIdentifier Create(uint[] numerical, uint extra)
        {
            if (numerical == null) throw new ArgumentNullException(nameof(numerical));
            return new ObjectIdentifier(numerical.Concat(new[] { extra }).ToArray());
        }

        public uint[] ToNumerical() { return (uint[])_arcs.Clone(); }
        public override string ToString() { return string.Join(".", _arcs.Select(a => a.ToString(CultureInfo.InvariantCulture))); }

        public byte[] ToBytes()
        {
            var content = new List<byte>();
            Ber.AppendBase128(content, (ulong)_arcs[0] * 40 + _arcs[1]);
            for (int i = 2; i < _arcs.Length; i++) Ber.AppendBase128(content, _arcs[i]);
            return Ber.Tlv((byte)SnmpType.ObjectIdentifier, content.ToArray());
        }

        internal static ObjectIdentifier Decode(byte[] content)
        {
            var arcs = new List<uint>();
            int pos = 0;
            while (pos < content.Length)
            {
                ulong v = 0;
                byte b;
                do
                {
                    if (pos >= content.Length) throw new SnmpException("truncated object identifier");
                    b = content[pos++];
                    v = (v << 7) | (uint)(b & 0x7F);
                    if (v > uint.MaxValue + 80UL) throw new SnmpException("object identifier arc too large");
                } while ((b & 0x80) != 0);
                if (arcs.Count == 0)
                {
                    uint first = v < 40 ? 0u : v < 80 ? 1u : 2u;
                    arcs.Add(first);
                    arcs.Add((uint)(v - 40UL * first));
                }
                else if (v > uint.MaxValue) throw new SnmpException("object identifier arc too large");
                else arcs.Add((uint)v);
            }
            return new ObjectIdentifier(arcs.ToArray());
        }
    }

    public sealed class Integer32 : ISnmpData
    {
        private readonly int _value;
        public Integer32(int value) { _value = value; }
        public int ToInt32() { return _value; }
        public SnmpType TypeCode { get { return SnmpType.Integer32; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, Ber.EncodeSigned(_value)); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }

    public sealed class OctetString : ISnmpData
    {
        private readonly byte[] _raw;
        public OctetString(string content) : this(content, Encoding.UTF8) { }
        public OctetString(string content, Encoding encoding) { _raw = encoding.GetBytes(content ?? string.Empty); }
        public OctetString(byte[] raw) { _raw = (byte[])(raw ?? new byte[0]).Clone(); }
        public SnmpType TypeCode { get { return SnmpType.OctetString; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, _raw); }
        public string ToString(Encoding encoding) { return encoding.GetString(_raw); }
        public override string ToString() { return ToString(Encoding.UTF8); }
    }

    public sealed class Null : ISnmpData
    {
        public SnmpType TypeCode { get { return SnmpType.Null; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, new byte[0]); }
        public override string ToString() { return "Null"; }
    }

    /// <summary>Time in hundredths of a second.</summary>
    public sealed class TimeTicks : ISnmpData
    {
        private readonly uint _value;
        public TimeTicks(uint value) { _value = value; }
        public TimeSpan ToTimeSpan() { return TimeSpan.FromTicks(_value * 100000L); }
        public SnmpType TypeCode { get { return SnmpType.TimeTicks; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, Ber.EncodeUnsigned(_value)); }
        public override string ToString() { return ToTimeSpan().ToString(); }
    }

    public sealed class Counter32 : ISnmpData
    {
        private readonly uint _value;
        public Counter32(uint value) { _value = value; }
        public SnmpType TypeCode { get { return SnmpType.Counter32; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, Ber.EncodeUnsigned(_value)); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }

    public sealed class Gauge32 : ISnmpData
    {
        private readonly uint _value;
        public Gauge32(uint value) { _value = value; }
        public SnmpType TypeCode { get { return SnmpType.Gauge32; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, Ber.EncodeUnsigned(_value)); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }

    public sealed class Counter64 : ISnmpData
    {
        private readonly ulong _value;
        public Counter64(ulong value) { _value = value; }
        public SnmpType TypeCode { get { return SnmpType.Counter64; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, Ber.EncodeUnsigned(_value)); }
        public override string ToString() { return _value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>IpAddress (APPLICATION 0): four octets in network order.</summary>
    public sealed class IP : ISnmpData
    {
        private readonly byte[] _raw;
        public IP(byte[] raw)
        {
            if (raw == null || raw.Length != 4) throw new ArgumentException("an IpAddress has four octets", nameof(raw));
            _raw = (byte[])raw.Clone();
        }
        public SnmpType TypeCode { get { return SnmpType.IPAddress; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, _raw); }
        public override string ToString() { return string.Join(".", _raw.Select(b => b.ToString(CultureInfo.InvariantCulture))); }
    }

    public sealed class Opaque : ISnmpData
    {
        private readonly byte[] _raw;
        public Opaque(byte[] raw) { _raw = (byte[])(raw ?? new byte[0]).Clone(); }
        public SnmpType TypeCode { get { return SnmpType.Opaque; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, _raw); }
        public override string ToString() { return BitConverter.ToString(_raw).Replace('-', ' '); }
    }

    /// <summary>SNMPv2 exception value: the agent has no such object.</summary>
    public sealed class NoSuchObject : ISnmpData
    {
        public SnmpType TypeCode { get { return SnmpType.NoSuchObject; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, new byte[0]); }
        public override string ToString() { return "NoSuchObject"; }
    }

    /// <summary>SNMPv2 exception value: the object exists but this instance does not.</summary>
    public sealed class NoSuchInstance : ISnmpData
    {
        public SnmpType TypeCode { get { return SnmpType.NoSuchInstance; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, new byte[0]); }
        public override string ToString() { return "NoSuchInstance"; }
    }

    /// <summary>SNMPv2 exception value: the end of the MIB view was reached.</summary>
    public sealed class EndOfMibView : ISnmpData
    {
        public SnmpType TypeCode { get { return SnmpType.EndOfMibView; } }
        public byte[] ToBytes() { return Ber.Tlv((byte)TypeCode, new byte[0]); }
        public override string ToString() { return "EndOfMibView"; }
    }

    /// <summary>Basic Encoding Rules helpers (definite lengths only).</summary>
    internal static class Ber
    {
        public static byte[] Tlv(byte tag, byte[] content)
        {
            var result = new List<byte>(content.Length + 6) { tag };
            int len = content.Length;
            if (len < 0x80) result.Add((byte)len);
            else
            {
                var lenBytes = new List<byte>();
                for (int l = len; l > 0; l >>= 8) lenBytes.Insert(0, (byte)(l & 0xFF));
                result.Add((byte)(0x80 | lenBytes.Count));
                result.AddRange(lenBytes);
            }
            result.AddRange(content);
            return result.ToArray();
        }

        public static byte[] Sequence(byte tag, params byte[][] parts)
        {
            return Tlv(tag, parts.SelectMany(p => p).ToArray());
        }

        /// <summary>Shortest two's complement big-endian form.</summary>
        public static byte[] EncodeSigned(long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                value >>= 8;
            } while (!((value == 0 && (bytes[0] & 0x80) == 0) || (value == -1 && (bytes[0] & 0x80) != 0)));
            return bytes.ToArray();
        }

        /// <summary>Unsigned value as a positive INTEGER (leading zero octet when the top bit is set).</summary>
        public static byte[] EncodeUnsigned(ulong value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                value >>= 8;
            } while (value != 0);
            if ((bytes[0] & 0x80) != 0) bytes.Insert(0, 0);
            return bytes.ToArray();
        }

        public static long DecodeSigned(byte[] content)
        {
            if (content.Length == 0 || content.Length > 8) throw new SnmpException("bad INTEGER length " + content.Length);
            long v = (content[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in content) v = (v << 8) | b;
            return v;
        }

        public static ulong DecodeUnsigned(byte[] content, int maxBytes)
        {
            int start = 0;
            while (start < content.Length - 1 && content[start] == 0) start++;
            if (content.Length == 0 || content.Length - start > maxBytes) throw new SnmpException("bad unsigned length " + content.Length);
            ulong v = 0;
            for (int i = start; i < content.Length; i++) v = (v << 8) | content[i];
            return v;
        }

        public static void AppendBase128(List<byte> output, ulong value)
        {
            var groups = new List<byte> { (byte)(value & 0x7F) };
            for (value >>= 7; value != 0; value >>= 7) groups.Insert(0, (byte)(0x80 | (value & 0x7F)));
            output.AddRange(groups);
        }

        /// <summary>Reads consecutive TLVs out of a buffer.</summary>
        public sealed class Reader
        {
            private readonly byte[] _buffer;
            private int _pos;
            private readonly int _end;

            public Reader(byte[] buffer) : this(buffer, buffer.Length) { }
            public Reader(byte[] buffer, int count) { _buffer = buffer; _pos = 0; _end = count; }

            public bool AtEnd { get { return _pos >= _end; } }

            public byte[] Read(out byte tag)
            {
                if (_pos + 2 > _end) throw new SnmpException("truncated BER data");
                tag = _buffer[_pos++];
                int len = _buffer[_pos++];
                if (len == 0x80) throw new SnmpException("indefinite BER length is not supported");
                if (len > 0x80)
                {
                    int n = len & 0x7F;
                    if (n > 4 || _pos + n > _end) throw new SnmpException("bad BER length");
                    len = 0;
                    for (int i = 0; i < n; i++) len = (len << 8) | _buffer[_pos++];
                    if (len < 0) throw new SnmpException("bad BER length");
                }
                if (len > _end - _pos) throw new SnmpException("truncated BER data");
                var content = new byte[len];
                Array.Copy(_buffer, _pos, content, 0, len);
                _pos += len;
                return content;
            }

            public byte[] Read(byte expectedTag)
            {
                byte tag;
                byte[] content = Read(out tag);
                if (tag != expectedTag) throw new SnmpException(string.Format("expected BER tag 0x{0:X2}, found 0x{1:X2}", expectedTag, tag));
                return content;
            }

            public ISnmpData ReadData()
            {
                byte tag;
                byte[] content = Read(out tag);
                return Decode(tag, content);
            }
        }

        public static ISnmpData Decode(byte tag, byte[] content)
        {
            switch ((SnmpType)tag)
            {
                case SnmpType.Integer32: return new Integer32(checked((int)DecodeSigned(content)));
                case SnmpType.OctetString: return new OctetString(content);
                case SnmpType.Null: return new Null();
                case SnmpType.ObjectIdentifier: return ObjectIdentifier.Decode(content);
                case SnmpType.IPAddress: return new IP(content);
                case SnmpType.Counter32: return new Counter32((uint)DecodeUnsigned(content, 4));
                case SnmpType.Gauge32: return new Gauge32((uint)DecodeUnsigned(content, 4));
                case SnmpType.TimeTicks: return new TimeTicks((uint)DecodeUnsigned(content, 4));
                case SnmpType.Opaque: return new Opaque(content);
                case SnmpType.Counter64: return new Counter64(DecodeUnsigned(content, 8));
                case SnmpType.NoSuchObject: return new NoSuchObject();
                case SnmpType.NoSuchInstance: return new NoSuchInstance();
                case SnmpType.EndOfMibView: return new EndOfMibView();
                // A Sequence or PDU tag throws here, while the library's
                // DataFactory.CreateSnmpData also builds those types from their BER encoding.
                default: throw new SnmpException(string.Format("unsupported BER tag 0x{0:X2}", tag));
            }
        }
    }
}
