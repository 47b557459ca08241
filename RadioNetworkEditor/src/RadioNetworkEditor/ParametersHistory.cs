using System.Collections.Generic;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Diagnostics history of one radio: one HistoricalData per diagnostic item of its
    /// template that keeps history, in the template's order, plus the histories of the
    /// radios associated to it (by MAC address: "RSSI_mac", "SNR_mac", "TxCCQ_mac", "RxCCQ_mac").
    /// </summary>
    public class ParametersHistory : List<HistoricalData>
    {
        /// <summary>
        /// These lists are separate from the base list, so Count and the indexer cover only the
        /// template items and never the associated radios. They are created once here, read-only,
        /// and filled by callers through the properties.
        /// </summary>
        private readonly List<HistoricalData> m_dynamicRssi = new List<HistoricalData>();
        private readonly List<HistoricalData> m_dynamicSnr = new List<HistoricalData>();
        private readonly List<HistoricalData> m_dynamicCcqTx = new List<HistoricalData>();
        private readonly List<HistoricalData> m_dynamicCcqRx = new List<HistoricalData>();

        public ParametersHistory()
            : base()
        {

        }

        /// <summary>RSSI of each associated radio</summary>
        public List<HistoricalData> DynamicRssi
        {
            get { return m_dynamicRssi; }
        }

        /// <summary>SNR of each associated radio</summary>
        public List<HistoricalData> DynamicSnr
        {
            get { return m_dynamicSnr; }
        }

        /// <summary>TX CCQ of each associated radio</summary>
        public List<HistoricalData> DynamicCcqTx
        {
            get { return m_dynamicCcqTx; }
        }

        /// <summary>RX CCQ of each associated radio</summary>
        public List<HistoricalData> DynamicCcqRx
        {
            get { return m_dynamicCcqRx; }
        }
    }
}
