/*
 * Lists the children of a tree node by reading an FTP directory. TreeScaner declares the abstract
 * child lookup and wraps it so that a non-null result is sorted in place. FtpBrowser opens one
 * connection on its first lookup, using the stored server, user and password, and then asks the
 * handler to list the folder named by the node's FileItem path. The handler reports each entry to
 * onDirList, which filters the entry and appends a FileItem to m_arrList. The show-files flag,
 * filter, current path and list are fields shared by the lookup and the callback, and the lookup
 * returns that same list object.
 */
using com.precise.shared.logger;
using System;


namespace com.precise.shared.I3NetworkBrowserControl
{
    public abstract class TreeScaner
    {
        /// <summary>
        /// Implementations return the items under the node, or null when there is nothing to
        /// return.
        /// </summary>
        protected abstract System.Collections.ArrayList getChildItemsFromNode(System.Windows.Forms.TreeNode node, bool bShowFiles, Filter filter);

        public System.Collections.ArrayList getChildItemsFromNodeSorted(System.Windows.Forms.TreeNode node, bool bShowFiles, Filter filter)
        {
            System.Collections.ArrayList arrList = getChildItemsFromNode(node, bShowFiles, filter);
            // A null result is passed back unsorted. Sort uses the default comparer, so the items
            // must be comparable with one another or Sort throws.
            if (arrList != null)
            {
                arrList.Sort();
            }

            return arrList;
        }
    }
    
    public class FtpBrowser : TreeScaner
    {
        /// <summary>
        /// The credentials are read only when the first lookup opens the connection. Changing them
        /// after that has no effect on the handler that is already open.
        /// </summary>
        public FtpBrowser(string servername, string username, string password)
            : this() 
        {
            m_strServerName = servername;
            m_strUserName = username;
            m_strPassword = password;
        }

        /// <summary>
        /// Created on the first lookup and kept for the object's lifetime, so later lookups reuse
        /// one connection.
        /// </summary>
        private com.precise.shared.ftphandler.clsFTPHandler objFTPHandler = null;

        /// <summary>
        /// Replaced by a new list on each lookup and filled entry by entry from onDirList.
        /// </summary>
        private System.Collections.ArrayList m_arrList = null;
        private bool m_bShowFiles = true;
        /// <summary>
        /// Path of the folder being listed; onDirList builds each child's path from it.
        /// </summary>
        private string m_currentPath = "/";
        private string m_strServerName = "";
        private string m_strUserName = "";
        private string m_strPassword = "";
        private Filter m_filter;

        public FtpBrowser()
        {
            
        }

        /// <summary>
        /// Closes the connection only if a lookup ever created the handler.
        /// </summary>
        ~FtpBrowser()
        {
            if (objFTPHandler != null)
              objFTPHandler.CloseConnection();
        }

        protected override System.Collections.ArrayList getChildItemsFromNode(System.Windows.Forms.TreeNode node, bool bShowFiles, Filter filter)
        {
            try
            {
                // If OpenConnection fails, the lookup returns null, and
                // getChildItemsFromNodeSorted passes that null on.
                if (objFTPHandler == null)
                {
                    objFTPHandler = new com.precise.shared.ftphandler.clsFTPHandler(m_strServerName, m_strUserName, m_strPassword, new com.precise.shared.ftphandler.clsFTPHandler.DirListCallback(onDirList));

                    bool blnOpened = objFTPHandler.OpenConnection();

                    if (blnOpened == false)
                        return null;
                }
                    
                // These fields are set before the query so the callback reads this call's
                // settings. The list is fresh, so entries from an earlier folder are not mixed in.
                m_bShowFiles = bShowFiles;
                m_filter = filter;
                m_arrList = new System.Collections.ArrayList();

                // The node's Tag must hold a FileItem. Any other value makes the cast throw, which
                // the catch below handles.
                FileItem file = (FileItem)node.Tag;
                m_currentPath = file.Path;

                objFTPHandler.QueryDirectory(m_currentPath);
            }
            catch (Exception ex)
            {
                // The error is logged and then shown in a box with a single Cancel button. The
                // inner exception's message is used when there is one. The method then still
                // returns m_arrList.
                clsLogger.log("FtpBrowser:getChildItemsFromNode() failed in catch block", clsLogger.LogLevels.Severe, ex);

                // Precise Message Box
                string strMsgTitle = "Precise Error Message";
                String msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                System.Windows.Forms.ListView lvButtons = new System.Windows.Forms.ListView();
                lvButtons.Items.Add("Cancel", "btn1");
                com.precise.shared.message.clsMessage clsMsg = new com.precise.shared.message.clsMessage();
                clsMsg.Show(msg, strMsgTitle, lvButtons, com.precise.shared.message.MessageBoxExIcon.Error, null);
            }

                return m_arrList;
        }

        /// <summary>
        /// Called once per directory entry; strDirEntry is the raw listing line and strFileName is
        /// the entry's name.
        /// </summary>
        private void onDirList(string strDirEntry, string strFileName, bool blnIsDir, long lFileSize, string strFileTime)
        {
            int nIcon = (int)enumI3ImageListItems.ILI_Folder;
            int nSelIcon = (int)enumI3ImageListItems.ILI_Folder;
            string strItemType = "Folder";

            try
            {
                // A file is dropped when files are hidden or when the filter rejects its name, so
                // m_filter must be set whenever files are shown. Only files that pass both checks
                // get the file icons and type.
                if (!blnIsDir)
                {
                    if (!m_bShowFiles)
                        return;

                    if (!m_filter.IsInFilter(strFileName))
                        return;

                    nIcon = (int)enumI3ImageListItems.ILI_File;
                    nSelIcon = (int)enumI3ImageListItems.ILI_File;
                    strItemType = "File";
                }
                else
                {
                    // The self and parent entries are never added as folders.
                    if ((strFileName == ".") || (strFileName == ".."))
                        return;
                }

                // For example, the current path "/" gives "/docs" for an entry named docs, and
                // "/pub" gives "/pub/docs". This avoids a double slash at the root.
                string strTemp = (m_currentPath == "/") ? "" : m_currentPath;
                string strPath = strTemp + "/";
                string strLinkOf;


                // A listing line starting with 'l' is a symbolic link. The path uses the text
                // after " -> ", as is when absolute, else relative to the current folder.
                if (strDirEntry.IndexOf('l') == 0)
                {
                    strLinkOf = strDirEntry.Substring((strDirEntry.IndexOf(" -> ") + 4));
                    if (strLinkOf.StartsWith("/"))
                        strPath = strLinkOf;
                    else
                        strPath += strLinkOf;


                    // Only the part after the last slash is kept as the display name.
                    strFileName = strFileName.Substring(strFileName.LastIndexOf('/') + 1);
                }
                else
                {
                    strPath += strFileName;
                }

                // Every item gets "Root" in this argument, whatever its depth.
                FileItem item = new FileItem(strFileName, strPath, strFileName, strItemType, 
                        "Root", nIcon, nSelIcon);

                m_arrList.Add(item);
            }
            catch (Exception ex)
            {
                // A failing entry is logged and skipped, and later entries are still processed.
                clsLogger.log("FtpBrowser:onDirList() failed in catch block", clsLogger.LogLevels.Severe, ex);
            }
        }

        /// <summary>
        /// These credentials take effect only if they are set before the first lookup.
        /// </summary>
        public string ServerName
        {
            get { return m_strServerName; }
            set { m_strServerName = value; }
        }
        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }
        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }
    }
}
