namespace DalleTro.RadioNetworkEditor
{
    using global::System;
    using global::System.Collections;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Drawing;
    using global::System.Runtime.CompilerServices;
    using global::System.Windows.Forms;
    using global::mbrPropertyGrid; /// <summary>
                                   /// Property panel
                                   /// </summary>
    public partial class PropertyPanel: global::System.Windows.Forms.UserControl
    {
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
            this.components = new global::System.ComponentModel.Container();
            this.panel1 = new global::System.Windows.Forms.Panel();
            this._ObjectBox = new global::System.Windows.Forms.ComboBox();
            this.panel2 = new global::System.Windows.Forms.Panel();
            this._PropertyGrid = new global::mbrPropertyGrid.PropertyGrid();
            this.contextMenuStrip = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.readAttributeToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.writeAttributeToolStripMenuItem = new global::System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            this.panel1.Controls.Add(this._ObjectBox);
            this.panel1.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new global::System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new global::System.Drawing.Size(292, 25);
            this.panel1.TabIndex = 0;
            this._ObjectBox.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._ObjectBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._ObjectBox.FormattingEnabled = true;
            this._ObjectBox.Location = new global::System.Drawing.Point(0, 0);
            this._ObjectBox.Name = "_ObjectBox";
            this._ObjectBox.Size = new global::System.Drawing.Size(292, 21);
            this._ObjectBox.TabIndex = 0;
            this._ObjectBox.SelectedIndexChanged += new global::System.EventHandler(this._ObjectBox_SelectedValueChanged);
            this.panel2.Controls.Add(this._PropertyGrid);
            this.panel2.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new global::System.Drawing.Point(0, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new global::System.Drawing.Size(292, 306);
            this.panel2.TabIndex = 1;
            this._PropertyGrid.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this._PropertyGrid.ButtonApplyVisible = false;
            this._PropertyGrid.ButtonShowTextVisible = false;
            this._PropertyGrid.ColumnWidth = 100;
            this._PropertyGrid.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._PropertyGrid.HelpVisible = false;
            this._PropertyGrid.Location = new global::System.Drawing.Point(0, 0);
            this._PropertyGrid.Name = "_PropertyGrid";
            this._PropertyGrid.RowsHeight = 21;
            this._PropertyGrid.SelectedItem = null;
            this._PropertyGrid.ShowItemsAsCategory = true;
            this._PropertyGrid.Size = new global::System.Drawing.Size(292, 306);
            this._PropertyGrid.TabIndex = 0;
            this._PropertyGrid.Text = "PropertyGrid";
            this._PropertyGrid.TextBackgroundColor = global::System.Drawing.Color.LightBlue;
            this._PropertyGrid.TextBackgroundColorIsGradient = true;
            this._PropertyGrid.TextBackgroundGradientColorFinish = global::System.Drawing.Color.Blue;
            this._PropertyGrid.TextBackgroundGradientColorStart = global::System.Drawing.Color.LightBlue;
            this._PropertyGrid.TextVisible = false;
            this._PropertyGrid.ToolbarVisible = true;
            this._PropertyGrid.TraceLogEnabled = false;
            this._PropertyGrid.ApplyButtonPressed += new global::mbrPropertyGrid.PropertyGrid.ApplyButtonPressedHandle(this._PropertyGrid_ApplyButtonPressed);
            this._PropertyGrid.Leave += new global::System.EventHandler(this._PropertyGrid_Leave);
            this._PropertyGrid.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this._PropertyGrid_MouseDown);
            this.contextMenuStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.readAttributeToolStripMenuItem,
            this.writeAttributeToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new global::System.Drawing.Size(153, 70);
            this.readAttributeToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.upload;
            this.readAttributeToolStripMenuItem.Name = "readAttributeToolStripMenuItem";
            this.readAttributeToolStripMenuItem.Size = new global::System.Drawing.Size(152, 22);
            this.readAttributeToolStripMenuItem.Text = "Read Attribute";
            this.readAttributeToolStripMenuItem.Click += new global::System.EventHandler(this.readAttributeToolStripMenuItem_Click);
            this.writeAttributeToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.download;
            this.writeAttributeToolStripMenuItem.Name = "writeAttributeToolStripMenuItem";
            this.writeAttributeToolStripMenuItem.Size = new global::System.Drawing.Size(152, 22);
            this.writeAttributeToolStripMenuItem.Text = "Write Attribute";
            this.writeAttributeToolStripMenuItem.Click += new global::System.EventHandler(this.writeAttributeToolStripMenuItem_Click);
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "PropertyPanel";
            this.Size = new global::System.Drawing.Size(292, 331);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        private global::System.ComponentModel.IContainer components = null;
        private global::System.Windows.Forms.Panel panel1;
        public global::System.Windows.Forms.ComboBox _ObjectBox;
        private global::System.Windows.Forms.Panel panel2;
        public global::mbrPropertyGrid.PropertyGrid _PropertyGrid;
        private global::System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private global::System.Windows.Forms.ToolStripMenuItem readAttributeToolStripMenuItem;
        private global::System.Windows.Forms.ToolStripMenuItem writeAttributeToolStripMenuItem;
    }
}
