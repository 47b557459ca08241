using System;
using System.ComponentModel;

namespace DalleTro.RadioNetworkEngine
{
	/// <summary>
	/// The base element of a MasterElement, RepeaterElement or RemoteElement.
	/// </summary>
	[Serializable]
	public abstract class NodeElement : RadioNetworkObject
	{
		/// <summary>
		/// The connectors of this NodeElement. They will be initialized in the <see cref="InitConnectors">InitConnectors</see> method.
		/// </summary>
		protected ConnectorElement[] connects;

		/// <summary>
		/// The constructor of this class. It will call the <see cref="InitConnectors">InitConnectors</see> method to initialize the connectors.
		/// </summary>
		protected NodeElement()
		{
			// This runs before any subclass constructor body, but the type tests inside
			// InitConnectors see the final runtime type, so the connector count is settled here.
			InitConnectors();
		}

		/// <summary>
		/// Get the reference of connectors
		/// </summary>
		[Browsable(false)]
		public virtual ConnectorElement[] Connectors
		{
			// Returns the array itself, so callers share it with this node.
			get { return connects; }
		}

		/// <summary>
		/// Get or set the latitude of this object. Setting it also updates the
		/// roles of the connectors. Override the method in
		/// Radionetworkbject
		/// </summary>
		public override double Latitude
		{
			get { return latitude; }
			set
			{
				latitude = value;
				// Connector roles depend only on the node type, not on the position, so assigning
				// a coordinate just reapplies them.
				UpdateConnectorsLatitude();
			}
		}


		/// <summary>
		/// Get or set the longitude of this object. Setting it also updates the
		/// roles of the connectors.  Override the method in
		/// Radionetworkbject
		/// </summary>
		public override double Longitude
		{
			get { return longitude; }
			set
			{
				longitude = value;
				UpdateConnectorsLongitude();
			}
		}

		/// <summary>
		/// True if this NodeElement has at least one common link over its all connectors
		/// </summary>
		public virtual bool IsConnected
		{
			get
			{
				// Stops at the first connector that has any link.
				foreach(ConnectorElement con in connects)
					if(con.Links.Count > 0)
						return true;
				return false;
			}
		}

		//----------------------------------------------
		//             protected methods
		//----------------------------------------------

		/// <summary>
		/// This method initializes the connectors of this NodeElement based on the actual type of this class. The <code>MasterRadio, RemoteRadio, BaseIpRadio</code> types will have 1 connector, the
		/// <code>RepeaterRadio, BasePicoRadio</code> types will have 2 connectors.
		/// </summary>
		protected void InitConnectors()
		{
			// We have 1 connector on MasterElement, 2 connectors on RepeaterElement
			if(this is MasterRadio || this is RemoteRadio || this is BaseIpRadio) {
				// Any subclass not listed in either branch leaves connects null.
				connects = new ConnectorElement[1];
				connects[0] = new ConnectorElement(this);
			} else if(this is RepeaterRadio || this is BasePicoRadio) {
				connects = new ConnectorElement[2];
				connects[0] = new ConnectorElement(this);
				connects[1] = new ConnectorElement(this);
			}
		}

		/// <summary>
		/// Update the roles of the connectors according to the node type.
		/// </summary>
		protected void UpdateConnectorsLatitude()
		{			
			ConnectorElement con;
			// BaseIpRadio and BasePicoRadio connectors keep whatever role they already had. A
			// RepeaterRadio gets RepeaterRole on connector 0 and RemoteRole on connector 1.
			if(this is MasterRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.MasterRole;
			} else if(this is RepeaterRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.RepeaterRole;
				con = connects[1];
				con.Role = ConnectorElement.RoleType.RemoteRole;
			} else if(this is RemoteRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.RemoteRole;
			}
		}

		/// <summary>
		/// Update the roles of the connectors according to the node type.
		/// </summary>
		protected void UpdateConnectorsLongitude()
		{			
			ConnectorElement con;
			if(this is MasterRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.MasterRole;
			} else if(this is RepeaterRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.RepeaterRole;
				con = connects[1];
				con.Role = ConnectorElement.RoleType.RemoteRole;
			} else if(this is RemoteRadio) {
				con = connects[0];
				con.Role = ConnectorElement.RoleType.RemoteRole;
			}
		}

		/// <summary>
		/// This method returns all the nodes that directly link to this node
		/// </summary>
		/// <returns>A RadioNetworkObjectCollection</returns>
		public virtual RadioNetworkObjectCollection GetLinkedNodes()
		{
			RadioNetworkObjectCollection col = new RadioNetworkObjectCollection ();
			foreach (ConnectorElement con in this.connects)
				foreach (BaseLinkElement link in con.Links)
				{
					// A link may hold this node's connector at either end, so the other node is
					// whichever end is not con. A node reached through several links is added once
					// per link.
					if (link.Connector1 == con)
					{
						col.Add (link.Connector2.ParentObject);
					}
					else
					{
						col.Add (link.Connector1.ParentObject);
					}
				}
			return col;
		}

	}
}
