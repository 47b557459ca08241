// Stand-in for the Crownwood.Magic library ("Magic Library"), written for this project.
// Only what RadioNetworkEditor uses; it is not the original library's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using MagicTabPage = Crownwood.Magic.Controls.TabPage;

namespace Crownwood.Magic.Collections
{
    /// <summary>A list that tells its owner about insertions and removals.</summary>
    public class NotifyingCollection<T> : IEnumerable<T> where T : class
    {
        private readonly List<T> _items = new List<T>();
        internal Action<T> Inserted;
        internal Action<T, int> Removed;
        internal Action<T[]> Cleared;

        public int Count => _items.Count;
        public T this[int index] => _items[index];

        public T Add(T value) { Insert(_items.Count, value); return value; }

        public void AddRange(T[] values)
        {
            foreach (T value in values)
                Add(value);
        }

        public void Insert(int index, T value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), value);
            Inserted?.Invoke(value);
        }

        public void Remove(T value)
        {
            int index = value == null ? -1 : _items.IndexOf(value);
            if (index >= 0) RemoveAt(index);
        }

        public void RemoveAt(int index)
        {
            T value = _items[index];
            _items.RemoveAt(index);
            Removed?.Invoke(value, index);
        }

        public void Clear()
        {
            T[] old = _items.ToArray();
            _items.Clear();
            Cleared?.Invoke(old);
        }

        public bool Contains(T value) => _items.Contains(value);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public class MenuCommandCollection : NotifyingCollection<MenuCommand>
    {
        /// <summary>The first command with this text, or null.</summary>
        public MenuCommand this[string text]
        {
            get
            {
                foreach (MenuCommand command in this)
                    if (command.Text == text) return command;
                return null;
            }
        }
    }

    public class TabPageCollection : NotifyingCollection<MagicTabPage>
    {
    }

    public class ContentCollection : NotifyingCollection<Content>
    {
        private readonly DockingManager _manager;

        internal ContentCollection(DockingManager manager) { _manager = manager; }

        /// <summary>Creates a content for the control and adds it (hidden until docked).</summary>
        public Content Add(Control control, string title, ImageList imageList, int imageIndex)
        {
            return Add(new Content(_manager, control, title, imageList, imageIndex));
        }

        /// <summary>The first content with this title, or null.</summary>
        public Content this[string title]
        {
            get
            {
                foreach (Content content in this)
                    if (content.Title == title) return content;
                return null;
            }
        }
    }
}
