// Stand-in for the mbrPropertyGrid library, written for the RadioNetworkEditor project.
// It is not the original library: it offers only what PropertyPanel and frmLocal use.
// Layout, top to bottom: optional title bar (Text), toolbar (Apply / Text buttons),
// scrollable rows (category headers, then caption + editor per item), help area.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Media;
using System.Windows.Forms;

namespace mbrPropertyGrid
{
    public class PropertyGrid : UserControl
    {
        public delegate void ApplyButtonPressedHandle(object sender, ref bool cancel);
        /// <summary>Raised by the toolbar's Apply button; leaving cancel false clears the items' Changed flags.</summary>
        public event ApplyButtonPressedHandle ApplyButtonPressed;

        // One displayed item: its caption label, its editor and the value last shown in the editor.
        class Row { public PropertyItemGeneric Item; public Label Caption; public Control Editor; public string Shown, List; }

        // Items and categories are kept sorted by key (keys carry ordering prefixes such as "N01_").
        readonly SortedList<string, PropertyItemCategory> _cats = new SortedList<string, PropertyItemCategory>(StringComparer.InvariantCulture);
        readonly SortedList<string, PropertyItemGeneric> _items = new SortedList<string, PropertyItemGeneric>(StringComparer.InvariantCulture);
        readonly Dictionary<PropertyItemGeneric, Row> _rows = new Dictionary<PropertyItemGeneric, Row>();
        readonly List<object> _order = new List<object>(); // header labels and rows, top to bottom

        readonly Panel _body = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.ControlLight };
        readonly Panel _help = new Panel { Dock = DockStyle.Bottom, Height = 60, Padding = new Padding(3) };
        readonly Label _helpCaption = new Label { Dock = DockStyle.Top, Height = 17 };
        readonly Label _helpText = new Label { Dock = DockStyle.Fill };
        readonly Panel _title = new Panel { Dock = DockStyle.Top, Height = 20 };
        readonly ToolStrip _toolbar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        readonly ToolStripButton _apply = new ToolStripButton("Apply");
        readonly ToolStripButton _showText = new ToolStripButton("Text");
        readonly Font _bold = new Font(Control.DefaultFont, FontStyle.Bold);

        PropertyItemGeneric _selected;
        bool _applyVisible = true, _showTextVisible = true, _toolbarVisible = true, _textVisible = true, _helpVisible = true;
        bool _showAsCategory = true, _rebuildPending, _rebuilding;
        int _columnWidth = 100, _rowsHeight = 19, _version, _builtVersion = -1, _editDepth;
        Color _textBack = SystemColors.ActiveCaption, _gradStart = SystemColors.ActiveCaption, _gradFinish = SystemColors.GradientActiveCaption;
        bool _gradient;

        public PropertyGrid()
        {
            _helpCaption.Font = _bold;
            _help.Controls.Add(_helpText);
            _help.Controls.Add(_helpCaption);
            _apply.Click += (s, e) => OnApply();
            _showText.CheckOnClick = true;
            _showText.CheckedChanged += (s, e) => TextVisible = _showText.Checked;
            _toolbar.Items.AddRange(new ToolStripItem[] { _apply, _showText });
            _title.Paint += PaintTitle;
            _title.Resize += (s, e) => _title.Invalidate();
            _body.SizeChanged += (s, e) => LayoutRows();
            _body.MouseDown += (s, e) => RaiseMouseDown(_body, e);
            Controls.Add(_body);    // docking order: fill first, then bottom, then the top bars
            Controls.Add(_help);
            Controls.Add(_title);
            Controls.Add(_toolbar);
            UpdateChrome();
        }

        // ---------------------------------------------------------------- appearance properties

        public bool ButtonApplyVisible { get => _applyVisible; set { _applyVisible = value; UpdateChrome(); } }
        public bool ButtonShowTextVisible { get => _showTextVisible; set { _showTextVisible = value; UpdateChrome(); } }
        /// <summary>The toolbar shows only while it has a visible button.</summary>
        public bool ToolbarVisible { get => _toolbarVisible; set { _toolbarVisible = value; UpdateChrome(); } }
        /// <summary>Title bar showing Text on the TextBackground colours.</summary>
        public bool TextVisible { get => _textVisible; set { _textVisible = value; UpdateChrome(); } }
        public bool HelpVisible { get => _helpVisible; set { _helpVisible = value; UpdateChrome(); } }
        public int ColumnWidth { get => _columnWidth; set { _columnWidth = Math.Max(10, value); LayoutRows(); } }
        public int RowsHeight { get => _rowsHeight; set { _rowsHeight = Math.Max(8, value); StructureChanged(); } }
        /// <summary>True groups rows under category headers; false lists all items by key.</summary>
        public bool ShowItemsAsCategory { get => _showAsCategory; set { _showAsCategory = value; StructureChanged(); } }
        public Color TextBackgroundColor { get => _textBack; set { _textBack = value; _title.Invalidate(); } }
        public bool TextBackgroundColorIsGradient { get => _gradient; set { _gradient = value; _title.Invalidate(); } }
        public Color TextBackgroundGradientColorStart { get => _gradStart; set { _gradStart = value; _title.Invalidate(); } }
        public Color TextBackgroundGradientColorFinish { get => _gradFinish; set { _gradFinish = value; _title.Invalidate(); } }
        /// <summary>Kept for the designer code; this stand-in writes no trace log.</summary>
        public bool TraceLogEnabled { get; set; }

