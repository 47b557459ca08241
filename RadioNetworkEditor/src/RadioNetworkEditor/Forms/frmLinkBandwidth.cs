using System;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Link rate and occupied bandwidth of a network, chosen among the options its radio template gives them.
    /// </summary>
    public partial class frmLinkBandwidth : Form
    {
        public frmLinkBandwidth()
        {
            InitializeComponent();
        }

        public void Initialize(string linkRate, string bandwidth)
        {
            // Null when no open main form has a network selected in the explorer; both boxes then
            // hold only the passed values, if any.
            RadioTemplate template = SelectedNetworkTemplate();
            FillChoices(cboLinkRate, template, "LinkRate", linkRate);
            FillChoices(cboBandwidth, template, "OccupiedBandwidth", bandwidth);
        }

        public string GetLinkRate()
        {
            return cboLinkRate.SelectedItem as string;
        }

        public string GetBandwidth()
        {
            return cboBandwidth.SelectedItem as string;
        }

        /// <summary>
        /// The template of the network selected in the explorer, the one whose menu opened this form.
        /// </summary>
        private static RadioTemplate SelectedNetworkTemplate()
        {
            foreach (Form form in Application.OpenForms)
            {
                MainForm mainForm = form as MainForm;
                if (mainForm != null)
                {
                    RadioNetwork rn = mainForm._RadioNetworkPackExplorer._SelectedObject as RadioNetwork;
                    if (rn != null)
                        return rn._RadioTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// The options of the template's network attribute whose name ends with namePart, the current value selected.
        /// </summary>
        private static void FillChoices(ComboBox combo, RadioTemplate template, string namePart, string value)
        {
            combo.Items.Clear();
            if (template != null)
            {
                foreach (RadioAttribute attribute in template.RadioAttributes)
                {
                    // Only the first network-level attribute whose name ends with namePart
                    // supplies the options; later matches are ignored.
                    if (attribute.IsNetworkLevel && attribute.AttributeName.EndsWith(namePart))
                    {
                        foreach (RadioAttributeOption option in attribute.OptionList)
                            combo.Items.Add(option.Display);
                        break;
                    }
                }
            }
            // A current value the template does not offer is still added, so it stays selected
            // instead of the box showing blank.
            if (!string.IsNullOrEmpty(value) && !combo.Items.Contains(value))
                combo.Items.Add(value);
            combo.SelectedItem = value;
        }

        private void cbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK stays disabled, as the designer sets it, until both boxes have a selection.
            btnOk.Enabled = cboLinkRate.SelectedIndex != -1 && cboBandwidth.SelectedIndex != -1;
        }
    }
}
