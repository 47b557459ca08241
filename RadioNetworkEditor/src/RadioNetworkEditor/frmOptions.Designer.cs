namespace DalleTro.RadioNetworkEditor
{
    partial class frmOptions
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
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabPageSmtp = new System.Windows.Forms.TabPage();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtEmailAddress = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblEmailAddress = new System.Windows.Forms.Label();
            this.tabPageSnmp = new System.Windows.Forms.TabPage();
            this.gbPingTest = new System.Windows.Forms.GroupBox();
            this.lblPingTestTimeout = new System.Windows.Forms.Label();
            this.nudPingTestTimeout = new System.Windows.Forms.NumericUpDown();
            this.gbSnmp = new System.Windows.Forms.GroupBox();
            this.lblReadCommunity = new System.Windows.Forms.Label();
            this.lblWriteCommunity = new System.Windows.Forms.Label();
            this.txtReadCommunity = new System.Windows.Forms.TextBox();
            this.lblTimeoutComment = new System.Windows.Forms.Label();
            this.txtWriteCommunity = new System.Windows.Forms.TextBox();
            this.lblTimeout = new System.Windows.Forms.Label();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.chkPingChecker = new System.Windows.Forms.CheckBox();
            this.gbPingChecker = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.nudPingCheckerInterval = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.nudPingCheckerRetry = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.nudPingCheckerTimeout = new System.Windows.Forms.NumericUpDown();
            this.chkDiagnosticPingCheck = new System.Windows.Forms.CheckBox();
            this.gbDiagnosticPingCheck = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nudPingTimeout = new System.Windows.Forms.NumericUpDown();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.gbBroadcastRepeatTimes = new System.Windows.Forms.GroupBox();
            this.nudBroadcastRepeatTimes = new System.Windows.Forms.NumericUpDown();
            this.gbScanInterval = new System.Windows.Forms.GroupBox();
            this.cboScanInterval = new System.Windows.Forms.ComboBox();
            this.gbCoordinateFormat = new System.Windows.Forms.GroupBox();
            this.rbD = new System.Windows.Forms.RadioButton();
            this.rbDMS = new System.Windows.Forms.RadioButton();
            this.lblRange = new System.Windows.Forms.Label();
            this.nudRanges = new System.Windows.Forms.NumericUpDown();
            this.chkShowRanges = new System.Windows.Forms.CheckBox();
            this.gbDistanceFormat = new System.Windows.Forms.GroupBox();
            this.rbMiles = new System.Windows.Forms.RadioButton();
            this.rbKms = new System.Windows.Forms.RadioButton();
            this.chkShowOtherNetworks = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.gbAdvanceOption = new System.Windows.Forms.GroupBox();
            this.txtAdvance = new System.Windows.Forms.TextBox();
            this.tabPageSmtp.SuspendLayout();
            this.tabPageSnmp.SuspendLayout();
            this.gbPingTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingTestTimeout)).BeginInit();
            this.gbSnmp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.gbPingChecker.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerRetry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerTimeout)).BeginInit();
            this.gbDiagnosticPingCheck.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingTimeout)).BeginInit();
            this.tabPageGeneral.SuspendLayout();
            this.gbBroadcastRepeatTimes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudBroadcastRepeatTimes)).BeginInit();
            this.gbScanInterval.SuspendLayout();
            this.gbCoordinateFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRanges)).BeginInit();
            this.gbDistanceFormat.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.gbAdvanceOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(284, 355);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(365, 355);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabPageSmtp
            // 
            this.tabPageSmtp.Controls.Add(this.txtPort);
            this.tabPageSmtp.Controls.Add(this.txtPassword);
            this.tabPageSmtp.Controls.Add(this.txtEmailAddress);
            this.tabPageSmtp.Controls.Add(this.lblPort);
            this.tabPageSmtp.Controls.Add(this.lblPassword);
            this.tabPageSmtp.Controls.Add(this.lblEmailAddress);
            this.tabPageSmtp.Location = new System.Drawing.Point(4, 22);
            this.tabPageSmtp.Name = "tabPageSmtp";
            this.tabPageSmtp.Size = new System.Drawing.Size(424, 311);
            this.tabPageSmtp.TabIndex = 2;
            this.tabPageSmtp.Text = "SMTP";
            this.tabPageSmtp.ToolTipText = "E-mail address and port configuration";
            this.tabPageSmtp.UseVisualStyleBackColor = true;
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(115, 58);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(290, 20);
            this.txtPort.TabIndex = 9;
            this.txtPort.Visible = false;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(115, 90);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(290, 20);
            this.txtPassword.TabIndex = 7;
            this.txtPassword.Visible = false;
            // 
            // txtEmailAddress
            // 
            this.txtEmailAddress.Location = new System.Drawing.Point(115, 26);
            this.txtEmailAddress.Name = "txtEmailAddress";
            this.txtEmailAddress.Size = new System.Drawing.Size(290, 20);
            this.txtEmailAddress.TabIndex = 6;
            this.txtEmailAddress.Visible = false;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(16, 58);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(72, 13);
            this.lblPort.TabIndex = 8;
            this.lblPort.Text = "Port Number :";
            this.lblPort.Visible = false;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(16, 90);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(59, 13);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "Password :";
            this.lblPassword.Visible = false;
            // 
            // lblEmailAddress
            // 
            this.lblEmailAddress.AutoSize = true;
            this.lblEmailAddress.Location = new System.Drawing.Point(16, 29);
            this.lblEmailAddress.Name = "lblEmailAddress";
            this.lblEmailAddress.Size = new System.Drawing.Size(82, 13);
            this.lblEmailAddress.TabIndex = 4;
            this.lblEmailAddress.Text = "E-mail Address :";
            this.lblEmailAddress.Visible = false;
            // 
            // tabPageSnmp
            // 
            this.tabPageSnmp.Controls.Add(this.gbPingTest);
            this.tabPageSnmp.Controls.Add(this.gbSnmp);
            this.tabPageSnmp.Controls.Add(this.chkPingChecker);
            this.tabPageSnmp.Controls.Add(this.gbPingChecker);
            this.tabPageSnmp.Controls.Add(this.chkDiagnosticPingCheck);
            this.tabPageSnmp.Controls.Add(this.gbDiagnosticPingCheck);
            this.tabPageSnmp.Location = new System.Drawing.Point(4, 22);
            this.tabPageSnmp.Name = "tabPageSnmp";
            this.tabPageSnmp.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSnmp.Size = new System.Drawing.Size(424, 311);
            this.tabPageSnmp.TabIndex = 1;
            this.tabPageSnmp.Text = "IP & Broadband (SNMP)";
            this.tabPageSnmp.UseVisualStyleBackColor = true;
            // 
            // gbPingTest
            // 
            this.gbPingTest.Controls.Add(this.lblPingTestTimeout);
            this.gbPingTest.Controls.Add(this.nudPingTestTimeout);
            this.gbPingTest.Location = new System.Drawing.Point(19, 6);
            this.gbPingTest.Name = "gbPingTest";
            this.gbPingTest.Size = new System.Drawing.Size(386, 45);
            this.gbPingTest.TabIndex = 7;
            this.gbPingTest.TabStop = false;
            this.gbPingTest.Text = "Ping Test";
            // 
            // lblPingTestTimeout
            // 
            this.lblPingTestTimeout.AutoSize = true;
            this.lblPingTestTimeout.Location = new System.Drawing.Point(16, 16);
            this.lblPingTestTimeout.Name = "lblPingTestTimeout";
            this.lblPingTestTimeout.Size = new System.Drawing.Size(65, 13);
            this.lblPingTestTimeout.TabIndex = 4;
            this.lblPingTestTimeout.Text = "Timeout (s) :";
            // 
            // nudPingTestTimeout
            // 
            this.nudPingTestTimeout.Location = new System.Drawing.Point(124, 14);
            this.nudPingTestTimeout.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudPingTestTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPingTestTimeout.Name = "nudPingTestTimeout";
            this.nudPingTestTimeout.Size = new System.Drawing.Size(64, 20);
            this.nudPingTestTimeout.TabIndex = 5;
            this.nudPingTestTimeout.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // gbSnmp
            // 
            this.gbSnmp.Controls.Add(this.lblReadCommunity);
            this.gbSnmp.Controls.Add(this.lblWriteCommunity);
            this.gbSnmp.Controls.Add(this.txtReadCommunity);
            this.gbSnmp.Controls.Add(this.lblTimeoutComment);
            this.gbSnmp.Controls.Add(this.txtWriteCommunity);
            this.gbSnmp.Controls.Add(this.lblTimeout);
            this.gbSnmp.Controls.Add(this.nudTimeout);
            this.gbSnmp.Location = new System.Drawing.Point(19, 57);
            this.gbSnmp.Name = "gbSnmp";
            this.gbSnmp.Size = new System.Drawing.Size(386, 94);
            this.gbSnmp.TabIndex = 0;
            this.gbSnmp.TabStop = false;
            this.gbSnmp.Text = "SNMP";
            // 
            // lblReadCommunity
            // 
            this.lblReadCommunity.AutoSize = true;
            this.lblReadCommunity.Location = new System.Drawing.Point(16, 16);
            this.lblReadCommunity.Name = "lblReadCommunity";
            this.lblReadCommunity.Size = new System.Drawing.Size(93, 13);
            this.lblReadCommunity.TabIndex = 0;
            this.lblReadCommunity.Text = "Read Community :";
            // 
            // lblWriteCommunity
            // 
            this.lblWriteCommunity.AutoSize = true;
            this.lblWriteCommunity.Location = new System.Drawing.Point(16, 43);
            this.lblWriteCommunity.Name = "lblWriteCommunity";
            this.lblWriteCommunity.Size = new System.Drawing.Size(92, 13);
            this.lblWriteCommunity.TabIndex = 2;
            this.lblWriteCommunity.Text = "Write Community :";
            // 
            // txtReadCommunity
            // 
            this.txtReadCommunity.Location = new System.Drawing.Point(124, 13);
            this.txtReadCommunity.Name = "txtReadCommunity";
            this.txtReadCommunity.Size = new System.Drawing.Size(256, 20);
            this.txtReadCommunity.TabIndex = 1;
            this.txtReadCommunity.UseSystemPasswordChar = true;
            // 
            // lblTimeoutComment
            // 
            this.lblTimeoutComment.AutoSize = true;
            this.lblTimeoutComment.Location = new System.Drawing.Point(195, 68);
            this.lblTimeoutComment.Name = "lblTimeoutComment";
            this.lblTimeoutComment.Size = new System.Drawing.Size(101, 13);
            this.lblTimeoutComment.TabIndex = 6;
            this.lblTimeoutComment.Text = "(Retry up to 3 times)";
            // 
            // txtWriteCommunity
            // 
            this.txtWriteCommunity.Location = new System.Drawing.Point(124, 40);
            this.txtWriteCommunity.Name = "txtWriteCommunity";
            this.txtWriteCommunity.Size = new System.Drawing.Size(256, 20);
            this.txtWriteCommunity.TabIndex = 3;
            this.txtWriteCommunity.UseSystemPasswordChar = true;
            // 
            // lblTimeout
            // 
            this.lblTimeout.AutoSize = true;
            this.lblTimeout.Location = new System.Drawing.Point(16, 68);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(65, 13);
            this.lblTimeout.TabIndex = 4;
            this.lblTimeout.Text = "Timeout (s) :";
            // 
            // nudTimeout
            // 
            this.nudTimeout.Location = new System.Drawing.Point(124, 66);
            this.nudTimeout.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.nudTimeout.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new System.Drawing.Size(64, 20);
            this.nudTimeout.TabIndex = 5;
            this.nudTimeout.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // chkPingChecker
            // 
            this.chkPingChecker.AutoSize = true;
            this.chkPingChecker.BackColor = System.Drawing.SystemColors.Window;
            this.chkPingChecker.Location = new System.Drawing.Point(29, 205);
            this.chkPingChecker.Name = "chkPingChecker";
            this.chkPingChecker.Size = new System.Drawing.Size(189, 17);
            this.chkPingChecker.TabIndex = 3;
            this.chkPingChecker.Text = "Ping Monitor for Device Availability";
            this.chkPingChecker.UseVisualStyleBackColor = false;
            this.chkPingChecker.CheckedChanged += new System.EventHandler(this.chkPingChecker_CheckedChanged);
            // 
            // gbPingChecker
            // 
            this.gbPingChecker.Controls.Add(this.label4);
            this.gbPingChecker.Controls.Add(this.nudPingCheckerInterval);
            this.gbPingChecker.Controls.Add(this.label3);
            this.gbPingChecker.Controls.Add(this.nudPingCheckerRetry);
            this.gbPingChecker.Controls.Add(this.label2);
            this.gbPingChecker.Controls.Add(this.nudPingCheckerTimeout);
            this.gbPingChecker.Enabled = false;
            this.gbPingChecker.Location = new System.Drawing.Point(19, 208);
            this.gbPingChecker.Name = "gbPingChecker";
            this.gbPingChecker.Size = new System.Drawing.Size(386, 92);
            this.gbPingChecker.TabIndex = 4;
            this.gbPingChecker.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(29, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Ping Interval (s) :";
            // 
            // nudPingCheckerInterval
            // 
            this.nudPingCheckerInterval.Location = new System.Drawing.Point(124, 15);
            this.nudPingCheckerInterval.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.nudPingCheckerInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPingCheckerInterval.Name = "nudPingCheckerInterval";
            this.nudPingCheckerInterval.Size = new System.Drawing.Size(64, 20);
            this.nudPingCheckerInterval.TabIndex = 1;
            this.nudPingCheckerInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(29, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Ping Retries :";
            // 
            // nudPingCheckerRetry
            // 
            this.nudPingCheckerRetry.Location = new System.Drawing.Point(124, 62);
            this.nudPingCheckerRetry.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudPingCheckerRetry.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPingCheckerRetry.Name = "nudPingCheckerRetry";
            this.nudPingCheckerRetry.Size = new System.Drawing.Size(64, 20);
            this.nudPingCheckerRetry.TabIndex = 5;
            this.nudPingCheckerRetry.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Ping Timeout (s) :";
            // 
            // nudPingCheckerTimeout
            // 
            this.nudPingCheckerTimeout.Location = new System.Drawing.Point(124, 39);
            this.nudPingCheckerTimeout.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudPingCheckerTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPingCheckerTimeout.Name = "nudPingCheckerTimeout";
            this.nudPingCheckerTimeout.Size = new System.Drawing.Size(64, 20);
            this.nudPingCheckerTimeout.TabIndex = 3;
            this.nudPingCheckerTimeout.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            // 
            // chkDiagnosticPingCheck
            // 
            this.chkDiagnosticPingCheck.AutoSize = true;
            this.chkDiagnosticPingCheck.BackColor = System.Drawing.SystemColors.Window;
            this.chkDiagnosticPingCheck.Location = new System.Drawing.Point(29, 155);
            this.chkDiagnosticPingCheck.Name = "chkDiagnosticPingCheck";
            this.chkDiagnosticPingCheck.Size = new System.Drawing.Size(305, 17);
            this.chkDiagnosticPingCheck.TabIndex = 1;
            this.chkDiagnosticPingCheck.Text = "If SNMP failed, use Ping to check availability on Diagnostic";
            this.chkDiagnosticPingCheck.UseVisualStyleBackColor = false;
            this.chkDiagnosticPingCheck.CheckedChanged += new System.EventHandler(this.chkDiagnosticPingCheck_CheckedChanged);
            // 
            // gbDiagnosticPingCheck
            // 
            this.gbDiagnosticPingCheck.Controls.Add(this.label1);
            this.gbDiagnosticPingCheck.Controls.Add(this.nudPingTimeout);
            this.gbDiagnosticPingCheck.Enabled = false;
            this.gbDiagnosticPingCheck.Location = new System.Drawing.Point(19, 157);
            this.gbDiagnosticPingCheck.Name = "gbDiagnosticPingCheck";
            this.gbDiagnosticPingCheck.Size = new System.Drawing.Size(386, 45);
            this.gbDiagnosticPingCheck.TabIndex = 2;
            this.gbDiagnosticPingCheck.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Ping Timeout (s) :";
            // 
            // nudPingTimeout
            // 
            this.nudPingTimeout.Location = new System.Drawing.Point(124, 16);
            this.nudPingTimeout.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudPingTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudPingTimeout.Name = "nudPingTimeout";
            this.nudPingTimeout.Size = new System.Drawing.Size(64, 20);
            this.nudPingTimeout.TabIndex = 1;
            this.nudPingTimeout.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.gbAdvanceOption);
            this.tabPageGeneral.Controls.Add(this.gbBroadcastRepeatTimes);
            this.tabPageGeneral.Controls.Add(this.gbScanInterval);
            this.tabPageGeneral.Controls.Add(this.gbCoordinateFormat);
            this.tabPageGeneral.Controls.Add(this.lblRange);
            this.tabPageGeneral.Controls.Add(this.nudRanges);
            this.tabPageGeneral.Controls.Add(this.chkShowRanges);
            this.tabPageGeneral.Controls.Add(this.gbDistanceFormat);
            this.tabPageGeneral.Controls.Add(this.chkShowOtherNetworks);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGeneral.Size = new System.Drawing.Size(424, 311);
            this.tabPageGeneral.TabIndex = 0;
            this.tabPageGeneral.Text = "General";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // gbBroadcastRepeatTimes
            // 
            this.gbBroadcastRepeatTimes.Controls.Add(this.nudBroadcastRepeatTimes);
            this.gbBroadcastRepeatTimes.Location = new System.Drawing.Point(7, 195);
            this.gbBroadcastRepeatTimes.Name = "gbBroadcastRepeatTimes";
            this.gbBroadcastRepeatTimes.Size = new System.Drawing.Size(199, 52);
            this.gbBroadcastRepeatTimes.TabIndex = 11;
            this.gbBroadcastRepeatTimes.TabStop = false;
            this.gbBroadcastRepeatTimes.Text = "Broadcast Command Tx Times";
            // 
            // nudBroadcastRepeatTimes
            // 
            this.nudBroadcastRepeatTimes.Location = new System.Drawing.Point(20, 19);
            this.nudBroadcastRepeatTimes.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nudBroadcastRepeatTimes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudBroadcastRepeatTimes.Name = "nudBroadcastRepeatTimes";
            this.nudBroadcastRepeatTimes.Size = new System.Drawing.Size(64, 20);
            this.nudBroadcastRepeatTimes.TabIndex = 7;
            this.nudBroadcastRepeatTimes.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // gbScanInterval
            // 
            this.gbScanInterval.Controls.Add(this.cboScanInterval);
            this.gbScanInterval.Location = new System.Drawing.Point(7, 137);
            this.gbScanInterval.Name = "gbScanInterval";
            this.gbScanInterval.Size = new System.Drawing.Size(199, 52);
            this.gbScanInterval.TabIndex = 10;
            this.gbScanInterval.TabStop = false;
            this.gbScanInterval.Text = "Network Scan Interval";
            // 
            // cboScanInterval
            // 
            this.cboScanInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboScanInterval.FormattingEnabled = true;
            this.cboScanInterval.Items.AddRange(new object[] {
            "Never",
            "5 minutes",
            "10 minutes",
            "30 minutes",
            "1 hour"});
            this.cboScanInterval.Location = new System.Drawing.Point(20, 19);
            this.cboScanInterval.Name = "cboScanInterval";
            this.cboScanInterval.Size = new System.Drawing.Size(143, 21);
            this.cboScanInterval.TabIndex = 9;
            // 
            // gbCoordinateFormat
            // 
            this.gbCoordinateFormat.Controls.Add(this.rbD);
            this.gbCoordinateFormat.Controls.Add(this.rbDMS);
            this.gbCoordinateFormat.Location = new System.Drawing.Point(6, 7);
            this.gbCoordinateFormat.Name = "gbCoordinateFormat";
            this.gbCoordinateFormat.Size = new System.Drawing.Size(200, 71);
            this.gbCoordinateFormat.TabIndex = 2;
            this.gbCoordinateFormat.TabStop = false;
            this.gbCoordinateFormat.Text = "Coordinate Format";
            // 
            // rbD
            // 
            this.rbD.AutoSize = true;
            this.rbD.Location = new System.Drawing.Point(20, 42);
            this.rbD.Name = "rbD";
            this.rbD.Size = new System.Drawing.Size(104, 17);
            this.rbD.TabIndex = 1;
            this.rbD.Text = "DDD.DDDDDD°";
            this.rbD.UseVisualStyleBackColor = true;
            // 
            // rbDMS
            // 
            this.rbDMS.AutoSize = true;
            this.rbDMS.Checked = true;
            this.rbDMS.Location = new System.Drawing.Point(20, 19);
            this.rbDMS.Name = "rbDMS";
            this.rbDMS.Size = new System.Drawing.Size(115, 17);
            this.rbDMS.TabIndex = 0;
            this.rbDMS.TabStop = true;
            this.rbDMS.Text = "DDD° MM\' SS.SS\"";
            this.rbDMS.UseVisualStyleBackColor = true;
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(176, 109);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(21, 13);
            this.lblRange.TabIndex = 7;
            this.lblRange.Text = "km";
            // 
            // nudRanges
            // 
            this.nudRanges.Location = new System.Drawing.Point(106, 107);
            this.nudRanges.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRanges.Name = "nudRanges";
            this.nudRanges.Size = new System.Drawing.Size(64, 20);
            this.nudRanges.TabIndex = 6;
            this.nudRanges.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // chkShowRanges
            // 
            this.chkShowRanges.AutoSize = true;
            this.chkShowRanges.Location = new System.Drawing.Point(6, 107);
            this.chkShowRanges.Name = "chkShowRanges";
            this.chkShowRanges.Size = new System.Drawing.Size(93, 17);
            this.chkShowRanges.TabIndex = 5;
            this.chkShowRanges.Text = "Show Ranges";
            this.chkShowRanges.UseVisualStyleBackColor = true;
            this.chkShowRanges.CheckedChanged += new System.EventHandler(this.chkShowRanges_CheckedChanged);
            // 
            // gbDistanceFormat
            // 
            this.gbDistanceFormat.Controls.Add(this.rbMiles);
            this.gbDistanceFormat.Controls.Add(this.rbKms);
            this.gbDistanceFormat.Location = new System.Drawing.Point(212, 7);
            this.gbDistanceFormat.Name = "gbDistanceFormat";
            this.gbDistanceFormat.Size = new System.Drawing.Size(200, 71);
            this.gbDistanceFormat.TabIndex = 3;
            this.gbDistanceFormat.TabStop = false;
            this.gbDistanceFormat.Text = "Distance Format";
            // 
            // rbMiles
            // 
            this.rbMiles.AutoSize = true;
            this.rbMiles.Location = new System.Drawing.Point(20, 42);
            this.rbMiles.Name = "rbMiles";
            this.rbMiles.Size = new System.Drawing.Size(49, 17);
            this.rbMiles.TabIndex = 1;
            this.rbMiles.Text = "Miles";
            this.rbMiles.UseVisualStyleBackColor = true;
            // 
            // rbKms
            // 
            this.rbKms.AutoSize = true;
            this.rbKms.Checked = true;
            this.rbKms.Location = new System.Drawing.Point(20, 19);
            this.rbKms.Name = "rbKms";
            this.rbKms.Size = new System.Drawing.Size(45, 17);
            this.rbKms.TabIndex = 0;
            this.rbKms.TabStop = true;
            this.rbKms.Text = "Kms";
            this.rbKms.UseVisualStyleBackColor = true;
            // 
            // chkShowOtherNetworks
            // 
            this.chkShowOtherNetworks.AutoSize = true;
            this.chkShowOtherNetworks.Location = new System.Drawing.Point(6, 84);
            this.chkShowOtherNetworks.Name = "chkShowOtherNetworks";
            this.chkShowOtherNetworks.Size = new System.Drawing.Size(130, 17);
            this.chkShowOtherNetworks.TabIndex = 4;
            this.chkShowOtherNetworks.Text = "Show Other Networks";
            this.chkShowOtherNetworks.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageGeneral);
            this.tabControl.Controls.Add(this.tabPageSnmp);
            this.tabControl.Controls.Add(this.tabPageSmtp);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(432, 337);
            this.tabControl.TabIndex = 0;
            // 
            // gbAdvanceOption
            // 
            this.gbAdvanceOption.Controls.Add(this.txtAdvance);
            this.gbAdvanceOption.Location = new System.Drawing.Point(7, 253);
            this.gbAdvanceOption.Name = "gbAdvanceOption";
            this.gbAdvanceOption.Size = new System.Drawing.Size(199, 52);
            this.gbAdvanceOption.TabIndex = 12;
            this.gbAdvanceOption.TabStop = false;
            this.gbAdvanceOption.Text = "Advanced Option";
            // 
            // txtAdvance
            // 
            this.txtAdvance.Location = new System.Drawing.Point(19, 19);
            this.txtAdvance.Name = "txtAdvance";
            this.txtAdvance.PasswordChar = '*';
            this.txtAdvance.Size = new System.Drawing.Size(144, 20);
            this.txtAdvance.TabIndex = 13;
            // 
            // frmOptions
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(450, 385);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.tabPageSmtp.ResumeLayout(false);
            this.tabPageSmtp.PerformLayout();
            this.tabPageSnmp.ResumeLayout(false);
            this.tabPageSnmp.PerformLayout();
            this.gbPingTest.ResumeLayout(false);
            this.gbPingTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingTestTimeout)).EndInit();
            this.gbSnmp.ResumeLayout(false);
            this.gbSnmp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.gbPingChecker.ResumeLayout(false);
            this.gbPingChecker.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerRetry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingCheckerTimeout)).EndInit();
            this.gbDiagnosticPingCheck.ResumeLayout(false);
            this.gbDiagnosticPingCheck.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudPingTimeout)).EndInit();
            this.tabPageGeneral.ResumeLayout(false);
            this.tabPageGeneral.PerformLayout();
            this.gbBroadcastRepeatTimes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudBroadcastRepeatTimes)).EndInit();
            this.gbScanInterval.ResumeLayout(false);
            this.gbCoordinateFormat.ResumeLayout(false);
            this.gbCoordinateFormat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRanges)).EndInit();
            this.gbDistanceFormat.ResumeLayout(false);
            this.gbDistanceFormat.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.gbAdvanceOption.ResumeLayout(false);
            this.gbAdvanceOption.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabPageSmtp;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtEmailAddress;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblEmailAddress;
        private System.Windows.Forms.TabPage tabPageSnmp;
        private System.Windows.Forms.GroupBox gbPingTest;
        private System.Windows.Forms.Label lblPingTestTimeout;
        private System.Windows.Forms.NumericUpDown nudPingTestTimeout;
        private System.Windows.Forms.GroupBox gbSnmp;
        private System.Windows.Forms.Label lblReadCommunity;
        private System.Windows.Forms.Label lblWriteCommunity;
        private System.Windows.Forms.TextBox txtReadCommunity;
        private System.Windows.Forms.Label lblTimeoutComment;
        private System.Windows.Forms.TextBox txtWriteCommunity;
        private System.Windows.Forms.Label lblTimeout;
        private System.Windows.Forms.NumericUpDown nudTimeout;
        private System.Windows.Forms.CheckBox chkPingChecker;
        private System.Windows.Forms.GroupBox gbPingChecker;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown nudPingCheckerInterval;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudPingCheckerRetry;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nudPingCheckerTimeout;
        private System.Windows.Forms.CheckBox chkDiagnosticPingCheck;
        private System.Windows.Forms.GroupBox gbDiagnosticPingCheck;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown nudPingTimeout;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private System.Windows.Forms.GroupBox gbScanInterval;
        private System.Windows.Forms.ComboBox cboScanInterval;
        private System.Windows.Forms.GroupBox gbCoordinateFormat;
        private System.Windows.Forms.RadioButton rbD;
        private System.Windows.Forms.RadioButton rbDMS;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.NumericUpDown nudRanges;
        private System.Windows.Forms.CheckBox chkShowRanges;
        private System.Windows.Forms.GroupBox gbDistanceFormat;
        private System.Windows.Forms.RadioButton rbMiles;
        private System.Windows.Forms.RadioButton rbKms;
        private System.Windows.Forms.CheckBox chkShowOtherNetworks;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.GroupBox gbBroadcastRepeatTimes;
        private System.Windows.Forms.NumericUpDown nudBroadcastRepeatTimes;
        private System.Windows.Forms.GroupBox gbAdvanceOption;
        private System.Windows.Forms.TextBox txtAdvance;
    }
}
