// Stand-in for Lextm.SharpSnmpLib, written for this project (the real library is not
// available from any registry here). Only the members the engine uses are offered.
// This file: a synchronous SNMP v1/v2c manager doing single GET and SET requests over UDP.
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lextm.SharpSnmpLib.Messaging
{
    /// <summary>The agent did not answer within <see cref="Manager.Timeout"/>.</summary>
    public class TimeoutException : SnmpException
    {
        /// <summary>
        /// The agent and timeout arguments are dropped and only the message is kept, whereas the
        /// library's exception keeps the timeout it was given in its Timeout property.
        /// </summary>
        public TimeoutException(string message, IPEndPoint agent, int timeout) : base(message)
        {
        }
    }

    /// <summary>error-status values of a response PDU.</summary>
    public enum ErrorCode
    {
        NoError = 0, TooBig = 1, NoSuchName = 2, BadValue = 3, ReadOnly = 4, GenError = 5,
        NoAccess = 6, WrongType = 7, WrongLength = 8, WrongEncoding = 9, WrongValue = 10, NoCreation = 11,
        InconsistentValue = 12, ResourceUnavailable = 13, CommitFailed = 14, UndoFailed = 15,
        AuthorizationError = 16, NotWritable = 17, InconsistentName = 18
    }

    /// <summary>The agent answered with a non-zero error-status.</summary>
    public class ErrorException : SnmpException
    {
        public ErrorException(ErrorCode status, int index, IPEndPoint agent)
            : base(string.Format("agent {0} answered with error {1} (index {2})", agent, status, index))
        {
        }
    }

    public class Manager
    {
        private const int SnmpPort = 161;
        private static int _lastRequestId = new Random().Next(1, int.MaxValue / 2);

        public VersionCode DefaultVersion { get; set; } = VersionCode.V1;

        /// <summary>Time to wait for the reply, in milliseconds (0 or less waits for ever).</summary>
        public int Timeout { get; set; } = 5000;

        /// <param name="address">IP address or host name of the agent, optionally with ":port".</param>
        public Variable GetSingle(string address, string community, Variable variable)
        {
            if (variable == null) throw new ArgumentNullException(nameof(variable));
            return Request(SnmpType.GetRequestPdu, address, community, new Variable(variable.Id));
        }

        /// <param name="address">IP address or host name of the agent, optionally with ":port".</param>
        public Variable SetSingle(string address, string community, Variable variable)
        {
            if (variable == null) throw new ArgumentNullException(nameof(variable));
            return Request(SnmpType.SetRequestPdu, address, community, variable);
        }

        private Variable Request(SnmpType pduType, string address, string community, Variable variable)
        {
            if (DefaultVersion != VersionCode.V1 && DefaultVersion != VersionCode.V2)
                throw new NotSupportedException("only SNMP v1 and v2c are supported");
            IPEndPoint agent = ParseAgent(address);
            int requestId = Interlocked.Increment(ref _lastRequestId) & int.MaxValue;
            byte[] communityBytes = Encoding.UTF8.GetBytes(community ?? string.Empty);
            byte[] message = EncodeMessage(DefaultVersion, communityBytes, pduType, requestId, variable);

            using (var socket = new Socket(agent.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SendTo(message, agent);
                var clock = Stopwatch.StartNew();
                var buffer = new byte[65536];
                while (true)
                {
                    int waitMs = -1;
                    if (Timeout > 0)
                    {
                        waitMs = Timeout - (int)clock.ElapsedMilliseconds;
                        if (waitMs <= 0 || !socket.Poll(Math.Min(waitMs, int.MaxValue / 1000) * 1000, SelectMode.SelectRead))
                            throw new TimeoutException(string.Format("no answer from {0} within {1} ms", agent, Timeout), agent, Timeout);
                    }
                    EndPoint from = new IPEndPoint(agent.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int count;
                    try
                    {
                        count = socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        continue; // ICMP port unreachable reported by Windows: no answer, keep waiting
                    }

                    int errorStatus, errorIndex;
                    Variable[] bindings;
                    if (!TryDecodeResponse(buffer, count, requestId, out errorStatus, out errorIndex, out bindings))
                        continue; // not the reply to this request: keep waiting
                    if (errorStatus != 0)
                        throw new ErrorException((ErrorCode)errorStatus, errorIndex, agent);
                    if (bindings.Length == 0)
                        throw new SnmpException("the reply from " + agent + " carries no variable");
                    return bindings[0];
                }
            }
        }

        private static IPEndPoint ParseAgent(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) throw new ArgumentException("no agent address", nameof(address));
            string host = address.Trim();
            int port = SnmpPort;
            IPAddress ip;
            if (!IPAddress.TryParse(host, out ip))
            {
                int colon = host.LastIndexOf(':');
                if (colon > 0 && host.IndexOf(':') == colon)
                {
                    port = int.Parse(host.Substring(colon + 1), System.Globalization.CultureInfo.InvariantCulture);
                    host = host.Substring(0, colon);
                }
                if (!IPAddress.TryParse(host, out ip))
                {
                    IPAddress[] found = Dns.GetHostAddresses(host);
                    ip = found.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? found.FirstOrDefault();
                    if (ip == null) throw new SnmpException("cannot resolve " + host);
                }
            }
            return new IPEndPoint(ip, port);
        }

        internal static byte[] EncodeMessage(VersionCode version, byte[] community, SnmpType pduType, int requestId, Variable variable)
        {
            byte[] binding = Ber.Sequence((byte)SnmpType.Sequence, variable.Id.ToBytes(), variable.Data.ToBytes());
            byte[] pdu = Ber.Sequence((byte)pduType,
                new Integer32(requestId).ToBytes(),
                new Integer32(0).ToBytes(),   // error-status
                new Integer32(0).ToBytes(),   // error-index
                Ber.Sequence((byte)SnmpType.Sequence, binding));
            return Ber.Sequence((byte)SnmpType.Sequence,
                new Integer32((int)version).ToBytes(),
                new OctetString(community).ToBytes(),
                pdu);
        }

        /// <summary>Decodes a GetResponse message; false when it is malformed or answers another request.</summary>
        internal static bool TryDecodeResponse(byte[] buffer, int count, int requestId,
            out int errorStatus, out int errorIndex, out Variable[] bindings)
        {
            errorStatus = errorIndex = 0;
            bindings = null;
            try
            {
                var message = new Ber.Reader(new Ber.Reader(buffer, count).Read((byte)SnmpType.Sequence));
                message.Read((byte)SnmpType.Integer32);   // version
                message.Read((byte)SnmpType.OctetString); // community
                var pdu = new Ber.Reader(message.Read((byte)SnmpType.ResponsePdu));
                if (Ber.DecodeSigned(pdu.Read((byte)SnmpType.Integer32)) != requestId) return false;
                errorStatus = (int)Ber.DecodeSigned(pdu.Read((byte)SnmpType.Integer32));
                errorIndex = (int)Ber.DecodeSigned(pdu.Read((byte)SnmpType.Integer32));
                var list = new Ber.Reader(pdu.Read((byte)SnmpType.Sequence));
                var result = new System.Collections.Generic.List<Variable>();
                while (!list.AtEnd)
                {
                    var binding = new Ber.Reader(list.Read((byte)SnmpType.Sequence));
                    var id = (ObjectIdentifier)Ber.Decode((byte)SnmpType.ObjectIdentifier, binding.Read((byte)SnmpType.ObjectIdentifier));
                    result.Add(new Variable(id, binding.ReadData()));
                }
                bindings = result.ToArray();
                return true;
            }
            catch (SnmpException) { return false; }
            catch (ArgumentException) { return false; }
            catch (OverflowException) { return false; }
        }
    }
}
