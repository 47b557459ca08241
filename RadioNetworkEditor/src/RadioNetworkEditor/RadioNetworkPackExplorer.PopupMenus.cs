/*
 * Builds the right-click menus for the explorer tree's network, device and link nodes, and handles
 * the tree's drag start and selection events. Each _Populate method clears the caller's ArrayList,
 * then appends Crownwood MenuCommand items. Which items appear depends on the network template's
 * flags (UseSnmp, UseUAV6, UseChannelMap, UseFreqMap), the serial communication method and the
 * device's runtime type. Mouse move and mouse up share the _StartDrag flag with whatever code sets
 * it and _StartDragPos, so a drag begins only once the pointer has moved far enough. AfterSelect
 * pushes the selected node's Tag into _MainForm's property grid, views and menu state unless
 * _replaceMode is set.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

using Crownwood.Magic.Menus;
using Crownwood.Magic.Controls;
using DalleTro.RadioNetworkEngine;

// Define Main Class RadioNetworkPackExplorer
namespace DalleTro.RadioNetworkEditor
{
    // This class handles the activities of the RadioNetworkPackTree object
    public partial class RadioNetworkPackExplorer : UserControl
    {
        // Populate network pop menu based on specified RadioNetwork object
        public void _PopulateNetworkPopMenu(RadioNetwork rn, ArrayList menuCommands)
        {
            // The list is cleared first so the caller's collection holds only this network's
            // commands; without it, reopening the menu would append a second copy of every item.
            menuCommands.Clear();
            MenuCommand mItem;
            // This block and the UseSnmp block further down test the same flag in opposite senses,
            // so a network gets exactly one of the two groups.
            if (!rn._RadioTemplate.UseSnmp)
            {
                // UseUAV6 templates get Login and local-unit discovery before the global read;
                // other non-SNMP templates get a single read that names the master.
                if (rn._RadioTemplate.UseUAV6)
                {
                    mItem = new MenuCommand("Login", _ExplorerImageList,
                        _IMG_IDX_RADIONETWORK, new System.EventHandler(_OnPopMenuLogin));
                    menuCommands.Add(mItem);

                    mItem = new MenuCommand("Find Local Unit", _ExplorerImageList,
            _IMG_IDX_UPLOAD, new System.EventHandler(_OnPopMenuQueryLocalUA));
                    menuCommands.Add(mItem);

                    // This item and the one in the else branch share _OnPopMenuReadRadioNetwork;
                    // only the label differs between the two template kinds.
                    mItem = new MenuCommand("Read Global Settings", _ExplorerImageList,
                        _IMG_IDX_UPLOAD, new System.EventHandler(_OnPopMenuReadRadioNetwork));
                    menuCommands.Add(mItem);
                }
                else
                {
                    mItem = new MenuCommand("Read Global Settings from Master", _ExplorerImageList,
                        _IMG_IDX_UPLOAD, new System.EventHandler(_OnPopMenuReadRadioNetwork));
                    menuCommands.Add(mItem);
                }

                mItem = new MenuCommand("Schedule Read Radio Settings from all Radios", _ExplorerImageList,
                    _IMG_IDX_UPLOAD, new System.EventHandler(_OnPopMenuReadAllRadio));
                menuCommands.Add(mItem);

                // A MenuCommand whose text is "-" is drawn as a separator by the menu library, so
                // it gets no image list, image or handler.
                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);
                
                mItem = new MenuCommand("Upload Global Settings to all Radios", _ExplorerImageList,
                    _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuWriteRadioNetwork));
                menuCommands.Add(mItem);

                // Data mask and repeater registration uploads are offered only to non-UAV6
                // templates.
                if (!rn._RadioTemplate.UseUAV6)
                {
                    mItem = new MenuCommand("Update Data Mask to all Radios", _ExplorerImageList,
                        _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuUpdateDataMaskAllRadio));
                    menuCommands.Add(mItem);

                    // Contains is a case-sensitive substring test, so any template name with
                    // "Trans" anywhere in it hides the repeater registrations item.
                    if (!rn._RadioTemplate.RadioTemplateName.Contains("Trans"))
                    {
                        mItem = new MenuCommand("Upload Repeater Registrations to all Radios", _ExplorerImageList,
                            _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuUploadRepeaterRegistrationsAllRadio));
                        menuCommands.Add(mItem);
                    }
                    // This separator sits inside the non-UAV6 branch, so UAV6 menus run straight
                    // from the global upload to the scheduled settings upload.
                    mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                    menuCommands.Add(mItem);
                }
                mItem = new MenuCommand("Schedule Upload Radio Settings to all Radios", _ExplorerImageList,
                    _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuProgramAllRadio));
                menuCommands.Add(mItem);

                // Both branches bind _OnPopMenuUpgradeAllFirmware; UAV6 templates only see a label
                // that limits the broadcast to slaves.
                if (!rn._RadioTemplate.UseUAV6)
                {
                    mItem = new MenuCommand("Schedule Firmware Upgrade to all Radios...", 
                        _ExplorerImageList, _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuUpgradeAllFirmware));
                    menuCommands.Add(mItem);
                }
            
                else
                {
                    mItem = new MenuCommand("Schedule Broadcast Firmware Upgrade (Slaves only)...",
                        _ExplorerImageList, _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuUpgradeAllFirmware));
                    menuCommands.Add(mItem);
                }

                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);
            }

            if (rn._RadioTemplate.UseSnmp)
            {
                // This constructor takes no image list, so the item has no icon.
                mItem = new MenuCommand("Ping Test",
                    new System.EventHandler(_OnPopMenuPingTest));
                menuCommands.Add(mItem);

                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);

                mItem = new MenuCommand("Create Folder", _ExplorerImageList,
                    _IMG_IDX_FOLDER, new System.EventHandler(_OnPopMenuCreateFolder));
                menuCommands.Add(mItem);
            }

            // The raw image index 9 is the same one Rename Device uses in the device menu.
            mItem = new MenuCommand("Rename Network", _ExplorerImageList,
                9, new System.EventHandler(_OnPopMenuRenameNetwork));
            menuCommands.Add(mItem);

            mItem = new MenuCommand("Replicate Network As...", _ExplorerImageList,
                _IMG_IDX_SAVE, new System.EventHandler(_OnPopMenuRadioNetworkCreateCopy));
            menuCommands.Add(mItem);

            // Paste appears only while ClipBoard.RadioNetworkObjects holds at least one entry; the
            // check runs when the menu is built, so the list must be rebuilt to reflect later
            // clipboard changes.
            if (ClipBoard.RadioNetworkObjects.Count > 0)
            {
                mItem = new MenuCommand("Paste Radio", _ExplorerImageList,
                    _IMG_IDX_PASTE, new System.EventHandler(_OnPopMenuPaste));
                menuCommands.Add(mItem);
            }

            mItem = new MenuCommand("Remove Network", _ExplorerImageList,
                _IMG_IDX_DELETE, new System.EventHandler(_OnPopMenuDeleteTreeNode));
            menuCommands.Add(mItem);

            mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            menuCommands.Add(mItem);

            // The Map Type parent has no handler and only opens its submenu. Every child except
            // the separators binds _OnPopMenuMapType and is told apart only by its Tag string.
            mItem = new MenuCommand("Map Type...", _ExplorerImageList, _IMG_IDX_GLOBE,
                (System.EventHandler)null);
            menuCommands.Add(mItem);
            MenuCommand newItem;

            newItem = new MenuCommand("Open Street Map", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            // The Tag string is all that distinguishes these sibling items for the shared handler,
            // so it must stay in step with whatever _OnPopMenuMapType compares it against.
            newItem.Tag = "OpenStreetMap";
            // Children go into the parent's own MenuCommands collection. Adding them after the
            // parent was placed in menuCommands still works because the list holds the same object
            // reference.
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("Google Map", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            newItem.Tag = "GoogleMap";
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("Google Hybrid Map", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            newItem.Tag = "GoogleHybridMap";
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("Google Terrain Map", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            newItem.Tag = "GoogleTerrainMap";
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("None", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            newItem.Tag = "None";
            mItem.MenuCommands.Add(newItem);

            newItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            mItem.MenuCommands.Add(newItem);

            // Clear Cache is routed through the same map-type handler, with Tag "ClearCache"
            // rather than a map name.
            newItem = new MenuCommand("Clear Cache", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuMapType));
            newItem.Tag = "ClearCache";
            mItem.MenuCommands.Add(newItem);

            // mItem is reused only after the submenu is complete, so reassigning it here does not
            // detach the Map Type parent already in the list.
            mItem = new MenuCommand("Zoom and Center Devices", _ExplorerImageList, _IMG_IDX_GLOBE,
                new System.EventHandler(_OnPopMenuZoomAndCenterRadios));
            menuCommands.Add(mItem);

            mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            menuCommands.Add(mItem);

            mItem = new MenuCommand("Network Scan", _ExplorerImageList, _IMG_IDX_RADIONETWORK,
                new System.EventHandler(_OnPopMenuDiscoverRadioNetwork));
            // Network Scan stays visible but is disabled while the main form's lock toolbar button
            // is checked, as read at build time.
            mItem.Enabled = !_MainForm.ToolStripBtnLock.Checked;
            menuCommands.Add(mItem);

            // Link rate and channel frequency table editors are offered only to templates that use
            // a channel map.
            if (rn._RadioTemplate.UseChannelMap)
            {
                mItem = new MenuCommand("Link Rate / Bandwidth Selection...",
                    _ExplorerImageList, _IMG_IDX_RADIONETWORK,
                    new System.EventHandler(_OnPopMenuLinkRateBandwidth));
                menuCommands.Add(mItem);

                mItem = new MenuCommand("Channel Frequency Tables...",
                    _ExplorerImageList, _IMG_IDX_RADIONETWORK,
                    new System.EventHandler(_OnPopMenuChannelFrequencyTables));
                menuCommands.Add(mItem);
            }

            // Both strings must match exactly, with case-sensitive Equals. Because of
            // short-circuit evaluation, ModemType is only dereferenced when the template name
            // matches, and then it must be non-null.
            if (rn._RadioTemplate.RadioTemplateName.Equals("Pico400FH")
                && rn.ModemType.Equals("Freq Hop 400MHz"))
            {
                mItem = new MenuCommand("Frequency Hopping Tables...",
                    _ExplorerImageList, _IMG_IDX_RADIONETWORK,
                    new System.EventHandler(_OnPopMenuFrequencyHoppingTables));
                menuCommands.Add(mItem);
            }

            // Frequency restrictions and the network sniffer come as a pair for templates that use
            // a frequency map.
            if (rn._RadioTemplate.UseFreqMap)
            {
                mItem = new MenuCommand("Frequency Restrictions...", _ExplorerImageList,
                    _IMG_IDX_RADIONETWORK,
                    new System.EventHandler(_OnPopMenuFrequencyRestrictions));
                menuCommands.Add(mItem);

                mItem = new MenuCommand("Network Sniffer...", _ExplorerImageList, _IMG_IDX_RADIONETWORK,
                    new System.EventHandler(_OnPopMenuNetworkMonitor));
                menuCommands.Add(mItem);
            }
        }

        /// <summary>
        /// Builds the device menu. rno.RadioNetwork and its _RadioTemplate must be non-null,
        /// because nearly every item reads them.
        /// </summary>
        public void _PopulateRadioPopMenu(RadioNetworkObject rno, ArrayList menuCommands)
        {
            menuCommands.Clear();
            MenuCommand mItem;
            // SNMP devices get the web UI launch and the device-name read at the very top of the
            // menu.
            if (rno.RadioNetwork._RadioTemplate.UseSnmp)
            {
                mItem = new MenuCommand("Launch Advanced Configuration", _ExplorerImageList,
                    _IMG_IDX_NEW_RADIONETWORK, new System.EventHandler(_OnPopMenuLaunchWebUi));
                menuCommands.Add(mItem);

                mItem = new MenuCommand("Read Device Name", _ExplorerImageList,
                    _IMG_IDX_UPLOAD, new System.EventHandler(_OnPopMenuReadDeviceName));
                menuCommands.Add(mItem);
            }

            mItem = new MenuCommand("Read Radio Settings", _ExplorerImageList, _IMG_IDX_UPLOAD,
                new System.EventHandler(_OnPopMenuReadRemoteRadio));
            // When the network uses AT_COMMAND serial access, these items stay in the menu but are
            // disabled: read, upload, the following separator, firmware upgrade and reboot.
            if (rno.RadioNetwork.SerialMethod == CommunicationMethod.AT_COMMAND)
                mItem.Enabled = false;
            menuCommands.Add(mItem);

            if (!rno.RadioNetwork._RadioTemplate.UseSnmp)
            {
                mItem = new MenuCommand("Upload Radio Settings", _ExplorerImageList,
                    _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuProgramRemoteRadio));
                // Upload is disabled for a BasePicoRadio whose Updated flag is false; other device
                // types skip this test. Either this test or the AT_COMMAND test is enough to
                // disable the item.
                if ((rno as BasePicoRadio) != null)
                    if ((rno as BasePicoRadio).Updated == false)
                        mItem.Enabled = false;
                if (rno.RadioNetwork.SerialMethod == CommunicationMethod.AT_COMMAND)
                    mItem.Enabled = false;
                menuCommands.Add(mItem);

                if (!rno.RadioNetwork._RadioTemplate.UseSnmp)
                {
                    // The raw image index 5 is used directly rather than a named constant.
                    mItem = new MenuCommand("Use for Local Configuration", _ExplorerImageList, 5,
                        new System.EventHandler(_OnUseForLocalConfiguration));
                    menuCommands.Add(mItem);
                }
            }

            mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            // Even the separator is disabled under AT_COMMAND, matching the greyed items around
            // it.
            if (rno.RadioNetwork.SerialMethod == CommunicationMethod.AT_COMMAND)
                mItem.Enabled = false;
            menuCommands.Add(mItem);

            mItem = new MenuCommand("Upgrade Firmware...", _ExplorerImageList,
                _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuUpgradeRadio));
            if (rno.RadioNetwork.SerialMethod == CommunicationMethod.AT_COMMAND)
                mItem.Enabled = false;
            menuCommands.Add(mItem);

            // Clear Statistics exists only for UAV6 templates.
            if (rno.RadioNetwork._RadioTemplate.UseUAV6)
            {
                mItem = new MenuCommand("Clear Statistics", _ExplorerImageList,
                    _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuClearStatistics));
                menuCommands.Add(mItem);
            }

            mItem = new MenuCommand("Reboot Device", _ExplorerImageList,
                _IMG_IDX_DOWNLOAD, new System.EventHandler(_OnPopMenuResetRadio));
            if (rno.RadioNetwork.SerialMethod == CommunicationMethod.AT_COMMAND)
                mItem.Enabled = false;
            menuCommands.Add(mItem);

            mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            menuCommands.Add(mItem);

            // SNMP devices get Ping Test; BaseIpRadio instances also get LAN device listing and,
            // for one sub-template, LED flashing. The group always ends with a separator.
            if (rno.RadioNetwork._RadioTemplate.UseSnmp)
            {
                mItem = new MenuCommand("Ping Test",
                    new System.EventHandler(_OnPopMenuPingTest));
                menuCommands.Add(mItem);
                if (rno as BaseIpRadio != null)
                {
                    BaseIpRadio bir = rno as BaseIpRadio;
                    // Flash LEDs is added only when SubTemplate.Id equals the unsigned literal
                    // 300; any other sub-template id skips it.
                    if (bir.SubTemplate.Id == 300u)
                    {
                        mItem = new MenuCommand("Flash LEDs",
                            new System.EventHandler(_OnPopMenuFlashLeds));
                        menuCommands.Add(mItem);
                    }
                    mItem = new MenuCommand("LAN Connected Devices...",
                        new System.EventHandler(_OnPopMenuLanConnectedDevices));
                    menuCommands.Add(mItem);
                }
                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);
            }
            else if (rno as BaseRadio != null)
            {
                // needSep makes sure a separator is added only when a role item was added. A
                // BaseRadio that is neither RemoteRadio nor RepeaterRadio therefore adds nothing,
                // and no second separator follows the one above.
                bool needSep = false;
                // The two role tests are independent. A remote is offered the change to repeater,
                // and a repeater the change to remote.
                if (rno as RemoteRadio != null)
                {
                    mItem = new MenuCommand("Change to Repeater",
                        new System.EventHandler(_OnPopMenuChangeToRepeater));
                    menuCommands.Add(mItem);
                    needSep = true;
                }
                if (rno as RepeaterRadio != null)
                {
                    mItem = new MenuCommand("Change to Remote",
                        new System.EventHandler(_OnPopMenuChangeToRemote));
                    menuCommands.Add(mItem);
                    needSep = true;
                }
                if (needSep)
                {
                    mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                    menuCommands.Add(mItem);
                }
            }

            // Noise RSSI is shown for BasePicoRadio devices when the template name matches one
            // fixed name or the modem type starts with "Freq Hop". For example, "Freq Hop 400MHz"
            // passes through StartsWith.
            if ((rno as BasePicoRadio) != null &&
                (rno.RadioNetwork._RadioTemplate.RadioTemplateName.Equals("Pico900") ||
                rno.RadioNetwork.ModemType.StartsWith("Freq Hop")))
            {
                mItem = new MenuCommand("Noise RSSI Level", _ExplorerImageList,
                _IMG_IDX_CHART, new System.EventHandler(_OnPopMenuNoiseRssiTable));
                menuCommands.Add(mItem);
                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);
            }

            if ((rno as BasePicoRadio) != null)
            {
                // Raw parameter read/write is limited to BasePicoRadio devices and carries its own
                // trailing separator.
                mItem = new MenuCommand("Read / Write Parameter", _ExplorerImageList, 3,
                    new System.EventHandler(_OnPopMenuReadWriteParameter));
                menuCommands.Add(mItem);

                mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
                menuCommands.Add(mItem);
            }
            
            mItem = new MenuCommand("Rename Device", _ExplorerImageList, 9,
                new System.EventHandler(_OnPopMenuRenameRadio));
            menuCommands.Add(mItem);

            // Changing the IP address is offered only on SNMP networks.
            if (rno.RadioNetwork._RadioTemplate.UseSnmp)
            {
                mItem = new MenuCommand("Change IP Address", _ExplorerImageList, 3,
                    new System.EventHandler(_OnPopMenuChangeIpAddress));
                menuCommands.Add(mItem);
            }

            mItem = new MenuCommand("Set GPS Coordinates", _ExplorerImageList, 3,
                new System.EventHandler(_OnPopMenuSetCoordinates));
            menuCommands.Add(mItem);

            mItem = new MenuCommand("-", (ImageList)null, 0, (System.EventHandler)null);
            menuCommands.Add(mItem);

            // Copy Radio needs both flags off, so neither SNMP nor UAV6 devices can be copied from
            // this menu.
            if (!rno.RadioNetwork._RadioTemplate.UseSnmp && !rno.RadioNetwork._RadioTemplate.UseUAV6)
            {
                mItem = new MenuCommand("Copy Radio", _ExplorerImageList, 16,
                    new System.EventHandler(_OnPopMenuCopy));
                menuCommands.Add(mItem);
            }

            mItem = new MenuCommand("Remove Device", _ExplorerImageList,
                _IMG_IDX_DELETE, new System.EventHandler(_OnPopMenuDeleteRadioNetworkObject));
            menuCommands.Add(mItem);

            // Remove Links follows Remove Device only on SNMP networks.
            if (rno.RadioNetwork._RadioTemplate.UseSnmp)
            {
                mItem = new MenuCommand("Remove Links", _ExplorerImageList,
                    _IMG_IDX_DELETE, new System.EventHandler(_OnPopMenuDeleteLinks));
                menuCommands.Add(mItem);
            }
        }

        /// <summary>
        /// Reads _SelectedObject rather than the tree node. If that object is not a BaseIpRadio,
        /// the click does nothing; otherwise the dialog runs modally until closed.
        /// </summary>
        private void _OnPopMenuLanConnectedDevices(object sender, EventArgs args)
        {
            BaseIpRadio radio = _SelectedObject as BaseIpRadio;
            if (null != radio)
                new frmLanConnectedDevices(_MainForm, radio).ShowDialog();
        }

        /// <summary>
        /// The link menu always holds a single item, and it reuses the same delete handler as
        /// Remove Device.
        /// </summary>
        public void _PopulateLinkPopMenu(RadioNetworkObject rno, ArrayList menuCommands)
        {
            menuCommands.Clear();
            MenuCommand mItem = new MenuCommand("Delete Radio Link", _ExplorerImageList,
                _IMG_IDX_DELETE, new System.EventHandler(_OnPopMenuDeleteRadioNetworkObject));
            menuCommands.Add(mItem);
        }

        private void _RadioNetworkPackTree_MouseMove(object sender, MouseEventArgs e)
        {
            // _StartDrag marks a pending drag. It is cleared on mouse up or once the drag actually
            // starts.
            if (_StartDrag)
            {
                // Delay a bit in case the user just wobbles the mouse with the mouse down
                Point p = Control.MousePosition;
                // Control.MousePosition is in screen coordinates, so _StartDragPos must be too.
                // The threshold is strictly more than 5 pixels on either axis: from (100,100), a
                // pointer at (105,105) waits, while (100,106) starts the drag.
                if (Math.Abs(p.X - _StartDragPos.X) > 5 ||
                    Math.Abs(p.Y - _StartDragPos.Y) > 5)
                {
                    // The flag is cleared before DoDragDrop, which blocks until the drop ends, so
                    // moves after the drop cannot start a second drag for the same press.
                    _StartDrag = false;
                    // _DragObject travels wrapped in RadioNetworkPackExplorerDropArg, and the
                    // target may choose to copy or move it.
                    DoDragDrop(new RadioNetworkPackExplorerDropArg(_DragObject),
                        DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
        }

        private void _RadioNetworkPackTree_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the button before the threshold is crossed cancels the pending drag, so a
            // simple click never drags.
            _StartDrag = false;
        }

        // Event handler for tree selection
        private void _RadioNetworkPackTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // In replace mode the whole selection response is skipped, including the property grid
            // and menu updates.
            if (_replaceMode) return;
            if (_RadioNetworkPackTree.SelectedNode != null)
            {
                // error becomes true only for a _NodeInfo that is neither a network nor a folder.
                // Later it decides whether menu options are refreshed for a network or reset with
                // null.
                bool error = false;
                ArrayList arrObjs = new ArrayList();
                // A RadioNetworkObject selection puts every object of its network into arrObjs
                // through EnumerateRadioNetworkObjects; any other tag contributes only itself.
                if (_RadioNetworkPackTree.SelectedNode.Tag is RadioNetworkObject)
                {
                    RadioNetworkObject selNetworkObj = _RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkObject;
                    RadioNetwork rn = selNetworkObj.RadioNetwork;
                    EnumerateRadioNetworkObjects(rn, arrObjs);
                }
                else arrObjs.Add(_RadioNetworkPackTree.SelectedNode.Tag);

                if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
                {
                    if ((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).NodeType == _NodeType.RadioNetwork)
                    {
                        // For network nodes the _NodeInfo.Tag must hold a RadioNetwork; the direct
                        // cast throws for any other non-null type.
                        RadioNetwork rn = (RadioNetwork)(_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag;
                        _MainForm._Property.PropGridAddNetworkItems(rn);
                        _MainForm._RadioDiagnosticView.UpdateView(rn);
                    }
                    else if ((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).NodeType == _NodeType.Folder)
                    {
                        // Folder nodes are identified by FolderPath, which drives both the
                        // property grid and the diagnostic view; the filler tab selection is
                        // cleared.
                        _MainForm._Property.PropGridAddFolderItems((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).FolderPath);
                        _MainForm._ClearFillerTabSelection();
                        string folderPath = (_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).FolderPath;
                        _MainForm._RadioDiagnosticView.UpdateView(folderPath);
                    }
                    else
                    {
                        // Any other _NodeInfo type empties the grid, clears the tab selection and
                        // resets the diagnostic view with an empty path.
                        error = true;
                        _MainForm._Property._PropertyGrid.ItemsClear();
                        _MainForm._ClearFillerTabSelection();
                        _MainForm._RadioDiagnosticView.UpdateView(string.Empty);
                    }
                    // Traffic and spectrum views are cleared for every _NodeInfo selection,
                    // whatever its type.
                    _MainForm._NetworkTrafficView.UpdateView(null);
                    _MainForm._SpectrumScanView.UpdateView(null);
                }
                else if (_RadioNetworkPackTree.SelectedNode.Tag is BaseRadio)
                {
                    // The type tests run in order and the first match wins. In this chain only IP
                    // radios feed real data to the traffic and spectrum views; the others pass
                    // null.
                    BaseRadio br = _RadioNetworkPackTree.SelectedNode.Tag as BaseRadio;
                    _MainForm._Property.PropGridAddRadioItems(br);
                    _MainForm._NetworkTrafficView.UpdateView(null);
                    _MainForm._SpectrumScanView.UpdateView(null);
                    _MainForm._RadioDiagnosticView.UpdateView((RadioNetworkObject)br);
                }
                else if (_RadioNetworkPackTree.SelectedNode.Tag is BaseIpRadio)
                {
                    // Only the IP radio branch is guarded. Any exception from these four updates
                    // becomes a message box, and the method still goes on to _SetObjects.
                    try
                    {

                        BaseIpRadio bma = _RadioNetworkPackTree.SelectedNode.Tag as BaseIpRadio;
                        _MainForm._Property.PropGridAddIpRadioItems(bma);
                        _MainForm._NetworkTrafficView.UpdateView(bma);
                        _MainForm._SpectrumScanView.UpdateView(bma);
                        _MainForm._RadioDiagnosticView.UpdateView((RadioNetworkObject)bma);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error showing properties of this unit");
                    }
                }
                else if (_RadioNetworkPackTree.SelectedNode.Tag is BasePicoRadio)
                {
                    BasePicoRadio brp = _RadioNetworkPackTree.SelectedNode.Tag as BasePicoRadio;

                    _MainForm._Property.PropGridAddPicoRadioItems(brp);
                    _MainForm._NetworkTrafficView.UpdateView(null);
                    _MainForm._SpectrumScanView.UpdateView(null);
                    _MainForm._RadioDiagnosticView.UpdateView((RadioNetworkObject)brp);
                }

                // _SetObjects runs for every selection, including the error case, with the
                // collected objects and the selected tag.
                _MainForm._Property._SetObjects((object[])arrObjs.ToArray(typeof(object)), _RadioNetworkPackTree.SelectedNode.Tag);
                if (error == false)
                {
                    if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
                    {
                        if ((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).NodeType == _NodeType.RadioNetwork ||
                            (_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).NodeType == _NodeType.Folder)
                        {
                            // Folder nodes go through the same RadioNetwork cast; a null Tag
                            // passes through as null to both calls.
                            RadioNetwork rn = (RadioNetwork)(_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag;
                            _MainForm._ObjectSelectedInExplorer(rn);
                            _MainForm.UpdateRadioMenuOptions(rn);
                        }
                    }
                    else
                    {
                        // Non-_NodeInfo tags are passed on as they are, and their network is read
                        // through a RadioNetworkObject cast, so such tags must be
                        // RadioNetworkObject instances.
                        _MainForm._ObjectSelectedInExplorer(_RadioNetworkPackTree.SelectedNode.Tag);
                        if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
                            _MainForm.UpdateRadioMenuOptions((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag as RadioNetwork);
                        else
                            _MainForm.UpdateRadioMenuOptions((_RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkObject).RadioNetwork);
                    }
                }
                else
                    _MainForm.UpdateRadioMenuOptions(null);
                // Handling of on screen object selection for networks
                if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
                {
                    // Only network nodes open a filler tab, and this happens after the menu
                    // options are updated; folder nodes never open one.
                    if ((_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).NodeType == _NodeType.RadioNetwork)
                    {
                        RadioNetwork rn = (RadioNetwork)(_RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag;
                        _MainForm._OpenFillerTab(rn);
                    }
                }
            }
            else
            {
                // Clear property grid selection
                _MainForm._Property._SetObjects(null, null);
            }
        }
    }
}
