/*
 * Holds a list of network objects and hands out its radios in rotation, skipping entries that are
 * not BaseRadio; Active is a flag stored for callers.
 */
using System.Collections.Generic;






namespace DalleTro.RadioNetworkEngine

{
public class DiagLogger
{
    private bool m_active;

    /// <summary>
    /// Static, so the rotation position is shared by every DiagLogger instance; starting at -1
    /// makes the first call land on position 0.
    /// </summary>
    private static int index = -1;

    private List<RadioNetworkObject> m_radioNetworkObjects = new List<RadioNetworkObject>();



    public DiagLogger()
    {
        this.m_active = false;

    }

    /// <summary>



    /// Get the RadioNetworkObjects.



    /// </summary>

    public List<RadioNetworkObject> RadioNetworkObjects
    {
        get
        {
            return m_radioNetworkObjects;
        }
    }



    /// <summary>



    /// The next RadioNetworkObject in turn that is a radio



    /// </summary>



    /// <returns></returns>

    public RadioNetworkObject GetRadio()
    {
        RadioNetworkObject obj = null;



        lock (m_radioNetworkObjects)
        {
            int count = m_radioNetworkObjects.Count;

            if (count > 0)
            {
                int tries = 0;

                do
                {
                    // If the list has shrunk below the saved position, the rotation restarts at 0;
                    // otherwise it advances and wraps, e.g. with 3 items the positions run 0, 1,
                    // 2, 0.
                    if (index < count)

                        index = (index + 1) % count;

                    else

                        index = 0;

                    obj = m_radioNetworkObjects[index];

                    tries++;

                } while (!(obj is BaseRadio) && tries < count);

                // At most count entries are checked per call; if none is a BaseRadio the method
                // returns null, as it does for an empty list.
                if (!(obj is BaseRadio))
                    obj = null;
            }
        }

        return obj;
    }



    public bool Active
    {
        get
        {
            return m_active;
        }

        set
        {
            this.m_active = value;
        }
    }
}
}
