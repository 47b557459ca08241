/*
 * A WinForms user control lists the radio tasks from a shared task list in seven columns (device,
 * network, task, state, created, started, completed) and colours each row by task state.
 * Initialize must be called with the main form and the task list before any reload or handler
 * runs, because both fields stay null until then. ReloadTaskView rebuilds every row, while
 * UpdateTaskState patches one row, which it finds by the task id stored in the item Tag. When
 * called from another thread, both methods re-post themselves to the UI thread. The menu, toolbar
 * and picker handlers pass deletes, scheduler run/pause, delayed start and selection on to the
 * main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using RadioNetworkEngine = DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public class RadioTaskView : UserControl
    {
        private ListViewEmbed _listView;
        private ColumnHeader colRadio;
        private ColumnHeader colNetwork;
        private ColumnHeader colTask;
        private ColumnHeader colState;
        private ContextMenuStrip cmTaskView;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ColumnHeader colCreated;
        private ColumnHeader colStarted;
        private ColumnHeader colCompleted;
        private ToolStripMenuItem deleteProcessedTasksToolStripMenuItem;
        private ToolStrip toolStripTaskView;
        private ToolStripButton toolStripButtonPlayPause;
        private DateTimePicker dtpDelayStart;

        private MainForm _mainForm;
        /// <summary>
        /// The handlers here lock on this list object while they read from it or remove from it.
        /// </summary>
        private IList<RadioNetworkEngine.RadioTask> _radioTasks;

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
            this.components = new System.ComponentModel.Container();
            this.cmTaskView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteProcessedTasksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTaskView = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonPlayPause = new System.Windows.Forms.ToolStripButton();
            this.dtpDelayStart = new System.Windows.Forms.DateTimePicker();
            this._listView = new DalleTro.RadioNetworkEditor.ListViewEmbed(); 
            this.colRadio = new System.Windows.Forms.ColumnHeader();
            this.colNetwork = new System.Windows.Forms.ColumnHeader();
            this.colTask = new System.Windows.Forms.ColumnHeader();
            this.colState = new System.Windows.Forms.ColumnHeader();
            this.colCreated = new System.Windows.Forms.ColumnHeader();
            this.colStarted = new System.Windows.Forms.ColumnHeader();
            this.colCompleted = new System.Windows.Forms.ColumnHeader();
            this.cmTaskView.SuspendLayout();
            this.toolStripTaskView.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmTaskView
            // 
            this.cmTaskView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.deleteProcessedTasksToolStripMenuItem});
            this.cmTaskView.Name = "cmTaskView";
            this.cmTaskView.Size = new System.Drawing.Size(196, 48);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.delete;
            this.deleteToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // deleteProcessedTasksToolStripMenuItem
            // 
            this.deleteProcessedTasksToolStripMenuItem.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.delete;
            this.deleteProcessedTasksToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            this.deleteProcessedTasksToolStripMenuItem.Name = "deleteProcessedTasksToolStripMenuItem";
            this.deleteProcessedTasksToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.deleteProcessedTasksToolStripMenuItem.Text = "Delete Processed Tasks";
            this.deleteProcessedTasksToolStripMenuItem.Click += new System.EventHandler(this.deleteProcessedTasksToolStripMenuItem_Click);
            // 
            // toolStripTaskView
            // 
            this.toolStripTaskView.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTaskView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPlayPause});
            this.toolStripTaskView.Location = new System.Drawing.Point(0, 0);
            this.toolStripTaskView.Name = "toolStripTaskView";
            this.toolStripTaskView.Size = new System.Drawing.Size(1105, 39);
            this.toolStripTaskView.TabIndex = 1;
            this.toolStripTaskView.Text = "toolStrip1";
            // 
            // toolStripButtonPlayPause
            // 
            this.toolStripButtonPlayPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPlayPause.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Pause_icon;
            this.toolStripButtonPlayPause.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonPlayPause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPlayPause.Name = "toolStripButtonPlayPause";
            this.toolStripButtonPlayPause.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonPlayPause.ToolTipText = "Pause the task scheduler";
            this.toolStripButtonPlayPause.Click += new System.EventHandler(this.toolStripButtonPlayPause_Click);
            // 
            // dtpDelayStart
            // 
            this.dtpDelayStart.Checked = false;
            this.dtpDelayStart.CustomFormat = "MMM dd, yyyy HH:mm:ss";
            this.dtpDelayStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDelayStart.Location = new System.Drawing.Point(44, 9);
            this.dtpDelayStart.Name = "dtpDelayStart";
            this.dtpDelayStart.ShowCheckBox = true;
            this.dtpDelayStart.ShowUpDown = true;
            this.dtpDelayStart.Size = new System.Drawing.Size(160, 20);
            this.dtpDelayStart.TabIndex = 2;
            this.dtpDelayStart.ValueChanged += new System.EventHandler(this.dtpDelayStart_ValueChanged);
            // 
            // _listView
            // 
            this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colRadio,
            this.colNetwork,
            this.colTask,
            this.colState,
            this.colCreated,
            this.colStarted,
            this.colCompleted});
            this._listView.ContextMenuStrip = this.cmTaskView;
            this._listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listView.FullRowSelect = true;
            this._listView.GridLines = true;
            this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listView.Location = new System.Drawing.Point(0, 39);
            this._listView.Name = "_listView";
            this._listView.Size = new System.Drawing.Size(1105, 111);
            this._listView.TabIndex = 0;
            this._listView.UseCompatibleStateImageBehavior = false;
            this._listView.View = System.Windows.Forms.View.Details;
            this._listView.SelectedIndexChanged += new System.EventHandler(this._listView_SelectedIndexChanged);
            this._listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._listView_MouseUp);
            // 
            // colRadio
            // 
            this.colRadio.Text = "Device";
            this.colRadio.Width = 100;
            // 
            // colNetwork
            // 
            this.colNetwork.Text = "Network";
            this.colNetwork.Width = 100;
            // 
            // colTask
            // 
            this.colTask.Text = "Task";
            this.colTask.Width = 300;
            // 
            // colState
            // 
            this.colState.Text = "State";
            this.colState.Width = 300;
            // 
            // colCreated
            // 
            this.colCreated.Text = "Created";
            this.colCreated.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCreated.Width = 100;
            // 
            // colStarted
            // 
            this.colStarted.Text = "Started";
            this.colStarted.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colStarted.Width = 100;
            // 
            // colCompleted
            // 
            this.colCompleted.Text = "Completed";
            this.colCompleted.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCompleted.Width = 100;
            // 
            // RadioTaskView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dtpDelayStart);
            this.Controls.Add(this._listView);
            this.Controls.Add(this.toolStripTaskView);
            this.Name = "RadioTaskView";
            this.Size = new System.Drawing.Size(1105, 150);
            this.cmTaskView.ResumeLayout(false);
            this.toolStripTaskView.ResumeLayout(false);
            this.toolStripTaskView.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;

        #region Constructor and Helpers
        public RadioTaskView()
        {
            InitializeComponent();
        }
        
        public void Initialize(MainForm mainForm, IList<RadioNetworkEngine.RadioTask> radioTasks)
        {
            _mainForm = mainForm;
            _radioTasks = radioTasks;
        }
        #endregion

        public void ReloadTaskView()
        {
            // Off the UI thread, the method posts itself through BeginInvoke and returns at once,
            // so the rebuild happens later, not before the caller continues.
            MethodInvoker _invoke = delegate { this.ReloadTaskView(); };
            if (_listView.InvokeRequired)
                _listView.BeginInvoke(_invoke);
            else
            {
                // BeginUpdate and EndUpdate suppress repainting while every item is cleared and
                // re-added.
                _listView.BeginUpdate();
                _listView.Items.Clear();
                foreach (RadioNetworkEngine.RadioTask rt in _radioTasks)
                {
                    // Diagnostic tasks never get a row. Subitems must be added in column order,
                    // because UpdateTaskState indexes them by column DisplayIndex.
                    if (!rt.IsDiag)
                    {
                        ListViewItem item = new ListViewItem(rt.Radio.ID);
                        item.SubItems.Add(rt.RadioNetwork.Name);
                        // Styling is set on the whole item, so it also applies to the subitems
                        // added after it.
                        this.UpdateListViewItemDisplay(rt.State, item);
                        if (rt.Task == RadioNetworkEngine.RadioTask.TaskType.GlobalUpgradeFirmware || rt.Task == RadioNetworkEngine.RadioTask.TaskType.UpgradeFirmware)
                        {
                            // For firmware tasks, TaskObject holds a path and only its file name
                            // is shown, such as "UpgradeFirmware : image.bin".
                            item.SubItems.Add(String.Format("{0} : {1}", rt.Task, Path.GetFileName(rt.TaskObject as string)));
                        }
                        else if (rt.Task == RadioNetworkEngine.RadioTask.TaskType.ReadAttribute || rt.Task == RadioNetworkEngine.RadioTask.TaskType.UploadAttribute)
                        {
                            if (rt.TaskObject != null)
                                item.SubItems.Add(String.Format("{0} : {1}", rt.Task, (rt.TaskObject as RadioNetworkEngine.RadioAttribute).DisplayCaption));
                            else
                                item.SubItems.Add(String.Format("{0}", rt.Task));
                        }
                        else 
                        {
                            item.SubItems.Add(rt.Task.ToString());
                        }
                        if (String.IsNullOrEmpty(rt.Progress))
                            item.SubItems.Add(rt.State.ToString());
                        else
                            item.SubItems.Add(String.Format("{0} : {1}", rt.State, rt.Progress));
                        item.SubItems.Add(rt.Created.ToLongTimeString());
                        // DateTime.MinValue means the time is not set yet. An empty cell is still
                        // added so that every row keeps seven subitems.
                        if (rt.Started != DateTime.MinValue)
                            item.SubItems.Add(rt.Started.ToLongTimeString());
                        else
                            item.SubItems.Add(String.Empty);
                        if (rt.Completed != DateTime.MinValue)
                            item.SubItems.Add(rt.Completed.ToLongTimeString());
                        else
                            item.SubItems.Add(String.Empty);
                        // The TaskId kept in Tag is how updates and deletes find the task again;
                        // those handlers cast it back to int.
                        item.Tag = rt.TaskId;
                        this._listView.Items.Add(item);
                        // Calling EnsureVisible on each added item leaves the view scrolled to the
                        // last row.
                        item.EnsureVisible();
                    }
                }
                _listView.EndUpdate();
            }
        }

        public void UpdateTaskState(RadioNetworkEngine.RadioTask radioTask)
        {
            MethodInvoker _invoke = delegate { this.UpdateTaskState(radioTask); };
            if (_listView.InvokeRequired)
                _listView.BeginInvoke(_invoke);
            else
            {
                _listView.BeginUpdate();
                // Diagnostic and network-scan tasks are not patched. Otherwise the rows are
                // searched one by one until the TaskId matches.
                if (!radioTask.IsDiag && !radioTask.IsNetworkScan)
                {
                    foreach (ListViewItem item in _listView.Items)
                    {
                        if ((int)item.Tag == radioTask.TaskId)
                        {
                            this.UpdateListViewItemDisplay(radioTask.State, item);
                            // This lookup assumes DisplayIndex matches the order in which
                            // ReloadTaskView added the subitems. For example, State is the fourth
                            // column, so it is subitem 3.
                            if (String.IsNullOrEmpty(radioTask.Progress))
                                item.SubItems[colState.DisplayIndex].Text = radioTask.State.ToString();
                            else
                                item.SubItems[colState.DisplayIndex].Text = String.Format("{0} : {1}", radioTask.State, radioTask.Progress);
                            // Started and Completed are only overwritten once they are set, so a
                            // blank cell stays blank until then.
                            if (radioTask.Started != DateTime.MinValue)
                                item.SubItems[colStarted.DisplayIndex].Text = radioTask.Started.ToLongTimeString();
                            if (radioTask.Completed != DateTime.MinValue)
                                item.SubItems[colCompleted.DisplayIndex].Text = radioTask.Completed.ToLongTimeString();
                            break;
                        }
                    }
                }
                _listView.EndUpdate();
            }
        }
        /// <summary>
        /// Processing rows turn bold, Processed rows green, and Failed or Aborted rows red. Every
        /// state except Processing restores the list's regular font.
        /// </summary>
        private void UpdateListViewItemDisplay(RadioNetworkEngine.RadioTask.TaskState state, ListViewItem lvi)
        {
            if (state == RadioNetworkEngine.RadioTask.TaskState.Processing)
            {
                // A row is scrolled into view only while its font style still equals the list's
                // style, that is, the first time it turns bold. Later progress updates on a bold
                // row do not scroll again.
                if (lvi.Font.Style.CompareTo(_listView.Font.Style) == 0)
                    lvi.EnsureVisible();
                Font boldFont = new Font(lvi.Font, FontStyle.Bold);
                lvi.Font = boldFont;
            }
            else if (state == RadioNetworkEngine.RadioTask.TaskState.Processed)
            {
                lvi.ForeColor = Color.Green;
                lvi.Font = _listView.Font;
            }
            else if (state == RadioNetworkEngine.RadioTask.TaskState.Failed || state == RadioNetworkEngine.RadioTask.TaskState.Aborted)
            {
                lvi.ForeColor = Color.Red;
                lvi.Font = _listView.Font;
            }
            else
            {
                lvi.Font = _listView.Font;
            }
        }

        /// <summary>
        /// Each selected task is deleted through the main form by its id, and the view is then
        /// rebuilt once for the whole batch.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in _listView.SelectedItems)
                {
                    _mainForm.DeleteTask((int)item.Tag);
                }
                ReloadTaskView();
            }
        }

        private void deleteProcessedTasksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool removed = false;
            lock (_radioTasks)
            {
                // Iterating backwards keeps RemoveAt from shifting rows not yet visited. For
                // example, with three tasks where indices 1 and 2 are Processed, index 2 is
                // removed, then index 1, and index 0 is untouched.
                for (int I = _radioTasks.Count - 1; I >= 0; I--)
                {
                    if (_radioTasks[I].State == RadioNetworkEngine.RadioTask.TaskState.Processed)
                    {
                        _radioTasks.RemoveAt(I);
                        removed = true;
                    }
                }
            }
            // The view is rebuilt only when at least one task was removed.
            if (removed)
                ReloadTaskView();
        }

        private void toolStripButtonPlayPause_Click(object sender, EventArgs e)
        {
            // ToggleTaskRun returns the new running state. The button then shows the action the
            // next click will take: a pause icon while running, a play icon while stopped.
            bool running = _mainForm.ToggleTaskRun();
            if (running)
            {
                toolStripButtonPlayPause.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Pause_icon;
                toolStripButtonPlayPause.ToolTipText = "Pause the task scheduler";
            }
            else
            {
                toolStripButtonPlayPause.Image = global::DalleTro.RadioNetworkEditor.Properties.Resources.Aqua_Play_icon;
                toolStripButtonPlayPause.ToolTipText = "Run the task scheduler";
            }
        }

        private void _listView_MouseUp(object sender, MouseEventArgs e)
        {
            // Hides Delete when no row is selected. Delete Processed Tasks stays visible because
            // it does not depend on the selection.
            deleteToolStripMenuItem.Visible = (_listView.SelectedItems.Count > 0);
        }

        private void _listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a single selection is synced. The row's device ID text is matched against each
            // task's radio ID, and the first match's radio is selected in the explorer.
            if (_listView.SelectedItems.Count == 1)
            {
                ListViewItem item = _listView.SelectedItems[0];
                lock (_radioTasks)
                {
                    foreach (RadioNetworkEngine.RadioTask rt in _radioTasks)
                    {
                        if (rt.Radio.ID == item.Text)
                        {
                            _mainForm._RadioNetworkPackExplorer._SelectObject(rt.Radio);
                            break;
                        }
                    }
                }
            }
        }

        private void dtpDelayStart_ValueChanged(object sender, EventArgs e)
        {
            // An unchecked picker sends DateTime.MinValue, which stands for "no delayed start";
            // otherwise the chosen time is passed on.
            if (dtpDelayStart.Checked)
                _mainForm.DelayStart = dtpDelayStart.Value;
            else
                _mainForm.DelayStart = DateTime.MinValue;
        }
    }
}
