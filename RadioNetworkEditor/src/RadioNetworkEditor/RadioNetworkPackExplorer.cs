/*
 * Builds and handles the right-click menus of the workspace tree, and records where a left-click
 * drag starts. A right-click first makes the clicked node the tree's selected node and then fills
 * a list of menu commands that depends on the node's Tag: the root, a network or a folder (all
 * `_NodeInfo`), or a network object. Most handlers read that selected node again; the multi-delete
 * handler reads `_SelectedObject` instead. Device operations either go onto the main form's task
 * queue as a `RadioTask` or run at once through `RadioInterface`, `SnmpInterface` or `IpScan`.
 * Handlers that edit a network then refresh the tree and reload any open map viewer, and some also
 * mark the root `_NodeInfo` as modified.
 */
#region Lib Includes
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Collections;
using System.Threading;

using Crownwood.Magic.Docking;
using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Collections;
using DalleTro.RadioNetworkEngine;
using ZedGraph;
using DalleTro.RadioNetworkEditor.Properties;
#endregion

namespace DalleTro.RadioNetworkEditor
{
    public partial class RadioNetworkPackExplorer : UserControl
    {
        #region pop menu handlers

        /// <summary>
        /// Deletes every selected element of one network, not only the clicked node. The network
        /// comes from `_SelectedObject`: a `BaseRadio` gives its owning network and a
        /// `RadioNetwork` is used as is. For any other object the network stays null. The user is
        /// then still asked to confirm, but nothing is deleted.
        /// </summary>
        private void _OnPopMenuDeleteMultiRadioNetworkObjects(object sender, System.EventArgs args)
        {
            object o = _SelectedObject;
            RadioNetwork RadioNetwork = null;

            if (o is BaseRadio)
                RadioNetwork = (o as BaseRadio).RadioNetwork;
            else if (o is RadioNetwork)
                RadioNetwork = o as RadioNetwork;

            // The location lock is checked before the confirmation prompt, so a locked workspace
            // shows only the information box.
            if (_MainForm.LocationLocked)
            {
                MessageBox.Show(_MainForm, "Location locked, no unit can be removed.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (MessageBox.Show(_MainForm, string.Format("Are you sure you want to permanently delete all selected objects?"), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (RadioNetwork != null)
                    {
                        // The network removes its own selection, and then the tree is rebuilt from
                        // it. The map is reloaded only when a viewer is open for this network,
                        // because `_GetRadioNetworkViewer` may return null.
                        RadioNetwork.DeleteSelectedElements();
                        _RefreshTreeView(RadioNetwork);

                        RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(RadioNetwork);
                        if (viewer != null)
                            viewer._ReloadNetworkObjects();
                    }
                }
            }

        }

        /// <summary>
        /// Removes the links of the selected object through its owning network. Only the map viewer
        /// is reloaded afterwards, and only if one is open. A locked location stops this with an
        /// information box.
        /// </summary>
        private void _OnPopMenuDeleteLinks(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null)
            {
                if (_MainForm.LocationLocked)
                {
                    MessageBox.Show(_MainForm, "Location locked, no link can be removed.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    RadioNetwork RadioNetwork = null;

                    if (node.Tag is RadioNetworkObject)
                    {
                        RadioNetwork = (node.Tag as RadioNetworkObject).RadioNetwork;
                        RadioNetwork.RemoveLinks(node.Tag as BaseIpRadio);
                        RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(RadioNetwork);
                        if (viewer != null)
                            viewer._ReloadNetworkObjects();
                    }
                }
            }
        }

        /// <summary>
        /// Queues an upload of all settings, for `BaseRadio` nodes only. `VerifyChannelValidity`
        /// must pass first; if it fails, no task is queued. The task is only added to the main
        /// form's queue here and is not run.
        /// </summary>
        private void _OnPopMenuUploadAllSettings(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;

            if (node != null && node.Tag is BaseRadio)
            {
                BaseRadio radio = node.Tag as BaseRadio;
                if (radio != null)
                {
                    if (!VerifyChannelValidity(radio))
                    {
                        return;
                    }

                    RadioTask task = new RadioTask(radio, RadioTask.TaskType.UploadRadioSettings);
                    _MainForm.AddRadioTask(task);
                }
            }
        }

