/*
 * Copies values between the object selected in the pack tree and the shared property grid, and
 * handles drag-and-drop inside the tree. _SetObjectPropertyValue fills grid items from a radio,
 * pico radio, IP radio, network or folder. _GetObjectPropertyValue writes edited grid values back
 * to the object tagged on the tree's selected node. Both reach the grid through
 * _MainForm._Property._PropertyGrid and pair each grid item with an object attribute by its
 * TemplateAttribute.AttributeName. RefreshDragDrop runs on DragEnter and DragOver to decide
 * e.Effect, and the DragDrop handler re-parents a radio or moves an IP radio into a folder, then
 * rebuilds the tree and reloads the map viewer.
 */
#region Using directives

using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using DalleTro.RadioNetworkEngine;

using mbrPropertyGrid;
#endregion

namespace DalleTro.RadioNetworkEditor {
    #region Class RadioNetworkPackExplorer
    public partial class RadioNetworkPackExplorer : UserControl
    {
        #region Set Object Property function
        /// <summary>
        /// Set grid values for selected instance of a radio or network
        /// </summary>
        /// <remarks>
        /// Given a particular object which is being examined, receive the property instance
        /// which was generated for it and update the grid with the latest (arguably) view of that objects
        /// capabilities.
        /// </remarks>
        /// <param name="selected">The object/radio/network that is being viewed by a property grid</param>
        public void _SetObjectPropertyValue(object selected)
        {
            // A null selection is logged to the console and returns, so the grid keeps whatever
            // values it showed before.
            if (selected == null) {
                System.Console.WriteLine("Error occur, selected is null in _SetObjectPropertyValue");
                return;
            }
            // The branches are tested in order and the first matching type wins, so the order of
            // these type tests decides which branch an object gets.
            if (selected is BaseRadio)
            {
                // The fixed items are looked up by key and cast to PropertyItemString, so the grid
                // must already hold string items under "00__RadioName", "01_Latitude" and
                // "01_Longitude".
                var radio = selected as BaseRadio;
                ((PropertyItemString)_MainForm._Property._PropertyGrid["00__RadioName"]).Value = radio.ID;
                // Location
                var geoLoc = new PointEx(radio.Latitude, radio.Longitude);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["01_Latitude"]).Value = geoLoc.ToLatString(_MainForm.Options.CoordinateFormat); ;
                ((PropertyItemString)_MainForm._Property._PropertyGrid["01_Longitude"]).Value = geoLoc.ToLngString(_MainForm.Options.CoordinateFormat);
                // Inherit from network level
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i) {
                    // The first pass copies network-level values into every templated item whose
                    // attribute name the network also has; the second pass runs afterwards and
                    // overwrites any item the radio sets itself, so the network value shows only
                    // where the radio has no entry of its own.
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null) {
                        continue;
                    } else {
                        // Inherit from network level
                        if (radio.RadioNetwork.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName)) {
                            // The direct cast assumes network attribute values are strings; any
                            // other stored type would raise InvalidCastException.
                            item.ValueString = (String)radio.RadioNetwork.CustomizedAttribute[templateAttribute.AttributeName];
                        }
                    }
                }
                /****************************Radio****Summarized Values***********************************/
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    // The second pass shows the radio's own attribute values and marks sentinel
                    // readings as invalid.
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null)
                        continue;
                    if (!radio.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName)) {
                        continue;
                    }
                    // NUL characters are stripped for display, so a value such as "ABC\0\0" shows
                    // as "ABC".
                    item.ValueString = radio.CustomizedAttribute[templateAttribute.AttributeName].ToString().Replace(Convert.ToChar(0).ToString(), "");
                    // The name test is case-insensitive through ToUpper, but the value test runs
                    // on the unstripped value and needs an exact "-255": an attribute "Link_Rssi"
                    // holding "-255" gives Valid false, while "-255\0" gives Valid true.
                    if ((templateAttribute.AttributeName.ToUpper().Contains("_RSSI") 
                        || templateAttribute.AttributeName.ToUpper().Contains("_NOISE")
                        || templateAttribute.AttributeName.ToUpper().Contains("_CHILD"))
                        && 0 == radio.CustomizedAttribute[templateAttribute.AttributeName].ToString().CompareTo("-255"))
                    {
                        item.Valid = false; //so we can highlight the abnormal value
                    } else {
                        // Valid is reset on every item that gets a value, so a highlight from an
                        // earlier selection does not carry over.
                        item.Valid = true;
                    }
                } // endof for loop
                /****************************End of Summarized Values***********************************/
                _MainForm._Property._PropertyGrid.ButtonApplyVisible = false;
            }
            else if (selected is BasePicoRadio)
            {
                // The pico items are added before any keyed lookup or loop below, so the casts and
                // both passes can see the template's attributes.
                var radio = selected as BasePicoRadio;

                // very very import, otherwise pico radio will not get all the attributes from template.
                //Add Pico Customized attributes into Grid 
                _MainForm._Property.PropGridAddPicoRadioItems(radio);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["00__RadioName"]).Value = radio.ID;
                // Location
                var geoLoc = new PointEx(radio.Latitude, radio.Longitude);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["01_Latitude"]).Value = geoLoc.ToLatString(_MainForm.Options.CoordinateFormat); ;
                ((PropertyItemString)_MainForm._Property._PropertyGrid["01_Longitude"]).Value = geoLoc.ToLngString(_MainForm.Options.CoordinateFormat);

                // Inherit from network level
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i) {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    // Unlike the BaseRadio branch, only items flagged IsNetworkLevel inherit from
                    // the network here.
                    if (templateAttribute == null || !templateAttribute.IsNetworkLevel)
                        continue;
                    // Inherit from network level
                    if (radio.RadioNetwork.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName)) {
                        item.ValueString = (String)radio.RadioNetwork.CustomizedAttribute[templateAttribute.AttributeName];
                    }
                }

                /****************************Pico Radio**** Raw data detail***********************************/
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;

                    // Network-level items are skipped in this pass, so the inherited values set
                    // above stay in place.
                    if (templateAttribute == null || templateAttribute.IsNetworkLevel)
                        continue;

                    // An item with a ParentAttribute is a field packed inside its parent
                    // attribute's value, and DecodeStruct extracts it using this item's template
                    // attribute. A null result disables the item, marks it invalid and skips the
                    // rest of the loop body.
                    if (templateAttribute.ParentAttribute != null)
                    {
                        String parserString = null;
                        if (null != radio.CustomizedAttribute[templateAttribute.ParentAttribute])
                            parserString = RadioNetworkEngine.Utils.DecodeStruct(radio.CustomizedAttribute[templateAttribute.ParentAttribute].ToString(), templateAttribute);

                        if (null == parserString)
                        {
                            item.Enabled = false;
                            item.Valid = false;
                            continue;
                        }
                        else
                        {
                            item.Valid = true;
                            // A decoded value can still be replaced below if the radio also has an
                            // entry under the item's own attribute name.
                            item.ValueString = parserString;
                        }
                    }
                    // optional type may not have the attr we need.
                    if (!radio.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName)) {
                        continue;
                    }
                    // A key that is present but holds null disables the item and marks it invalid,
                    // instead of showing an empty value.
                    if (null == radio.CustomizedAttribute[templateAttribute.AttributeName])
                    {
                        item.Enabled = false;
                        item.Valid = false;
                    }
                    else
                    {
                        item.Valid = true;
                        item.ValueString = radio.CustomizedAttribute[templateAttribute.AttributeName].ToString().Replace(Convert.ToChar(0).ToString(), "");
                        // Valid is first set to true and then flipped only for RSSI, noise or
                        // child readings equal to "-255", so a normal reading clears any earlier
                        // highlight.
                        if (templateAttribute.AttributeName.ToUpper().Contains("_RSSI") 
                            || templateAttribute.AttributeName.ToUpper().Contains("_NOISE")
                            || templateAttribute.AttributeName.ToUpper().Contains("_CHILD"))
                        {
                            if (0 == radio.CustomizedAttribute[templateAttribute.AttributeName].ToString().CompareTo("-255"))
                                item.Valid = false; //so we can highlight the abnormal value
                        }
                    }
                }
                /****************************End of Pico Radio Raw data detail***********************************/
                _MainForm._Property._PropertyGrid.ButtonApplyVisible = false;
            }
            else if (selected is BaseIpRadio)
            {
                // IP radios use their own key layout: "03_Latitude", "04_Longitude" and "00_Type"
                // instead of the "01_" keys.
                var radio = selected as BaseIpRadio;
                
                ((PropertyItemString)_MainForm._Property._PropertyGrid["00__RadioName"]).Value = radio.ID;
                // MAC and IP address items are written only when the network's template uses SNMP.
                if (radio.RadioNetwork._RadioTemplate.UseSnmp) {
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["01_MacAddress"]).Value = radio.MacAddress;
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["02_IpAddress"]).Value = radio.IpAddress;
                }
                // Location
                var geoLoc = new PointEx(radio.Latitude, radio.Longitude);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["03_Latitude"]).Value = geoLoc.ToLatString(_MainForm.Options.CoordinateFormat); ;
                ((PropertyItemString)_MainForm._Property._PropertyGrid["04_Longitude"]).Value = geoLoc.ToLngString(_MainForm.Options.CoordinateFormat);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["00_Type"]).Value = radio.SubTemplate.RadioTemplateModelName;

                // Inherit from network level
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i) {
                    // This inheritance pass matches the BaseRadio branch: any templated item takes
                    // the network's value when the network has that attribute name.
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null) {
                        continue;
                    } else {
                        // Inherit from network level
                        if (radio.RadioNetwork.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName)) {
                            item.ValueString = (String)radio.RadioNetwork.CustomizedAttribute[templateAttribute.AttributeName];
                        }
                    }
                }
                // Customized attributes of the radio
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    // IP radio attributes are held in a List<CustomizedAttribute> and not in a
                    // keyed map, so each grid item is matched with a linear Find on the exact
                    // name. With duplicate names, the first entry in the list wins.
                    List<CustomizedAttribute> attrList = null;
                    Predicate<CustomizedAttribute> atrrMatch = null;
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute != null)
                    {
                        attrList = radio.CustomizedAttributes;
                        if (atrrMatch == null)
                            atrrMatch = (delegate(CustomizedAttribute atr) { return (atr.AttributeName.CompareTo(templateAttribute.AttributeName) == 0); });
                        var attr = attrList.Find(atrrMatch);
                        if (attr != null)
                        {
                            item.ValueString = attr.Value.Replace(Convert.ToChar(0).ToString(), "");
                            // A value that reads "-0MHz" after NUL stripping is shown as a plain
                            // "-".
                            if (item.ValueString == "-0MHz")
                                item.ValueString = "-";
                        }
                    }
                }
                _MainForm._Property._PropertyGrid.ButtonApplyVisible = false;
            }
            else if (selected is RadioNetwork || selected is _RadioNetworkNodeInfo)
            {
                // The network comes either from the selection itself or from a node info's Tag.
                // Node infos of any other NodeType return before the grid is touched.
                RadioNetwork network = null;
                if(selected is RadioNetwork)
                {
                    network = selected as RadioNetwork;
                }
                else
                {
                    if (((_RadioNetworkNodeInfo)(selected)).NodeType != _NodeType.RadioNetwork)
                        return;
                    // The cast requires the Tag to be a RadioNetwork or null; a null network
                    // returns on the next line.
                    network = (RadioNetwork)((_RadioNetworkNodeInfo)(selected)).Tag;
                }
                if (network == null) return;
                // Name, description and template name are filled only for a node-info selection,
                // because the name and description are read from the node info.
                if (selected is _RadioNetworkNodeInfo)
                {
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["N01_NetworkName"]).Value = ((_RadioNetworkNodeInfo)selected).RadioNetworkName;
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["N02_Description"]).Value = ((_RadioNetworkNodeInfo)selected).RadioNetworkDescription;
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["N03_Template"]).Value = (((_RadioNetworkNodeInfo)selected).Tag as RadioNetwork)._RadioTemplate.RadioTemplateName;
                }
                // Serial and IP connection settings are shown only for non-SNMP templates.
                // Drop-down ValueIndex is set from the enum's integer value, so enum order must
                // match drop-down item order: an enum value of 2 selects the third entry.
                if (!network._RadioTemplate.UseSnmp)
                {
                    ((PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N20_Method"]).ValueIndex = (int)network.SerialMethod;
                    ((PropertyItemString)(PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N21_Port"]).Value = network.SerialPort;
                    ((PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N22_BaudRate"]).ValueIndex = (int)network.SerialBaudRate;
                    ((PropertyItemString)(PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N23_DataBits"]).Value = network.SerialDataBits.ToString();
                    ((PropertyItemString)(PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N24_Parity"]).Value = network.SerialParity.ToString();
                    ((PropertyItemString)(PropertyItemDropDownList)_MainForm._Property._PropertyGrid["N25_StopBits"]).Value = network.SerialStopBits.ToString(); ;
                    ((PropertyItemString)_MainForm._Property._PropertyGrid["N26_IpAddress"]).Value = network.IpAddress;
                    ((PropertyItemInt32)_MainForm._Property._PropertyGrid["N27_IpPort"]).Value = network.IpPort;
                }                                               
                // Every templated item whose name the network holds is overwritten with the
                // network's string value, whatever key the item sits under.
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null)
                        continue;
                    if (!network.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName))
                        continue;
                    item.ValueString = (String)(network).CustomizedAttribute[templateAttribute.AttributeName];
                }
                // Apply is visible only while the network reports pending parameter changes.
                if (network.NetworkParamChanged) _MainForm._Property._PropertyGrid.ButtonApplyVisible = true; else _MainForm._Property._PropertyGrid.ButtonApplyVisible = false;                
            }
            else if (selected is _FolderNodeInfo)
            {
                var selectedFolder = selected as _FolderNodeInfo;
                // FolderObject is built from the node's path and supplies both the displayed
                // folder name and the FullPath used to count devices.
                var folderObj = new FolderObject(selectedFolder.FolderPath);
                ((PropertyItemString)_MainForm._Property._PropertyGrid["F01_FolderName"]).Value = folderObj.FolderName;
                var network = (selectedFolder).Tag as RadioNetwork;
                if (network != null)
                {
                    // A device counts when its SubFolder equals the folder path or starts with
                    // that path plus a backslash, so nested folders are included and sibling
                    // folders that share a prefix are not. For folder "A\B", "A\B" and "A\B\C"
                    // count, while "A\BC" does not.
                    int num = 0;
                    foreach (RadioNetworkObject device in network.RadioNetworkObjects)
                        if (( device.SubFolder == folderObj.FullPath ) || ( device.SubFolder.StartsWith(String.Format("{0}\\", folderObj.FullPath)) ))
                            num++;
                    ((PropertyItemInt32)_MainForm._Property._PropertyGrid["F02_NumDevices"]).Value = num;
                }
            }
        }
        #endregion
        
        #region Get Object Property function
        /// <summary>
        /// This is the reverse of _SetObjectPropertyValue. It reads the grid back into the object
        /// tagged on the tree's selected node, not into an argument, so the grid must still show
        /// that node's object.
        /// </summary>
        public void _GetObjectPropertyValue()
        {
            var selectedNode = _RadioNetworkPackTree.SelectedNode;
            if (selectedNode == null)
                return;
            if (selectedNode.Tag is BaseRadio)
            {
                var radio = selectedNode.Tag as BaseRadio;
                // GetVitalKeys runs before the write-back loop whenever either key is missing, so
                // its work is done before any attribute value changes.
                if ((radio.UnitAddressKey == null) || (radio.RoamingAddressKey == null))
                {
                    RadioNetworkEngine.Utils.GetVitalKeys(radio);
                }
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null)
                    {
                        continue;
                    }
                    else
                    {
                        // Only attribute names the radio already holds are updated, and only for
                        // visible, editable items. No new attributes are added, and hidden or
                        // read-only ones stay unchanged.
                        if (radio.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName))
                        {
                            if (templateAttribute.visible && !templateAttribute.ReadOnly)
                                radio.CustomizedAttribute[templateAttribute.AttributeName] = item.ValueString;
                        }
                    }
                }
            }
            else if (selectedNode.Tag is BasePicoRadio)
            {
                var picoRadio = selectedNode.Tag as BasePicoRadio;
                // Pico radios test only UnitAddressKey before calling GetPicoVitalKeys.
                if (picoRadio.UnitAddressKey == null)
                {
                    RadioNetworkEngine.Utils.GetPicoVitalKeys(picoRadio);
                }
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    var templateAttribute = item.TemplateAttribute;
                    if (templateAttribute == null)
                    {
                        continue;
                    }
                    else
                    {
                        if (picoRadio.CustomizedAttribute.ContainsKey(templateAttribute.AttributeName))
                        {
                            if (templateAttribute.visible && !templateAttribute.ReadOnly)
                                picoRadio.CustomizedAttribute[templateAttribute.AttributeName] = item.ValueString;
                        }
                    }
                }
            }
            else if (selectedNode.Tag is _RadioNetworkNodeInfo)
            {
                // Node infos that are not networks return without writing anything.
                if (((_RadioNetworkNodeInfo)selectedNode.Tag).NodeType != _NodeType.RadioNetwork)
                    return;
                var network = (RadioNetwork)(((_RadioNetworkNodeInfo)(selectedNode.Tag)).Tag);
                for (int i = 0; i < _MainForm._Property._PropertyGrid.ItemsCount; ++i)
                {
                    PropertyItemGeneric item = _MainForm._Property._PropertyGrid.GetItemByIndex(i);
                    // Each item is routed by a substring of its grid key, and the first match
                    // wins, so the order of these tests matters. "N27_IpPort" does not contain
                    // "_Port", so it falls through to the IpPort test, while "N21_Port" is caught
                    // by the "_Port" test.
                    string keyItem = _MainForm._Property._PropertyGrid.GetItemKeyByIndex(i);
                    var templateAttribute = item.TemplateAttribute;

                    // The description is written to the node info, not the network, and only when
                    // it differs.
                    if (keyItem.Contains("Description"))
                    {
                        if (((_RadioNetworkNodeInfo)(selectedNode.Tag)).RadioNetworkDescription != item.ValueString)
                            ((_RadioNetworkNodeInfo)(selectedNode.Tag)).RadioNetworkDescription = item.ValueString;
                        continue;
                    }
                    if (keyItem.Contains("Method"))
                    {
                        // ValueIndex is cast back to the enum, mirroring the integer mapping used
                        // when the grid was filled.
                        network.SerialMethod = (CommunicationMethod)((PropertyItemDropDownList)item).ValueIndex;
                        continue;
                    }
                    if (keyItem.Contains("_Port"))
                    {
                        network.SerialPort = ((PropertyItemString)(PropertyItemDropDownList)item).Value;
                        continue;
                    }
                    if (keyItem.Contains("BaudRate"))
                    {
                        network.SerialBaudRate = (DalleTro.RadioNetworkEngine.BaudRate)((PropertyItemDropDownList)item).ValueIndex;
                        continue;
                    }
                    if (keyItem.Contains("DataBits"))
                    {
                        // Convert.ToInt32 throws FormatException on non-numeric text, and
                        // Enum.Parse below throws ArgumentException on an unknown name. Any fields
                        // already written earlier in the loop keep their new values.
                        network.SerialDataBits = Convert.ToInt32(item.ValueString);
                        continue;
                    }
                    if (keyItem.Contains("Parity"))
                    {
                        network.SerialParity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), item.ValueString);
                        continue;
                    }
                    if (keyItem.Contains("StopBits"))
                    {
                        network.SerialStopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), item.ValueString);
                        continue;
                    }
                    if (keyItem.Contains("IpAddress"))
                    {
                        network.IpAddress = item.ValueString;
                        continue;
                    }
                    if (keyItem.Contains("IpPort"))
                    {
                        network.IpPort = Convert.ToInt32(item.ValueString);
                        continue;
                    }
                    // Remaining templated items are stored into the network's attributes through
                    // the indexer with no ContainsKey check, unlike the radio branches, so names
                    // missing on the network are set as well.
                    if (templateAttribute != null)
                        network.CustomizedAttribute[templateAttribute.AttributeName] = item.ValueString;
                }
            }
        }
        #endregion Get Object Property function

        #region Drag Drop
        /// <summary>
        /// Shared by DragEnter and DragOver to decide e.Effect. It first checks the target node,
        /// then the dragged object's type against that target. If the payload is not a
        /// RadioNetworkPackExplorerDropArg, an acceptable target leaves e.Effect unassigned.
        /// </summary>
        void RefreshDragDrop(object sender, DragEventArgs e)
        {
            // Convert drop point to client co-ordinates
            var p = _RadioNetworkPackTree.PointToClient(new Point(e.X, e.Y));
            // Get node that is under the mouse
            var n = _RadioNetworkPackTree.GetNodeAt(p);
            //Scroll the tree correctly
            if (n != null)
            {
                // bottomDist is the pointer's distance from the tree's bottom edge, used to
                // auto-scroll. With Height 200, Y=150 gives 50 (below 100), so the next node is
                // scrolled into view; Y=50 gives 150, so the previous one is. At exactly half,
                // neither happens.
                int bottomDist = _RadioNetworkPackTree.Height - p.Y;
                if (bottomDist < _RadioNetworkPackTree.Height / 2
                  && bottomDist > 0)
                    if (n.NextVisibleNode != null)
                        n.NextVisibleNode.EnsureVisible();
                if (bottomDist > _RadioNetworkPackTree.Height / 2
                  && bottomDist < _RadioNetworkPackTree.Height)
                    if (n.PrevVisibleNode != null)
                        n.PrevVisibleNode.EnsureVisible();
                // Node-info targets such as networks and folders accept only IP radios from a
                // network with the same Name, and never the root node. The name check is skipped
                // when the node info's Tag is not a RadioNetwork.
                if (n.Tag is _NodeInfo)
                {
                    // Restrict this drop target to IP based radios of the same network only
                    var data = e.Data.GetData(typeof(RadioNetworkPackExplorerDropArg)) as RadioNetworkPackExplorerDropArg;
                    if (data != null)
                    {
                        var netWork = (n.Tag as _NodeInfo).Tag as RadioNetwork;
                        if (netWork != null)
                        {
                            if (netWork.Name != data.RadioNetworkObject.RadioNetwork.Name)
                            {
                                e.Effect = DragDropEffects.None;
                                return;
                            }
                        }
                        if (!(data.RadioNetworkObject is BaseIpRadio))
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        if ((n.Tag as _NodeInfo).NodeType == _NodeType.Root)
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }
                }
                else if (n.Tag is RadioNetworkObject)
                {
                }
                else
                {
                    // Invalid destination.
                    e.Effect = DragDropEffects.None;
                    // Nodes tagged with anything other than a node info or a network object reject
                    // the drop.
                    return;
                }
            }
            else
            {
                // Dropping over empty tree space, where no node lies under the pointer, is
                // rejected.
                e.Effect = DragDropEffects.None;
                return;
            }
            // Else allow the drop
            var data2 = e.Data.GetData(typeof(RadioNetworkPackExplorerDropArg)) as RadioNetworkPackExplorerDropArg;
            if (data2 != null)
            {
                if (data2.RadioNetworkObject is MasterRadio)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                else if ((data2.RadioNetworkObject is RepeaterRadio) && ((n.Tag is RemoteRadio) || (n.Tag is BaseIpRadio)))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                else if ((data2.RadioNetworkObject is RemoteRadio) && ((n.Tag is RemoteRadio) || (n.Tag is BaseIpRadio)))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                else if ((data2.RadioNetworkObject is BaseIpRadio) && ((n.Tag is BaseIpRadio) || (n.Tag is BaseRadio)))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                // Network equal check for link establish only
                else if ((data2.RadioNetworkObject is BaseRadio) && (n.Tag is BaseRadio))
                {
                    var baseRadio1 = (BaseRadio)data2.RadioNetworkObject;
                    var baseRadio2 = (BaseRadio)n.Tag;
                    if (baseRadio1.RadioNetwork.Name != baseRadio2.RadioNetwork.Name)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
                // Bit 8 of KeyState is the CTRL key in WinForms drag events, so holding CTRL shows
                // Copy and otherwise Move.
                if ((e.KeyState & 8) == 8)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// DragEnter runs the same check as DragOver, so the cursor is correct from the moment the
        /// drag enters the tree.
        /// </summary>
        private void _RadioNetworkPackTree_DragEnter(object sender, DragEventArgs e) {
            RefreshDragDrop(sender, e);
        }

        /// <summary>
        /// Destinations are network or folder node infos or network objects. Any other node, or
        /// empty space, ends the drop with no change.
        /// </summary>
        private void _RadioNetworkPackTree_DragDrop(object sender, DragEventArgs e) {
            var p = _RadioNetworkPackTree.PointToClient(new Point(e.X, e.Y));
            var n = _RadioNetworkPackTree.GetNodeAt(p);

            if (n != null) {
                Object dest = null;

                if(n.Tag is _NodeInfo) {
                    var info = n.Tag as _NodeInfo;
                    //If the destination is a network or a folder
                    if(info.NodeType == _NodeType.RadioNetwork || info.NodeType == _NodeType.Folder) {
                        dest = info;
                    }
                } else if (n.Tag is RadioNetworkObject) {
                    //If the destination is a radio
                    dest = n.Tag as RadioNetworkObject;
                }

                //If valid destination
                if(dest!=null) {
                    RadioNetworkObject source = null;
                    var data = e.Data.GetData(typeof(RadioNetworkPackExplorerDropArg)) as RadioNetworkPackExplorerDropArg;
                    if(data!=null) {
                        source = data.RadioNetworkObject;
                    }
                    //If the source is valid
                    if(source!=null) {
                        //If source is radio
                        if(source is BaseRadio) {
                            if((e.Effect | DragDropEffects.Copy) != 0) {
                                //Move the radio if it is not already
                                if(dest == source) {
                                    // Dropping a radio onto itself does nothing.
                                    return;
                                }
                                // Only a master or repeater target accepts a repeater or remote
                                // source. Other radio combinations leave links and tree as they
                                // are.
                                if ((dest is MasterRadio || dest is RepeaterRadio) && ((source is RepeaterRadio) || (source is RemoteRadio))) {
                                    var destRadio = dest as BaseRadio;
                                    var source0 = source as BaseRadio;
                                    // This check runs before any link is deleted, so a refused
                                    // move leaves the existing links intact.
                                    if (Utils.IsChildRecursively(destRadio, source0)) return;

                                    //Move the radio
                                    var network = destRadio.RadioNetwork;
                                    // Remotes are re-linked through connector 0 and repeaters
                                    // through connector 1. The links are copied with GetArray
                                    // before deletion so the collection is not changed while being
                                    // enumerated, then cleared before AddRadioLink creates the new
                                    // link to destRadio.
                                    var conn = source0.Connectors[0];                                    
                                    if(source0 is RepeaterRadio) conn = source0.Connectors[1];
                                    var links = conn.Links.GetArray();
                                    foreach(BaseLinkElement link in links) {
                                        network.DeleteLink(link);
                                    }
                                    conn.Links.Clear();
                                    network.AddRadioLink(destRadio, source0);

                                    //Rebuild the tree node under its new parent
                                    var node = _GetTreeNode(source);
                                    // The tree node is rebuilt instead of moved: the image index
                                    // is kept, the old node is removed, and a new node with the
                                    // same text and tag is updated and added under the drop
                                    // target's node.
                                    var imageIndex = node.ImageIndex;
                                    node.Remove();
                                    node = new TreeNode(source.ToString(), imageIndex, imageIndex);
                                    node.Tag = source;
                                    _UpdateRadioNetworkObjectNode(node);                                    
                                    n.Nodes.Add(node);
                                    
                                    //Refresh Map
                                    var ms = _MainForm._GetRadioNetworkViewer(network);
                                    // The map viewer lookup can return null, so the reload is
                                    // skipped when no viewer is found.
                                    if(ms!=null) ms._ReloadNetworkObjects();

                                    // The new node is selected before sorting so the selection
                                    // follows the moved radio.
                                    _RadioNetworkPackTree.SelectedNode = node;
                                    _RadioNetworkPackTree.Sort(); //Self rebuild. 
                                } 
                            }
                        } 
                        //If the source is an IP based radio
                        else if (source is BaseIpRadio) {
                            // An IP radio only changes its SubFolder to the target's FolderPath. A
                            // radio target gives a null nodeInfo and returns. The tree is then
                            // refreshed for the network held in nodeInfo.Tag, and the map viewer
                            // is reloaded and redrawn.
                            var ipradio = source as BaseIpRadio;
                            var nodeInfo = dest as _NodeInfo;
                            if (nodeInfo == null) return;
                            ipradio.SubFolder = nodeInfo.FolderPath;
                            _RefreshTreeView(nodeInfo.Tag as RadioNetwork);
                            var ms = _MainForm._GetRadioNetworkViewer(ipradio.RadioNetwork);
                            if (ms != null) {
                                ms._ReloadNetworkObjects();
                                ms._Refresh();
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// DragOver re-runs the check on every pointer move, so the effect follows the node under
        /// the cursor and the tree scrolls during the drag.
        /// </summary>
        private void _RadioNetworkPackTree_DragOver(object sender, DragEventArgs e) {
            RefreshDragDrop(sender, e);
        }
        #endregion Drag Drop
    } // endof class RadioNetworkPackExplorer
    #endregion Class RadioNetworkPackExplorer
} // endof namespace RadioNetworkEditor
