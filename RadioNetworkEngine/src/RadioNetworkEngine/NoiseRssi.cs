/*
 * Serializable record that ties a frequency range string to an uplink table name and a downlink
 * table name. All three are plain strings stored without parsing, so the format of the range is
 * not checked here.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable()]
    public class NoiseRssi
    {
        string m_freqRange;
        string m_uplinkTable;
        string m_downlinkTable;

        public string FreqRange
        {
            get { return m_freqRange; }
            set { m_freqRange = value; }
        }

        public string UplinkTable
        {
            get { return m_uplinkTable; }
            set { m_uplinkTable = value; }
        }

        public string DownlinkTable
        {
            get { return m_downlinkTable; }
            set { m_downlinkTable = value; }
        }
    }
}
