namespace DalleTro.RadioNetworkEditor
{
    partial class frmLinkBandwidth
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
            this.lblLinkRate = new System.Windows.Forms.Label();
            this.cboLinkRate = new System.Windows.Forms.ComboBox();
            this.lblBandwidth = new System.Windows.Forms.Label();
            this.cboBandwidth = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblLinkRate
            // 
            this.lblLinkRate.Location = new System.Drawing.Point(12, 15);
            this.lblLinkRate.Name = "lblLinkRate";
            this.lblLinkRate.Size = new System.Drawing.Size(110, 13);
            this.lblLinkRate.TabIndex = 0;
            this.lblLinkRate.Text = "Link Rate:";
            this.lblLinkRate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboLinkRate
            // 
            this.cboLinkRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLinkRate.FormattingEnabled = true;
            this.cboLinkRate.Location = new System.Drawing.Point(128, 12);
            this.cboLinkRate.Name = "cboLinkRate";
            this.cboLinkRate.Size = new System.Drawing.Size(150, 21);
            this.cboLinkRate.TabIndex = 1;
            this.cboLinkRate.SelectedIndexChanged += new System.EventHandler(this.cbo_SelectedIndexChanged);
            // 
            // lblBandwidth
            // 
            this.lblBandwidth.Location = new System.Drawing.Point(12, 42);
            this.lblBandwidth.Name = "lblBandwidth";
            this.lblBandwidth.Size = new System.Drawing.Size(110, 13);
            this.lblBandwidth.TabIndex = 2;
            this.lblBandwidth.Text = "Occupied Bandwidth:";
            this.lblBandwidth.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cboBandwidth
            // 
            this.cboBandwidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBandwidth.FormattingEnabled = true;
            this.cboBandwidth.Location = new System.Drawing.Point(128, 39);
            this.cboBandwidth.Name = "cboBandwidth";
            this.cboBandwidth.Size = new System.Drawing.Size(150, 21);
            this.cboBandwidth.TabIndex = 3;
            this.cboBandwidth.SelectedIndexChanged += new System.EventHandler(this.cbo_SelectedIndexChanged);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(122, 74);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(203, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmLinkBandwidth
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(290, 109);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.cboBandwidth);
            this.Controls.Add(this.lblBandwidth);
            this.Controls.Add(this.cboLinkRate);
            this.Controls.Add(this.lblLinkRate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLinkBandwidth";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Link Rate / Bandwidth Selection";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblLinkRate;
        private System.Windows.Forms.ComboBox cboLinkRate;
        private System.Windows.Forms.Label lblBandwidth;
        private System.Windows.Forms.ComboBox cboBandwidth;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
