/*
 * An advanced-settings dialog for the sql tier that fills its controls from an XML reply and saves
 * them through a server request. On Load it parses m_response, and fillElements pushes the values
 * into the storage combo and checkbox, the interpoint tab, chkPeopleSoft and the general tab. OK
 * validates the current tab, builds an apptier-advanced-ok request from the same controls and
 * sends it; the dialog closes with DialogResult.OK only when the server accepts it.
 * addAdvancedRequiredFields lists the same fields for a request built by a caller.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Xml;
using System.Xml.XPath;
using com.precise.shared.clsRequest;
using DevExpress.XtraGrid.Columns;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.BaseControls;
using com.precise.shared.message;


namespace com.precise.apptiers.sql
{
    public class frmAdvance : clsBaseApptierAdvancedDialog
    {
        public PreciseTabPage tabDatabases;
        private PreciseCombo cmbStorageExt;
        private PreciseCheckbox chkStorageExt;
        private PreciseLabel label8;
        private com.precise.shared.progressRequest.clsProgressRequest progReq;
        /// <summary>
        /// XML read on Load; it must be set before the form loads, because frmAdvance_Load parses
        /// it with LoadXml.
        /// </summary>
        public string m_response;
        private string strServerName;
        private PreciseLabel lbl3257;
        private PreciseCheckbox chkPeopleSoft;
        /// <summary>
        /// Setup name shared by cmbStorageExt and chkStorageExt, so both are filled from the same
        /// field and the combo's value is saved under it.
        /// </summary>
        const string ADVANCE_DIALOG_STORAGE_EXTENSION_COMBO = "install-storage-type";
        const string INSTALL_PSOFT_EXTENSION = "install-psoft-extension";

        #region SAP
        const string INSTALL_SAP_INTER_POINT = "install-sap-inter-point";

        const string SAP_SYS_NAME = "sqlserver-sap-system-name";
        const string SAP_APP = "sqlserver-sap-default-application-server";
        const string SAP_SYSTEM = "sqlserver-sap-system-number";
        const string SAP_USER = "sqlserver-sap-user";
        const string SAP_PASS = "sqlserver-sap-encrypted-password";
        const string SAP_CLIENT_ID = "sqlserver-sap-client-id";
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOk gets DialogResult.None here so that a click does not close the dialog; closing
        /// waits for SetAdvancedCallBackFunc.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabDatabases = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label8 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbStorageExt = new com.precise.shared.BaseControls.PreciseCombo();
            this.chkStorageExt = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabDatabases.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabDatabases);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblTitle
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // tabDatabases
            // 
            this.tabDatabases.BackColor = System.Drawing.Color.White;
            this.tabDatabases.Controls.Add(this.label8);
            this.tabDatabases.Controls.Add(this.cmbStorageExt);
            this.tabDatabases.Controls.Add(this.chkStorageExt);
            this.tabDatabases.Location = new System.Drawing.Point(4, 25);
            this.tabDatabases.Name = "tabDatabases";
            this.tabDatabases.Size = new System.Drawing.Size(464, 358);
            this.tabDatabases.TabIndex = 0;
            this.tabDatabases.Text = "~OrStorage";
            // 
            // label8
            // 
            this.label8.DoGotFocus = false;
            this.label8.DrawBorder = false;
            this.label8.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label8.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.label8.Location = new System.Drawing.Point(19, 19);
            this.label8.Name = "label8";
            this.label8.ShowFocus = true;
            this.label8.Size = new System.Drawing.Size(426, 30);
            this.label8.TabIndex = 33;
            this.label8.TabStop = false;
            this.label8.Text = "~2697";
            // 
            // cmbStorageExt
            // 
            this.cmbStorageExt.BackColor = System.Drawing.Color.Transparent;
            this.cmbStorageExt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStorageExt.Location = new System.Drawing.Point(200, 56);
            this.cmbStorageExt.Name = "cmbStorageExt";
            this.cmbStorageExt.SelectedIndex = -1;
            this.cmbStorageExt.Size = new System.Drawing.Size(245, 18);
            this.cmbStorageExt.TabIndex = 2;
            this.cmbStorageExt.Value = "";
            // 
            // chkStorageExt
            // 
            this.chkStorageExt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkStorageExt.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkStorageExt.Location = new System.Drawing.Point(19, 56);
            this.chkStorageExt.Name = "chkStorageExt";
            this.chkStorageExt.Size = new System.Drawing.Size(78, 18);
            this.chkStorageExt.TabIndex = 1;
            this.chkStorageExt.Text = "~2715";
            this.chkStorageExt.CheckedChanged += new System.EventHandler(this.chkStorageExt_CheckedChanged);
            // 
            // frmAdvance
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "frmAdvance";
            this.Load += new System.EventHandler(this.frmAdvance_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabDatabases.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        public frmAdvance(string sessionId, com.precise.shared.progressRequest.clsProgressRequest progressReq,
            clsBaseApptierWizard oWizard, string ServerName)
            : base(GeneralTab.GeneralTabMode.ALL, oWizard, INSTALL_SAP_INTER_POINT, SAP_SYS_NAME, SAP_APP, SAP_SYSTEM, SAP_USER, SAP_PASS, SAP_CLIENT_ID)
        {            
            InitializeComponent();
            clsResource.TranslateControls(this.Controls);
            this.strServerName = ServerName;
            this.progReq = progressReq;

            // These two controls are created after TranslateControls has run, so their text is set
            // directly from resources.
            lbl3257 = new PreciseLabel();
            getInterpointTab().Add(lbl3257);
            lbl3257.Location = new Point(19, 19);
            lbl3257.Name = "lbl3257";
            lbl3257.Size = new Size(436, 31);
            lbl3257.TabIndex = 36;
            lbl3257.Text = clsResource.TranslateString(clsResource.GetRes("3257_SQ"));
            lbl3257.FontType = PreciseLabel.LabelType.SMALL_BLUE;        

            chkPeopleSoft = new PreciseCheckbox();
            getInterpointTab().Add(chkPeopleSoft);
            chkPeopleSoft.Location = new Point(19, 290);
            chkPeopleSoft.Name = "chkPeopleSoft";
            chkPeopleSoft.Text = clsResource.GetRes("3258");
            // The width leaves 19 pixels on each side, matching the left offset at x=19.
            chkPeopleSoft.Size = new Size(this.Width - 38, 18);

            this.Text = clsResource.GetRes("117Title");
            cmbStorageExt.UseDisplayExtention = true;
            cmbStorageExt.SetupName = ADVANCE_DIALOG_STORAGE_EXTENSION_COMBO;
            chkStorageExt.SetupName = ADVANCE_DIALOG_STORAGE_EXTENSION_COMBO;

            chkPeopleSoft.SetupName = INSTALL_PSOFT_EXTENSION;        
        }

        private void SendSetAdvanceRequest(string strRequest)
        {
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(strRequest, true,
                                        new clsRequest.RequestCallback(this.SetAdvancedCallBackFunc),
                                        Wizard.SessionID,"",this);
        }

        /// <summary>
        /// A non-OK reply leaves the dialog open with its values for correction; setting
        /// DialogResult on a modal form closes it.
        /// </summary>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);

            if(state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only the selected tab is checked here; AdvancedTab_Deselecting checks other tabs as
            // the user leaves them.
            if (!isScreenValid(this.AdvancedTab.SelectedTab.Name))
            {
                return;
            }

            string pageSizeAndXml = BuilAdvanceRequest();
            SendSetAdvanceRequest(pageSizeAndXml);
        }   

        private string BuilAdvanceRequest()
        {
            string strLocation = "";
            if (chkStorageExt.Checked && cmbStorageExt.SelectedItem != null)
            {
                strLocation = cmbStorageExt.Value;
            }

            XmlDocument xmlDoc = new XmlDocument();

            SetupRequest request = new SetupRequest("apptier-advanced-ok");

            string data = "";

            // The storage value is sent only while the checkbox is ticked; if the combo shows a
            // value but the box is unticked, an empty value is saved.
            if (chkStorageExt.Checked)
            {
                data = cmbStorageExt.Value;
            }

            request.AddParameter(cmbStorageExt.SetupName, data);
            request.AddParameter(chkPeopleSoft);

            getInterpointTab().UpdateRequest(request);
            getGeneralTab().UpdateSetRequest(request);

            request.AddRequiredField("verify-advanced");

            return request.GetData();
        }

      
        /// <summary>
        /// Does nothing for an empty document. The order matters: the storage checkbox is ticked
        /// when it is enabled and the combo came back with a selection, EnableStorageSection then
        /// matches the combo to it, and InterpointTabLogic runs only once the interpoint tab holds
        /// its values.
        /// </summary>
        private void fillElements(XmlDocument ddResponse)
        {
            if (ddResponse.InnerXml != "")
            {
                clsBaseApptierWizard.Fill(ddResponse, this.cmbStorageExt);
                clsBaseApptierWizard.Fill(ddResponse, this.chkStorageExt);

                if (chkStorageExt.Enabled == true && cmbStorageExt.SelectedIndex != -1)
                {
                    chkStorageExt.Checked = true;
                }

                getInterpointTab().Fill(ddResponse);                
                clsBaseApptierWizard.Fill(ddResponse, this.chkPeopleSoft);

                getGeneralTab().Fill(ddResponse);

                EnableStorageSection(chkStorageExt.Checked);

                getInterpointTab().InterpointTabLogic();
            }
        }

        private string AddPrecentageSign(string strText)
        {
            return "%" + strText + "%";
        }

        private void frmAdvance_Load(object sender, System.EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "SQ_advanced");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(m_response);
            fillElements(doc);
        }

        private void AdvancedTab_Deselecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            if (!isScreenValid(e.TabPage.Name))
            {
                // Cancelling keeps the user on a tab whose fields fail validation.
                e.Cancel = true;
            }
        }

        private void chkStorageExt_CheckedChanged(object sender, System.EventArgs e)
        {
            EnableStorageSection(chkStorageExt.Checked);
        }
        private void EnableStorageSection(bool bEnable)
        {
            cmbStorageExt.Enabled = bEnable;
        }

        /// <summary>
        /// Adds the fields that fillElements reads back; chkStorageExt is filled under the combo's
        /// setup name, so the combo entry covers both.
        /// </summary>
        public void addAdvancedRequiredFields(SetupRequest request)
        {
            request.AddRequiredField(cmbStorageExt);
            request.AddRequiredField(chkPeopleSoft);
            getInterpointTab().UpdateGetRequest(request);
            getGeneralTab().UpdateGetRequest(request);
        }    
    }
}
