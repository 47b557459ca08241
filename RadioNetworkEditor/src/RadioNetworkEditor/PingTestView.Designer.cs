namespace DalleTro.RadioNetworkEditor
{
    partial class PingTestView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PingTestView));
            this._listView = new DalleTro.RadioNetworkEditor.ListViewEmbed();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colIp = new System.Windows.Forms.ColumnHeader();
            this.colReplyTime = new System.Windows.Forms.ColumnHeader();
            this.colMinReply = new System.Windows.Forms.ColumnHeader();
            this.colMaxReply = new System.Windows.Forms.ColumnHeader();
            this.colAvgReply = new System.Windows.Forms.ColumnHeader();
            this.colSent = new System.Windows.Forms.ColumnHeader();
            this.colLost = new System.Windows.Forms.ColumnHeader();
            this.colSucceed = new System.Windows.Forms.ColumnHeader();
            this.colLastPing = new System.Windows.Forms.ColumnHeader();
            this.colLastRespond = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resumeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnStartStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnClear = new System.Windows.Forms.ToolStripButton();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripAll = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.resumeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.contextMenuStripAll.SuspendLayout();
            this.SuspendLayout();
            // 
            // _listView
            // 
            this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colIp,
            this.colReplyTime,
            this.colMinReply,
            this.colMaxReply,
            this.colAvgReply,
            this.colSent,
            this.colLost,
            this.colSucceed,
            this.colLastPing,
            this.colLastRespond});
            this._listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listView.FullRowSelect = true;
            this._listView.GridLines = true;
            this._listView.Location = new System.Drawing.Point(0, 0);
            this._listView.Name = "_listView";
            this._listView.Size = new System.Drawing.Size(729, 339);
            this._listView.SmallImageList = this.imageList;
            this._listView.TabIndex = 0;
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.SelectedIndexChanged += new System.EventHandler(this._listView_SelectedIndexChanged);
            this._listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._listView_ColumnClick);
            this._listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this._listView_ItemSelectionChanged);
            this._listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._listView_KeyDown);
            // 
            // colName
            // 
            this.colName.Text = "Device";
            this.colName.Width = 100;
            // 
            // colIp
            // 
            this.colIp.Text = "IP Address";
            this.colIp.Width = 100;
            // 
            // colReplyTime
            // 
            this.colReplyTime.Text = "Recent (ms)";
            this.colReplyTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colReplyTime.Width = 80;
            // 
            // colMinReply
            // 
            this.colMinReply.Text = "Min. (ms)";
            this.colMinReply.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMinReply.Width = 70;
            // 
            // colMaxReply
            // 
            this.colMaxReply.Text = "Max. (ms)";
            this.colMaxReply.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colMaxReply.Width = 70;
            // 
            // colAvgReply
            // 
            this.colAvgReply.Text = "Avg. (ms)";
            this.colAvgReply.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colAvgReply.Width = 70;
            // 
            // colSent
            // 
            this.colSent.Text = "Sent";
            this.colSent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colSent.Width = 70;
            // 
            // colLost
            // 
            this.colLost.Text = "Lost";
            this.colLost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colLost.Width = 70;
            // 
            // colSucceed
            // 
            this.colSucceed.Text = "Succeed (%)";
            this.colSucceed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colSucceed.Width = 80;
            // 
            // colLastPing
            // 
            this.colLastPing.Text = "Last Attempt";
            this.colLastPing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colLastPing.Width = 120;
            // 
            // colLastRespond
            // 
            this.colLastRespond.Text = "Last Reply";
            this.colLastRespond.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colLastRespond.Width = 120;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "media-play.png");
            this.imageList.Images.SetKeyName(1, "media-pause.png");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pauseToolStripMenuItem,
            this.resumeToolStripMenuItem,
            this.resetToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(132, 92);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.media_pause;
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.pauseToolStripMenuItem.Text = "Pause";
            this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // resumeToolStripMenuItem
            // 
            this.resumeToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.media_play;
            this.resumeToolStripMenuItem.Name = "resumeToolStripMenuItem";
            this.resumeToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.resumeToolStripMenuItem.Text = "Resume";
            this.resumeToolStripMenuItem.Click += new System.EventHandler(this.resumeToolStripMenuItem_Click);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.resetToolStripMenuItem.Text = "Reset";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnStartStop,
            this.toolStripBtnClear});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(729, 39);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Visible = false;
            // 
            // toolStripBtnStartStop
            // 
            this.toolStripBtnStartStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnStartStop.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Play_icon;
            this.toolStripBtnStartStop.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripBtnStartStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnStartStop.Name = "toolStripBtnStartStop";
            this.toolStripBtnStartStop.Size = new System.Drawing.Size(36, 36);
            this.toolStripBtnStartStop.Text = "Start Ping Test";
            this.toolStripBtnStartStop.Click += new System.EventHandler(this.toolStripBtnStartStop_Click);
            // 
            // toolStripBtnClear
            // 
            this.toolStripBtnClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnClear.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnClear.Image")));
            this.toolStripBtnClear.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripBtnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnClear.Name = "toolStripBtnClear";
            this.toolStripBtnClear.Size = new System.Drawing.Size(36, 36);
            this.toolStripBtnClear.Text = "Remove All";
            this.toolStripBtnClear.Click += new System.EventHandler(this.toolStripBtnClear_Click);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // contextMenuStripAll
            // 
            this.contextMenuStripAll.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pauseAllToolStripMenuItem,
            this.resumeAllToolStripMenuItem,
            this.resetAllToolStripMenuItem,
            this.deleteAllToolStripMenuItem});
            this.contextMenuStripAll.Name = "contextMenuStripAll";
            this.contextMenuStripAll.Size = new System.Drawing.Size(153, 114);
            // 
            // resumeAllToolStripMenuItem
            // 
            this.resumeAllToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.media_play;
            this.resumeAllToolStripMenuItem.Name = "resumeAllToolStripMenuItem";
            this.resumeAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.resumeAllToolStripMenuItem.Text = "Resume All";
            this.resumeAllToolStripMenuItem.Click += new System.EventHandler(this.resumeAllToolStripMenuItem_Click);
            // 
            // pauseAllToolStripMenuItem
            // 
            this.pauseAllToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.media_pause;
            this.pauseAllToolStripMenuItem.Name = "pauseAllToolStripMenuItem";
            this.pauseAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.pauseAllToolStripMenuItem.Text = "Pause All";
            this.pauseAllToolStripMenuItem.Click += new System.EventHandler(this.pauseAllToolStripMenuItem_Click);
            // 
            // resetAllToolStripMenuItem
            // 
            this.resetAllToolStripMenuItem.Name = "resetAllToolStripMenuItem";
            this.resetAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.resetAllToolStripMenuItem.Text = "Reset All";
            this.resetAllToolStripMenuItem.Click += new System.EventHandler(this.resetAllToolStripMenuItem_Click);
            // 
            // deleteAllToolStripMenuItem
            // 
            this.deleteAllToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.delete;
            this.deleteAllToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteAllToolStripMenuItem.Name = "deleteAllToolStripMenuItem";
            this.deleteAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteAllToolStripMenuItem.Text = "Delete All";
            this.deleteAllToolStripMenuItem.Click += new System.EventHandler(this.toolStripBtnClear_Click);
            // 
            // PingTestView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._listView);
            this.Controls.Add(this.toolStrip);
            this.Name = "PingTestView";
            this.Size = new System.Drawing.Size(729, 339);
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contextMenuStripAll.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ListViewEmbed _listView;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripBtnStartStop;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colIp;
        private System.Windows.Forms.ColumnHeader colReplyTime;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.ColumnHeader colMinReply;
        private System.Windows.Forms.ColumnHeader colMaxReply;
        private System.Windows.Forms.ColumnHeader colSucceed;
        private System.Windows.Forms.ColumnHeader colLastPing;
        private System.Windows.Forms.ColumnHeader colAvgReply;
        private System.Windows.Forms.ToolStripButton toolStripBtnClear;
        private System.Windows.Forms.ColumnHeader colSent;
        private System.Windows.Forms.ColumnHeader colLost;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resumeToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ColumnHeader colLastRespond;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripAll;
        private System.Windows.Forms.ToolStripMenuItem resetAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resumeAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pauseAllToolStripMenuItem;
    }
}
