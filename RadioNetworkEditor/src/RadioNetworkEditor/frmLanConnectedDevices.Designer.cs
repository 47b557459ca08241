namespace DalleTro.RadioNetworkEditor
{
    partial class frmLanConnectedDevices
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
            this.listView = new System.Windows.Forms.ListView();
            this.colMacAddress = new System.Windows.Forms.ColumnHeader();
            this.colIpAddress = new System.Windows.Forms.ColumnHeader();
            this.colHostName = new System.Windows.Forms.ColumnHeader();
            this.colVendor = new System.Windows.Forms.ColumnHeader();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.bgw = new System.ComponentModel.BackgroundWorker();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelConnected = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelProcessed = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelFill = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colMacAddress,
            this.colIpAddress,
            this.colHostName,
            this.colVendor});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(749, 356);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            // 
            // colMacAddress
            // 
            this.colMacAddress.Text = "MAC Address";
            this.colMacAddress.Width = 120;
            // 
            // colIpAddress
            // 
            this.colIpAddress.Text = "IP Address";
            this.colIpAddress.Width = 120;
            // 
            // colHostName
            // 
            this.colHostName.Text = "Host Name";
            this.colHostName.Width = 240;
            // 
            // colVendor
            // 
            this.colVendor.Text = "Vendor";
            this.colVendor.Width = 240;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // bgw
            // 
            this.bgw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_DoWork);
            this.bgw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_RunWorkerCompleted);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripStatusLabelFill,
            this.toolStripStatusLabelConnected,
            this.toolStripStatusLabelProcessed});
            this.statusStrip.Location = new System.Drawing.Point(0, 356);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(749, 24);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 19);
            // 
            // toolStripStatusLabelConnected
            // 
            this.toolStripStatusLabelConnected.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabelConnected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelConnected.Name = "toolStripStatusLabelConnected";
            this.toolStripStatusLabelConnected.Size = new System.Drawing.Size(81, 19);
            this.toolStripStatusLabelConnected.Text = "Connected: 0";
            // 
            // toolStripStatusLabelProcessed
            // 
            this.toolStripStatusLabelProcessed.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabelProcessed.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelProcessed.Name = "toolStripStatusLabelProcessed";
            this.toolStripStatusLabelProcessed.Size = new System.Drawing.Size(76, 19);
            this.toolStripStatusLabelProcessed.Text = "Processed: 0";
            // 
            // toolStripStatusLabelFill
            // 
            this.toolStripStatusLabelFill.Name = "toolStripStatusLabelFill";
            this.toolStripStatusLabelFill.Size = new System.Drawing.Size(546, 19);
            this.toolStripStatusLabelFill.Spring = true;
            // 
            // frmLanConnectedDevices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(749, 380);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.statusStrip);
            this.Name = "frmLanDevices";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "LAN Devices";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLanDevices_FormClosing);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader colMacAddress;
        private System.Windows.Forms.ColumnHeader colIpAddress;
        private System.Windows.Forms.ColumnHeader colHostName;
        private System.Windows.Forms.Timer timer;
        private System.ComponentModel.BackgroundWorker bgw;
        private System.Windows.Forms.ColumnHeader colVendor;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelConnected;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelProcessed;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelFill;
    }
}
