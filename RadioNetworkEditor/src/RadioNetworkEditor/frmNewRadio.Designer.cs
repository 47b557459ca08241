namespace DalleTro.RadioNetworkEditor
{
    partial class frmNewRadio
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
            this.lblRadioType = new System.Windows.Forms.Label();
            this.cboRadioType = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.txtIpAddress = new System.Windows.Forms.TextBox();
            this.lblIpAddress = new System.Windows.Forms.Label();
            this.txtMacAddress = new System.Windows.Forms.TextBox();
            this.lblMacAddress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblRadioName
            // 
            this.lblRadioName.Location = new System.Drawing.Point(44, 21);
            this.lblRadioName.Name = "lblRadioName";
            this.lblRadioName.Size = new System.Drawing.Size(77, 13);
            this.lblRadioName.TabIndex = 0;
            this.lblRadioName.Text = "Radio Name :";
            this.lblRadioName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtRadioName
            // 
            this.txtRadioName.Location = new System.Drawing.Point(122, 18);
            this.txtRadioName.Name = "txtRadioName";
            this.txtRadioName.Size = new System.Drawing.Size(121, 20);
            this.txtRadioName.TabIndex = 1;
            this.txtRadioName.TextChanged += new System.EventHandler(this.txtRadioName_TextChanged);
            // 
            // lblRadioType
            // 
            this.lblRadioType.Location = new System.Drawing.Point(44, 47);
            this.lblRadioType.Name = "lblRadioType";
            this.lblRadioType.Size = new System.Drawing.Size(77, 13);
            this.lblRadioType.TabIndex = 2;
            this.lblRadioType.Text = "Radio Type :";
            this.lblRadioType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboRadioType
            // 
            this.cboRadioType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRadioType.FormattingEnabled = true;
            this.cboRadioType.Location = new System.Drawing.Point(122, 44);
            this.cboRadioType.Name = "cboRadioType";
            this.cboRadioType.Size = new System.Drawing.Size(121, 21);
            this.cboRadioType.TabIndex = 3;
            this.cboRadioType.SelectedIndexChanged += new System.EventHandler(this.cboRadioType_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(168, 137);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(47, 137);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // txtIpAddress
            // 
            this.txtIpAddress.Location = new System.Drawing.Point(122, 71);
            this.txtIpAddress.Name = "txtIpAddress";
            this.txtIpAddress.Size = new System.Drawing.Size(121, 20);
            this.txtIpAddress.TabIndex = 7;
            this.txtIpAddress.TextChanged += new System.EventHandler(this.txtIpAddress_TextChanged);
            // 
            // lblIpAddress
            // 
            this.lblIpAddress.Location = new System.Drawing.Point(44, 74);
            this.lblIpAddress.Name = "lblIpAddress";
            this.lblIpAddress.Size = new System.Drawing.Size(77, 13);
            this.lblIpAddress.TabIndex = 6;
            this.lblIpAddress.Text = "IP Address :";
            this.lblIpAddress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtMacAddress
            // 
            this.txtMacAddress.Location = new System.Drawing.Point(122, 97);
            this.txtMacAddress.Name = "txtMacAddress";
            this.txtMacAddress.Size = new System.Drawing.Size(121, 20);
            this.txtMacAddress.TabIndex = 9;
            this.txtMacAddress.Text = "00:00:00:00:00:00";
            this.txtMacAddress.Visible = false;
            this.txtMacAddress.TextChanged += new System.EventHandler(this.txtMacAddress_TextChanged);
            // 
            // lblMacAddress
            // 
            this.lblMacAddress.Location = new System.Drawing.Point(44, 100);
            this.lblMacAddress.Name = "lblMacAddress";
            this.lblMacAddress.Size = new System.Drawing.Size(77, 13);
            this.lblMacAddress.TabIndex = 8;
            this.lblMacAddress.Text = "MAC Address :";
            this.lblMacAddress.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblMacAddress.Visible = false;
            // 
            // frmNewRadio
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(295, 172);
            this.Controls.Add(this.txtMacAddress);
            this.Controls.Add(this.lblMacAddress);
            this.Controls.Add(this.txtIpAddress);
            this.Controls.Add(this.lblIpAddress);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cboRadioType);
            this.Controls.Add(this.lblRadioType);
            this.Controls.Add(this.txtRadioName);
            this.Controls.Add(this.lblRadioName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewRadio";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Radio Info";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmNewRadio_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblRadioName;
        private System.Windows.Forms.TextBox txtRadioName;
        private System.Windows.Forms.Label lblRadioType;
        private System.Windows.Forms.ComboBox cboRadioType;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtIpAddress;
        private System.Windows.Forms.Label lblIpAddress;
        private System.Windows.Forms.TextBox txtMacAddress;
        private System.Windows.Forms.Label lblMacAddress;
    }
}
