// Stand-in for the radios (devices) of a network file, written for this project: one connection to the
// program (a TCP connection of the IP diagnostic port, or the pseudo serial port through socat), and the
// listener that accepts them. Bytes are read on a thread of their own so a session can wait with a timeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RadioStandIn
{
    class Link
    {
        readonly Stream output;
        readonly List<byte> buffer = new List<byte>();
        public volatile bool Closed;

        public Link(Stream input, Stream output)
        {
            this.output = output;
            new Thread(() =>
            {
                byte[] chunk = new byte[4096];
                try
                {
                    int n;
                    while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
                        lock (buffer) { for (int i = 0; i < n; i++) buffer.Add(chunk[i]); Monitor.PulseAll(buffer); }
                }
                catch (Exception) { }
                lock (buffer) { Closed = true; Monitor.PulseAll(buffer); }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Waits until n bytes are there; false on timeout (ms, -1 for none) or when the link closed.</summary>
        public bool WaitFor(int n, int timeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout < 0 ? 1e9 : timeout);
            lock (buffer)
                while (buffer.Count < n)
                {
                    if (Closed) return false;
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) return false;
                    Monitor.Wait(buffer, Math.Min(left, 1000));
                }
            return true;
        }

        public int Count { get { lock (buffer) return buffer.Count; } }
        public byte Peek(int i) { lock (buffer) return buffer[i]; }

        public byte[] Take(int n)
        {
            lock (buffer)
            {
                byte[] b = buffer.GetRange(0, Math.Min(n, buffer.Count)).ToArray();
                buffer.RemoveRange(0, b.Length);
                return b;
            }
        }

        public void Send(byte[] b)
        {
            try { lock (output) { output.Write(b, 0, b.Length); output.Flush(); } }
            catch (Exception) { Closed = true; }
        }
    }

    /// <summary>Accepts TCP connections on a loopback address and runs a session for each.</summary>
    static class TcpPort
    {
        public static void Listen(string ip, int port, Action<Link> session)
        {
            TcpListener l = new TcpListener(IPAddress.Parse(ip), port);
            l.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c = l.AcceptTcpClient();
                    c.NoDelay = true;
                    NetworkStream s = c.GetStream();
                    new Thread(() => { session(new Link(s, s)); c.Close(); }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
