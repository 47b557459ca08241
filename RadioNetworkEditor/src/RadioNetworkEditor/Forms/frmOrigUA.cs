using System;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Before a new unit address is written to a radio: the unit address the radio answers to now.
    /// </summary>
    public partial class frmOrigUA : Form
    {
        public frmOrigUA(ushort currentUA)
        {
            InitializeComponent();
            // Clamps to the box's maximum of 65534, since setting 65535 directly would throw.
            nudOrigUA.Value = Math.Min(currentUA, nudOrigUA.Maximum);
        }

        public ushort OrigUA()
        {
            return (ushort)nudOrigUA.Value;
        }
    }
}
