/*
 * Checks the low-level rules the engine's radio jobs rest on: the CRC-16 on frames, the V6 frame
 * layout and reply checks, unit conversions of diagnostic readings, and decimal/DMS coordinate
 * conversion. The V6 tests run RadioInterfaceV6.ClearStatistics against a one-shot TCP peer on
 * loopback. That peer captures the request and sends back a reply built from it by Answer,
 * sometimes tampered with first. WithCrc applies the same CRC as the frames, so the tests can both
 * build valid replies and verify the frame that was sent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Linq;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>The rules the engine's jobs rest on: frame check, value conversions, coordinates, discovery records.</summary>
    public class EngineRuleTests
    {
        [Fact]
        public void Crc16IsCcittWithTheCallersInitialValue()
        {
            crc_16 crc = new crc_16();
            crc.crcInit(0xFFFF);
            foreach (byte b in Encoding.ASCII.GetBytes("123456789"))
                crc.crc_addvalue(b);
            // 0x29B1 is the standard CRC-16/CCITT check value for the ASCII digits 1 to 9 with
            // initial value 0xFFFF.
            Assert.Equal(0x29B1, crc.crcGet());
        }

        private static byte[] WithCrc(byte[] frame)
        {
            crc_16 crc = new crc_16();
            crc.crcInit(0xFFFF);
            foreach (byte b in frame)
                crc.crc_addvalue(b);
            byte[] withCrc = new byte[frame.Length + 2];
            frame.CopyTo(withCrc, 0);
            // The CRC is appended high byte first.
            withCrc[frame.Length] = (byte)(crc.crcGet() >> 8);
            withCrc[frame.Length + 1] = (byte)crc.crcGet();
            return withCrc;
        }

        /// <summary>Runs ClearStatistics against a loopback peer that answers with the given reply; returns what was sent.</summary>
        private static bool ClearStatisticsAgainst(Func<byte[], byte[]> reply, out byte[] sent)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // further down.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            byte[] request = null;
            Thread peer = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    byte[] buf = new byte[256];
                    // A single Read is taken as the whole request, up to 256 bytes.
                    int n = s.Read(buf, 0, buf.Length);
                    request = new byte[n];
                    Array.Copy(buf, request, n);
                    byte[] answer = reply(request);
                    s.Write(answer, 0, answer.Length);
                    // Keeps the connection open for 500 ms after answering, before the using block
                    // closes it.
                    Thread.Sleep(500);
                }
            });
            peer.Start();
            RadioNetwork rn = new RadioNetwork("/tmp/V6.otd");
            rn._RadioTemplate = RadioTemplate.LoadRadioTemplate("Pico900.ott");
            rn.SerialMethod = CommunicationMethod.IP_DIAGNOSTIC;
            rn.IpAddress = "127.0.0.1";
            rn.IpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            RadioInterfaceV6 ri = new RadioInterfaceV6(rn);
            // IP_DIAGNOSTIC with the listener's address and port points the interface at this
            // peer; the connection must open for the test to go on.
            Assert.True(ri.OpenConnection(false));
            bool ok = ri.ClearStatistics(new byte[] { 0, 0, 0, 0, 0, 7 });
            ri.CloseConnection();
            // Join waits for the peer thread to finish, after which request holds what that thread
            // stored.
            peer.Join();
            listener.Stop();
            sent = request;
            return ok;
        }

        private static byte[] Answer(byte[] request)
        {
            // [len][ua 6][magic 2][control][cmd][sub] answered with control 0 (valid response)
            byte[] frame = new byte[request.Length - 2];
            Array.Copy(request, frame, frame.Length);
            // Index 9 is the control byte in the layout above; 0 marks a valid response, and
            // WithCrc then recomputes the CRC over the changed body.
            frame[9] = 0;
            return WithCrc(frame);
        }

        [Fact]
        public void V6FramesCarryLengthUnitAddressControlAndCrc()
        {
            byte[] sent;
            Assert.True(ClearStatisticsAgainst(Answer, out sent));

            // The length byte counts everything but itself and the two CRC bytes; for example, a
            // 14-byte frame would carry 11.
            Assert.Equal(sent.Length - 3, sent[0]);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 7 }, new ArraySegment<byte>(sent, 1, 6));
            // The request goes out with control byte 2.
            Assert.Equal(2, sent[9]);
            byte[] body = new byte[sent.Length - 2];
            Array.Copy(sent, body, body.Length);
            // Recomputing the CRC over the body must reproduce the whole sent frame, which checks
            // both the CRC value and its byte order.
            Assert.Equal(WithCrc(body), sent);
        }

        [Fact]
        public void V6RepliesWithABadCrcOrAccessDeniedAreRejected()
        {
            byte[] sent;
            // The first reply has its last CRC byte inverted, so only the CRC check can reject it.
            Assert.False(ClearStatisticsAgainst(r => { byte[] a = Answer(r); a[a.Length - 1] ^= 0xFF; return a; }, out sent));
            // The second reply keeps a correct CRC but has control byte 0x18, so rejection there
            // rests on the control byte alone.
            Assert.False(ClearStatisticsAgainst(r => { byte[] a = Answer(r); a[9] = 0x18; return WithCrc(a.Take(a.Length - 2).ToArray()); }, out sent));
        }

        [Fact]
        public void DiagnosticValuesAreConvertedFromRadioUnits()
        {
            Assert.Equal(-97, Utils.GetRSSI("97"));
            Assert.Equal(25, Utils.GetTemperature("80"));
            Assert.Equal(14.18f, Utils.GetVoltage("100"), 2);
            Assert.Equal(1.5f, Utils.GetVSWR("1500"), 3);
            // A reading that is not a number yields 0 rather than an exception.
            Assert.Equal(0, Utils.GetRSSI("n/a"));
            // 9378400 hundredths of a second is 93784 s, which is 1 day, 2 h, 3 min and 4 s,
            // written as dd.hh:mm:ss.
            Assert.Equal("01.02:03:04", Utils.DecodeUptime("9378400"));
            Assert.Equal(50, Utils.GetSignalStrengthPercetage(-93, "19.2 Kbps"));
            Assert.Equal(0, Utils.GetSignalStrengthPercetage(-120, "172 Kbps"));
        }

        [Fact]
        public void CoordinatesConvertBetweenDecimalAndDms()
        {
            PointEx p = new PointEx(51, 8, 34.2, true, 114, 4, 30.9, false);
            // 51 + 8/60 + 34.2/3600 = 51.142833; the longitude is 114 + 4/60 + 30.9/3600 =
            // 114.075250, made negative because east is false.
            Assert.Equal(51.142833, p.Lat, 5);
            Assert.Equal(-114.075250, p.Lng, 5);

            int latDeg, latMin, lngDeg, lngMin;
            double latSec, lngSec;
            bool north, east;
            p.GetDMS(out latDeg, out latMin, out latSec, out north, out lngDeg, out lngMin, out lngSec, out east);
            // Seconds are rounded to one place because the conversion back through decimal degrees
            // brings floating-point error.
            Assert.Equal(new object[] { 51, 8, 34.2, true, 114, 4, 30.9, false },
                new object[] { latDeg, latMin, Math.Round(latSec, 1), north, lngDeg, lngMin, Math.Round(lngSec, 1), east });
            Assert.Equal("51° 8' 34.20\" N", p.ToLatString(COORDINATE_FORMAT.DMS));
            Assert.Equal("-114.075250", p.ToLngString(COORDINATE_FORMAT.D));
            // 0.05 of a degree is exactly 3 minutes.
            Assert.Equal("51° 3' 0.00\" N", new PointEx(51.05, 0).ToLatString(COORDINATE_FORMAT.DMS));
            // The seconds round to 60.00, which is carried into the next degree instead of
            // printing 51° 59' 60.00".
            Assert.Equal("52° 0' 0.00\" N", new PointEx(51.999999999, 0).ToLatString(COORDINATE_FORMAT.DMS));
        }
    }
}
