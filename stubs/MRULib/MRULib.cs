// Stand-in for MRULib (most-recently-used file list), written for this project.
// Keeps the recent files in HKEY_CURRENT_USER\<registryPath>\MRU (mono keeps its own
// registry) and lists them in the given submenu; clicking one calls
// IMRUClient.OpenMRUFile on the owner form.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MRULib
{
    public interface IMRUClient
    {
        void OpenMRUFile(string fileName);
    }

    public class MRUManager
    {
        Form owner;
        MenuItem menu;
        string keyPath;
        readonly List<string> files = new List<string>();
        int maxLength = 10, maxDisplay = 40;

        public int MaxMRULength
        {
            get { return maxLength; }
            set { maxLength = Math.Max(1, value); Trim(); Refresh(); }
        }

        public int MaxDisplayNameLength
        {
            get { return maxDisplay; }
            set { maxDisplay = Math.Max(10, value); Refresh(); }
        }

        /// <param name="owner">the form receiving OpenMRUFile; must implement IMRUClient</param>
        /// <param name="recentFilesMenu">the submenu to fill with the recent files</param>
        /// <param name="registryPath">key under HKEY_CURRENT_USER</param>
        public void Initialize(Form owner, MenuItem recentFilesMenu, string registryPath)
        {
            if (!(owner is IMRUClient)) throw new ArgumentException("The owner form must implement IMRUClient.", "owner");
            this.owner = owner;
            menu = recentFilesMenu;
            keyPath = registryPath.TrimEnd('\\') + "\\MRU";
            Load();
            Refresh();
        }

        public void Add(string file)
        {
            if (string.IsNullOrEmpty(file)) return;
            files.RemoveAll(f => string.Equals(f, file, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, file);
            Trim();
            Save();
            Refresh();
        }

        public void Remove(string file)
        {
            if (files.RemoveAll(f => string.Equals(f, file, StringComparison.OrdinalIgnoreCase)) == 0) return;
            Save();
            Refresh();
        }

        void Trim() { if (files.Count > maxLength) files.RemoveRange(maxLength, files.Count - maxLength); }

        void Load()
        {
            files.Clear();
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
                {
                    if (key == null) return;
                    for (int i = 1; ; i++)
                    {
                        string f = key.GetValue("File" + i) as string;
                        if (f == null) break;
                        if (f.Length > 0) files.Add(f);
                    }
                }
            }
            catch (Exception) { } // no registry: start with an empty list
            Trim();
        }

        void Save()
        {
            if (keyPath == null) return;
            try
            {
                Registry.CurrentUser.DeleteSubKey(keyPath, false);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
                    for (int i = 0; i < files.Count; i++) key.SetValue("File" + (i + 1), files[i]);
            }
            catch (Exception) { } // list is still kept for this run
        }

        void Refresh()
        {
            if (menu == null) return;
            menu.MenuItems.Clear();
            for (int i = 0; i < files.Count; i++)
            {
                string file = files[i];
                var item = new MenuItem((i + 1) + " " + Shorten(file));
                item.Click += delegate { ((IMRUClient)owner).OpenMRUFile(file); };
                menu.MenuItems.Add(item);
            }
            menu.Enabled = files.Count > 0;
        }

        /// <summary>Shortens a path to MaxDisplayNameLength by putting "..." in place of middle directories.</summary>
        string Shorten(string path)
        {
            if (path.Length <= maxDisplay) return path;
            int cut = path.LastIndexOfAny(new[] { '\\', '/' });
            string name = cut >= 0 ? path.Substring(cut) : path;
            if (name.Length + 3 >= maxDisplay) return "..." + name.Substring(name.Length - (maxDisplay - 3));
            return path.Substring(0, maxDisplay - 3 - name.Length) + "..." + name;
        }
    }
}
