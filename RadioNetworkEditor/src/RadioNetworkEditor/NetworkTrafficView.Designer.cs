namespace DalleTro.RadioNetworkEditor
{
    partial class NetworkTrafficView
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
            this.listView = new System.Windows.Forms.ListView();
            this.colInterface = new System.Windows.Forms.ColumnHeader();
            this.colTxBytes = new System.Windows.Forms.ColumnHeader();
            this.colRxBytes = new System.Windows.Forms.ColumnHeader();
            this.colTxPackets = new System.Windows.Forms.ColumnHeader();
            this.colRxPackets = new System.Windows.Forms.ColumnHeader();
            this.colTxErrors = new System.Windows.Forms.ColumnHeader();
            this.colRxErrors = new System.Windows.Forms.ColumnHeader();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelDevice = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabelDeviceName = new System.Windows.Forms.ToolStripLabel();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colInterface,
            this.colTxBytes,
            this.colRxBytes,
            this.colTxPackets,
            this.colRxPackets,
            this.colTxErrors,
            this.colRxErrors});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.Location = new System.Drawing.Point(0, 25);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(799, 260);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            // 
            // colInterface
            // 
            this.colInterface.Text = "Interface";
            this.colInterface.Width = 100;
            // 
            // colTxBytes
            // 
            this.colTxBytes.Text = "Tx Bytes";
            this.colTxBytes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTxBytes.Width = 80;
            // 
            // colRxBytes
            // 
            this.colRxBytes.Text = "Rx Bytes";
            this.colRxBytes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colRxBytes.Width = 80;
            // 
            // colTxPackets
            // 
            this.colTxPackets.Text = "Tx Packets";
            this.colTxPackets.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTxPackets.Width = 80;
            // 
            // colRxPackets
            // 
            this.colRxPackets.Text = "Rx Packets";
            this.colRxPackets.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colRxPackets.Width = 80;
            // 
            // colTxErrors
            // 
            this.colTxErrors.Text = "Tx Errors";
            this.colTxErrors.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colTxErrors.Width = 80;
            // 
            // colRxErrors
            // 
            this.colRxErrors.Text = "Rx Errors";
            this.colRxErrors.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colRxErrors.Width = 80;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelDevice,
            this.toolStripLabelDeviceName});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(799, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripLabelDevice
            // 
            this.toolStripLabelDevice.Name = "toolStripLabelDevice";
            this.toolStripLabelDevice.Size = new System.Drawing.Size(45, 22);
            this.toolStripLabelDevice.Text = "Device:";
            // 
            // toolStripLabelDeviceName
            // 
            this.toolStripLabelDeviceName.Name = "toolStripLabelDeviceName";
            this.toolStripLabelDeviceName.Size = new System.Drawing.Size(36, 22);
            this.toolStripLabelDeviceName.Text = "None";
            // 
            // NetworkTrafficView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.toolStrip);
            this.Name = "NetworkTrafficView";
            this.Size = new System.Drawing.Size(799, 285);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader colInterface;
        private System.Windows.Forms.ColumnHeader colTxBytes;
        private System.Windows.Forms.ColumnHeader colRxBytes;
        private System.Windows.Forms.ColumnHeader colTxPackets;
        private System.Windows.Forms.ColumnHeader colRxPackets;
        private System.Windows.Forms.ColumnHeader colTxErrors;
        private System.Windows.Forms.ColumnHeader colRxErrors;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDevice;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDeviceName;
    }
}
