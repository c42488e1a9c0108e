/*
 * Lets the user pick a local update zip, uploads it to the progress server and asks the server to
 * load the updates in it. Pressing OK checks the path, disables the fields and starts a file
 * transfer. transferFileCallback then records the path, looks for a nearby I3\distribution folder
 * and sends a load-local-updates-zip request. TransferCompleteHandler stores the returned update
 * ids in the static m_ids and closes the dialog, and both failure paths re-enable the fields. The
 * last file and folder are kept in static fields, so the next instance starts from them.
 */
using System;
using System.Drawing;
using com.precise.shared.message;

using com.precise.shared.BaseControls;
using com.precise.shared.utils;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using System.Xml.XPath;
using System.IO;
using APMControls;
using com.precise.shared.httpfiletransfer;

namespace com.precise.update.Dialogs
{
    public class LoadUpdates : PreciseBaseDialog
    {
        #region Variable

        /// <summary>
        /// The file is uploaded under this name and named this way in the load request, whatever
        /// the chosen file is called.
        /// </summary>
        const string UPLOAD_FILE = "updates.zip";
        private PreciseLabel lblSpecify;
        private PreciseButton btnBrowse;
        private PreciseTextBox txtPath;

        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Static, so the ids from the last successful load can still be read after the dialog is
        /// gone.
        /// </summary>
        public static string[] m_ids = null;

        private static string m_lastFolder = null;
        private static string m_lastFile = null;
        #endregion

        #region Constructor

        public LoadUpdates()
        {
            InitializeComponent();
            UpdateLowerSection();
        }

        public LoadUpdates(PreciseMainForm main)
            : base(main)
        {
            InitializeComponent();
            UpdateLowerSection();

            SetFixedSize();
            SetTitle("UPDATE_10013");
            SetExplanation("UPDATE_10014");

            lblSpecify.Text = com.precise.shared.resource.clsResource.GetRes("UPDATE_10015");

            if (m_lastFolder != null)
            {
                txtPath.Text = m_lastFolder;
            }
            // Checked after the folder, so when both are known the last file wins.
            if (m_lastFile != null)
            {
                txtPath.Text = m_lastFile;
            }
        }
        #endregion

        #region Event

        string BrowseForFile(string StartFolder)
        {
            // Create the OpenFileDialog object
            OpenFileDialog fileDlg = new OpenFileDialog();

            fileDlg.Title = com.precise.shared.resource.clsResource.GetRes("UPDATE_10088");

            fileDlg.InitialDirectory = StartFolder;

            fileDlg.Filter = "Update zip (*.zip)|*.zip";

            string strFile;
            // Cancel gives an empty string, which btnBrowse_Click treats as no choice, leaving the
            // text box as it was.
            if (fileDlg.ShowDialog(this) != DialogResult.Cancel)
            {
                strFile = fileDlg.FileName;
            }
            else
            {
                strFile = "";
            }

            fileDlg.Dispose();
            fileDlg = null;

            return strFile;
        }


        private void btnBrowse_Click(object sender, EventArgs e)
        {
            string path = BrowseForFile(txtPath.Text);
            if (path.Length > 0)
            {
                txtPath.Text = path;
            }
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            
            // Directories are rejected before the existence test, because File.Exists returns
            // false for a directory and would give the less precise error.
            if (Directory.Exists(txtPath.Text))
            {
                
                // message - trying to upload a directory
                clsMessage.ShowError("UPDATE_10086",new string[] {txtPath.Text},this);
            } 
            else if (!File.Exists(txtPath.Text))
            {
                // message - the path does not exist.  Please select an existing file
                clsMessage.ShowError("UPDATE_10020", new string[] { txtPath.Text }, this);
            }
            else
            {
                // The fields stay disabled until the transfer fails, the load request reports an
                // error or the load completes.
                EnableFields(false);
                clsProgressRequest cProgressRequest = GetMainForm().getProgressRequestor();
                clsHttpFileTransfer.SimpleFileTransfer(this, cProgressRequest.Host, cProgressRequest.Port,
                    cProgressRequest.Protocol, txtPath.Text, transferFileCallback, UPLOAD_FILE);

            }
        }

