using System;
using System.Drawing;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Spectrum scan window. Its Window menu item is hidden and the main form docks it
    /// nowhere: it only follows the IP radio selected in the explorer.
    /// </summary>
    public class SpectrumScanView : UserControl
    {
        private BaseIpRadio _radio = null;
        private Label _label;

        public SpectrumScanView()
        {
            _label = new Label();
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_label);

            ShowRadio();
        }

        public void Initialize(MainForm mainForm)
        {
        }

        /// <summary>
        /// Follows the selected IP radio (null: none)
        /// </summary>
        public void UpdateView(BaseIpRadio radio)
        {
            _radio = radio;
            ShowRadio();
        }

        /// <summary>
        /// Forgets the radio if it belongs to a network being removed
        /// </summary>
        public void RemoveNetwork(RadioNetwork rn)
        {
            // Networks are compared by reference. The cast throws InvalidCastException if the
            // radio is not a RadioNetworkObject.
            if (_radio != null && ((RadioNetworkObject)_radio).RadioNetwork == rn)
                UpdateView(null);
        }

        public void _Close()
        {
            UpdateView(null);
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread it posts the update and returns before
        /// the label changes. _radio is read when the delegate runs, so a later UpdateView may be
        /// what is shown.
        /// </summary>
        private void ShowRadio()
        {
            #region invoker
            MethodInvoker mi = delegate
            {
                #endregion

                if (_radio != null)
                    _label.Text = string.Format("Spectrum scan: {0}", ((RadioNetworkObject)_radio).ID);
                else
                    _label.Text = "Spectrum scan: no IP radio selected";

                #region invoker
            };
            if (_label.InvokeRequired)
                _label.BeginInvoke(mi);
            else
                mi();
            #endregion
        }
    }
}
