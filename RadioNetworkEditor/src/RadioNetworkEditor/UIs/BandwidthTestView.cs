/*
 * A user control that gathers settings for a bandwidth test and turns them into a command-line
 * option string, with a chart area and a settings panel that take turns filling the control.
 * Protocol, checkbox and settings-button handlers keep the visible and enabled controls consistent
 * with each other. ConstructCommand reads the current control values each time it is called. The
 * Test button shows the resulting string. The Start/Stop button keeps its own state in its text.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZedGraph;
using System.Drawing;
using System.IO.Ports;

namespace DalleTro.RadioNetworkEditor
{
    public partial class BandwidthTestView : UserControl
    {
        /// <summary>
        /// The designer gives the panel and chart fixed positions. Here both are docked to fill,
        /// and the chart is brought to front last so it covers the panel at start. The combo
        /// selections must be set before InitializeChart, because it calls ToString on
        /// cboFormat.SelectedItem, which would be null otherwise.
        /// </summary>
        public BandwidthTestView()
        {
            InitializeComponent();

            pnlAdvanceSettings.Dock = DockStyle.Fill;
            pnlAdvanceSettings.BringToFront();

            zgc.Dock = DockStyle.Fill;
            zgc.BringToFront();

            cboLengthUnit.SelectedItem = "KBytes";
            cboBandwidthUnit.SelectedItem = "kbits/s";
            cboFormat.SelectedItem = "kbits";
            cboTransmitUnit.SelectedItem = "Seconds";

            InitializeChart();
            UpdateChartView();
        }

        /// <summary>
        /// Uses fixed axis ranges, X 0 to 11 and Y 0 to 1. The Y title copies the format chosen at
        /// this moment, e.g. "kbits", so a later format change does not retitle it unless this runs
        /// again.
        /// </summary>
        public void InitializeChart()
        {
            zgc.GraphPane.XAxis.Scale.Min = 0;
            zgc.GraphPane.XAxis.Scale.Max = 11;
            zgc.GraphPane.YAxis.Scale.Min = 0;
            zgc.GraphPane.YAxis.Scale.Max = 1;

            zgc.GraphPane.IsFontsScaled = false;

            zgc.GraphPane.Legend.IsVisible = false;

            zgc.GraphPane.YAxis.Title.Text = cboFormat.SelectedItem.ToString();
            zgc.GraphPane.Title.IsVisible = false;
            zgc.GraphPane.XAxis.Title.IsVisible = false;
            zgc.GraphPane.YAxis.Title.IsVisible = true;
            zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;

            zgc.GraphPane.YAxis.MinorTic.Size = 0;

            zgc.GraphPane.Chart.Fill = new Fill(Color.White, Color.LightGray, 45.0f);
        }

        public void SetSourceIp(string ipAddress)
        {
            toolStripTxtSrcIp.Text = ipAddress;
        }

        public void SetDestinationIp(string ipAddress)
        {
            toolStripTxtDestIp.Text = ipAddress;
        }

        /// <summary>
        /// Letter case follows the combo items: lowercase for bit units, uppercase for byte units.
        /// No selection (index -1) falls back to "k".
        /// </summary>
        private string FormatCode()
        {
            switch (cboFormat.SelectedIndex)
            {
                case 0: { return "k"; }
                case 1: { return "m"; }
                case 2: { return "K"; }
                case 3: { return "M"; }
                default: { return "k"; }
            }
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked by the time Click fires. Checked shows the
        /// settings and hides the chart; unchecked restores and clears the chart.
        /// </summary>
        private void toolStripBtnAdvance_Click(object sender, EventArgs e)
        {
            if (toolStripBtnAdvance.Checked)
            {
                pnlAdvanceSettings.Visible = true;
                zgc.Visible = false;
            }
            else
            {
                pnlAdvanceSettings.Visible = false;
                zgc.Visible = true;
                UpdateChartView();
            }
        }

        /// <summary>
        /// When called off the UI thread, the method re-posts itself with BeginInvoke. On the UI
        /// thread it removes every curve, recomputes the scales, then repaints at once.
        /// </summary>
        private void UpdateChartView()
        {
            if (zgc.InvokeRequired)
            {
                zgc.BeginInvoke(new MethodInvoker(() => UpdateChartView()));
            }
            else
            {
                zgc.GraphPane.CurveList.Clear();
                zgc.AxisChange();
                zgc.Invalidate();
                zgc.Refresh();
            }
        }

        /// <summary>
        /// Both radio buttons share this handler, so one switch runs it twice. Each run derives
        /// everything from current state, so the result is the same. The checkbox handlers ignore
        /// their arguments and are called with nulls to re-sync Enabled.
        /// </summary>
        private void rbProtocol_CheckedChanged(object sender, EventArgs e)
        {
            chkLength.Visible = cboLengthUnit.Visible = nudLength.Visible = rbTcp.Checked;
            chkBandwidth.Visible = cboBandwidthUnit.Visible = nudBandwidth.Visible = rbUdp.Checked;

            chkLength_CheckedChanged(null, null);
            chkBandwidth_CheckedChanged(null, null);
        }

        /// <summary>
        /// Requiring TCP as well keeps the length inputs disabled while UDP is selected.
        /// </summary>
        private void chkLength_CheckedChanged(object sender, EventArgs e)
        {
            nudLength.Enabled = rbTcp.Checked && chkLength.Checked;
            cboLengthUnit.Enabled = rbTcp.Checked && chkLength.Checked;
        }

        private void chkBandwidth_CheckedChanged(object sender, EventArgs e)
        {
            nudBandwidth.Enabled = rbUdp.Checked && chkBandwidth.Checked;
            cboBandwidthUnit.Enabled = rbUdp.Checked && chkBandwidth.Checked;
        }

        /// <summary>
        /// Defaults give " -p 5001 -i 1 -t 10 -f k". With UDP and a bandwidth of 10 mbits/s
        /// checked, " -u -b 10M" follows. A combo with no selection adds nothing for its option.
        /// Every fragment starts with a space.
        /// </summary>
        private string ConstructCommand()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" -p {0} -i 1", nudPort.Value);

            switch (cboTransmitUnit.SelectedIndex)
            {
                case 0: { sb.AppendFormat(" -t {0}", nudTransmit.Value); break; }
                case 1: { sb.AppendFormat(" -n {0}K", nudTransmit.Value); break; }
                case 2: { sb.AppendFormat(" -n {0}M", nudTransmit.Value); break; }
            }

            switch (cboFormat.SelectedIndex)
            {
                case 0: { sb.Append(" -f k"); break; }
                case 1: { sb.Append(" -f m"); break; }
                case 2: { sb.Append(" -f K"); break; }
                case 3: { sb.Append(" -f M"); break; }
            }

            if (rbTcp.Checked)
            {
                if (chkLength.Checked)
                {
                    switch (cboLengthUnit.SelectedIndex)
                    {
                        case 0: { sb.AppendFormat(" -l {0}K", nudLength.Value); break; }
                        case 1: { sb.AppendFormat(" -l {0}M", nudLength.Value); break; }
                    }
                }
            }
            else
            {
                sb.Append(" -u");

                if (chkBandwidth.Checked)
                {
                    switch (cboBandwidthUnit.SelectedIndex)
                    {
                        case 0: { sb.AppendFormat(" -b {0}K", nudBandwidth.Value); break; }
                        case 1: { sb.AppendFormat(" -b {0}M", nudBandwidth.Value); break; }
                    }
                }
            }

            return sb.ToString();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            MessageBox.Show(ConstructCommand());
        }

        /// <summary>
        /// The running state is read from the button text, so that exact string must match the
        /// label set in both branches and in the designer.
        /// </summary>
        private void toolStripBtnStartStop_Click(object sender, EventArgs e)
        {
            if (toolStripBtnStartStop.Text == "Start Bandwidth Test")
            {
                this.toolStripBtnStartStop.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Stop_icon;
                this.toolStripBtnStartStop.Text = "Stop Bandwidth Test";
            }
            else
            {
                this.toolStripBtnStartStop.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Play_icon;
                this.toolStripBtnStartStop.Text = "Start Bandwidth Test";
            }
        }
    }
}
