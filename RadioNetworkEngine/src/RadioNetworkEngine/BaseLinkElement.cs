/*
 * Models a link between two connectors and keeps each connector's Links collection in step with
 * the link's ends. The constructor and both connector setters register the link with the connector
 * they attach to. The setters first detach the link from the connector they replace. Border colour
 * and width are plain stored values that subclasses may override.
 */
using System;




using System.Drawing;






namespace DalleTro.RadioNetworkEngine

{
[Serializable]

public abstract class BaseLinkElement : RadioNetworkObject
{
    protected ConnectorElement connector1;

    protected ConnectorElement connector2;

    protected Color borderColor = Color.Black;

    protected int borderWidth = 1;

    internal BaseLinkElement(ConnectorElement conn1, ConnectorElement conn2)
        : base()
    {

        borderWidth = 1;

        borderColor = System.Drawing.Color.Black;



        connector1 = conn1;

        connector2 = conn2;

        // Either connector may be null, as the parameterless RadioLink constructor passes; that
        // end then stays unattached and nothing is registered for it.
        if (connector1 != null)
        {
            connector1.AddLink(this);
        }

        if (connector2 != null)
        {
            connector2.AddLink(this);
        }

    }



    [System.ComponentModel.Browsable(false)]
    public ConnectorElement Connector1
    {
        get
        {
            return connector1;
        }

        set
        {
            // Assigning null is ignored, so this property can move an end to another connector but
            // never clear it.
            if (value != null)
            {
                // The link is detached only if the old connector actually lists it; for example,
                // moving from A to C removes the link from A.Links and adds it to C.Links.
                if (connector1 != null && connector1.Links.Contains(this))
                    connector1.RemoveLink(this);

                connector1 = value;

                connector1.AddLink(this);
            }
        }
    }



    [System.ComponentModel.Browsable(false)]
    public ConnectorElement Connector2
    {
        get
        {
            return connector2;
        }

        set
        {
            if (value != null)
            {
                if (connector2 != null && connector2.Links.Contains(this))
                    connector2.RemoveLink(this);

                connector2 = value;

                connector2.AddLink(this);
            }
        }
    }



    public virtual Color BorderColor
    {
        get
        {
            return borderColor;
        }

        set
        {
            borderColor = value;
        }
    }



    public virtual int BorderWidth
    {
        get
        {
            return borderWidth;
        }

        set
        {
            borderWidth = value;
        }
    }
}
}
