// Stand-in for the radios (devices) of a network file, written for this project: the pseudo serial port.
// socat (Debian's package) makes a pty whose other end is a symlink named like a serial port (e.g. /dev/ttyUSB9,
// which mono's SerialPort.GetPortNames lists) and copies it to and from this process's pipes, where a session
// answers as the radio on the serial cable does. socat ends with this process (its input closes).
// mono 6.8 cannot open a pty on Linux >= 5.13 by itself: run the program with LD_PRELOAD=ptyshim.so (ptyshim.c).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace RadioStandIn
{
    static class Pty
    {
        public static string Start(string path, Action<Link> session)
        {
            ProcessStartInfo psi = new ProcessStartInfo("socat", string.Format("PTY,link={0},rawer,mode=666 STDIO", path))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = false
            };
            Process p = Process.Start(psi);
            for (int i = 0; i < 50 && !File.Exists(path) && !p.HasExited; i++) Thread.Sleep(100);
            if (p.HasExited || !File.Exists(path)) throw new IOException("socat did not make " + path);
            Link link = new Link(p.StandardOutput.BaseStream, p.StandardInput.BaseStream);
            new Thread(() => session(link)) { IsBackground = true }.Start();
            string shim = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ptyshim.so");
            return string.Format("serial {0} (socat pid {1}; for mono's SerialPort run the program with LD_PRELOAD={2})", path, p.Id, shim);
        }
    }
}
