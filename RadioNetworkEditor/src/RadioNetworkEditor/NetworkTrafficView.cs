/*
 * Shows per-interface traffic counters for one radio as rows in a details list, one row per
 * interface of the radio's sub-template and of each dynamic radio's sub-template. UpdateView
 * rebuilds every row from the radio's customized attributes. Byte counts pass through Conversion
 * to be scaled and other counters pass through Trim. The last radio passed in is kept so
 * RefreshData can rebuild the same view, and the selected row is restored by position after each
 * rebuild.
 */
using System;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public partial class NetworkTrafficView : UserControl
    {
        private MainForm _mainForm;
        /// <summary>
        /// Radio last shown; while null, RefreshData does nothing.
        /// </summary>
        private BaseIpRadio _radio = null;

        public NetworkTrafficView()
        {
            InitializeComponent();
        }

        public void Initialize(MainForm mainForm)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// Replaces all rows rather than updating them, so it can be called repeatedly; passing
        /// null empties the list and shows "None".
        /// </summary>
        public void UpdateView(BaseIpRadio radio)
        {
            _radio = radio;

            if (_radio != null)
                toolStripLabelDeviceName.Text = _radio.ID;
            else
                toolStripLabelDeviceName.Text = "None";

            // Only the position of the first selected row is kept, because the items are recreated
            // below; if the row order changes, a different interface ends up selected.
            int index = -1;
            if (listView.SelectedIndices.Count > 0)
                index = listView.SelectedIndices[0];

            listView.BeginUpdate();
            listView.Items.Clear();

            if (radio != null)
            {
                // First Create Items According SubTemplates fro the main Radio
                foreach (ModInterface mi in radio.SubTemplate.ModInterfaces)
                {
                    ListViewItem item = new ListViewItem(mi.Name);
                    // Each column is looked up by the interface's attribute name; a missing
                    // attribute or a null value shows "-", so every row has six subitems after the
                    // name.
                    CustomizedAttribute ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxBytesName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Conversion(ca.Value));
                    else
                        item.SubItems.Add("-");
                    ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxBytesName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Conversion(ca.Value));
                    else
                        item.SubItems.Add("-");
                    ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxPacketsName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Trim(ca.Value));
                    else
                        item.SubItems.Add("-");
                    ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxPacketsName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Trim(ca.Value));
                    else
                        item.SubItems.Add("-");
                    ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxErrorsName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Trim(ca.Value));
                    else
                        item.SubItems.Add("-");
                    ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxErrorsName);
                    if (ca != null && ca.Value != null)
                        item.SubItems.Add(Trim(ca.Value));
                    else
                        item.SubItems.Add("-");
                    listView.Items.Add(item);
                }
                // Dynamic radios add rows from their own sub-template, but their counters are
                // still looked up in the main radio's customized attributes.
                foreach (var dr in radio.DynamicRadios)
                {
                    foreach (ModInterface mi in dr.SubTemplate.ModInterfaces)
                    {
                        // The shown name uses a one-based slot number while attribute names use
                        // the raw SlotId, so for SlotId 0 the row is named with "1" but reads
                        // attributes where "[SlotId]" becomes "0".
                        string dynamicPartOfName = (dr.SlotId + 1).ToString();
                        ListViewItem item = new ListViewItem(mi.Name.Replace("[SlotId]", dynamicPartOfName));
                        CustomizedAttribute ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxBytesName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Conversion(ca.Value));
                        else
                            item.SubItems.Add("-");
                        ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxBytesName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Conversion(ca.Value));
                        else
                            item.SubItems.Add("-");
                        ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxPacketsName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Trim(ca.Value));
                        else
                            item.SubItems.Add("-");
                        ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxPacketsName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Trim(ca.Value));
                        else
                            item.SubItems.Add("-");
                        ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.TxErrorsName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Trim(ca.Value));
                        else
                            item.SubItems.Add("-");
                        ca = radio.CustomizedAttributes.Find(x => x.AttributeName == mi.RxErrorsName.Replace("[SlotId]", dr.SlotId.ToString()));
                        if (ca != null && ca.Value != null)
                            item.SubItems.Add(Trim(ca.Value));
                        else
                            item.SubItems.Add("-");
                        listView.Items.Add(item);
                    }
                }
            }

            // The saved index is reselected only if the rebuilt list still has that many rows.
            if (index != -1 && listView.Items.Count > index)
                listView.Items[index].Selected = true;

            listView.EndUpdate();
        }

        /// <summary>
        /// Scales a byte count to K, M or G with one decimal. The thresholds are decimal but the
        /// divisor is 1024: 1,500,000 exceeds 1,000,000 and becomes 1500000/1048576 ≈ 1.43, shown
        /// as "1.4 M"; 2048 gives "2.0 K"; 1000 or less is returned unscaled.
        /// </summary>
        private string Conversion(string value)
        {
            double number = 0;
                
            if (double.TryParse(value, out number))
            {
                if (number > 1000000000)
                {
                    number = (((number / 1024) / 1024) / 1024);
                    return string.Format("{0:0.0} G", number);
                }
                else if (number > 1000000)
                {
                    number = ((number / 1024) / 1024);
                    return string.Format("{0:0.0} M", number);
                }
                else if (number > 1000)
                {
                    number = (number / 1024);
                    return string.Format("{0:0.0} K", number);
                }
                else
                {
                    return string.Format("{0}", number);
                }
            }
            else
            {
                // A value already ending in " K" is parsed without the suffix and scaled one step
                // up: "2048 K" exceeds 1000 and becomes "2.0 M", while 1000 or less stays in K.
                if (value.EndsWith(" K"))
                {
                    value = value.Substring(0, value.Length - 2);
                    if (double.TryParse(value, out number))
                    {
                        if (number > 1000000)
                        {
                            number = ((number / 1024) / 1024);
                            return string.Format("{0:0.0} G", number);
                        }
                        else if (number > 1000)
                        {
                            number = (number / 1024);
                            return string.Format("{0:0.0} M", number);
                        }
                        else
                        {
                            return string.Format("{0} K", number);
                        }
                    }
                }
                else
                    value = value.Replace(Environment.NewLine, "");
                // Reached for text that is not a number: a " K" value whose number failed to parse
                // comes back without its suffix, and any other text comes back with its line
                // breaks removed so it fits on one row.
                return value;
            }
        }

        /// <summary>
        /// Numeric text is reformatted through double, so "007" becomes "7"; anything else only has
        /// its line breaks removed.
        /// </summary>
        private string Trim(string value)
        {
            double number = 0;

            if (double.TryParse(value, out number))
            {
                    return string.Format("{0}", number);
            }
            else
            {
                value = value.Replace(Environment.NewLine, "");
                return value;
            }
        }

        /// <summary>
        /// Does nothing until a non-null radio has been shown.
        /// </summary>
        public void RefreshData()
        {
            if (_radio != null)
                UpdateView(_radio);
        }
    }
}
