namespace DalleTro.RadioNetworkEditor
    {
    partial class frmNoiseRssi
        {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose ( bool disposing )
            {
            if ( disposing && ( components != null ) )
                {
                components.Dispose ();
                }
            base.Dispose ( disposing );
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ()
            {
            this.components = new System.ComponentModel.Container ();
            this.txtResult = new System.Windows.Forms.TextBox ();
            this.dataGridView1 = new System.Windows.Forms.DataGridView ();
            this.lblError = new System.Windows.Forms.Label ();
            this.zgc = new ZedGraph.ZedGraphControl ();
            this.gbSignal = new System.Windows.Forms.GroupBox ();
            this.button1 = new System.Windows.Forms.Button ();
            this.btnGet = new System.Windows.Forms.Button ();
            this.btnClear = new System.Windows.Forms.Button ();
            this.lblRSSI = new System.Windows.Forms.Label ();
            this.lblNoiseMax = new System.Windows.Forms.Label ();
            this.lblNoiseMin = new System.Windows.Forms.Label ();
            this.chk7 = new System.Windows.Forms.CheckBox ();
            this.chk5 = new System.Windows.Forms.CheckBox ();
            this.chk3 = new System.Windows.Forms.CheckBox ();
            this.chk1 = new System.Windows.Forms.CheckBox ();
            this.chk6 = new System.Windows.Forms.CheckBox ();
            this.chk4 = new System.Windows.Forms.CheckBox ();
            this.chk2 = new System.Windows.Forms.CheckBox ();
            this.chk0 = new System.Windows.Forms.CheckBox ();
            this.lblSlave = new System.Windows.Forms.Label ();
            this.lblMaster = new System.Windows.Forms.Label ();
            this.lblNoise = new System.Windows.Forms.Label ();
            this.groupBox1 = new System.Windows.Forms.GroupBox ();
            this.btnGetHopPattern = new System.Windows.Forms.Button ();
            this.lblHopPatternStatus = new System.Windows.Forms.Label ();
            ( (System.ComponentModel.ISupportInitialize)( this.dataGridView1 ) ).BeginInit ();
            this.gbSignal.SuspendLayout ();
            this.groupBox1.SuspendLayout ();
            this.SuspendLayout ();
            // 
            // txtResult
            // 
            this.txtResult.Location = new System.Drawing.Point ( 12 , 173 );
            this.txtResult.Multiline = true;
            this.txtResult.Name = "txtResult";
            this.txtResult.ReadOnly = true;
            this.txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtResult.Size = new System.Drawing.Size ( 868 , 349 );
            this.txtResult.TabIndex = 4;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point ( 12 , 173 );
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size ( 868 , 349 );
            this.dataGridView1.TabIndex = 5;
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point ( 379 , 20 );
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size ( 64 , 13 );
            this.lblError.TabIndex = 14;
            this.lblError.Text = "Read Failed";
            this.lblError.Visible = false;
            // 
            // zgc
            // 
            this.zgc.Location = new System.Drawing.Point ( 12 , 173 );
            this.zgc.Name = "zgc";
            this.zgc.ScrollGrace = 0D;
            this.zgc.ScrollMaxX = 0D;
            this.zgc.ScrollMaxY = 0D;
            this.zgc.ScrollMaxY2 = 0D;
            this.zgc.ScrollMinX = 0D;
            this.zgc.ScrollMinY = 0D;
            this.zgc.ScrollMinY2 = 0D;
            this.zgc.Size = new System.Drawing.Size ( 868 , 349 );
            this.zgc.TabIndex = 1;
            // 
            // gbSignal
            // 
            this.gbSignal.Controls.Add ( this.button1 );
            this.gbSignal.Controls.Add ( this.btnGet );
            this.gbSignal.Controls.Add ( this.btnClear );
            this.gbSignal.Controls.Add ( this.lblError );
            this.gbSignal.Controls.Add ( this.lblRSSI );
            this.gbSignal.Controls.Add ( this.lblNoiseMax );
            this.gbSignal.Controls.Add ( this.lblNoiseMin );
            this.gbSignal.Controls.Add ( this.chk7 );
            this.gbSignal.Controls.Add ( this.chk5 );
            this.gbSignal.Controls.Add ( this.chk3 );
            this.gbSignal.Controls.Add ( this.chk1 );
            this.gbSignal.Controls.Add ( this.chk6 );
            this.gbSignal.Controls.Add ( this.chk4 );
            this.gbSignal.Controls.Add ( this.chk2 );
            this.gbSignal.Controls.Add ( this.chk0 );
            this.gbSignal.Controls.Add ( this.lblSlave );
            this.gbSignal.Controls.Add ( this.lblMaster );
            this.gbSignal.Controls.Add ( this.lblNoise );
            this.gbSignal.Enabled = false;
            this.gbSignal.Location = new System.Drawing.Point ( 12 , 67 );
            this.gbSignal.Name = "gbSignal";
            this.gbSignal.Size = new System.Drawing.Size ( 868 , 100 );
            this.gbSignal.TabIndex = 0;
            this.gbSignal.TabStop = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point ( 463 , 36 );
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size ( 75 , 23 );
            this.button1.TabIndex = 17;
            this.button1.Text = "Poll";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler ( this.button1_Click );
            // 
            // btnGet
            // 
            this.btnGet.Enabled = false;
            this.btnGet.Location = new System.Drawing.Point ( 382 , 36 );
            this.btnGet.Name = "btnGet";
            this.btnGet.Size = new System.Drawing.Size ( 75 , 23 );
            this.btnGet.TabIndex = 15;
            this.btnGet.Text = "Get";
            this.btnGet.UseVisualStyleBackColor = true;
            this.btnGet.Click += new System.EventHandler ( this.btnGet_Click );
            // 
            // btnClear
            // 
            this.btnClear.Enabled = false;
            this.btnClear.Location = new System.Drawing.Point ( 382 , 66 );
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size ( 75 , 23 );
            this.btnClear.TabIndex = 16;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler ( this.btnClear_Click );
            // 
            // lblRSSI
            // 
            this.lblRSSI.AutoSize = true;
            this.lblRSSI.Location = new System.Drawing.Point ( 319 , 16 );
            this.lblRSSI.Name = "lblRSSI";
            this.lblRSSI.Size = new System.Drawing.Size ( 32 , 13 );
            this.lblRSSI.TabIndex = 11;
            this.lblRSSI.Text = "RSSI";
            this.lblRSSI.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblRSSI.Click += new System.EventHandler ( this.lblRSSI_Click );
            // 
            // lblNoiseMax
            // 
            this.lblNoiseMax.AutoSize = true;
            this.lblNoiseMax.Location = new System.Drawing.Point ( 223 , 16 );
            this.lblNoiseMax.Name = "lblNoiseMax";
            this.lblNoiseMax.Size = new System.Drawing.Size ( 63 , 13 );
            this.lblNoiseMax.TabIndex = 8;
            this.lblNoiseMax.Text = "Noise (Max)";
            this.lblNoiseMax.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNoiseMax.Click += new System.EventHandler ( this.lblNoiseMax_Click );
            // 
            // lblNoiseMin
            // 
            this.lblNoiseMin.AutoSize = true;
            this.lblNoiseMin.Location = new System.Drawing.Point ( 130 , 16 );
            this.lblNoiseMin.Name = "lblNoiseMin";
            this.lblNoiseMin.Size = new System.Drawing.Size ( 60 , 13 );
            this.lblNoiseMin.TabIndex = 5;
            this.lblNoiseMin.Text = "Noise (Min)";
            this.lblNoiseMin.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNoiseMin.Click += new System.EventHandler ( this.lblNoiseMin_Click );
            // 
            // chk7
            // 
            this.chk7.AutoSize = true;
            this.chk7.Location = new System.Drawing.Point ( 328 , 75 );
            this.chk7.Name = "chk7";
            this.chk7.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk7.TabIndex = 13;
            this.chk7.UseVisualStyleBackColor = true;
            this.chk7.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk5
            // 
            this.chk5.AutoSize = true;
            this.chk5.Location = new System.Drawing.Point ( 247 , 75 );
            this.chk5.Name = "chk5";
            this.chk5.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk5.TabIndex = 10;
            this.chk5.UseVisualStyleBackColor = true;
            this.chk5.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk3
            // 
            this.chk3.AutoSize = true;
            this.chk3.Location = new System.Drawing.Point ( 153 , 75 );
            this.chk3.Name = "chk3";
            this.chk3.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk3.TabIndex = 7;
            this.chk3.UseVisualStyleBackColor = true;
            this.chk3.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk1
            // 
            this.chk1.AutoSize = true;
            this.chk1.Location = new System.Drawing.Point ( 73 , 75 );
            this.chk1.Name = "chk1";
            this.chk1.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk1.TabIndex = 4;
            this.chk1.UseVisualStyleBackColor = true;
            this.chk1.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk6
            // 
            this.chk6.AutoSize = true;
            this.chk6.Location = new System.Drawing.Point ( 328 , 45 );
            this.chk6.Name = "chk6";
            this.chk6.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk6.TabIndex = 12;
            this.chk6.UseVisualStyleBackColor = true;
            this.chk6.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk4
            // 
            this.chk4.AutoSize = true;
            this.chk4.Location = new System.Drawing.Point ( 247 , 45 );
            this.chk4.Name = "chk4";
            this.chk4.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk4.TabIndex = 9;
            this.chk4.UseVisualStyleBackColor = true;
            this.chk4.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk2
            // 
            this.chk2.AutoSize = true;
            this.chk2.Location = new System.Drawing.Point ( 153 , 45 );
            this.chk2.Name = "chk2";
            this.chk2.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk2.TabIndex = 6;
            this.chk2.UseVisualStyleBackColor = true;
            this.chk2.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // chk0
            // 
            this.chk0.AutoSize = true;
            this.chk0.Location = new System.Drawing.Point ( 73 , 45 );
            this.chk0.Name = "chk0";
            this.chk0.Size = new System.Drawing.Size ( 15 , 14 );
            this.chk0.TabIndex = 3;
            this.chk0.UseVisualStyleBackColor = true;
            this.chk0.CheckedChanged += new System.EventHandler ( this.chk_CheckedChanged );
            // 
            // lblSlave
            // 
            this.lblSlave.AutoSize = true;
            this.lblSlave.Location = new System.Drawing.Point ( 6 , 75 );
            this.lblSlave.Name = "lblSlave";
            this.lblSlave.Size = new System.Drawing.Size ( 34 , 13 );
            this.lblSlave.TabIndex = 1;
            this.lblSlave.Text = "Slave";
            this.lblSlave.Click += new System.EventHandler ( this.lblSlave_Click );
            // 
            // lblMaster
            // 
            this.lblMaster.AutoSize = true;
            this.lblMaster.Location = new System.Drawing.Point ( 6 , 45 );
            this.lblMaster.Name = "lblMaster";
            this.lblMaster.Size = new System.Drawing.Size ( 39 , 13 );
            this.lblMaster.TabIndex = 0;
            this.lblMaster.Text = "Master";
            this.lblMaster.Click += new System.EventHandler ( this.lblMaster_Click );
            // 
            // lblNoise
            // 
            this.lblNoise.AutoSize = true;
            this.lblNoise.Location = new System.Drawing.Point ( 63 , 16 );
            this.lblNoise.Name = "lblNoise";
            this.lblNoise.Size = new System.Drawing.Size ( 34 , 13 );
            this.lblNoise.TabIndex = 2;
            this.lblNoise.Text = "Noise";
            this.lblNoise.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblNoise.Click += new System.EventHandler ( this.lblNoise_Click );
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add ( this.btnGetHopPattern );
            this.groupBox1.Controls.Add ( this.lblHopPatternStatus );
            this.groupBox1.Location = new System.Drawing.Point ( 12 , 12 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size ( 868 , 49 );
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            // 
            // btnGetHopPattern
            // 
            this.btnGetHopPattern.Location = new System.Drawing.Point ( 9 , 15 );
            this.btnGetHopPattern.Name = "btnGetHopPattern";
            this.btnGetHopPattern.Size = new System.Drawing.Size ( 119 , 23 );
            this.btnGetHopPattern.TabIndex = 15;
            this.btnGetHopPattern.Text = "Get Hop Pattern";
            this.btnGetHopPattern.UseVisualStyleBackColor = true;
            this.btnGetHopPattern.Click += new System.EventHandler ( this.btnGetHopPattern_Click );
            // 
            // lblHopPatternStatus
            // 
            this.lblHopPatternStatus.AutoSize = true;
            this.lblHopPatternStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblHopPatternStatus.Location = new System.Drawing.Point ( 134 , 20 );
            this.lblHopPatternStatus.Name = "lblHopPatternStatus";
            this.lblHopPatternStatus.Size = new System.Drawing.Size ( 0 , 13 );
            this.lblHopPatternStatus.TabIndex = 14;
            // 
            // frmNoiseRssi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F , 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size ( 894 , 535 );
            this.Controls.Add ( this.groupBox1 );
            this.Controls.Add ( this.gbSignal );
            this.Controls.Add ( this.zgc );
            this.Controls.Add ( this.dataGridView1 );
            this.Controls.Add ( this.txtResult );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNoiseRssi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Noise RSSI Level";
            this.Shown += new System.EventHandler ( this.frmNoiseRssi_Shown );
            this.Activated += new System.EventHandler ( this.frmNoiseRssi_Activated );
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler ( this.frmNoiseRssi_FormClosing );
            ( (System.ComponentModel.ISupportInitialize)( this.dataGridView1 ) ).EndInit ();
            this.gbSignal.ResumeLayout ( false );
            this.gbSignal.PerformLayout ();
            this.groupBox1.ResumeLayout ( false );
            this.groupBox1.PerformLayout ();
            this.ResumeLayout ( false );
            this.PerformLayout ();

            }

        #endregion
        private System.Windows.Forms.TextBox txtResult;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label lblError;
        private ZedGraph.ZedGraphControl zgc;
        private System.Windows.Forms.GroupBox gbSignal;
        private System.Windows.Forms.CheckBox chk7;
        private System.Windows.Forms.CheckBox chk5;
        private System.Windows.Forms.CheckBox chk3;
        private System.Windows.Forms.CheckBox chk1;
        private System.Windows.Forms.CheckBox chk6;
        private System.Windows.Forms.CheckBox chk4;
        private System.Windows.Forms.CheckBox chk2;
        private System.Windows.Forms.CheckBox chk0;
        private System.Windows.Forms.Label lblSlave;
        private System.Windows.Forms.Label lblMaster;
        private System.Windows.Forms.Label lblNoise;
        private System.Windows.Forms.Label lblRSSI;
        private System.Windows.Forms.Label lblNoiseMax;
        private System.Windows.Forms.Label lblNoiseMin;
        private System.Windows.Forms.Button btnGet;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnGetHopPattern;
        private System.Windows.Forms.Label lblHopPatternStatus;
        private System.Windows.Forms.Button button1;
        }
    }
