namespace DalleTro.RadioNetworkEditor
{
	partial class frmNetworkMonitor
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNetworkMonitor));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.slStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lvData = new System.Windows.Forms.ListView();
            this.chRadio = new System.Windows.Forms.ColumnHeader();
            this.chUA = new System.Windows.Forms.ColumnHeader();
            this.chThruRepeater = new System.Windows.Forms.ColumnHeader();
            this.chRSSI = new System.Windows.Forms.ColumnHeader();
            this.chSent = new System.Windows.Forms.ColumnHeader();
            this.chMissed = new System.Windows.Forms.ColumnHeader();
            this.chBytesTx = new System.Windows.Forms.ColumnHeader();
            this.chLastEventTime = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnClear = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.slStatus});
            this.statusStrip.Location = new System.Drawing.Point(0, 376);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(664, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip1";
            // 
            // slStatus
            // 
            this.slStatus.Name = "slStatus";
            this.slStatus.Size = new System.Drawing.Size(649, 17);
            this.slStatus.Spring = true;
            this.slStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lvData
            // 
            this.lvData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chRadio,
            this.chUA,
            this.chThruRepeater,
            this.chRSSI,
            this.chSent,
            this.chMissed,
            this.chBytesTx,
            this.chLastEventTime});
            this.lvData.FullRowSelect = true;
            this.lvData.GridLines = true;
            this.lvData.Location = new System.Drawing.Point(12, 12);
            this.lvData.Name = "lvData";
            this.lvData.Size = new System.Drawing.Size(640, 324);
            this.lvData.SmallImageList = this.imageList;
            this.lvData.TabIndex = 2;
            this.lvData.UseCompatibleStateImageBehavior = false;
            this.lvData.View = System.Windows.Forms.View.Details;
            this.lvData.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvData_ColumnClick);
            // 
            // chRadio
            // 
            this.chRadio.Text = "Source Radio";
            // 
            // chUA
            // 
            this.chUA.Text = "Unit Address";
            this.chUA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chUA.Width = 90;
            // 
            // chThruRepeater
            // 
            this.chThruRepeater.Text = "via Repeater";
            this.chThruRepeater.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chThruRepeater.Width = 80;
            // 
            // chRSSI
            // 
            this.chRSSI.Text = "RSSI";
            this.chRSSI.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chSent
            // 
            this.chSent.Text = "Packet Rx";
            this.chSent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chSent.Width = 70;
            // 
            // chMissed
            // 
            this.chMissed.Text = "Pkt Missed";
            this.chMissed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chMissed.Width = 70;
            // 
            // chBytesTx
            // 
            this.chBytesTx.Text = "Bytes Rx";
            this.chBytesTx.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chBytesTx.Width = 80;
            // 
            // chLastEventTime
            // 
            this.chLastEventTime.Text = "Last Event";
            this.chLastEventTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.chLastEventTime.Width = 110;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "DorvatiaIconM16.png");
            this.imageList.Images.SetKeyName(1, "DorvatiaIconR16.png");
            this.imageList.Images.SetKeyName(2, "DorvatiaIconS16.png");
            // 
            // btnClear
            // 
            this.btnClear.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClear.Location = new System.Drawing.Point(288, 342);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(89, 28);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 4;
            // 
            // frmNetworkMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 398);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lvData);
            this.Controls.Add(this.statusStrip);
            this.Name = "frmNetworkMonitor";
            this.Text = "Network Sniffer";
            this.Activated += new System.EventHandler(this.frmNetworkMonitor_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNetworkMonitor_FormClosing);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel slStatus;
        private System.Windows.Forms.ListView lvData;
        private System.Windows.Forms.ColumnHeader chUA;
        private System.Windows.Forms.ColumnHeader chRSSI;
        private System.Windows.Forms.ColumnHeader chBytesTx;
        private System.Windows.Forms.ColumnHeader chMissed;
        private System.Windows.Forms.ColumnHeader chRadio;
        private System.Windows.Forms.ColumnHeader chLastEventTime;
        private System.Windows.Forms.ColumnHeader chSent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ColumnHeader chThruRepeater;
        private System.Windows.Forms.Label label1;
    }
}
