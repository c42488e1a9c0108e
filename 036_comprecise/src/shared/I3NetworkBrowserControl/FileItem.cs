/*
 * Holds one drive, folder or file entry of a browsed tree as values fixed by the constructor, and
 * orders entries so that non-files come before files, then by shown name.
 */
using System;

namespace com.precise.shared.I3NetworkBrowserControl
{
    /// <summary>
    /// One entry of a browsed tree (drive, folder or file): what the node shows, the path it
    /// stands for and its icons. Lists of items sort drives and folders before files, then by
    /// shown name.
    /// </summary>
    public class FileItem : IComparable
    {
        private string m_displayName;
        private string m_path;
        private string m_name;
        /// <summary>
        /// Only the exact, case-sensitive string "File" marks a file when sorting; any other value
        /// sorts with drives and folders.
        /// </summary>
        private string m_fileType;
        private string m_rootType;
        private int m_imageIndex;
        private int m_selectedImageIndex;

        public FileItem(string displayName, string path, string name, string fileType, string rootType, int imageIndex, int selectedImageIndex)
        {
            m_displayName = displayName;
            m_path = path;
            m_name = name;
            m_fileType = fileType;
            m_rootType = rootType;
            m_imageIndex = imageIndex;
            m_selectedImageIndex = selectedImageIndex;
        }

        public string DisplayName
        {
            get { return m_displayName; }
        }

        public string Path
        {
            get { return m_path; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public string fileType
        {
            get { return m_fileType; }
        }

        public string rootType
        {
            get { return m_rootType; }
        }

        public int ImageIndex
        {
            get { return m_imageIndex; }
        }

        public int SelectedImageIndex
        {
            get { return m_selectedImageIndex; }
        }

        public int CompareTo(object obj)
        {
            FileItem other = (FileItem)obj;
            // false sorts before true, so a "Folder" against a "File" gives false.CompareTo(true)
            // = -1 and the folder comes first.
            int result = (m_fileType == "File").CompareTo(other.m_fileType == "File");
            if (result != 0)
            {
                return result;
            }
            // Ties between two files or two non-files fall back to the shown name, ordinal and
            // ignoring case.
            return String.Compare(m_displayName, other.m_displayName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
