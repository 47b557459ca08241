/*
 * Turns context-menu commands on the radio network tree into work for the main form: most handlers
 * resolve the selected tree node to a network or radio, then either open a modal dialog or build
 * RadioTask objects and pass them to _MainForm.AddRadioTask. Bulk program, read and firmware
 * commands take one of two paths chosen by the template's UseUAV6 flag. With the flag set, every
 * BasePicoRadio in the flat RadioNetworkObjects list is queued in list order. Without it, the
 * first MasterRadio is found and its Children tree is walked depth-first, so each radio is queued
 * after the radios below it. The handlers share only the tree's selection and the main form's task
 * queue, so the order of AddRadioTask calls sets the order of the queued work.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor.Properties;

namespace DalleTro.RadioNetworkEditor
{
	public partial class RadioNetworkPackExplorer : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Sets one data mask value on every radio of the selected network. It finds the master and
        /// the template's data mask attribute, asks the user for the new value, writes it to each
        /// BaseRadio locally, and then queues a single UploadDataMaskToAll task on the master.
        /// </summary>
        public void _OnPopMenuUpdateDataMaskAllRadio(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            // Stays null when the network has no MasterRadio. In that case the dialog opens with
            // no old value and no upload task is queued, but the radios are still updated locally.
            DalleTro.RadioNetworkEngine.BaseRadio m = null;
            DalleTro.RadioNetworkEngine.RadioNetwork radioNet;
            DalleTro.RadioNetworkEngine.RadioNetworkObject rno;
            DalleTro.RadioNetworkEngine.RadioTask radioTask;
            DalleTro.RadioNetworkEngine.RadioAttribute radioAttribute = null;

            string newDataMask = null;

            frmRename frmR;
            DialogResult frmRes;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                        // Only the first MasterRadio in list order is used, because the loop
                        // breaks at the first match.
                        foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                        {
                            rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                            if (rno is DalleTro.RadioNetworkEngine.MasterRadio)
                            {
                                // This is the master.
                                m = rno as DalleTro.RadioNetworkEngine.BaseRadio;
                                break;
                            }
                        }

                        // The match is a case-sensitive substring test on the attribute name. The
                        // first matching attribute wins, so a name such as "RemoteDataMask" would
                        // also be picked if it came first.
                        foreach (DalleTro.RadioNetworkEngine.RadioAttribute a in radioNet._RadioTemplate.RadioAttributes)
                        {
                            if (a.AttributeName.Contains("DataMask"))
                            {
                                // Found attribute.
                                radioAttribute = a;
                                break;
                            }
                        }

                        // The template has no data mask attribute, so the handler shows a message
                        // and stops before any dialog opens or any radio is changed.
                        if (null == radioAttribute)
                        {
                            System.Windows.Forms.MessageBox.Show("These radios does not have Data Mask");
                            return;
                        }


                        // Show the data mask form and ask user for the new value
                        frmR = new frmRename("Change Data Mask", "Old Data Mask:", "New Data Mask:");
                        // The form's Tag carries the master's current value into the dialog, and
                        // the new value is read back from the same Tag afterwards.
                        frmR.Tag = (m != null) ? m.CustomizedAttribute[radioAttribute.AttributeName] : null;
                        frmRes = frmR.ShowDialog();

                        // Any result other than Cancel reads the Tag back. The "as string" on the
                        // next line gives null when the Tag holds a non-string.
                        if ((!(System.Windows.Forms.DialogResult.Cancel == frmRes)))
                        {
                            newDataMask = (frmR.Tag) as string;
                        }

                        // Cancel, or a non-string Tag, ends the command here, so no radio is
                        // modified and no task is queued.
                        if (null == newDataMask)
                        {
                            return;
                        }


                        // Save the new data mask to each radio
                        foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                        {
                            rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;

                            // The new value is written to every BaseRadio in the network, the
                            // master included. Network objects that are not BaseRadio are left
                            // unchanged.
                            if (rno is DalleTro.RadioNetworkEngine.BaseRadio)
                            {
                                ((DalleTro.RadioNetworkEngine.BaseRadio)rno).CustomizedAttribute[radioAttribute.AttributeName] = newDataMask;
                            }

                        }


						// Now tell master to save the data mask
						if (m != null)
						{
							// One task on the master covers the whole network. The attribute
							// object, not its value, is passed as TaskObject, so the task reads
							// the value from the radios that were just updated above.
							radioTask = new DalleTro.RadioNetworkEngine.RadioTask(m, RadioNetworkEngine.RadioTask.TaskType.UploadDataMaskToAll);

							radioTask.TaskObject = radioAttribute;
							_MainForm.AddRadioTask(radioTask);
						}
                    }
                }
            }

        }

        /// <summary>
        /// Queues one UploadRepeaterRegistratiosToAll task on the first MasterRadio of the selected
        /// network. No TaskObject is set, and a network without a master queues nothing.
        /// </summary>
        public void _OnPopMenuUploadRepeaterRegistrationsAllRadio(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;
            DalleTro.RadioNetworkEngine.BaseRadio m;
            RadioNetworkEngine.RadioTask radioTask;


            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                        m = null;
                        foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                        {
                            if (castedRno is DalleTro.RadioNetworkEngine.MasterRadio)
                            {
                                // This is the master.
                                m = castedRno as DalleTro.RadioNetworkEngine.BaseRadio;
                                break;
                            }
                        }

                        
						// Now tell master to check the registrations
						if (m != null)
						{
							radioTask = new DalleTro.RadioNetworkEngine.RadioTask(m, RadioNetworkEngine.RadioTask.TaskType.UploadRepeaterRegistratiosToAll);
							_MainForm.AddRadioTask(radioTask);
						}
                    }
                }
            }

        }


        /// <summary>
        /// Queues an UploadRadioSettings task for the radios of the selected network. On UAV6
        /// templates this is every BasePicoRadio in list order. Otherwise the master's tree is
        /// walked so that radios further down are queued before the radios above them.
        /// </summary>
        public void _OnPopMenuProgramAllRadio(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;


            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        DalleTro.RadioNetworkEngine.RadioNetworkObject rno;
                        DalleTro.RadioNetworkEngine.RadioTask radioTask;


                        // UAV6 networks are handled as a flat list. No master is looked up, and
                        // each BasePicoRadio gets its own task in the order of
                        // RadioNetworkObjects.
                        if (radioNet._RadioTemplate.UseUAV6)
                        {
                            foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                            {
                                rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                                if (rno is DalleTro.RadioNetworkEngine.BasePicoRadio)
                                {

                                    radioTask = new DalleTro.RadioNetworkEngine.RadioTask(rno, RadioNetworkEngine.RadioTask.TaskType.UploadRadioSettings);

                                    _MainForm.AddRadioTask(radioTask);
                                }
                            }
                        }
                        else
                        {
                            // On non-UAV6 networks the master is the root of the walk. A network
                            // without a MasterRadio queues nothing at all.
                            DalleTro.RadioNetworkEngine.BaseRadio m = null;
                            foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                            {
                                rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                                if (rno is DalleTro.RadioNetworkEngine.MasterRadio)
                                {
                                    // This is the master.
                                    m = rno as DalleTro.RadioNetworkEngine.BaseRadio;
                                    break;
                                }
                            }

                            // Start recursion here
                            if (m != null)
                            {
                                RecursivelyAddProgramRadioTask(m);
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Queues tasks in post-order, so every radio comes after all radios beneath it and the
        /// starting radio comes last. For a master M with children R and Y, where R has one child
        /// X, the queue order is X, R, Y, M. R is handled by the recursive call, which adds R
        /// itself at its end, while leaf children are added directly in the loop. In a tree where
        /// each radio has a single parent, each radio is queued once.
        /// </summary>
        private void RecursivelyAddProgramRadioTask(DalleTro.RadioNetworkEngine.BaseRadio radio)
        {
            if (radio == null) return;

            DalleTro.RadioNetworkEngine.BaseRadio childRadio;

            foreach (RadioNetworkEngine.RadioNetworkObject rno in radio.Children)
            {
                // Children that are not BaseRadio are skipped, and anything below them is never
                // visited.
                if (rno is DalleTro.RadioNetworkEngine.BaseRadio)
                {
                    childRadio = rno as DalleTro.RadioNetworkEngine.BaseRadio;

                    // If this radio has children, then we need to recursively call method
                    if (childRadio.Children.Count != 0)
                    {
                        RecursivelyAddProgramRadioTask(childRadio);
                    }
                    else
                    {
                        // No children so we can program this radio!
                        AddProgramRadioTask(childRadio);
                    }
                }
            }

            // Finally, program parent radio once we know children radios are all programmed
            AddProgramRadioTask(radio);
        }

        /// <summary>
        /// Builds one UploadRadioSettings task for the given radio and hands it to the main form's
        /// queue, with no TaskObject.
        /// </summary>
        private void AddProgramRadioTask(DalleTro.RadioNetworkEngine.BaseRadio radio)
        {
            DalleTro.RadioNetworkEngine.RadioTask r;
            r = new DalleTro.RadioNetworkEngine.RadioTask(radio, RadioNetworkEngine.RadioTask.TaskType.UploadRadioSettings);
            _MainForm.AddRadioTask(r);
        }

        /// <summary>
        /// Mirrors the program-all handler but queues ReadRadioSettings tasks. The choice between
        /// UAV6 and non-UAV6 and the master lookup work the same way.
        /// </summary>
        public void _OnPopMenuReadAllRadio(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;


            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        RadioNetworkEngine.RadioNetworkObject rno;
                        DalleTro.RadioNetworkEngine.RadioTask radioTask;


                        // On UAV6 networks every BasePicoRadio is read in list order, with no
                        // hierarchy involved.
                        if (radioNet._RadioTemplate.UseUAV6)
                        {

                            foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                            {
                                rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                                if (rno is DalleTro.RadioNetworkEngine.BasePicoRadio)
                                {
                                    radioTask = new DalleTro.RadioNetworkEngine.RadioTask(rno, RadioNetworkEngine.RadioTask.TaskType.ReadRadioSettings);
                                    _MainForm.AddRadioTask(radioTask);
                                }
                            }
                        }
                        else
                        {
                            // A network without a MasterRadio queues no read tasks on this path.
                            DalleTro.RadioNetworkEngine.BaseRadio m = null;
                            foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                            {
                                rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                                if (rno is DalleTro.RadioNetworkEngine.MasterRadio)
                                {
                                    // This is the master.
                                    m = rno as DalleTro.RadioNetworkEngine.BaseRadio;
                                    break;
                                }
                            }

                            // Start recursion here
                            if (m != null)
                            {
                                RecursivelyAddReadRadioTask(m);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Uses the same post-order walk as the program recursion. Leaves are queued first and the
        /// radio passed in is queued last, for example X, R, Y, M for a master M whose child R has
        /// child X and whose other child Y is a leaf.
        /// </summary>
        private void RecursivelyAddReadRadioTask(DalleTro.RadioNetworkEngine.BaseRadio radio)
        {
            if (radio == null) return;

            DalleTro.RadioNetworkEngine.BaseRadio childRadio;

            foreach (RadioNetworkEngine.RadioNetworkObject rno in radio.Children)
            {
                if (rno is DalleTro.RadioNetworkEngine.BaseRadio)
                {
                    childRadio = rno as DalleTro.RadioNetworkEngine.BaseRadio;

                    // If this radio has children, then we need to recursively call method
                    if (childRadio.Children.Count != 0)
                    {
                        RecursivelyAddReadRadioTask(childRadio);
                    }
                    else
                    {
                        // No children so we can read this radio!
                        AddReadRadioTask(childRadio);
                    }
                }
            }

            // Finally, read parent radio once we know children radios are all read
            AddReadRadioTask(radio);
        }

        /// <summary>
        /// Creates and queues one ReadRadioSettings task for the given radio.
        /// </summary>
        private void AddReadRadioTask(DalleTro.RadioNetworkEngine.BaseRadio radio)
        {
            DalleTro.RadioNetworkEngine.RadioTask r;
            r = new DalleTro.RadioNetworkEngine.RadioTask(radio, RadioNetworkEngine.RadioTask.TaskType.ReadRadioSettings);
            _MainForm.AddRadioTask(r);
        }

        

        /// <summary>
        /// Asks for a firmware file and queues upgrade tasks for the selected network with that
        /// path as each task's TaskObject. UAV6 networks get a global upgrade on the first object
        /// and then per-radio upgrades for remotes. Other networks get per-radio upgrades in
        /// post-order from the master.
        /// </summary>
        public void _OnPopMenuUpgradeAllFirmware(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        // An empty string means no file was chosen. The check at the end of the
                        // dialog step relies on this to skip all queuing when the dialog is
                        // cancelled.
                        string filename = String.Empty;

                        OpenFileDialog dlg = new OpenFileDialog();

                        // The dialog starts in the last folder saved in user settings. That folder
                        // is updated and persisted only when a file is actually chosen.
                        dlg.InitialDirectory = Settings.Default.InitialDir;
                        dlg.AddExtension = true;
                        dlg.CheckFileExists = true;
                        // Only files with a .bin, .pkg or .img extension are listed.
                        // CheckFileExists makes the dialog reject a typed name that does not
                        // exist.
                        dlg.Filter = "Firmware Files|*.bin;*.pkg;*.img";

                        if (DialogResult.OK == dlg.ShowDialog(this))
                        {
                            filename = dlg.FileName;
                            Settings.Default.InitialDir = Path.GetDirectoryName(filename);
                            Settings.Default.Save();
                        }


                        if (filename != String.Empty)
                        {
                            

                            DalleTro.RadioNetworkEngine.RadioTask radioTask;

                            // The UAV6 path queues the first object's global upgrade before any
                            // per-remote upgrade, so the global task sits ahead of them in the
                            // queue.
                            if (radioNet._RadioTemplate.UseUAV6)
                            {
                                DalleTro.RadioNetworkEngine.RadioNetworkObject rno;
                                DalleTro.RadioNetworkEngine.RadioTask r;

                                // Upgrade the first radio of the network first
                                if (radioNet.RadioNetworkObjects.Count > 0)
                                {
                                    
                                    // Only index 0 of RadioNetworkObjects is considered, and only
                                    // when it is a BasePicoRadio. An empty list or another type
                                    // skips the global task.
                                    if (radioNet.RadioNetworkObjects[0] is RadioNetworkEngine.BasePicoRadio)
                                    {
                                        
                                        radioTask = new DalleTro.RadioNetworkEngine.RadioTask(radioNet.RadioNetworkObjects[0], RadioNetworkEngine.RadioTask.TaskType.GlobalUpgradeFirmware);
                                        radioTask.TaskObject = filename;
                                        _MainForm.AddRadioTask(radioTask);
                                    }
                                }
                                
                                
                                

                                // Upload remote radios
                                foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                                {
                                    rno = (RadioNetworkEngine.RadioNetworkObject)castedRno;
                                    if (rno is DalleTro.RadioNetworkEngine.BasePicoRadio)
                                    {
                                        // CompareTo returning 0 means the operating mode equals
                                        // "Slave(Remote)" exactly under culture-aware comparison.
                                        // Any other mode, including the first object's mode, gets
                                        // no per-radio task. If the first object is itself a
                                        // remote, it gets both a global task and a per-radio task.
                                        if (0 == ((DalleTro.RadioNetworkEngine.BasePicoRadio)rno).OperatingMode.CompareTo("Slave(Remote)"))
                                        {
                                            r = new DalleTro.RadioNetworkEngine.RadioTask(rno, RadioNetworkEngine.RadioTask.TaskType.UpgradeFirmware);
                                            r.TaskObject = filename;
                                            _MainForm.AddRadioTask(r);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // For non-UAV6 networks the first MasterRadio is the root of the
                                // walk, and a network without one gets no upgrade tasks.
                                DalleTro.RadioNetworkEngine.BaseRadio m = null;
                                foreach (RadioNetworkEngine.RadioNetworkObject castedRno in radioNet.RadioNetworkObjects)
                                {
                                    if (castedRno is DalleTro.RadioNetworkEngine.MasterRadio)
                                    {
                                        // This is the master.
                                        m = castedRno as DalleTro.RadioNetworkEngine.BaseRadio;
                                        break;
                                    }
                                }

                                // Start recursion here
                                if (m != null)
                                {
                                    RecursivelyAddUpgradeFirmwareTask(m, filename);
                                }
                            }



                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same post-order walk as the program and read recursions, passing the same
        /// firmware path to every task. A radio is therefore queued for upgrade only after every
        /// radio beneath it.
        /// </summary>
        private void RecursivelyAddUpgradeFirmwareTask(DalleTro.RadioNetworkEngine.BaseRadio radio, string filename)
        {
            if (radio == null) return;

            DalleTro.RadioNetworkEngine.BaseRadio childRadio;

            foreach (RadioNetworkEngine.RadioNetworkObject rno in radio.Children)
            {
                if (rno is DalleTro.RadioNetworkEngine.BaseRadio)
                {
                    childRadio = rno as DalleTro.RadioNetworkEngine.BaseRadio;

                    // If this radio has children, then we need to recursively call method
                    if (childRadio.Children.Count != 0)
                    {
                        RecursivelyAddUpgradeFirmwareTask(childRadio, filename);
                    }
                    else
                    {
                        // No children so we can upgrade this radio!
                        AddUpgradeFirmwareTask(childRadio, filename);
                    }
                }
            }

            // Finally, upgrade parent radio once we know children radios are all upgraded
            AddUpgradeFirmwareTask(radio, filename);
        }

        /// <summary>
        /// Creates one UpgradeFirmware task for the radio, attaches the firmware path as
        /// TaskObject, and queues it.
        /// </summary>
        private void AddUpgradeFirmwareTask(DalleTro.RadioNetworkEngine.BaseRadio radio, string filename)
        {
            DalleTro.RadioNetworkEngine.RadioTask r;
            r = new DalleTro.RadioNetworkEngine.RadioTask(radio, RadioNetworkEngine.RadioTask.TaskType.UpgradeFirmware);
            r.TaskObject = filename;
            _MainForm.AddRadioTask(r);
        }

       

        /// <summary>
        /// Opens the local configuration dialog for one network. The network comes from the
        /// selected node when there is one, or from the pack when it holds exactly one network.
        /// SNMP templates are refused with a message.
        /// </summary>
        public void LaunchLocal()
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            DalleTro.RadioNetworkEngine.RadioNetwork radioNetwork;
            frmLocal localDlg;


            // A selected node with a null Tag is handled by the no-selection branch below, as if
            // nothing were selected.
            if ((null != n) && (null != n.Tag))
            {
                // Selected a node within the tree control...
                radioNetwork = null;
                if (n.Tag is _NodeInfo)
                {
                    if (((_NodeInfo)n.Tag).NodeType == _NodeType.RadioNetwork)
                        radioNetwork = ((_NodeInfo)n.Tag).Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                    else if (((_NodeInfo)n.Tag).NodeType == _NodeType.Root)
                    {
                        // The root node counts as a choice only when it has exactly one child
                        // network. With zero or several children the user is asked to select a
                        // network.
                        if (n.Nodes.Count == 1)
                        {
                            radioNetwork = (n.Nodes[0].Tag as _NodeInfo).Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        }
                        else
                        {
                            MessageBox.Show("Please select a network for local configuration.", "Local Configuration");
                            return;
                        }
                    }
                }
                else if (n.Tag is RadioNetworkEngine.BaseRadio)
                    radioNetwork = (n.Tag as RadioNetworkEngine.BaseRadio).RadioNetwork;
                else if (n.Tag is DalleTro.RadioNetworkEngine.BasePicoRadio)
                    radioNetwork = (n.Tag as RadioNetworkEngine.BasePicoRadio).RadioNetwork;

                // radioNetwork stays null for other node kinds, such as a _NodeInfo that is
                // neither network nor root, and then nothing happens. Radio nodes resolve to their
                // owning network through the RadioNetwork property.
                if (null != radioNetwork)
                {
                    // Networks whose template uses SNMP have no local configuration, so a message
                    // names the template and the dialog is not opened.
                    if (radioNetwork._RadioTemplate.UseSnmp)
                    {
                        MessageBox.Show(string.Format("Local configuration not available on network type {0}", radioNetwork._RadioTemplate.RadioTemplateName), "Local Configuration");
                        return;
                    }
                    // The dialog gets the main form and the resolved network and is shown modally,
                    // owned by this control.
                    localDlg = new frmLocal(_MainForm, radioNetwork);
                    localDlg.ShowDialog(this);
                }

            }
            else
            {
                // Not select, use the first one
                if (null != _RadioNetworkPack)
                {
                    // With nothing selected, the single network of the pack is used automatically.
                    // With several networks, or none, the user is asked to choose, and a null pack
                    // does nothing.
                    if (_RadioNetworkPack.RadioNetworks.Count == 1)
                    {
                        radioNetwork = _RadioNetworkPack.RadioNetworks[0];

                        
                        if (radioNetwork._RadioTemplate.UseSnmp)
                        {
                            MessageBox.Show(string.Format("Local configuration not available on network type {0}", radioNetwork._RadioTemplate.RadioTemplateName), "Local Configuration");
                            return;
                        }

                        localDlg = new frmLocal(_MainForm, radioNetwork);
                        localDlg.ShowDialog(this);

                    }
                    else
                    {
                        MessageBox.Show("Please select a network for local configuration.", "Local Configuration");
                    }
                }
            }
        }
        /// <summary>
        /// Opens the web interface only when the selected node's Tag is a BaseIpRadio. Any other
        /// selection is ignored without a message.
        /// </summary>
        private void _OnPopMenuLaunchWebUi(object sender, EventArgs args)
        {
            

            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            DalleTro.RadioNetworkEngine.RadioNetworkObject wui;

            if (null != n)
            {
                if (n.Tag is DalleTro.RadioNetworkEngine.BaseIpRadio)
                {
                    wui = (n.Tag as DalleTro.RadioNetworkEngine.RadioNetworkObject);
                    if (null != wui)
                    {
                        LaunchWebUi((RadioNetworkEngine.BaseIpRadio)wui);
                    }
                }
            }

        }

        /// <summary>
        /// Passes the radio's IP address to the main form. Any exception from that call is caught
        /// and shown in full, including its stack trace, in an error box rather than passed to the
        /// caller.
        /// </summary>
        public void LaunchWebUi(RadioNetworkEngine.BaseIpRadio bir)
        {

            // Start the web UI
            try
            {
                _MainForm.LaunchWebUi(bir.IpAddress);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Menu entry point that delegates to the shared scan routine.
        /// </summary>
        public void _OnPopMenuDiscoverRadioNetwork(object sender, EventArgs args)
        {
            _DiscoverRadioNetwork();
        }

        /// <summary>
        /// Starts a network scan for the network behind the selected node. A network node gives its
        /// own network and a radio node gives the network it belongs to. Other _NodeInfo kinds,
        /// such as the root, are ignored without a message.
        /// </summary>
        public void _DiscoverRadioNetwork()
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            _NodeInfo ninfo;
            DalleTro.RadioNetworkEngine.RadioNetwork radioNet;

            // Only a missing selection shows the warning. A selected node of an unsupported kind
            // returns silently.
            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {

                        radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        _MainForm.NetworkScan(radioNet);
                    }
                }
                else if(n.Tag is RadioNetworkEngine.RadioNetworkObject)
                {
                    // Determine who the parent network is, and scan
                    radioNet = (n.Tag as RadioNetworkEngine.RadioNetworkObject).RadioNetwork;
                    _MainForm.NetworkScan(radioNet);
                }
            }
            else
            {
                // Show a Warning
                MessageBox.Show(this, String.Concat("Please create or select a network before scanning."), "Stop", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the network monitor dialog for the selected network node. It refuses while the
        /// main form reports a running background task and tells the user to wait.
        /// </summary>
        private void _OnPopMenuNetworkMonitor(object sender, EventArgs args)
        {
            if (_MainForm.BackgroundTaskRunning())
            {
                // Sniffing functionality is not yet concurrent with radio communications
                System.Windows.Forms.MessageBox.Show("Please wait until all tasks are completed before running Network Sniffer");
                return;
            }
            
            // Exceptions raised while building or showing the monitor are written to the console
            // only, so the user sees no error dialog.
            try
            {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

                if (null != n)
                {
                    if (n.Tag is _NodeInfo)
                    {
                        _NodeInfo ninfo = (_NodeInfo)n.Tag;

                        if (ninfo.NodeType == _NodeType.RadioNetwork)
                        {
                            DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                            frmNetworkMonitor _frmNetworkMonitor;
                            DialogResult _DlgResult;

                            _frmNetworkMonitor = new frmNetworkMonitor(_MainForm, radioNet);
                            _DlgResult = _frmNetworkMonitor.ShowDialog();
                        }
                    }
                }

            }

              catch(Exception e)
            {
                System.Console.WriteLine(e.ToString()); 
            }
        }

        /// <summary>
        /// Opens the frequency restriction dialog modally for the selected network node. Other node
        /// kinds do nothing, and the dialog result is not used.
        /// </summary>
        private void _OnPopMenuFrequencyRestrictions(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                        frmFreqMap _frmFreqMap;
                        DialogResult _DlgResult;

                        _frmFreqMap = new frmFreqMap(_MainForm, radioNet);
                        _DlgResult = _frmFreqMap.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Edits the network's link rate and occupied bandwidth attributes through a dialog. On OK
        /// it writes both values back and refreshes the property display.
        /// </summary>
        private void _OnPopMenuLinkRateBandwidth(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                        // The exact, case-sensitive template name "Pico400NB" selects the
                        // N_LinkRate and N_OccupiedBandwidth attribute keys. Every other template
                        // uses the N10_LinkRate and N15_OccupiedBandwidth keys below.
                        if (radioNet._RadioTemplate.RadioTemplateName.Equals("Pico400NB"))
                        {
                            frmLinkBandwidth linkBandwidthDlg = new frmLinkBandwidth();
                            // Both current values are cast to String before being passed to the
                            // dialog.
                            linkBandwidthDlg.Initialize((String)radioNet.CustomizedAttribute["N_LinkRate"], (String)radioNet.CustomizedAttribute["N_OccupiedBandwidth"]);
                            if (DialogResult.OK == linkBandwidthDlg.ShowDialog())
                            {
                                radioNet.CustomizedAttribute["N_LinkRate"] = linkBandwidthDlg.GetLinkRate();
                                radioNet.CustomizedAttribute["N_OccupiedBandwidth"] = linkBandwidthDlg.GetBandwidth();
                                // After the attributes change, the currently selected object's
                                // property values are reloaded and the grid is redrawn, so the
                                // displayed values match the new settings.
                                _SetObjectPropertyValue(this._SelectedObject);
                                _MainForm._Property._PropertyGrid.RefreshControl(true);
                            }
                        }
                        else
                        {
                            // For templates other than Pico400NB, the same dialog reads and writes
                            // the N10_LinkRate and N15_OccupiedBandwidth keys.
                            frmLinkBandwidth linkBandwidthDlg = new frmLinkBandwidth();
                            linkBandwidthDlg.Initialize((String)radioNet.CustomizedAttribute["N10_LinkRate"], (String)radioNet.CustomizedAttribute["N15_OccupiedBandwidth"]);
                            if (DialogResult.OK == linkBandwidthDlg.ShowDialog())
                            {
                                radioNet.CustomizedAttribute["N10_LinkRate"] = linkBandwidthDlg.GetLinkRate();
                                radioNet.CustomizedAttribute["N15_OccupiedBandwidth"] = linkBandwidthDlg.GetBandwidth();
                                _SetObjectPropertyValue(this._SelectedObject);
                                _MainForm._Property._PropertyGrid.RefreshControl(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the channel frequency table dialog modally for the selected network node. Other
        /// node kinds do nothing.
        /// </summary>
        private void _OnPopMenuChannelFrequencyTables(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                        
                        frmChannelMap _frmChannelMap;
                        DialogResult _DlgResult;

                        _frmChannelMap = new frmChannelMap(_MainForm, radioNet);
                        _DlgResult = _frmChannelMap.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the frequency hopping table dialog modally for the selected network node, with the
        /// same node check as the other network dialogs.
        /// </summary>
        private void _OnPopMenuFrequencyHoppingTables(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is _NodeInfo)
                {
                    _NodeInfo ninfo = (_NodeInfo)n.Tag;

                    if (ninfo.NodeType == _NodeType.RadioNetwork)
                    {
                        DalleTro.RadioNetworkEngine.RadioNetwork radioNet = ninfo.Tag as DalleTro.RadioNetworkEngine.RadioNetwork;

                        frmFreqHopTable _frmFreqHopTable;
                        DialogResult _DlgResult;

                        _frmFreqHopTable = new frmFreqHopTable(_MainForm, radioNet);
                        _DlgResult = _frmFreqHopTable.ShowDialog();
                    }
                }
            }
        }


        /// <summary>
        /// Shows the noise and RSSI dialog for a selected BasePicoRadio. Network nodes and other
        /// radio types do nothing.
        /// </summary>
        private void _OnPopMenuNoiseRssiTable(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is DalleTro.RadioNetworkEngine.RadioNetworkObject)
                {
                    DalleTro.RadioNetworkEngine.RadioNetworkObject nobj = n.Tag as DalleTro.RadioNetworkEngine.RadioNetworkObject;

                    if (nobj is DalleTro.RadioNetworkEngine.BasePicoRadio)
                    {
                        frmNoiseRssi _frmNoiseRssi;
                        DialogResult _DlgResult;

                        _frmNoiseRssi = new frmNoiseRssi(_MainForm, nobj as DalleTro.RadioNetworkEngine.BasePicoRadio);
                        _DlgResult = _frmNoiseRssi.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the parameter read/write dialog, again only for a selected BasePicoRadio.
        /// </summary>
        private void _OnPopMenuReadWriteParameter(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is DalleTro.RadioNetworkEngine.RadioNetworkObject)
                {
                    DalleTro.RadioNetworkEngine.RadioNetworkObject nobj = n.Tag as DalleTro.RadioNetworkEngine.RadioNetworkObject;

                    if (nobj is DalleTro.RadioNetworkEngine.BasePicoRadio)
                    {
                        frmV6Parameter _frmV6Parameter;
                        DialogResult _DlgResult;

                        _frmV6Parameter = new frmV6Parameter(_MainForm, nobj as DalleTro.RadioNetworkEngine.BasePicoRadio);
                        _DlgResult = _frmV6Parameter.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Queues one ClearStatistics task for a selected BasePicoRadio. Other radio types and
        /// network nodes queue nothing.
        /// </summary>
        private void _OnPopMenuClearStatistics(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;

            if (null != n)
            {
                if (n.Tag is DalleTro.RadioNetworkEngine.RadioNetworkObject)
                {
                    DalleTro.RadioNetworkEngine.RadioTask newRadioTask;
                    DalleTro.RadioNetworkEngine.RadioNetworkObject nobj = n.Tag as DalleTro.RadioNetworkEngine.RadioNetworkObject;

                    if (nobj is DalleTro.RadioNetworkEngine.BasePicoRadio)
                    {
                        newRadioTask = new DalleTro.RadioNetworkEngine.RadioTask(nobj, RadioNetworkEngine.RadioTask.TaskType.ClearStatistics);
                        _MainForm.AddRadioTask(newRadioTask);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the network that owns the selection, either a radio's network or a network
        /// node's own network, and passes it to _DeleteSelected.
        /// </summary>
        private void _OnPopMenuDeleteRadioNetworkObject(object sender, EventArgs args)
        {
            TreeNode n = _RadioNetworkPackTree.SelectedNode;


            if (null != n)
            {
                DalleTro.RadioNetworkEngine.RadioNetwork theNetwork = null;

                // Radio objects are checked first. Otherwise the Tag is read as a _NodeInfo, and
                // only a RadioNetwork node type yields a network.
                if (n.Tag is DalleTro.RadioNetworkEngine.RadioNetworkObject)
                {
                    theNetwork = (n.Tag as DalleTro.RadioNetworkEngine.RadioNetworkObject).RadioNetwork;
                }
                else if ((n.Tag as _NodeInfo).NodeType == _NodeType.RadioNetwork)
                {
                    theNetwork = ((_NodeInfo)n.Tag).Tag as DalleTro.RadioNetworkEngine.RadioNetwork;
                }

                // When no network was resolved, for example for the root node, nothing is deleted.
                if (null != theNetwork)
                {
                    _DeleteSelected(theNetwork);
                }

            }

        }

    }
}
