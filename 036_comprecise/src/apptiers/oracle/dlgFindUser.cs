/*
 * Dialog that searches for user names by a filter pattern and lets the user pick one. The Find
 * button, or an outside call to sendFindRequest, sends an apptier-set-user-filter request through
 * the wizard's progress request, with the text box contents as the oracle-user-filter parameter.
 * The fillListView callback then loads the XML response into the list. Selecting a row copies its
 * text into selectedUserName for callers to read. setFilterText can prefill the box with a pattern
 * wrapped in percent signs.
 */
using System;
using System.Collections.Generic;
using com.precise.shared.i3WizardFramework;
using System.Xml;
using System.ComponentModel;
using com.precise.shared.BaseControls;
using System.Windows.Forms;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.oracle
{
    public class dlgFindUser : APM_BaseDialog
    {

        /// <summary>
        /// Used both as the request parameter name and as the key passed to Fill when reading the
        /// response into the list.
        /// </summary>
        private const string ORACLE_USER_FILTER = "oracle-user-filter";
        private PreciseLabel labUserNameFilter;
        private IContainer components = null;

        private PreciseLabel labAvailableUsers;
        private PreciseButton btnFind;
        private ListView listViewUsers;
        private ColumnHeader colSelectedPorts;
        private PreciseTextBox txtUserName;
        /// <summary>
        /// Backing value for selectedUserName; null until the selection first changes, then an
        /// empty string whenever no row is selected.
        /// </summary>
        private String mSelectedUserName;

        /// <summary>
        /// Supplies the progress request, session ID and help files path; set in the constructor
        /// and used by each request and by help setup.
        /// </summary>
        BaseAppTierWizard m_wizard;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgFindUser));
            this.labUserNameFilter = new PreciseLabel();
            this.labAvailableUsers = new PreciseLabel();
            this.txtUserName = new PreciseTextBox();
            this.btnFind = new PreciseButton();
            this.listViewUsers = new System.Windows.Forms.ListView();
            this.colSelectedPorts = new System.Windows.Forms.ColumnHeader();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.listViewUsers);
            this.panelContainer.Controls.Add(this.btnFind);
            this.panelContainer.Controls.Add(this.txtUserName);
            this.panelContainer.Controls.Add(this.labAvailableUsers);
            this.panelContainer.Controls.Add(this.labUserNameFilter);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(75, 14);
            this.lblTitle.Text = "~orFindUser";
            // 
            // labUserNameFilter
            // 
            this.labUserNameFilter.AutoSize = true;
            this.labUserNameFilter.BackColor = System.Drawing.Color.Transparent;
            this.labUserNameFilter.DrawBorder = false;
            this.labUserNameFilter.Font = new System.Drawing.Font("Arial", ((float)(12F)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labUserNameFilter.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labUserNameFilter.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.labUserNameFilter.Location = new System.Drawing.Point(19, 19);
            this.labUserNameFilter.Name = "labUserNameFilter";
            this.labUserNameFilter.Size = new System.Drawing.Size(40, 14);
            this.labUserNameFilter.TabIndex = 0;
            this.labUserNameFilter.Text = "~2713";
            // 
            // labAvailableUsers
            // 
            this.labAvailableUsers.AutoSize = true;
            this.labAvailableUsers.BackColor = System.Drawing.Color.Transparent;
            this.labAvailableUsers.DrawBorder = false;
            this.labAvailableUsers.Font = new System.Drawing.Font("Arial", ((float)(11F)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labAvailableUsers.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labAvailableUsers.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.labAvailableUsers.Location = new System.Drawing.Point(19, 44);
            this.labAvailableUsers.Name = "labAvailableUsers";
            this.labAvailableUsers.Size = new System.Drawing.Size(37, 13);
            this.labAvailableUsers.TabIndex = 1;
            this.labAvailableUsers.Text = "~2714";
            // 
            // txtUserName
            // 
            this.txtUserName.BackColor = System.Drawing.Color.White;
            this.txtUserName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUserName.DrawBorder = true;
            this.txtUserName.Font = new System.Drawing.Font("Arial", ((float)(12F)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUserName.ForeColor = System.Drawing.Color.White;
            this.txtUserName.Location = new System.Drawing.Point(200, 19);
            this.txtUserName.MaxLength = 32767;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.PasswordChar = '\0';
            this.txtUserName.SelectionLength = 0;
            this.txtUserName.SelectionStart = 0;
            this.txtUserName.Size = new System.Drawing.Size(172, 18);
            this.txtUserName.TabIndex = 0;
            // 
            // btnFind
            // 
            this.btnFind.AllowResize = false;
            this.btnFind.BackColor = System.Drawing.Color.Transparent;
            this.btnFind.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFind.BackgroundImage")));
            this.btnFind.FlatAppearance.BorderSize = 0;
            this.btnFind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFind.Font = new System.Drawing.Font("Arial", ((float)(11F)), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnFind.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
            this.btnFind.Location = new System.Drawing.Point(380, 19);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(81, 18);
            this.btnFind.TabIndex = 1;
            this.btnFind.Text = "~2712";
            this.btnFind.UseVisualStyleBackColor = false;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // listViewUsers
            // 
            this.listViewUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelectedPorts});
            this.listViewUsers.FullRowSelect = true;
            this.listViewUsers.GridLines = true;
            this.listViewUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewUsers.HideSelection = false;
            this.listViewUsers.Location = new System.Drawing.Point(19, 69);
            this.listViewUsers.MultiSelect = false;
            this.listViewUsers.Name = "listViewUsers";
            this.listViewUsers.Size = new System.Drawing.Size(199, 300);
            this.listViewUsers.TabIndex = 75;
            this.listViewUsers.UseCompatibleStateImageBehavior = false;
            this.listViewUsers.View = System.Windows.Forms.View.Details;
            this.listViewUsers.SelectedIndexChanged += new System.EventHandler(this.listViewUsers_SelectedIndexChanged);
            // 
            // colSelectedPorts
            // 
            this.colSelectedPorts.Width = 195;
            // 
            // dlgFindUser
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.DialogDescription = "~orFindUser";
            this.Name = "dlgFindUser";
            this.Text = "~orFindUser";
            this.Load += new System.EventHandler(this.dlgFindUser_Load);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// dedicated constructor for the wizard option dialog
        /// </summary>
        /// <param name="wizard"></param>
        public dlgFindUser(BaseAppTierWizard wizard)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // save the wizard
            m_wizard = wizard;
            // Required to support translations
            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);
            
            // Set after TranslateControls so the caption comes straight from the orFindUser
            // resource.
            this.Text = com.precise.shared.resource.clsResource.GetRes("orFindUser");

        }

        [Browsable(false)]
        public String selectedUserName
        {
            get
            {
                return mSelectedUserName;
            }
            set
            {
                mSelectedUserName = value;
            }
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            sendFindRequest();
        }
        
        /// <summary>
        /// Runs as the request callback and turns off the progress display that sendFindRequest
        /// turned on.
        /// </summary>
        private void fillListView(String strResponse)
        {
            // hide the communication
            DisplayCommunicationInProgress(false);

            // check if the response is OK 
            clsProgressRequest.ResponseState eCommandResponse = clsProgressRequest.CheckResponse(strResponse);

            // Only an OK response fills the list; for any other state this method leaves the list
            // as it was.
            if (eCommandResponse == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument ddResponse = new XmlDocument();
                ddResponse.LoadXml(strResponse);
                // Fill in the list
                com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, listViewUsers, ORACLE_USER_FILTER, com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard.ListType.STANDARD_LIST, ORACLE_USER_FILTER);
            }
        }
        /// <summary>
        /// user name selected
        /// </summary>
        private void listViewUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so that deselecting leaves an empty name rather than the previous
            // choice; with MultiSelect off, at most one item can be selected.
            selectedUserName = "";
            if (listViewUsers.SelectedItems.Count > 0)
            {
                selectedUserName = listViewUsers.SelectedItems[0].Text;
            }
        }

        public void setFilterText(String text)
        {
            // Adds each % wildcard only if it is missing, so 'SCOTT' becomes '%SCOTT%', '%SC'
            // becomes '%SC%', and an empty string becomes '%'. The text must not be null.
            if (!text.StartsWith("%"))
                text = "%" + text;
            if (!text.EndsWith("%"))
                text += "%";
            txtUserName.Text = text;
        }

        public void sendFindRequest()
        {
            // The box text is sent unchanged as a required field, and the progress display shown
            // here is hidden again in fillListView.
            SetupRequest setReq = new SetupRequest("apptier-set-user-filter");
            // Get data to the setup request
            setReq.AddParameter(ORACLE_USER_FILTER, txtUserName.Text);
            setReq.AddRequiredField(ORACLE_USER_FILTER);

            // display the communication
            DisplayCommunicationInProgress(true);
            
            // send the request
            m_wizard.ProgressRequest.SendProgressRequest(setReq.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(fillListView), m_wizard.SessionID, "", m_wizard);
        }

        /// <summary>
        /// Sets up context help from the wizard's source files path.
        /// </summary>
        private void dlgFindUser_Load(object sender, EventArgs e)
        {
            // context help
            initHelpParams(m_wizard.strSrcFilesPath, "OR_FindUser");
        }
    }
}
