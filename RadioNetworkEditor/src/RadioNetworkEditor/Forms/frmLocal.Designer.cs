namespace DalleTro.RadioNetworkEditor
{
	partial class frmLocal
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtUnitAddress = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.nudUnitAddress = new System.Windows.Forms.NumericUpDown();
			this.lblUA = new System.Windows.Forms.Label();
			this.btnPoll = new System.Windows.Forms.Button();
			this.btnAddToNetwork = new System.Windows.Forms.Button();
			this.btnFirmware = new System.Windows.Forms.Button();
			this.btnWrite = new System.Windows.Forms.Button();
			this.btnRead = new System.Windows.Forms.Button();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnFactorySetting = new System.Windows.Forms.Button();
			this.propertyGrid = new mbrPropertyGrid.PropertyGrid();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudUnitAddress)).BeginInit();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtUnitAddress);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.nudUnitAddress);
			this.panel1.Controls.Add(this.lblUA);
			this.panel1.Controls.Add(this.btnPoll);
			this.panel1.Controls.Add(this.btnAddToNetwork);
			this.panel1.Controls.Add(this.btnFirmware);
			this.panel1.Controls.Add(this.btnWrite);
			this.panel1.Controls.Add(this.btnRead);
			this.panel1.Controls.Add(this.btnFactorySetting);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 399);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(504, 48);
			this.panel1.TabIndex = 1;
			// 
			// txtUnitAddress
			// 
			this.txtUnitAddress.Location = new System.Drawing.Point(511, 23);
			this.txtUnitAddress.MaxLength = 12;
			this.txtUnitAddress.Name = "txtUnitAddress";
			this.txtUnitAddress.Size = new System.Drawing.Size(98, 20);
			this.txtUnitAddress.TabIndex = 9;
			this.txtUnitAddress.Text = "000000000000";
			this.txtUnitAddress.TextChanged += new System.EventHandler(this.txtUnitAddress_TextChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(12, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(480, 35);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// nudUnitAddress
			// 
			this.nudUnitAddress.Location = new System.Drawing.Point(511, 22);
			this.nudUnitAddress.Maximum = new decimal(new int[] {
			65534,
			0,
			0,
			0});
			this.nudUnitAddress.Name = "nudUnitAddress";
			this.nudUnitAddress.Size = new System.Drawing.Size(64, 20);
			this.nudUnitAddress.TabIndex = 7;
			// 
			// lblUA
			// 
			this.lblUA.AutoSize = true;
			this.lblUA.Location = new System.Drawing.Point(508, 7);
			this.lblUA.Name = "lblUA";
			this.lblUA.Size = new System.Drawing.Size(67, 13);
			this.lblUA.TabIndex = 6;
			this.lblUA.Text = "Unit Address";
			// 
			// btnPoll
			// 
			this.btnPoll.Location = new System.Drawing.Point(174, 7);
			this.btnPoll.Name = "btnPoll";
			this.btnPoll.Size = new System.Drawing.Size(75, 35);
			this.btnPoll.TabIndex = 5;
			this.btnPoll.Text = "Poll Diagnostics";
			this.btnPoll.UseVisualStyleBackColor = true;
			this.btnPoll.Click += new System.EventHandler(this.btnPoll_Click);
			// 
			// btnAddToNetwork
			// 
			this.btnAddToNetwork.Location = new System.Drawing.Point(336, 7);
			this.btnAddToNetwork.Name = "btnAddToNetwork";
			this.btnAddToNetwork.Size = new System.Drawing.Size(75, 35);
			this.btnAddToNetwork.TabIndex = 4;
			this.btnAddToNetwork.Text = "Add to Network";
			this.btnAddToNetwork.UseVisualStyleBackColor = true;
			this.btnAddToNetwork.Click += new System.EventHandler(this.btnAddToNetwork_Click);
			// 
			// btnFirmware
			// 
			this.btnFirmware.Location = new System.Drawing.Point(255, 7);
			this.btnFirmware.Name = "btnFirmware";
			this.btnFirmware.Size = new System.Drawing.Size(75, 35);
			this.btnFirmware.TabIndex = 2;
			this.btnFirmware.Text = "Firmware Upgrade";
			this.btnFirmware.UseVisualStyleBackColor = true;
			this.btnFirmware.Click += new System.EventHandler(this.btnFirmware_Click);
			// 
			// btnWrite
			// 
			this.btnWrite.Location = new System.Drawing.Point(93, 7);
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new System.Drawing.Size(75, 35);
			this.btnWrite.TabIndex = 1;
			this.btnWrite.Text = "Write Settings";
			this.btnWrite.UseVisualStyleBackColor = true;
			this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
			// 
			// btnRead
			// 
			this.btnRead.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnRead.Location = new System.Drawing.Point(12, 7);
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size(75, 35);
			this.btnRead.TabIndex = 0;
			this.btnRead.Text = "Read Settings";
			this.btnRead.UseVisualStyleBackColor = true;
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			// 
			// statusStrip
			// 
			this.statusStrip.AutoSize = false;
			this.statusStrip.ForeColor = System.Drawing.Color.Red;
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripStatus});
			this.statusStrip.Location = new System.Drawing.Point(0, 447);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(504, 29);
			this.statusStrip.TabIndex = 3;
			this.statusStrip.Text = "statusStrip1";
			// 
			// toolStripStatus
			// 
			this.toolStripStatus.Name = "toolStripStatus";
			this.toolStripStatus.Size = new System.Drawing.Size(0, 24);
			this.toolStripStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnFactorySetting
			// 
			this.btnFactorySetting.Location = new System.Drawing.Point(417, 7);
			this.btnFactorySetting.Name = "btnFactorySetting";
			this.btnFactorySetting.Size = new System.Drawing.Size(75, 35);
			this.btnFactorySetting.TabIndex = 10;
			this.btnFactorySetting.Text = "Factory Settings";
			this.btnFactorySetting.UseVisualStyleBackColor = true;
			this.btnFactorySetting.Click += new System.EventHandler(this.btnFactorySetting_Click);
			// 
			// propertyGrid
			// 
			this.propertyGrid.ButtonApplyVisible = false;
			this.propertyGrid.ButtonShowTextVisible = false;
			this.propertyGrid.ColumnWidth = 100;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.HelpVisible = false;
			this.propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.RowsHeight = 19;
			this.propertyGrid.SelectedItem = null;
			this.propertyGrid.ShowItemsAsCategory = true;
			this.propertyGrid.Size = new System.Drawing.Size(504, 399);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.Text = "PropertyGrid";
			this.propertyGrid.TextBackgroundColor = System.Drawing.Color.LightBlue;
			this.propertyGrid.TextBackgroundColorIsGradient = true;
			this.propertyGrid.TextBackgroundGradientColorFinish = System.Drawing.Color.Blue;
			this.propertyGrid.TextBackgroundGradientColorStart = System.Drawing.Color.LightBlue;
			this.propertyGrid.TextVisible = false;
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.TraceLogEnabled = false;
			this.propertyGrid.Load += new System.EventHandler(this.propertyGrid_Load);
			// 
			// frmLocal
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(504, 476);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip);
			this.MinimumSize = new System.Drawing.Size(520, 514);
			this.Name = "frmLocal";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Local Radio";
			this.Activated += new System.EventHandler(this.frmLocal_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLocal_FormClosing);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudUnitAddress)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);

		}

		private mbrPropertyGrid.PropertyGrid propertyGrid;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnFirmware;
		private System.Windows.Forms.Button btnWrite;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatus;
		private System.Windows.Forms.Button btnAddToNetwork;
		private System.Windows.Forms.Button btnPoll;
		private System.Windows.Forms.NumericUpDown nudUnitAddress;
		private System.Windows.Forms.Label lblUA;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtUnitAddress;
		private System.Windows.Forms.Button btnFactorySetting;
	}
}
