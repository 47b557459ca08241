/*
 * Launches RadioStandIn.exe under mono with a network file and extra options, then blocks until
 * the process prints "ready", keeping every earlier stdout line in Lines. Tests hold a StandIn in
 * a using block: Poke writes to its stdin while it runs, and Dispose kills it if still alive and
 * waits for exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RadioNetworkEditor.Tests
{
    /// <summary>Starts the stand-in radio (stubs/RadioStandIn) on a network file for one test and stops it.</summary>
    internal sealed class StandIn : IDisposable
    {
        private readonly Process process;
        public readonly List<string> Lines = new List<string>();

        public StandIn(string otd, params string[] options)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), "RadioStandIn.exe");
            // Only the exe path and network file are quoted; options are joined with single
            // spaces, so an option containing a space would split into two arguments.
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", exe, otd, string.Join(" ", options)));
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            process = Process.Start(psi);
            string line;
            // Reading stops at the "ready" line or at end of stream; lines before "ready" are
            // kept, "ready" itself is not.
            while ((line = process.StandardOutput.ReadLine()) != null && line != "ready")
                Lines.Add(line);
            // A null line means stdout closed before "ready", so the collected output goes into
            // the exception text.
            if (line == null)
                throw new InvalidOperationException("stand-in radio did not start: " + string.Join("\n", Lines));
        }

        /// <summary>Asks the stand-in to send its --configme datagrams again.</summary>
        public void Poke()
        {
            // An empty line is enough; only the newline reaches the process.
            process.StandardInput.WriteLine();
            process.StandardInput.Flush();
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}
