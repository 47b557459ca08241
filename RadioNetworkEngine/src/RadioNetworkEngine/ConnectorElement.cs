/*
 * Ties a set of links and a role to one parent network object. Links register themselves here
 * through AddLink and leave through RemoveLink.
 */
using System;

using System.Collections.Generic;








namespace DalleTro.RadioNetworkEngine

{
[Serializable]

public class ConnectorElement
{
    private RadioNetworkObject parentObject;

    /// <summary>
    /// Holds MasterRole, the enum's first value, until Role is assigned.
    /// </summary>
    private RoleType role;

    private RadioNetworkObjectCollection links = new RadioNetworkObjectCollection();



    public ConnectorElement(RadioNetworkObject parent)
    {

        this.parentObject = parent;

    }



    public RadioNetworkObject ParentObject
    {
        get
        {
            return parentObject;
        }
    }



    internal void AddLink(BaseLinkElement lnk)
    {

        links.Add(lnk);

    }

    public void RemoveLink(BaseLinkElement lnk)
    {

        links.Remove(lnk);

    }



    public RadioNetworkObjectCollection Links
    {
        get
        {
            // Returns the live collection; BaseLinkElement checks it before removing itself.
            return links;
        }
    }



    public RoleType Role
    {
        get
        {
            return role;
        }

        set
        {
            role = value;
        }
    }



    public enum RoleType
    {

        MasterRole,



        RepeaterRole,



        RemoteRole



    };
}
}
