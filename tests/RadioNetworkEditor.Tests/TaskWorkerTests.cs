/*
 * Runs each TaskWorker DoWork handler against a RadioStandIn process and checks the task's final
 * State and Progress, plus the values the process then holds. Builders make and save a serial
 * network (Gate, Hill, Pump) or a Pico network (Base, Well) on a loopback IP diagnostic port.
 * Start launches the process on the saved file, so values changed in memory afterwards differ from
 * what the process serves. The read tests rely on that gap. ReadSerial and WithV6 open their own
 * engine connections to read the process's values back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// The task queue's jobs (TaskWorker), each run as MainForm.timerTask_Tick runs it: a BackgroundWorker with the
    /// handler hooked on DoWork and the task as argument, against the stand-in radio on a loopback port.
    /// </summary>
    public class TaskWorkerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder for its network
        /// files and log; Dispose deletes it recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rne-tw-" + Guid.NewGuid().ToString("N"));

        public TaskWorkerTests()
        {
            Directory.CreateDirectory(dir);
            // Passes the engine assembly to RadioNetworkObjectCache before any network is built or
            // saved.
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // ----- helpers -----

        internal static int FreePort()
        {
            // Port 0 makes the OS pick an unused loopback port; the listener is stopped so the
            // port number can be reused.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A network on the IP diagnostic port 127.0.0.1:free port, not yet saved.</summary>
        internal static RadioNetwork Network(string folder, string template, string name = "Plant")
        {
            // Network is not saved here; SerialNetwork and PicoNetwork save after adding radios,
            // and Start needs a saved file.
            RadioNetwork rn = EngineFileTests.NewNetwork(folder, name, template);
            rn.SerialMethod = CommunicationMethod.IP_DIAGNOSTIC;
            rn.IpAddress = "127.0.0.1";
            // A fresh port per network keeps tests from reaching each other's radio process.
            rn.IpPort = FreePort();
            return rn;
        }

        /// <summary>Serial network: master Gate (1) - repeater Hill (5, RSSI -60) - remote Pump (7, TX power 25, RSSI -70), saved.</summary>
        internal static RadioNetwork SerialNetwork(string folder, string name = "Plant")
        {
            RadioNetwork rn = Network(folder, "SerialFH900.ott", name);
            MasterRadio gate = EngineFileTests.AddRadio<MasterRadio>(rn, "Gate", "1");
            RepeaterRadio hill = EngineFileTests.AddRadio<RepeaterRadio>(rn, "Hill", "5");
            RemoteRadio pump = EngineFileTests.AddRadio<RemoteRadio>(rn, "Pump", "7");
            // Roaming addresses chain Pump(7) to Hill(5) to Gate(1);
            // NetworkScanFindsTheRadiosMissingFromTheNetwork expects Pump at two hops with next
            // hop 5.
            hill.CustomizedAttribute["A03_RoamingAddress"] = "1";
            hill.CustomizedAttribute["A18_RSSI"] = "-60";
            pump.CustomizedAttribute["A03_RoamingAddress"] = "5";
            pump.CustomizedAttribute["A05_TxPower"] = "25";
            pump.CustomizedAttribute["A18_RSSI"] = "-70";
            rn.AddRadioLink(gate, hill);
            rn.AddRadioLink(hill, pump);
            // Saving last puts the radios, links and attributes into the file that Start hands to
            // the process.
            rn.Save();
            return rn;
        }

        internal static BasePicoRadio AddPico(RadioNetwork rn, string id, string ua, string mode, string mac)
        {
            // RadioNetwork is set before the Utils calls, and the key properties used below are
            // read only after them; keep this order.
            BasePicoRadio radio = new BasePicoRadio();
            radio.RadioNetwork = rn;
            Utils.GetPicoVitalKeys(radio);
            Utils.PopulateCustomizedAttribute(radio);
            radio.ID = id;
            radio.Latitude = 51.1;
            radio.Longitude = -114.1;
            radio.CustomizedAttribute[radio.ActualUnitAddressKey] = ua;
            radio.CustomizedAttribute[radio.MacAddressKey] = mac;
            radio.CustomizedAttribute[radio.OperatingModeKey] = mode;
            rn.AddElement(radio);
            return radio;
        }

        /// <summary>Pico network (PMP): master Base (1), remote Well (2, TX power 24, noise -90), three hopping frequencies, saved.</summary>
        internal static RadioNetwork PicoNetwork(string folder, string name = "Plant", string template = "Pico900.ott")
        {
            RadioNetwork rn = Network(folder, template, name);
            AddPico(rn, "Base", "1", "Master", "000F92000001");
            BasePicoRadio well = AddPico(rn, "Well", "2", "Slave(Remote)", "000F92000002");
            well.CustomizedAttribute["A19_Noise"] = "-90";
            well.CustomizedAttribute["A04_TxPower"] = "24";
            // Entries 0 to 2 become 902000000, 902400000 and 902800000, 400000 apart.
            for (int i = 0; i < 3; i++)
                rn.FrequencyHoppingTable[i] = 902000000u + 400000u * (uint)i;
            rn.Save();
            return rn;
        }

        internal static StandIn Start(RadioNetwork rn, params string[] options)
        {
            // rn.Url names the saved network file that becomes the process's first argument.
            return new StandIn(rn.Url, options);
        }

        /// <summary>Runs the task as timerTask_Tick does and waits for RunWorkerCompleted, pumping messages.</summary>
        private RadioTask Run(RadioTask task, Func<TaskWorker, DoWorkEventHandler> handler)
        {
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                // Timeout 2000 is passed to TaskWorker through Options.
                TaskWorker taskWorker = new TaskWorker(worker, new Options { Timeout = 2000 });
                // The log file lives in the test folder;
                // SerialLoggerWritesALineOfDiagnosticsPerReading reads it back.
                taskWorker.StatsLogFile = Path.Combine(dir, "SerialLogger.log");
                RadioTask result = null;
                // The handler must put the task in e.Result; result stays null until
                // RunWorkerCompleted fires, which is what the wait polls.
                worker.RunWorkerCompleted += (s, e) => result = (RadioTask)e.Result;
                worker.DoWork += handler(taskWorker);
                worker.RunWorkerAsync(task);
                // If the wait gives up, the assert fails the test.
                Assert.True(Ui.WaitFor(() => result != null, 120), "the task did not finish");
                return result;
            }
        }

        private static RadioTask Task(RadioNetwork rn, string id, RadioTask.TaskType type, object taskObject = null)
        {
            // The task targets the object with that ID in the in-memory network.
            RadioTask task = new RadioTask(rn.GetRadioNetworkObject(id), type);
            // TaskObject carries the handler's input (attribute, firmware path, mask); NetworkScan
            // and QueryLocalUA leave their result there.
            task.TaskObject = taskObject;
            return task;
        }

        /// <summary>A value as the stand-in radio holds it, read through the engine's serial interface.</summary>
        internal static string ReadSerial(RadioNetwork rn, ushort ua, string name)
        {
            // Opens a separate connection after the task's worker is done, so the read shows what
            // the process now holds.
            RadioInterface ri = new RadioInterface(rn);
            Assert.True(ri.OpenConnection(false));
            try
            {
                string value = string.Empty;
                // value starts empty and is filled by reference; a false return fails with the
                // attribute name.
                Assert.True(ri.ReadAttribute(ref value, ua, name), "no answer reading " + name);
                return value;
            }
            finally
            {
                // Closing in finally frees the connection even when an assert throws.
                ri.CloseConnection();
            }
        }

        internal static T WithV6<T>(RadioNetwork rn, Func<RadioInterfaceV6, T> f)
        {
            RadioInterfaceV6 v6 = new RadioInterfaceV6(rn);
            Assert.True(v6.OpenConnection(false));
            try
            {
                // The V6 interface stays open only while f runs and is closed even if f throws.
                return f(v6);
            }
            finally
            {
                v6.CloseConnection();
            }
        }

        private static void Processed(RadioTask task)
        {
            // The message names the task type, state and progress, so a failure shows why it did
            // not finish.
            Assert.True(task.State == RadioTask.TaskState.Processed, task.Task + ": " + task.State + " " + task.Progress);
        }

        // ----- serial network -----

        [Fact]
        public void ReadRadioSettingsBringsTheRadiosValues()
        {
            RadioNetwork rn = SerialNetwork(dir);
            string port = "/dev/ttyUSB" + FreePort();
            // --pty gives the process a serial device name and --local makes Pump the radio on
            // that port; the name is built from a free port number only to differ between runs.
            using (Start(rn, "--pty", port, "--local", "Pump"))
            {
                BaseRadio pump = (BaseRadio)rn.GetRadioNetworkObject("Pump");
                // 30 is set in memory only; the process still has the saved 25, so a 25 after the
                // read proves the value came from the radio.
                pump.CustomizedAttribute["A05_TxPower"] = "30";

                RadioTask task = Run(Task(rn, "Pump", RadioTask.TaskType.ReadRadioSettings), w => w.ReadRadioSettings_DoWork);

                Processed(task);
                Assert.Equal("25", pump.CustomizedAttribute["A05_TxPower"]);

                // in AT command mode, the radio on the serial port (the stand-in's pty)
                rn.SerialMethod = CommunicationMethod.AT_COMMAND;
                rn.SerialPort = port;
                pump.CustomizedAttribute["A05_TxPower"] = "30";
                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.ReadRadioSettings), w => w.ReadRadioSettings_DoWork));
                Assert.Equal("25", pump.CustomizedAttribute["A05_TxPower"]);
            }
        }

        [Fact]
        public void UploadRadioSettingsWritesTheRadio()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                BaseRadio pump = (BaseRadio)rn.GetRadioNetworkObject("Pump");
                pump.CustomizedAttribute["A05_TxPower"] = "22";

                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.UploadRadioSettings), w => w.UploadRadioSettings_DoWork));

                // 7 is Pump's unit address.
                Assert.Equal("22", ReadSerial(rn, 7, "A05_TxPower"));
            }
        }

        [Fact]
        public void GlobalSettingsAreReadFromTheMasterAndUploadedToARadio()
        {
            RadioNetwork rn = SerialNetwork(dir);
            // 230 Kbps is saved before Start so the process holds it; the 19.2 Kbps set afterwards
            // is only in memory.
            rn.CustomizedAttribute["N10_LinkRate"] = "230 Kbps";
            rn.Save();
            using (Start(rn))
            {
                rn.CustomizedAttribute["N10_LinkRate"] = "19.2 Kbps";
                Processed(Run(Task(rn, "Gate", RadioTask.TaskType.ReadGlobalSettings), w => w.ReadGlobalSettings_DoWork));
                Assert.Equal("230 Kbps", rn.CustomizedAttribute["N10_LinkRate"]);

                rn.CustomizedAttribute["N10_LinkRate"] = "115 Kbps";
                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.UploadGlobalRadioSettings), w => w.UploadGlobalRadioSettings_DoWork));
                // Upload goes to Pump only, so Gate at address 1 keeps the saved 230 Kbps.
                Assert.Equal("115 Kbps", ReadSerial(rn, 7, "N10_LinkRate"));
                Assert.Equal("230 Kbps", ReadSerial(rn, 1, "N10_LinkRate"));
            }
        }

        [Fact]
        public void UploadGlobalSettingsToAllWritesEveryRadio()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                rn.CustomizedAttribute["N11_HopInterval"] = "150ms";

                RadioTask task = Run(Task(rn, "Gate", RadioTask.TaskType.UploadGlobalSettingsToAll), w => w.UploadGlobalSettingsToAll_DoWork);

                Processed(task);
                // Three radios in the network give the count in the progress text.
                Assert.Equal("3 radio(s) done", task.Progress);
                foreach (ushort ua in new ushort[] { 1, 5, 7 })
                    Assert.Equal("150ms", ReadSerial(rn, ua, "N11_HopInterval"));
            }
        }

        [Fact]
        public void UpgradeFirmwareLoadsTheFileIntoTheRadio()
        {
            RadioNetwork rn = SerialNetwork(dir);
            string firmware = Path.Combine(dir, "fw.bin");
            // The 3000 bytes follow i*7 truncated to a byte, so values wrap; for example i=40
            // gives 280, stored as 24.
            File.WriteAllBytes(firmware, Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray());
            using (Start(rn))
            {
                RadioTask task = Run(Task(rn, "Pump", RadioTask.TaskType.UpgradeFirmware, firmware), w => w.UpgradeFirmware_DoWork);

                Processed(task);
            }
        }

        [Fact]
        public void UploadDataMaskToAllWritesEachRadiosMask()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                // Every radio gets the same mask in memory; the task takes the template attribute
                // as TaskObject.
                foreach (BaseRadio radio in rn.RadioNetworkObjects.OfType<BaseRadio>())
                    radio.CustomizedAttribute["A07_DataMask"] = "4660";
                RadioAttribute mask = rn._RadioTemplate.RadioAttributes.Cast<RadioAttribute>().First(a => a.AttributeName == "A07_DataMask");

                Processed(Run(Task(rn, "Gate", RadioTask.TaskType.UploadDataMaskToAll, mask), w => w.UploadDataMaskToAll_DoWork));

                // Addresses 1, 5 and 7 are Gate, Hill and Pump.
                foreach (ushort ua in new ushort[] { 1, 5, 7 })
                    Assert.Equal("4660", ReadSerial(rn, ua, "A07_DataMask"));
            }
        }

        [Fact]
        public void RepeaterRegistrationsAreSentToAllRadios()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                RadioTask task = Run(Task(rn, "Gate", RadioTask.TaskType.UploadRepeaterRegistratiosToAll), w => w.UploadRepeaterRegistrationsToAll_DoWork);

                Processed(task);
                // Same count as UploadGlobalSettingsToAll: one per radio.
                Assert.Equal("3 radio(s) done", task.Progress);
            }
        }

        [Fact]
        public void AttributeIsReadAndWrittenOnItsOwn()
        {
            RadioNetwork rn = SerialNetwork(dir);
            // The template's A05_TxPower attribute is the TaskObject for both the read and upload
            // tasks below.
            RadioAttribute power = rn._RadioTemplate.RadioAttributes.Cast<RadioAttribute>().First(a => a.AttributeName == "A05_TxPower");
            using (Start(rn))
            {
                BaseRadio pump = (BaseRadio)rn.GetRadioNetworkObject("Pump");
                pump.CustomizedAttribute["A05_TxPower"] = "30";
                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.ReadAttribute, power), w => w.ReadAttribute_DoWork));
                Assert.Equal("25", pump.CustomizedAttribute["A05_TxPower"]);

                pump.CustomizedAttribute["A05_TxPower"] = "21";
                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.UploadAttribute, power), w => w.UploadAttribute_DoWork));
                Assert.Equal("21", ReadSerial(rn, 7, "A05_TxPower"));
            }
        }

        [Fact]
        public void ReadDiagnosticsPollsTheRadiosDiagnosticValues()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                BaseRadio pump = (BaseRadio)rn.GetRadioNetworkObject("Pump");
                pump.CustomizedAttribute["A18_RSSI"] = "0";

                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.ReadDiagnostics), w => w.ReadDiagnostics_DoWork));

                Assert.Equal("-70", pump.CustomizedAttribute["A18_RSSI"]);
            }
        }

        [Fact]
        public void NetworkScanFindsTheRadiosMissingFromTheNetwork()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                // Pump leaves only the in-memory network; the process loaded it from the file
                // before this, so the scan still finds address 7.
                rn.DeleteElement(rn.GetRadioNetworkObject("Pump"));

                RadioTask task = Run(Task(rn, "Gate", RadioTask.TaskType.NetworkScan), w => w.NetworkScan_DoWork);

                Processed(task);
                // Exactly one route comes back: the radio absent from the network.
                RadioRoute pump = Assert.Single((List<RadioRoute>)task.TaskObject);
                Assert.Equal(7, pump.UA);
                Assert.Equal(5, pump.Next);
                Assert.Equal(2, pump.Distance);
                Assert.Equal(2, pump.Mode);
            }
        }

        [Fact]
        public void SerialLoggerWritesALineOfDiagnosticsPerReading()
        {
            RadioNetwork rn = SerialNetwork(dir);
            using (Start(rn))
            {
                Processed(Run(Task(rn, "Pump", RadioTask.TaskType.ReadStats), w => w.ReadStats_DoWork));

                // One ReadStats run must add exactly one line to the log file.
                string line = Assert.Single(File.ReadAllLines(Path.Combine(dir, "SerialLogger.log")));
                Assert.Contains(", Plant, Pump, A18_RSSI=-70, A19_ChildRSSI=", line);
            }
        }

        [Fact]
        public void TaskFailsWithAReasonWhenTheRadioDoesNotAnswer()
        {
            RadioNetwork rn = SerialNetwork(dir);
            // Ghost (address 9) is added after SerialNetwork saved, so the process never loaded it
            // and nothing answers for it.
            EngineFileTests.AddRadio<RemoteRadio>(rn, "Ghost", "9");
            // Runs before Start, with nothing listening on the port, to get the connection failure
            // text.
            RadioTask closed = Run(Task(rn, "Pump", RadioTask.TaskType.ReadDiagnostics), w => w.ReadDiagnostics_DoWork);
            using (Start(rn))
            {
                RadioTask silent = Run(Task(rn, "Ghost", RadioTask.TaskType.ReadDiagnostics), w => w.ReadDiagnostics_DoWork);
                RadioTask settings = Run(Task(rn, "Ghost", RadioTask.TaskType.ReadRadioSettings), w => w.ReadRadioSettings_DoWork);

                Assert.Equal(RadioTask.TaskState.Failed, silent.State);
                Assert.StartsWith("No answer from the radio", silent.Progress);
                Assert.Equal(RadioTask.TaskState.Failed, settings.State);
                Assert.StartsWith("No answer from the radio", settings.Progress);
            }
            Assert.Equal(RadioTask.TaskState.Failed, closed.State);
            // The progress names the exact address and port that could not be opened.
            Assert.Equal("Cannot open 127.0.0.1:" + rn.IpPort, closed.Progress);
        }

        // ----- Pico network -----

        [Fact]
        public void ResetRadioRestartsThePicoRadio()
        {
            RadioNetwork rn = PicoNetwork(dir);
            ((BasePicoRadio)rn.GetRadioNetworkObject("Base")).CustomizedAttribute["A20_MasterSysTime"] = "500000";
            rn.Save();
            using (Start(rn))
            {
                byte[] ua = ((BasePicoRadio)rn.GetRadioNetworkObject("Base")).UnitAddress;
                // Each call opens a V6 connection, reads A20_MasterSysTime from Base and parses it
                // as a number.
                Func<long> uptime = () => WithV6(rn, v6 =>
                {
                    Assert.True(v6.ReadAttribute(ua, "A20_MasterSysTime", s => { }));
                    return long.Parse((string)v6.Attributes["A20_MasterSysTime"]);
                });
                long before = uptime();
                Assert.True(before >= 500000, "before " + before);

                Processed(Run(Task(rn, "Base", RadioTask.TaskType.ResetRadio), w => w.ResetRadio_DoWork));

                long after = uptime();
                // A value below the saved 500000 after the task shows the radio restarted.
                Assert.True(after < 500000, "after " + after);
            }
        }

        [Fact]
        public void FindLocalUnitNamesTheRadioOnThePort()
        {
            RadioNetwork rn = PicoNetwork(dir);
            // --local Well makes Well the local unit, even though the task is addressed to Base.
            using (Start(rn, "--local", "Well"))
            {
                RadioTask task = Run(Task(rn, "Base", RadioTask.TaskType.QueryLocalUA), w => w.QueryLocalUA_DoWork);

                Processed(task);
                // The handler returns the matching network object itself in TaskObject, not a copy
                // or an ID.
                Assert.Same(rn.GetRadioNetworkObject("Well"), task.TaskObject);
                Assert.Equal("Local unit is Well", task.Progress);
            }
        }

        [Fact]
        public void ClearStatisticsEmptiesThePicoNoiseTables()
        {
            RadioNetwork rn = PicoNetwork(dir);
            using (Start(rn))
            {
                byte[] ua = ((BasePicoRadio)rn.GetRadioNetworkObject("Well")).UnitAddress;
                // Each call opens a V6 connection and returns the noise bytes for Well from
                // ProcessNoiseRssi.
                Func<byte[]> noise = () => WithV6(rn, v6 => v6.ProcessNoiseRssi(ua, 0, 0));
                // Well's A19_Noise was saved as -90 in PicoNetwork; the table must hold 90 before
                // the clear and lose it after.
                Assert.Contains((byte)90, noise());

                Processed(Run(Task(rn, "Well", RadioTask.TaskType.ClearStatistics), w => w.ClearStatistics_DoWork));

                Assert.DoesNotContain((byte)90, noise());
            }
        }
    }
}
