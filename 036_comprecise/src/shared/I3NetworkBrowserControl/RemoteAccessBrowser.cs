using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using com.precise.shared.logger;

namespace com.precise.shared.I3NetworkBrowserControl
{
    /// <summary>
    /// Browses the drives, folders and files of a remote Windows server through its administrative
    /// shares (\\server\C$\...), after connecting to the server with the given user and password.
    /// Item paths are the server's own paths (C:\dir), as the user picks them.
    /// </summary>
    public class RemoteAccessBrowser : TreeScaner
    {
        private const int RESOURCETYPE_DISK = 1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope = 0;
            public int dwType = RESOURCETYPE_DISK;
            public int dwDisplayType = 0;
            public int dwUsage = 0;
            public string lpLocalName = null;
            public string lpRemoteName = null;
            public string lpComment = null;
            public string lpProvider = null;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NETRESOURCE netResource, string password, string username, int flags);

        private string m_strServerName = "";
        private string m_strUserName = "";
        private string m_strPassword = "";
        private string m_strPath = "";
        private bool m_connected = false;

        public string ServerName
        {
            get { return m_strServerName; }
            set { m_strServerName = value; m_connected = false; }
        }

        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; m_connected = false; }
        }

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; m_connected = false; }
        }

        public string Path
        {
            get { return m_strPath; }
            set { m_strPath = value; }
        }

        /// <summary>
        /// A failure is logged and returns what was collected so far, as the other browsers do.
        /// </summary>
        protected override ArrayList getChildItemsFromNode(TreeNode node, bool bShowFiles, Filter filter)
        {
            ArrayList listTemp = new ArrayList();
            try
            {
                Connect();
                FileItem fileItem = (FileItem)node.Tag;
                string ROOT_TYPE = fileItem.rootType;

                // "/" is the server itself, which lists the drives that are shared.
                if (fileItem.Path.Equals("/"))
                {
                    for (char letter = 'A'; letter <= 'Z'; letter++)
                    {
                        string drive = letter + ":";
                        if (Directory.Exists(ToShare(drive + "\\")))
                        {
                            listTemp.Add(new FileItem(drive, drive + "\\", drive, "Drive", ROOT_TYPE, (int)enumI3ImageListItems.ILI_Drive, (int)enumI3ImageListItems.ILI_Drive));
                        }
                    }
                    return listTemp;
                }

                foreach (string subdir in Directory.GetDirectories(ToShare(fileItem.Path)))
                {
                    string subName = System.IO.Path.GetFileName(subdir);
                    listTemp.Add(new FileItem(subName, ServerPath(fileItem.Path, subName), subName, "Folder", ROOT_TYPE, (int)enumI3ImageListItems.ILI_Folder, (int)enumI3ImageListItems.ILI_Folder));
                }

                if (bShowFiles)
                {
                    foreach (string file in Directory.GetFiles(ToShare(fileItem.Path)))
                    {
                        string fileName = System.IO.Path.GetFileName(file);
                        if (filter.IsInFilter(fileName) == false)
                        {
                            continue;
                        }
                        listTemp.Add(new FileItem(fileName, ServerPath(fileItem.Path, fileName), fileName, "File", ROOT_TYPE, (int)enumI3ImageListItems.ILI_File, (int)enumI3ImageListItems.ILI_File));
                    }
                }
            }
            catch (Exception ex)
            {
                clsLogger.log("RemoteAccessBrowser:getChildItemsFromNode() failed in catch block", clsLogger.LogLevels.Severe, ex);
            }
            return listTemp;
        }

        /// <summary>
        /// Connects once to the server's IPC$ share with the credentials; without a user the
        /// current logon is used.
        /// </summary>
        private void Connect()
        {
            if (m_connected || m_strUserName == null || m_strUserName.Length == 0)
            {
                return;
            }
            NETRESOURCE resource = new NETRESOURCE();
            resource.lpRemoteName = @"\\" + m_strServerName + @"\IPC$";
            int result = WNetAddConnection2(resource, m_strPassword, m_strUserName, 0);
            clsLogger.log("RemoteAccessBrowser: connection to " + resource.lpRemoteName + " returned " + result, clsLogger.LogLevels.Info);
            m_connected = true;
        }

        /// <summary>
        /// The administrative share path of a server path: C:\dir becomes \\server\C$\dir.
        /// </summary>
        private string ToShare(string serverPath)
        {
            return @"\\" + m_strServerName + @"\" + serverPath.Replace(":", "$");
        }

        private static string ServerPath(string parentPath, string name)
        {
            return parentPath.EndsWith("\\") ? parentPath + name : parentPath + "\\" + name;
        }
    }
}
