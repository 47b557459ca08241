using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// History of the readings of one diagnostic attribute of a radio, oldest first.
    /// An empty AttributeName stands for a column the radio's template does not keep.
    /// </summary>
    public class HistoricalData
    {
        //Oldest readings are dropped past this many, so that a long poll stays bounded
        //(a week of readings at one a minute)
        private const int MAX_VALUES = 10080;

        private readonly string m_attributeName;
        private readonly List<DiagData> m_data = new List<DiagData>();

        public HistoricalData(string attributeName)
        {
            // A null name is taken as empty, which stands for a column the template does not keep.
            m_attributeName = attributeName ?? string.Empty;
        }

        /// <summary>Name of the diagnostic attribute (template item name)</summary>
        public string AttributeName
        {
            get { return m_attributeName; }
        }

        /// <summary>Readings, oldest first</summary>
        public List<DiagData> Data
        {
            // This returns the list itself. Code that enumerates it while AddValue runs on another
            // thread has to lock on it, as the members here do.
            get { return m_data; }
        }

        /// <summary>Number of readings</summary>
        public int Count
        {
            get
            {
                lock (m_data)
                {
                    return m_data.Count;
                }
            }
        }

        /// <summary>Adds a reading (Double.NaN when the radio gave no value)</summary>
        public void AddValue(DateTime timestamp, double value)
        {
            lock (m_data)
            {
                m_data.Add(new DiagData(timestamp, value));

                // Trimming happens in one step. At 10081 readings, only the oldest one is removed,
                // which keeps 10080.
                if (m_data.Count > MAX_VALUES)
                    m_data.RemoveRange(0, m_data.Count - MAX_VALUES);
            }
        }

        /// <summary>
        /// Latest reading; with no reading yet, a NaN value at DateTime.MinValue
        /// </summary>
        public DiagData GetMostRecentValue()
        {
            lock (m_data)
            {
                if (m_data.Count == 0)
                    return new DiagData(DateTime.MinValue, Double.NaN);

                return m_data[m_data.Count - 1];
            }
        }
    }
}
