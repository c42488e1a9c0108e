/*
 * Shows folders, and files if asked, from the local machine, a remote Windows host, an FTP server
 * or an agent proxy in a TreeView, loading each level only when it is needed. One of the four open
 * methods must run first. It clears the tree, stores the show-files flag and the filter, records
 * which source is in use, and adds a root node tagged with a FileItem whose Path is "/". It then
 * fetches the root's children and walks the optional start folder one level at a time. Each
 * non-file child gets a placeholder node; AfterExpand swaps it for real children from the browser
 * of the current source. Every selection is reported through OnTreeSelectHandler as file or
 * not-file.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.I3NetworkBrowserControl
{
    public partial class I3NetworkBrowserControl : System.Windows.Forms.TreeView
    {
        /// <summary>
        /// From lcoal PC to any one on the network
        /// </summary>
        public string servername;
        /// <summary>
        /// must be defined when we connect to unix or remote windows
        /// </summary>
        public string username;
        /// <summary>
        /// must be defined when we connect to unix or remote windows
        /// </summary>
        public string password;
        /// <summary>
        /// Passed to every child fetch to say whether file items are listed with folders; each open
        /// method overwrites it, and later expansions reuse it.
        /// </summary>
        private bool m_bShowFiles = true;
        /// <summary>
        /// One Filter instance is shared by all sources; each open method overwrites its filter
        /// string, so the filter also applies to every later expansion.
        /// </summary>
        private Filter m_filter = null;
        /// <summary>
        /// Selects which browser AfterExpand asks for children; TVT_BA is the agent browser. Expansion
        /// relies on an open method having run first, because that method is what creates or
        /// updates the matching browser.
        /// </summary>
        private enumI3TreeViewType I3TreeViewType = enumI3TreeViewType.TVT_LOCAL;//local file,ftp,winRemote
        /// <summary>
        /// Only the browser that matches I3TreeViewType is used on expansion. The agent browser is
        /// created once and reused, while the other three are replaced with a new instance on each
        /// open.
        /// </summary>
        private RemoteAccessBrowser RemoteAccessBrowser1 = null;
        private LocalApiBrowser LocalApiBrowser1 = null;
        private I3AgentBrowser I3AgentBrowser1 = null;
        private FtpBrowser FtpBrowser1 = null;
        
        /// <summary>
        /// Initializes a new instance of the I3NetworkBrowserControl class
        /// </summary>
        public I3NetworkBrowserControl()
        {
            InitializeComponent();
            // Populate a default image list. We'll use this to display icons on the TV node.
            this.ImageList = LoadI3ImageList();
            // AfterSelect drives the selection event, AfterExpand does the lazy loading, and
            // AfterCollapse moves the selection onto the collapsed node.
            this.AfterSelect +=new TreeViewEventHandler(treeView_AfterSelect);
            this.AfterExpand += new TreeViewEventHandler(treeView_AfterExpand);
            this.AfterCollapse += new TreeViewEventHandler(treeView_AfterCollapse);
            m_filter = new Filter();
        }
        /// <remarks>
        /// Destroys an instance of the I3NetworkBrowserControl class
        /// </remarks>
        ~I3NetworkBrowserControl() 
        {
            RemoteAccessBrowser1 = null;
            LocalApiBrowser1 = null;
            I3AgentBrowser1 = null;
            FtpBrowser1 = null;
        }
        /// <summary>
        /// This method returns true if selected node is a folder node
        /// it returns false in any other case
        /// </summary>
        /// <returns>
        /// true if selected node is a folder node.
        /// false in any other case
        /// </returns>
        public bool isFolder()
        {
            clsLogger.log("Enter I3NetworkBrowserControl:isFolder()", clsLogger.LogLevels.Info);
            if(this.SelectedNode == null)
                return false;
            // The placeholder node has a null Tag, so selecting it gives false here; the root's
            // type is "Root", so the root is not a folder either.
            FileItem objItem = (FileItem)this.SelectedNode.Tag;
            if (objItem == null)
                return false;
            if (objItem.fileType == "Folder")
                return true;
            return false;
        }
        /// <summary>
        /// This method returns selected node type
        /// </summary>
        /// <returns>
        /// returns selected node type
        /// </returns>
        public string getItemType()
        {
            clsLogger.log("Enter I3NetworkBrowserControl:getItemType()", clsLogger.LogLevels.Info);
            if (this.SelectedNode == null)
                return "";
            FileItem objItem = (FileItem)this.SelectedNode.Tag;
            if (objItem == null)
                return "";

            // Returns "Root" for the root node and "" when nothing is selected or the node has no
            // item.
            return objItem.fileType;
        }
        /// <summary>
        /// This method returns selected node's full path
        /// </summary>
        /// <returns>
        /// returns selected node's full path
        /// </returns>
        public string getSelectedPath()
        {
            clsLogger.log("Enter I3NetworkBrowserControl:getSelectedPath()", clsLogger.LogLevels.Info);
            if (this.SelectedNode == null)
                return "";
            FileItem objItem = (FileItem)this.SelectedNode.Tag;
            if (objItem == null)
                return "";
            // Every open method gives the root a Path of "/", so the root returns its server or
            // computer name instead; any other item returns its own Path.
            if (objItem.Path == "/")
            {
                return objItem.DisplayName;
            }
            clsLogger.log("I3NetworkBrowserControl:getSelectedPath() returns: " + objItem.Path, clsLogger.LogLevels.Info);
            return objItem.Path;
        }
        /// <summary>
        /// This method connects to(open) a ProductionAgent proxy
        /// </summary>
        /// <param name="servername">
        /// servername is the hostname or ip address of a ProductionAgent.
        /// </param>
        /// <returns>
        /// returns whether successful or not.
        /// </returns>
        public bool openUsingI3Agent(string i3ConnectionString, int proxyId, string servername, string sFolder, bool bShowFiles, string sFilesFilter)
        {
            clsLogger.log("Enter I3NetworkBrowserControl:openUsingI3Agent(), servername: " + servername + " i3ConnectionString: " + i3ConnectionString, clsLogger.LogLevels.Info);
            // This check runs before the tree is cleared, so an empty argument leaves the previous
            // tree and settings unchanged.
            if ((i3ConnectionString.Length == 0) || (servername.Length == 0))
            {
                return false;
            }
            this.Nodes.Clear();
            Cursor.Current = clsUtils.getWaitCursor();
            m_bShowFiles = bShowFiles;
            m_filter.sFilterString = sFilesFilter;
            this.I3TreeViewType = enumI3TreeViewType.TVT_BA;//AI Browser
            // The agent browser is kept across calls, and only its server, connection string and
            // proxy id are refreshed.
            if (I3AgentBrowser1 == null)
            {
                I3AgentBrowser1 = new I3AgentBrowser();
            }
            I3AgentBrowser1.ServerName = servername;
            I3AgentBrowser1.i3ConnectionString = i3ConnectionString;
            I3AgentBrowser1.proxyId = proxyId;
            // The root is filled at once rather than through a placeholder, so it has real
            // children right after the open method returns.
            TreeNode rootNode = new TreeNode(servername);
            rootNode.Name = servername;
            rootNode.ImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            rootNode.SelectedImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            
            FileItem fileItem = new FileItem(servername, "/", servername, "Root",
                "Root", rootNode.ImageIndex, rootNode.SelectedImageIndex);
            rootNode.Tag = fileItem;
            this.Nodes.Add(rootNode);

            // A null list means the fetch failed. The method returns false with only the bare root
            // in the tree, and BrowserDialog uses that false to close itself.
            ArrayList childArray = I3AgentBrowser1.getChildItemsFromNodeSorted(rootNode, m_bShowFiles, m_filter);
            if (childArray == null)
            {
                return false;
            }
            this.AddTreeFileItemsArray(rootNode, childArray);
            TreeNode selectedNode = rootNode;
            if (sFolder.Length != 0)
            {
                string[] sPath;
                // Uses '/' as the separator if the folder contains one, otherwise '\'. For
                // example, "data/logs" gives ["data","logs"] and "C:\Temp" gives ["C:","Temp"].
                if (sFolder.Contains("/"))
                    sPath = sFolder.Split('/');
                else
                    sPath = sFolder.Split('\\');
                // Each segment is compared, ignoring case, with the display names of the current
                // node's children, and a match becomes the new current node. A segment with no
                // match leaves the current node as it is, so the next segment is searched at the
                // same level.
                for (int i = 0; i < sPath.Length; i++)
                {
                    for (int j = 0; j < selectedNode.Nodes.Count; j++)
                    {
                        FileItem fileItem1 = (FileItem)selectedNode.Nodes[j].Tag;
                        if (clsUtils.equalsIgnoreCase(fileItem1.DisplayName, sPath[i]))
                        {
                            selectedNode = selectedNode.Nodes[j];
                            // A matching file becomes the current node but nothing is loaded under
                            // it. Later segments find no children there, so the selection ends on
                            // that file.
                            if (fileItem1.fileType == "File")
                            {
                                //the folder isn't existant
                                break;
                            }
                            // The children are loaded here because the node has not been expanded
                            // yet. AddTreeFileItemsArray gave the node its placeholder first, so
                            // FirstNode is that placeholder and removing it leaves only the real
                            // children. With the placeholder gone, the later Expand does not fetch
                            // again. If the fetch returns null, the node ends up empty.
                            childArray = I3AgentBrowser1.getChildItemsFromNodeSorted(selectedNode, m_bShowFiles, m_filter);
                            this.AddTreeFileItemsArray(selectedNode, childArray);
                            selectedNode.FirstNode.Remove();
                            break;
                        }
                    }
                }
            }
            // Setting SelectedNode raises AfterSelect, so subscribers such as the dialog's OK
            // button see the kind of the starting selection.
            selectedNode.Expand();
            selectedNode.EnsureVisible();
            this.SelectedNode = selectedNode;
            this.Visible = true;
            this.Enabled = true;
            this.SelectedNode.EnsureVisible();
            this.SelectedNode.Expand();
            Cursor.Current = Cursors.Default;
            clsLogger.log("Exit I3NetworkBrowserControl:openUsingI3Agent()", clsLogger.LogLevels.Info);
            return true;
        }
        /// <summary>
        /// This method connects to(open) a Unix server
        /// </summary>
        /// <param name="servername">
        /// servername is the hostname or ip address of a Unix dervver.
        /// </param>
        /// <param name="username">
        /// username of the account to be used for connection.
        /// </param>
        /// <param name="password">
        /// password of the account to be used for connection.
        /// </param>
        /// <returns>
        /// returns whether successful or not.
        /// </returns>
        public bool openUsingFTP(string servername, string username, string password, 
                            string sFolder, bool bShowFiles, string sFilesFilter)
        {
            clsLogger.log("Enter I3NetworkBrowserControl:openUsingFTP(), servername: " + servername + " username: " + username + " password: *****", clsLogger.LogLevels.Info);
            // Only the server and user name must be non-empty; the password can be empty. The
            // check runs before the tree is cleared.
            if ((servername.Length == 0) || (username.Length == 0))
            {
                return false;
            }
            this.Nodes.Clear();
            Cursor.Current = clsUtils.getWaitCursor();
            m_bShowFiles = bShowFiles;
            m_filter.sFilterString = sFilesFilter;
            this.I3TreeViewType = enumI3TreeViewType.TVT_FTP;//ftp
            TreeNode rootNode = new TreeNode(servername);
            rootNode.Name = servername;
            rootNode.ImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            rootNode.SelectedImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            
            FileItem fileItem = new FileItem(servername, "/", servername, "Root",
                "Root", rootNode.ImageIndex, rootNode.SelectedImageIndex);
            rootNode.Tag = fileItem;
            this.Nodes.Add(rootNode);

            Cursor.Current = clsUtils.getWaitCursor();
            // A new FTP browser holding these credentials replaces any earlier one, and later
            // expansions of this tree use it.
            FtpBrowser1 = new FtpBrowser(servername, username, password);
            ArrayList childArray = FtpBrowser1.getChildItemsFromNodeSorted(rootNode, m_bShowFiles, m_filter);
            if (childArray == null)
            {
                return false;
            }
            this.AddTreeFileItemsArray(rootNode, childArray);
            TreeNode selectedNode = rootNode;
            if (sFolder.Length != 0)
            {
                // FTP paths are split only on '/'. For example, "home/user" gives two segments
                // matched by display name.
                string[] sPath = sFolder.Split('/');
                for (int i = 0; i < sPath.Length; i++)
                {
                    for (int j = 0; j < selectedNode.Nodes.Count; j++)
                    {
                        FileItem fileItem1 = (FileItem)selectedNode.Nodes[j].Tag;
                        if (clsUtils.equalsIgnoreCase(fileItem1.DisplayName, sPath[i]))
                        {
                            selectedNode = selectedNode.Nodes[j];
                            if (fileItem1.fileType == "File")
                            {
                                //the folder isn't existant
                                break;
                            }
                            childArray = FtpBrowser1.getChildItemsFromNodeSorted(selectedNode, m_bShowFiles, m_filter);
                            this.AddTreeFileItemsArray(selectedNode, childArray);
                            selectedNode.FirstNode.Remove();
                            break;
                        }
                    }
                }
            }
            // Focus comes before Expand and selection so the highlighted node is shown as active.
            this.Focus();
            selectedNode.Expand();
            selectedNode.EnsureVisible();
            this.SelectedNode = selectedNode;
            Cursor.Current = Cursors.Default;
            clsLogger.log("Exit I3NetworkBrowserControl:openUsingFTP()", clsLogger.LogLevels.Info);
            return true;
        }

        /// <summary>
        /// This method connects to(open) Local Api
        /// </summary>
        public void openUsingLocalAPI(string sFolder, bool bEntireNetwork, bool bNetworkNeighborhood,
                        bool bShowFiles, string sFilesFilter)
        {
            clsLogger.log("Enter I3NetworkBrowserControl:openUsingLocalAPI()", clsLogger.LogLevels.Info);
            this.Nodes.Clear();
            Cursor.Current = clsUtils.getWaitCursor();
            m_bShowFiles = bShowFiles;
            m_filter.sFilterString = sFilesFilter;
            this.I3TreeViewType = enumI3TreeViewType.TVT_LOCAL;//local PC
            // A new local browser is made on each call. The root is named by the browser's server
            // name and uses the ILI_Root icon, while the other sources use the computer icon.
            LocalApiBrowser1 = new LocalApiBrowser();
            string computerName = LocalApiBrowser1.GetServerName();
            TreeNode rootNode = new TreeNode(computerName);
            rootNode.Name = computerName;
            rootNode.ImageIndex = (int)enumI3ImageListItems.ILI_Root;
            rootNode.SelectedImageIndex = (int)enumI3ImageListItems.ILI_Root;

            FileItem fileItem = new FileItem(computerName, "/", computerName, "Root",
                "Root", rootNode.ImageIndex, rootNode.SelectedImageIndex);
            rootNode.Tag = fileItem;
            this.Nodes.Add(rootNode);

            // This fetch has no null check. A null list is ignored by AddTreeFileItemsArray, so
            // the root simply stays empty and the method goes on.
            ArrayList childArray = LocalApiBrowser1.getChildItemsFromNodeSorted(rootNode, m_bShowFiles, m_filter);
            this.AddTreeFileItemsArray(rootNode, childArray);
            TreeNode selectedNode = rootNode;
            if (sFolder.Length != 0)
            {
                // Local paths are split only on '\' and are matched on FileItem.Name rather than
                // DisplayName. For example, "C:\Temp" looks for a child whose Name is "C:" and
                // then for "Temp" under it.
                string[] sPath = sFolder.Split('\\');
                for (int i = 0; i < sPath.Length; i++)
                {
                    for (int j = 0; j < selectedNode.Nodes.Count; j++)
                    {
                        FileItem fileItem1 = (FileItem)selectedNode.Nodes[j].Tag;
                        if (clsUtils.equalsIgnoreCase(fileItem1.Name, sPath[i]))
                        {
                            selectedNode = selectedNode.Nodes[j];
                            if (fileItem1.fileType == "File")
                            {
                                //the folder isn't existant
                                break;
                            }
                            childArray = LocalApiBrowser1.getChildItemsFromNodeSorted(selectedNode, m_bShowFiles, m_filter);
                            this.AddTreeFileItemsArray(selectedNode, childArray);
                            selectedNode.FirstNode.Remove();
                            break;
                        }
                    }
                }
            }
            this.Focus();
            selectedNode.Expand();
            selectedNode.EnsureVisible();
            this.SelectedNode = selectedNode;
            Cursor.Current = Cursors.Default;
            clsLogger.log("Exit I3NetworkBrowserControl:openUsingLocalAPI()", clsLogger.LogLevels.Info);
        }

        /// <summary>
        /// This method connects to(open) a Windows server using Windows Remote Access API
        /// </summary>
        /// <param name="servername">
        /// servername is the hostname or ip address of a Windows server.
        /// </param>
        /// <param name="username">
        /// username of the windows account to be used for remote access connection.
        /// </param>
        /// <param name="password">
        /// password of the windows account to be used for remote access connection.
        /// </param>
        public void openUsingWindowsRemoteAccess(string servername, string username, string password,
                string sFolder, bool bShowFiles, string sFilesFilter)
        {
            
            clsLogger.log("Enter openUsingWindowsRemoteAccess(), servername: " + servername + " username: " + username + " password: *****", clsLogger.LogLevels.Info);
            // An empty server name returns without clearing the tree or changing any state, and
            // the caller gets no signal.
            if (servername.Length == 0)
                return;
            this.Nodes.Clear();
            m_bShowFiles = bShowFiles;
            m_filter.sFilterString = sFilesFilter;

            this.I3TreeViewType = enumI3TreeViewType.TVT_REMOTE;//remote access
            TreeNode rootNode = new TreeNode(servername);
            rootNode.Name = servername;
            rootNode.ImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            rootNode.SelectedImageIndex = (int)enumI3ImageListItems.ILI_Computer;
            
            FileItem fileItem = new FileItem(servername, "/", servername, "Root",
                "Root", rootNode.ImageIndex, rootNode.SelectedImageIndex);
            rootNode.Tag = fileItem;
            this.Nodes.Add(rootNode);
            // A new remote browser gets the credentials and the start folder as its Path, besides
            // the tree walk below that also uses the start folder.
            RemoteAccessBrowser1 = new RemoteAccessBrowser();
            RemoteAccessBrowser1.ServerName = servername;
            RemoteAccessBrowser1.UserName = username;
            RemoteAccessBrowser1.Password = password;
            RemoteAccessBrowser1.Path = sFolder;
            Cursor.Current = clsUtils.getWaitCursor();
            ArrayList childArray = RemoteAccessBrowser1.getChildItemsFromNodeSorted(rootNode, m_bShowFiles, m_filter);
            AddTreeFileItemsArray(rootNode, childArray);
            System.Windows.Forms.TreeNode selectedNode = rootNode;
            if (sFolder.Length != 0)
            {
                string[] sPath = sFolder.Split('\\');
                for (int i = 0; i < sPath.Length; i++)
                {
                    for (int j = 0; j < selectedNode.Nodes.Count; j++)
                    {
                        FileItem fileItem1 = (FileItem)selectedNode.Nodes[j].Tag;
                        if (clsUtils.equalsIgnoreCase(fileItem1.DisplayName, sPath[i]))
                        {
                            selectedNode = selectedNode.Nodes[j];
                            if (fileItem1.fileType == "File")
                            {
                                //the folder isn't existant
                                break;
                            }
                            childArray = RemoteAccessBrowser1.getChildItemsFromNodeSorted(selectedNode, m_bShowFiles, m_filter);
                            this.AddTreeFileItemsArray(selectedNode, childArray);
                            selectedNode.FirstNode.Remove();
                            break;
                        }
                    }
                }
            }
            this.Focus();
            selectedNode.Expand();
            selectedNode.EnsureVisible();
            this.SelectedNode = selectedNode;
            Cursor.Current = Cursors.Default;
            clsLogger.log("Exit I3NetworkBrowserControl:openUsingWindowsRemoteAccess()", clsLogger.LogLevels.Info);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// This method shades the control while this control is loading a proxy
        /// </summary>
        /// <param name="strMsg">message to be displayed on the disabled screen.</param>
        public void DisableScreenWhileLoading(bool bEnable, string strMsg)
        {
            // Fills the display area with the highlight colour at alpha 24 of 255, about 9 percent
            // opaque. It draws straight to the screen outside OnPaint, so the next repaint of the
            // control erases it.
            Graphics graphic = this.CreateGraphics();
            Brush brush = new SolidBrush(Color.FromArgb(24, Color.FromKnownColor(KnownColor.Highlight)));
            graphic.FillRectangle(brush, this.DisplayRectangle);

            brush.Dispose();
            
        }
        #region private functions
        /// <remarks>
        /// This method returns an image list with all the images used in this control
        /// </remarks>
        private ImageList LoadI3ImageList()
        {
            // Images are added in a fixed order. Nodes get their icon from enumI3ImageListItems
            // values cast to int, which index this list by position, so reordering or inserting
            // entries shifts every icon. On any failure the method returns null and the tree shows
            // no icons.
            ImageList imageList = new ImageList();
            try
            {
                imageList.Images.Add("cdroom", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.cdroom));
                imageList.Images.Add("computer", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.computer));
                imageList.Images.Add("domain", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.domain));
                imageList.Images.Add("drive", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.drive));
                imageList.Images.Add("file", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.file));
                imageList.Images.Add("folder", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.folder));
                imageList.Images.Add("network", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.network));
                imageList.Images.Add("network_neighborhood", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.network_neighborhood));
                imageList.Images.Add("root", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.root));
                imageList.Images.Add("shared", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.shared));
                imageList.Images.Add("shared_driver", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.shared_drive));
                imageList.Images.Add("shared_err", new Bitmap(com.precise.shared.I3NetworkBrowserControl.Resource.shared_err));
            }
            catch (Exception e)
            {
                clsLogger.log("I3NetworkBrowserControl:LoadI3ImageList() failed in catch block", clsLogger.LogLevels.Severe, e);
                return null;
            }
            return imageList;

        }//end LoadI3ImageList

        /// <remarks>
        /// adds a new list items to the tree control
        /// </remarks>
        private void AddTreeFileItemsArray(System.Windows.Forms.TreeNode parentNode, ArrayList arrayList)
        {
            // A null list from a failed fetch is a no-op, so the parent keeps whatever children it
            // already has.
            if (arrayList == null)
            {
                return;
            }
            TreeNode node;
            try
            {
                foreach (FileItem item in arrayList)
                {
                    node = new TreeNode();
                    // Every item that is not a "File" gets a placeholder child. The placeholder
                    // makes the expand sign appear, and the real listing waits until AfterExpand.
                    if (item.fileType != "File")
                    {
                        AddDummyTreeItem(node);
                    }
                    node.Tag = item;
                    node.Text = item.DisplayName;
                    // The node key is the item's path, so the full path can be found from the
                    // node.
                    node.Name = item.Path;
                    node.ImageIndex = item.ImageIndex;
                    node.SelectedImageIndex = item.SelectedImageIndex;
                    parentNode.Nodes.Add(node);
                }
            }
            catch (Exception e)
            {
                clsLogger.log("I3NetworkBrowserControl:AddTreeFileItemsArray() failed in catch block", clsLogger.LogLevels.Severe, e);
                return;
            }

        }//end AddTreeFileItemsArray
        /// <remarks>
        /// adds a dummy item to the tree control node
        /// </remarks>
        private void AddDummyTreeItem(System.Windows.Forms.TreeNode parentNode)
        {
            try
            {
                if (parentNode == null) return;
                // AfterExpand recognises the placeholder by the text "Dummy" together with a null
                // Tag, so both values must match the check there.
                TreeNode dummyNode = parentNode.Nodes.Add("Dummy");
                dummyNode.Tag = null;
                // Collapsing keeps a newly built node closed, so its children load only when the
                // user expands it.
                parentNode.Collapse();
            }
            catch (Exception e)
            {
                clsLogger.log("I3NetworkBrowserControl:AddDummyTreeItem() failed in catch block", clsLogger.LogLevels.Severe, e);
                return;
            }
        }//end AddDummyTreeItem
        #endregion
        #region Treeview events
        /// <summary>
        /// Called when the a treeview node is selected.
        /// </summary>
        private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Raised only when someone has subscribed. It reports true for a "File" item and false
            // for folders, the root and any other type.
            if (OnTreeSelectHandler != null)
            {
                FileItem objItem = (FileItem)e.Node.Tag;
                if (objItem.fileType == "File")
                    OnTreeSelectHandler(true);
                else
                    OnTreeSelectHandler(false);
            }
        }
        private void treeView_AfterCollapse(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Selecting the collapsed node keeps the selection from sitting on a hidden child, and
            // it raises AfterSelect for the new selection.
            this.SelectedNode = e.Node;
        }

        private void treeView_AfterExpand(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                // A load happens only when the node's single child is the placeholder. Nodes that
                // already have real children, or none at all, are just selected.
                if (e.Node.Nodes.Count == 1)
                {
                    if (e.Node.FirstNode.Text == "Dummy" && e.Node.FirstNode.Tag == null)
                    {
                        Cursor.Current = clsUtils.getWaitCursor();
                        // BeginUpdate stops redrawing while children are swapped. The catch block
                        // also calls EndUpdate, so the tree repaints after a failed load.
                        this.BeginUpdate();
                        FileItem objItem = (FileItem)e.Node.Tag;
                        clsLogger.log("I3NetworkBrowserControl:treeView_AfterExpand() item name: " + objItem.DisplayName + ", item path: " + objItem.Path, clsLogger.LogLevels.Info);
                        ArrayList arrayList = null;
                        // Picks the browser for the source set by the last open method, which also
                        // created or updated that browser.
                        switch (this.I3TreeViewType)
                        {
                            case enumI3TreeViewType.TVT_LOCAL:
                                arrayList = LocalApiBrowser1.getChildItemsFromNodeSorted(e.Node, m_bShowFiles, m_filter);                            
                                break;
                            case enumI3TreeViewType.TVT_FTP:
                                arrayList = FtpBrowser1.getChildItemsFromNodeSorted(e.Node, m_bShowFiles, m_filter);
                                break;
                            case enumI3TreeViewType.TVT_REMOTE:
                                arrayList = RemoteAccessBrowser1.getChildItemsFromNodeSorted(e.Node, m_bShowFiles, m_filter);
                                break;
                            case enumI3TreeViewType.TVT_BA:
                                arrayList = I3AgentBrowser1.getChildItemsFromNodeSorted(e.Node, m_bShowFiles, m_filter);
                                break;
                        }
                        // The placeholder is removed even when the fetch returns null. The node is
                        // then left empty and will not try to load again on the next expand.
                        e.Node.FirstNode.Remove();
                        if (arrayList != null)
                            AddTreeFileItemsArray(e.Node, arrayList);
                        this.EndUpdate();
                        Cursor.Current = Cursors.Default;
                    }
                }
                // Expanding a node also selects it, which raises AfterSelect.
                this.SelectedNode = e.Node;
            }
            catch (Exception ex)
            {
                clsLogger.log("I3NetworkBrowserControl:treeView_AfterExpand() failed in catch block", clsLogger.LogLevels.Severe, ex);
                this.EndUpdate();
                Cursor.Current = Cursors.Default;
                return;
            }
        }// end treeView_AfterExpand

        #endregion
        #region add onSelect event
        /// <summary>
        /// bIsFile is true only when the selected node's item type is "File".
        /// </summary>
        public delegate void OnTreeSelect(bool bIsFile);
        public event OnTreeSelect OnTreeSelectHandler;
        #endregion
    }
}
