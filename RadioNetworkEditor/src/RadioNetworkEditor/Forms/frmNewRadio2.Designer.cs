namespace DalleTro.RadioNetworkEditor
{
    partial class frmNewRadio2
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
            this.lblRadioName = new System.Windows.Forms.Label();
            this.txtRadioName = new System.Windows.Forms.TextBox();
            this.lblMacAddress = new System.Windows.Forms.Label();
            this.txtMacAddress = new System.Windows.Forms.TextBox();
            this.lblUnitAddress = new System.Windows.Forms.Label();
            this.nudUnitAddress = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudUnitAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRadioName
            // 
            this.lblRadioName.Location = new System.Drawing.Point(12, 15);
            this.lblRadioName.Name = "lblRadioName";
            this.lblRadioName.Size = new System.Drawing.Size(90, 13);
            this.lblRadioName.TabIndex = 0;
            this.lblRadioName.Text = "Radio Name :";
            this.lblRadioName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtRadioName
            // 
            this.txtRadioName.Location = new System.Drawing.Point(108, 12);
            this.txtRadioName.Name = "txtRadioName";
            this.txtRadioName.Size = new System.Drawing.Size(150, 20);
            this.txtRadioName.TabIndex = 1;
            this.txtRadioName.TextChanged += new System.EventHandler(this.txtRadioName_TextChanged);
            // 
            // lblMacAddress
            // 
            this.lblMacAddress.Location = new System.Drawing.Point(12, 41);
            this.lblMacAddress.Name = "lblMacAddress";
            this.lblMacAddress.Size = new System.Drawing.Size(90, 13);
            this.lblMacAddress.TabIndex = 2;
            this.lblMacAddress.Text = "MAC Address :";
            this.lblMacAddress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtMacAddress
            // 
            this.txtMacAddress.Location = new System.Drawing.Point(108, 38);
            this.txtMacAddress.Name = "txtMacAddress";
            this.txtMacAddress.Size = new System.Drawing.Size(150, 20);
            this.txtMacAddress.TabIndex = 3;
            this.txtMacAddress.TextChanged += new System.EventHandler(this.txtMacAddress_TextChanged);
            // 
            // lblUnitAddress
            // 
            this.lblUnitAddress.Location = new System.Drawing.Point(12, 41);
            this.lblUnitAddress.Name = "lblUnitAddress";
            this.lblUnitAddress.Size = new System.Drawing.Size(90, 13);
            this.lblUnitAddress.TabIndex = 4;
            this.lblUnitAddress.Text = "Unit Address :";
            this.lblUnitAddress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // nudUnitAddress
            // 
            this.nudUnitAddress.Location = new System.Drawing.Point(108, 38);
            this.nudUnitAddress.Maximum = new decimal(new int[] {
            65534,
            0,
            0,
            0});
            this.nudUnitAddress.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudUnitAddress.Name = "nudUnitAddress";
            this.nudUnitAddress.Size = new System.Drawing.Size(150, 20);
            this.nudUnitAddress.TabIndex = 5;
            this.nudUnitAddress.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(102, 72);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(183, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmNewRadio2
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(270, 107);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.nudUnitAddress);
            this.Controls.Add(this.lblUnitAddress);
            this.Controls.Add(this.txtMacAddress);
            this.Controls.Add(this.lblMacAddress);
            this.Controls.Add(this.txtRadioName);
            this.Controls.Add(this.lblRadioName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewRadio2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Radio Info";
            ((System.ComponentModel.ISupportInitialize)(this.nudUnitAddress)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblRadioName;
        private System.Windows.Forms.TextBox txtRadioName;
        private System.Windows.Forms.Label lblMacAddress;
        private System.Windows.Forms.TextBox txtMacAddress;
        private System.Windows.Forms.Label lblUnitAddress;
        private System.Windows.Forms.NumericUpDown nudUnitAddress;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