        public override string Text { get => base.Text; set { base.Text = value; _title.Invalidate(); } }

        void UpdateChrome()
        {
            _apply.Visible = _applyVisible;
            _showText.Visible = _showTextVisible;
            _showText.Checked = _textVisible;
            _toolbar.Visible = _toolbarVisible && (_applyVisible || _showTextVisible);
            _title.Visible = _textVisible;
            _help.Visible = _helpVisible;
        }

        void PaintTitle(object sender, PaintEventArgs e)
        {
            Rectangle rc = _title.ClientRectangle;
            if (rc.Width <= 0 || rc.Height <= 0) return;
            using (Brush b = _gradient ? new LinearGradientBrush(rc, _gradStart, _gradFinish, LinearGradientMode.Horizontal)
                                       : (Brush)new SolidBrush(_textBack))
                e.Graphics.FillRectangle(b, rc);
            TextRenderer.DrawText(e.Graphics, Text, _bold, rc, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        // ---------------------------------------------------------------- items

        public int ItemsCount => _items.Count;
        public PropertyItemGeneric GetItemByIndex(int index) => _items.Values[index];
        public string GetItemKeyByIndex(int index) => _items.Keys[index];
        /// <summary>The item added with this key, or null.</summary>
        public PropertyItemGeneric this[string key] => _items.TryGetValue(key, out PropertyItemGeneric item) ? item : null;

        public void ItemsClear()
        {
            foreach (PropertyItemGeneric item in _items.Values) item.Owner = null;
            _items.Clear();
            _cats.Clear();
            _selected = null;
            StructureChanged();
            ShowHelp();
        }

        public void CategoryAdd(string key, PropertyItemCategory category)
        {
            _cats[key] = category;
            StructureChanged();
        }

        /// <summary>Adds an item under a category key; an item already added with the same key is replaced.</summary>
        public void ItemAdd(string categoryKey, string key, PropertyItemGeneric item)
        {
            if (_items.TryGetValue(key, out PropertyItemGeneric old)) old.Owner = null;
            item.Owner = this;
            item.CategoryKey = categoryKey ?? "";
            _items[key] = item;
            StructureChanged();
        }

        public PropertyItemGeneric SelectedItem
        {
            get => _selected;
            set
            {
                PropertyItemGeneric previous = _selected;
                _selected = value;
                if (previous != null && _rows.TryGetValue(previous, out Row p)) SyncRow(p, false);
                if (value != null && _rows.TryGetValue(value, out Row r)) { SyncRow(r, false); _body.ScrollControlIntoView(r.Caption); }
                ShowHelp();
            }
        }

        void ShowHelp()
        {
            _helpCaption.Text = _selected?.HelpCaption ?? "";
            _helpText.Text = _selected?.HelpText ?? "";
        }

        /// <summary>Brings the rows up to date: rebuilds them when items, categories or visibility
        /// changed, otherwise refreshes every editor from its item. Safe to call from any thread.</summary>
        public void RefreshControl(bool redraw)
        {
            if (IsHandleCreated && InvokeRequired) { BeginInvoke((Action)(() => RefreshControl(redraw))); return; }
            if (_builtVersion != _version)
            {
                if (_editDepth > 0) ScheduleRebuild(); // never dispose an editor inside its own event
                else Rebuild();
            }
            else foreach (Row r in _rows.Values) SyncRow(r, false);
            if (redraw) Invalidate(true);
        }

        public void ScrollToBottom()
        {
            if (IsHandleCreated && (InvokeRequired || _rebuildPending)) { BeginInvoke((Action)ScrollToBottom); return; }
            _body.AutoScrollPosition = new Point(0, _body.DisplayRectangle.Height);
        }

        // Called by items when a property changes; layout changes rebuild the rows later.
        internal void OnItemTouched(PropertyItemGeneric item, bool layout)
        {
            if (layout) { StructureChanged(); return; }
            if (IsHandleCreated && InvokeRequired) return; // other threads call RefreshControl afterwards
            if (_rows.TryGetValue(item, out Row r)) SyncRow(r, false);
            if (item == _selected) ShowHelp();
        }

        void StructureChanged()
        {
            _version++;
            ScheduleRebuild();
        }

        void ScheduleRebuild()
        {
            if (_rebuildPending || !IsHandleCreated || IsDisposed) return;
            _rebuildPending = true;
            BeginInvoke((Action)(() =>
            {
                _rebuildPending = false;
                if (!IsDisposed && _builtVersion != _version) Rebuild();
            }));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_builtVersion != _version) Rebuild();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing) _bold.Dispose();
        }

