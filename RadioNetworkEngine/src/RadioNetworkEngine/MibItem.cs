/*
 * Serializable pair of strings, a name and a display text, with plain get/set properties; both
 * start null and are stored unchecked.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable()]
    public class MibItem
    {
        string m_name;
        string m_display;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Display
        {
            get { return m_display; }
            set { m_display = value; }
        }
    }
}
