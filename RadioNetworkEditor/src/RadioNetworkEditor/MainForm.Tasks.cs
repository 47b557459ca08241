/*
 * Runs radio jobs one at a time on a single shared BackgroundWorker, and applies each job's result
 * to the radios and views when it finishes. On each timer tick, if the worker is idle and ComInUse
 * is not set, it starts one job. The stats, network-scan and diagnostics slots are tried first,
 * then the first eligible pending task in _radioTasks; the matching DoWork handler is subscribed
 * and the task itself is passed as the worker argument. When the worker completes, the task's type
 * decides what happens: radio accessibility is updated, discovered radios are turned into network
 * objects, and the slot that held a singleton task is cleared so a new one can be scheduled.
 * LoginCheck and ProcessV6DiscoveryInfoList handle password prompts and pico radios discovered by
 * MAC address.
 */
#region Using directives

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using DalleTro.RadioNetworkEngine;
using MRULib;

#endregion

namespace DalleTro.RadioNetworkEditor
{
	/// <summary>
	/// MainForm is the primary user interface to the RadioNetworkEditor. It contains 
	/// the menus, toolbars, tabpages, and status bar and it manages the states of all
	/// these controls, updating the enabled/disabled state, the labels, etc.
	/// </summary>
    public partial class MainForm : Form, IMRUClient
    {
        #region Background Worker