        /// <summary>
        /// Queues a read of the device settings for any network object, with no channel check.
        /// </summary>
        private void _OnPopMenuReadRemoteRadio(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is RadioNetworkObject)
            {
                RadioNetworkObject radio = node.Tag as RadioNetworkObject;
                if (radio != null)
                {
                    RadioTask task = new RadioTask(radio, RadioTask.TaskType.ReadRadioSettings);
                    _MainForm.AddRadioTask(task);
                }
            }
        }

        /// <summary>
        /// Queues the same `UploadRadioSettings` task as the upload handler, but accepts any
        /// network object. The channel check is applied only when the object is a `BaseRadio`;
        /// other object types are queued without it.
        /// </summary>
        private void _OnPopMenuProgramRemoteRadio(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is RadioNetworkObject)
            {
                RadioNetworkObject radio = node.Tag as RadioNetworkObject;
                if (radio != null)
                {
                    if (radio is BaseRadio)
                    {
                        if (!VerifyChannelValidity(radio as BaseRadio))
                        {
                            return;
                        }
                    }

                    RadioTask task = new RadioTask(radio, RadioTask.TaskType.UploadRadioSettings);
                    _MainForm.AddRadioTask(task);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a firmware file (.bin, .pkg or .img) and queues an `UpgradeFirmware`
        /// task. The dialog opens in the saved folder, and the chosen file's folder is saved back
        /// so the next dialog opens there. Cancelling queues nothing.
        /// </summary>
        private void _OnPopMenuUpgradeRadio(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is RadioNetworkObject)
            {
                RadioNetworkObject radio = node.Tag as RadioNetworkObject;
                if (radio != null)
                {
                    OpenFileDialog oFileDialog = new OpenFileDialog();
                    oFileDialog.InitialDirectory = Settings.Default.InitialDir;
                    oFileDialog.AddExtension = true;
                    oFileDialog.CheckFileExists = true;
                    oFileDialog.Filter = "Firmware Files|*.bin;*.pkg;*.img";

                    if (DialogResult.OK == oFileDialog.ShowDialog(this))
                    {
                        string fileName = oFileDialog.FileName;

                        Settings.Default.InitialDir = Path.GetDirectoryName(fileName);
                        Settings.Default.Save();

                        // The firmware path reaches the task through `TaskObject`. The task type
                        // alone does not carry it.
                        RadioTask task = new RadioTask(radio, RadioTask.TaskType.UpgradeFirmware);
                        task.TaskObject = fileName;
                        _MainForm.AddRadioTask(task);
                    }
                }
            }
        }

        /// <summary>
        /// Queues a reset task for any network object, with no confirmation.
        /// </summary>
        private void _OnPopMenuResetRadio(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is RadioNetworkObject)
            {
                RadioNetworkObject radio = node.Tag as RadioNetworkObject;
                if (radio != null)
                {
                    RadioTask task = new RadioTask(radio, RadioTask.TaskType.ResetRadio);
                    _MainForm.AddRadioTask(task);
                }
            }
        }

