namespace DalleTro.RadioNetworkEditor
{
    partial class atgSpectrumForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPort = new System.Windows.Forms.Label();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.lblRadioType = new System.Windows.Forms.Label();
            this.cboRadioType = new System.Windows.Forms.ComboBox();
            this.btnRead = new System.Windows.Forms.Button();
            this.zgc = new ZedGraph.ZedGraphControl();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(12, 15);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(60, 13);
            this.lblPort.TabIndex = 0;
            this.lblPort.Text = "Serial Port:";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboPort
            // 
            this.cboPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPort.FormattingEnabled = true;
            this.cboPort.Location = new System.Drawing.Point(78, 12);
            this.cboPort.Name = "cboPort";
            this.cboPort.Size = new System.Drawing.Size(100, 21);
            this.cboPort.TabIndex = 1;
            this.cboPort.SelectedIndexChanged += new System.EventHandler(this.cbo_SelectedIndexChanged);
            // 
            // lblRadioType
            // 
            this.lblRadioType.Location = new System.Drawing.Point(184, 15);
            this.lblRadioType.Name = "lblRadioType";
            this.lblRadioType.Size = new System.Drawing.Size(70, 13);
            this.lblRadioType.TabIndex = 2;
            this.lblRadioType.Text = "Radio Type:";
            this.lblRadioType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboRadioType
            // 
            this.cboRadioType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRadioType.FormattingEnabled = true;
            this.cboRadioType.Location = new System.Drawing.Point(260, 12);
            this.cboRadioType.Name = "cboRadioType";
            this.cboRadioType.Size = new System.Drawing.Size(150, 21);
            this.cboRadioType.TabIndex = 3;
            this.cboRadioType.SelectedIndexChanged += new System.EventHandler(this.cbo_SelectedIndexChanged);
            // 
            // btnRead
            // 
            this.btnRead.Enabled = false;
            this.btnRead.Location = new System.Drawing.Point(416, 11);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(100, 23);
            this.btnRead.TabIndex = 4;
            this.btnRead.Text = "Read Spectrum";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // zgc
            // 
            this.zgc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zgc.Location = new System.Drawing.Point(12, 42);
            this.zgc.Name = "zgc";
            this.zgc.Size = new System.Drawing.Size(660, 380);
            this.zgc.TabIndex = 5;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(12, 430);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(660, 13);
            this.lblStatus.TabIndex = 6;
            // 
            // atgSpectrumForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 452);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.zgc);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.cboRadioType);
            this.Controls.Add(this.lblRadioType);
            this.Controls.Add(this.cboPort);
            this.Controls.Add(this.lblPort);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 300);
            this.Name = "atgSpectrumForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ATg Spectrum";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.ComboBox cboPort;
        private System.Windows.Forms.Label lblRadioType;
        private System.Windows.Forms.ComboBox cboRadioType;
        private System.Windows.Forms.Button btnRead;
        private ZedGraph.ZedGraphControl zgc;
        private System.Windows.Forms.Label lblStatus;
    }
}
