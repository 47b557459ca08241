namespace DalleTro.RadioNetworkEditor
{
    partial class RadioDiagnosticView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RadioDiagnosticView));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonData = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonChart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorNetwork = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelDisplayMode = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxDisplayMode = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabelNetwork = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxNetwork = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabelRadioHighlight = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxRadioHighlight = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparatorAttributes = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelAttributes = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxAttributes = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparatorPollInterval = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelPollInterval = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxPollInterval = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonOnceAt = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClearHistory = new System.Windows.Forms.ToolStripButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.zgc = new ZedGraph.ZedGraphControl();
            this._listView = new ListViewEmbed();
            this.colRadio = new System.Windows.Forms.ColumnHeader();
            this.colNetwork = new System.Windows.Forms.ColumnHeader();
            this.colSsid = new System.Windows.Forms.ColumnHeader();
            this.colMac = new System.Windows.Forms.ColumnHeader();
            this.colIp = new System.Windows.Forms.ColumnHeader();
            this.colChannel = new System.Windows.Forms.ColumnHeader();
            this.colBandwidth = new System.Windows.Forms.ColumnHeader();
            this.colFreq = new System.Windows.Forms.ColumnHeader();
            this.colConnectionRate = new System.Windows.Forms.ColumnHeader();
            this.colRssi = new System.Windows.Forms.ColumnHeader();
            this.colChildRssi = new System.Windows.Forms.ColumnHeader();
            this.colTemperature = new System.Windows.Forms.ColumnHeader();
            this.colVoltage = new System.Windows.Forms.ColumnHeader();
            this.colVswr = new System.Windows.Forms.ColumnHeader();
            this.colSnr = new System.Windows.Forms.ColumnHeader();
            this.colCcqTx = new System.Windows.Forms.ColumnHeader();
            this.colCcqRx = new System.Windows.Forms.ColumnHeader();
            this.colLastQueried = new System.Windows.Forms.ColumnHeader();
            this.colUpTime = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonData,
            this.toolStripButtonChart,
            this.toolStripSeparatorNetwork,
            this.toolStripLabelDisplayMode,
            this.toolStripComboBoxDisplayMode,
            this.toolStripLabelNetwork,
            this.toolStripComboBoxNetwork,
            this.toolStripLabelRadioHighlight,
            this.toolStripComboBoxRadioHighlight,
            this.toolStripSeparatorAttributes,
            this.toolStripLabelAttributes,
            this.toolStripComboBoxAttributes,
            this.toolStripSeparatorPollInterval,
            this.toolStripLabelPollInterval,
            this.toolStripComboBoxPollInterval,
            this.toolStripButtonOnceAt,
            this.toolStripButtonClearHistory});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(748, 27);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonData
            // 
            this.toolStripButtonData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonData.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.base_table_16x16;
            this.toolStripButtonData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonData.Name = "toolStripButtonData";
            this.toolStripButtonData.Size = new System.Drawing.Size(23, 24);
            this.toolStripButtonData.Text = "Data View";
            this.toolStripButtonData.Click += new System.EventHandler(this.toolStripButtonData_Click);
            // 
            // toolStripButtonChart
            // 
            this.toolStripButtonChart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonChart.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.base_graph_16x16;
            this.toolStripButtonChart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonChart.Name = "toolStripButtonChart";
            this.toolStripButtonChart.Size = new System.Drawing.Size(23, 24);
            this.toolStripButtonChart.Text = "Chart View";
            this.toolStripButtonChart.Click += new System.EventHandler(this.toolStripButtonChart_Click);
            // 
            // toolStripSeparatorNetwork
            // 
            this.toolStripSeparatorNetwork.Name = "toolStripSeparatorNetwork";
            this.toolStripSeparatorNetwork.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabelDisplayMode
            // 
            this.toolStripLabelDisplayMode.Name = "toolStripLabelDisplayMode";
            this.toolStripLabelDisplayMode.Size = new System.Drawing.Size(82, 24);
            this.toolStripLabelDisplayMode.Text = "Display Mode:";
            // 
            // toolStripComboBoxDisplayMode
            // 
            this.toolStripComboBoxDisplayMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxDisplayMode.Items.AddRange(new object[] {
            "All",
            "Selected"});
            this.toolStripComboBoxDisplayMode.Name = "toolStripComboBoxDisplayMode";
            this.toolStripComboBoxDisplayMode.Size = new System.Drawing.Size(121, 27);
            this.toolStripComboBoxDisplayMode.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxDisplayMode_SelectedIndexChanged);
            // 
            // toolStripLabelNetwork
            // 
            this.toolStripLabelNetwork.Name = "toolStripLabelNetwork";
            this.toolStripLabelNetwork.Size = new System.Drawing.Size(55, 24);
            this.toolStripLabelNetwork.Text = "Network:";
            // 
            // toolStripComboBoxNetwork
            // 
            this.toolStripComboBoxNetwork.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxNetwork.Name = "toolStripComboBoxNetwork";
            this.toolStripComboBoxNetwork.Size = new System.Drawing.Size(121, 27);
            this.toolStripComboBoxNetwork.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxNetwork_SelectedIndexChanged);
            // 
            // toolStripLabelRadioHighlight
            // 
            this.toolStripLabelRadioHighlight.Name = "toolStripLabelRadioHighlight";
            this.toolStripLabelRadioHighlight.Size = new System.Drawing.Size(45, 24);
            this.toolStripLabelRadioHighlight.Text = "Device:";
            // 
            // toolStripComboBoxRadioHighlight
            // 
            this.toolStripComboBoxRadioHighlight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxRadioHighlight.Name = "toolStripComboBoxRadioHighlight";
            this.toolStripComboBoxRadioHighlight.Size = new System.Drawing.Size(121, 27);
            this.toolStripComboBoxRadioHighlight.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxRadioHighlight_SelectedIndexChanged);
            // 
            // toolStripSeparatorAttributes
            // 
            this.toolStripSeparatorAttributes.Name = "toolStripSeparatorAttributes";
            this.toolStripSeparatorAttributes.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabelAttributes
            // 
            this.toolStripLabelAttributes.Name = "toolStripLabelAttributes";
            this.toolStripLabelAttributes.Size = new System.Drawing.Size(57, 24);
            this.toolStripLabelAttributes.Text = "Attribute:";
            // 
            // toolStripComboBoxAttributes
            // 
            this.toolStripComboBoxAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxAttributes.Items.AddRange(new object[] {
            "RSSI",
            "ChildRSSI",
            "Temperature",
            "Voltage",
            "VSWR"});
            this.toolStripComboBoxAttributes.Name = "toolStripComboBoxAttributes";
            this.toolStripComboBoxAttributes.Size = new System.Drawing.Size(121, 23);
            this.toolStripComboBoxAttributes.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxAttributes_SelectedIndexChanged);
            // 
            // toolStripSeparatorPollInterval
            // 
            this.toolStripSeparatorPollInterval.Name = "toolStripSeparatorPollInterval";
            this.toolStripSeparatorPollInterval.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripLabelPollInterval
            // 
            this.toolStripLabelPollInterval.Name = "toolStripLabelPollInterval";
            this.toolStripLabelPollInterval.Size = new System.Drawing.Size(72, 15);
            this.toolStripLabelPollInterval.Text = "Poll Interval:";
            // 
            // toolStripComboBoxPollInterval
            // 
            this.toolStripComboBoxPollInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxPollInterval.Items.AddRange(new object[] {
            "Suspended",
            "5 seconds",
            "30 seconds",
            "1 minute",
            "5 minutes",
            "Daily at..."});
            this.toolStripComboBoxPollInterval.Name = "toolStripComboBoxPollInterval";
            this.toolStripComboBoxPollInterval.Size = new System.Drawing.Size(121, 23);
            this.toolStripComboBoxPollInterval.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxPollInterval_SelectedIndexChanged);
            // 
            // toolStripButtonOnceAt
            // 
            this.toolStripButtonOnceAt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonOnceAt.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOnceAt.Image")));
            this.toolStripButtonOnceAt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOnceAt.Name = "toolStripButtonOnceAt";
            this.toolStripButtonOnceAt.Size = new System.Drawing.Size(38, 19);
            this.toolStripButtonOnceAt.Text = "00:00";
            this.toolStripButtonOnceAt.ToolTipText = "Click to change...";
            this.toolStripButtonOnceAt.Visible = false;
            this.toolStripButtonOnceAt.Click += new System.EventHandler(this.toolStripButtonOnceAt_Click);
            // 
            // toolStripButtonClearHistory
            // 
            this.toolStripButtonClearHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButtonClearHistory.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonClearHistory.Image")));
            this.toolStripButtonClearHistory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearHistory.Name = "toolStripButtonClearHistory";
            this.toolStripButtonClearHistory.Size = new System.Drawing.Size(79, 19);
            this.toolStripButtonClearHistory.Text = "Clear History";
            this.toolStripButtonClearHistory.Click += new System.EventHandler(this.toolStripButtonClearHistory_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "DorvatiaIconM16.png");
            this.imageList.Images.SetKeyName(1, "DorvatiaIconR16.png");
            this.imageList.Images.SetKeyName(2, "DorvatiaIconS16.png");
            this.imageList.Images.SetKeyName(3, "med_circle.jpg");
            this.imageList.Images.SetKeyName(4, "small_circle.jpg");
            this.imageList.Images.SetKeyName(5, "wireless.png");
            // 
            // zgc
            // 
            this.zgc.IsEnableHPan = false;
            this.zgc.IsEnableHZoom = false;
            this.zgc.IsEnableVPan = false;
            this.zgc.IsEnableVZoom = false;
            this.zgc.IsEnableWheelZoom = false;
            this.zgc.Location = new System.Drawing.Point(3, 218);
            this.zgc.Name = "zgc";
            this.zgc.ScrollGrace = 0D;
            this.zgc.ScrollMaxX = 0D;
            this.zgc.ScrollMaxY = 0D;
            this.zgc.ScrollMaxY2 = 0D;
            this.zgc.ScrollMinX = 0D;
            this.zgc.ScrollMinY = 0D;
            this.zgc.ScrollMinY2 = 0D;
            this.zgc.SelectModifierKeys = System.Windows.Forms.Keys.None;
            this.zgc.Size = new System.Drawing.Size(709, 188);
            this.zgc.TabIndex = 0;
            // 
            // _listView
            // 
            this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colRadio,
            this.colNetwork,
            this.colSsid,
            this.colMac,
            this.colIp,
            this.colChannel,
            this.colBandwidth,
            this.colFreq,
            this.colConnectionRate,
            this.colRssi,
            this.colChildRssi,
            this.colTemperature,
            this.colVoltage,
            this.colVswr,
            this.colSnr,
            this.colCcqTx,
            this.colCcqRx,
            this.colLastQueried,
            this.colUpTime});
            this._listView.FullRowSelect = true;
            this._listView.GridLines = true;
            this._listView.HideSelection = false;
            this._listView.Location = new System.Drawing.Point(3, 28);
            this._listView.MultiSelect = false;
            this._listView.Name = "_listView";
            this._listView.ShowGroups = false;
            this._listView.Size = new System.Drawing.Size(709, 184);
            this._listView.SmallImageList = this.imageList;
            this._listView.TabIndex = 0;
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._listView_MouseDoubleClick);
            this._listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this._listView_MouseClick);
            this._listView.SelectedIndexChanged += new System.EventHandler(this._listView_SelectedIndexChanged);
            // 
            // colRadio
            // 
            this.colRadio.DisplayIndex = 1;
            this.colRadio.Text = "Device";
            this.colRadio.Width = 110;
            // 
            // colNetwork
            // 
            this.colNetwork.DisplayIndex = 0;
            this.colNetwork.Text = "Network";
            this.colNetwork.Width = 90;
            // 
            // colSsid
            // 
            this.colSsid.Text = "SSID / Network Name";
            this.colSsid.Width = 90;
            // 
            // colMac
            // 
            this.colMac.Text = "MAC Address";
            this.colMac.Width = 120;
            // 
            // colIp
            // 
            this.colIp.Text = "IP Address";
            this.colIp.Width = 100;
            // 
            // colChannel
            // 
            this.colChannel.Text = "Channel";
            this.colChannel.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colBandwidth
            // 
            this.colBandwidth.Text = "Bandwidth";
            this.colBandwidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colBandwidth.Width = 70;
            // 
            // colFreq
            // 
            this.colFreq.Text = "Frequency";
            this.colFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colFreq.Width = 70;
            // 
            // colConnectionRate
            // 
            this.colConnectionRate.Text = "Tx/Rx Rate";
            this.colConnectionRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colConnectionRate.Width = 70;
            // 
            // colRssi
            // 
            this.colRssi.Text = "RSSI (dBm)";
            this.colRssi.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colRssi.Width = 70;
            // 
            // colChildRssi
            // 
            this.colChildRssi.Text = "RSSI (Childs)";
            this.colChildRssi.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colChildRssi.Width = 70;
            // 
            // colTemperature
            // 
            this.colTemperature.Text = "Temp. (C)";
            this.colTemperature.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colVoltage
            // 
            this.colVoltage.Text = "Voltage (V)";
            this.colVoltage.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colVswr
            // 
            this.colVswr.Text = "VSWR";
            this.colVswr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colSnr
            // 
            this.colSnr.Text = "SNR (dB)";
            this.colSnr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colCcqTx
            // 
            this.colCcqTx.Text = "TxCCQ (%)";
            this.colCcqTx.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colCcqRx
            // 
            this.colCcqRx.Text = "RxCCQ (%)";
            this.colCcqRx.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // colLastQueried
            // 
            this.colLastQueried.Text = "Last Queried";
            this.colLastQueried.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colLastQueried.Width = 80;
            // 
            // colUpTime
            // 
            this.colUpTime.Text = "Uptime";
            this.colUpTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colUpTime.Width = 70;
            // 
            // RadioDiagnosticView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.zgc);
            this.Controls.Add(this._listView);
            this.Name = "RadioDiagnosticView";
            this.Size = new System.Drawing.Size(748, 423);
            this.MouseEnter += new System.EventHandler(this.RadioDiagnosticView_MouseEnter);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ListViewEmbed _listView;
        private System.Windows.Forms.ColumnHeader colRadio;
        private System.Windows.Forms.ColumnHeader colNetwork;
        private System.Windows.Forms.ColumnHeader colRssi;
        private System.Windows.Forms.ColumnHeader colTemperature;
        private System.Windows.Forms.ColumnHeader colVoltage;
        private System.Windows.Forms.ColumnHeader colVswr;
        private ZedGraph.ZedGraphControl zgc;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonData;
        private System.Windows.Forms.ToolStripButton toolStripButtonChart;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxAttributes;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxNetwork;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorNetwork;
        private System.Windows.Forms.ToolStripLabel toolStripLabelNetwork;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAttributes;
        private System.Windows.Forms.ToolStripLabel toolStripLabelAttributes;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorPollInterval;
        private System.Windows.Forms.ToolStripLabel toolStripLabelPollInterval;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxPollInterval;
        private System.Windows.Forms.ColumnHeader colLastQueried;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripLabel toolStripLabelRadioHighlight;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxRadioHighlight;
        private System.Windows.Forms.ColumnHeader colChildRssi;
        private System.Windows.Forms.ToolStripButton toolStripButtonClearHistory;
        private System.Windows.Forms.ColumnHeader colCcqTx;
        private System.Windows.Forms.ColumnHeader colIp;
        private System.Windows.Forms.ColumnHeader colSnr;
        private System.Windows.Forms.ColumnHeader colUpTime;
        private System.Windows.Forms.ColumnHeader colConnectionRate;
        private System.Windows.Forms.ColumnHeader colBandwidth;
        private System.Windows.Forms.ColumnHeader colFreq;
        private System.Windows.Forms.ColumnHeader colMac;
        private System.Windows.Forms.ColumnHeader colChannel;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDisplayMode;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxDisplayMode;
        private System.Windows.Forms.ColumnHeader colSsid;
        private System.Windows.Forms.ColumnHeader colCcqRx;
        private System.Windows.Forms.ToolStripButton toolStripButtonOnceAt;
    }
}
