using System;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// One reading of a diagnostic attribute: its value (NaN when the radio gave none)
    /// and when it was taken.
    /// </summary>
    public struct DiagData
    {
        private readonly DateTime m_timestamp;
        private readonly double m_value;

        /// <summary>
        /// Value may be Double.NaN for no reading. Test it with Double.IsNaN, since NaN never
        /// equals itself.
        /// </summary>
        public DiagData(DateTime timestamp, double value)
        {
            m_timestamp = timestamp;
            m_value = value;
        }

        /// <summary>Value read, Double.NaN if none</summary>
        public double Value
        {
            get { return m_value; }
        }

        /// <summary>Time of the reading</summary>
        public DateTime Timestamp
        {
            get { return m_timestamp; }
        }
    }
}