        /// <summary>
        /// Resets the connected local radio to factory defaults at once, through `RadioInterface`
        /// on the calling thread, not through the task queue. A model code is picked from the
        /// network's default model and the radio's class. The connected unit address is then
        /// compared with the selected radio's address before the reset runs.
        /// </summary>
        private void _OnPopMenuResetToDefault(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is BaseRadio)
            {
                BaseRadio radio = node.Tag as BaseRadio;
                if (radio != null)
                {
                    string UA = (string)radio.CustomizedAttribute[radio.UnitAddressKey];
                    string model = "";
                    // Example: `HYBRID_44` with a `RepeaterRadio` gives "7", the same code as a
                    // remote. A `LEAN` repeater gives "3". If neither the model nor the class
                    // matches any case, the model stays an empty string.
                    switch (radio.RadioNetwork.SelectedDefaultModel)
                    {
                        case RadioNetwork.DEFAULT_MODEL.LEAN:
                            {
                                if (radio is MasterRadio) model = "1";
                                else if (radio is RemoteRadio) model = "2";
                                else if (radio is RepeaterRadio) model = "3";
                                break;
                            }
                        case RadioNetwork.DEFAULT_MODEL.HYBRID_20_38:
                            {
                                if (radio is MasterRadio) model = "4";
                                else if (radio is RemoteRadio) model = "5";
                                else if (radio is RepeaterRadio) model = "5";
                                break;
                            }
                        case RadioNetwork.DEFAULT_MODEL.HYBRID_44:
                            {
                                if (radio is MasterRadio) model = "6";
                                else if (radio is RemoteRadio) model = "7";
                                else if (radio is RepeaterRadio) model = "7";
                                break;
                            }
                        case RadioNetwork.DEFAULT_MODEL.HYBRID_81:
                            {
                                if (radio is MasterRadio) model = "8";
                                else if (radio is RemoteRadio) model = "9";
                                else if (radio is RepeaterRadio) model = "9";
                                break;
                            }
                    }
                    // `Convert.ToUInt16` turns the unit address attribute into a number. A numeric
                    // string above 65535 throws an `OverflowException`, and a non-numeric string
                    // throws a `FormatException`.
                    ushort shortUA = Convert.ToUInt16(radio.CustomizedAttribute[radio.UnitAddressKey]);
                    RadioInterface ri = new RadioInterface(radio.RadioNetwork );
                    Cursor.Current = Cursors.WaitCursor;
                    // If the connection cannot be opened, the handler returns and no reset is
                    // tried.
                    if (!ri.OpenConnection())
                        return;
                    // The connection is used only to read the current unit address. It is closed
                    // before any prompt and opened again for the reset.
                    ushort queryUA = ri.QueryCurrentUA();
                    ri.CloseConnection();
                    Cursor.Current = Cursors.Default;

                    bool bProceedReset = true;

                    // Example: if the connected radio reports 12 and the selected radio holds 15,
                    // the user sees both numbers. "No", the default button, cancels the reset.
                    // When the two match, the reset goes ahead without asking.
                    if (shortUA != queryUA)
                    {
                        DialogResult dResult = MessageBox.Show(this, String.Format("Connected radio is unit #{0}\nSelected radio is unit #{1}\nAre you sure you want to proceed?", queryUA, shortUA), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dResult == DialogResult.No)
                            bProceedReset = false;
                    }

                    if (bProceedReset)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        ri.OpenConnection();
                        // The reset is sent with first argument 0 and the chosen model code. Its
                        // boolean result only picks the success or failure text shown in the main
                        // form's message box.
                        bool bResult = ri.ResetRadioToDefault(0, model);
                        if (bResult)
                            _MainForm.UpdateMessageBox("Resetting Local Radio to factory default (Standard Mode) Succeeded.");
                        else
                            _MainForm.UpdateMessageBox("Resetting Local Radio to factory default (Standard Mode) FAILED!");
                        ri.CloseConnection();
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the local configuration dialog modally, preset from the selected radio.
        /// `BaseRadio` and `BasePicoRadio` are handled in separate branches with the same steps.
        /// `SetDefault` is called before `ShowDialog` so the dialog opens already filled in.
        /// </summary>
        private void _OnUseForLocalConfiguration(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null)
            {
                if (node.Tag is BaseRadio)
                {
                    BaseRadio radio = node.Tag as BaseRadio;
                    if (radio != null)
                    {
                        frmLocal frm = new frmLocal(_MainForm, radio.RadioNetwork);
                        frm.SetDefault(radio);
                        frm.ShowDialog(this);
                    }
                }
                else if (node.Tag is BasePicoRadio)
                {
                    BasePicoRadio picoRadio = node.Tag as BasePicoRadio;
                    if (picoRadio != null)
                    {
                        frmLocal frm = new frmLocal(_MainForm, picoRadio.RadioNetwork);
                        frm.SetDefault(picoRadio);
                        frm.ShowDialog(this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the device description over SNMP, using the community strings and timeout from the
        /// main form's options, and uses it as the device ID. Nothing happens if the read fails or
        /// the name is unchanged. A rename is refused if another IP device in the same network
        /// already has that name.
        /// </summary>
        private void _OnPopMenuReadDeviceName(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is BaseIpRadio)
            {
                BaseIpRadio device = node.Tag as BaseIpRadio;
                if (device != null)
                {
                    string strDeviceName = string.Empty;

                    SnmpInterface snmpIf = new SnmpInterface(device, _MainForm.Options.ReadCommunity, _MainForm.Options.WriteCommunity, _MainForm.Options.Timeout);
                    if (snmpIf.ReadDescription(ref strDeviceName) == true)
                    {
                        bool bNewNameValid = true;

                        // Uniqueness is judged by MAC address, so the device does not clash with
                        // itself. Example: a device with a different MAC already named "Site-A"
                        // blocks renaming to "Site-A". Non-IP objects with that name are ignored.
                        if (device.ID != strDeviceName)
                        {
                            foreach (RadioNetworkObject o in device.RadioNetwork.RadioNetworkObjects)
                            {
                                if (o is BaseIpRadio)
                                {
                                    if (((o as BaseIpRadio).MacAddress) != device.MacAddress)
                                    {
                                        if (o.ID == strDeviceName)
                                            bNewNameValid = false;
                                    }
                                }
                            }

                            if (bNewNameValid == true)
                            {
                                // After the rename, the map label and the tree are updated. The
                                // after-select handler is then called directly with null
                                // arguments, and the workspace root is flagged as modified.
                                device.ID = strDeviceName;
                                RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(device.RadioNetwork);
                                if (viewer != null)
                                    viewer._UpdateRadioName(device);
                                _RefreshTreeView(device.RadioNetwork);
                                _RadioNetworkPackTree_AfterSelect(null, null);

                                (this._Root.Tag as _NodeInfo).SetModified(true);
                            }
                            else
                                _MainForm.UpdateMessageBox(String.Format("Device '{0}' cannot be renamed to '{1}' because another device with the same name is in the network.", device.ID, strDeviceName));
                        }
                    }
                } // if (device != null)
            } 
        }

        /// <summary>
        /// These handlers forward to the main form's File menu handlers, passing the sender and
        /// args through unchanged.
        /// </summary>
        private void _OnPopMenuNewWorkspace(object sender, System.EventArgs args)
        {
            _MainForm._MenuFileNewWorkspace_Click(sender, args);
        }

        private void _OnPopMenuDalleTroPack(object sender, System.EventArgs args)
        {
            _MainForm._MenuFileOpenWorkspace_Click(sender, args);
        }

        private void _OnPopMenuCloseRadioNetworkPack(object sender, System.EventArgs args)
        {
            _MainForm._MenuFileClose_Click(sender, args);
        }

        private void _OnPopMenuNewRadioNetwork(object sender, System.EventArgs args)
        {
            _MainForm._MenuFileNewNetwork_Click(sender, args);
        }

        private void _OnPopMenuDalleTro(object sender, System.EventArgs args)
        {
            _MainForm._MenuFileOpenNetwork_Click(sender, args);
        }

        /// <summary>
        /// Copies only the single object on the selected node, through the same routine as a
        /// multi-object copy.
        /// </summary>
        private void _OnPopMenuCopy(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is RadioNetworkObject)
            {
                _DoElementsCopy(new RadioNetworkObject[] { node.Tag as RadioNetworkObject });
            }
        }

        /// <summary>
        /// Asks an IP device to flash its LEDs. The device's sub-template file must match a
        /// sub-template known to the main form, otherwise an "unknown device type" message is shown
        /// and nothing is sent. The MAC address is passed formatted by `Utils.FormatMac`.
        /// </summary>
        private void _OnPopMenuFlashLeds(object sender, System.EventArgs args)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is BaseIpRadio)
            {
                BaseIpRadio device = node.Tag as BaseIpRadio;
                SubTemplateInfo sti = _MainForm.SubTemplates.Find(x => x.FileName == device.SubTemplateFile);
                if (sti == null)
                {
                    _MainForm.UpdateMessageBox(String.Format("Cannot flash the LEDs of '{0}': unknown device type.", device.ID));
                    return;
                }

                IpScan ipScan = new IpScan();
                ipScan.FlashLed(sti, Utils.FormatMac(device.MacAddress));
                // The message reports only that the flash was requested. It does not say whether
                // the device reacted.
                _MainForm.UpdateMessageBox(String.Format("Flashing the LEDs of '{0}'.", device.ID));
            }
        }

        /// <summary>
        /// Each of the two mode-change menu items passes a fixed mode name string to
        /// `_ChangeOpMode`.
        /// </summary>
        private void _OnPopMenuChangeToRepeater(object sender, System.EventArgs args)
        {
            _ChangeOpMode("Repeater");
        }

        private void _OnPopMenuChangeToRemote(object sender, System.EventArgs args)
        {
            _ChangeOpMode("Remote");
        }

        /// <summary>
        /// Changes a `BaseRadio`'s operating mode through its network, then rebuilds the tree and
        /// reloads the map if a viewer is open. The object is looked up again by the radio's ID and
        /// selected if found, rather than reselecting the old reference. The workspace is then
        /// marked as modified.
        /// </summary>
        private void _ChangeOpMode(string operatingMode)
        {
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            if (node != null && node.Tag is BaseRadio)
            {
                BaseRadio radio = node.Tag as BaseRadio;
                RadioNetwork radioNetwork = radio.RadioNetwork;

                radioNetwork.ChangeOpMode(radio, operatingMode);

                _RefreshTreeView(radioNetwork);
                RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(radioNetwork);
                if (viewer != null)
                    viewer._ReloadNetworkObjects();
                RadioNetworkObject changed = radioNetwork.GetRadioNetworkObject(radio.ID);
                if (changed != null)
                    _SelectObject(changed);
                (this._Root.Tag as _NodeInfo).SetModified(true);
            }
        }

        /// <summary>
        /// Deletes the object on one tree node after confirmation, unless the location is locked. A
        /// null node, or a node whose Tag is not a network object, is ignored. After the delete,
        /// the tree, any open map viewer and the diagnostic view are all refreshed.
        /// </summary>
        private void _DoDeleteRadioNetworkObject(TreeNode node)
        {
            if (node == null || !(node.Tag is RadioNetworkObject))
                return;

            RadioNetworkObject radio = node.Tag as RadioNetworkObject;
            RadioNetwork radioNetwork = radio.RadioNetwork;

            if (_MainForm.LocationLocked)
            {
                MessageBox.Show(_MainForm, "Location locked, no unit can be removed.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The prompt names the object through its `ToString()` value.
                if (MessageBox.Show(_MainForm, string.Format("Are you sure you want to permanently delete \"{0}\"?", radio.ToString()), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    radioNetwork.DeleteElement(radio);
                    _RefreshTreeView(radioNetwork);

                    RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(radioNetwork);
                    if (viewer != null)
                        viewer._ReloadNetworkObjects();
                    _MainForm._RadioDiagnosticView.ForceReload();
                }
            }
        }

        /// <summary>
        /// Replaces the shared clipboard contents with the given objects. The list is cleared
        /// first, so an empty array leaves the clipboard empty. Links are skipped, so only non-link
        /// elements are placed on the clipboard.
        /// </summary>
        public void _DoElementsCopy(RadioNetworkObject[] radioNetworkObjects)
        {
            ClipBoard.RadioNetworkObjects.Clear();
            foreach (RadioNetworkObject rno in radioNetworkObjects)
            {
                if (rno is RadioLink)
                    continue;
                ClipBoard.RadioNetworkObjects.Add(rno);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A right-click selects the node under the pointer, builds a menu suited to the node's Tag
        /// and shows it. A left-click on a remote, repeater or IP device records it as a possible
        /// drag start. Clicks on empty space do nothing.
        /// </summary>
        private void _RadioNetworkPackTree_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right-click causes node selection to occur
                TreeNode node = _RadioNetworkPackTree.GetNodeAt(new Point(e.X,e.Y));
                if (node != null)
                {
                    ArrayList menuCommands = new ArrayList();
                    MenuCommand menuCommand;
                    // The node is selected before the menu is built, because most handlers read
                    // `SelectedNode` when they run.
                    _RadioNetworkPackTree.SelectedNode = node;
                    
                    if (node.Tag is RadioNetworkPackExplorer._NodeInfo)
                    {
                        RadioNetworkPackExplorer._NodeInfo ni = node.Tag as RadioNetworkPackExplorer._NodeInfo;
                        if (ni.NodeType == RadioNetworkPackExplorer._NodeType.Root)
                        {
                            // An empty workspace offers only New and Open. A loaded one offers
                            // rename, close and adding networks. Items labelled "-" are
                            // separators.
                            if (_IsEmpty)
                            {
                                menuCommand = new MenuCommand("New Workspace", _ExplorerImageList, _IMG_IDX_NEW_RADIONETWORK, new EventHandler(_OnPopMenuNewWorkspace));
                                menuCommands.Add(menuCommand);
                                menuCommand = new MenuCommand("Open Workspace", _ExplorerImageList, _IMG_IDX_OPEN_RADIONETWORK, new EventHandler(_OnPopMenuDalleTroPack));
                                menuCommands.Add(menuCommand);
                            }
                            else
                            {
                                menuCommand = new MenuCommand("Rename Workspace", _ExplorerImageList, 9, new EventHandler(_OnPopMenuRenameWorkspace));
                                menuCommands.Add(menuCommand);

                                menuCommand = new MenuCommand("Close Workspace", null, 0, new EventHandler(_OnPopMenuCloseRadioNetworkPack));
                                menuCommands.Add(menuCommand);

                                menuCommand = new MenuCommand("-", null, 0, null);
                                menuCommands.Add(menuCommand);
                                menuCommand = new MenuCommand("New RadioNetwork...", _ExplorerImageList, _IMG_IDX_NEW_RADIONETWORK, new EventHandler(_OnPopMenuNewRadioNetwork));
                                menuCommands.Add(menuCommand);
                                menuCommand = new MenuCommand("Add Existing RadioNetwork...", _ExplorerImageList, _IMG_IDX_OPEN_RADIONETWORK, new EventHandler(_OnPopMenuDalleTro));
                                menuCommands.Add(menuCommand);
                            }
                        }
                        else if (ni.NodeType == RadioNetworkPackExplorer._NodeType.RadioNetwork)
                        {
                            RadioNetwork radioNetwork = ni.Tag as RadioNetwork;
                            _PopulateNetworkPopMenu(radioNetwork, menuCommands);
                        }
                        else if (ni.NodeType == RadioNetworkPackExplorer._NodeType.Folder)
                        {
                            // The folder node's `FolderPath` is matched against each folder's
                            // `FullPath`, and the first match wins. With no match the list stays
                            // empty and no menu appears.
                            RadioNetwork radioNetwork = ni.Tag as RadioNetwork;
                            foreach (FolderObject fo in radioNetwork.Folders)
                            {
                                if (fo.FullPath == ni.FolderPath)
                                {
                                    _PopulateFolderPopMenu(radioNetwork, fo, menuCommands);
                                    break;
                                }
                            }
                        }
                    }
                    else if (node.Tag is RadioNetworkObject)
                    {
                        RadioNetworkObject item = node.Tag as RadioNetworkObject;
                        _PopulateRadioPopMenu(item, menuCommands);
                    }

                    // The menu is shown only if commands were added. The `ArrayList` is converted
                    // to a typed array, and the click point is converted to screen coordinates for
                    // placing the popup.
                    if (menuCommands.Count > 0)
                    {
                        PopupMenu menu = new PopupMenu();
                        menu.MenuCommands.AddRange((MenuCommand[])menuCommands.ToArray(typeof(MenuCommand)));
                        menu.Style = VisualStyle.IDE;
                        menu.TrackPopup(_RadioNetworkPackTree.PointToScreen(new Point(e.X,e.Y)));
                    }
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                TreeNode node = _RadioNetworkPackTree.GetNodeAt(new Point(e.X, e.Y));
                if (node != null)
                {
                    if (node.Tag is RadioNetworkObject)
                    {
                        // can't drag a master or bridge
                        if (node.Tag is RemoteRadio || node.Tag is RepeaterRadio || node.Tag is BaseIpRadio)
                        {
                            // Only the candidate object, a flag and the screen mouse position are
                            // recorded here. No drag is started in this handler.
                            _StartDrag = true;
                            _DragObject = node.Tag as RadioNetworkObject;
                            _StartDragPos = Control.MousePosition;
                        }
                    }
                }
            }
        }
        #endregion

        #region Populate Functions

        /// <summary>
        /// Builds the menu for a multi-selection. It counts the `BaseRadio` elements and, among
        /// them, the masters and repeaters. "Delete Selected Radios" needs at least one radio.
        /// "Re-Link" also needs at least two radios with at least one master or repeater. Example:
        /// one master and one remote give 2 and 1, so both items appear; two remotes give only
        /// Delete.
        /// </summary>
        public void _PopulateMultiSelectedPopMenu(RadioNetwork rn, ArrayList menuCommands)
        {
            // The caller's list is cleared first. With no radios selected it stays empty.
            menuCommands.Clear();

            int nRadios = 0;
            int nRepeaters = 0;

            for (int nIdx = 0; nIdx < rn.SelectedElements.Count; nIdx++)
            {
                if (rn.SelectedElements[nIdx] is BaseRadio)
                {
                    nRadios++;
                    if (rn.SelectedElements[nIdx] is MasterRadio || rn.SelectedElements[nIdx] is RepeaterRadio)
                        nRepeaters++;
                }
            }

            if (nRadios > 0)
            {
                MenuCommand menuCommand = new MenuCommand("Delete Selected Radios", _ExplorerImageList, _IMG_IDX_DELETE, new EventHandler(_OnPopMenuDeleteMultiRadioNetworkObjects));
                menuCommands.Add(menuCommand);
                if (nRadios > 1 && nRepeaters >= 1)
                {
                    menuCommand = new MenuCommand("-", null, 0, null);
                    menuCommands.Add(menuCommand);

                    menuCommand = new MenuCommand("Re-Link", _ExplorerImageList, _IMG_IDX_LINK, new EventHandler(_OnPopMenuRelink));
                    menuCommands.Add(menuCommand);
                }
            }
        }

        /// <summary>
        /// Builds the folder menu into the caller's list, clearing it first. "Ping Test", the color
        /// items and the folder items always appear. The visibility item reads "Hide Devices" or
        /// "Show Devices" from `fo.Visible`, and both labels call the same `_OnPopMenuSetVisible`
        /// handler.
        /// </summary>
        public void _PopulateFolderPopMenu(RadioNetwork rn, FolderObject fo, ArrayList menuCommands)
        {
            menuCommands.Clear();

            MenuCommand menuCommand = null;

            menuCommand = new MenuCommand("Ping Test", new EventHandler(_OnPopMenuPingTest));
            menuCommands.Add(menuCommand);

            menuCommand = new MenuCommand("-", null, 0, null);
            menuCommands.Add(menuCommand);

            if (fo.Visible)
            {
                menuCommand = new MenuCommand("Hide Devices", new EventHandler(this._OnPopMenuSetVisible));
                menuCommands.Add(menuCommand);

                // Zoom and center is offered only while the folder's devices are visible.
                menuCommand = new MenuCommand("Zoom and Center Devices", this._ExplorerImageList, 26, new EventHandler(this._OnPopMenuZoomAndCenterGroup));
                menuCommands.Add(menuCommand);
            }
            else
            {
                menuCommand = new MenuCommand("Show Devices", new EventHandler(this._OnPopMenuSetVisible));
                menuCommands.Add(menuCommand);
            }

            menuCommand = new MenuCommand("Set Devices Color", this._ExplorerImageList, 6, new EventHandler(this._OnPopMenuSetFolderColor));
            menuCommands.Add(menuCommand);

            menuCommand = new MenuCommand("Clear Devices Color", this._ExplorerImageList, 6, new EventHandler(this._OnPopMenuClearFolderColor));
            menuCommands.Add(menuCommand);

            menuCommand = new MenuCommand("-", null, 0, null);
            menuCommands.Add(menuCommand);

            menuCommand = new Crownwood.Magic.Menus.MenuCommand("Create Folder", this._ExplorerImageList, 22, new EventHandler(this._OnPopMenuCreateFolder));
            menuCommands.Add(menuCommand);

            menuCommand = new Crownwood.Magic.Menus.MenuCommand("Rename Folder", this._ExplorerImageList, 9, new EventHandler(this._OnPopMenuRenameFolder));
            menuCommands.Add(menuCommand);

            menuCommand = new Crownwood.Magic.Menus.MenuCommand("Remove Folder", this._ExplorerImageList, 11, new EventHandler(this._OnPopMenuDeleteTreeNode));
            menuCommands.Add(menuCommand);
        }

        #endregion
    }
}