        private void transferFileCallback(bool success)
        {
            if (!success)
            {
                EnableFields(true);
            }   
            else
            {
                
                // Saved only after a successful upload, so a path that failed is not offered next
                // time.
                m_lastFile = txtPath.Text;

                string currentFolder = GetUntilLastSlash(txtPath.Text);

                m_lastFolder = currentFolder;

                string distPath = Path.DirectorySeparatorChar + Path.Combine("I3", "distribution");

                for (int i = 0; i < 3; i++)
                {
                    if (new DirectoryInfo(currentFolder + distPath).Exists)
                    {
                        currentFolder += distPath;
                        GetMainForm().getProgressRequestor().setAlternateDistributionFolder(currentFolder);
                        break;
                    }
                    else
                    {
                        // If GetUntilLastSlash finds no separator, the folder stays the same and
                        // later passes repeat the same check.
                        currentFolder = GetUntilLastSlash(currentFolder);
                    }
                }


                string path = txtPath.Text.Substring(txtPath.Text.LastIndexOf(@"\") + 1);


                com.precise.shared.progressRequest.Request updateRetriever = new com.precise.shared.progressRequest.Request
                           ("load-local-updates-zip");
                // The server gets the upload name, not the local file name.
                updateRetriever.AddParameter("file", UPLOAD_FILE);


                GetMainForm().SendRequest(
                    "in-update-progress",
                         updateRetriever,
                         new CommunicationResponseHandler.DelegateHandlerValidReponse(TransferCompleteHandler),
                         false,
                         new CommunicationResponseHandler.DelegateHandlerErrorReponse(TransferErrorHandler),
                         true, false, true, com.precise.shared.logger.clsLogger.LogLevels.Fine);
            }
        }
        /// <summary>
        /// Drops the last path segment, e.g. "C:\a\b" becomes "C:\a". A path without a
        /// separator comes back unchanged.
        /// </summary>
        String GetUntilLastSlash(string path)
        {
            int index = path.LastIndexOf(Path.DirectorySeparatorChar);

            if (index == -1)
            {
                return path;
            }
            else
            {
                path = path.Substring(0, index);
                return path;
            }
        }
        void TransferErrorHandler(string response)
        {
            EnableFields(true);
        }

        void TransferCompleteHandler(XmlDocument response)
        {
            EnableFields(true);

            // Replaces any ids from an earlier load with one entry per update element, in document
            // order; a reply with no such element leaves an empty array.
            m_ids = new string[response.SelectNodes("//update").Count];
            int x = 0;
            foreach (XmlNode updateNode in response.SelectNodes("//update"))
            {
                m_ids[x] = updateNode.InnerText;
                x++;
            }

            

            Close();
        }


        #endregion

        #region Internal methods



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadUpdates));
            lblSpecify = new com.precise.shared.BaseControls.PreciseLabel();
            btnBrowse = new com.precise.shared.BaseControls.PreciseButton();
            txtPath = new com.precise.shared.BaseControls.PreciseTextBox();
            panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.txtPath);
            this.panelContent.Controls.Add(this.lblSpecify);
            this.panelContent.Controls.SetChildIndex(this.lblSpecify, 0);
            this.panelContent.Controls.SetChildIndex(this.txtPath, 0);
            // 
            // lblSpecify
            // 
            lblSpecify.DoGotFocus = false;
            lblSpecify.DrawBorder = false;
            lblSpecify.EnableChangeColor = false;
            lblSpecify.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblSpecify.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            lblSpecify.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            lblSpecify.Location = new System.Drawing.Point(19, 143);
            lblSpecify.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblSpecify.Name = "lblSpecify";
            lblSpecify.ShowFocus = false;
            lblSpecify.Size = new System.Drawing.Size(123, 13);
            lblSpecify.TabIndex = 6;
            lblSpecify.TabStop = false;
            lblSpecify.Text = "specify path";
            // 
            // btnBrowse
            // 
            btnBrowse.AllowResize = true;
            btnBrowse.BackColor = System.Drawing.Color.Transparent;
            btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            btnBrowse.FlatAppearance.BorderSize = 0;
            btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnBrowse.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnBrowse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            btnBrowse.Location = new System.Drawing.Point(438, 191);
            btnBrowse.Margin = new System.Windows.Forms.Padding(2);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(23, 18);
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = "...";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtPath
            // 
            txtPath.BackColor = System.Drawing.Color.White;
            txtPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            txtPath.DoGotFocus = false;
            txtPath.DrawBorder = true;
            txtPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            txtPath.ForeColor = System.Drawing.Color.White;
            txtPath.Location = new System.Drawing.Point(200, 143);
            txtPath.MaxLength = 32767;
            txtPath.Name = "txtPath";
            txtPath.PasswordChar = '\0';
            txtPath.SelectionLength = 0;
            txtPath.SelectionStart = 0;
            txtPath.Size = new System.Drawing.Size(232, 18);
            txtPath.TabIndex = 1;
            // 
            // LoadUpdates
            // 
            ClientSize = new System.Drawing.Size(480, 299);
            this.Controls.Add(this.btnBrowse);
            this.Name = "LoadUpdates";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            panelContent.ResumeLayout(false);
            panelContent.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
