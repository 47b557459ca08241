/*
 * Describes one folder by its backslash-separated full path, split into parent path and last
 * segment, plus whether it is shown and its display color; marked serializable for .NET
 * serialization.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable]
    public class FolderObject
    {
        private string m_parent;
        private string m_folderName;
        private string m_fullPath;
        private bool m_visible;
        private System.Drawing.Color m_color;
        
        /// <summary>
        /// Splits on backslashes: for A\B\C the loop builds \A\B, Substring(1) drops the leading
        /// backslash to give parent A\B, and the name is C. Color keeps its default value here,
        /// while the three-argument constructor sets Transparent.
        /// </summary>
        public FolderObject(string fullPath) {
            m_fullPath = fullPath;
            m_parent = string.Empty;

            string[] names = fullPath.Split('\\');
            // Checked before the segment count because splitting an empty string still yields one
            // element.
            if (fullPath.Length == 0)
            {
                m_folderName = string.Empty;
            }
            else if (names.Length == 1)
            {
                m_folderName = fullPath;
            }
            else {
                for (int index = 0; index < names.Length-1; index++)
                {
                    m_parent = string.Format("{0}\\{1}", m_parent, names[index]);
                }
                m_parent = m_parent.Substring(1);
                m_folderName = names[names.Length - 1];
            }
            m_visible = true;
        }
        /// <summary>
        /// Stores the three parts as given, without checking that parent and name agree with
        /// fullPath.
        /// </summary>
        public FolderObject(string parent, string folderName, string fullPath)
        {
            m_parent = parent;
            m_folderName = folderName;
            m_fullPath = fullPath;
            m_visible = true;
            m_color = System.Drawing.Color.Transparent;
        }
        public string Parent { 
            get{return m_parent;}
        }
        public string FolderName { 
            get{return m_folderName;}
        }
        public string FullPath {
            get { return m_fullPath; }
        }
        public bool Visible { 
            get { return m_visible;}
            set { m_visible = value;}
        }
        public System.Drawing.Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }
}
