/*
 * Serializable description of one interface: its name, a radio flag, and six strings naming
 * transmit and receive counters for bytes, packets and errors. Each property reads or writes its
 * field directly with no validation, so any string, null included, is kept as given.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable()]
    public class ModInterface
    {
        string m_name;
        bool m_isRadio;
        /// <summary>
        /// The six counter names are only stored here; this class never reads or resolves them, and
        /// each starts null.
        /// </summary>
        string m_txBytesName;
        string m_rxBytesName;
        string m_txPacketsName;
        string m_rxPacketsName;
        string m_txErrorsName;
        string m_rxErrorsName;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool IsRadio
        {
            get { return m_isRadio; }
            set { m_isRadio = value; }
        }

        public string TxBytesName
        {
            get { return m_txBytesName; }
            set { m_txBytesName = value; }
        }

        public string RxBytesName
        {
            get { return m_rxBytesName; }
            set { m_rxBytesName = value; }
        }

        public string TxPacketsName
        {
            get { return m_txPacketsName; }
            set { m_txPacketsName = value; }
        }

        public string RxPacketsName
        {
            get { return m_rxPacketsName; }
            set { m_rxPacketsName = value; }
        }

        public string TxErrorsName
        {
            get { return m_txErrorsName; }
            set { m_txErrorsName = value; }
        }

        public string RxErrorsName
        {
            get { return m_rxErrorsName; }
            set { m_rxErrorsName = value; }
        }
    }
}
