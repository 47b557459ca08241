/*
 * Each public handler forwards to Run, passing itself so that Run can remove exactly that delegate
 * from DoWork before the job starts. Jobs return bool. A false result or an exception ends the
 * task as Failed, with the text "Failed" if no reason was set. Jobs choose the link through KindOf
 * and reach the radio through WithSerial, WithPico, WithSnmp or Access, which turn a false result
 * into a "No answer" message. WithSerial and WithPico close their port in a finally block. The
 * m_percent field is shared by Run, ForAll, Report and the Status callbacks: Run sets it to 0 at
 * the start and 100 at the end, ForAll steps it per radio, and Status reports with whatever value
 * it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// Runs the radio tasks of the editor's task queue on its BackgroundWorker. The editor hooks one
    /// of the *_DoWork handlers onto the worker per task and runs it with the RadioTask as argument;
    /// each handler unhooks itself, does the task through the engine's interface for the network's
    /// kind of radio (RadioAccessThread and RadioInterface for serial networks, RadioInterfaceV6 for
    /// Pico networks, SnmpInterface and IpScan for IP networks), reports its progress with
    /// ReportProgress(percent, task) and task.Progress, and leaves the task as e.Result with the state
    /// Processed, or Failed with the reason in task.Progress.
    /// </summary>
    public class TaskWorker
    {
        private enum Kind
        {
            Serial,
            Pico,
            Ip
        }

        private BackgroundWorker m_worker;
        private Options m_options;
        /// <summary>
        /// Percent sent with every ReportProgress. Status callbacks reuse the last value, so
        /// messages inside a ForAll step report that step's percent.
        /// </summary>
        private int m_percent;

        public TaskWorker(BackgroundWorker worker, Options options)
        {
            m_worker = worker;
            m_options = options;
            // BackgroundWorker.ReportProgress throws when WorkerReportsProgress is false, so it is
            // turned on here.
            m_worker.WorkerReportsProgress = true;
            // Only a default path. Its directory is created by ReadStats when it writes, not here.
            StatsLogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "RadioNetworkEditor", "SerialLogger.log");
        }

        /// <summary>The Serial Logger's log, to which ReadStats appends one time-stamped line per reading.</summary>
        public string StatsLogFile { get; set; }

        #region Handlers

        /// <summary>
        /// Passing the handler's own method group lets Run unhook it: delegates with the same
        /// target and method compare equal, so the one hooked by the editor is the one removed.
        /// </summary>
        public void ReadStats_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ReadStats_DoWork, ReadStats);
        }

        public void NetworkScan_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, NetworkScan_DoWork, NetworkScan);
        }

        public void ReadDiagnostics_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ReadDiagnostics_DoWork, ReadDiagnostics);
        }

        public void ReadRadioSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ReadRadioSettings_DoWork, ReadRadioSettings);
        }

        public void UploadRadioSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadRadioSettings_DoWork, UploadRadioSettings);
        }

        public void UploadGlobalRadioSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadGlobalRadioSettings_DoWork, UploadGlobalRadioSettings);
        }

        public void UpgradeFirmware_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UpgradeFirmware_DoWork, UpgradeFirmware);
        }

        public void GlobalUpgradeFirmware_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, GlobalUpgradeFirmware_DoWork, GlobalUpgradeFirmware);
        }

        public void ResetRadio_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ResetRadio_DoWork, ResetRadio);
        }

        public void ReadGlobalSettings_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ReadGlobalSettings_DoWork, ReadGlobalSettings);
        }

        public void QueryLocalUA_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, QueryLocalUA_DoWork, QueryLocalUA);
        }

        public void UploadGlobalSettingsToAll_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadGlobalSettingsToAll_DoWork, UploadGlobalSettingsToAll);
        }

        public void ReadAttribute_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ReadAttribute_DoWork, ReadAttribute);
        }

        public void UploadAttribute_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadAttribute_DoWork, UploadAttribute);
        }

        public void UploadDataMaskToAll_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadDataMaskToAll_DoWork, UploadDataMaskToAll);
        }

        public void UploadRepeaterRegistrationsToAll_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, UploadRepeaterRegistrationsToAll_DoWork, UploadRepeaterRegistrationsToAll);
        }

        public void ClearStatistics_DoWork(object sender, DoWorkEventArgs e)
        {
            Run(e, ClearStatistics_DoWork, ClearStatistics);
        }

        #endregion

        #region Jobs

        private bool ReadStats(RadioTask task)
        {
            bool ok;
            try
            {
                // Exceptions are caught here rather than left to Run so that a failed reading is
                // still written to the log with its reason. The false result still makes Run mark
                // the task Failed.
                ok = ReadDiagnostics(task);
            }
            catch (Exception ex)
            {
                task.Progress = ex.Message;
                ok = false;
            }
            // Each line holds the time stamp, network name and radio ID, followed by either
            // name=value pairs or the failure reason.
            StringBuilder line = new StringBuilder(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            line.AppendFormat(", {0}, {1}", task.RadioNetwork.Name, task.Radio.ID);
            if (ok)
            {
                // A value missing from the radio's store prints as empty after the '=', since
                // AppendFormat writes null as empty.
                foreach (string name in DiagnosticNames(task.Radio))
                    line.AppendFormat(", {0}={1}", name, GetValue(task.Radio, name));
            }
            else
                line.Append(", ").Append(task.Progress);
            // GetFullPath makes a bare file name resolve against the current directory, so
            // GetDirectoryName has a directory to return. CreateDirectory does nothing if the
            // directory already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(StatsLogFile)));
            File.AppendAllText(StatsLogFile, line.ToString() + Environment.NewLine);
            return ok;
        }

        private bool NetworkScan(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Ip:
                    // A sub-template list placed in TaskObject limits the scan. Otherwise
                    // SnmpInterface.GetSubTemplates supplies the list. The scan result replaces
                    // TaskObject.
                    IList<SubTemplateInfo> subTemplates = task.TaskObject as IList<SubTemplateInfo> ?? SnmpInterface.GetSubTemplates();
                    task.TaskObject = new IpScan().NetworkScan(subTemplates, m_options.ReadCommunity, m_options.Timeout);
                    break;
                case Kind.Pico:
                    List<DiscoveryInfo> found = null;
                    // The lambda stores the result in found as a side effect. A null result counts
                    // as failure and goes through WithPico's access-denied and no-answer handling.
                    if (!WithPico(task, v6 => (found = v6.RequestDiscovery(Status(task))) != null))
                        return false;
                    task.TaskObject = found;
                    break;
                default:
                    List<RadioRoute> routes = new List<RadioRoute>();
                    // ReadRoutes fills routes in place. It fails only when the very first segment
                    // cannot be read.
                    if (!WithSerial(task, ri => ReadRoutes(ri, routes)))
                        return false;
                    foreach (RadioRoute route in routes)
                    {
                        // A route that is not the master's becomes a repeater (Mode 1) when
                        // another route's Next is its UA. Example: unit 5 at distance 1 with next
                        // 1, and unit 7 at distance 2 with next 5, make unit 5 a repeater. Other
                        // routes keep the mode UpdateRoute2 gave them: 0 for the master and 2 for
                        // a remote.
                        if (route.Distance != 0 && routes.Exists(r => r != route && r.Next == route.UA))
                            route.Mode = 1;
                    }
                    List<ushort> known = task.RadioNetwork.GetRadios();
                    // Units already in the network are dropped after the modes are set, so
                    // TaskObject and the count below cover only new units.
                    routes.RemoveAll(r => known.Contains(r.UA));
                    task.TaskObject = routes;
                    break;
            }
            // The cast requires every branch's result to implement the non-generic ICollection, as
            // List<T> does.
            task.Progress = string.Format("{0} new radio(s) found", ((ICollection)task.TaskObject).Count);
            return true;
        }

        private bool ReadDiagnostics(RadioTask task)
        {
            // The names are computed before the link is chosen. For an IP radio, slot diagnostics
            // are included only for the DynamicRadios already loaded.
            List<string> names = DiagnosticNames(task.Radio);
            switch (KindOf(task))
            {
                case Kind.Pico:
                    // Pico and serial values go into the radio's own attribute list. IP values go
                    // into CustomizedAttributes through ReadIp.
                    return WithPico(task, v6 => ReadPico(task, v6, PicoUA(task), names, AttributesOf(task.Radio)));
                case Kind.Ip:
                    return WithSnmp(task, (snmp, radio) => ReadIp(snmp, radio, names));
                default:
                    return WithSerial(task, ri => ReadSerial(task, ri, ((BaseRadio)task.Radio).UnitAddress, names, AttributesOf(task.Radio)));
            }
        }

        private bool ReadRadioSettings(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Pico:
                    SortedList attributes = AttributesOf(task.Radio);
                    // The keys are copied to a new list first because ReadPico then sets values in
                    // this same SortedList. Setting a value would invalidate an enumeration of
                    // Keys still in progress.
                    return WithPico(task, v6 => ReadPico(task, v6, PicoUA(task), attributes.Keys.Cast<string>().ToList(), attributes));
                case Kind.Ip:
                    return WithSnmp(task, (snmp, radio) =>
                    {
                        // The dynamic radios are refreshed first. The names list is built
                        // afterwards, inside the lambda, so it includes the DynamicRadio list
                        // attribute that LoadDynamicRadios stores.
                        radio.LoadDynamicRadios(m_options);
                        return ReadIp(snmp, radio, radio.CustomizedAttributes.ConvertAll(a => a.AttributeName));
                    });
                default:
                    // The serial path hands the whole job to RadioAccessThread; see Access.
                    return Access(task, (BaseRadio)task.Radio, null, rat => rat.ReadRemoteRadio());
            }
        }

        private bool UploadRadioSettings(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Pico:
                    return WithPico(task, v6 => WritePico(task, v6, PicoUA(task), AttributesOf(task.Radio)));
                case Kind.Ip:
                    // The three steps short-circuit: description, then the writable values from
                    // Settings, then the commit. A false at any step skips the rest and ends as No
                    // answer.
                    return WithSnmp(task, (snmp, radio) => snmp.WriteDescription(radio.ID) && snmp.WriteAttributeList(radio.IpAddress, Settings(radio)) && snmp.CommitWrite());
                default:
                    return Access(task, (BaseRadio)task.Radio, null, rat => rat.ProgramRemoteRadio());
            }
        }

        private bool UploadGlobalRadioSettings(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Pico:
                    // The network-level values are written to this one radio and saved there.
                    return WithPico(task, v6 => WritePico(task, v6, PicoUA(task), task.RadioNetwork.CustomizedAttribute));
                case Kind.Ip:
                    // Unsupported only builds the exception. Throwing it here lets Run catch it
                    // and put its message in Progress.
                    throw Unsupported(task);
                default:
                    return Access(task, (BaseRadio)task.Radio, null, rat => rat.WriteRadioNetwork());
            }
        }

        private bool ReadGlobalSettings(RadioTask task)
        {
            SortedList attributes = task.RadioNetwork.CustomizedAttribute;
            switch (KindOf(task))
            {
                case Kind.Pico:
                    return WithPico(task, v6 => ReadPico(task, v6, PicoUA(task), attributes.Keys.Cast<string>().ToList(), attributes));
                case Kind.Ip:
                    throw Unsupported(task);
                default:
                    return Access(task, (BaseRadio)task.Radio, null, rat => rat.ReadRadioNetwork());
            }
        }

        private bool UploadGlobalSettingsToAll(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Pico:
                    // One Pico connection serves every radio, and each write goes to that radio's
                    // own unit address. An exception thrown by ForAll passes through WithPico,
                    // whose finally still closes the port.
                    return WithPico(task, v6 => ForAll(task, radio => WritePico(task, v6, ((BasePicoRadio)radio).UnitAddress, task.RadioNetwork.CustomizedAttribute)));
                case Kind.Ip:
                    throw Unsupported(task);
                default:
                    // Each radio gets its own Access call, so the port is opened and closed once
                    // per radio.
                    return ForAll(task, radio => Access(task, (BaseRadio)radio, null, rat => rat.WriteRadioNetwork()));
            }
        }

        private bool UpgradeFirmware(RadioTask task)
        {
            // FirmwareFile throws before any port is opened when TaskObject is not the path of an
            // existing file.
            string file = FirmwareFile(task);
            switch (KindOf(task))
            {
                case Kind.Pico:
                    return WithPico(task, v6 => v6.UpgradeRadio(PicoUA(task), file, Status(task), m_options.BroadcastRepeatTimes));
                case Kind.Ip:
                    throw Unsupported(task);
                default:
                    return Access(task, (BaseRadio)task.Radio, file, rat => rat.UpgradeRadio());
            }
        }

        private bool GlobalUpgradeFirmware(RadioTask task)
        {
            string file = FirmwareFile(task);
            if (KindOf(task) != Kind.Pico)
                throw Unsupported(task);
            // The broadcast unit address is used in place of a single radio's address.
            return WithPico(task, v6 => v6.UpgradeRadio(RadioInterfaceV6.DIAG_PROTOCOL_BROADCAST_UNIT, file, Status(task), m_options.BroadcastRepeatTimes));
        }

        private bool ResetRadio(RadioTask task)
        {
            switch (KindOf(task))
            {
                case Kind.Pico:
                    return WithPico(task, v6 => v6.ResetRadio(PicoUA(task)));
                case Kind.Ip:
                    return WithSnmp(task, (snmp, radio) => snmp.ResetRadio(radio.IpAddress));
                default:
                    return WithSerial(task, ri =>
                    {
                        // The lambda returns true whatever the reset does, so a serial reset
                        // succeeds once the port has opened.
                        ri.ResetRadioInDiagProtocol(((BaseRadio)task.Radio).UnitAddress);
                        return true;
                    });
            }
        }

        private bool ClearStatistics(RadioTask task)
        {
            if (KindOf(task) != Kind.Pico)
                throw Unsupported(task);
            return WithPico(task, v6 => v6.ClearStatistics(PicoUA(task)));
        }

        /// <summary>Finds the unit attached to the port; TaskObject becomes its BasePicoRadio, or null if the network lacks it.</summary>
        private bool QueryLocalUA(RadioTask task)
        {
            if (KindOf(task) != Kind.Pico)
                throw Unsupported(task);
            return WithPico(task, v6 =>
            {
                // An answer equal to DIAG_PROTOCOL_CURRENT_UNIT counts as no answer. Returning
                // false sends it through WithPico's no-answer handling.
                byte[] ua = v6.QueryCurrentUA(Status(task));
                if (Utils.ByteArraysEqual(ua, RadioInterfaceV6.DIAG_PROTOCOL_CURRENT_UNIT))
                    return false;
                BasePicoRadio local = null;
                foreach (RadioNetworkObject rno in task.RadioNetwork.RadioNetworkObjects)
                {
                    BasePicoRadio radio = rno as BasePicoRadio;
                    // A radio matches either by its MAC bytes or when its actual-unit-address
                    // attribute, as a string, equals the answer's numeric value in decimal. The
                    // first match wins.
                    if (radio != null && (Utils.ByteArraysEqual(radio.MacAddress, ua)
                        || Utils.ByteArrayToLong(ua).ToString() == Convert.ToString(radio.CustomizedAttribute[radio.ActualUnitAddressKey])))
                    {
                        local = radio;
                        break;
                    }
                }
                // Not finding the unit still succeeds: TaskObject is null and Progress says so.
                task.TaskObject = local;
                task.Progress = local != null ? "Local unit is " + local.ID
                    : "Local unit " + Utils.ByteArrayToString(ua) + " is not in the network";
                return true;
            });
        }

        private bool ReadAttribute(RadioTask task)
        {
            RadioAttribute attribute = TaskAttribute(task);
            List<string> names = new List<string>();
            names.Add(attribute.AttributeName);
            // Network-level attributes are stored in the network's list. IP radios keep their
            // values in CustomizedAttributes through ReadIp, so store is null for them and is not
            // used on that path.
            SortedList store = attribute.IsNetworkLevel ? task.RadioNetwork.CustomizedAttribute : KindOf(task) == Kind.Ip ? null : AttributesOf(task.Radio);
            switch (KindOf(task))
            {
                case Kind.Pico:
                    return WithPico(task, v6 => ReadPico(task, v6, PicoUA(task), names, store));
                case Kind.Ip:
                    return WithSnmp(task, (snmp, radio) => ReadIp(snmp, radio, names));
                default:
                    return WithSerial(task, ri => ReadSerial(task, ri, ((BaseRadio)task.Radio).UnitAddress, names, store));
            }
        }

        /// <summary>Writes one attribute; a serial radio whose unit address is being changed is addressed by task.OldUA.</summary>
        private bool UploadAttribute(RadioTask task)
        {
            RadioAttribute attribute = TaskAttribute(task);
            string name = attribute.AttributeName;
            // The same choice of store as in ReadAttribute. The Pico and serial branches read the
            // value to write from it.
            SortedList store = attribute.IsNetworkLevel ? task.RadioNetwork.CustomizedAttribute : KindOf(task) == Kind.Ip ? null : AttributesOf(task.Radio);
            switch (KindOf(task))
            {
                case Kind.Pico:
                    SortedList one = new SortedList();
                    // Only this one value is passed on. WritePico writes it only if it is a
                    // string.
                    one.Add(name, store[name]);
                    return WithPico(task, v6 => WritePico(task, v6, PicoUA(task), one));
                case Kind.Ip:
                    return WithSnmp(task, (snmp, radio) => snmp.WriteAttribute(radio.IpAddress, name, GetValue(radio, name)) && snmp.CommitWrite());
                default:
                    BaseRadio br = (BaseRadio)task.Radio;
                    // OldUA 0xFFFF means the address is unchanged. Example: changing unit 5 to 9
                    // sets OldUA to 5, so the write goes to 5 and the read-back checks 9.
                    ushort ua = task.OldUA != 0xFFFF ? task.OldUA : br.UnitAddress;
                    return WithSerial(task, ri => WriteSerial(task, ri, ua, br.UnitAddress, name, (string)store[name]));
            }
        }

        private bool UploadDataMaskToAll(RadioTask task)
        {
            string name = TaskAttribute(task).AttributeName;
            if (KindOf(task) != Kind.Serial)
                throw Unsupported(task);
            // One serial connection is kept open while every radio is written with its own stored
            // value.
            return WithSerial(task, ri => ForAll(task, radio =>
            {
                BaseRadio br = (BaseRadio)radio;
                return WriteSerial(task, ri, br.UnitAddress, br.UnitAddress, name, (string)br.CustomizedAttribute[name]);
            }));
        }

        /// <summary>Registers the network's repeaters (padded with 65535 to MAX_REPEATERS) on every radio.</summary>
        private bool UploadRepeaterRegistrationsToAll(RadioTask task)
        {
            if (KindOf(task) != Kind.Serial)
                throw Unsupported(task);
            // Example: repeaters 3 and 7 give "3,7" followed by 65535 entries until MAX_REPEATERS
            // values are reached. Take cuts off any repeaters beyond MAX_REPEATERS.
            List<string> units = task.RadioNetwork.GetRepeaters().ConvertAll(ua => ua.ToString());
            while (units.Count < RadioNetwork.MAX_REPEATERS)
                units.Add("65535");
            string repeaters = string.Join(",", units.Take(RadioNetwork.MAX_REPEATERS).ToArray());
            // The joined list reaches RegisterRepeaters through the RadioAccessThread's
            // OtherParam.
            return ForAll(task, radio => Access(task, (BaseRadio)radio, repeaters, rat => rat.RegisterRepeaters()));
        }

        #endregion

        #region Helpers

        /// <summary>The common frame of every handler: unhook, start, run the job, finish as Processed or Failed.</summary>
        private void Run(DoWorkEventArgs e, DoWorkEventHandler handler, Func<RadioTask, bool> job)
        {
            // Unhooking first makes the handler fire once per hook, so the next task's handler can
            // be attached to the same worker.
            m_worker.DoWork -= handler;
            RadioTask task = (RadioTask)e.Argument;
            e.Result = task;
            task.State = RadioTask.TaskState.Processing;
            task.Progress = string.Empty;
            m_percent = 0;
            Report(task);
            bool ok;
            try
            {
                ok = job(task);
            }
            catch (Exception ex)
            {
                task.Progress = ex.Message;
                ok = false;
            }
            // A job may fail without a reason, e.g. by returning false directly. The default text
            // keeps Progress from staying empty on a Failed task.
            if (!ok && string.IsNullOrEmpty(task.Progress))
                task.Progress = "Failed";
            task.State = ok ? RadioTask.TaskState.Processed : RadioTask.TaskState.Failed;
            m_percent = 100;
            Report(task);
        }

        private void Report(RadioTask task)
        {
            // The constructor turns this on, but the flag is rechecked because the worker belongs
            // to the editor and ReportProgress throws when it is off.
            if (m_worker.WorkerReportsProgress)
                m_worker.ReportProgress(m_percent, task);
        }

        private UpdateStatusCallbackType Status(RadioTask task)
        {
            return delegate(string message)
            {
                // Blank or whitespace-only messages are ignored, so they never wipe the current
                // progress text.
                if (!string.IsNullOrEmpty(message) && message.Trim().Length > 0)
                {
                    task.Progress = message.Trim();
                    Report(task);
                }
            };
        }

        private static bool NoAnswer(RadioTask task)
        {
            // Any detail already in Progress is kept, e.g. the IP address WithSnmp sets or the
            // last line of the RadioAccessThread log. The method always returns false so it can
            // end a || expression.
            task.Progress = string.IsNullOrEmpty(task.Progress) ? "No answer from the radio" : "No answer from the radio: " + task.Progress;
            return false;
        }

        private static Exception Unsupported(RadioTask task)
        {
            // KindOf's enum name (Serial, Pico or Ip) is the network kind named in the message.
            return new NotSupportedException(string.Format("{0} is not available on {1} networks", task.Task, KindOf(task)));
        }

        private static Kind KindOf(RadioTask task)
        {
            RadioTemplate template = task.RadioNetwork._RadioTemplate;
            // An SNMP template is treated as IP even if UseUAV6 is also set.
            if (template.UseSnmp)
                return Kind.Ip;
            return template.UseUAV6 ? Kind.Pico : Kind.Serial;
        }

        private static string Port(RadioNetwork rn)
        {
            // For an IP diagnostic link this gives "address:port", otherwise the serial port name.
            // It is used only in "Cannot open" messages.
            return rn.SerialMethod == CommunicationMethod.IP_DIAGNOSTIC ? rn.IpAddress + ":" + rn.IpPort : rn.SerialPort;
        }

        /// <summary>
        /// Runs a RadioAccessThread operation in this thread; its log's last line becomes the task's progress.
        /// The port is tried first because RadioAccessThread opens it with a message box on failure.
        /// </summary>
        private bool Access(RadioTask task, BaseRadio radio, string otherParam, Action<RadioAccessThread> operation)
        {
            // The lambda returns true, so this can only fail by throwing "Cannot open". The
            // connection is closed again before RadioAccessThread opens its own.
            WithSerial(task, ri => true);
            RadioAccessThread rat = new RadioAccessThread(task.RadioNetwork, radio, false);
            rat.OtherParam = otherParam;
            try
            {
                operation(rat);
                // The last non-empty line of the RadioAccessThread's log box becomes Progress. The
                // cast expects MesssageBoxForm to be a wait_message.
                string[] lines = ((wait_message)rat.MesssageBoxForm).textBoxDescription.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                task.Progress = lines.Length > 0 ? lines[lines.Length - 1].Trim() : string.Empty;
            }
            finally
            {
                // The form is disposed even when the operation throws.
                rat.MesssageBoxForm.Dispose();
            }
            // When AccessReturn is false, NoAnswer prefixes the log line just stored in Progress.
            return rat.AccessReturn || NoAnswer(task);
        }

        private bool WithSerial(RadioTask task, Func<RadioInterface, bool> operation)
        {
            RadioInterface ri = new RadioInterface(task.RadioNetwork);
            if (!ri.OpenConnection(false))
                throw new RadioNetworkEngineException("Cannot open " + Port(task.RadioNetwork));
            try
            {
                // NoAnswer always returns false, so this returns the operation's own result and
                // adds the message only on failure.
                return operation(ri) || NoAnswer(task);
            }
            finally
            {
                ri.CloseConnection();
            }
        }

        private bool WithPico(RadioTask task, Func<RadioInterfaceV6, bool> operation)
        {
            RadioInterfaceV6 v6 = new RadioInterfaceV6(task.RadioNetwork);
            if (!v6.OpenConnection(false))
                throw new RadioNetworkEngineException("Cannot open " + Port(task.RadioNetwork));
            try
            {
                if (operation(v6))
                    return true;
                // AccessDenied is checked only after a failure. Raising it as an exception makes
                // its message reach Progress through Run instead of "No answer".
                if (v6.AccessDenied)
                    throw new RadioNetworkEngineException("Access denied, log in to the radio first");
                return NoAnswer(task);
            }
            finally
            {
                v6.CloseConnection();
            }
        }

        private bool WithSnmp(RadioTask task, Func<SnmpInterface, BaseIpRadio, bool> operation)
        {
            BaseIpRadio radio = (BaseIpRadio)task.Radio;
            SnmpInterface snmp = new SnmpInterface(radio, m_options.ReadCommunity, m_options.WriteCommunity, m_options.Timeout);
            // Progress is set to the IP address in advance so that a failure reads "No answer from
            // the radio: " followed by the address.
            task.Progress = radio.IpAddress;
            return operation(snmp, radio) || NoAnswer(task);
        }

        /// <summary>Runs the operation on every radio of the network, the master last; fails naming the radios that failed.</summary>
        private bool ForAll(RadioTask task, Func<RadioNetworkObject, bool> operation)
        {
            List<RadioNetworkObject> radios = new List<RadioNetworkObject>();
            foreach (RadioNetworkObject rno in task.RadioNetwork.RadioNetworkObjects)
            {
                // IP radios, and any other RadioNetworkObject that is not a serial or Pico radio,
                // are skipped.
                if (rno is BaseRadio || rno is BasePicoRadio)
                    radios.Add(rno);
            }
            // Masters get -1, so they sort last. Everything else runs deepest first, and radios of
            // equal depth keep their network order because OrderByDescending is stable. Example:
            // depths 1, master and 2 run as 2, then 1, then the master.
            radios = radios.OrderByDescending(r => IsMaster(r) ? -1 : Depth(r)).ToList();
            List<string> failed = new List<string>();
            for (int i = 0; i < radios.Count; i++)
            {
                task.Progress = string.Format("{0} ({1} of {2})", radios[i].ID, i + 1, radios.Count);
                // Integer percent: 4 radios give 0, 25, 50 and 75, and Run then reports 100.
                m_percent = i * 100 / radios.Count;
                Report(task);
                bool ok;
                try
                {
                    ok = operation(radios[i]);
                }
                catch (Exception)
                {
                    ok = false;
                }
                if (!ok)
                    failed.Add(radios[i].ID);
            }
            // Throwing makes Run put the list of failed IDs in Progress.
            if (failed.Count > 0)
                throw new RadioNetworkEngineException("Failed on " + string.Join(", ", failed.ToArray()));
            task.Progress = string.Format("{0} radio(s) done", radios.Count);
            return true;
        }

        private static bool IsMaster(RadioNetworkObject radio)
        {
            // A Pico radio counts as master only when OperatingMode is exactly "Master".
            return radio is MasterRadio || (radio is BasePicoRadio && ((BasePicoRadio)radio).OperatingMode == "Master");
        }

        private static int Depth(RadioNetworkObject radio)
        {
            int depth = 0;
            // The walk stops at 256, which also bounds it if Parent links form a loop.
            for (RadioNetworkObject parent = radio.Parent; parent != null && depth < 256; parent = parent.Parent)
                depth++;
            return depth;
        }

        /// <summary>Reads a routing table segment after segment until one fails or brings nothing new.</summary>
        private static bool ReadRoutes(RadioInterface ri, List<RadioRoute> routes)
        {
            // Segments run from 0 to 255 because the segment number is sent as a byte.
            for (int segment = 0; segment < 256; segment++)
            {
                int count = routes.Count;
                // A failed first segment fails the read. A failure on a later segment keeps what
                // was gathered and succeeds.
                if (!ri.RequestRoutingTable((byte)segment, routes))
                    return segment > 0;
                // A segment that adds no routes marks the end of the table.
                if (routes.Count == count)
                    break;
            }
            return true;
        }

        private bool ReadPico(RadioTask task, RadioInterfaceV6 v6, byte[] ua, List<string> names, SortedList store)
        {
            if (!v6.ReadAttributes(ua, names, Status(task)))
                return false;
            foreach (string name in names)
            {
                // Names the radio did not return keep their previous value in store.
                if (v6.Attributes.ContainsKey(name))
                    store[name] = v6.Attributes[name];
            }
            return true;
        }

        private bool WritePico(RadioTask task, RadioInterfaceV6 v6, byte[] ua, SortedList values)
        {
            SortedList<string, string> toWrite = new SortedList<string, string>();
            foreach (DictionaryEntry entry in values)
            {
                // Non-string values, such as nested lists, are not written.
                if (entry.Value is string)
                    toWrite[(string)entry.Key] = (string)entry.Value;
            }
            if (!v6.WriteAttributes(ua, toWrite, Status(task)))
                return false;
            string error = string.Empty;
            // The values are saved on the radio only after every write succeeded. A failed save
            // throws with the radio's error text instead of ending as No answer.
            if (!v6.ParamSave(ua, ref error))
                throw new RadioNetworkEngineException("Parameter save failed: " + error);
            task.Progress = "Parameters saved";
            return true;
        }

        private static bool ReadSerial(RadioTask task, RadioInterface ri, ushort ua, List<string> names, SortedList store)
        {
            foreach (string name in names)
            {
                string value = string.Empty;
                // Set before each read, so a failure leaves the name that failed in Progress for
                // NoAnswer to append.
                task.Progress = "Reading " + name + " from radio #" + ua;
                if (!ri.ReadAttribute(ref value, ua, name))
                    return false;
                // Values are stored one by one, so a failure part way through keeps the values
                // already read.
                store[name] = value;
            }
            task.Progress = string.Format("Read {0} value(s) from radio #{1}", names.Count, ua);
            return true;
        }

        /// <summary>Writes at writeUA and verifies by reading back at readUA, as RadioAccessThread does.</summary>
        private static bool WriteSerial(RadioTask task, RadioInterface ri, ushort writeUA, ushort readUA, string name, string value)
        {
            task.Progress = "Writing " + name + " to radio #" + writeUA;
            if (!ri.WriteAttribute(writeUA, name, value))
                return false;
            string readBack = string.Empty;
            // Up to five read-backs, one right after another, until the value matches.
            for (int i = 0; i < 5; i++)
            {
                // Trailing and leading NUL characters are ignored on both sides, and a null value
                // compares as empty.
                if (ri.ReadAttribute(ref readBack, readUA, name) && readBack.Trim('\0') == (value ?? string.Empty).Trim('\0'))
                {
                    task.Progress = name + " verified on radio #" + readUA;
                    return true;
                }
            }
            task.Progress = name + " not verified on radio #" + readUA;
            return false;
        }

        private static bool ReadIp(SnmpInterface snmp, BaseIpRadio radio, List<string> names)
        {
            // An empty list succeeds without any SNMP request.
            if (names.Count == 0)
                return true;
            if (!snmp.ReadAttributes(radio.IpAddress, names))
                return false;
            foreach (string name in names)
            {
                if (!snmp.RadioAttributes.ContainsKey(name))
                    continue;
                // Existing entries are updated in place and new names are appended, so the list
                // never holds a name twice through this method.
                CustomizedAttribute attribute = radio.CustomizedAttributes.Find(a => a.AttributeName == name);
                if (attribute == null)
                    radio.CustomizedAttributes.Add(new CustomizedAttribute(name, (string)snmp.RadioAttributes[name]));
                else
                    attribute.Value = (string)snmp.RadioAttributes[name];
            }
            return true;
        }

        /// <summary>The attribute list of a serial or Pico radio.</summary>
        private static SortedList AttributesOf(RadioNetworkObject radio)
        {
            if (radio is BaseRadio)
                return ((BaseRadio)radio).CustomizedAttribute;
            if (radio is BasePicoRadio)
                return ((BasePicoRadio)radio).CustomizedAttribute;
            // IP radios reach this only through a mismatched network kind, and they end as Failed
            // with this message.
            throw new RadioNetworkEngineException(radio.ID + " is not a serial or Pico radio");
        }

        private static string GetValue(RadioNetworkObject radio, string name)
        {
            BaseIpRadio ip = radio as BaseIpRadio;
            // For serial and Pico radios, a non-string or missing value gives null.
            if (ip == null)
                return AttributesOf(radio)[name] as string;
            CustomizedAttribute attribute = ip.CustomizedAttributes.Find(a => a.AttributeName == name);
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>The values of an IP radio's attributes that its sub-template (or a slot radio's) lets be written.</summary>
        private static SortedList Settings(BaseIpRadio radio)
        {
            SortedList settings = new SortedList();
            // Slot radios' attributes come first, then the main sub-template's. A name found in
            // both is written once, with the same value from GetValue. Read-only attributes and
            // those with no value read are left out.
            foreach (RadioAttribute attribute in radio.DynamicRadios.SelectMany(d => d.SubTemplate.RadioAttributes.Cast<RadioAttribute>()).Concat(radio.SubTemplate.RadioAttributes.Cast<RadioAttribute>()))
            {
                string value = GetValue(radio, attribute.AttributeName);
                if (!attribute.ReadOnly && value != null)
                    settings[attribute.AttributeName] = value;
            }
            return settings;
        }

        private static byte[] PicoUA(RadioTask task)
        {
            return ((BasePicoRadio)task.Radio).UnitAddress;
        }

        private static string FirmwareFile(RadioTask task)
        {
            string file = task.TaskObject as string;
            // Also rejects a TaskObject that is not a string, since that cast gives null.
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new RadioNetworkEngineException("Firmware file not found: " + file);
            return file;
        }

        /// <summary>The task's RadioAttribute; a sub-attribute stands for the structure it is part of.</summary>
        private static RadioAttribute TaskAttribute(RadioTask task)
        {
            // The cast throws when TaskObject is not a RadioAttribute, and Run turns that into a
            // Failed task.
            RadioAttribute attribute = (RadioAttribute)task.TaskObject;
            // The parent is looked up in the network's main template. If none matches, the
            // sub-attribute itself is used.
            if (!string.IsNullOrEmpty(attribute.ParentAttribute))
            {
                foreach (RadioAttribute parent in task.RadioNetwork._RadioTemplate.RadioAttributes)
                {
                    if (parent.AttributeName == attribute.ParentAttribute)
                        return parent;
                }
            }
            return attribute;
        }

        /// <summary>The diagnostic values of a radio: its template's diagnostic items (and an IP radio's association info, slot by slot).</summary>
        private static List<string> DiagnosticNames(RadioNetworkObject radio)
        {
            List<string> names = new List<string>();
            BaseIpRadio ip = radio as BaseIpRadio;
            // Serial and Pico radios all use the network's template.
            if (ip == null)
                AddDiagnosticNames(names, radio.RadioNetwork._RadioTemplate, null);
            else
            {
                AddDiagnosticNames(names, ip.SubTemplate, null);
                foreach (DynamicRadio dr in ip.DynamicRadios)
                    AddDiagnosticNames(names, dr.SubTemplate, dr.SlotId.ToString());
            }
            return names;
        }

        private static void AddDiagnosticNames(List<string> names, RadioTemplate template, string slot)
        {
            List<string> items = template.DiagnosticItems.ConvertAll(di => di.Name);
            // AssociationInfo is appended even when null or empty. Such entries are filtered out
            // below.
            items.Add(template.AssociationInfo);
            foreach (string item in items)
            {
                string name = (slot == null || item == null) ? item : item.Replace("[SlotId]", slot);
                // Duplicates are dropped and the first occurrence keeps its place, so the main
                // sub-template's order comes first.
                if (!string.IsNullOrEmpty(name) && !names.Contains(name))
                    names.Add(name);
            }
        }

        #endregion
    }
}
