namespace DalleTro.RadioNetworkEditor
{
    partial class BandwidthTestView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BandwidthTestView));
            this.zgc = new ZedGraph.ZedGraphControl();
            this.pnlAdvanceSettings = new System.Windows.Forms.Panel();
            this.gbAdvanceSettings = new System.Windows.Forms.GroupBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.nudPort = new System.Windows.Forms.NumericUpDown();
            this.cboFormat = new System.Windows.Forms.ComboBox();
            this.cboTransmitUnit = new System.Windows.Forms.ComboBox();
            this.lblFormat = new System.Windows.Forms.Label();
            this.lblTransmit = new System.Windows.Forms.Label();
            this.nudTransmit = new System.Windows.Forms.NumericUpDown();
            this.lblPort = new System.Windows.Forms.Label();
            this.gbProtocol = new System.Windows.Forms.GroupBox();
            this.cboBandwidthUnit = new System.Windows.Forms.ComboBox();
            this.nudBandwidth = new System.Windows.Forms.NumericUpDown();
            this.chkBandwidth = new System.Windows.Forms.CheckBox();
            this.cboLengthUnit = new System.Windows.Forms.ComboBox();
            this.nudLength = new System.Windows.Forms.NumericUpDown();
            this.chkLength = new System.Windows.Forms.CheckBox();
            this.rbUdp = new System.Windows.Forms.RadioButton();
            this.rbTcp = new System.Windows.Forms.RadioButton();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnStartStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripLblSrcIp = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTxtSrcIp = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLblDestIp = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTxtDestIp = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripBtnAdvance = new System.Windows.Forms.ToolStripButton();
            this.pnlAdvanceSettings.SuspendLayout();
            this.gbAdvanceSettings.SuspendLayout();
            this.gbOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransmit)).BeginInit();
            this.gbProtocol.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBandwidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLength)).BeginInit();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // zgc
            // 
            this.zgc.IsEnableHPan = false;
            this.zgc.IsEnableHZoom = false;
            this.zgc.IsEnableVPan = false;
            this.zgc.IsEnableVZoom = false;
            this.zgc.IsEnableWheelZoom = false;
            this.zgc.Location = new System.Drawing.Point(23, 233);
            this.zgc.Name = "zgc";
            this.zgc.ScrollGrace = 0;
            this.zgc.ScrollMaxX = 0;
            this.zgc.ScrollMaxY = 0;
            this.zgc.ScrollMaxY2 = 0;
            this.zgc.ScrollMinX = 0;
            this.zgc.ScrollMinY = 0;
            this.zgc.ScrollMinY2 = 0;
            this.zgc.SelectModifierKeys = System.Windows.Forms.Keys.None;
            this.zgc.Size = new System.Drawing.Size(552, 183);
            this.zgc.TabIndex = 4;
            // 
            // pnlAdvanceSettings
            // 
            this.pnlAdvanceSettings.Controls.Add(this.gbAdvanceSettings);
            this.pnlAdvanceSettings.Location = new System.Drawing.Point(8, 58);
            this.pnlAdvanceSettings.Name = "pnlAdvanceSettings";
            this.pnlAdvanceSettings.Size = new System.Drawing.Size(657, 154);
            this.pnlAdvanceSettings.TabIndex = 5;
            // 
            // gbAdvanceSettings
            // 
            this.gbAdvanceSettings.Controls.Add(this.btnTest);
            this.gbAdvanceSettings.Controls.Add(this.gbOptions);
            this.gbAdvanceSettings.Controls.Add(this.gbProtocol);
            this.gbAdvanceSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbAdvanceSettings.Location = new System.Drawing.Point(0, 0);
            this.gbAdvanceSettings.Name = "gbAdvanceSettings";
            this.gbAdvanceSettings.Size = new System.Drawing.Size(657, 154);
            this.gbAdvanceSettings.TabIndex = 0;
            this.gbAdvanceSettings.TabStop = false;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(544, 116);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(75, 23);
            this.btnTest.TabIndex = 4;
            this.btnTest.Text = "Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.nudPort);
            this.gbOptions.Controls.Add(this.cboFormat);
            this.gbOptions.Controls.Add(this.cboTransmitUnit);
            this.gbOptions.Controls.Add(this.lblFormat);
            this.gbOptions.Controls.Add(this.lblTransmit);
            this.gbOptions.Controls.Add(this.nudTransmit);
            this.gbOptions.Controls.Add(this.lblPort);
            this.gbOptions.Location = new System.Drawing.Point(275, 19);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(247, 120);
            this.gbOptions.TabIndex = 3;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // nudPort
            // 
            this.nudPort.Location = new System.Drawing.Point(75, 16);
            this.nudPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudPort.Name = "nudPort";
            this.nudPort.Size = new System.Drawing.Size(83, 20);
            this.nudPort.TabIndex = 1;
            this.nudPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudPort.Value = new decimal(new int[] {
            5001,
            0,
            0,
            0});
            // 
            // cboFormat
            // 
            this.cboFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFormat.FormattingEnabled = true;
            this.cboFormat.Items.AddRange(new object[] {
            "kbits",
            "mbits",
            "KBytes",
            "MBytes"});
            this.cboFormat.Location = new System.Drawing.Point(75, 63);
            this.cboFormat.Name = "cboFormat";
            this.cboFormat.Size = new System.Drawing.Size(83, 21);
            this.cboFormat.TabIndex = 5;
            // 
            // cboTransmitUnit
            // 
            this.cboTransmitUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTransmitUnit.FormattingEnabled = true;
            this.cboTransmitUnit.Items.AddRange(new object[] {
            "Seconds",
            "KBytes",
            "MBytes"});
            this.cboTransmitUnit.Location = new System.Drawing.Point(164, 40);
            this.cboTransmitUnit.Name = "cboTransmitUnit";
            this.cboTransmitUnit.Size = new System.Drawing.Size(69, 21);
            this.cboTransmitUnit.TabIndex = 7;
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(24, 66);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(45, 13);
            this.lblFormat.TabIndex = 4;
            this.lblFormat.Text = "Format :";
            this.lblFormat.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTransmit
            // 
            this.lblTransmit.AutoSize = true;
            this.lblTransmit.Location = new System.Drawing.Point(16, 43);
            this.lblTransmit.Name = "lblTransmit";
            this.lblTransmit.Size = new System.Drawing.Size(53, 13);
            this.lblTransmit.TabIndex = 6;
            this.lblTransmit.Text = "Transmit :";
            this.lblTransmit.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // nudTransmit
            // 
            this.nudTransmit.Location = new System.Drawing.Point(75, 40);
            this.nudTransmit.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nudTransmit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudTransmit.Name = "nudTransmit";
            this.nudTransmit.Size = new System.Drawing.Size(83, 20);
            this.nudTransmit.TabIndex = 2;
            this.nudTransmit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudTransmit.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(37, 19);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(32, 13);
            this.lblPort.TabIndex = 1;
            this.lblPort.Text = "Port :";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // gbProtocol
            // 
            this.gbProtocol.Controls.Add(this.cboBandwidthUnit);
            this.gbProtocol.Controls.Add(this.nudBandwidth);
            this.gbProtocol.Controls.Add(this.chkBandwidth);
            this.gbProtocol.Controls.Add(this.cboLengthUnit);
            this.gbProtocol.Controls.Add(this.nudLength);
            this.gbProtocol.Controls.Add(this.chkLength);
            this.gbProtocol.Controls.Add(this.rbUdp);
            this.gbProtocol.Controls.Add(this.rbTcp);
            this.gbProtocol.Location = new System.Drawing.Point(15, 19);
            this.gbProtocol.Name = "gbProtocol";
            this.gbProtocol.Size = new System.Drawing.Size(254, 120);
            this.gbProtocol.TabIndex = 2;
            this.gbProtocol.TabStop = false;
            this.gbProtocol.Text = "Protocol";
            // 
            // cboBandwidthUnit
            // 
            this.cboBandwidthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBandwidthUnit.FormattingEnabled = true;
            this.cboBandwidthUnit.Items.AddRange(new object[] {
            "kbits/s",
            "mbits/s"});
            this.cboBandwidthUnit.Location = new System.Drawing.Point(173, 40);
            this.cboBandwidthUnit.Name = "cboBandwidthUnit";
            this.cboBandwidthUnit.Size = new System.Drawing.Size(69, 21);
            this.cboBandwidthUnit.TabIndex = 12;
            this.cboBandwidthUnit.Visible = false;
            // 
            // nudBandwidth
            // 
            this.nudBandwidth.Location = new System.Drawing.Point(106, 41);
            this.nudBandwidth.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nudBandwidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBandwidth.Name = "nudBandwidth";
            this.nudBandwidth.Size = new System.Drawing.Size(61, 20);
            this.nudBandwidth.TabIndex = 11;
            this.nudBandwidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudBandwidth.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudBandwidth.Visible = false;
            // 
            // chkBandwidth
            // 
            this.chkBandwidth.AutoSize = true;
            this.chkBandwidth.Location = new System.Drawing.Point(10, 42);
            this.chkBandwidth.Name = "chkBandwidth";
            this.chkBandwidth.Size = new System.Drawing.Size(76, 17);
            this.chkBandwidth.TabIndex = 10;
            this.chkBandwidth.Text = "Bandwidth";
            this.chkBandwidth.UseVisualStyleBackColor = true;
            this.chkBandwidth.Visible = false;
            this.chkBandwidth.CheckedChanged += new System.EventHandler(this.chkBandwidth_CheckedChanged);
            // 
            // cboLengthUnit
            // 
            this.cboLengthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLengthUnit.Enabled = false;
            this.cboLengthUnit.FormattingEnabled = true;
            this.cboLengthUnit.Items.AddRange(new object[] {
            "KBytes",
            "MBytes"});
            this.cboLengthUnit.Location = new System.Drawing.Point(173, 40);
            this.cboLengthUnit.Name = "cboLengthUnit";
            this.cboLengthUnit.Size = new System.Drawing.Size(69, 21);
            this.cboLengthUnit.TabIndex = 9;
            // 
            // nudLength
            // 
            this.nudLength.Enabled = false;
            this.nudLength.Location = new System.Drawing.Point(106, 41);
            this.nudLength.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nudLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudLength.Name = "nudLength";
            this.nudLength.Size = new System.Drawing.Size(61, 20);
            this.nudLength.TabIndex = 8;
            this.nudLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudLength.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // chkLength
            // 
            this.chkLength.AutoSize = true;
            this.chkLength.Location = new System.Drawing.Point(10, 42);
            this.chkLength.Name = "chkLength";
            this.chkLength.Size = new System.Drawing.Size(90, 17);
            this.chkLength.TabIndex = 5;
            this.chkLength.Text = "Buffer Length";
            this.chkLength.UseVisualStyleBackColor = true;
            this.chkLength.CheckedChanged += new System.EventHandler(this.chkLength_CheckedChanged);
            // 
            // rbUdp
            // 
            this.rbUdp.AutoSize = true;
            this.rbUdp.Location = new System.Drawing.Point(62, 19);
            this.rbUdp.Name = "rbUdp";
            this.rbUdp.Size = new System.Drawing.Size(48, 17);
            this.rbUdp.TabIndex = 4;
            this.rbUdp.Text = "UDP";
            this.rbUdp.UseVisualStyleBackColor = true;
            this.rbUdp.CheckedChanged += new System.EventHandler(this.rbProtocol_CheckedChanged);
            // 
            // rbTcp
            // 
            this.rbTcp.AutoSize = true;
            this.rbTcp.Checked = true;
            this.rbTcp.Location = new System.Drawing.Point(10, 19);
            this.rbTcp.Name = "rbTcp";
            this.rbTcp.Size = new System.Drawing.Size(46, 17);
            this.rbTcp.TabIndex = 3;
            this.rbTcp.TabStop = true;
            this.rbTcp.Text = "TCP";
            this.rbTcp.UseVisualStyleBackColor = true;
            this.rbTcp.CheckedChanged += new System.EventHandler(this.rbProtocol_CheckedChanged);
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnStartStop,
            this.toolStripLblSrcIp,
            this.toolStripTxtSrcIp,
            this.toolStripLblDestIp,
            this.toolStripTxtDestIp,
            this.toolStripBtnAdvance});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(700, 39);
            this.toolStrip.TabIndex = 6;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripBtnStartStop
            // 
            this.toolStripBtnStartStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnStartStop.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Play_icon;
            this.toolStripBtnStartStop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripBtnStartStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnStartStop.Name = "toolStripBtnStartStop";
            this.toolStripBtnStartStop.Size = new System.Drawing.Size(36, 36);
            this.toolStripBtnStartStop.Text = "Start Bandwidth Test";
            this.toolStripBtnStartStop.Click += new System.EventHandler(this.toolStripBtnStartStop_Click);
            // 
            // toolStripLblSrcIp
            // 
            this.toolStripLblSrcIp.Name = "toolStripLblSrcIp";
            this.toolStripLblSrcIp.Size = new System.Drawing.Size(62, 36);
            this.toolStripLblSrcIp.Text = "Source IP :";
            // 
            // toolStripTxtSrcIp
            // 
            this.toolStripTxtSrcIp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTxtSrcIp.MaxLength = 15;
            this.toolStripTxtSrcIp.Name = "toolStripTxtSrcIp";
            this.toolStripTxtSrcIp.Size = new System.Drawing.Size(120, 39);
            this.toolStripTxtSrcIp.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // toolStripLblDestIp
            // 
            this.toolStripLblDestIp.Name = "toolStripLblDestIp";
            this.toolStripLblDestIp.Size = new System.Drawing.Size(86, 36);
            this.toolStripLblDestIp.Text = "Destination IP :";
            // 
            // toolStripTxtDestIp
            // 
            this.toolStripTxtDestIp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTxtDestIp.MaxLength = 15;
            this.toolStripTxtDestIp.Name = "toolStripTxtDestIp";
            this.toolStripTxtDestIp.Size = new System.Drawing.Size(120, 39);
            this.toolStripTxtDestIp.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // toolStripBtnAdvance
            // 
            this.toolStripBtnAdvance.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripBtnAdvance.CheckOnClick = true;
            this.toolStripBtnAdvance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnAdvance.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnAdvance.Image")));
            this.toolStripBtnAdvance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnAdvance.Name = "toolStripBtnAdvance";
            this.toolStripBtnAdvance.Size = new System.Drawing.Size(53, 36);
            this.toolStripBtnAdvance.Text = "Settings";
            this.toolStripBtnAdvance.Click += new System.EventHandler(this.toolStripBtnAdvance_Click);
            // 
            // BandwidthTestView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.pnlAdvanceSettings);
            this.Controls.Add(this.zgc);
            this.Name = "BandwidthTestView";
            this.Size = new System.Drawing.Size(700, 441);
            this.pnlAdvanceSettings.ResumeLayout(false);
            this.gbAdvanceSettings.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransmit)).EndInit();
            this.gbProtocol.ResumeLayout(false);
            this.gbProtocol.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBandwidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLength)).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ZedGraph.ZedGraphControl zgc;

        private System.Windows.Forms.Panel pnlAdvanceSettings;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripBtnStartStop;
        private System.Windows.Forms.ToolStripLabel toolStripLblSrcIp;
        private System.Windows.Forms.ToolStripTextBox toolStripTxtSrcIp;
        private System.Windows.Forms.ToolStripLabel toolStripLblDestIp;
        private System.Windows.Forms.ToolStripTextBox toolStripTxtDestIp;
        private System.Windows.Forms.ToolStripButton toolStripBtnAdvance;
        private System.Windows.Forms.GroupBox gbAdvanceSettings;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.GroupBox gbProtocol;
        private System.Windows.Forms.RadioButton rbUdp;
        private System.Windows.Forms.RadioButton rbTcp;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.NumericUpDown nudPort;
        private System.Windows.Forms.NumericUpDown nudTransmit;
        private System.Windows.Forms.ComboBox cboFormat;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.Label lblTransmit;
        private System.Windows.Forms.ComboBox cboTransmitUnit;
        private System.Windows.Forms.CheckBox chkLength;
        private System.Windows.Forms.ComboBox cboLengthUnit;
        private System.Windows.Forms.NumericUpDown nudLength;
        private System.Windows.Forms.ComboBox cboBandwidthUnit;
        private System.Windows.Forms.NumericUpDown nudBandwidth;
        private System.Windows.Forms.CheckBox chkBandwidth;
        private System.Windows.Forms.Button btnTest;
    }
}
