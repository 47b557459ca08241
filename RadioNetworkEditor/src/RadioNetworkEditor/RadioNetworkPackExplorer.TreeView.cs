/*
 * Shows a radio network pack as a WinForms tree and keeps that tree in step with the pack's data.
 * A pack is loaded or created under the root node, and each network becomes a child node. Under a
 * network, its radios appear either grouped by folder (when the network's template uses SNMP) or
 * as a flat list. The custom draw handler marks inaccessible radios in red and items in hidden
 * folders in italics, and shows a colour swatch beside folders. Search methods pick the network
 * from the current selection and then select the first radio that matches. The discovery helpers
 * give new radios a unique ID before adding them to a network.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DalleTro.RadioNetworkEngine;
using System.IO;
using DalleTro.RadioNetworkEditor.Properties;



namespace DalleTro.RadioNetworkEditor
{
    public partial class RadioNetworkPackExplorer
    {
        #region Private functions
        /// <summary>
        /// Owner-draw handler for the tree. Nodes with negative bounds are skipped and DrawDefault
        /// is left untouched. For each drawn node, DrawDefault is set to false when the text is
        /// painted here. It is set to true only for nodes whose tag matches none of the four
        /// branches, and for accessible BaseRadio and BasePicoRadio nodes, which fall through to
        /// that last line.
        /// </summary>
        private void _RadioNetworkPackTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Bounds with a negative X or Y are left alone, so no drawing happens for them.
            if (e.Bounds.X >= 0 && e.Bounds.Y >= 0)
            {
                if (e.Node.Tag is BaseRadio)
                {
                    BaseRadio node = e.Node.Tag as BaseRadio;
                    // An inaccessible BaseRadio is drawn in red with the tree's own font. An
                    // accessible one falls through to the default drawing.
                    if (!node.Accessible)
                    {
                        TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.TreeView.Font, e.Node.Bounds, Color.Red);
                        e.DrawDefault = false;
                        return;
                    }
                }
                else if (e.Node.Tag is BasePicoRadio)
                {
                    BasePicoRadio node = e.Node.Tag as BasePicoRadio;
                    if (!node.Accessible)
                    {
                        TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.TreeView.Font, e.Node.Bounds, Color.Red);
                        e.DrawDefault = false;
                        return;
                    }
                }
                else if (e.Node.Tag is BaseIpRadio)
                {
                    // IP radios are always drawn here rather than by default, because the text can
                    // be italic. The font is italic when any folder on the radio's SubFolder path
                    // is hidden.
                    BaseIpRadio node = e.Node.Tag as BaseIpRadio;
                    Font font = null;
                    bool bVisible = true;
                    if (node.SubFolder != string.Empty)
                    {
                        foreach (FolderObject fo in node.RadioNetwork.Folders)
                        {
                            // A folder matches when it is the radio's folder or one of its
                            // ancestors. The trailing backslash keeps folder "Site" from matching
                            // "Site2\North". Example: SubFolder "Site\North" with "Site" visible
                            // and "Site\North" hidden gives bVisible false, so the text is italic.
                            if (node.SubFolder == fo.FullPath || node.SubFolder.StartsWith(string.Format("{0}\\", fo.FullPath)))
                            {
                                bVisible &= fo.Visible;
                            }
                        }
                    }
                    if (bVisible)
                        font = new Font(e.Node.TreeView.Font, FontStyle.Regular);
                    else
                        font = new Font(e.Node.TreeView.Font, FontStyle.Italic);
                    if (!node.Accessible)
                    {
                        // Inaccessible IP radios are drawn in red, and the italic or regular font
                        // is still applied.
                        TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Node.Bounds, Color.Red);
                        e.DrawDefault = false;
                        return;
                    }
                    TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Node.Bounds, e.Node.ForeColor);
                    e.DrawDefault = false;
                    return;
                }
                else if (e.Node.Tag is _FolderNodeInfo)
                {
                    _FolderNodeInfo node = e.Node.Tag as _FolderNodeInfo;
                    Font font = null;
                    bool bVisible = true;
                    Color c = Color.Transparent;
                    // Folders are matched against their own path and their ancestor paths in the
                    // same way as radios. The swatch colour comes from the last matching folder in
                    // Folders order, so with an ordered list that is usually the deepest one.
                    foreach (FolderObject fo in (node.Tag as RadioNetwork).Folders)
                    {
                        if (node.FolderPath == fo.FullPath || node.FolderPath.StartsWith(string.Format("{0}\\", fo.FullPath)))
                        {
                            bVisible &= fo.Visible;
                            c = fo.Color;
                        }
                    }
                    
                    if (bVisible)
                        font = new Font(e.Node.TreeView.Font, FontStyle.Regular);
                    else
                        font = new Font(e.Node.TreeView.Font, FontStyle.Italic);

                    TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Node.Bounds, e.Node.ForeColor);

                    // No swatch is drawn when the colour has the ARGB value of Transparent or
                    // White, or is all-zero ARGB, which covers a folder with no colour set.
                    if (Color.Transparent.ToArgb() != c.ToArgb() && Color.White.ToArgb() != c.ToArgb() && 0 != c.ToArgb())
                    {
                        // Square swatch placed 2 pixels to the right of the text bounds and inset
                        // 2 pixels top and bottom. Example: bounds of 16 pixels high give a 12×12
                        // square.
                        Rectangle rect = new Rectangle(e.Node.Bounds.X + e.Node.Bounds.Width + 2, e.Node.Bounds.Y + 2, e.Node.Bounds.Height - 4, e.Node.Bounds.Height - 4);
                        e.Graphics.FillRectangle(new SolidBrush(c), rect);
                        e.Graphics.DrawRectangle(new Pen(Brushes.Black, 1f), rect);
                    }
                    e.DrawDefault = false;
                    return;
                }
                e.DrawDefault = true;
            }

        }
        #endregion

        #region Public functions
        /// <summary>
        /// True when no pack is attached to the root. _Close and the initial state store a null
        /// pack in the root node info.
        /// </summary>
        public bool _IsEmpty { get { return ((_RadioNetworkNodeInfo)_Root.Tag).Tag == null; } }
        /// <summary>
        /// Selects the first BaseRadio in the network whose unit address equals _unitAddr. If none
        /// matches, the selection stays as it was and false is returned. Both sides go through
        /// Convert.ToUInt16, which throws OverflowException for values outside 0–65535.
        /// </summary>
        public bool getSelectedByUnitAddr(int _unitAddr)
        {
            bool retVal = false;
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            RadioNetwork n = null;
            // The network to search comes from the current selection: a radio gives its own
            // network, and a network or folder node gives the RadioNetwork held in its Tag.
            if (node.Tag is RadioNetworkObject)
            {
                n = (node.Tag as RadioNetworkObject).RadioNetwork;
            }
            else if (node.Tag is _NodeInfo)
            {
                _NodeInfo o = node.Tag as _NodeInfo;
                if (o.NodeType == _NodeType.Root)
                {
                    // At the root the choice is only clear when the pack holds exactly one
                    // network. Otherwise the user is asked to pick a network and the search is
                    // abandoned.
                    if ((o.Tag as RadioNetworkPack).RadioNetworks.Count == 1)
                        n = (o.Tag as RadioNetworkPack).RadioNetworks[0];
                    else
                    {
                        MessageBox.Show("Please Select a Network First");
                        return retVal;
                    }

                }
                else
                    n = (node.Tag as _NodeInfo).Tag as RadioNetwork;

            }
            // The objects are searched in their stored order, unsorted, unlike the other search
            // methods.
            foreach (RadioNetworkObject ro in n.RadioNetworkObjects.GetArray())
            {
                // The unit address is read from the radio's CustomizedAttribute table using the
                // key the radio supplies itself.
                if (ro is BaseRadio && Convert.ToUInt16(_unitAddr) == Convert.ToUInt16((ro as BaseRadio).CustomizedAttribute[(ro as BaseRadio).UnitAddressKey]))
                {
                    // Selects the found node and then refreshes it through _UpdateTreeNode, which
                    // redraws its text and children.
                    _RadioNetworkPackTree.SelectedNode = _GetTreeNode(ro);
                    _UpdateTreeNode(_RadioNetworkPackTree.SelectedNode);
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Case-insensitive substring search on radio IDs. Example: "rem" matches "Remote12". The
        /// first match in sorted order wins, and links are ignored. At the root with more than one
        /// network it returns false without a message.
        /// </summary>
        public bool getSelectedByUnitId(string unitId)
        {
            bool retVal = false;
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            RadioNetwork n = null;
            if (node.Tag is RadioNetworkObject)
            {
                n = (node.Tag as RadioNetworkObject).RadioNetwork;
            }
            else if (node.Tag is _NodeInfo)
            {
                _NodeInfo o = node.Tag as _NodeInfo;
                if (o.NodeType == _NodeType.Root)
                {
                    if ((o.Tag as RadioNetworkPack).RadioNetworks.Count == 1)
                        n = (o.Tag as RadioNetworkPack).RadioNetworks[0];
                }
                else
                    n = (node.Tag as _NodeInfo).Tag as RadioNetwork;

            }
            if (n == null)
                return retVal;

            RadioNetworkObject[] ros = n.RadioNetworkObjects.GetArray();
            // The array is sorted with the objects' own comparison, so "first match" is repeatable
            // rather than depending on insertion order.
            Array.Sort(ros);
            foreach (RadioNetworkObject ro in ros)
            {
                if (ro is RadioLink)
                    continue;

                if (ro.ID.ToUpper().Contains(unitId.ToUpper()))
                {
                    _RadioNetworkPackTree.SelectedNode = _GetTreeNode(ro);
                    _UpdateTreeNode(_RadioNetworkPackTree.SelectedNode);
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        public bool getSelectedByIpAddress(string ip)
        {
            bool retVal = false;
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            RadioNetwork n = null;
            if (node.Tag is RadioNetworkObject)
            {
                n = (node.Tag as RadioNetworkObject).RadioNetwork;
            }
            else if (node.Tag is _NodeInfo)
            {
                _NodeInfo o = node.Tag as _NodeInfo;
                if (o.NodeType == _NodeType.Root)
                {
                    if ((o.Tag as RadioNetworkPack).RadioNetworks.Count == 1)
                        n = (o.Tag as RadioNetworkPack).RadioNetworks[0];
                }
                else
                    n = (node.Tag as _NodeInfo).Tag as RadioNetwork;

            }
            if (n == null)
                return retVal;

            RadioNetworkObject[] ros = n.RadioNetworkObjects.GetArray();
            Array.Sort(ros);
            foreach (RadioNetworkObject ro in ros)
            {
                if (ro is BaseIpRadio)
                {
                    if (ro.IpAddress.Contains(ip))
                    {
                        _RadioNetworkPackTree.SelectedNode = _GetTreeNode(ro);
                        _UpdateTreeNode(_RadioNetworkPackTree.SelectedNode);
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Searches IP radios by MacAddress and pico radios by UnitAddress, and selects the first
        /// in sorted order whose text contains the upper-cased query.
        /// </summary>
        public bool getSelectedByMacAddress(string mac)
        {
            bool retVal = false;
            TreeNode node = _RadioNetworkPackTree.SelectedNode;
            RadioNetwork n = null;
            if (node.Tag is RadioNetworkObject)
            {
                n = (node.Tag as RadioNetworkObject).RadioNetwork;
            }
            else if (node.Tag is _NodeInfo)
            {
                _NodeInfo o = node.Tag as _NodeInfo;
                if (o.NodeType == _NodeType.Root)
                {
                    if ((o.Tag as RadioNetworkPack).RadioNetworks.Count == 1)
                        n = (o.Tag as RadioNetworkPack).RadioNetworks[0];
                }
                else
                    n = (node.Tag as _NodeInfo).Tag as RadioNetwork;

            }
            if (n == null)
                return retVal;

            RadioNetworkObject[] ros = n.RadioNetworkObjects.GetArray();
            Array.Sort(ros);
            foreach (RadioNetworkObject ro in ros)
            {
                if (ro is BaseIpRadio)
                {
                    // For IP radios both sides are upper-cased, so the match ignores case.
                    if ((ro as BaseIpRadio).MacAddress.ToUpper().Contains(mac.ToUpper()))
                    {
                        _RadioNetworkPackTree.SelectedNode = _GetTreeNode(ro);
                        _UpdateTreeNode(_RadioNetworkPackTree.SelectedNode);
                        retVal = true;
                        break;
                    }
                }
                else if (ro is BasePicoRadio)
                {
                    // Pico radios hold their address as bytes. Utils.ByteArrayToString turns them
                    // into text, and that text is compared against the upper-cased query without
                    // changing its own case.
                    if (Utils.ByteArrayToString((ro as BasePicoRadio).UnitAddress).Contains(mac.ToUpper()))
                    {
                        _RadioNetworkPackTree.SelectedNode = _GetTreeNode(ro);
                        _UpdateTreeNode(_RadioNetworkPackTree.SelectedNode);
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Update a specific tree node
        /// </summary>
        /// <param name="s">Instance of an object to identify a node</param>
        public void _UpdateTreeNode(object s)
        {
            //Save last selected node
            object LastSelectedNodeTag = null;
            // The selected node's tag is kept so that selection can be restored to the same object
            // after this node's content is rebuilt.
            if (_RadioNetworkPackTree.SelectedNode != null)
                LastSelectedNodeTag = _RadioNetworkPackTree.SelectedNode.Tag;
            //get the node to be refreshed
            TreeNode node = _GetTreeNode(s);
            //if node found
            if (node != null)
            {
                // The default label is the tag's ToString. IP radios then get "ID : IP", the same
                // format used when folder trees are built.
                node.Text = node.Tag.ToString();
                if (s is RadioNetworkObject)
                {
                    if (s is BaseIpRadio)
                        node.Text = string.Format("{0} : {1}", (s as BaseIpRadio).ID, (s as BaseIpRadio).IpAddress);
                    _UpdateRadioNetworkObjectNode(node);
                    // Selection is restored by looking up the saved tag again rather than keeping
                    // the old TreeNode reference, because the rebuild in the previous call may
                    // replace the node objects.
                    _RadioNetworkPackTree.SelectedNode = _GetTreeNode(LastSelectedNodeTag);
                }
                if (node.Tag is _RadioNetworkNodeInfo)
                {
                    _RadioNetworkNodeInfo ni = node.Tag as _RadioNetworkNodeInfo;
                    // Refreshing a network node also opens that network's tab in the main form.
                    if (ni.NodeType == _NodeType.RadioNetwork)
                    {
                        _MainForm._OpenFillerTab(ni.Tag);
                    }
                }
                node.ExpandAll();
            }
        }

        /// <summary>
        /// Lighter refresh that only resets the label from the tag's ToString. It leaves child
        /// nodes, expansion, selection and tabs alone.
        /// </summary>
        public void _UpdateTreeNodeText(object s)
        {
            //get the node to be refreshed
            TreeNode node = _GetTreeNode(s);
            //if node found
            if (node != null)
            {
                if (null != node.Tag)
                    node.Text = node.Tag.ToString();
            }
        }

        /// <summary>
        /// Refresh the tree view
        /// </summary>
        public void _RefreshTreeView()
        {
            //in case accessed from external thread
            if (_RadioNetworkPackTree.InvokeRequired)
            {
                // When called from another thread, the call is marshalled to the UI thread.
                // EndInvoke makes the caller wait until the refresh has finished there.
                MethodInvoker del = delegate { _RefreshTreeView(); };
                EndInvoke(BeginInvoke(del));
            }
            else
            {
                TreeNode node = _RadioNetworkPackTree.SelectedNode;
                // Sorting can reorder nodes, so the object that was selected beforehand is
                // selected again by its tag afterwards.
                _RadioNetworkPackTree.Sort();
                _RadioNetworkPackTree.Refresh();
                if (node != null)
                    _SelectObject(node.Tag);
            }
        }

        /// <summary>
        /// Swaps one network for another in both the pack and the tree. The _replaceMode flag is
        /// raised for the whole swap, so code that checks it can tell a replacement apart from a
        /// real add or remove. The old network must already have a tree node, because nd.Parent is
        /// used directly.
        /// </summary>
        public void _ReplaceTreeViewNode(RadioNetwork radioNetworkOld, RadioNetwork radioNetworkNew)
        {
            _replaceMode = true;
            _RadioNetworkPack.RadioNetworks.Remove(radioNetworkOld);
            TreeNode nd = _GetTreeNode(radioNetworkOld);
            nd.Parent.Nodes.Remove(nd);

            // The new network's node comes from _AfterNewRadioNetworkCreated, and it is looked up
            // afterwards to expand it.
            _AfterNewRadioNetworkCreated(radioNetworkNew);

            TreeNode nt = _GetTreeNode(radioNetworkNew);
            nt.ExpandAll();
            _replaceMode = false;
        }

        /// <summary>
        /// Refresh a specific node in tree view
        /// </summary>
        public void _RefreshTreeView(RadioNetwork radionetwork)
        {
            // When the network has no node yet, _AfterNewRadioNetworkCreated is asked to create
            // one and the lookup is repeated. If there is still none, nothing is rebuilt.
            TreeNode node = _GetTreeNode(radionetwork);
            if (node == null)
            {
                _AfterNewRadioNetworkCreated(radionetwork);
                node = _GetTreeNode(radionetwork);
            }
            if (node != null)
            {
                // Every child is rebuilt from the model, so nodes for deleted radios disappear.
                node.Nodes.Clear();
                // SNMP-based networks are shown as a folder hierarchy. The others are shown as a
                // flat list of top-level objects.
                if (radionetwork._RadioTemplate.UseSnmp)
                {
                    ShowFoldersAndRadioNetworkObjects(node, radionetwork);
                }
                else
                {
                    foreach (RadioNetworkObject ro in (radionetwork.RadioNetworkObjects))
                    {
                        // The icon is chosen by checks in sequence, so a later matching check
                        // overrides an earlier one. Remote is the fallback. An IP radio gets the
                        // embedded icon when EmbeddedIn is not empty.
                        int imgIndex = _IMG_IDX_REMOTE;
                        if (ro is RadioLink)
                            continue;
                        if (ro is MasterRadio)
                            imgIndex = _IMG_IDX_MASTER;
                        if (ro is RepeaterRadio)
                            imgIndex = _IMG_IDX_REPEATER;
                        if (ro is BasePicoRadio)
                            imgIndex = _IMG_IDX_IPSERIES;
                        if (ro is BaseIpRadio)
                        {
                            BaseIpRadio bro = ro as BaseIpRadio;
                            if (bro.EmbeddedIn == String.Empty)
                                imgIndex = _IMG_IDX_IPSERIES;
                            else
                                imgIndex = _IMG_IDX_EMBEDDED;
                        }
                        // Only objects without a Parent get a node here. Radio links are skipped
                        // above.
                        if (ro.Parent == null)
                        {
                            TreeNode n = new TreeNode(ro.ToString(), imgIndex, imgIndex);
                            n.Tag = ro;
                            node.Nodes.Add(n);
                            // Each flat-list node is then passed to _UpdateRadioNetworkObjectNode.
                            // The folder view below does not make this call.
                            _UpdateRadioNetworkObjectNode(n);
                        }
                    }
                }
                // The whole tree is sorted, not just this network's branch.
                _RadioNetworkPackTree.Sort();
                node.ExpandAll();
            }
        }

        /// <summary>
        /// Recursively fills a network or folder node. The sub-folders whose Parent equals this
        /// node's FolderPath come first, each filled in turn, followed by the radios whose
        /// SubFolder equals that path. Nodes of any other type are left empty.
        /// </summary>
        void ShowFoldersAndRadioNetworkObjects(TreeNode node, RadioNetwork rn)
        {
            _NodeInfo ni = node.Tag as _NodeInfo;
            if (ni.NodeType == _NodeType.RadioNetwork || ni.NodeType == _NodeType.Folder)
            {
                foreach (FolderObject fo in rn.Folders)
                {
                    if (fo.Parent.Equals(ni.FolderPath))
                    {
                        TreeNode n = new TreeNode(fo.FolderName, _IMG_IDX_FOLDER, _IMG_IDX_FOLDER);
                        // Folder nodes carry the owning RadioNetwork as their Tag, plus their full
                        // path. That path is what the draw handler and the next recursion level
                        // match on.
                        _FolderNodeInfo fni = new _FolderNodeInfo(_NodeType.Folder, rn);
                        fni.FolderPath = fo.FullPath;
                        n.Tag = fni;
                        node.Nodes.Add(n);
                        ShowFoldersAndRadioNetworkObjects(n, rn);
                    }
                }
                foreach (RadioNetworkObject ro in rn.RadioNetworkObjects)
                {
                    // A radio is placed only under the folder whose path equals its SubFolder
                    // exactly, so each radio appears once. This view does not filter on Parent.
                    if (ro.SubFolder.Equals(ni.FolderPath))
                    {
                        int imgIndex = _IMG_IDX_REMOTE;
                        if (ro is RadioLink)
                            continue;
                        if (ro is MasterRadio)
                            imgIndex = _IMG_IDX_MASTER;
                        if (ro is RepeaterRadio)
                            imgIndex = _IMG_IDX_REPEATER;
                        if (ro is BasePicoRadio)
                            imgIndex = _IMG_IDX_IPSERIES;
                        if (ro is BaseIpRadio)
                        {
                            BaseIpRadio bro = ro as BaseIpRadio;
                            if (bro.EmbeddedIn == String.Empty)
                                imgIndex = _IMG_IDX_IPSERIES;
                            else
                                imgIndex = _IMG_IDX_EMBEDDED;
                        }
                        // Folder-view labels show "ID : IP" instead of the object's ToString.
                        TreeNode n = new TreeNode(string.Format("{0} : {1}", ro.ID, ro.IpAddress), imgIndex, imgIndex);
                        n.Tag = ro;
                        node.Nodes.Add(n);
                    }
                }
            }
        }

        /// <summary>
        /// Close Radio Network Pak
        /// </summary>
        public void _Close()
        {
            // Closes every tab, empties the tree and puts back an empty root whose node info has a
            // null pack, which is what _IsEmpty tests.
            _MainForm._CloseFillerAll();
            _Root.Nodes.Clear();
            _Root.Text = string.Format("Empty");
            _Root.ImageIndex = 0;
            _Root.Tag = new _RadioNetworkNodeInfo("[Empty]", _NodeType.Root, null);
        }
        /// <summary>
        /// Select object in treeview with a specific instance
        /// </summary>
        public void _SelectObject(object o)
        {
            // Same marshalling as _RefreshTreeView, so this can be called from worker threads. An
            // object with no node leaves the selection unchanged.
            if (_RadioNetworkPackTree.InvokeRequired)
            {
                MethodInvoker del = delegate { _SelectObject(o); };
                EndInvoke(BeginInvoke(del));
            }
            else
            {
                TreeNode n = _GetTreeNode(o);
                if (n != null)
                    _RadioNetworkPackTree.SelectedNode = n;
            }
        }
        /// <summary>
        /// Select Node based on NetworkRadio
        /// </summary>
        public void _SelectObject(NetworkRadio nr)
        {
            // Finds radios by network name and radio ID. The loops do not stop at a match, so if
            // several objects match, the last one found ends up selected.
            foreach (RadioNetwork rn in _RadioNetworkPack.RadioNetworks)
            {
                if (rn.Name == nr.Network)
                {
                    foreach (RadioNetworkObject ro in rn.RadioNetworkObjects)
                    {
                        if (
                            (
                               ro is BaseRadio
                               || ro is BaseIpRadio
                               || ro is BasePicoRadio
                            )
                           && ro.ID == nr.Radio
                           )
                        {
                            TreeNode tn = _GetTreeNode(ro);
                            if (tn != null)
                                _RadioNetworkPackTree.SelectedNode = tn;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get selected instance
        /// </summary>
        public object _SelectedObject
        {
            // Returns the selected radio as it is. For network, root and folder nodes it returns
            // the object held by the node info, which for a folder is the owning RadioNetwork. It
            // returns null when nothing is selected or the tag is of another type.
            get
            {
                object retVal = null;
                TreeNode node = _RadioNetworkPackTree.SelectedNode;
                if (node != null)
                {
                    if (node.Tag is RadioNetworkObject)
                    {
                        retVal = node.Tag;
                    }
                    else if (node.Tag is _RadioNetworkNodeInfo)
                    {
                        _RadioNetworkNodeInfo info = node.Tag as _RadioNetworkNodeInfo;
                        retVal = info.Tag;
                    }
                    else if (node.Tag is _FolderNodeInfo)
                    {
                        _FolderNodeInfo info = node.Tag as _FolderNodeInfo;
                        retVal = info.Tag;
                    }
                }
                return retVal;
            }
        }
        /// <summary>
        /// Create new radio network pak
        /// </summary>
        /// <param name="file">File name</param>
        public void _NewRadioNetworkPack(string file)
        {
            // The current pack is closed first so no tabs or nodes from it remain. The root node
            // info holds the file's parent directory along with the new pack.
            _Close();
            string dir = Utils.GetParentDirectory(file);
            RadioNetworkPack pack = new RadioNetworkPack(file);
            _Root.Tag = new _RadioNetworkNodeInfo(dir, _NodeType.Root, pack);
            _Root.Text = pack.ToString();
        }
        /// <summary>
        /// DalleTro Pak
        /// </summary>
        /// <param name="fileName">Xml File Name</param>
        public void _DalleTroPack(string fileName)
        {
            // Loads a pack from XML and builds the tree from it. Any exception is only written to
            // the message box, so a failed load can leave the root in the cleared or partly built
            // state it had reached.
            try
            {
                nError = 0;
                _MainForm.UpdateMessageBox("Opening Workspace ['" + Path.GetFileName(fileName) + "'] ...");
                // Load errors are reported through ErrorEventHandler. A null result skips the tree
                // update, and the last-workspace setting is not changed.
                RadioNetworkPack pack = RadioNetworkPack.FromXml(fileName, ErrorEventHandler);
                if (pack != null)
                {
                    // Only successfully loaded files are remembered as the last workspace.
                    Settings.Default.LastLoadedWorkspace = fileName;
                    Settings.Default.Save();

                    _RadioNetworkNodeInfo info = _Root.Tag as _RadioNetworkNodeInfo;
                    info.Tag = pack;
                    foreach (RadioNetwork rn in pack.RadioNetworks)
                    {
                        TreeNode node = new TreeNode(rn.ToString(), _IMG_IDX_RADIONETWORK, _IMG_IDX_RADIONETWORK);
                        _ParseRadioNetwork(rn, node);
                        // The node is tagged and added to the root before _RefreshTreeView(rn)
                        // runs. That method creates a new node only when _GetTreeNode finds none,
                        // so this order keeps it working on this node.
                        node.Tag = new _RadioNetworkNodeInfo(rn.Url, _NodeType.RadioNetwork, rn);
                        _Root.Nodes.Add(node);
                        _RefreshTreeView(rn);
                    }
                    _RadioNetworkPackTree.Update();
                    _UpdateTreeNode(_Root.Tag);

                    _Root.ExpandAll();
                    //Open the first tab
                    if (pack.RadioNetworks.Count > 0)
                    {
                        // After loading, the first network's tab is opened and the diagnostic view
                        // reloaded. An empty pack opens no tab.
                        _MainForm._OpenFillerTab(pack.RadioNetworks[0]);
                        _MainForm._RadioDiagnosticView.ForceReload();
                    }
                }
            }
            catch (Exception e)
            {
                _MainForm.UpdateMessageBox(e.ToString());
            }
        }

        /// <summary>
        /// Gives a discovered object a unique ID starting from namePrefix, files it in a folder and
        /// adds it to the network. Example: prefix "Site-A" with "Site-A" and "Site-A1" taken gives
        /// "Site-A2".
        /// </summary>
        public void _AddDiscoveredRadioNetworkObject(RadioNetwork radionetwork, RadioNetworkObject radionetworkObject, string namePrefix)
        {
            int n = 1;
            string name = namePrefix;
            // Each pass checks the candidate against every existing ID. The first candidate is the
            // bare prefix, and after that the counter is appended, counting up from 1.
            while (true)
            {
                bool flag = false;
                foreach (RadioNetworkObject ro in radionetwork.RadioNetworkObjects)
                {
                    if (ro.ID == name)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    break;
                name = namePrefix + n;
                n++;
            }
            radionetworkObject.ID = name;
            string[] split;
            // The text before the first '-' names the folder, which is created if it does not
            // exist. Example: "North-R1" goes into folder "North". Names without a dash go into
            // _FOLDER_UNKNOWN.
            if (name.Contains("-"))
            {
                split = name.Split(new char[] { '-' });
                if (split.Length >= 2)
                {
                    if (!radionetwork.FolderExist(split[0]))
                    {
                        radionetwork.AddFolder(split[0], true);
                    }
                    radionetworkObject.SubFolder = split[0];
                }
            }
            else
            {
                if (!radionetwork.FolderExist(_FOLDER_UNKNOWN))
                {
                    radionetwork.AddFolder(_FOLDER_UNKNOWN, false);
                }
                radionetworkObject.SubFolder = _FOLDER_UNKNOWN;
            }
            // The owning network is set before AddElement, and the diagnostic view is reloaded
            // afterwards so it shows the new object.
            radionetworkObject.RadioNetwork = radionetwork;
            radionetwork.AddElement(radionetworkObject);
            
            _MainForm._RadioDiagnosticView.ForceReload();
        }

        /// <summary>
        /// Names a discovered object from its existing ID or, when that is empty, from its type
        /// name with "Radio" and "Base" removed. Example: BaseIpRadio becomes "Ip". The object is
        /// then added to the network without any folder.
        /// </summary>
        public void _AddDiscoveredRadioNetworkObject(RadioNetwork radionetwork, RadioNetworkObject radionetworkObject)
        {
            string baseName = "";

            if ((radionetworkObject.ID == null) || (radionetworkObject.ID.Length == 0))
                baseName = radionetworkObject.GetType().Name.Replace("Radio", "").Replace("Base", "");
            else
                baseName = radionetworkObject.ID;

            int n = 1;

            string name = baseName;

            // Apart from MasterRadio, a base name of "Repeater" or "Remote" starts with the suffix
            // 1, as IP and pico radios always do. A master keeps its bare name if that is free.
            if (!(radionetworkObject is MasterRadio))
                if ((name == "Repeater") || (name == "Remote"))
                    name = baseName + n;

            if ((radionetworkObject is BaseIpRadio) || (radionetworkObject is BasePicoRadio))
                name = baseName + n;

            // With "Repeater1" already taken, the first pass rebuilds "Repeater1" (n is still 1)
            // and the next pass yields "Repeater2". So numbering continues from the lowest free
            // number without skipping one.
            while (true)
            {
                bool flag = false;
                foreach (RadioNetworkObject ro in radionetwork.RadioNetworkObjects)
                {
                    if (ro.ID == name)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    break;
                name = baseName + n;
                n++;
            }
            radionetworkObject.ID = name;
            radionetworkObject.RadioNetwork = radionetwork;
            radionetwork.AddElement(radionetworkObject);
            _MainForm._RadioDiagnosticView.ForceReload();
        }
        #endregion
    }
}
