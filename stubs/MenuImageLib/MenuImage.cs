// Stand-in for Chris.Beckett.MenuImageLib.MenuImage, written for this project.
// Makes each menu item given to SetMenuImage owner-drawn and paints it as
// image (from ImageList, by index) + text + shortcut; "-" items are drawn as separators.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Chris.Beckett.MenuImageLib
{
    public class MenuImage : Component
    {
        const int ImageColumn = 22, Gap = 6, SeparatorHeight = 7;
        readonly Dictionary<MenuItem, string> images = new Dictionary<MenuItem, string>();

        public MenuImage(IContainer container) { if (container != null) container.Add(this); }

        public ImageList ImageList { get; set; }

        /// <summary>Shows image number <paramref name="imageIndex"/> of ImageList (null or "" for none) on the item.</summary>
        public void SetMenuImage(MenuItem item, string imageIndex)
        {
            if (item == null) return;
            if (!images.ContainsKey(item))
            {
                item.MeasureItem += OnMeasureItem;
                item.DrawItem += OnDrawItem;
            }
            images[item] = imageIndex;
            item.OwnerDraw = true;
        }

        public string GetMenuImage(MenuItem item) { string s; return images.TryGetValue(item, out s) ? s : null; }

        Image ImageOf(MenuItem item)
        {
            int i;
            string s = GetMenuImage(item);
            if (ImageList == null || !int.TryParse(s, out i) || i < 0 || i >= ImageList.Images.Count) return null;
            return ImageList.Images[i];
        }

        static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        static bool IsTopLevel(MenuItem item) { return item.Parent is MainMenu; }

        static string ShortcutText(MenuItem item)
        {
            if (!item.ShowShortcut || item.Shortcut == Shortcut.None) return "";
            return TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)(int)item.Shortcut);
        }

        void OnMeasureItem(object sender, MeasureItemEventArgs e)
        {
            var item = (MenuItem)sender;
            if (item.Text == "-") { e.ItemHeight = SeparatorHeight; e.ItemWidth = 10; return; }
            using (var fmt = new StringFormat { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show })
            {
                Font font = SystemFonts.MenuFont;
                SizeF text = e.Graphics.MeasureString(item.Text ?? "", font, PointF.Empty, fmt);
                if (IsTopLevel(item)) { e.ItemWidth = (int)text.Width + 4; e.ItemHeight = (int)text.Height + 4; return; }
                string sc = ShortcutText(item);
                float scw = sc.Length > 0 ? e.Graphics.MeasureString(sc, font).Width + 3 * Gap : 0;
                e.ItemWidth = ImageColumn + Gap + (int)Math.Ceiling(text.Width + scw) + Gap + 12; // 12: room for the submenu arrow
                e.ItemHeight = Math.Max((int)text.Height + 6, ImageColumn);
            }
        }

        void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            var item = (MenuItem)sender;
            Graphics g = e.Graphics;
            Rectangle r = e.Bounds;
            bool selected = (e.State & DrawItemState.Selected) != 0 && item.Enabled;
            g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Menu, r);
            if (item.Text == "-")
            {
                int y = r.Top + r.Height / 2;
                g.DrawLine(SystemPens.ControlDark, r.Left + ImageColumn, y, r.Right - 2, y);
                g.DrawLine(SystemPens.ControlLightLight, r.Left + ImageColumn, y + 1, r.Right - 2, y + 1);
                return;
            }
            Color fore = !item.Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : SystemColors.MenuText;
            Font font = SystemFonts.MenuFont;
            using (var brush = new SolidBrush(fore))
            using (var fmt = new StringFormat { HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show, LineAlignment = StringAlignment.Center })
            {
                if (IsTopLevel(item)) { fmt.Alignment = StringAlignment.Center; g.DrawString(item.Text, font, brush, r, fmt); return; }
                Image img = ImageOf(item);
                var box = new Rectangle(r.Left + (ImageColumn - 16) / 2, r.Top + (r.Height - 16) / 2, 16, 16);
                if (img != null)
                {
                    if (item.Enabled) g.DrawImage(img, box);
                    else ControlPaint.DrawImageDisabled(g, img, box.X, box.Y, SystemColors.Menu);
                }
                else if (item.Checked)
                    ControlPaint.DrawMenuGlyph(g, box, item.RadioCheck ? MenuGlyph.Bullet : MenuGlyph.Checkmark, fore, Color.Transparent);
                var textRect = new RectangleF(r.Left + ImageColumn + Gap, r.Top, r.Width - ImageColumn - 2 * Gap - 12, r.Height);
                g.DrawString(item.Text, font, brush, textRect, fmt);
                string sc = ShortcutText(item);
                if (sc.Length > 0) { fmt.Alignment = StringAlignment.Far; g.DrawString(sc, font, brush, textRect, fmt); }
                // Windows adds the submenu arrow itself; mono's menus leave it to the owner-draw code
                if (item.IsParent && OnMono)
                    ControlPaint.DrawMenuGlyph(g, new Rectangle(r.Right - 14, r.Top + (r.Height - 10) / 2, 10, 10), MenuGlyph.Arrow, fore, Color.Transparent);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (MenuItem item in images.Keys) { item.MeasureItem -= OnMeasureItem; item.DrawItem -= OnDrawItem; }
                images.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
