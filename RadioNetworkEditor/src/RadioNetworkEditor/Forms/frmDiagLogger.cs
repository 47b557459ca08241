using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// "Serial Logger": which radios of the open networks the logger reads in turn, and whether it runs.
    /// The log itself is written by the task worker.
    /// </summary>
    public partial class frmDiagLogger : Form
    {
        private RadioNetworkCollection m_radioNetworks;
        private DiagLogger m_diagLogger;
        /// <summary>
        /// Parallel to clbRadios.Items, index by index. btnOk maps checked indices back through
        /// this list, so both must be filled together.
        /// </summary>
        private IList<RadioNetworkObject> m_radios = new List<RadioNetworkObject>();

        public frmDiagLogger(RadioNetworkCollection radioNetworks, DiagLogger diagLogger)
        {
            InitializeComponent();
            m_radioNetworks = radioNetworks;
            m_diagLogger = diagLogger;
        }

        public DiagLogger DiagLogger
        {
            get { return m_diagLogger; }
        }

        /// <summary>
        /// Lists the radios the logger can read (those of the serial networks), checked when logged already.
        /// </summary>
        public void Initialize()
        {
            clbRadios.Items.Clear();
            m_radios.Clear();
            foreach (RadioNetwork rn in m_radioNetworks)
            {
                foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
                {
                    // Only BaseRadio objects are listed. Other network objects are skipped and can
                    // never be logged from here.
                    if (rno is BaseRadio)
                    {
                        m_radios.Add(rno);
                        clbRadios.Items.Add(string.Format("{0} - {1}", rn.Name, rno.ID), m_diagLogger.RadioNetworkObjects.Contains(rno));
                    }
                }
            }
            chkActive.Checked = m_diagLogger.Active;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The list is cleared and refilled under its own lock, so code that locks the same
            // list never sees it half rebuilt.
            lock (m_diagLogger.RadioNetworkObjects)
            {
                m_diagLogger.RadioNetworkObjects.Clear();
                foreach (int index in clbRadios.CheckedIndices)
                    m_diagLogger.RadioNetworkObjects.Add(m_radios[index]);
            }
            // Set after the list is complete, so enabling logging never starts on a partly filled
            // list.
            m_diagLogger.Active = chkActive.Checked;
        }
    }
}
