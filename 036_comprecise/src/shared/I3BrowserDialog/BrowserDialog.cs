/*
 * Lets the user pick a folder or file from the local machine, a remote Windows host, an FTP server
 * or an agent proxy, through the tree browser hosted in the dialog. The caller builds the dialog,
 * calls one Connect method to load the tree and set the start folder, shows the dialog, then reads
 * Result. Until OK is pressed, Result holds the folder passed to Connect. A failed agent
 * connection makes the dialog close itself as soon as it is shown.
 */
using System;
using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.I3NetworkBrowserControl;
using System.Windows.Forms;
using com.precise.shared.resource;

namespace com.precise.shared.I3BrowserDialog
{
    public partial class BrowserDialog : com.precise.shared.i3WizardFramework.APM_BaseDialog
    {
        /// <summary>
        /// Holds the start folder given to a Connect method until btnOk_Click replaces it with the
        /// selected path, so Result returns that start folder if OK is never pressed.
        /// </summary>
        private string strResult = "";
        /// <summary>
        /// Tells which kind of selection enables OK: true means only file nodes, false means only
        /// non-file nodes.
        /// </summary>
        private bool m_showFiles = false;
        /// <summary>
        /// Set to false only when the agent open fails; the Shown handler then closes the dialog at
        /// once.
        /// </summary>
        private bool m_showDialog = true;


        public BrowserDialog(Control owner):base()
        {
            InitializeComponent();
            // Gives the tree keyboard focus when the dialog opens, and the Shown handler is hooked
            // before the dialog can be displayed.
            this.ActiveControl = i3NetworkBrowserControl1;
            this.Shown += new EventHandler(BrowserDialog_Shown);
            try
            {
                // If translation throws for any reason, the catch block puts fixed English texts
                // on the title and buttons instead.
                this.Text = clsResource.GetRes("Browse");
                clsResource.TranslateControls(this.Controls);
            }
            catch
            {
                this.Text = "Browse";
                lblTitle.Text = "Browse";
                btnCancel.Text = "Cancel";
                btnHelp.Text = "Help";
                btnOk.Text = "OK";
            }
            this.initHelpParams("", "BrowserDialog");
            this.hideHelp();
            // Manual start position lets the computed Location stick, so the dialog opens centred
            // on the owner control.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = Locator.Center(owner, this);
        }
        private void BrowserDialog_Shown(object sender, EventArgs e)
        {
            // Close runs inside Shown, so a failed agent connection makes the dialog appear only
            // briefly.
            if (!m_showDialog)
            {
                this.Close();
            }
        }
        public void ConnectToBA(int proxyId, string serverName, string connectionString, string folder, bool showFiles, string filter)
        {
            this.strResult = folder;
            m_showFiles = showFiles;
            // Only this Connect method keeps the open result for the dialog itself; ConnectToUnix
            // hands its result back to the caller, and the other two open methods return nothing.
            m_showDialog = i3NetworkBrowserControl1.openUsingI3Agent(connectionString, proxyId, serverName,
                        folder, showFiles, filter);
        }

        public void ConnectToRemoteWindow(string serverName, string userName, string password,
                        string folder, bool showFiles, string filter)
        {
            this.strResult = folder;
            m_showFiles = showFiles;
            i3NetworkBrowserControl1.openUsingWindowsRemoteAccess(serverName, userName, password,
                        folder, showFiles, filter);

        }

        public void ConnectToLocalWindow(string folder,
                bool EntireNetwork, bool NetworkNeighborhood, bool showFiles, string filter)
        {
            this.strResult = folder;
            m_showFiles = showFiles;
            i3NetworkBrowserControl1.openUsingLocalAPI(folder,
                EntireNetwork, NetworkNeighborhood, showFiles, filter);
        }
        public bool ConnectToUnix(string serverName, string userName, string Password, string folder,
                                                bool showFiles, string filter)
        {
            this.strResult = folder;
            m_showFiles = showFiles;
            return i3NetworkBrowserControl1.openUsingFTP(serverName, userName, Password, folder, 
                                    showFiles, filter);
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            // For the root node this is the server or computer name, because the tree returns the
            // display name when the path is "/".
            this.strResult = i3NetworkBrowserControl1.getSelectedPath();
            this.Close();
        }

        private void i3NetworkBrowserControl1_OnTreeSelectHandler(bool bIsFile)
        {
            // Example: with m_showFiles true, a file enables OK and a folder disables it; with
            // false, a folder or the root enables OK and a file disables it.
            btnOk.Enabled = (bIsFile == m_showFiles);
        }

        public string Result
        {
            get { return strResult; }
        }
    }
}
