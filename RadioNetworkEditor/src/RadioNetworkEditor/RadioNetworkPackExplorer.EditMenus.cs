/*
 * Context-menu commands of the pack explorer tree for workspaces, networks, folders and devices.
 * Each handler reads what is selected, either the tag of the selected tree node (a _NodeInfo, a
 * _FolderNodeInfo or a RadioNetworkObject) or _SelectedObject. It then changes the pack, a
 * RadioNetwork, its folder list or a device. After that it brings the views back in step: the tree
 * through _RefreshTreeView, and the map through the viewer returned by
 * _MainForm._GetRadioNetworkViewer. Most edits also call SetModified(true) on the root node.
 * Folders are backslash-separated path strings, so a subfolder is found by the prefix "path\".
 * Radio reads and writes go onto the main form's queue as RadioTask objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections;
using DalleTro.RadioNetworkEngine;
using System.Diagnostics;
using Crownwood.Magic.Menus;

namespace DalleTro.RadioNetworkEditor
{
	/// <summary>
	/// PackExplorer. the MainForm consists of it
	/// </summary>
	public partial class RadioNetworkPackExplorer : UserControl
	{
		#region Menu Command (context menu)

		private void _OnPopMenuMapType(object sender, EventArgs args)
		{
			// The viewer is looked up for whatever object is selected; if no viewer is found, the
			// command does nothing.
			RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(_SelectedObject);

			if (null != viewer)
			{
				// The menu item's Tag decides the action. "ClearCache" empties the map tile cache,
				// and any other tag is passed through as the name of a map type.
				if (((MenuCommand)sender).Tag.ToString() == "ClearCache")
				{
					try
					{
						// Passing DateTime.Now deletes every cached entry older than now. Errors
						// from the cache are shown to the user rather than thrown.
						viewer.Manager.PrimaryCache.DeleteOlderThan(DateTime.Now, null);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
					
				}
				else
				{
					viewer.SetMapType(((MenuCommand)sender).Tag.ToString());
				}
			}
		}

		private void _OnPopMenuRelink(object sender, EventArgs args)
		{
			RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(_SelectedObject);
			if (null != viewer)
			{
				RadioNetwork rn = viewer._RadioNetwork;

				//get the master radio
				BaseRadio m = null;
				//get the repeater radios in selection
				ArrayList rs = new ArrayList();
				rs.Clear();
				// A selected MasterRadio becomes the link source. If several are selected, the
				// last one in selection order wins. Every other BaseRadio in the selection is a
				// link target.
				foreach (RadioNetworkObject n in rn.SelectedElements)
				{
					if (n is MasterRadio)
					{
						m = n as BaseRadio;
					}
					else if (n is BaseRadio)
					{
						rs.Add(n);
					}
				}
				// if we do not select a master radio, make a repeater radio as master
				if (null == m) 
					foreach(BaseRadio br in rs)
					{
						// When no master is selected, the first RepeaterRadio in the selection
						// becomes the source and is removed from the targets. The break is
						// required, because going on with the foreach after Remove would throw on
						// the modified ArrayList.
						if (br is RepeaterRadio)
						{
							m = br;
							rs.Remove(br);
							break;
						}
					}
				//creat link from master to repeaters
				if (null != m && rs.Count > 0)
				{
					foreach(BaseRadio br in rs)
					{
						BaseLinkElement link = null;
						if (br is RepeaterRadio)
						{
							// A repeater's current upstream link is the first link on connector 1.
							// For other radios it is the first link on connector 0.
							if (br.Connectors[1].Links.Count > 0)
								link = br.Connectors[1].Links[0] as BaseLinkElement;
						}
						else
						{
							if (br.Connectors[0].Links.Count > 0)
								link = br.Connectors[0].Links[0] as BaseLinkElement;
						}
						// A target that already has the source among its Children is left as it
						// is. Any other target loses its old upstream link, both from the object
						// list and through DeleteLink, and is linked to the source.
						if (!br.Children.Contains(m))
						{
							if (rn.RadioNetworkObjects.Contains(link))
								rn.RadioNetworkObjects.Remove(link);
							rn.DeleteLink(link);
							rn.AddRadioLink(m, br);
						}
					}

					_RefreshTreeView(rn);
					_SelectObject(m);
				}

				// The map is reloaded even when nothing was relinked, for example when the
				// selection held only one radio.
				if (null != viewer)
					viewer._ReloadNetworkObjects();
			}
		}

		/// <summary>
		/// Rename the selected radionetworkpack
		/// </summary>
		private void _OnPopMenuRenameWorkspace(object sender, EventArgs args)
		{
			if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
			{
				_NodeInfo ni = _RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo;

				if (_NodeType.Root== ni.NodeType && null != ni.Tag)
				{
					frmRename f = new frmRename("Rename Workspace");
					// The rename dialog starts with the pack's file name without its extension,
					// and returns the new name in its Tag.
					f.Tag = Path.GetFileNameWithoutExtension((ni.Tag as RadioNetworkPack).RadioNetworkPackFileName);
					f.ShowDialog();
					// A null or empty result means the user gave no name, so nothing changes.
					if (null != f.Tag  && (f.Tag as string).Length > 0)
					{
						(ni.Tag as RadioNetworkPack).Rename(f.Tag as string);
						_RadioNetworkPackTree.SelectedNode.Text = (ni.Tag as RadioNetworkPack).ToString();
						// Called with null arguments to refresh the panels that depend on the
						// selection, so they show the new name.
						_RadioNetworkPackTree_AfterSelect(null, null);
						(_Root.Tag as _NodeInfo).SetModified(true);
					}
				}
			}
		}

		/// <summary>
		/// Rename the selected radionetwork
		/// </summary>
		private void _OnPopMenuRenameNetwork(object sender, EventArgs args)
		{
			if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
			{
				_NodeInfo ni = _RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo;

				if (_NodeType.RadioNetwork == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					frmRename f = new frmRename("Rename RadioNetwork");
					f.Tag = rn.Name;
					f.ShowDialog();

					// The dialog result is not checked; only a non-empty Tag renames the network.
					if (null != f.Tag  && (f.Tag as string).Length > 0)
					{
						rn.Rename(f.Tag as string);
						_RadioNetworkPackTree.SelectedNode.Text = rn.ToString();
						_RadioNetworkPackTree_AfterSelect(null, null);
						(_Root.Tag as _NodeInfo).SetModified(true);
						// Unlike a workspace rename, a network rename saves the whole pack
						// straight away, and reports save errors through ErrorEventHandler.
						_RadioNetworkNodeInfo ri = _Root.Tag as _RadioNetworkNodeInfo;
						RadioNetworkPack rnp = ri.Tag as RadioNetworkPack;
						if (null != rnp)
						{
							rnp.Save(new ErrorEventHandler(ErrorEventHandler));
						}
					}
				}
			}
		}

		private void _OnPopMenuRenameFolder(object sender, EventArgs args)
		{
			RenameFolder();
		}

		private void _OnPopMenuSetFolderColor(object sender, EventArgs args)
		{
			RadioNetwork rn = null;
			bool bChanged = false;

			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node)
			{
				if (node.Tag is _FolderNodeInfo)
				{
					_FolderNodeInfo ni = node.Tag as _FolderNodeInfo;
					rn = ni.Tag as RadioNetwork;
					// The folder object is found by matching its FullPath with the node's
					// FolderPath; at most the first match is edited.
					foreach(FolderObject fo in rn.Folders)
					{
						if (fo.FullPath == ni.FolderPath)
						{
							// The color dialog starts with the folder's current color. The color
							// changes only on OK, and bChanged keeps the refresh below from
							// running after a cancel.
							colorDialog.Color = fo.Color;
							DialogResult result = colorDialog.ShowDialog();
							if( DialogResult.OK == result )
							{
								fo.Color = colorDialog.Color;
								bChanged = true;
							}
							break;
						}
					}
				}
			}

			if (null != rn && bChanged)
			{
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
				{
					viewer._ReloadNetworkObjects();
					viewer._Refresh();
				}
				_RefreshTreeView(rn);
			}
		}

		private void _OnPopMenuClearFolderColor(object sender, EventArgs args)
		{
			RadioNetwork rn = null;

			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node)
			{
				if (node.Tag is _FolderNodeInfo)
				{
					_FolderNodeInfo ni = node.Tag as _FolderNodeInfo;
					rn = ni.Tag as RadioNetwork;
					// The color is reset to Color.Transparent. The map and tree below are
					// refreshed whenever the node was a folder, even if no folder object matched.
					foreach(FolderObject fo in rn.Folders)
					{
						if (fo.FullPath == ni.FolderPath)
						{
							fo.Color = Color.Transparent;
							break;
						}
					}
				}
			}

			if (null != rn)
			{
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
				{
					viewer._ReloadNetworkObjects();
					viewer._Refresh();
				}
				_RefreshTreeView(rn);
			}
		}

		private void _OnPopMenuSetVisible(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node && node.Tag is _FolderNodeInfo)
			{
				_FolderNodeInfo ni = node.Tag as _FolderNodeInfo;
				RadioNetwork rn = ni.Tag as RadioNetwork;
				foreach(FolderObject fo in rn.Folders)
				{
					if (fo.FullPath == ni.FolderPath)
					{
						// Each call flips visibility, so the same menu item both hides and shows.
						// Only the matching folder is toggled, not its subfolders.
						fo.Visible = !fo.Visible;
						break;
					}
				}

				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
				{
					viewer._ReloadNetworkObjects();
					viewer._Refresh();
				}
				// Invalidate only repaints the tree; the node structure is not rebuilt.
				_RadioNetworkPackTree.Invalidate();
				(_Root.Tag as _NodeInfo).SetModified(true);
			}
		}

		private void _OnPopMenuZoomAndCenterGroup(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node && node.Tag is _FolderNodeInfo)
			{
				_FolderNodeInfo ni = node.Tag as _FolderNodeInfo;
				RadioNetwork rn = ni.Tag as RadioNetwork;
				// The network's tab is opened before the viewer is looked up and zoomed to the
				// folder's group.
				_MainForm._OpenFillerTab(rn);
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
					viewer._ZoomAndCenterGroup(ni.FolderPath);
			}
		}

		private void _OnPopMenuZoomAndCenterRadios(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node && node.Tag is _NodeInfo && _NodeType.RadioNetwork == (node.Tag as _NodeInfo).NodeType)
			{
				RadioNetwork rn = (node.Tag as _NodeInfo).Tag as RadioNetwork;
				_MainForm._OpenFillerTab(rn);
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
					viewer.ZoomAndCenterMarkers("radios");
			}
		}

		/// <summary>
		/// Paste the radio of the clipboard into the selected radionetwork
		/// </summary>
		private void _OnPopMenuPaste(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node && node.Tag is _NodeInfo && _NodeType.RadioNetwork == (node.Tag as _NodeInfo).NodeType)
			{
				RadioNetwork rn = (node.Tag as _NodeInfo).Tag as RadioNetwork;
				_MainForm._OpenFillerTab(rn);
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
				{
					// The object count is taken before the paste. The workspace is marked modified
					// only if the paste changed it, so pasting an empty clipboard leaves the flag
					// alone.
					int count = rn.RadioNetworkObjects.Count;
					viewer.Paste();
					if (count != rn.RadioNetworkObjects.Count)
						(_Root.Tag as _NodeInfo).SetModified(true);
				}
			}
		}

		/// <summary>
		/// Ping test of the devices with an IP address in the selected radionetwork, folder or device
		/// </summary>
		private void _OnPopMenuPingTest(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;
			if (null == node)
				return;

			RadioNetwork rn = null;
			string folderPath = null;
			RadioNetworkObject device = null;
			// A network or folder node pings all of its devices or the devices under that folder.
			// A device node pings only that device, found through its own RadioNetwork.
			if (node.Tag is _NodeInfo)
			{
				_NodeInfo ni = node.Tag as _NodeInfo;
				rn = ni.Tag as RadioNetwork;
				if (_NodeType.Folder == ni.NodeType)
					folderPath = ni.FolderPath;
			}
			else if (node.Tag is RadioNetworkObject)
			{
				device = node.Tag as RadioNetworkObject;
				rn = device.RadioNetwork;
			}
			if (null == rn)
				return;

			List<PingObject> pingObjects = new List<PingObject>();
			foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
			{
				// Links and devices with no IP address are never pinged.
				if (rno is RadioLink || string.IsNullOrEmpty(rno.IpAddress))
					continue;
				if (null != device && rno != device)
					continue;
				// A device matches a folder if it is in that folder or in any folder below it. For
				// folderPath "Site", "Site" and "Site\North" match but "Sites" does not.
				if (null != folderPath && rno.SubFolder != folderPath && !rno.SubFolder.StartsWith(string.Format("{0}\\", folderPath)))
					continue;
				pingObjects.Add(new PingObject(rno.ID, rn.Name, rno.IpAddress));
			}

			// The ping list is handed to the Ping Test view, which is then brought to the front;
			// this method runs no pings itself.
			_MainForm._PingTestView.AddPingObjects(pingObjects);
			_MainForm.BringContentToFront("Ping Test");
		}

		/// <summary>
		/// Create a folder in the selected radionetwork or folder
		/// </summary>
		private void _OnPopMenuCreateFolder(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;

			if (null != node && node.Tag is _NodeInfo)
			{
				_NodeInfo ni = node.Tag as _NodeInfo;

				if (_NodeType.RadioNetwork == ni.NodeType || _NodeType.Folder == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					// The dialog repeats until the folder is created or the user gives up. Cancel
					// or a blank name ends the loop, and a bad name shows an error and asks again.
					while(true)
					{
						frmRename f = new frmRename("Create Folder");
						f.Tag = "New Folder";
						if (DialogResult.Cancel == f.ShowDialog())
							break;

						string name = f.Tag as string;
						if (null == name || name.Trim().Length == 0)
							break;
						name = name.Trim();
						// A backslash is the path separator, so a name containing one would create
						// a hidden extra level of folders.
						if (name.Contains("\\"))
						{
							MessageBox.Show(this, "A folder name cannot contain '\\', please retry", "Retry", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}

						// An empty FolderPath means the network node itself was selected. Example:
						// selected folder "Site" and input " North " give the trimmed path
						// "Site\North".
						string path = (ni.FolderPath == string.Empty) ? name : string.Format("{0}\\{1}", ni.FolderPath, name);
						if (rn.FolderExist(path))
						{
							MessageBox.Show(this, "The folder '" + path + "' already exists, please retry", "Retry", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}

						rn.AddFolder(path, true);
						_RefreshTreeView(rn);
						// _RefreshTreeView rebuilds the nodes, so the new folder's node is looked
						// up by path after the rebuild before it is selected.
						TreeNode folderNode = _GetFolderNode(path);
						if (null != folderNode)
							_RadioNetworkPackTree.SelectedNode = folderNode;
						(_Root.Tag as _NodeInfo).SetModified(true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Remove the selected radionetwork from the workspace (its file is kept), or the selected folder (its devices go to the parent folder)
		/// </summary>
		private void _OnPopMenuDeleteTreeNode(object sender, EventArgs args)
		{
			TreeNode node = _RadioNetworkPackTree.SelectedNode;
			if (null == node || !(node.Tag is _NodeInfo))
				return;

			_NodeInfo ni = node.Tag as _NodeInfo;
			RadioNetwork rn = ni.Tag as RadioNetwork;
			if (null == rn)
				return;

			if (_NodeType.RadioNetwork == ni.NodeType)
			{
				if (MessageBox.Show(_MainForm,
					string.Format("Are you sure you want to remove the network \"{0}\" from the workspace?\n(The network file is not deleted.)", rn.ToString()),
					"Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					return;

				// The network is removed from the main form, the pack and the tree, and the
				// diagnostic view is reloaded so it no longer lists it.
				_MainForm._CloseFillerTab(rn);
				_MainForm.RemoveNetwork(rn);
				_RadioNetworkPack.RadioNetworks.Remove(rn);
				node.Remove();
				_MainForm._RadioDiagnosticView.ForceReload();
				(_Root.Tag as _NodeInfo).SetModified(true);
			}
			else if (_NodeType.Folder == ni.NodeType)
			{
				// A FolderObject is built from the path only to split it into FullPath and Parent.
				// An empty Parent means the folder sits directly under the network.
				FolderObject fo = new FolderObject(ni.FolderPath);
				if (MessageBox.Show(_MainForm,
					string.Format("Are you sure you want to remove the folder \"{0}\"?\nIts devices will be moved to {1}.", fo.FullPath, (fo.Parent == string.Empty) ? "the network" : string.Format("the folder \"{0}\"", fo.Parent)),
					"Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					return;

				//remove the folder and its subfolders
				for(int i = rn.Folders.Count - 1; i >= 0; i--)
				{
					FolderObject sub = rn.Folders[i];
					if (sub.FullPath == fo.FullPath || sub.FullPath.StartsWith(string.Format("{0}\\", fo.FullPath)))
						rn.Folders.RemoveAt(i);
				}
				//move their devices to the parent folder
				foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
				{
					// Devices of the removed folder and of all its subfolders go straight to the
					// parent. The nested layout below the folder is flattened, not kept.
					if (rno.SubFolder == fo.FullPath || rno.SubFolder.StartsWith(string.Format("{0}\\", fo.FullPath)))
						rno.SubFolder = fo.Parent;
				}

				_RefreshTreeView(rn);
				RadioNetworkMapViewer viewer = _MainForm._GetRadioNetworkViewer(rn);
				if (null != viewer)
				{
					viewer._ReloadNetworkObjects();
					viewer._Refresh();
				}
				(_Root.Tag as _NodeInfo).SetModified(true);
			}
		}

		private void RenameFolder()
		{
			if (_RadioNetworkPackTree.SelectedNode.Tag is _NodeInfo)
			{
				_NodeInfo ni = _RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo;

				if (_NodeType.Folder == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					frmRename f = new frmRename("Rename Folder");
					FolderObject fo = new FolderObject(ni.FolderPath);
					f.Tag = fo.FolderName;

					f.ShowDialog();

					// A null or empty result leaves the folder unchanged. The name is not checked
					// for a backslash or for a clash with another folder.
					if (null != f.Tag  && (f.Tag as string).Length > 0) //user wants to rename this folder
					{
						string NewPath = string.Empty;
						// Only the last part of the path changes. Example: "A\B" renamed to "C"
						// becomes "A\C", and its subfolder "A\B\D" becomes "A\C\D".
						if (fo.Parent == string.Empty)
							NewPath = f.Tag as string;
						else
							NewPath = string.Format("{0}\\{1}", fo.Parent, f.Tag as string);
						//update all subfolders
						for(int i = 0; i < rn.Folders.Count; i++)
						{
							FolderObject sub = rn.Folders[i] as FolderObject;
							// The trailing backslash in the prefix keeps a sibling such as "A\BC"
							// from matching "A\B".
							if (sub.FullPath == fo.FullPath || sub.FullPath.StartsWith(string.Format("{0}\\", fo.FullPath) ))
							{
								// A renamed folder is built anew from the rewritten path, and its
								// Color and Visible values are copied so the rename keeps them.
								sub = new FolderObject(Utils.ReplaceFirst(sub.FullPath, fo.FullPath, NewPath)) { Color = sub.Color, Visible = sub.Visible };
							}
							rn.Folders[i] = sub;
						}
						//update all rvnws
						foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
						{
							// Devices follow the same prefix rule, so devices in subfolders keep
							// their place under the renamed folder.
							if (rno.SubFolder == fo.FullPath || rno.SubFolder.StartsWith(string.Format("{0}\\", fo.FullPath) ))
							{
								rno.SubFolder = Utils.ReplaceFirst(rno.SubFolder, fo.FullPath, NewPath);
							}
						}
						_RefreshTreeView(rn);
					}
				}
			}
		}

		/// <summary>
		/// Rename the selected device
		/// </summary>
		private void _OnPopMenuRenameRadio(object sender, EventArgs args) 
		{
			// Only radios of the three base kinds can be renamed; other selected objects, such as
			// links, are ignored.
			if (_SelectedObject is BaseRadio || _SelectedObject is BaseIpRadio || _SelectedObject is BasePicoRadio)
			{
				RadioNetworkObject rno = _SelectedObject as RadioNetworkObject;
				// The loop asks again after a duplicate name or an exception. It ends when the
				// dialog returns no name or after one rename attempt.
				while(true)
				{
					frmRename f = new frmRename("Rename Device");
					f.Tag = rno.ID;
					f.ShowDialog();

					string id = f.Tag as string;
					if (null != id && id.Length > 0)
					{
						bool bDuplicated = false;
						foreach(RadioNetworkObject r in rno.RadioNetwork.RadioNetworkObjects)
						{
							// Names must be unique among radios of the three base kinds in the
							// same network; the device's own current name does not count.
							if (r != rno &&
								(r is BaseRadio || r is BaseIpRadio || r is BasePicoRadio))
							{
								if (r.ID == id)
								{
									MessageBox.Show(this, "The name '" + id + "' is duplicated, please retry", "Retry", MessageBoxButtons.OK, MessageBoxIcon.Error);
									bDuplicated = true;
									break;
								}
							}
						}
						if (bDuplicated)
							continue;
						try
						{
							bool bUpdated = true;
							// For an IP radio, the new name is first written to the unit through
							// WriteDescription. If that fails, the local name is kept and the loop
							// ends without asking again.
							if (rno is BaseIpRadio)
							{
								if (_MainForm.WriteDescription(rno as BaseIpRadio, id))
								{
									bUpdated = true;
								}
								else
								{
									MessageBox.Show(this, "Rename of the device failed.", "Update Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
									bUpdated = false;
								}
							}
							if (bUpdated)
							{
								rno.ID = id;
								// The map marker label is updated in place through
								// _UpdateRadioName, so the viewer does not need a full reload.
								RadioNetworkMapViewer RNMV = _MainForm._GetRadioNetworkViewer(rno.RadioNetwork);
								if (null != RNMV)
									RNMV._UpdateRadioName(rno);
								_RefreshTreeView(rno.RadioNetwork);
								_RadioNetworkPackTree_AfterSelect(null, null);
								(_Root.Tag as _NodeInfo).SetModified(true);
							}

						}
						catch(Exception ex)
						{
							MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;

						}
						break;
					}
					else
						break;
				}
			}
		}

		/// <summary>
		/// Change the IP Address for unit communication
		/// </summary>
		private void _OnPopMenuChangeIpAddress(object sender, EventArgs args)
		{
			if (_SelectedObject is BaseRadio || _SelectedObject is BaseIpRadio)
			{
				RadioNetworkObject rno = _SelectedObject as RadioNetworkObject;
				// The notice is shown once before the loop, not on each retry.
				MessageBox.Show("The IP Address specified here is for this application to communicate with the selected unit only, if you want to change the IP settings of the unit, please use Advanced Configuration.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

				while(true)
				{
					frmRename f = new frmRename("Change IP Address", "Old IP", "New IP");
					f.Tag = rno.IpAddress;
					// Cancel ends the loop. An invalid address throws inside the try, so the error
					// is shown and the dialog opens again.
					if(DialogResult.Cancel == f.ShowDialog())
						break;
					string ip = f.Tag as string;
					if (null != ip)
					{
						try
						{
							if(!Utils.IsValidIP(ip))
								throw new Exception("Invalid IP Address");

							rno.IpAddress = ip;
							_RefreshTreeView(rno.RadioNetwork);
							_RadioNetworkPackTree_AfterSelect(null, null);
							(_Root.Tag as _NodeInfo).SetModified(true);
						}
						catch(Exception ex)
						{
							MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}
						break;
					}
					else
						break;
				}
			}
		}

		/// <summary>
		/// Change the MAC Address for pico RF unit communication
		/// </summary>
		private void _OnPopMenuChangeMacAddress(object sender, EventArgs args)
		{
			if (_SelectedObject is BasePicoRadio)
			{
				BasePicoRadio rno = _SelectedObject as BasePicoRadio;
				MessageBox.Show("The MAC Address specified here is for this application to communicate with the selected unit only, the MAC address on the unit will not be changed.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

				while(true)
				{
					frmRename f = new frmRename("Change MAC Address", "Old MAC", "New MAC");
					// The dialog starts with the unit's address bytes as a string from
					// Utils.ByteArrayToString.
					f.Tag = Utils.ByteArrayToString(rno.UnitAddress);
					if(DialogResult.Cancel == f.ShowDialog())
						break;
					string ip = f.Tag as string;
					if (null != ip)
					{
						try
						{
							if(!Utils.IsValidMAC(ip))
								throw new Exception("Invalid MAC Address");

							// The new MAC is stored as a string in CustomizedAttribute under
							// UnitAddressKey; UnitAddress is not set directly here.
							rno.CustomizedAttribute[rno.UnitAddressKey] = ip;
							_RefreshTreeView(rno.RadioNetwork);
							_RadioNetworkPackTree_AfterSelect(null, null);
							(_Root.Tag as _NodeInfo).SetModified(true);
						}
						catch(Exception ex)
						{
							MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}
						break;
					}
					else
						break;
				}
			}
		}

		private void _OnPopMenuSetCoordinates(object sender, EventArgs args)
		{
			if (_SelectedObject is BaseRadio || _SelectedObject is BaseIpRadio || _SelectedObject is BasePicoRadio)
			{
				RadioNetworkObject rno = _SelectedObject as RadioNetworkObject;

				// The coordinate dialog gets the device through its Tag and uses the coordinate
				// format from the main form options.
				frmCoordinates f = new frmCoordinates(_MainForm.Options.CoordinateFormat);
				f.Tag = rno;
				if(DialogResult.OK == f.ShowDialog())
				{
					RadioNetworkMapViewer RNMV = _MainForm._GetRadioNetworkViewer(rno.RadioNetwork);
					if (null != RNMV)
						RNMV._ReloadNetworkObjects();
					// After OK, the map objects are reloaded and the property grid is refreshed.
					// The map then zooms with a null marker key, which is a different argument
					// from the "radios" key used elsewhere.
					_SetObjectPropertyValue(_SelectedObject);
					_MainForm._Property._PropertyGrid.RefreshControl(true);
					if (null != RNMV)
						RNMV.ZoomAndCenterMarkers(null);
				}
			}
		}

		private void _OnPopMenuWorkspaceCreateCopy(object sender, EventArgs args)
		{
			SaveFileDialog prjFileDialog = new SaveFileDialog();
			prjFileDialog.CheckFileExists = false;
			prjFileDialog.AddExtension = true;
			prjFileDialog.Title = "Save Workspace As...";
			prjFileDialog.Filter = "Workspace files (*.otp)|*.otp";
			if(DialogResult.OK == prjFileDialog.ShowDialog(this))
			{
				TreeNode tn = _RadioNetworkPackTree.SelectedNode;
				if (null != tn && tn.Tag is _NodeInfo)
				{
					_NodeInfo ni = (_NodeInfo)tn.Tag;
					if (_NodeType.Root == ni.NodeType)
					{
						RadioNetworkPack rnp = ni.Tag as RadioNetworkPack;
						try
						{
							// The pack file is copied to the chosen name, overwriting any existing
							// file. The selection is checked only after the dialog, so if it is
							// not the root node nothing is copied.
							System.IO.File.Copy(System.IO.Path.Combine(rnp.BaseUri, rnp.RadioNetworkPackFileName), prjFileDialog.FileName, true);
							foreach(RadioNetwork rn in rnp.RadioNetworks)
							{
								// Each network file keeps its own file name and is copied next to
								// the new pack file, again overwriting. A failure stops the
								// copying and shows the full exception text.
								System.IO.File.Copy(rn.Url, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(prjFileDialog.FileName), System.IO.Path.GetFileName(rn.Url)), true);
							}
						}
						catch(Exception ex)
						{
							MessageBox.Show(_MainForm, ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Create a duplication of current radio network.
		/// </summary>
		private void _OnPopMenuRadioNetworkCreateCopy(object sender, EventArgs args)
		{
			SaveFileDialog prjFileDialog = new SaveFileDialog();
			prjFileDialog.CheckFileExists = false;
			prjFileDialog.AddExtension = true;
			prjFileDialog.Title = "Save RadioNetwork As...";
			prjFileDialog.Filter = "RadioNetwork files (*.otd)|*.otd";
			if( DialogResult.OK == prjFileDialog.ShowDialog(this))
			{
				if (null != RootUri)
				{
					// The new network file must be inside the workspace directory. If RootUri is
					// null, the copy ends without a message.
					if (!Utils.IsSubdirectory(prjFileDialog.FileName, RootUri))
					{
						MessageBox.Show(_MainForm, "New RadioNetwork file is not within the workspace directory!");
						return;
					}
				}
				else
					return;

				TreeNode tn = _RadioNetworkPackTree.SelectedNode;
				if (null != tn && tn.Tag is _NodeInfo)
				{
					_NodeInfo ni = (_NodeInfo)tn.Tag;
					if (_NodeType.RadioNetwork == ni.NodeType)
					{
						RadioNetwork rn = ni.Tag as RadioNetwork;
						RadioNetwork newRN = new RadioNetwork(prjFileDialog.FileName);
						try
						{
							// A failure in Clone is only written to debug output. The new network
							// is still registered through _AfterNewRadioNetworkCreated, possibly
							// with partial content.
							rn.Clone(newRN);
						}
						catch(Exception ex)
						{
							Debug.WriteLine(ex.ToString());
						}
						_AfterNewRadioNetworkCreated(newRN);
					}
				}
			}

			// Runs after a cancel or a finished copy too. It is skipped only by the early returns
			// above.
			_SaveAll();
		}

		private void _OnPopMenuLogin(object sender, EventArgs args)
		{
			TreeNode tn = _RadioNetworkPackTree.SelectedNode;
			if (null != tn && tn.Tag is _NodeInfo)
			{
				_NodeInfo ni = (_NodeInfo)tn.Tag;
				if (_NodeType.RadioNetwork == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					// Login applies only to networks whose template uses UAV6; for any other
					// network this command does nothing.
					if (rn._RadioTemplate.UseUAV6)
					{
						RadioInterfaceV6 ri = new RadioInterfaceV6(rn);
						if (ri.OpenConnection())
						{
							bool bGranted = false;
							// LoginCheck reports its outcome through the ref flag. The connection
							// is closed afterwards in either case, but it is not closed if
							// LoginCheck throws.
							_MainForm.LoginCheck(ri, ref bGranted);
							if (!bGranted)
								MessageBox.Show("Access Granted");
							
							ri.CloseConnection();
						}
					}
				}
			}
		}

		private void _OnPopMenuQueryLocalUA(object sender, EventArgs args)
		{
			TreeNode tn = _RadioNetworkPackTree.SelectedNode;
			if (null != tn && tn.Tag is _NodeInfo)
			{
				_NodeInfo ni = (_NodeInfo)tn.Tag;
				if (_NodeType.RadioNetwork == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					if (rn._RadioTemplate.UseUAV6)
					{
						// The task is queued on the first pico radio in the network, and the break
						// keeps it to a single task.
						foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
						{
							if (rno is BasePicoRadio)
							{
								RadioTask task = new RadioTask(rno, RadioTask.TaskType.QueryLocalUA);
								_MainForm.AddRadioTask(task);
								break;
							}
						}
					}
				}
			}
		}
        private void _OnPopMenuReadRadioNetwork(object sender, EventArgs args)
        {
            TreeNode tn = _RadioNetworkPackTree.SelectedNode;
            if (null != tn && tn.Tag is _NodeInfo)
            {
                _NodeInfo ni = (_NodeInfo)tn.Tag;
                if (_NodeType.RadioNetwork == ni.NodeType)
                {
                    RadioNetwork rn = ni.Tag as RadioNetwork;
                    // UAV6 networks send the read through their first pico radio. Other networks
                    // send it through their first MasterRadio, and nothing is queued if there is
                    // none.
                    if (rn._RadioTemplate.UseUAV6)
                    {
                        foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
                        {
                            if (rno is BasePicoRadio)
                            {
                                RadioTask task = new RadioTask(rno, RadioTask.TaskType.ReadGlobalSettings);
                                _MainForm.AddRadioTask(task);
                                break;
                            }
                        }
                    }
                    else
                    {
                        BaseRadio br = null;
                        foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
                        {
                            if (rno is MasterRadio)
                            {
                                br = rno as BaseRadio;
                                break;
                            }
                        }
                        if (null != br)
                        {
                            RadioTask task = new RadioTask(br, RadioTask.TaskType.ReadGlobalSettings);
                            _MainForm.AddRadioTask(task);
                        }
                    }
                }
            }
        }
		
		public void _OnPopMenuWriteRadioNetwork(object sender, EventArgs args)
		{
			TreeNode tn = _RadioNetworkPackTree.SelectedNode;
			if (null != tn && tn.Tag is _NodeInfo)
			{
				_NodeInfo ni = (_NodeInfo)tn.Tag;
				if (_NodeType.RadioNetwork == ni.NodeType)
				{
					RadioNetwork rn = ni.Tag as RadioNetwork;

					// The write follows the same choice as the read: first pico radio for UAV6
					// templates, otherwise first MasterRadio. UploadGlobalSettingsToAll makes that
					// one task cover the whole network.
					if (rn._RadioTemplate.UseUAV6)
					{
						foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
						{
							if (rno is BasePicoRadio)
							{
								RadioTask task = new RadioTask(rno, RadioTask.TaskType.UploadGlobalSettingsToAll);
								_MainForm.AddRadioTask(task);
								break;
							}
						}
					}
					else
					{
						BaseRadio br = null;
						foreach(RadioNetworkObject rno in rn.RadioNetworkObjects)
						{
							if (rno is MasterRadio)
							{
								br = rno as BaseRadio;
								break;
							}
						}
						if (null != br)
						{
							RadioTask task = new RadioTask(br, RadioTask.TaskType.UploadGlobalSettingsToAll);
							_MainForm.AddRadioTask(task);
						}
					}
				}
			}
		}
		#endregion
	}
}