        // ---------------------------------------------------------------- rows

        void Rebuild()
        {
            _builtVersion = _version;
            Point scroll = _body.AutoScrollPosition;
            PropertyItemGeneric focused = _rows.Values.FirstOrDefault(r => r.Editor.ContainsFocus)?.Item;
            _rebuilding = true;
            _body.SuspendLayout();
            try
            {
                Control[] old = _body.Controls.Cast<Control>().ToArray();
                _body.Controls.Clear();
                foreach (Control c in old) c.Dispose();
                _rows.Clear();
                _order.Clear();
                _body.AutoScrollPosition = Point.Empty;

                int tab = 0;
                foreach (string catKey in GroupKeys())
                {
                    PropertyItemGeneric[] items = _items.Values.Where(i => i.Visible && (catKey == null || i.CategoryKey == catKey)).ToArray();
                    if (items.Length == 0) continue;
                    if (catKey != null)
                    {
                        string caption = _cats.TryGetValue(catKey, out PropertyItemCategory cat) ? cat.Caption : catKey;
                        var header = new Label { Text = caption, Font = _bold, BackColor = SystemColors.Control, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
                        header.MouseDown += (s, e) => RaiseMouseDown(header, e);
                        _order.Add(header);
                        _body.Controls.Add(header);
                    }
                    foreach (PropertyItemGeneric item in items) AddRow(item, tab++);
                }
            }
            finally
            {
                _rebuilding = false;
            }
            LayoutRows();
            _body.ResumeLayout();
            _body.AutoScrollPosition = new Point(-scroll.X, -scroll.Y);
            ShowHelp();
            if (focused != null && _rows.TryGetValue(focused, out Row again) && again.Editor.CanFocus) again.Editor.Focus();
        }

        // Category keys in display order (null = one group without header).
        IEnumerable<string> GroupKeys()
        {
            if (!_showAsCategory) return new string[] { null };
            var keys = new SortedSet<string>(_cats.Keys, StringComparer.InvariantCulture);
            foreach (PropertyItemGeneric item in _items.Values) keys.Add(item.CategoryKey ?? "");
            return keys;
        }

        void AddRow(PropertyItemGeneric item, int tab)
        {
            var row = new Row { Item = item };
            row.Caption = new Label { Text = "  " + item.Caption, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            var drop = item as PropertyItemDropDownList;
            if (drop != null)
            {
                var cb = new ComboBox { FlatStyle = FlatStyle.Flat, IntegralHeight = false,
                    DropDownStyle = drop.DropDownStyle == DropDownStyleType.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
                cb.SelectionChangeCommitted += (s, e) => Commit(row, cb.SelectedItem as string ?? cb.Text, true);
                if (cb.DropDownStyle == ComboBoxStyle.DropDown) cb.Leave += (s, e) => Commit(row, cb.Text, false);
                row.Editor = cb;
            }
            else row.Editor = new TextBox { BorderStyle = BorderStyle.FixedSingle };
            row.Editor.TabIndex = tab;
            row.Editor.PreviewKeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) e.IsInputKey = true; };
            row.Editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { Commit(row, row.Editor.Text, false); e.SuppressKeyPress = true; }
                else if (e.KeyCode == Keys.Escape) { SyncRow(row, true); e.SuppressKeyPress = true; }
            };
            if (row.Editor is TextBox) row.Editor.Leave += (s, e) => Commit(row, row.Editor.Text, false);
            row.Editor.Enter += (s, e) => { if (!_rebuilding) SelectedItem = item; };
            row.Editor.MouseDown += (s, e) => RowMouseDown(row, row.Editor, e);
            row.Caption.MouseDown += (s, e) => RowMouseDown(row, row.Caption, e);
            _rows[item] = row;
            _order.Add(row);
            _body.Controls.Add(row.Caption);
            _body.Controls.Add(row.Editor);
            SyncRow(row, true);
        }

