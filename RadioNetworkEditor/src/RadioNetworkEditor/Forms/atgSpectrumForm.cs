/*
 * Plots, for a radio on a chosen serial port, one noise reading per hop-pattern channel. The
 * constructor lists the serial ports and the UseUAV6 templates found beside the engine assembly,
 * and the Read button is enabled only while both lists have a selection. A click builds a
 * throwaway RadioNetwork holding the template and diagnostic-port settings, opens a
 * RadioInterfaceV6 on it, logs in, then reads the hop pattern and the noise bytes in that order.
 * The two arrays are paired by index into graph points, and the connection is closed whatever
 * happens after it opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;
using ZedGraph;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Tools > ATg Spectrum: the noise level of the Pico radio attached to a serial port on each channel of its
    /// hop pattern. Valid is false when the computer has no serial port.
    /// </summary>
    public partial class atgSpectrumForm : Form
    {
        /// <summary>
        /// False when no port exists; the constructor then returns early, leaving the radio type
        /// list empty and the graph untitled.
        /// </summary>
        private bool m_valid;
        /// <summary>
        /// Index-aligned with cboRadioType.Items: both get one entry in the same step, so the
        /// selected index picks the template.
        /// </summary>
        private IList<RadioTemplate> m_templates = new List<RadioTemplate>();

        public atgSpectrumForm()
        {
            InitializeComponent();

            string[] ports = SerialPort.GetPortNames();
            // Ordinal comparison sorts by character, so "COM10" comes before "COM2".
            Array.Sort(ports, StringComparer.OrdinalIgnoreCase);
            cboPort.Items.AddRange(ports);
            m_valid = cboPort.Items.Count > 0;
            if (!m_valid)
            {
                MessageBox.Show("No serial port found on this computer.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // This fires cbo_SelectedIndexChanged, but Read stays disabled until a radio type is
            // selected too.
            cboPort.SelectedIndex = 0;

            // the Pico radio templates beside the program
            string folder = Path.GetDirectoryName(typeof(RadioTemplate).Assembly.Location);
            // A three-letter extension pattern can also match longer extensions such as ".ottx",
            // hence the exact extension check below.
            foreach (string file in Directory.GetFiles(folder, "*.ott"))
            {
                if (!Path.GetExtension(file).Equals(".ott", StringComparison.OrdinalIgnoreCase))
                    continue;
                try
                {
                    RadioTemplate template = RadioTemplate.LoadRadioTemplate(Path.GetFileName(file));
                    // A null template or one without UseUAV6 is skipped, like a file that throws.
                    if (template != null && template.UseUAV6)
                    {
                        m_templates.Add(template);
                        cboRadioType.Items.Add(template.RadioTemplateName);
                    }
                }
                catch (Exception)
                {
                    // not a valid radio template: not listed
                }
            }
            // With no matching template nothing is selected, so Read stays disabled.
            if (cboRadioType.Items.Count > 0)
                cboRadioType.SelectedIndex = 0;

            zgc.GraphPane.Title.Text = "Noise Spectrum";
            zgc.GraphPane.XAxis.Title.Text = "Freq (kHz)";
            zgc.GraphPane.YAxis.Title.Text = "Noise Level (dBm)";
            zgc.IsShowPointValues = true;
            zgc.AxisChange();
        }

        public bool Valid
        {
            get { return m_valid; }
        }

        private void cbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRead.Enabled = cboPort.SelectedIndex != -1 && cboRadioType.SelectedIndex != -1;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            // Relies on m_templates matching the combo's item order.
            RadioTemplate template = m_templates[cboRadioType.SelectedIndex];
            RadioNetwork rn = new RadioNetwork(Path.Combine(Path.GetTempPath(), "Spectrum.otd"));
            rn.RadioTemplateFile = template.Url;
            rn._RadioTemplate = template;
            rn.SerialMethod = CommunicationMethod.DIAGNOSTIC_PORT;
            rn.SerialPort = cboPort.Text;

            this.Cursor = Cursors.WaitCursor;
            btnRead.Enabled = false;
            lblStatus.Text = "Reading the hop pattern...";
            // Lets the status text and wait cursor paint before the blocking serial calls on the
            // UI thread.
            Application.DoEvents();
            try
            {
                RadioInterfaceV6 uav = new RadioInterfaceV6(rn);
                if (uav.OpenConnection())
                {
                    try
                    {
                        if (Login(uav))
                        {
                            HopPattern hopPattern = null;
                            if (!uav.ReadHopPattern(ref hopPattern))
                                lblStatus.Text = "Reading the hop pattern failed.";
                            else
                            {
                                lblStatus.Text = "Reading the noise levels...";
                                Application.DoEvents();
                                // A null array means failure; each byte is one reading, paired
                                // with the hop-pattern entry at the same index.
                                byte[] noise = uav.ProcessNoiseRssi(RadioInterfaceV6.DIAG_PROTOCOL_CURRENT_UNIT, 0, 0);
                                if (noise == null)
                                    lblStatus.Text = "Reading the noise levels failed.";
                                else
                                {
                                    DrawSpectrum(hopPattern, noise);
                                    lblStatus.Text = hopPattern.ToString();
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when login or a read throws; the exception then reaches the
                        // outer catch.
                        uav.CloseConnection();
                    }
                }
                else
                    lblStatus.Text = string.Empty;
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
            // Reached after both the normal path and the catch, so Read and the cursor are
            // restored either way.
            btnRead.Enabled = true;
            this.Cursor = Cursors.Default;
        }

        private void DrawSpectrum(HopPattern hopPattern, byte[] noise)
        {
            PointPairList points = new PointPairList();
            // Stops at the shorter array: 50 noise bytes and 40 pattern entries give 40 points.
            for (int i = 0; i < noise.Length && i < hopPattern.Pattern.Count; i++)
                points.Add(Frequency(hopPattern, i), Utils.GetRSSI(noise[i].ToString()));

            // Clearing first makes each read replace the previous curve.
            zgc.GraphPane.CurveList.Clear();
            LineItem curve = zgc.GraphPane.AddCurve("Noise", points, Color.Blue, SymbolType.Circle);
            // Points are drawn as separate circles with no joining line.
            curve.Line.IsVisible = false;
            // A 500-unit margin on each side: StartFreq 902000 and StopFreq 928000 give an axis
            // from 901500 to 928500.
            zgc.GraphPane.XAxis.Scale.Min = hopPattern.StartFreq - 500;
            zgc.GraphPane.XAxis.Scale.Max = hopPattern.StopFreq + 500;
            zgc.AxisChange();
            zgc.Invalidate();
        }

        /// <summary>
        /// Frequency in kHz of the pattern's entry, as frmNoiseRssi computes it.
        /// </summary>
        private static double Frequency(HopPattern hopPattern, int index)
        {
            // Table entries are divided by 1000, so 915000000 plots at 915000.
            if (hopPattern.Type == HopPattern.HopPatternType.Table)
                return hopPattern.Pattern[index] / 1000.0;
            // Otherwise entries are 1-based channel numbers: StartFreq 902000, ChSpace 25 and
            // entry 3 give 902050; the int cast keeps entry - 1 signed.
            return hopPattern.StartFreq + ((int)hopPattern.Pattern[index] - 1) * hopPattern.ChSpace;
        }

        /// <summary>
        /// Submits the login password when the radio asks for one (as MainForm.LoginCheck does).
        /// </summary>
        private bool Login(RadioInterfaceV6 uav)
        {
            // Sets AccessDenied; messages passed to the callback go to the status line.
            uav.QueryCurrentUA(delegate (string msg) { lblStatus.Text = msg; });
            if (!uav.AccessDenied)
                return true;
            frmLogin frm = new frmLogin("Access denied, please enter the login password.");
            // Cancelling returns false, so the click handler reads nothing and leaves the status
            // as it was.
            if (DialogResult.OK != frm.ShowDialog(this))
                return false;
            string error = null;
            if (uav.SubmitLoginPassword(frm.Password, ref error))
                return true;
            lblStatus.Text = error;
            return false;
        }
    }
}
