/*
 * A link between two nodes that names itself from a static counter and exposes its end nodes by
 * ID. Setting StartNode or EndNode looks the ID up among the network's objects and wraps the match
 * in a new connector.
 */
using System;

using System.ComponentModel;








namespace DalleTro.RadioNetworkEngine

{
[Serializable]

public class RadioLink : BaseLinkElement
{
    /// <summary>
    /// Shared by all RadioLink instances; once it reaches int.MaxValue it wraps to 1, not 0.
    /// </summary>
    private static int id_index = 0;

    private int linkType = 0;



    public RadioLink(ConnectorElement conn1, ConnectorElement conn2)
        : base(conn1, conn2)
    {

        // GetType().Name gives a subclass its own prefix, while the parameterless constructor
        // always uses "RadioLink".
        this.ID = this.GetType().Name + id_index;

        if (id_index == int.MaxValue)
            id_index = 1;

        else
            id_index++;

    }



    public RadioLink()
        : base(null, null)
    {

        this.ID = "RadioLink" + id_index;

        if (id_index == int.MaxValue)
            id_index = 1;

        else
            id_index++;

    }



    [System.ComponentModel.Browsable(false)]
    [RadioNetworkProperty]
    public string StartNode
    {
        get
        {
            // Needs connector1 to be set; the parameterless constructor leaves it null until
            // StartNode or Connector1 is assigned.
            return connector1.ParentObject.ID;
        }

        set
        {
            // With several matches the last one wins, no match leaves the connector unchanged, and
            // a match that is not a NodeElement makes the cast throw. The field is assigned
            // directly, so the Connector1 setter's detach and AddLink steps do not run.
            foreach (RadioNetworkObject RNO in this.RadioNetwork.RadioNetworkObjects)
            {
                if (RNO.ID == value)
                {
                    connector1 = new ConnectorElement((NodeElement)RNO);
                }
            }
        }
    }



    [RadioNetworkProperty]
    [System.ComponentModel.Browsable(false)]
    public string EndNode
    {
        get
        {
            return connector2.ParentObject.ID;
        }

        set
        {
            foreach (RadioNetworkObject RNO in this.RadioNetwork.RadioNetworkObjects)
            {
                if (RNO.ID == value)
                {
                    connector2 = new ConnectorElement((NodeElement)RNO);
                }
            }
        }
    }



    [System.ComponentModel.Browsable(false)]
    [RadioNetworkProperty]
    public int LinkType
    {
        get
        {
            return linkType;
        }

        set
        {
            linkType = value;
        }
    }
}
}
