// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Menus
{
    public delegate void CommandHandler(MenuCommand item);

    /// <summary>One entry of a popup menu; the text "-" makes a separator.</summary>
    public class MenuCommand
    {
        public MenuCommand(string text) : this(text, null, -1, null) { }
        public MenuCommand(string text, EventHandler clickHandler) : this(text, null, -1, clickHandler) { }

        public MenuCommand(string text, ImageList imageList, int imageIndex, EventHandler clickHandler)
        {
            Text = text ?? string.Empty;
            ImageList = imageList;
            ImageIndex = imageIndex;
            if (clickHandler != null) Click += clickHandler;
        }

        public string Text { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public ImageList ImageList { get; set; }
        public int ImageIndex { get; set; }
        public Image Image { get; set; }
        public MenuCommandCollection MenuCommands { get; } = new MenuCommandCollection();
        public bool IsSeparator => Text == "-";

        public event EventHandler Click;
        /// <summary>Raised when the sub menu of this command is about to open.</summary>
        public event CommandHandler PopupStart;

        public void PerformClick() => OnClick(EventArgs.Empty);
        public virtual void OnClick(EventArgs e) => Click?.Invoke(this, e);
        public virtual void OnPopupStart() => PopupStart?.Invoke(this);

        internal Image GetImage()
        {
            if (Image != null) return (Image)Image.Clone();
            if (ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
                return ImageList.Images[ImageIndex];
            return null;
        }
    }

    /// <summary>A popup menu shown with a ContextMenuStrip.</summary>
    public class PopupMenu
    {
        public MenuCommandCollection MenuCommands { get; } = new MenuCommandCollection();
        public VisualStyle Style { get; set; } = VisualStyle.IDE;

        /// <summary>Shows the menu at a screen point and waits until it closes; then runs the
        /// chosen command's Click handlers and returns it (null when nothing was chosen).</summary>
        public MenuCommand TrackPopup(Point screenPos)
        {
            MenuCommand chosen = null;
            var images = new List<Image>();
            using (var strip = new ContextMenuStrip())
            {
                strip.RenderMode = Style == VisualStyle.Plain ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
                AddItems(strip.Items, MenuCommands, c => chosen = c, images);
                if (strip.Items.Count > 0)
                {
                    strip.Show(screenPos);
                    while (!strip.IsDisposed && strip.Visible)
                    {
                        Application.DoEvents();
                        if (strip.Visible) Thread.Sleep(10);
                    }
                }
            }
            foreach (Image image in images)
                image.Dispose();

            chosen?.OnClick(EventArgs.Empty);
            return chosen;
        }

        private static void AddItems(ToolStripItemCollection items, MenuCommandCollection commands,
                                     Action<MenuCommand> choose, List<Image> images)
        {
            foreach (MenuCommand command in commands)
            {
                if (!command.Visible) continue;
                if (command.IsSeparator)
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                var item = new ToolStripMenuItem(command.Text) { Enabled = command.Enabled, Checked = command.Checked };
                Image image = command.GetImage();
                if (image != null)
                {
                    images.Add(image);
                    item.Image = image;
                }
                if (command.MenuCommands.Count > 0)
                {
                    MenuCommand parent = command;
                    item.DropDownOpening += (s, e) => parent.OnPopupStart();
                    AddItems(item.DropDownItems, command.MenuCommands, choose, images);
                }
                else
                {
                    MenuCommand target = command;
                    item.Click += (s, e) => choose(target);
                }
                items.Add(item);
            }
        }
    }
}
