using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// ListView (Details view) that hosts controls in its cells, e.g. a bar in an RSSI cell.
    /// A control follows the item it was put on, not a row number, so inserting, removing or
    /// sorting rows keeps it on its cell; it is moved whenever the list paints, scrolls, is
    /// resized, or its columns change, and hidden while its cell is out of sight (under the
    /// header, in a column of width 0, or scrolled away). The list owns the controls: removing
    /// one disposes it. Clicking one selects its row and reaches the list's mouse handlers.
    /// </summary>
    public class ListViewEmbed : ListView
    {
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_PAINT = 0x000F;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_MOUSEHWHEEL = 0x020E;

        private class EmbeddedControl
        {
            public Control Control;
            public ListViewItem Item;
            public int Column;
        }

        /// <summary>
        /// There is one entry per control. A cell holds at most one control, because
        /// AddEmbeddedControl removes the one already there.
        /// </summary>
        private readonly List<EmbeddedControl> m_embeddedControls = new List<EmbeddedControl>();

        //Mono draws the items on a child control of its own and scrolls it without a message to
        //the ListView. That control hosts the embedded ones (above the items, clipped to them);
        //it, the scroll bars, the header and the BeginUpdate flag are found by their field
        //names. On .NET they don't exist: the controls are children of the list itself, moved
        //on its Win32 messages.
        private static readonly FieldInfo s_monoUpdating = GetListViewField("updating");
        /// <summary>
        /// This stays null on .NET, and Host is then the list itself.
        /// </summary>
        private Control m_monoItemControl;
        private ScrollBar m_monoHScroll;
        private ScrollBar m_monoVScroll;
        private Control m_monoHeader;

        //Mono paints its item control, and fails, when a child of it changes while the list is
        //between BeginUpdate and EndUpdate: controls removed then are disposed afterwards
        private readonly List<Control> m_controlsToDispose = new List<Control>();

        /// <summary>
        /// A value of -1 means not measured yet; a font change resets it.
        /// </summary>
        private int m_headerHeight = -1;
        /// <summary>
        /// This guards against re-entry: moving or showing controls can raise paint and layout
        /// messages that lead back into PositionControls.
        /// </summary>
        private bool m_positioning = false;
        /// <summary>
        /// At most one deferred placement is queued at a time.
        /// </summary>
        private bool m_positionPending = false;

        public ListViewEmbed()
            : base()
        {
            // On .NET the fields are not found and nothing is hooked.
            HookMonoParts();
        }

        #region Embedded controls

        /// <summary>
        /// Puts a control in a cell; a control already in that cell is removed
        /// </summary>
        public void AddEmbeddedControl(Control c, int col, int row)
        {
            if (c == null)
                throw new ArgumentNullException("c");
            if (col < 0 || col >= Columns.Count)
                throw new ArgumentOutOfRangeException("col");
            if (row < 0 || row >= Items.Count)
                throw new ArgumentOutOfRangeException("row");

            ListViewItem item = Items[row];

            Control old = GetEmbeddedControl(item, col);
            // Putting the same control in the same cell again does not dispose it.
            if (old != null && old != c)
                RemoveEmbeddedControl(old);

            // A control already embedded elsewhere moves to the new cell. It keeps its single
            // entry and its single set of handlers.
            EmbeddedControl ec = m_embeddedControls.Find(delegate(EmbeddedControl x) { return x.Control == c; });
            if (ec == null)
            {
                ec = new EmbeddedControl();
                ec.Control = c;
                m_embeddedControls.Add(ec);

                c.MouseClick += new MouseEventHandler(EmbeddedControl_MouseClick);
                c.MouseDoubleClick += new MouseEventHandler(EmbeddedControl_MouseDoubleClick);
            }
            ec.Item = item;
            ec.Column = col;

            // While Mono is between BeginUpdate and EndUpdate, changing a child of its item
            // control fails, so placement waits.
            if (IsMonoUpdating)
                PositionControlsLater();
            else
                PositionControl(ec, GetHeaderBottom(), GetViewArea());
        }

        /// <summary>
        /// Control in the cell of an item and column, null if none
        /// </summary>
        public Control GetEmbeddedControl(ListViewItem lvi, int col)
        {
            if (lvi == null)
                return null;

            foreach (EmbeddedControl ec in m_embeddedControls)
            {
                if (ec.Item == lvi && ec.Column == col)
                    return ec.Control;
            }
            return null;
        }

        /// <summary>
        /// Removes and disposes a control put in a cell
        /// </summary>
        public void RemoveEmbeddedControl(Control c)
        {
            if (c == null)
                return;

            // The loop runs backwards so RemoveAt does not shift entries still to visit. It stops
            // at the first match, since a control has only one entry.
            for (int i = m_embeddedControls.Count - 1; i >= 0; i--)
            {
                if (m_embeddedControls[i].Control == c)
                {
                    RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes and disposes the controls of a row (call it before removing the row)
        /// </summary>
        public void RemoveEmbeddedControl(int row)
        {
            // Rows out of range are ignored. The item is found by row index, which is why this
            // must be called before the row goes.
            if (row < 0 || row >= Items.Count)
                return;

            ListViewItem item = Items[row];
            for (int i = m_embeddedControls.Count - 1; i >= 0; i--)
            {
                if (m_embeddedControls[i].Item == item)
                    RemoveAt(i);
            }
        }

        /// <summary>
        /// Removes and disposes all the controls put in cells
        /// </summary>
        public void ClearEmbeddedControls()
        {
            // Layout is suspended so that removing many children does not lay the host out once
            // per control.
            Host.SuspendLayout();
            for (int i = m_embeddedControls.Count - 1; i >= 0; i--)
            {
                RemoveAt(i);
            }
            Host.ResumeLayout(false);
        }

        /// <summary>
        /// To call after a row was inserted at row: the controls below it move down with their
        /// items (controls follow their items, so only their places change)
        /// </summary>
        public void UpdateEmbeddedRowNum(int row)
        {
            PositionControlsLater();
        }

        private void RemoveAt(int index)
        {
            EmbeddedControl ec = m_embeddedControls[index];
            m_embeddedControls.RemoveAt(index);

            // A new delegate with the same target and method removes the one added in
            // AddEmbeddedControl.
            ec.Control.MouseClick -= new MouseEventHandler(EmbeddedControl_MouseClick);
            ec.Control.MouseDoubleClick -= new MouseEventHandler(EmbeddedControl_MouseDoubleClick);

            // A control never added to the host, because its placement was still pending, has no
            // parent and can be disposed at once.
            if (IsMonoUpdating && ec.Control.Parent != null)
            {
                m_controlsToDispose.Add(ec.Control);
                PositionControlsLater();
            }
            else
            {
                DisposeControl(ec.Control);
            }
        }

        private static void DisposeControl(Control c)
        {
            if (c.Parent != null)
                c.Parent.Controls.Remove(c);
            c.Dispose();
        }

        /// <summary>
        /// Parent of the embedded controls
        /// </summary>
        private Control Host
        {
            get { return m_monoItemControl ?? this; }
        }

        #endregion

        #region Placing

        /// <summary>
        /// Moves every control onto its cell, and drops those whose item left the list
        /// </summary>
        private void PositionControls()
        {
            // The flag is cleared first so that a change during this pass can queue another one.
            m_positionPending = false;

            // A BeginInvoke queued before disposal can still run afterwards.
            if (m_positioning || IsDisposed)
                return;

            if (IsMonoUpdating)
            {
                //placed when EndUpdate repaints the list (a re-post here would run on and on while it updates)
                return;
            }

            m_positioning = true;
            try
            {
                // Disposals put off during Mono's update are done now that the update is over.
                foreach (Control c in m_controlsToDispose)
                {
                    DisposeControl(c);
                }
                m_controlsToDispose.Clear();

                //items removed from the list without their controls
                for (int i = m_embeddedControls.Count - 1; i >= 0; i--)
                {
                    // An item removed from the list no longer reports this list. Its controls are
                    // removed and disposed here.
                    if (m_embeddedControls[i].Item.ListView != this)
                        RemoveAt(i);
                }

                if (m_embeddedControls.Count > 0)
                {
                    // The header bottom and view area are computed once for all the controls.
                    int headerBottom = GetHeaderBottom();
                    Rectangle viewArea = GetViewArea();
                    foreach (EmbeddedControl ec in m_embeddedControls)
                    {
                        PositionControl(ec, headerBottom, viewArea);
                    }
                }
            }
            finally
            {
                m_positioning = false;
            }
        }

        /// <summary>
        /// Places the controls once the current changes are done (many can come at once)
        /// </summary>
        private void PositionControlsLater()
        {
            if (m_positionPending || (m_embeddedControls.Count == 0 && m_controlsToDispose.Count == 0))
                return;

            // BeginInvoke needs a handle. Without one, nothing is queued, and OnHandleCreated
            // places the controls later.
            if (IsHandleCreated && !IsDisposed)
            {
                m_positionPending = true;
                BeginInvoke(new MethodInvoker(PositionControls));
            }
        }

        private void PositionControl(EmbeddedControl ec, int headerBottom, Rectangle viewArea)
        {
            Rectangle rc = Rectangle.Empty;
            // Only the Details view has cells; in any other view the controls are hidden.
            bool visible = View == View.Details && ec.Item.ListView == this && ec.Column < Columns.Count;

            if (visible)
            {
                rc = GetCellBounds(ec.Item, ec.Column);

                // A row even partly under the header is hidden completely rather than drawn over
                // the header. A column of width 0 gives an empty rectangle and is hidden too.
                visible = rc.Width > 0 && rc.Height > 0
                    && rc.Top >= headerBottom
                    && rc.Top < viewArea.Bottom
                    && rc.Right > viewArea.Left
                    && rc.Left < viewArea.Right;
            }

            if (visible)
            {
                //inside the cell's grid lines, in the host's coordinates
                rc.Inflate(-1, -1);
                if (Host != this)
                    rc.Offset(-Host.Left, -Host.Top);
                // Bounds and Visible are set only when they change, so unchanged controls raise no
                // layout or paint that would come back here.
                if (ec.Control.Bounds != rc)
                    ec.Control.Bounds = rc;
            }

            if (ec.Control.Visible != visible)
                ec.Control.Visible = visible;

            // A control is added to the host at its first placement and brought in front of the
            // items.
            if (ec.Control.Parent != Host)
            {
                Host.Controls.Add(ec.Control);
                ec.Control.BringToFront();
            }
        }

        /// <summary>
        /// Bounds of a cell in client coordinates: the row of the item, the column's place
        /// in display order
        /// </summary>
        private Rectangle GetCellBounds(ListViewItem item, int col)
        {
            Rectangle row;
            try
            {
                // Bounds can throw while the list has not laid its items out yet.
                row = item.Bounds;
            }
            catch (Exception)
            {
                //no item places yet: try again after the current changes
                PositionControlsLater();
                return Rectangle.Empty;
            }

            int left = row.Left;
            // The left edge adds up the widths of the columns shown before this one. With widths
            // 80 and 120 shown first, the third column starts at row.Left + 200.
            int colDisplayIndex = Columns[col].DisplayIndex;
            foreach (ColumnHeader ch in Columns)
            {
                if (ch.DisplayIndex < colDisplayIndex)
                    left += ch.Width;
            }

            return new Rectangle(left, row.Top, Columns[col].Width, row.Height);
        }

        /// <summary>
        /// First client row below the column header
        /// </summary>
        private int GetHeaderBottom()
        {
            if (HeaderStyle == ColumnHeaderStyle.None)
                return 0;

            if (m_monoHeader != null)
                return m_monoHeader.Visible ? m_monoHeader.Bottom : 0;

            //the first row starts right below the header when the list is not scrolled
            if (IsHandleCreated && Items.Count > 0)
            {
                ListViewItem top = TopItem;
                if (top != null && top.Index == 0 && Items[0].Bounds.Top > 0)
                    m_headerHeight = Items[0].Bounds.Top;
            }

            // Until a measurement exists, the height is estimated as the font height + 8; a 13 px
            // font gives 21.
            if (m_headerHeight < 0)
                return Font.Height + 8;
            return m_headerHeight;
        }

        /// <summary>
        /// Client area where items show (on mono, its item control: less the scroll bars)
        /// </summary>
        private Rectangle GetViewArea()
        {
            if (Host != this)
                return Host.Bounds;

            return ClientRectangle;
        }

        private bool IsMonoUpdating
        {
            get
            {
                // This is always false on .NET.
                if (m_monoItemControl == null || s_monoUpdating == null)
                    return false;

                try
                {
                    // A reflection failure counts as not updating.
                    return (bool)s_monoUpdating.GetValue(this);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private static FieldInfo GetListViewField(string name)
        {
            try
            {
                return typeof(ListView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private object GetListViewFieldValue(string name)
        {
            FieldInfo fi = GetListViewField(name);
            if (fi == null)
                return null;

            try
            {
                return fi.GetValue(this);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void HookMonoParts()
        {
            m_monoItemControl = GetListViewFieldValue("item_control") as Control;
            if (m_monoItemControl == null)
                return;

            m_monoHScroll = GetListViewFieldValue("h_scroll") as ScrollBar;
            m_monoVScroll = GetListViewFieldValue("v_scroll") as ScrollBar;
            m_monoHeader = GetListViewFieldValue("header_control") as Control;

            if (m_monoHScroll != null)
            {
                m_monoHScroll.ValueChanged += new EventHandler(MonoView_Changed);
                m_monoHScroll.VisibleChanged += new EventHandler(MonoView_Changed);
            }
            if (m_monoVScroll != null)
            {
                m_monoVScroll.ValueChanged += new EventHandler(MonoView_Changed);
                m_monoVScroll.VisibleChanged += new EventHandler(MonoView_Changed);
            }
            // Mono scrolls its item control without a message to the list, so scroll bar and size
            // events stand in for the WM_*SCROLL handling below.
            m_monoItemControl.SizeChanged += new EventHandler(MonoView_Changed);
        }

        private void MonoView_Changed(object sender, EventArgs e)
        {
            PositionControls();
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so the list has scrolled or painted before the controls
            // move.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case WM_PAINT:
                case WM_HSCROLL:
                case WM_VSCROLL:
                case WM_MOUSEWHEEL:
                case WM_MOUSEHWHEEL:
                    // Placement here is immediate rather than posted, so the controls keep up with
                    // scrolling.
                    PositionControls();
                    break;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            PositionControlsLater();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PositionControls();
        }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            base.OnColumnWidthChanging(e);
            // While a column is being dragged, its new width is not applied yet, so placement
            // waits.
            PositionControlsLater();
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            PositionControls();
        }

        protected override void OnColumnReordered(ColumnReorderedEventArgs e)
        {
            base.OnColumnReordered(e);
            //the new order is in place only after the event
            PositionControlsLater();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PositionControlsLater();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The header height depends on the font, so it is measured again.
            m_headerHeight = -1;
            PositionControlsLater();
        }

        #endregion

        #region Mouse on embedded controls

        private void EmbeddedControl_MouseClick(object sender, MouseEventArgs e)
        {
            MouseEventArgs args = SelectRowOf(sender as Control, e);
            if (args != null)
                OnMouseClick(args);
        }

        private void EmbeddedControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MouseEventArgs args = SelectRowOf(sender as Control, e);
            if (args != null)
                OnMouseDoubleClick(args);
        }

        /// <summary>
        /// Selects the row of a clicked control; the click in the list's coordinates
        /// </summary>
        private MouseEventArgs SelectRowOf(Control c, MouseEventArgs e)
        {
            EmbeddedControl ec = m_embeddedControls.Find(delegate(EmbeddedControl x) { return x.Control == c; });
            if (ec == null || ec.Item.ListView != this)
                return null;

            // Without Ctrl, only this row stays selected, as with a click on the row itself. With
            // Ctrl, the row is added to the selection.
            if ((ModifierKeys & Keys.Control) == 0)
            {
                // The rows are copied first, because SelectedItems changes as rows are deselected.
                List<ListViewItem> selected = new List<ListViewItem>();
                foreach (ListViewItem lvi in SelectedItems)
                {
                    if (lvi != ec.Item)
                        selected.Add(lvi);
                }
                foreach (ListViewItem lvi in selected)
                {
                    lvi.Selected = false;
                }
            }
            ec.Item.Selected = true;
            ec.Item.Focused = true;
            Focus();

            // The click point is converted from the control to the list, so the list's mouse
            // handlers see list coordinates.
            Point pt = PointToClient(c.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);
        }

        #endregion
    }
}
