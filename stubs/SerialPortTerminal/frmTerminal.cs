// Stand-in for SerialPortTerminal.frmTerminal (a small serial port terminal window),
// written for this project. Pick a port and baud rate, open it, send lines and see what comes back.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace SerialPortTerminal
{
    public class frmTerminal : Form
    {
        readonly ComboBox cboPort = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        readonly ComboBox cboBaud = new ComboBox { Width = 90 };
        readonly ComboBox cboEnding = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 70 };
        readonly Button btnOpen = new Button { Text = "Open", AutoSize = true };
        readonly Button btnSend = new Button { Text = "Send", Width = 75, Dock = DockStyle.Right, Enabled = false };
        readonly Button btnClear = new Button { Text = "Clear", AutoSize = true };
        readonly TextBox txtReceived = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, BackColor = Color.White };
        readonly TextBox txtSend = new TextBox { Dock = DockStyle.Fill, Enabled = false };
        readonly SerialPort port = new SerialPort();
        readonly Timer reader = new Timer { Interval = 50 };   // mono's SerialPort raises no DataReceived: read what has arrived
        bool lastWasCR;

        /// <summary>False when no serial port of this machine could be opened.</summary>
        public bool Valid { get; private set; }

        public frmTerminal()
        {
            Text = "Serial Port Terminal";
            ClientSize = new Size(600, 400);
            MinimumSize = new Size(400, 250);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            txtReceived.Font = new Font(FontFamily.GenericMonospace, 9f);

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false, Padding = new Padding(4) };
            top.Controls.AddRange(new Control[] {
                Caption("Port:"), cboPort, Caption("Baud:"), cboBaud, btnOpen, Caption("Line end:"), cboEnding, btnClear });
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 32, Padding = new Padding(4) };
            bottom.Controls.Add(txtSend);
            bottom.Controls.Add(btnSend);
            Controls.Add(txtReceived);
            Controls.Add(bottom);
            Controls.Add(top);

            cboBaud.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            cboBaud.Text = "9600";
            cboEnding.Items.AddRange(new object[] { "CR", "LF", "CR+LF", "None" });
            cboEnding.SelectedIndex = 0;
            AcceptButton = btnSend;

            foreach (string name in OpenablePorts()) cboPort.Items.Add(name);
            Valid = cboPort.Items.Count > 0;
            if (Valid) cboPort.SelectedIndex = 0;
            else
            {
                btnOpen.Enabled = false;
                MessageBox.Show("No serial port can be opened on this computer.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            btnOpen.Click += delegate { if (port.IsOpen) ClosePort(); else OpenPort(); };
            btnSend.Click += delegate { SendLine(); };
            btnClear.Click += delegate { txtReceived.Clear(); };
            reader.Tick += delegate { if (port.IsOpen && port.BytesToRead > 0) OnDataReceived(port, null); };
        }

        static Label Caption(string text) { return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 7, 0, 0) }; }

        /// <summary>Port names that can be opened right now (each is opened and closed again).</summary>
        static List<string> OpenablePorts()
        {
            var list = new List<string>();
            string[] names;
            try { names = SerialPort.GetPortNames(); } catch (Exception) { return list; }
            Array.Sort(names, StringComparer.OrdinalIgnoreCase);
            foreach (string name in names)
            {
                if (list.Contains(name)) continue;
                try { using (var p = new SerialPort(name)) { p.Open(); p.Close(); } list.Add(name); }
                catch (Exception) { }
            }
            return list;
        }

        void OpenPort()
        {
            int baud;
            if (!int.TryParse(cboBaud.Text, out baud) || baud <= 0) { MessageBox.Show(this, "Invalid baud rate.", Text); return; }
            try
            {
                port.PortName = (string)cboPort.SelectedItem;
                port.BaudRate = baud;
                port.Open();
            }
            catch (Exception ex) { MessageBox.Show(this, "Cannot open " + port.PortName + ": " + ex.Message, Text); return; }
            SetOpen(true);
        }

        void ClosePort()
        {
            try { if (port.IsOpen) port.Close(); } catch (Exception) { }
            SetOpen(false);
        }

        void SetOpen(bool open)
        {
            btnOpen.Text = open ? "Close" : "Open";
            cboPort.Enabled = cboBaud.Enabled = !open;
            txtSend.Enabled = btnSend.Enabled = open;
            reader.Enabled = open;
            if (open) txtSend.Focus();
        }

        void SendLine()
        {
            if (!port.IsOpen) return;
            string[] endings = { "\r", "\n", "\r\n", "" };
            try { port.Write(txtSend.Text + endings[Math.Max(0, cboEnding.SelectedIndex)]); txtSend.Clear(); }
            catch (Exception ex) { MessageBox.Show(this, "Send failed: " + ex.Message, Text); ClosePort(); }
        }

        void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string data;
            try { data = port.ReadExisting(); } catch (Exception) { return; }
            if (data.Length == 0 || IsDisposed || !IsHandleCreated) return;
            try { BeginInvoke((MethodInvoker)delegate { Append(data); }); } catch (InvalidOperationException) { }
        }

        void Append(string data)
        {
            // show bare CR or LF as line breaks in the text box
            bool skip = lastWasCR && data.StartsWith("\n");
            lastWasCR = data.EndsWith("\r");
            if (skip) data = data.Substring(1);
            data = data.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", Environment.NewLine);
            txtReceived.AppendText(data);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ClosePort();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) port.Dispose();
            base.Dispose(disposing);
        }
    }
}
