// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// Docks contents in zones along the sides of a container. Zones are placed in the container's
    /// z-order after InnerControl (so it fills what they leave) and before OuterControl (so it stays
    /// outside them); the first zone created is the outermost.
    /// </summary>
    public class DockingManager
    {
        public delegate void ContentHandler(Content c, EventArgs cea);
        public delegate void ContextMenuHandler(PopupMenu pm, CancelEventArgs cea);
        public delegate void TabControlCreatedHandler(Crownwood.Magic.Controls.TabControl tabControl);

        /// <summary>Raised when a content becomes visible.</summary>
        public event ContentHandler ContentShown;
        /// <summary>Raised when a content is hidden.</summary>
        public event ContentHandler ContentHidden;
        /// <summary>Raised before the caption context menu shows; may change or cancel it.</summary>
        public event ContextMenuHandler ContextMenu;
        /// <summary>Raised for each tab control the manager creates.</summary>
        public event TabControlCreatedHandler TabControlCreated;

        private const int ConfigVersion = 1;
        private readonly List<Zone> _zones = new List<Zone>(); // outermost first
        private Control _inner, _outer;

        public DockingManager(ContainerControl container, VisualStyle vs)
        {
            Container = container ?? throw new ArgumentNullException(nameof(container));
            Style = vs;
            Contents = new ContentCollection(this);
        }

        public ContainerControl Container { get; }
        public VisualStyle Style { get; set; }
        public ContentCollection Contents { get; }

        public Control InnerControl
        {
            get => _inner;
            set { _inner = value; ReorderZones(); }
        }

        public Control OuterControl
        {
            get => _outer;
            set { _outer = value; ReorderZones(); }
        }

        /// <summary>Docks the content in a new zone on the given side, sized from its DisplaySize.</summary>
        public WindowContent AddContentWithState(Content c, State state)
        {
            // Asking for State.Floating throws here, whereas the Magic library shows the content
            // in a floating window.
            if (state == State.Floating)
                throw new NotSupportedException("The Crownwood.Magic stand-in does not float contents.");
            Zone zone = NewZone(state);
            zone.Extent = state == State.DockLeft || state == State.DockRight ? c.DisplaySize.Width : c.DisplaySize.Height;
            return AddContentToZone(c, zone, 0);
        }

        /// <summary>Puts the content in a new window at the given position within the zone.</summary>
        public WindowContent AddContentToZone(Content c, Zone z, int index)
        {
            var window = new WindowContent(this);
            z.InsertWindow(index, window);
            return AddContentToWindowContent(c, window);
        }

        /// <summary>Adds the content as another tab of the window.</summary>
        public WindowContent AddContentToWindowContent(Content c, WindowContent wc)
        {
            Detach(c);
            wc.AddContent(c);
            SetVisible(c, true, false);
            return wc;
        }

        public void ShowContent(Content c)
        {
            if (c == null || c.VisibleFlag) return;
            // A content whose last state was Floating comes back docked on the left here, because
            // this stub cannot float it; the Magic library restores it floating.
            if (c.ParentWindowContent == null)
                AddContentWithState(c, c.LastState == State.Floating ? State.DockLeft : c.LastState);
            else
                SetVisible(c, true, true);
        }

        public void HideContent(Content c)
        {
            if (c != null && c.VisibleFlag) SetVisible(c, false, false);
        }

        public void ShowAllContents()
        {
            foreach (Content c in Contents.ToList()) ShowContent(c);
        }

        public void HideAllContents()
        {
            foreach (Content c in Contents.ToList()) HideContent(c);
        }

        /// <summary>The layout: zones (side, size), their windows and which contents they show.</summary>
        public byte[] SaveConfigToArray()
        {
            using (var stream = new MemoryStream())
            using (var w = new BinaryWriter(stream))
            {
                w.Write("Crownwood.Magic stand-in layout");
                w.Write(ConfigVersion);
                w.Write(_zones.Count);
                foreach (Zone zone in _zones)
                {
                    w.Write((int)zone.State);
                    w.Write(zone.Extent);
                    w.Write(zone.Windows.Count);
                    foreach (WindowContent window in zone.Windows)
                    {
                        w.Write(window.Weight);
                        w.Write(window.SelectedContent?.Title ?? string.Empty);
                        w.Write(window.Contents.Count);
                        foreach (Content c in window.Contents)
                        {
                            w.Write(c.Title);
                            w.Write(c.VisibleFlag);
                        }
                    }
                }
                w.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Restores a layout from SaveConfigToArray; contents it does not name are hidden.
        /// ContentShown/ContentHidden are raised for the contents whose visibility changed.</summary>
        public void LoadConfigFromArray(byte[] data)
        {
            if (data == null) return;
            var zones = new List<(State state, int extent, List<(double weight, string selected, List<(string title, bool visible)> contents)> windows)>();
            using (var r = new BinaryReader(new MemoryStream(data)))
            {
                r.ReadString();
                if (r.ReadInt32() != ConfigVersion) throw new InvalidDataException("Unknown docking layout version.");
                for (int zc = r.ReadInt32(); zc > 0; zc--)
                {
                    var zone = ((State)r.ReadInt32(), r.ReadInt32(), new List<(double, string, List<(string, bool)>)>());
                    for (int wc = r.ReadInt32(); wc > 0; wc--)
                    {
                        var window = (r.ReadDouble(), r.ReadString(), new List<(string, bool)>());
                        for (int cc = r.ReadInt32(); cc > 0; cc--)
                            window.Item3.Add((r.ReadString(), r.ReadBoolean()));
                        zone.Item3.Add(window);
                    }
                    zones.Add(zone);
                }
            }

            Dictionary<Content, bool> before = Contents.ToDictionary(c => c, c => c.VisibleFlag);
            Container.SuspendLayout();
            try
            {
                foreach (Content c in Contents)
                {
                    c.ParentWindowContent?.RemoveContent(c);
                    c.VisibleFlag = false;
                }
                foreach (Zone zone in _zones)
                {
                    Container.Controls.Remove(zone);
                    zone.Dispose();
                }
                _zones.Clear();

                var placed = new HashSet<Content>();
                foreach (var zoneConfig in zones)
                {
                    // Floating zones in a saved layout are skipped here, and their contents stay
                    // hidden unless another zone names them; the Magic library restores floating
                    // windows instead.
                    if (zoneConfig.state == State.Floating) continue;
                    Zone zone = NewZone(zoneConfig.state);
                    zone.Extent = zoneConfig.extent;
                    foreach (var windowConfig in zoneConfig.windows)
                    {
                        var found = new List<(Content content, bool visible)>();
                        foreach (var (title, visible) in windowConfig.contents)
                        {
                            Content c = Contents.FirstOrDefault(x => x.Title == title && !placed.Contains(x));
                            if (c == null) continue;
                            placed.Add(c);
                            found.Add((c, visible));
                        }
                        if (found.Count == 0) continue;
                        var window = new WindowContent(this) { Weight = windowConfig.weight };
                        zone.InsertWindow(zone.Windows.Count, window);
                        foreach (var (c, visible) in found)
                        {
                            window.AddContent(c);
                            c.VisibleFlag = visible;
                        }
                        window.UpdatePages();
                        Content selected = window.Contents.FirstOrDefault(x => x.Title == windowConfig.selected);
                        if (selected != null) window.SelectContent(selected);
                    }
                    if (zone.Windows.Count == 0) RemoveZone(zone);
                }
            }
            finally
            {
                Container.ResumeLayout(true);
            }

            foreach (KeyValuePair<Content, bool> pair in before)
                if (pair.Key.VisibleFlag != pair.Value)
                    (pair.Key.VisibleFlag ? ContentShown : ContentHidden)?.Invoke(pair.Key, EventArgs.Empty);
        }

        internal void OnTabControlCreated(Crownwood.Magic.Controls.TabControl tabControl) => TabControlCreated?.Invoke(tabControl);

        /// <summary>Caption context menu: one checked entry per content, then Show All / Hide All.</summary>
        internal void ShowContextMenu(Point screenPos)
        {
            var pm = new PopupMenu { Style = Style };
            foreach (Content c in Contents)
            {
                Content target = c;
                pm.MenuCommands.Add(new MenuCommand(c.Title, (s, e) =>
                {
                    if (target.VisibleFlag) HideContent(target); else ShowContent(target);
                }) { Checked = c.VisibleFlag });
            }
            pm.MenuCommands.Add(new MenuCommand("-"));
            pm.MenuCommands.Add(new MenuCommand("Show All", (s, e) => ShowAllContents()));
            pm.MenuCommands.Add(new MenuCommand("Hide All", (s, e) => HideAllContents()));
            var cea = new CancelEventArgs();
            ContextMenu?.Invoke(pm, cea);
            if (!cea.Cancel) pm.TrackPopup(screenPos);
        }

        private void SetVisible(Content c, bool visible, bool select)
        {
            bool was = c.VisibleFlag;
            c.VisibleFlag = visible;
            WindowContent window = c.ParentWindowContent;
            if (window != null)
            {
                window.UpdatePages();
                if (visible && select) window.SelectContent(c);
            }
            if (was != visible)
                (visible ? ContentShown : ContentHidden)?.Invoke(c, EventArgs.Empty);
        }

        // Takes the content out of its window; an emptied window and zone go away.
        private void Detach(Content c)
        {
            WindowContent window = c.ParentWindowContent;
            if (window == null) return;
            window.RemoveContent(c);
            window.UpdatePages();
            if (window.Contents.Count > 0) return;
            Zone zone = window.ParentZone;
            zone?.RemoveWindow(window);
            window.Dispose();
            if (zone != null && zone.Windows.Count == 0) RemoveZone(zone);
        }

        private Zone NewZone(State state)
        {
            var zone = new Zone(state);
            _zones.Add(zone);
            Container.Controls.Add(zone);
            ReorderZones();
            return zone;
        }

        private void RemoveZone(Zone zone)
        {
            _zones.Remove(zone);
            Container.Controls.Remove(zone);
            zone.Dispose();
        }

        // Docking lays out a container's children from the last one to the first, so the zones go
        // just before OuterControl (innermost zone first) and InnerControl before all of them.
        private void ReorderZones()
        {
            Control.ControlCollection controls = Container.Controls;
            for (int i = _zones.Count - 1; i >= 0; i--)
            {
                Zone zone = _zones[i];
                int index = controls.GetChildIndex(zone, false);
                if (index < 0) continue;
                if (_outer != null && controls.Contains(_outer))
                {
                    int outerIndex = controls.GetChildIndex(_outer);
                    controls.SetChildIndex(zone, index > outerIndex ? outerIndex : outerIndex - 1);
                }
                else
                {
                    controls.SetChildIndex(zone, controls.Count - 1);
                }
            }
            if (_inner != null && controls.Contains(_inner))
            {
                int first = _zones.Select(z => controls.GetChildIndex(z, false)).Where(i => i >= 0).DefaultIfEmpty(-1).Min();
                if (first >= 0 && controls.GetChildIndex(_inner) > first)
                    controls.SetChildIndex(_inner, first);
            }
        }
    }
}
