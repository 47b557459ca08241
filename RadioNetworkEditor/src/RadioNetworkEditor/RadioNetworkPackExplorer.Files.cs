/*
 * Adds radios and networks to a workspace tree view and saves the workspace. Both
 * _AddNewRadioNetworkObject overloads give the object an ID and attach it to its network. They
 * fill attributes by radio family, add the object to the network, then create or refresh its tree
 * node under the network's node and select it. _NewRadioNetwork checks a new network's URL before
 * _AfterNewRadioNetworkCreated registers it in the RadioNetworkPack held in the root node's tag.
 * _SaveAll and _SaveCurrentRadioNetworkAs write networks and that pack, sharing the nError
 * counter.
 */
#region Dependencies

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DalleTro.RadioNetworkEngine;
using System.IO;
using DalleTro.RadioNetworkEditor.Properties;
#endregion


namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// This user control is a treeview of the current workspace
    /// </summary>
    public partial class RadioNetworkPackExplorer : UserControl
    {
        #region Methods
        /// <summary>
        /// Takes radioName as the ID exactly as given, with no uniqueness check. For a BaseIpRadio
        /// it also loads a sub-template from subTemplateFileName, which the two-argument overload
        /// does not do.
        /// </summary>
        public void _AddNewRadioNetworkObject(RadioNetwork radionetwork, RadioNetworkObject radionetworkObject, string radioName, string subTemplateFileName) 
        {
            radionetworkObject.ID = radioName;
            radionetworkObject.RadioNetwork = radionetwork;

            if (radionetworkObject is BaseRadio)
            {
                BaseRadio baseRadio = radionetworkObject as BaseRadio;
                Utils.PopulateCustomizedAttribute(baseRadio);

                // A master always gets unit address 1. Any other serial radio gets one more than
                // the network's highest address, but never less than 2. For example, a highest
                // address of 5 gives 6, and a highest address of 0 gives Max(2, 1) = 2.
                int n = 0;
                if( baseRadio is MasterRadio )
                {
                    n = 1;
                    // Drops the last character of the ID, so a generated ID such as "Master1"
                    // becomes "Master".
                    baseRadio.ID = baseRadio.ID.Substring(0, baseRadio.ID.Length - 1);
                }
                else
                    n = Math.Max(2, Utils.GetMaxUnitAddress(radionetwork) + 1);

                // On failure the exception leaves the object off the network and the tree, but its
                // ID, RadioNetwork and customized attributes have already been set.
                if (!Utils.CheckValidUnitAddress(n.ToString(), radionetworkObject as BaseRadio))
                    throw new RadioNetworkEngineException("Unit Address overflow");
                else
                {
                    (radionetworkObject as BaseRadio).CustomizedAttribute[(radionetworkObject as BaseRadio).UnitAddressKey] = n.ToString();
                    // The address is stored under the radio's UnitAddressKey first, then
                    // UnitAddressChanged is told the same string.
                    Utils.UnitAddressChanged(radionetworkObject as BaseRadio, n.ToString());

                    // If the network has no tree node, the object is not added to the network
                    // either, and only the diagnostic reload below still runs.
                    TreeNode parent = _GetTreeNode(radionetwork);
                    if (parent != null)
                    {
                        radionetwork.AddElement(radionetworkObject);
                        // Remote is the default icon. The master and repeater tests then override
                        // it.
                        int idx = _IMG_IDX_REMOTE;
                        if (radionetworkObject is MasterRadio)
                            idx = _IMG_IDX_MASTER;
                        if (radionetworkObject is RepeaterRadio)
                            idx = _IMG_IDX_REPEATER;

                        TreeNode tn;
                        // An object with a Parent gets no node of its own. The parent's node is
                        // refreshed and selected instead.
                        if (radionetworkObject.Parent != null)
                            tn = _GetTreeNode(radionetworkObject.Parent);
                        else
                        {
                            tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                            tn.Tag = radionetworkObject;
                            parent.Nodes.Add(tn);
                        }
                        _UpdateRadioNetworkObjectNode(tn);
                        _RadioNetworkPackTree.SelectedNode = tn;
                    }
                }
            }
            else if (radionetworkObject is BaseIpRadio)
            {
                BaseIpRadio baseIpRadio = radionetworkObject as BaseIpRadio;
                // Only the file name part is stored, while the template itself is loaded from the
                // full path passed in.
                baseIpRadio.SubTemplateFile = Path.GetFileName(subTemplateFileName);
                baseIpRadio.SubTemplate = DalleTro.RadioNetworkEngine.RadioTemplate.LoadRadioTemplate(subTemplateFileName);
                baseIpRadio.SubTemplate.LoadAttributes(-1);

                Utils.PopulateSubTemplateAttribute(baseIpRadio);

                TreeNode parent = _GetTreeNode(radionetwork);
                if (parent != null)
                {
                    radionetwork.AddElement(radionetworkObject);
                    int idx = _IMG_IDX_IPSERIES;
                    // Any EmbeddedIn value other than the empty string switches to the embedded
                    // icon.
                    if (baseIpRadio.EmbeddedIn != string.Empty)
                        idx = _IMG_IDX_EMBEDDED;
                    var tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                    tn.Tag = radionetworkObject;
                    parent.Nodes.Add(tn);
                    _UpdateRadioNetworkObjectNode(tn);
                    _RadioNetworkPackTree.SelectedNode = tn;
                }
            }
            else if (radionetworkObject is BasePicoRadio)
            {
                // Pico radios get no attribute population, use the IP-series icon and always get a
                // new node directly under the network.
                BasePicoRadio basePicoRadio = radionetworkObject as BasePicoRadio;

                TreeNode parent = _GetTreeNode(radionetwork);
                if (parent != null)
                {
                    radionetwork.AddElement(radionetworkObject);
                    int idx = _IMG_IDX_IPSERIES;
                    
                    TreeNode tn;
                    tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                    tn.Tag = radionetworkObject;
                    parent.Nodes.Add(tn);
                    _UpdateRadioNetworkObjectNode(tn);
                    _RadioNetworkPackTree.SelectedNode = tn;
                }
            }
            // Runs on every path that returns normally, including when nothing was added because
            // the network had no node or the object matched none of the three families.
            _MainForm._RadioDiagnosticView.ForceReload();
        }
        /// <summary>
        /// Builds a unique ID before doing the same per-family work as the other overload. Its
        /// BaseIpRadio branch loads no sub-template and populates no attributes.
        /// </summary>
        public void _AddNewRadioNetworkObject(RadioNetwork radionetwork, RadioNetworkObject radionetworkObject)
        {
            string name;

            // First find a unique ID for the new object
            if (radionetworkObject.ID == null || radionetworkObject.ID.Length==0)
                name = radionetworkObject.GetType().Name.Replace("Radio", "").Replace("Base", "");
            else
                name = radionetworkObject.ID;

            // Candidates are the base name followed by a number, starting at 1. If "Remote1"
            // exists, the next pass tests "Remote1" again, then "Remote2", "Remote3" and so on,
            // until a name is found that no object in this network has. The comparison is
            // case-sensitive.
            int c = 1;
            string poss_name = name + c;

            bool end = false;
            while (!end)
            {
                bool exists = false;
                foreach (RadioNetworkObject o in radionetwork.RadioNetworkObjects)
                    if (o.ID == poss_name)
                    {
                        exists = true;
                        break;
                    }
                if (exists)
                {
                    poss_name = name + c;
                    c++;
                }
                else break;
            }

            // An object that already had an ID still gets a numeric suffix, so "X" becomes at
            // least "X1".
            radionetworkObject.ID = poss_name;
            radionetworkObject.RadioNetwork = radionetwork;

            // Same serial-radio path as in the other overload: unit address assignment, overflow
            // check, icon choice and node reuse for objects with a Parent.
            if (radionetworkObject is BaseRadio)
            {
                BaseRadio baseRadio = radionetworkObject as BaseRadio;
                Utils.PopulateCustomizedAttribute(baseRadio);

                int n = 0;
                if (baseRadio is MasterRadio)
                {
                    n = 1;
                    // The suffix added above is dropped again, so a master ends up named by its
                    // base name alone, e.g. "Master".
                    baseRadio.ID = baseRadio.ID.Substring(0, baseRadio.ID.Length - 1);
                }
                else
                    n = Math.Max(2, Utils.GetMaxUnitAddress(radionetwork) + 1);

                if (!Utils.CheckValidUnitAddress(n.ToString(), radionetworkObject as BaseRadio))
                    throw new RadioNetworkEngineException("Unit Address overflow");
                else
                {
                    (radionetworkObject as BaseRadio).CustomizedAttribute[(radionetworkObject as BaseRadio).UnitAddressKey] = n.ToString();
                    Utils.UnitAddressChanged(radionetworkObject as BaseRadio, n.ToString());

                    TreeNode parent = _GetTreeNode(radionetwork);
                    if (parent != null)
                    {
                        radionetwork.AddElement(radionetworkObject);
                        int idx = _IMG_IDX_REMOTE;
                        if (radionetworkObject is MasterRadio)
                            idx = _IMG_IDX_MASTER;
                        if (radionetworkObject is RepeaterRadio)
                            idx = _IMG_IDX_REPEATER;

                        TreeNode tn;
                        if (radionetworkObject.Parent != null)
                            tn = _GetTreeNode(radionetworkObject.Parent);
                        else
                        {
                            tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                            tn.Tag = radionetworkObject;
                            parent.Nodes.Add(tn);
                        }
                        _UpdateRadioNetworkObjectNode(tn);
                        _RadioNetworkPackTree.SelectedNode = tn;
                    }
                }
            }
            else if (radionetworkObject is BaseIpRadio)
            {
                // The object is added with whatever attributes and sub-template it already
                // carries.
                BaseIpRadio baseIpRadio = radionetworkObject as BaseIpRadio;
                TreeNode parent = _GetTreeNode(radionetwork);
                if (parent != null)
                {
                    radionetwork.AddElement(radionetworkObject);
                    int idx = _IMG_IDX_IPSERIES;
                    if (baseIpRadio.EmbeddedIn != string.Empty)
                        idx = _IMG_IDX_EMBEDDED;
                    TreeNode tn;
                    tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                    tn.Tag = radionetworkObject;
                    parent.Nodes.Add(tn);
                    _UpdateRadioNetworkObjectNode(tn);
                    _RadioNetworkPackTree.SelectedNode = tn;
                }
            }
            else if (radionetworkObject is BasePicoRadio)
            {
                BasePicoRadio basePicoRadio = radionetworkObject as BasePicoRadio;
                TreeNode parent = _GetTreeNode(radionetwork);
                if (parent != null)
                {
                    radionetwork.AddElement(radionetworkObject);
                    int idx = _IMG_IDX_IPSERIES;
                    
                    TreeNode tn;
                    tn = new TreeNode(radionetworkObject.ToString(), idx, idx);
                    tn.Tag = radionetworkObject;
                    parent.Nodes.Add(tn);
                    _UpdateRadioNetworkObjectNode(tn);
                    _RadioNetworkPackTree.SelectedNode = tn;
                }
            }
            _MainForm._RadioDiagnosticView.ForceReload();
        }

        /// <summary>
        /// Requires the root node's Tag to be a _RadioNetworkNodeInfo whose Tag is the
        /// RadioNetworkPack. The network's subtree is parsed into the new node before that node
        /// joins the tree.
        /// </summary>
        private void _AfterNewRadioNetworkCreated(RadioNetwork t)
        {
            TreeNode tn = new TreeNode(t.ToString(), _IMG_IDX_RADIONETWORK, _IMG_IDX_RADIONETWORK);
            _ParseRadioNetwork(t, tn);

            // write the unique name to tag info of the node
            _RadioNetworkNodeInfo tn_info = _Root.Tag as _RadioNetworkNodeInfo;
            RadioNetworkPack rnp = tn_info.Tag as RadioNetworkPack;

            rnp.AddRadioNetwork(t);
            // Keys the node by the network's Url, which _NewRadioNetwork and NetworkExist compare
            // against.
            tn.Tag = new _RadioNetworkNodeInfo(t.Url, _NodeType.RadioNetwork, t);

            // add the new node to root node
            _Root.Nodes.Add(tn);
            _RadioNetworkPackTree.SelectedNode = tn;
            // update UI
            _RadioNetworkPackTree.Update();
            _RadioNetworkPackTree.SelectedNode.Expand();

            // Force an event to update the property grid
            _RadioNetworkPackTree_AfterSelect(null, null);
            // Refreshes the root and flags it as modified so the new network is included in the
            // next save.
            _UpdateTreeNode(_Root.Tag);
            (_Root.Tag as _NodeInfo).SetModified(true);
        }

        //Adds new networks to the hierarchy
        public void _NewRadioNetwork(RadioNetwork t)
        {
            // With no RootUri set, the workspace-directory check is skipped.
            if (RootUri != null)
            {
                if (!Utils.IsSubdirectory(t.Url, RootUri))
                {
                    MessageBox.Show(_MainForm, "New RadioNetwork file is not within the workspace directory!");
                    return;
                }
            }
            _RadioNetworkNodeInfo tn_info;
            foreach (TreeNode tn in _Root.Nodes)
            {
                tn_info = tn.Tag as _RadioNetworkNodeInfo;
                // The duplicate test is case-insensitive because both sides are upper-cased. On a
                // match nothing is created.
                if (tn_info.Uri.ToUpper() == t.Url.ToUpper())
                {
                    MessageBox.Show(_MainForm, "Duplicated radionetwork file name!");
                    return;
                }

            }

            _AfterNewRadioNetworkCreated(t);
            // The filler tab opens only after the network is registered and its node is selected.
            _MainForm._OpenFillerTab(t);
        }

        /// <summary>
        /// Only the stored Uri is upper-cased, so networkName matches only when passed in upper
        /// case. For example, a stored "c:\a.xml" matches "C:\A.XML" but not "c:\a.xml".
        /// </summary>
        public bool NetworkExist(string networkName)
        {
            _RadioNetworkNodeInfo tn_info;
            foreach (TreeNode tn in _Root.Nodes)
            {
                tn_info = tn.Tag as _RadioNetworkNodeInfo;
                if (tn_info.Uri.ToUpper() == networkName)
                {
                    return true;
                }
            }
            return false;
        }
        
        // Saves all networks and the workspace
        public void _SaveAll()
        {
            // Counts failures across all network saves and the pack save. The final Modified flag
            // depends on this count.
            nError = 0;
            _MainForm.UpdateMessageBox("Saving current workspace...");
            _RadioNetworkNodeInfo nInfo = _Root.Tag as _RadioNetworkNodeInfo;
            RadioNetworkPack rnp = nInfo.Tag as RadioNetworkPack;

            if (rnp != null)
            {
                // Creates the pack's base directory when one is set but missing.
                if (!string.IsNullOrEmpty(rnp.BaseUri) && !Directory.Exists(rnp.BaseUri))
                    Directory.CreateDirectory(rnp.BaseUri);

                foreach (RadioNetwork rn in rnp.RadioNetworks)
                {
                    // Each network is saved on its own, and a failure is reported and counted
                    // without stopping the remaining saves.
                    try
                    {
                        rn.Save();
                        _MainForm.UpdateMessageBox(string.Format("Network '{0}' saved.", rn.Name));
                    }
                    catch (Exception ex)
                    {
                        _MainForm.UpdateMessageBox(string.Format("Error saving {0}. Error: {1}\n", rn.ToString(), ex.Message));
                        nError++;
                    }
                }

                try
                {
                    // The pack is saved even after network failures. The last-workspace setting
                    // and the MRU list are updated only if this save does not throw.
                    rnp.Save(new ErrorEventHandler(ErrorEventHandler));
                    Settings.Default.LastLoadedWorkspace = Path.Combine(rnp.BaseUri, rnp.RadioNetworkPackFileName);
                    Settings.Default.Save();
                    _MainForm.AddMRU(Path.Combine(rnp.BaseUri, rnp.RadioNetworkPackFileName));
                }
                catch (Exception ex2)
                {
                    _MainForm.UpdateMessageBox(string.Format("Fatal error saving {0}. Error: {1}\n", rnp.ToString(), ex2.Message));
                    nError++;
                }
                if (nError == 0)
                {
                    _MainForm.UpdateMessageBox(string.Format("Workspace '{0}' saved.", Path.GetFileNameWithoutExtension(rnp.RadioNetworkPackFileName)));
                }
                else
                {
                    _MainForm.UpdateMessageBox( string.Format("{0} error(s) occured", nError));
                }

            }
            // With no pack in the root tag nothing is written, and the count stays zero, so
            // Modified is still cleared.
            if (nError == 0)
                Modified = false;
        }

        // Saves a network as a new network file
        public void _SaveCurrentRadioNetworkAs(string filename)
        {
            // The network to copy is either the selected network itself or the network in the pack
            // that contains the selected object.
            nError = 0;
            _MainForm.UpdateMessageBox("Saving current RadioNetwork as " + filename + "...");
            RadioNetwork rnew = new RadioNetwork(filename);
            RadioNetwork radioNetwork = null;

            if (_SelectedObject is RadioNetwork)
                radioNetwork = _SelectedObject as RadioNetwork;
            else if (_SelectedObject is RadioNetworkObject)
            {
                _RadioNetworkNodeInfo nInfo = _Root.Tag as RadioNetworkPackExplorer._RadioNetworkNodeInfo;
                RadioNetworkPack rnp = nInfo.Tag as RadioNetworkPack;
                if (rnp != null)
                    foreach (RadioNetwork rn in rnp.RadioNetworks)
                        if (rn.RadioNetworkObjects.Contains(_SelectedObject as RadioNetworkObject))
                        {
                            radioNetwork = rn;
                            break;
                        }
            }
            if (radioNetwork != null)
            {
                // The found network's Clone is given the new network built from filename, which is
                // then saved.
                radioNetwork.Clone(rnew);
                rnew.Save();
                _RadioNetworkNodeInfo nInfo = _Root.Tag as _RadioNetworkNodeInfo;
                RadioNetworkPack rnp = nInfo.Tag as RadioNetworkPack;
                if (rnp != null)
                {
                    // The pack then holds the new network in place of the old one and is saved
                    // with no error handler. This method neither updates any tree node nor counts
                    // errors. If no network was found, nothing is saved.
                    rnp.RadioNetworks.Remove(radioNetwork);
                    rnp.AddRadioNetwork(rnew);
                    rnp.Save(null);
                }
            }
        }
        
        #endregion
    }
}
