/*
 * Fills a file browser tree from the local machine. The virtual root "/" expands to the drives,
 * and any other node expands to its subfolders and, if asked, to files that pass the filter. Each
 * node's Tag must hold a FileItem, whose Path and root type drive the listing and are copied to
 * the children. The class also offers the local host name for display.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using com.precise.shared.logger;

namespace com.precise.shared.I3NetworkBrowserControl
{
    public class LocalApiBrowser : com.precise.shared.I3NetworkBrowserControl.TreeScaner
    {
        private String m_strServerName = "";
        /// <summary>
        /// The host name is cached in m_strServerName. If the lookup fails, the failure is logged
        /// and the previous value is returned, which starts as "".
        /// </summary>
        public String GetServerName()
        {
            try
            {
                m_strServerName = System.Net.Dns.GetHostName();
            }
            catch (Exception ex)
            {
                clsLogger.log("LocalApiBrowser:GetServerName() failed in catch block", clsLogger.LogLevels.Severe, ex);
            }

            return m_strServerName;
        }

        public String ServerName
        {
            get
            {
                return m_strServerName;
            }
            set
            {
                m_strServerName = value;
            }
        }

        /// <summary>
        /// Returns a list of FileItem children for node. If any step throws, the error is logged
        /// and the items gathered so far are returned, so a listing may be partial or empty.
        /// </summary>
        protected override ArrayList getChildItemsFromNode(TreeNode node, bool bShowFiles, Filter filter)
        {
            ArrayList listTemp = new ArrayList();

            try
            {
                FileItem fileItemParent = null;
                string PARENT_FILE_TYPE = "";
                string PARENT_PATH = "";

                if (node.Parent != null)
                {
                    //Get parent
                    fileItemParent = (FileItem)node.Parent.Tag;
                    PARENT_FILE_TYPE = fileItemParent.fileType;
                    PARENT_PATH = fileItemParent.Path;
                }

                FileItem fileItem = (FileItem)node.Tag;
                string FILE_TYPE = fileItem.fileType;
                string PATH = fileItem.Path;
                string ROOT_TYPE = fileItem.rootType;

                // "/" is the virtual root above all drives, not a real folder.
                if (PATH.Equals("/"))
                {
                    //System drive
                    DriveInfo[] allDrives = DriveInfo.GetDrives();
                    foreach (DriveInfo d in allDrives)
                    {
                        // For a drive named "D:\" this yields "(D:)".
                        string DriveLetter = "(" + d.Name.Split('\\')[0] + ")";
                        string Displayname = DriveLetter;

                        if(d.DriveType == DriveType.CDRom){
                            // CD drives get a fixed "CD Drive (D:)" label, and their volume label
                            // is never read.
                            Displayname = "CD Drive " + DriveLetter;
                        }else{
                            try
                            {
                                // Reading VolumeLabel throws when a drive is not ready. The name
                                // then stays just the letter, such as "(E:)", and the next drive
                                // is still listed.
                                Displayname = d.VolumeLabel + " " + DriveLetter;
                            }
                            catch (Exception ex)
                            {
                                clsLogger.log("ignoring get label failure", clsLogger.LogLevels.Info, ex);
                            }
                        }
                        // The image indexes passed to FileItem set apart drives, folders and
                        // files.
                        FileItem fileItemChild = new FileItem(Displayname, d.Name, d.Name.Split('\\')[0], "Drive", ROOT_TYPE, (int)enumI3ImageListItems.ILI_Drive, (int)enumI3ImageListItems.ILI_Drive);
                        listTemp.Add(fileItemChild);
                    }


                    return listTemp;
                }

                string[] subNodes = Directory.GetDirectories(PATH);
                foreach (string subdir in subNodes)
                {
                    // Keeps the text after the last backslash, so "C:\Program Files\App" gives
                    // "App".
                    string subName = subdir.Substring(subdir.LastIndexOf("\\") + 1);

                    FileItem fileItemChild = new FileItem(subName, subdir, subName, "Folder", ROOT_TYPE, (int)enumI3ImageListItems.ILI_Folder, (int)enumI3ImageListItems.ILI_Folder);
                    listTemp.Add(fileItemChild);
                }

                // Folders are always listed. Files are added only when bShowFiles is set, and the
                // filter is consulted only then.
                if (bShowFiles)
                {
                    subNodes = Directory.GetFiles(PATH);

                    foreach (string subdir in subNodes)
                    {
                        if (filter.IsInFilter(subdir) == false)
                        {
                            continue;
                        }
                        string subName = subdir.Substring(subdir.LastIndexOf("\\") + 1);
                        FileItem fileItemChild = new FileItem(subName, subdir, subName, "File", ROOT_TYPE, (int)enumI3ImageListItems.ILI_File, (int)enumI3ImageListItems.ILI_File);
                        listTemp.Add(fileItemChild);
                    }
                }

                return listTemp;
            }
            catch (Exception ex)
            {
                clsLogger.log("LocalApiBrowser:getChildItemsFromNode() failed in catch block", clsLogger.LogLevels.Severe, ex);
            }

            return listTemp;
        }
    }
}
