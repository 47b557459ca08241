/*
 * Builds and maintains the tree side of a pack explorer control: a root node whose tag holds the
 * loaded pack, network and folder nodes tagged with _NodeInfo wrappers, and radio nodes tagged
 * directly with their engine objects. _ParseRadioNetwork adds a network's top-level non-link
 * objects under a parent node, then _UpdateRadioNetworkObjectNode recurses through each object's
 * Children, choosing an icon per radio type. _GetTreeNode and _GetFolderNode walk the tree
 * depth-first from _Root. Delete and rename requests from keys, label edits and map selection are
 * routed to the _OnPopMenu handlers. The modified flag lives only on the root's info object.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using DalleTro.RadioNetworkEngine;



namespace DalleTro.RadioNetworkEditor {
	public partial class RadioNetworkPackExplorer : UserControl {

		#region Private class/enum definitions
		/// <summary>
		/// Node kind held in _NodeInfo; folder search, rename and delete branch on it to pick a
		/// handler.
		/// </summary>
		private enum _NodeType : int {
			Root = 0,
			RadioNetwork = 1,
			Folder = 2,
			Object = 3,
		}

		/// <summary>
		/// Tag wrapper for non-radio nodes (root, networks, folders): Tag holds the underlying
		/// object, plus a modified flag and, for folders, a path. Radio nodes carry their
		/// RadioNetworkObject directly as TreeNode.Tag, which is how NodeSorter and the key
		/// handlers tell the two kinds apart.
		/// </summary>
		private class _NodeInfo {
			public object Tag;
			/// <summary>
			/// Only the root's flag is read or written here, through the explorer's Modified
			/// property.
			/// </summary>
			bool modified = false;

			/// <summary>
			/// _GetFolderNode matches this with exact string equality; it stays empty unless
			/// assigned.
			/// </summary>
			string folderPath = String.Empty;//for folder use
			_NodeType type;
			public _NodeInfo(_NodeType type, object tag) {
				this.type = type;
				this.Tag = tag;
			}
			public bool Modified { get { return this.modified; } }
			public _NodeType NodeType { get { return this.type; } }
			public string FolderPath { get { return this.folderPath; } set { folderPath = value; } }
			public override string ToString() {
				return "RadioNetworkPack";
			}
			
			internal void SetModified(bool val) {
				modified = val;
			}
		};
		/// <summary>
		/// Info type used for the root: the constructor builds it with uri "[Empty]" and a null
		/// Tag, and _RadioNetworkPack later reads a RadioNetworkPack out of its Tag.
		/// </summary>
		private class _RadioNetworkNodeInfo : _NodeInfo {
			string uri;

			public _RadioNetworkNodeInfo(string uri, _NodeType type, object tag)
				: base(type, tag) {
				this.uri = uri;
			}
			public string Uri { get { return uri; } }

			/// <summary>
			/// A null Tag gives "RadioNetworkPack [Empty]", which is the label state of a freshly
			/// constructed root.
			/// </summary>
			public override string ToString() {
				if (base.Tag == null) {
					return String.Format("RadioNetworkPack [Empty]");
				} else {
					return base.Tag.ToString();
				}
			}

			#region "Handle selected object"
			/// <summary>
			/// Returns "[None]" whenever Tag is not a RadioNetwork, for example while it holds a
			/// pack.
			/// </summary>
			public string RadioNetworkName {
				get {
					string r = "[None]";
					if (base.Tag is RadioNetwork) {
						r = ((RadioNetwork)base.Tag).Name;
					}
					return r;
				}
			}

			public string RadioNetworkDescription {
				get {
					string r = "[None]";
					if (base.Tag is RadioNetwork) {
						r = ((RadioNetwork)base.Tag).Description;
					}
					return r;
				}
				// Assignments are dropped silently when Tag is not a RadioNetwork.
				set {
					if (base.Tag is RadioNetwork) {
						((RadioNetwork)base.Tag).Description = value;
					}
				}
			}
			#endregion
		};
		/// <summary>
		/// A folder's label is its whole FolderPath string.
		/// </summary>
		private class _FolderNodeInfo : _NodeInfo {
			public _FolderNodeInfo(_NodeType type, object tag)
				: base(type, tag) {
			}

			public override string ToString() {
				return FolderPath;
			}
		};
		#endregion

		#region Members
		/// <summary>
		/// Positions in _ExplorerImageList as loaded in InitializeComponent (index 22 is keyed
		/// "cFolder.ico", 25 "LinkLine.ico"); reordering the image stream would shift every one.
		/// </summary>
		private const int _IMG_IDX_MASTER = 1;
		private const int _IMG_IDX_REPEATER = 2;
		private const int _IMG_IDX_REMOTE = 4;
		private const int _IMG_IDX_RADIONETWORK = 7;
		private const int _IMG_IDX_NEW_RADIONETWORK = 8;
		private const int _IMG_IDX_SAVE = 10;
		private const int _IMG_IDX_DELETE = 11;
		private const int _IMG_IDX_PASTE = 17;
		private const int _IMG_IDX_FOLDER = 22;
		private const int _IMG_IDX_OPEN_RADIONETWORK = 24;
		private const int _IMG_IDX_LINK = 25;
		private const int _IMG_IDX_GLOBE = 26;
		private const int _IMG_IDX_IPSERIES = 27;
		private const int _IMG_IDX_UPLOAD = 28;
		private const int _IMG_IDX_DOWNLOAD = 29;
		private const int _IMG_IDX_EMBEDDED = 32;
		private const int _IMG_IDX_CHART = 33;

		private const string _FOLDER_UNKNOWN = "Unknown";

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TreeView _RadioNetworkPackTree;
		private System.Windows.Forms.ImageList _ExplorerImageList;
		private System.Windows.Forms.ColorDialog colorDialog;

		/// <summary>
		/// The constructor gives this a _RadioNetworkNodeInfo tag; _RadioNetworkPack, Modified and
		/// _IsNodeModified all cast to that type.
		/// </summary>
		private TreeNode _Root;
		public MainForm _MainForm;
		/// <summary>
		/// Incremented by ErrorEventHandler for each reported error.
		/// </summary>
		private int nError = 0;
		private bool _replaceMode = false;

		/// <summary>
		/// Drag-tracking state: whether a drag is pending, the object being dragged and the mouse
		/// position where it began.
		/// </summary>
		private bool _StartDrag = false;
		private RadioNetworkObject _DragObject = null;
		private Point _StartDragPos = Point.Empty;

		public RadioNetworkPackExplorer() {
			InitializeComponent();
			// Assigning the sorter makes the TreeView keep nodes in NodeSorter order as they are
			// added.
			this._RadioNetworkPackTree.TreeViewNodeSorter = new NodeSorter();

			this._Root = new TreeNode("Empty", 0, 0);
			// With a null Tag, _RadioNetworkPack and RootUri both return null until a pack is
			// placed in this info.
			this._Root.Tag = new _RadioNetworkNodeInfo("[Empty]", _NodeType.Root, null);
			this._RadioNetworkPackTree.Nodes.Add(this._Root);
		}
		#endregion

		#region "Verify"

		/// <summary>
		/// Runs only when the template uses a channel map. Each attribute whose key contains one of
		/// four frequency names is read as a channel index and must lie in [0, MAX_CHANNEL_TABLES),
		/// have a nonzero table frequency and fall within the template's min/max. The first failure
		/// shows a message, stops the loop and returns false; other keys leave ch at -1 and are
		/// skipped. Example: value 5 with table 5 at frequency 0 gives "Frequency not defined on
		/// channel 5 for MainTXFreq."
		/// </summary>
		private bool VerifyChannelValidity(BaseRadio radio) {
			bool bRes = true;
			string propertyName;
			int ch;
			string msgStr;

			if (radio.RadioNetwork._RadioTemplate.UseChannelMap) {
				foreach (string a in radio.CustomizedAttribute.Keys) {
					ch = -1;
					propertyName = "";
					if (a.Contains("MainTXFreq")) {
						// A non-numeric value makes Convert.ToInt32 throw, and nothing here
						// catches it.
						ch = Convert.ToInt32(radio.CustomizedAttribute[a]);
						propertyName = "MainTXFreq";
					}
					else if (a.Contains("MainRXFreq")) {
						ch = Convert.ToInt32(radio.CustomizedAttribute[a]);
						propertyName = "MainRXFreq";
					}
					else if (a.Contains("RepeaterTXFreq")) {
						ch = Convert.ToInt32(radio.CustomizedAttribute[a]);
						propertyName = "RepeaterTXFreq";
					}
					else if (a.Contains("RepeaterRXFreq")) {
						ch = Convert.ToInt32(radio.CustomizedAttribute[a]);
						propertyName = "RepeaterRXFreq";
					}
					if (ch == -1) {
					}
					else {
						if ((ch < 0) || (ch >= RadioNetwork.MAX_CHANNEL_TABLES)) {
							msgStr = string.Format("Invalid channel selected for {0}.", propertyName);
							MessageBox.Show(msgStr, "Verify Channel Validity");
							bRes = false;
							break;
						}
						else if (radio.RadioNetwork.ChannelTables[ch].Frequency == 0) {
							msgStr = string.Format("Frequency not defined on channel {0} for {1}.", ch, propertyName);
							MessageBox.Show(msgStr, "Verify Channel Validity");
							bRes = false;
							break;
						}
						// Reached only after the range and nonzero checks, so the ChannelTables
						// lookup is in bounds.
						if (radio.RadioNetwork.ChannelTables[ch].Frequency < radio.RadioNetwork._RadioTemplate.ChannelMapFreqMin ||
							radio.RadioNetwork.ChannelTables[ch].Frequency > radio.RadioNetwork._RadioTemplate.ChannelMapFreqMax) {
							msgStr = string.Format("Invalid frequency on channel {0}.", ch);
							MessageBox.Show(msgStr, "Verify Channel Validity");
							bRes = false;
							break;
						}
					}
				}
			}
			return bRes;
		}
		#endregion

		#region "Events"
		void _RadioNetworkPackTree_GotFocus(object sender, EventArgs e) {
		}
		/// <summary>
		/// Nodes whose Tag is a _NodeInfo (networks, folders) sort above nodes whose Tag is a radio
		/// object; every other pair, including null tags, falls back to a culture-aware,
		/// case-sensitive text comparison.
		/// </summary>
		private class NodeSorter : IComparer {
			public int Compare(object x, object y) {
				System.Windows.Forms.TreeNode tnX = x as TreeNode;
				System.Windows.Forms.TreeNode tnY = y as TreeNode;

				//if one is a radio and one is a network, the network is always at top
				if (tnX.Tag is RadioNetworkPackExplorer._NodeInfo && tnY.Tag is RadioNetworkObject) return -1;
				else if (tnX.Tag is RadioNetworkObject && tnY.Tag is RadioNetworkPackExplorer._NodeInfo) return 1;
				else
					return String.Compare(tnX.Text, tnY.Text, false);// true means ignore case
			}
		}
		/// <summary>
		/// Branches on the network's selection count: zero deletes via the tree-node handler, one
		/// link is confirmed and removed, one other element has its tree node deleted, and more go
		/// to the multi-object handler. Modified is set on every path except when the user answers
		/// No to the link prompt.
		/// </summary>
		public void _DeleteSelected(RadioNetwork radionetwork) {

			if(radionetwork.SelectedElements.Count ==0)
				this._OnPopMenuDeleteTreeNode(null, null);
			else if(radionetwork.SelectedElements.Count == 1){
				if (radionetwork.SelectedElements[0] is RadioLink) { //radio link, parent is not container
					// Connector1's parent is the radio whose subtree gets refreshed; Connector2's
					// parent is the radio named in the prompt and re-added at network level.
					BaseRadio r1 = ((radionetwork.SelectedElements[0] as RadioLink).Connector1.ParentObject as BaseRadio);
					BaseRadio rdest = ((radionetwork.SelectedElements[0] as RadioLink).Connector2.ParentObject as BaseRadio);
					if (MessageBox.Show((MainForm)this._MainForm,
						string.Format("The radio \"{0}\" will become an orphan. \nAre you sure you want to permanently delete the link?", rdest.ToString()),
						"Confirmation",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.No) {
						return;
					}
					// The element is removed before the nodes are rebuilt, so the rebuild sees the
					// model without the link.
					radionetwork.DeleteElement(radionetwork.SelectedElements[0]);

					TreeNode tn = this._GetTreeNode(radionetwork);//get the treenode of this parent networkContainer
					if (null != tn) {
						//update r1

						TreeNode tnr1 = this._GetTreeNode(r1);
						// Rebuilds r1's subtree from its current Children.
						this._UpdateRadioNetworkObjectNode(tnr1);

						//create tn for r2
						int imageIndex = RadioNetworkPackExplorer._IMG_IDX_REMOTE;
						if (rdest is MasterRadio)
							imageIndex = RadioNetworkPackExplorer._IMG_IDX_MASTER;
						if (rdest is RepeaterRadio)
							imageIndex = RadioNetworkPackExplorer._IMG_IDX_REPEATER;

						// tnr1 is reused for rdest's new node, added directly under the network
						// node.
						tnr1 = new TreeNode(rdest.ToString(), imageIndex, imageIndex);
						tnr1.Tag = rdest;
						tn.Nodes.Add(tnr1);

						this._UpdateRadioNetworkObjectNode(tnr1);
					}
					// Reloads the map viewer that shows rdest, if the main form returns one.
					RadioNetworkMapViewer rnmv = this._MainForm._GetRadioNetworkViewer(rdest);
					if (null != rnmv) rnmv._ReloadNetworkObjects();
				} else {
					TreeNode tn = this._GetTreeNode(radionetwork.SelectedElements[0]);//get the treenode of this object
					this._DoDeleteRadioNetworkObject(tn);
				}
			}
			else{
				this._OnPopMenuDeleteMultiRadioNetworkObjects(null, null);
			}
			this.Modified = true;
		}
		#endregion

		#region "Private Functions"
		/// <summary>
		/// Adds a node for each non-link object that has no Parent; parented objects show up
		/// through the recursion in _UpdateRadioNetworkObjectNode. Icon precedence: remote by
		/// default, master, then repeater, and an IP radio overrides all three (IP series when
		/// EmbeddedIn is empty, embedded otherwise).
		/// </summary>
		private void _ParseRadioNetwork(RadioNetwork radionetwork, TreeNode parentNode) {
			TreeNode ttmp;
			int imageIndex;
			BaseIpRadio iptmp;
			foreach (RadioNetworkObject r in radionetwork.RadioNetworkObjects) {
				if (r is RadioLink) { // done when radio parsed
				}
				else {
					imageIndex = RadioNetworkPackExplorer._IMG_IDX_REMOTE;
					if (r is MasterRadio)
						imageIndex = RadioNetworkPackExplorer._IMG_IDX_MASTER;
					if (r is RepeaterRadio)
						imageIndex = RadioNetworkPackExplorer._IMG_IDX_REPEATER;
					
					if(r is BaseIpRadio){
						iptmp = r as BaseIpRadio;
						if(iptmp.EmbeddedIn == string.Empty)
							imageIndex = RadioNetworkPackExplorer._IMG_IDX_IPSERIES;
						else
							imageIndex = RadioNetworkPackExplorer._IMG_IDX_EMBEDDED;
					}

					if (r.Parent == null) {//to prevent the access of the direct children, also, conatiners should not be covered
						ttmp = new TreeNode(r.ToString(), imageIndex, imageIndex);
						ttmp.Tag = r;
						parentNode.Nodes.Add(ttmp);

						this._UpdateRadioNetworkObjectNode(ttmp);
					}
				}
			}
		}

		private TreeNode _GetFolderNode(string folderName) {

			// Searches the whole tree starting at _Root.
			return this._GetFolderNode(folderName, this._Root);
		}
		/// <summary>
		/// Depth-first, descending only through network and folder nodes, so radio subtrees are
		/// never scanned; the first match in tree order wins, and null means no match.
		/// </summary>
		private TreeNode _GetFolderNode(string folderName, TreeNode n) {
			
			_NodeInfo ni;
			TreeNode t;
			foreach (TreeNode cn in n.Nodes) {
				if (cn.Tag is RadioNetworkPackExplorer._NodeInfo) {
					ni = cn.Tag as RadioNetworkPackExplorer._NodeInfo;
					if (ni.NodeType == _NodeType.RadioNetwork || ni.NodeType == _NodeType.Folder) {
						if (ni.FolderPath == folderName) return cn;
						t = this._GetFolderNode(folderName, cn);
						if (null != t) return t;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// A node matches when its Tag is o (radio nodes) or its _NodeInfo wraps o (root,
		/// networks); both tests use reference equality on object. Searches every subtree
		/// depth-first and returns the first hit, or null.
		/// </summary>
		private TreeNode _GetTreeNode(object o, TreeNode n) {
			if (n.Tag == o) return n;
			else {
				_NodeInfo ni;
				if (n.Tag is RadioNetworkPackExplorer._NodeInfo) {
					ni = n.Tag as _NodeInfo;
					if (ni.Tag == o) {
						return n;// found
					}
				}
				TreeNode t;
				foreach (TreeNode cn in n.Nodes) {

					t = this._GetTreeNode(o, cn);
					if (null != t) return t;
				}
				return null;
			}
		}
		public TreeNode _GetTreeNode(object o) {
			return this._GetTreeNode(o, this._Root);
		}

		public string RootUri {
			get {
				// Null while no pack is loaded.
				string s = null;

				if (this._RadioNetworkPack != null) {
					s = this._RadioNetworkPack.BaseUri;
				}
				return s;
			}
		}

		/// <summary>
		/// Precondition: n.Tag is a _RadioNetworkNodeInfo, as the root's is.
		/// </summary>
		private bool _IsNodeModified(TreeNode n) {
			_RadioNetworkNodeInfo ri = n.Tag as _RadioNetworkNodeInfo;
			return ri.Modified;
		}
		public bool _Modified { get { return this._IsNodeModified(this._Root); } }
		public bool Modified {
			get { return this._Modified; }
			// Getter and setter both use the root's flag, so modified state is tracked once for
			// the whole pack, not per node.
			set { (this._Root.Tag as _NodeInfo).SetModified(value); }
		}

		#endregion

		#region Component Initialization Code

		/// <summary>
		/// Disposes the designer container, which owns the image list.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer wiring: creates the tree, hooks its mouse, drag, key, label-edit and draw
		/// events, and loads the image stream whose positions the _IMG_IDX_ constants refer to.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RadioNetworkPackExplorer));
			this._RadioNetworkPackTree = new System.Windows.Forms.TreeView();
			this._ExplorerImageList = new System.Windows.Forms.ImageList(this.components);
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.SuspendLayout();
			// 
			// _RadioNetworkPackTree
			// 
			this._RadioNetworkPackTree.AllowDrop = true;
			this._RadioNetworkPackTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this._RadioNetworkPackTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this._RadioNetworkPackTree.HideSelection = false;
			this._RadioNetworkPackTree.ImageIndex = 0;
			this._RadioNetworkPackTree.ImageList = this._ExplorerImageList;
			this._RadioNetworkPackTree.Indent = 16;
			this._RadioNetworkPackTree.Location = new System.Drawing.Point(0, 0);
			this._RadioNetworkPackTree.Name = "_RadioNetworkPackTree";
			this._RadioNetworkPackTree.SelectedImageIndex = 0;
			this._RadioNetworkPackTree.Size = new System.Drawing.Size(354, 456);
			this._RadioNetworkPackTree.TabIndex = 0;
			this._RadioNetworkPackTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this._RadioNetworkPackTree_NodeMouseDoubleClick);
			this._RadioNetworkPackTree.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this._RadioNetworkPackTree_DrawNode);
			this._RadioNetworkPackTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this._RadioNetworkPackTree_MouseUp);
			this._RadioNetworkPackTree.DragDrop += new System.Windows.Forms.DragEventHandler(this._RadioNetworkPackTree_DragDrop);
			this._RadioNetworkPackTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._RadioNetworkPackTree_AfterSelect);
			this._RadioNetworkPackTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this._RadioNetworkPackTree_MouseMove);
			this._RadioNetworkPackTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this._RadioNetworkPackTree_MouseDown);
			this._RadioNetworkPackTree.DragEnter += new System.Windows.Forms.DragEventHandler(this._RadioNetworkPackTree_DragEnter);
			this._RadioNetworkPackTree.GotFocus += new System.EventHandler(this._RadioNetworkPackTree_GotFocus);
			this._RadioNetworkPackTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this._RadioNetworkPackTree_BeforeLabelEdit);
			this._RadioNetworkPackTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this._RadioNetworkPackTree_KeyDown);
			this._RadioNetworkPackTree.DragOver += new System.Windows.Forms.DragEventHandler(this._RadioNetworkPackTree_DragOver);
			// 
			// _ExplorerImageList
			// 
			this._ExplorerImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ExplorerImageList.ImageStream")));
			this._ExplorerImageList.TransparentColor = System.Drawing.Color.Transparent;
			this._ExplorerImageList.Images.SetKeyName(0, "");
			this._ExplorerImageList.Images.SetKeyName(1, "");
			this._ExplorerImageList.Images.SetKeyName(2, "");
			this._ExplorerImageList.Images.SetKeyName(3, "");
			this._ExplorerImageList.Images.SetKeyName(4, "");
			this._ExplorerImageList.Images.SetKeyName(5, "");
			this._ExplorerImageList.Images.SetKeyName(6, "");
			this._ExplorerImageList.Images.SetKeyName(7, "");
			this._ExplorerImageList.Images.SetKeyName(8, "");
			this._ExplorerImageList.Images.SetKeyName(9, "");
			this._ExplorerImageList.Images.SetKeyName(10, "");
			this._ExplorerImageList.Images.SetKeyName(11, "");
			this._ExplorerImageList.Images.SetKeyName(12, "");
			this._ExplorerImageList.Images.SetKeyName(13, "");
			this._ExplorerImageList.Images.SetKeyName(14, "");
			this._ExplorerImageList.Images.SetKeyName(15, "");
			this._ExplorerImageList.Images.SetKeyName(16, "");
			this._ExplorerImageList.Images.SetKeyName(17, "");
			this._ExplorerImageList.Images.SetKeyName(18, "");
			this._ExplorerImageList.Images.SetKeyName(19, "");
			this._ExplorerImageList.Images.SetKeyName(20, "");
			this._ExplorerImageList.Images.SetKeyName(21, "");
			this._ExplorerImageList.Images.SetKeyName(22, "cFolder.ico");
			this._ExplorerImageList.Images.SetKeyName(23, "");
			this._ExplorerImageList.Images.SetKeyName(24, "FileOpen");
			this._ExplorerImageList.Images.SetKeyName(25, "LinkLine.ico");
			this._ExplorerImageList.Images.SetKeyName(26, "globe-icon.png");
			this._ExplorerImageList.Images.SetKeyName(27, "network_wireless_Obj_16.png");
			this._ExplorerImageList.Images.SetKeyName(28, "upload.png");
			this._ExplorerImageList.Images.SetKeyName(29, "download.png");
			this._ExplorerImageList.Images.SetKeyName(30, "ping_icon.jpg");
			this._ExplorerImageList.Images.SetKeyName(31, "med_circle.jpg");
			this._ExplorerImageList.Images.SetKeyName(32, "small_circle.jpg");
			this._ExplorerImageList.Images.SetKeyName(33, "base_graph_16x16.gif");
			// 
			// colorDialog
			// 
			this.colorDialog.Color = System.Drawing.Color.Transparent;
			this.colorDialog.SolidColorOnly = true;
			// 
			// RadioNetworkPackExplorer
			// 
			this.Controls.Add(this._RadioNetworkPackTree);
			this.Name = "RadioNetworkPackExplorer";
			this.Size = new System.Drawing.Size(354, 456);
			this.ResumeLayout(false);
		}
		#endregion

		public RadioNetworkPack _RadioNetworkPack {
			get {
				// Null when the root info's Tag holds no RadioNetworkPack.
				_RadioNetworkNodeInfo ni = this._Root.Tag as _RadioNetworkNodeInfo;
				RadioNetworkPack rp = ni.Tag as RadioNetworkPack;
				return rp;
			}
		}

		#region "Event"
		//=====================================================
		private void ErrorEventHandler(object sender, ErrorEventArgs e) {
			// Sends the sender and exception text to the main form's message box, printing
			// "Unknown"/"unknown" for a null sender or exception, and counts the error.
			Exception ge = e.GetException();
			_MainForm.UpdateMessageBox(
				String.Format("Error occured at {0}. Error: {1}", sender==null?"Unknown":sender.ToString(), ge == null ? "unknown" : ge.ToString())
			);
			nError++;
		}

		private void EnumerateRadioNetworkObjects(RadioNetwork rn, ArrayList objects) {
			// Appends every non-link object to the caller's list without clearing it first.
			foreach (RadioNetworkObject rno in rn.RadioNetworkObjects) {
				if (rno is RadioLink) ;
				else
					objects.Add(rno);
			}
		}
		#endregion
		//=====================================================

		#region "Update node"
		private void _UpdateRadioNetworkObjectNode(TreeNode parentNode) {
			// Clearing first lets repeated calls rebuild the subtree instead of duplicating it;
			// parentNode.Tag must be a RadioNetworkObject. Recursion over Children builds the full
			// depth, using the same icon precedence as _ParseRadioNetwork.
			parentNode.Nodes.Clear();
			RadioNetworkObject ron = parentNode.Tag as RadioNetworkObject;

			TreeNode ttmp;
			int imageIndex;
			BaseIpRadio iptmp;
			foreach (RadioNetworkObject r in ron.Children) {
				imageIndex = RadioNetworkPackExplorer._IMG_IDX_REMOTE;
				if (r is MasterRadio) imageIndex = RadioNetworkPackExplorer._IMG_IDX_MASTER;
				if (r is RepeaterRadio) imageIndex = RadioNetworkPackExplorer._IMG_IDX_REPEATER;

				if (r is BaseIpRadio) {
					iptmp = r as BaseIpRadio;
					if (iptmp.EmbeddedIn == string.Empty)
						imageIndex = RadioNetworkPackExplorer._IMG_IDX_IPSERIES;
					else
						imageIndex = RadioNetworkPackExplorer._IMG_IDX_EMBEDDED;
				}
				ttmp = new TreeNode(r.ToString(), imageIndex, imageIndex);
				ttmp.Tag = r;
				parentNode.Nodes.Add(ttmp);

				this._UpdateRadioNetworkObjectNode(ttmp);
			}
		}
		#endregion

		#region "Add diagnostics to task"
		public void AddDiagnosticsToTask(NetworkRadio nr) {
			// Queues a ReadDiagnostics task for every radio-type object whose network name equals
			// nr.Network and whose ID equals nr.Radio; duplicate matches queue duplicate tasks.
			// Requires a loaded pack.
			foreach (RadioNetwork rn in _RadioNetworkPack.RadioNetworks) {
				if (rn.Name == nr.Network) {
					foreach (RadioNetworkObject r in rn.RadioNetworkObjects) {
						if ((r is BaseRadio || r is BaseIpRadio || r is BasePicoRadio ) && r.ID == nr.Radio) {
							RadioTask rt = new RadioTask(r, RadioTask.TaskType.ReadDiagnostics);
							this._MainForm.AddRadioTask(rt);
						}
					}
				}
			}
		}
		#endregion

		void _RadioNetworkPackTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e) {
			// In-place label editing is always cancelled; renaming goes through CallRenameFunc
			// instead.
			e.CancelEdit = true;
			this.CallRenameFunc();
		}

		/// <summary>
		/// F2 renames the selected node. Delete passes the node's network to _DeleteSelected, and
		/// for a radio node that is the radio's owning network, so what gets deleted depends on
		/// that network's current selection, not on the tree selection.
		/// </summary>
		private void _RadioNetworkPackTree_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.F2) {
				if (this._RadioNetworkPackTree.SelectedNode != null) {
					this.CallRenameFunc();
				}
			} else if (e.KeyCode == Keys.Delete && this._RadioNetworkPackTree.SelectedNode != null) {
				if (this._RadioNetworkPackTree.SelectedNode.Tag is RadioNetworkPackExplorer._NodeInfo) {
					if ((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkPackExplorer._NodeInfo).NodeType == _NodeType.RadioNetwork)
						this._DeleteSelected((this._RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag as RadioNetwork);
					else if ((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkPackExplorer._NodeInfo).NodeType == _NodeType.Folder)
						this._DeleteSelected((this._RadioNetworkPackTree.SelectedNode.Tag as _NodeInfo).Tag as RadioNetwork);
				} else if (this._RadioNetworkPackTree.SelectedNode.Tag is RadioNetworkObject) {
					this._DeleteSelected((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkObject).RadioNetwork);
				}
			}
		}

		void CallRenameFunc() {

			// Chooses the rename handler by node kind; _NodeType.Object info nodes and any other
			// tags do nothing.
			if (this._RadioNetworkPackTree.SelectedNode != null) {
				if (this._RadioNetworkPackTree.SelectedNode.Tag is RadioNetworkPackExplorer._NodeInfo) {
					if ((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkPackExplorer._NodeInfo).NodeType == _NodeType.Root)
						this._OnPopMenuRenameWorkspace(null, null);
					else if ((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkPackExplorer._NodeInfo).NodeType == _NodeType.RadioNetwork)
						this._OnPopMenuRenameNetwork(null, null);
					else if ((this._RadioNetworkPackTree.SelectedNode.Tag as RadioNetworkPackExplorer._NodeInfo).NodeType == _NodeType.Folder)
						this._OnPopMenuRenameFolder(null, null);
				} else if (this._RadioNetworkPackTree.SelectedNode.Tag is RadioNetworkObject) {
					this._OnPopMenuRenameRadio(null, null);
				}
			}
		}
		
		private void _RadioNetworkPackTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) {
			// Double-click opens the web UI only for IP radios; every other node is ignored.
			if (e.Node.Tag is BaseIpRadio) {
				this.LaunchWebUi(e.Node.Tag as BaseIpRadio);
			}
		}		
	}

	#region "Extend TreeNode"
	/// <summary>
	/// Holds the dragged object as drag-and-drop data; the object is fixed at construction and
	/// read-only afterwards.
	/// </summary>
	internal class RadioNetworkPackExplorerDropArg {
		private RadioNetworkObject obj;
		internal RadioNetworkPackExplorerDropArg(RadioNetworkObject obj) {
			this.obj = obj;

		}
		internal RadioNetworkObject RadioNetworkObject { get { return this.obj; } }
	}
	#endregion
}
