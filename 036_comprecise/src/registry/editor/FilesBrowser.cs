/*
 * A dialog for browsing the folders of a server picked from a list and viewing single files, with
 * all server work sent through one shared progress requestor. On load it asks for the server list.
 * Picking a server rebuilds a folder tree rooted at the server name and lists that server's top
 * folder. Clicking a tree node, or activating a folder row in the table, changes the relative path
 * in txtPath ("." for the top, "a/b" below it) and asks for that folder's listing. The callback
 * fills the table and adds any new subfolders as tree nodes. Activating a file asks the server to
 * prepare it, downloads it over HTTP, asks for the remote copy to be deleted, and shows it in an
 * external program or in a built-in Viewer window.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using com.precise.shared.progressRequest;
using com.precise.shared.utils;
using com.precise.shared.BaseControls;
using com.precise.shared.Shared;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.registry.editor
{
    /// <summary>
    /// Only the constructor that takes a requestor sets up the table, tree, combo and event
    /// handlers; the parameterless one only lays out the controls.
    /// </summary>
    public class FilesBrowser : PreciseBaseDialog
    {
        /// <summary>
        /// Icon key prefix; the constructor appends "true" to it to load the folder image for the
        /// tree, and the table's icon column is given the same prefix.
        /// </summary>
        public const string TYPE_ICON_PREFIX = "FileBrowserFileType";

        /// <summary>
        /// Name of the extra parent-folder row added below the top folder; UpdatePath and GoUp
        /// recognise it by this exact text.
        /// </summary>
        private const string UP = "[..]";

        /// <summary>
        /// Each key names a table column and also a key in the Hashtable rows, so the rows parsed
        /// from each file element must use the same keys.
        /// </summary>
        private const string COLUMN_DIRECTORY = "is-directory";
        private const string COLUMN_NAME = "name";
        private const string COLUMN_SIZE = "size";
        private const string COLUMN_TIME = "time";

        private PreciseLabel lblServer;
        private PreciseCombo cmbServer;
        private PreciseLabel lblPathDescription;
        private PreciseTextBox txtPath;
        private Panel pnlTable;
        private PreciseCheckbox chkLocal;
        private PreciseTextBox txtLocal;
        private PreciseButton btnBrowse;
        private Controls.PreciseTree tree;

        /// <summary>
        /// Sends every request under the service id set in the constructor, and supplies the
        /// protocol, host and port used to build the download URL.
        /// </summary>
        private clsProgressRequest m_requestor;
        /// <summary>
        /// Only cmbServer is registered with it; nothing else in this class reads it.
        /// </summary>
        private PreciseValidation m_validation;
        /// <summary>
        /// Built in code and docked into pnlTable; it holds the listing of the folder named by
        /// txtPath.Text.
        /// </summary>
        private PreciseTable m_table;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilesBrowser));
            this.lblServer = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServer = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblPathDescription = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.pnlTable = new System.Windows.Forms.Panel();
            this.chkLocal = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.txtLocal = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnBrowse = new com.precise.shared.BaseControls.PreciseButton();
            this.tree = new com.precise.registry.editor.Controls.PreciseTree();
            this.SuspendLayout();
            //
            // panelContent
            //
            this.panelContent.Size = new System.Drawing.Size(1024, 602);
            //
            // lblServer
            //
            this.lblServer.AutoSize = true;
            this.lblServer.DoGotFocus = false;
            this.lblServer.DrawBorder = false;
            this.lblServer.EnableChangeColor = false;
            this.lblServer.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblServer.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblServer.Location = new System.Drawing.Point(19, 132);
            this.lblServer.Name = "lblServer";
            this.lblServer.ShowFocus = true;
            this.lblServer.Size = new System.Drawing.Size(42, 14);
            this.lblServer.TabIndex = 19;
            this.lblServer.TabStop = false;
            this.lblServer.Text = "Server";
            //
            // cmbServer
            //
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.DroppedDown = false;
            this.cmbServer.Location = new System.Drawing.Point(91, 132);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = 0;
            this.cmbServer.Size = new System.Drawing.Size(471, 18);
            this.cmbServer.TabIndex = 18;
            this.cmbServer.Value = "";
            //
            // lblPathDescription
            //
            this.lblPathDescription.AutoSize = true;
            this.lblPathDescription.DoGotFocus = false;
            this.lblPathDescription.DrawBorder = false;
            this.lblPathDescription.EnableChangeColor = false;
            this.lblPathDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPathDescription.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblPathDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblPathDescription.Location = new System.Drawing.Point(19, 152);
            this.lblPathDescription.Name = "lblPathDescription";
            this.lblPathDescription.ShowFocus = true;
            this.lblPathDescription.Size = new System.Drawing.Size(30, 14);
            this.lblPathDescription.TabIndex = 20;
            this.lblPathDescription.TabStop = false;
            this.lblPathDescription.Text = "Path";
            //
            // txtPath
            //
            this.txtPath.BackColor = System.Drawing.Color.White;
            this.txtPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPath.DoGotFocus = false;
            this.txtPath.DrawBorder = true;
            this.txtPath.ForeColor = System.Drawing.Color.White;
            this.txtPath.Location = new System.Drawing.Point(91, 156);
            this.txtPath.MaxLength = 32767;
            this.txtPath.Name = "txtPath";
            this.txtPath.PasswordChar = '\0';
            this.txtPath.SelectionLength = 0;
            this.txtPath.SelectionStart = 0;
            this.txtPath.Size = new System.Drawing.Size(471, 18);
            this.txtPath.TabIndex = 21;
            //
            // pnlTable
            //
            this.pnlTable.BackColor = System.Drawing.Color.Gray;
            this.pnlTable.Location = new System.Drawing.Point(359, 180);
            this.pnlTable.Name = "pnlTable";
            this.pnlTable.Size = new System.Drawing.Size(653, 489);
            this.pnlTable.TabIndex = 22;
            //
            // chkLocal
            //
            this.chkLocal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkLocal.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkLocal.Location = new System.Drawing.Point(528, 110);
            this.chkLocal.Name = "chkLocal";
            this.chkLocal.Size = new System.Drawing.Size(133, 18);
            this.chkLocal.TabIndex = 23;
            this.chkLocal.Text = "Use local viewer";
            //
            // txtLocal
            //
            this.txtLocal.BackColor = System.Drawing.Color.White;
            this.txtLocal.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLocal.DoGotFocus = false;
            this.txtLocal.DrawBorder = true;
            this.txtLocal.ForeColor = System.Drawing.Color.White;
            this.txtLocal.Location = new System.Drawing.Point(649, 110);
            this.txtLocal.MaxLength = 32767;
            this.txtLocal.Name = "txtLocal";
            this.txtLocal.PasswordChar = '\0';
            this.txtLocal.SelectionLength = 0;
            this.txtLocal.SelectionStart = 0;
            this.txtLocal.Size = new System.Drawing.Size(337, 18);
            this.txtLocal.TabIndex = 24;
            //
            // btnBrowse
            //
            this.btnBrowse.AllowResize = true;
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            this.btnBrowse.FlatAppearance.BorderSize = 0;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowse.Location = new System.Drawing.Point(992, 110);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(20, 18);
            this.btnBrowse.TabIndex = 25;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            //
            // tree
            //
            this.tree.BackColor = System.Drawing.Color.White;
            this.tree.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tree.HideSelection = false;
            this.tree.Location = new System.Drawing.Point(19, 180);
            this.tree.Name = "tree";
            this.tree.PathSeparator = "/";
            this.tree.Size = new System.Drawing.Size(340, 489);
            this.tree.TabIndex = 26;
            //
            // FilesBrowser
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1024, 681);
            this.Controls.Add(this.tree);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtLocal);
            this.Controls.Add(this.chkLocal);
            this.Controls.Add(this.pnlTable);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.lblPathDescription);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.cmbServer);
            this.Name = "FilesBrowser";
            this.Text = "FilesBrowser";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.cmbServer, 0);
            this.Controls.SetChildIndex(this.lblServer, 0);
            this.Controls.SetChildIndex(this.lblPathDescription, 0);
            this.Controls.SetChildIndex(this.txtPath, 0);
            this.Controls.SetChildIndex(this.pnlTable, 0);
            this.Controls.SetChildIndex(this.chkLocal, 0);
            this.Controls.SetChildIndex(this.txtLocal, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.tree, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stays null unless the designer adds components, which is why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Leaves m_requestor unset, so no request can be sent from an instance built this way.
        /// </summary>
        private FilesBrowser()
        {
            InitializeComponent();
        }

        public FilesBrowser(clsProgressRequest requestor)
        {
            InitializeComponent();

            UpdateLowerSection();
            SetFixedSize();

            SetTitle("APPLICATIONS_10129");
            SetExplanation("APPLICATIONS_10130");
            // With OK and Cancel hidden, the dialog returns no result; it only browses and views.
            SetButtonCancelVisible(false);
            SetButtonOkVisible(false);

            //
            // Setup table
            //
            m_table = new PreciseTable(this, "files");
            m_table.Dock = DockStyle.Fill;
            pnlTable.Controls.Add(m_table);

            // The is-directory key is registered twice, once as an icon column and once as a text
            // column, under the same header text id.
            m_table.SetColumnIcon("APPLICATIONS_10131", COLUMN_DIRECTORY, null, 10, null, TYPE_ICON_PREFIX);
            m_table.SetColumnText("APPLICATIONS_10131", COLUMN_DIRECTORY, null, 10, null, false, false, false);
            m_table.SetColumnText("APPLICATIONS_10132", COLUMN_NAME, null, 30, null, true, false, false);
            m_table.SetColumnText("APPLICATIONS_10133", COLUMN_SIZE, null, 30, null, false, false, true);
            m_table.SetColumnText("APPLICATIONS_10134", COLUMN_TIME, null, 30, null, false, false, false);
            // Single selection matters because TableAction, ViewFileCallback and
            // SelectNextTableEntry each read only the one selected row.
            m_table.MultiSelect = false;
            m_table.DoubleClick += new EventHandler(m_table_DoubleClick);
            m_table.KeyDown += new KeyEventHandler(m_table_KeyDown);

            m_table.HandleSort(COLUMN_NAME);

            // FindEditor may return an empty string; File.Exists then fails in IsViewerLocal, so
            // files open in the built-in Viewer even though the box is checked.
            chkLocal.Checked = true;
            txtLocal.Text = FindEditor();

            cmbServer.SetupName = "server";
            cmbServer.UseDisplayExtention = true;
            cmbServer.SelectedIndexChanged += new EventHandler(cmbServer_SelectedIndexChanged);

            // ViewFile passes txtPath.SetupName as the parameter name, so the file path goes to
            // the server under "path".
            txtPath.SetupName = "path";
            // Disabled so the path only changes through tree clicks and table actions, which keeps
            // it in the form the tree walk expects.
            txtPath.Enabled = false;

            //
            // Setup tree
            //
            ImageList images = new ImageList();
            // The list holds a single image at index 0, which every folder node created in
            // LoadFilesCallback uses.
            global::System.Drawing.Bitmap image = ImageManager.GetImage(FilesBrowser.TYPE_ICON_PREFIX + "true");
            images.Images.Add(image);
            tree.ImageList = images;
            tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(tree_NodeMouseClick);

            //
            // Other inits
            //
            m_requestor = requestor;
            m_requestor.setServiceId("in-files-handler");

            // The server list is fetched in the Load handler rather than in the constructor.
            this.Load += new EventHandler(FilesBrowser_Load);

            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbServer);
        }

        private void tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            NodeClick(e.Node);
        }

        /// <summary>
        /// Builds the path from the clicked node upward, leaving out the root, whose text is the
        /// server name. For root &gt; a &gt; b with b clicked, path becomes "b", then "a/b", and
        /// the loop stops at the root. Clicking the root itself gives ".".
        /// </summary>
        private void NodeClick(TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            string path = ".";
            while (node.Parent != null)
            {
                if (path == ".")
                {
                    path = node.Text;
                }
                else
                {
                    path = node.Text + "/" + path;
                }
                node = node.Parent;
            }

            //
            // Get files for selected folder
            //
            txtPath.Text = path;
            LoadFiles();
        }

        /// <summary>
        /// Checks a fixed, ordered list of absolute program paths and returns the first that
        /// exists, or "" when none do.
        /// </summary>
        private string FindEditor()
        {
            string editor = "c:\\Program Files (x86)\\EditPlus 3\\editplus.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "c:\\Program Files\\EditPlus 3\\editplus.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "c:\\Program Files (x86)\\EditPlus 2\\editplus.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "c:\\Program Files\\EditPlus 2\\editplus.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "C:\\Program Files (x86)\\Internet Explorer\\iexplore.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "C:\\Program Files\\Internet Explorer\\iexplore.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            editor = "c:\\windows\\notepad.exe";
            if (File.Exists(editor))
            {
                return editor;
            }
            return "";
        }

        /// <summary>
        /// Enter activates the selected row. Backspace moves up only when a parent row exists;
        /// otherwise it falls through to the letter check, which ignores it.
        /// </summary>
        private void m_table_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                TableAction();
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Back)
            {
                if (GoUp())
                {
                    e.Handled = true;
                    return;
                }
            }

            // The key codes for A–Z and 0–9 equal the character codes of uppercase letters and
            // digits, so Keys.A becomes 'A'; SelectNextTableEntry lowercases it before matching.
            char key = (char)((int)e.KeyCode);
            if (Char.IsLetterOrDigit(key))
            {
                SelectNextTableEntry(key);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Searches rows cyclically, starting after the selected one and wrapping to row 0, and
        /// stops after a full lap without rematching the current row. With rows [..], alpha, apple,
        /// beta and alpha selected, pressing A selects apple; pressing A again passes beta and [..]
        /// and lands back on alpha.
        /// </summary>
        private void SelectNextTableEntry(char key)
        {
            int index = m_table.SelectedRows[0].Index;
            int i = index;

            do
            {
                ++i;
                if (i == m_table.RowCount)
                {
                    i = 0;
                }
                if (i == index)
                {
                    break;
                }

                string name = m_table.GetCellValue(i, COLUMN_NAME);
                string search = "" + key;
                search = clsUtils.lower(search);
                if (clsUtils.lower(name).StartsWith(search))
                {
                    m_table.Rows[i].Selected = true;
                    break;
                }
            }
            while (true);
        }

        /// <summary>
        /// Returns false at the top folder, where no parent row exists; otherwise it selects that
        /// row and runs TableAction on it to move up one folder.
        /// </summary>
        private bool GoUp()
        {
            for (int i = 0; i < m_table.Rows.Count; ++i)
            {
                string name = m_table.GetCellValue(i, COLUMN_NAME);
                if (name == UP)
                {
                    m_table.Rows[i].Selected = true;
                    TableAction();
                    return true;
                }
            }
            return false;
        }

        private void m_table_DoubleClick(object sender, EventArgs e)
        {
            TableAction();
        }

        private void FilesBrowser_Load(object sender, EventArgs e)
        {
            this.BringToFront();
            this.Focus();
            m_table.Focus();


            LoadServers();
        }

        private void LoadServers()
        {
            Request request = new Request("get-servers");
            EnableFields(false);
            m_requestor.SendProgressRequest(request.GetData(), true, LoadServersCallback, "", this);
        }

        /// <summary>
        /// Fields are re-enabled before the response is checked, so a failed request leaves the
        /// form usable.
        /// </summary>
        private void LoadServersCallback(string Response)
        {
            EnableFields(true);
            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Response);
            clsBaseApptierWizard.Fill(xml, cmbServer);
        }

        /// <summary>
        /// A new server resets the path to "." and replaces the whole tree with one root named
        /// after that server. It then lists that server's top folder, because NodeClick turns the
        /// root into ".".
        /// </summary>
        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtPath.Text = ".";
            tree.Nodes.Clear();
            tree.Nodes.Add(cmbServer.Text);
            tree.SelectedNode = tree.Nodes[0];
            NodeClick(tree.Nodes[0]);
        }

        /// <summary>
        /// The server and the current path are sent as parameters; the fields stay disabled until
        /// LoadFilesCallback runs.
        /// </summary>
        private void LoadFiles()
        {
            Request request = new Request("files-list");
            request.AddParameter(cmbServer);
            request.AddParameter(txtPath);
            EnableFields(false);
            m_requestor.SendProgressRequest(request.GetData(), true, LoadFilesCallback, "", this);
        }

        private void LoadFilesCallback(string Response)
        {
            EnableFields(true);
            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Response);

            //
            // Build table
            //
            m_table.ClearRows();
            // The parent row is marked as a folder so TableAction sends it through UpdatePath,
            // which maps it to the parent path.
            if (txtPath.Text != ".")
            {
                //
                // Add up one single level entry
                //
                Hashtable upRow = new Hashtable();
                upRow.Add(COLUMN_DIRECTORY, "true");
                upRow.Add(COLUMN_NAME, UP);
                upRow.Add(COLUMN_SIZE, "");
                upRow.Add(COLUMN_TIME, "");
                m_table.AddRow(upRow);
            }

            //
            // Add files
            //
            TreeNodeCollection nodeCollection = GetCurrentNodes();
            foreach (System.Xml.XmlNode node in xml.SelectNodes("//file"))
            {
                Hashtable hash = XmlUtility.GetRow(node);
                string isDirectory = (string)(hash[COLUMN_DIRECTORY]);
                string name = (string)(hash[COLUMN_NAME]);

                // Folder rows get a blank size. LocateNode keeps a folder from being added twice
                // to the tree when the same folder is listed again.
                if (isDirectory == "true")
                {
                    hash.Remove(COLUMN_SIZE);
                    hash.Add(COLUMN_SIZE, "");
                    if (LocateNode(nodeCollection, name) == null)
                    {
                        TreeNode newNode = new TreeNode(name, 0, 0);
                        nodeCollection.Add(newNode);
                    }
                }
                m_table.AddRow(hash);
            }

            //
            // Expand the tree and show newest
            //
            if (tree.SelectedNode != null)
            {
                tree.SelectedNode.Expand();
            }

            //
            // Select first node in table
            //
            if (m_table.Rows.Count > 0)
            {
                // Selecting the first row ensures the keyboard handlers have a selected row to
                // work from.
                m_table.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Walks the "/"-separated segments of txtPath from the root's children and returns the
        /// child list of the last segment. For "a/b", it takes "a" with "b" left, then "b" with ""
        /// left, and then returns b's children. Each segment must already exist as a tree node. For
        /// ".", it returns the root's children without changing the selection.
        /// </summary>
        private TreeNodeCollection GetCurrentNodes()
        {
            TreeNodeCollection collection = tree.Nodes[0].Nodes;
            string path = txtPath.Text;

            if (path == ".")
            {
                return collection;
            }

            do
            {
                if (path.Length == 0)
                {
                    return collection;
                }
                int index = path.IndexOf('/');
                string next;
                if (index == -1)
                {
                    next = path;
                    path = "";
                }
                else
                {
                    next = path.Substring(0, index);
                    path = path.Substring(index + 1);
                }
                TreeNode node = LocateNode(collection, next);
                tree.SelectedNode = node;
                collection = node.Nodes;
            }
            while (true);
        }

        /// <summary>
        /// Returns the first direct child whose text matches exactly, using a case-sensitive
        /// comparison, or null if none matches.
        /// </summary>
        private TreeNode LocateNode(TreeNodeCollection nodes, string name)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text == name)
                {
                    return node;
                }
            }
            return null;
        }

        private void TableAction()
        {
            //
            // Get name and type from table
            //
            string name = m_table.GetSelectedRowColumn(COLUMN_NAME);
            bool isDirectory = m_table.GetSelectedRowColumnAsBool(COLUMN_DIRECTORY);

            if (isDirectory)
            {
                //
                // Update path and load files
                //
                txtPath.Text = UpdatePath(txtPath.Text, name);
                LoadFiles();
            }
            else
            {
                //
                // Request viewing of file
                //
                ViewFile(name);
            }
        }

        /// <summary>
        /// Examples: (".", "x") gives "x"; ("a/b", "[..]") gives "a"; ("a", "[..]") gives ".";
        /// ("a", "c") gives "a/c". At "." the name is returned as is, since no parent row exists
        /// there.
        /// </summary>
        private string UpdatePath(string path, string name)
        {
            if (path == ".")
            {
                return name;
            }

            if (name == UP)
            {
                int last = path.LastIndexOf('/');
                if (last == -1)
                {
                    return ".";
                }
                return path.Substring(0, last);
            }
            return path + "/" + name;
        }

        /// <summary>
        /// The server receives the file's full relative path; the download that follows in
        /// ViewFileCallback asks only for the bare name.
        /// </summary>
        private void ViewFile(string name)
        {
            string path = UpdatePath(txtPath.Text, name);
            // Start file viewer async

            Request request = new Request("view-file");
            request.AddParameter(cmbServer);
            request.AddParameter(txtPath.SetupName, path);
            EnableFields(false);
            m_requestor.SendProgressRequest(request.GetData(), true, ViewFileCallback, "", this);
        }

        /// <summary>
        /// Reads the file name again from the selected table row and downloads it by that name
        /// alone.
        /// </summary>
        private void ViewFileCallback(string Response)
        {
            EnableFields(true);
            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            string name = m_table.GetSelectedRowColumn(COLUMN_NAME);
            DownloadFile(name);
        }

        /// <summary>
        /// True only when the box is checked and the program path points to an existing file.
        /// </summary>
        private bool IsViewerLocal()
        {
            if (!chkLocal.Checked)
            {
                return false;
            }
            if (!File.Exists(txtLocal.Text))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Nothing waits on this request; its callback is empty and the fields are not disabled.
        /// </summary>
        private void DeleteTempFile(string name)
        {
            Request request = new Request("delete-temp-file");
            request.AddParameter("name", name);
            m_requestor.SendProgressRequest(request.GetData(), true, DeleteTempFileCallback, "", this);
        }

        private void DeleteTempFileCallback(string Response)
        {
        }

        public void DownloadFile(string name)
        {
            string url = m_requestor.Protocol + "://" + m_requestor.Host + ":" + m_requestor.Port + "/" + "i3/distribution/";

            // Build remote URL
            WebRequest webrequest = clsUtils.CreateWebRequest(url + name);
            WebResponse webResponse = webrequest.GetResponse();

            // Open the stream of the file.
            Stream stream = webResponse.GetResponseStream();
            // Get the length of the remote file.
            long lenght = webResponse.ContentLength;

            // Create the buffer to hold the data.
            byte[] buffer = new byte[lenght];

            // Read the whole file into the buffer. 
            int offset = 0;
            while (true)
            {
                int len = stream.Read(buffer, offset, buffer.Length - offset);
                if (len == 0)
                {
                    break;
                }
                offset = offset + len;
            }
            // The bytes are already in memory, so the remote copy can be deleted before the viewer
            // opens.
            stream.Close();

            // Delete temporary file on remote server
            DeleteTempFile(name);

            // Save ourself to a temporary file and start viewer
            OpenViewer(buffer, name);
        }

        /// <summary>
        /// Saves the bytes to the temp folder and launches the chosen program when a local viewer
        /// is usable; otherwise it shows them as text in a Viewer window.
        /// </summary>
        private void OpenViewer(byte[] buffer, string name)
        {
            if (IsViewerLocal())
            {
                //
                // Build path to temp file
                //
                string tempPath = Path.GetTempPath();

                //
                // Add '\' if the path does not end in that
                //
                if (!tempPath.EndsWith("\\"))
                {
                    // Adding the separator makes the concatenation below form a child path of the
                    // temp folder.
                    tempPath += "\\";
                }
                string fullTempPath = Path.GetFullPath(tempPath);
                // GetFileName drops any folder parts of the server-supplied name. The check then
                // requires the resolved path to lie strictly inside the temp folder, and throws
                // IOException otherwise.
                string path = Path.GetFullPath(tempPath + Path.GetFileName(name));
                if (!path.StartsWith(fullTempPath, StringComparison.OrdinalIgnoreCase) || path.Length <= fullTempPath.Length)
                {
                    throw new IOException("Invalid file name: " + name);
                }

                //
                // If the file exists, make it writable
                //
                if (File.Exists(path))
                {
                    // A read-only leftover from an earlier view would make File.Create fail, so
                    // the flag is cleared first.
                    FileInfo info = new FileInfo(path);
                    if (info.IsReadOnly)
                    {
                        //
                        // Make sure file is not read only
                        //
                        info.IsReadOnly = false;
                    }
                }

                //
                // Save temp file
                //
                FileStream fs = File.Create(path);
                fs.Write(buffer, 0, buffer.Length);
                fs.Close();

                //
                // Start local viewer
                //
                Process proc = new Process();
                proc.StartInfo.FileName = txtLocal.Text;
                // Quoting keeps a temp path that contains spaces as a single argument.
                proc.StartInfo.Arguments = "\"" + path + "\"";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                proc.Start();
            }
            else
            {
                //
                // Replace NUL characters so the text can be shown
                //
                for (int i = 0; i < buffer.Length; ++i)
                {
                    // NUL bytes are changed to '.' before decoding as UTF-8; invalid byte
                    // sequences still decode to replacement characters.
                    if (buffer[i] == 0)
                    {
                        buffer[i] = (byte)'.';
                    }
                }
                //
                // Convert buffer to string
                //
                string text = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);

                //
                // Build viewer title
                //
                string title = name + " in folder " + txtPath.Text + " on server " + cmbServer.Text;

                //
                // Show viewer
                //
                Viewer viewer = new Viewer(text, title);
                viewer.Show();
            }
        }

        /// <summary>
        /// Cancelling leaves txtLocal unchanged; the dialog is disposed on both paths.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Select local viewer";
            dialog.InitialDirectory = txtLocal.Text;
            if (dialog.ShowDialog(this) == DialogResult.Cancel)
            {
                dialog.Dispose();
                return;
            }
            txtLocal.Text = dialog.FileName;
            dialog.Dispose();
        }
    }
}