        // Places headers and rows from top to bottom in the scrolled panel.
        void LayoutRows()
        {
            if (_rebuilding) return;
            int h = Math.Max(_rowsHeight, Font.Height + 8), y = _body.AutoScrollPosition.Y;
            // Full width, less the vertical scrollbar when the rows overflow (so no horizontal scrollbar).
            int width = _body.Width - (_order.Count * (h + 1) > _body.Height ? SystemInformation.VerticalScrollBarWidth : 0);
            width = Math.Max(_columnWidth + 20, width);
            _body.SuspendLayout();
            int left = _columnWidth + 1;
            foreach (object o in _order)
            {
                if (!(o is Row r)) ((Control)o).SetBounds(0, y, width, h);
                else
                {
                    r.Caption.SetBounds(0, y, _columnWidth, h);
                    r.Editor.SetBounds(left, y + Math.Max(0, (h - r.Editor.Height) / 2), width - left, r.Editor.Height);
                }
                y += h + 1;
            }
            _body.ResumeLayout();
        }

        // Copies the item's state into its row. The text of a focused editor the user is typing in
        // is kept unless the item's value changed meanwhile (or force is set).
        void SyncRow(Row r, bool force)
        {
            PropertyItemGeneric it = r.Item;
            bool selected = it == _selected, locked = !it.Enabled || it.ReadOnly;
            r.Caption.BackColor = selected ? SystemColors.Highlight : SystemColors.Window;
            r.Caption.ForeColor = selected ? SystemColors.HighlightText
                : !it.Valid ? Color.Red : !it.Enabled ? SystemColors.GrayText : SystemColors.WindowText;
            string value = it.ValueString;
            if (r.Editor is ComboBox cb)
            {
                var drop = (PropertyItemDropDownList)it;
                if (r.List != drop.DropDownList)
                {
                    cb.Items.Clear();
                    cb.Items.AddRange(drop.Options);
                    r.List = drop.DropDownList;
                    force = true;
                }
                cb.Enabled = !locked;
                cb.ForeColor = it.Valid ? SystemColors.WindowText : Color.Red;
                if (force || value != r.Shown || !cb.ContainsFocus)
                {
                    int index = drop.ValueIndex;
                    if (cb.SelectedIndex != index) cb.SelectedIndex = index;
                    if (cb.DropDownStyle == ComboBoxStyle.DropDown && cb.Text != value) cb.Text = value;
                }
            }
            else
            {
                var tb = (TextBox)r.Editor;
                tb.ReadOnly = locked; // read-only rather than disabled: the text can still be selected
                tb.BackColor = locked ? SystemColors.Control : SystemColors.Window;
                tb.ForeColor = !it.Valid ? Color.Red : !it.Enabled ? SystemColors.GrayText : SystemColors.WindowText;
                if ((force || value != r.Shown || !tb.Focused) && tb.Text != value) tb.Text = value;
            }
            r.Shown = value;
        }

        // Hands text the user entered to the item; rejected text is replaced by the current value.
        void Commit(Row r, string text, bool picked)
        {
            PropertyItemGeneric it = r.Item;
            if (_rebuilding || it.Owner != this || !_rows.TryGetValue(it, out Row current) || current != r) return;
            if (!it.Enabled || it.ReadOnly || (!picked && text == r.Shown)) return;
            _editDepth++;
            try { if (!it.CommitUserText(text)) SystemSounds.Beep.Play(); }
            finally { _editDepth--; }
            if (!r.Editor.IsDisposed) SyncRow(r, true);
        }

        void CommitAll()
        {
            foreach (Row r in _rows.Values.ToArray())
                if (r.Editor is TextBox || (r.Editor is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.DropDown))
                    Commit(r, r.Editor.Text, false);
        }

        void OnApply()
        {
            CommitAll();
            bool cancel = false;
            ApplyButtonPressed?.Invoke(this, ref cancel);
            if (!cancel) foreach (PropertyItemGeneric item in _items.Values) item.Changed = false;
        }

        void RowMouseDown(Row r, Control source, MouseEventArgs e)
        {
            SelectedItem = r.Item;
            if (e.Button == MouseButtons.Left && source == r.Caption && r.Editor.CanFocus) r.Editor.Focus();
            RaiseMouseDown(source, e);
            if (e.Button == MouseButtons.Right && source == r.Editor)
            {
                // Let a context menu set by the MouseDown handlers on a parent show over the editor too.
                ContextMenuStrip menu = null;
                for (Control c = this; c != null && menu == null; c = c.Parent) menu = c.ContextMenuStrip;
                r.Editor.ContextMenuStrip = menu;
            }
        }

        // Raises the grid's own MouseDown (after SelectedItem was updated), in grid coordinates.
        void RaiseMouseDown(Control source, MouseEventArgs e)
        {
            Point p = PointToClient(source.PointToScreen(e.Location));
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
        }
    }
}