        /// <summary>
        /// Timer handler that starts at most one job per tick, so the tick rate limits how quickly
        /// queued tasks start one after another.
        /// </summary>
        private void timerTask_Tick(object sender, EventArgs e)
        {
            // RunWorkerAsync throws InvalidOperationException on a busy worker, so nothing starts
            // while a job runs. Nothing starts while ComInUse is set either.
            if (!_backgroundWorker.IsBusy && !ComInUse)
            {
                // The same lock guards the three singleton slots, which the completion handler
                // clears under this lock.
                lock (_radioTasks)
                {
                    // Fixed priority: a pending stats task wins over a scan, a scan over
                    // diagnostics, and all three over anything queued in _radioTasks.
                    if (_statsTask != null)
                    {
                        _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadStats_DoWork);
                        _backgroundWorker.RunWorkerAsync(_statsTask);
                    }
                    else if (_networkScanTask != null)
                    {
                        _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.NetworkScan_DoWork);
                        _backgroundWorker.RunWorkerAsync(_networkScanTask);
                    }
                    else if (_diagTask != null)
                    {
                        _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadDiagnostics_DoWork);
                        _backgroundWorker.RunWorkerAsync(_diagTask);
                    }
                    else
                    {
                        // Tasks are tried in list order, so the earliest eligible pending task is
                        // the one that starts.
                        foreach (RadioTask task in _radioTasks)
                        {
                            // Ordinary tasks need _taskRun set and the clock past DelayStart.
                            // Diagnostic and network-scan tasks skip both checks, so with _taskRun
                            // false only those two kinds still run.
                            if ((_taskRun && System.DateTime.Now > DelayStart) || task.IsDiag || task.IsNetworkScan)
                            {
                                // Setting the state to Processing before starting means later
                                // ticks skip this task even though it stays in the list.
                                if (task.State == RadioTask.TaskState.Pending)
                                {
                                    task.State = RadioTask.TaskState.Processing;
                                    task.Started = DateTime.Now;
                                    _radioTaskView.UpdateTaskState(task);
                                    // Each TaskType maps to one DoWork handler on _taskWorker, and
                                    // that handler receives the task as e.Argument.
                                    switch (task.Task)
                                    {
                                        case RadioTask.TaskType.ReadRadioSettings:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadRadioSettings_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadRadioSettings:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadRadioSettings_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadGlobalRadioSettings:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadGlobalRadioSettings_DoWork);
                                            break;
                                        case RadioTask.TaskType.UpgradeFirmware:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UpgradeFirmware_DoWork);
                                            break;
                                        case RadioTask.TaskType.GlobalUpgradeFirmware:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.GlobalUpgradeFirmware_DoWork);
                                            break;
                                        case RadioTask.TaskType.ResetRadio:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ResetRadio_DoWork);
                                            break;
                                        case RadioTask.TaskType.ReadGlobalSettings:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadGlobalSettings_DoWork);
                                            break;
                                        case RadioTask.TaskType.QueryLocalUA:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.QueryLocalUA_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadGlobalSettingsToAll:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadGlobalSettingsToAll_DoWork);
                                            break;
                                        case RadioTask.TaskType.ReadDiagnostics:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadDiagnostics_DoWork);
                                            break;
                                        case RadioTask.TaskType.NetworkScan:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.NetworkScan_DoWork);
                                            break;
                                        case RadioTask.TaskType.ReadAttribute:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ReadAttribute_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadAttribute:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadAttribute_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadDataMaskToAll:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadDataMaskToAll_DoWork);
                                            break;
                                        case RadioTask.TaskType.UploadRepeaterRegistratiosToAll:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.UploadRepeaterRegistrationsToAll_DoWork);
                                            break;
                                        case RadioTask.TaskType.ClearStatistics:
                                            _backgroundWorker.DoWork += new DoWorkEventHandler(_taskWorker.ClearStatistics_DoWork);
                                            break;
                                        // A type with no mapping throws out of the timer tick
                                        // before the worker starts. The task is left in the
                                        // Processing state.
                                        default:
                                            throw new System.Exception("Unknown task - " + task.Task.ToString());
                                    }
                                    _backgroundWorker.RunWorkerAsync(task);
                                    // Leaves the loop after one start, because the worker can run
                                    // only one job.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects the DoWork handler to report progress with the RadioTask as UserState, so the
        /// task row can be redrawn on the UI thread.
        /// </summary>
        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RadioTask task = e.UserState as RadioTask;
            _radioTaskView.UpdateTaskState(task);
        }

        /// <summary>
        /// Runs on the UI thread after a job ends. It expects the DoWork handler to have put the
        /// same RadioTask into e.Result, because the dispatch below depends entirely on that task.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RadioTask task = e.Result as RadioTask;
            task.Completed = DateTime.Now;
            // Diagnostics and settings reads both decide whether the radio is reachable, so they
            // share this branch.
            if (task.Task == RadioTask.TaskType.ReadDiagnostics 
                || task.Task == RadioTask.TaskType.ReadRadioSettings)
            {
                // Three radio kinds are handled separately. A radio of any other kind gets no
                // accessibility update here.
                if (task.Radio is BaseRadio)
                {
                    BaseRadio radio = task.Radio as BaseRadio;
                    // Any outcome other than Processed counts as a failed contact.
                    if (task.State != RadioTask.TaskState.Processed)
                    {
                        //clear RSSI
                        string item_key = null;
                        // Finds the first attribute key containing "_RSSI". Only that one key is
                        // reset.
                        for (int i = 0; i < radio.CustomizedAttribute.Count; i++)
                        {
                            if (((string)radio.CustomizedAttribute.GetKey(i)).Contains("_RSSI"))
                            {
                                item_key = (string)radio.CustomizedAttribute.GetKey(i);
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(item_key))
                        {
                            // Leaves -255 as the RSSI attribute value after a failed contact.
                            radio.CustomizedAttribute[item_key] = "-255";
                        }

                        // The radio is marked inaccessible and false is passed to UpdateChilds. On
                        // success, true is passed to UpdateParents instead.
                        radio.Accessible = false;
                        radio.UpdateChilds(false);
                    }
                    else
                    {
                        radio.Accessible = true;
                        radio.UpdateParents(true);
                    }
                    // The diagnostic view, the tree node and the map are refreshed on both success
                    // and failure.
                    _radioDiagnosticView.ProcessDiagnostics(radio, task.State == RadioTask.TaskState.Processed);
                    _RadioNetworkPackExplorer._UpdateTreeNode(radio);
                    RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(task.RadioNetwork);
                    if (rnmv != null)
                        rnmv._Refresh();
                }
                else if (task.Radio is BasePicoRadio)
                {
                    // Pico radios follow the same RSSI and accessibility steps, but no parent or
                    // child update is made.
                    BasePicoRadio pRadio = task.Radio as BasePicoRadio;
                    if (task.State != RadioTask.TaskState.Processed)
                    {
                        //clear RSSI
                        string item_key = null;
                        for (int i = 0; i < pRadio.CustomizedAttribute.Count; i++)
                        {
                            if (((string)pRadio.CustomizedAttribute.GetKey(i)).Contains("_RSSI"))
                            {
                                item_key = (string)pRadio.CustomizedAttribute.GetKey(i);
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(item_key))
                        {
                            pRadio.CustomizedAttribute[item_key] = "-255";
                        }

                        pRadio.Accessible = false;
                    }
                    else
                    {
                        pRadio.Accessible = true;
                    }
                    _radioDiagnosticView.ProcessDiagnostics(pRadio, task.State == RadioTask.TaskState.Processed);
                    _RadioNetworkPackExplorer._UpdateTreeNode(pRadio);
                    RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(task.RadioNetwork);
                    if (rnmv != null)
                        rnmv._Refresh();
                    // After a successful settings read, a non-empty A00_WarningString attribute is
                    // shown in a modal box. This blocks the UI thread until the box is dismissed.
                    if (task.State == RadioTask.TaskState.Processed
                        && task.Task == RadioTask.TaskType.ReadRadioSettings)
                    {
                        if (pRadio.CustomizedAttribute.ContainsKey("A00_WarningString"))
                        {
                            if ((null != pRadio.CustomizedAttribute["A00_WarningString"])
                                && (((string)pRadio.CustomizedAttribute["A00_WarningString"]).Length > 0))
                            {
                                MessageBox.Show((string)pRadio.CustomizedAttribute["A00_WarningString"], "Warning Message from " + pRadio.ID, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                    }
                }
                else if (task.Radio is BaseIpRadio)
                {
                    // IP radios take their accessibility straight from the task outcome and have
                    // no RSSI reset. Traffic data and associated links are also refreshed for
                    // them.
                    BaseIpRadio radio = task.Radio as BaseIpRadio;
                    radio.Accessible = task.State == RadioTask.TaskState.Processed;
                    _radioDiagnosticView.ProcessDiagnostics(radio, task.State == RadioTask.TaskState.Processed);
                    _RadioNetworkPackExplorer._UpdateTreeNode(radio);
                    _networkTrafficView.RefreshData();
                    ProcessAssociatedLink(radio.RadioNetwork);
                    RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(task.RadioNetwork);
                    if (rnmv != null)
                        rnmv._Refresh();
                }
                // Only a settings read marks the pack as modified; a diagnostics read does not.
                if (task.Task == RadioTask.TaskType.ReadRadioSettings)
                    _RadioNetworkPackExplorer.Modified = true;
            }
            else if (task.Task == RadioTask.TaskType.NetworkScan)
            {
                // What a scan leaves in TaskObject depends on the network's template. SNMP and
                // UAV6 scans leave a List<DiscoveryInfo>, and any other scan leaves a
                // List<RadioRoute>.
                if (task.State == RadioTask.TaskState.Processed)
                {
                    if (task.RadioNetwork._RadioTemplate.UseSnmp)
                    {
                        ProcessDiscoveryInfoList(task.RadioNetwork, (List<DiscoveryInfo>)task.TaskObject);
                    }
                    else if (task.RadioNetwork._RadioTemplate.UseUAV6)
                    {
                        ProcessV6DiscoveryInfoList(task.RadioNetwork, (List<DiscoveryInfo>)task.TaskObject);
                        // After V6 discovery, ReadGlobalSettings and QueryLocalUA are queued for
                        // the first pico radio in the network only, then the loop stops.
                        foreach (RadioNetworkObject item in task.RadioNetwork.RadioNetworkObjects)
                        {
                            if (item is BasePicoRadio)
                            {
                                RadioTask _task = new RadioTask(item, RadioTask.TaskType.ReadGlobalSettings);
                                AddRadioTask(_task);

                                _task = new RadioTask(item, RadioTask.TaskType.QueryLocalUA);
                                AddRadioTask(_task);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Route-based discovery: each RadioRoute becomes a new master, repeater or
                        // remote radio.
                        List<RadioRoute> newRadios = (List<RadioRoute>)task.TaskObject;
                        if (newRadios.Count > 0)
                        {
                            // New radios go at the map viewer's centre. This fixed point is used
                            // only when the network has no viewer.
                            PointLatLng point = new PointLatLng(51.14294907631988, -114.07526135444641);
                            RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(task.RadioNetwork);
                            if (rnmv != null)
                                point = rnmv.Position;
                            System.Collections.ArrayList addRadios = new System.Collections.ArrayList();
                            // Three passes by mode create masters (0) first, then repeaters (1),
                            // then remotes (2). For routes with modes 2, 0 and 1, the master is
                            // added first. A radio's upstream unit is thus usually already in the
                            // network when its link is looked up below.
                            for (int j = 0; j < 3; j++)
                            {
                                foreach (RadioRoute rr in newRadios)
                                {
                                    if (rr.Mode == j)
                                    {
                                        UpdateMessageBox(string.Format("New Radio Found on {0}: UA={1}", task.RadioNetwork.Name, rr.UA));
                                        BaseRadio radio;
                                        if (rr.Mode == 0)
                                            radio = new MasterRadio();
                                        else if (rr.Mode == 1)
                                            radio = new RepeaterRadio();
                                        else if (rr.Mode == 2)
                                            radio = new RemoteRadio();
                                        else
                                            continue;
                                        radio.RadioNetwork = task.RadioNetwork;
                                        // Attributes are populated before the unit and roaming
                                        // address keys are written, so those two writes are what
                                        // remain in the attributes.
                                        Utils.PopulateCustomizedAttribute(radio);
                                        radio.Latitude = point.Lat;
                                        radio.Longitude = point.Lng;
                                            
                                        // The IP address is copied only when the route carries
                                        // one; otherwise the radio keeps whatever it was given on
                                        // creation.
                                        if (rr.IpAddress != string.Empty)
                                            radio.IpAddress = rr.IpAddress;

                                        radio.CustomizedAttribute[radio.UnitAddressKey] = rr.UA.ToString();
                                        // ImmediateUA is stored as the roaming address. It is read
                                        // back below to find the upstream radio.
                                        radio.CustomizedAttribute[radio.RoamingAddressKey] = rr.ImmediateUA.ToString();

                                        _RadioNetworkPackExplorer._AddDiscoveredRadioNetworkObject(task.RadioNetwork, radio);
                                        addRadios.Add(radio);

                                        BaseRadio foundRadio = null;
                                        // Searches the network for a radio whose UnitAddress
                                        // equals the roaming address and links the first match to
                                        // the new radio. The identity check stops a radio from
                                        // being linked to itself.
                                        ushort addr = Convert.ToUInt16(radio.CustomizedAttribute[radio.RoamingAddressKey]);
                                        foreach (RadioNetworkObject obj in task.RadioNetwork.RadioNetworkObjects)
                                        {
                                            if (obj is BaseRadio)
                                            {
                                                if (addr == (obj as BaseRadio).UnitAddress)
                                                {
                                                    foundRadio = obj as BaseRadio;
                                                    break;
                                                }
                                            }
                                        }
                                        if (foundRadio != null && foundRadio != radio)
                                        {
                                            task.RadioNetwork.AddRadioLink(foundRadio, radio);
                                        }
                                        if (radio is MasterRadio)
                                        {
                                            // Each new master has ReadGlobalSettings added to
                                            // _radioTasks, so a later tick can start it.
                                            RadioTask _task = new RadioTask(radio, RadioTask.TaskType.ReadGlobalSettings);
                                            _radioTasks.Add(_task);
                                        }
                                    }

                                }
                            }
                            // Only the radios created in this scan are passed to the auto layout.
                            RadioAutoLayout(addRadios);
                        }
                        // AutoLink runs even when the scan found no new radios.
                        task.RadioNetwork.AutoLink();
                    }
                    
                    // The first selected object is saved before RefreshGui and selected again
                    // afterwards, so the user's selection survives the rebuild.
                    RadioNetworkObject selObj = null;
                    if (task.RadioNetwork.SelectedElements.Count > 0)
                        selObj = task.RadioNetwork.SelectedElements[0];
                    RefreshGui(task.RadioNetwork);
                    if (selObj != null)
                        _RadioNetworkPackExplorer._SelectObject(selObj);
                    _RadioNetworkPackExplorer.Modified = true;
                }
                else
                    MessageBox.Show(task.Progress);
                // The scan icon is hidden and the discovery button is enabled again, unless the
                // lock button is checked.
                toolStripNetworkScanIcon.Visible = false;
                this.toolStripNetworkDiscovery.Enabled = !this.toolStripBtnLock.Checked;
            }
            else if (task.Task == RadioTask.TaskType.QueryLocalUA)
            {
                // Query-local-UA results are applied only by redrawing the network.
                RefreshGui(task.RadioNetwork);
            }

            // Clearing the singleton slot under the lock lets the timer schedule another task of
            // that kind. Queued tasks instead get their row updated and a log line.
            if (task.IsDiag)
            {
                lock (_radioTasks)
                {
                    _diagTask = null;
                }
            }
            else if (task.IsNetworkScan)
            {
                lock (_radioTasks)
                {
                    _networkScanTask = null;
                }
            }
            else if (task.IsStats)
            {
                lock (_radioTasks)
                {
                    _statsTask = null;
                }
            }
            else
            {
                _radioTaskView.UpdateTaskState(task);
                UpdateMessageBox(string.Format("{0} : {1} : {2} : {3}", task.RadioNetwork.Name, task.Radio.ID, task.Task, task.State));
            }
            // The property grid is refreshed after every completion, whatever the task type.
            RefreshPropertyGrid();
        }

        #endregion

        /// <summary>
        /// Returns true when the radio does not deny access, or when the user enters a password and
        /// the radio accepts it. Returns false if the login dialog is cancelled or the password is
        /// rejected. accessDenied reports whether a password prompt was needed.
        /// </summary>
        public bool LoginCheck(RadioInterfaceV6 radioInterface, ref bool accessDenied)
        {
            bool result = false;
            // The current-UA query doubles as an access probe: AccessDenied is read from the
            // interface right after it.
            byte[] info = radioInterface.QueryCurrentUA(UpdateStatus);
            if (radioInterface.AccessDenied)
            {
                accessDenied = true;
                frmLogin frm = new frmLogin("Access denied, please enter the login password.");
                if (DialogResult.OK == frm.ShowDialog())
                {
                    string msg = null;
                    // msg is filled in by the interface when the password is rejected and shown as
                    // the failure text.
                    if (!radioInterface.SubmitLoginPassword(frm.Password, ref msg))
                        MessageBox.Show(msg, "Login Failed");
                    else
                    {
                        MessageBox.Show("Login succeeded!", "Login Succeeded");
                        result = true;
                    }
                }
            }
            else
            {
                accessDenied = false;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// For callers that only need the pass/fail result, so the access-denied flag is discarded.
        /// </summary>
        public bool LoginCheck(RadioInterfaceV6 radioInterface)
        {
            bool val = false;
            return LoginCheck(radioInterface, ref val);
        }

        /// <summary>
        /// Progress callback for blocking radio calls. It ignores the text and pumps the message
        /// loop so the form keeps repainting while the call runs on the UI thread.
        /// </summary>
        private void UpdateStatus(string value)
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Adds a BasePicoRadio for every discovered MAC address not already in the network,
        /// scattered around the map centre. An empty list is handed to the network's own
        /// ProcessDiscoveryInfo instead.
        /// </summary>
        private void ProcessV6DiscoveryInfoList(RadioNetwork radioNetwork, List<DiscoveryInfo> newRadios)
        {
            bool findNewRadios = false;

            // Seeded from the clock so that positions differ between scans.
            Random rnd = new Random((int)DateTime.Now.Ticks);

            if (newRadios.Count > 0)
            {
                try
                {
                    foreach (DiscoveryInfo di in newRadios)
                    {
                        // The map centre is fetched again for each radio, and each coordinate is
                        // shifted by up to 0.05 degrees. For example, NextDouble 0.2 gives (0.5 -
                        // 0.2) / 10 = +0.03.
                        PointLatLng random_point = new PointLatLng(51.14294907631988, -114.07526135444641);
                        RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(radioNetwork);
                        if (rnmv != null)
                            random_point = rnmv.Position;
                        random_point.Lat += (0.5 - rnd.NextDouble()) / 10;
                        random_point.Lng += (0.5 - rnd.NextDouble()) / 10;

                        bool found = false;
                        foreach (RadioNetworkObject obj in radioNetwork.RadioNetworkObjects)
                        {
                            if (obj is BasePicoRadio)
                            {
                                BasePicoRadio pRadio = obj as BasePicoRadio;
                                // Duplicates are detected by comparing the stored MAC, converted
                                // to a string, with the discovered MAC string. A match is skipped,
                                // not updated.
                                if (0 == Utils.ByteArrayToString(pRadio.MacAddress).CompareTo(di.MAC))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (found == true)
                        {
                            continue;
                        }

                        UpdateMessageBox(string.Format("New Radio Found on {0}: MAC={1} UA={2} OP={3}", radioNetwork.Name, di.MAC, di.UA, di.Mode));
                        BasePicoRadio radio = new BasePicoRadio();
                        radio.RadioNetwork = radioNetwork;
                        // Vital keys are set up before the attributes are populated. The MAC,
                        // actual unit address and operating mode are then written from the
                        // discovery data.
                        Utils.GetPicoVitalKeys(radio);
                        Utils.PopulateCustomizedAttribute(radio);
                        radio.Latitude = random_point.Lat;
                        radio.Longitude = random_point.Lng;
                        
                        radio.CustomizedAttribute[radio.MacAddressKey] = di.MAC;
                        radio.CustomizedAttribute[radio.ActualUnitAddressKey] = di.UA.ToString();
                        radio.CustomizedAttribute[radio.OperatingModeKey] = di.Mode;

                        _RadioNetworkPackExplorer._AddDiscoveredRadioNetworkObject(radioNetwork, radio);
                        findNewRadios = true;
                    }
                    // The view is redrawn only if at least one radio was added.
                    if (findNewRadios)
                    {
                        RefreshGui(radioNetwork);
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the loop and is only written to the console. Radios added
                    // before the exception stay in the network.
                    Console.WriteLine(ex.ToString());
                }
            }
            else
            {
                // With no discovered radios, the network itself decides whether anything moved. If
                // it did, the diagnostic view is forced to reload.
                bool isMoved = radioNetwork.ProcessDiscoveryInfo(newRadios);
                if (isMoved)
                {
                    _RadioDiagnosticView.ForceReload();
                }
                if (findNewRadios)
                {
                    RefreshGui(radioNetwork);
                }
            }
        }
    }
}
