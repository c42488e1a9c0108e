/*
 * Advanced-settings dialog for the Sybase replication tier, showing only the shared general tab.
 * The XML given to the constructor fills that tab on load. OK validates the current tab, builds an
 * "apptier-advanced" request from the general settings and sends it. The dialog closes only when
 * the callback reports success. Tabs cannot be left while their input fails validation.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;



namespace com.precise.apptiers.sybaseReplication
{
    public class frmAdvance : clsBaseApptierAdvancedDialog
    {
        private clsProgressRequest progReq;
        /// <summary>
        /// Kept from the constructor and parsed in frmAdvance_Load; null or empty means nothing is
        /// filled.
        /// </summary>
        private string strResponse;
        private System.ComponentModel.IContainer components = null;

        public frmAdvance(string sessionId, clsProgressRequest progressReq, clsBaseApptierWizard oWizard, string Response)
            : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, oWizard)
        {
            InitializeComponent();
            clsResource.TranslateControls(Controls);
            progReq = progressReq;
            strResponse = Response;
        }

        #region sendSetAdvanceRequest
        private void SendSetAdvanceRequest(string strRequest)
        {
            
            // The busy state shown here is cleared first thing in SetAdvancedCallBackFunc.
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(strRequest, true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), Wizard.SessionID, "", this);
        }

        private void SetAdvancedCallBackFunc(string strResponse)
        {
           
            DisplayCommunicationInProgress(false);
            // A failed response leaves DialogResult unset, so the form stays open; btnOk uses
            // None, so only this line closes the dialog.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        #endregion


        #region Events handling

        private void btnOk_Click(object sender, EventArgs e)
        {
            string strRequest;
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
            {
                return;
            }

            strRequest = BuilAdvanceRequest();
            SendSetAdvanceRequest(strRequest);
        }
        #endregion
   
        #region methods
        private string BuilAdvanceRequest()
        {
            SetupRequest sr = new SetupRequest("apptier-advanced");
            // This request carries an OK popup setting, which the OA dialog's request does not
            // set.
            sr.SetPopup(SetupRequest.PopupType.OK);

            getGeneralTab().UpdateSetRequest(sr);

            return sr.GetData();

        }

        private void fillElements (XmlDocument ddResponse)
        {
            // An empty document, which comes from a null or empty response, skips filling, so the
            // general tab keeps its defaults.
            if (ddResponse.InnerXml != "")
            {
                getGeneralTab().Fill(ddResponse);
            }
        }

        #endregion

        private void frmAdvance_Load(object sender, EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "RS_advanced");
            XmlDocument ddResponse = new XmlDocument();
            // With no resolver, loading cannot fetch external entities or DTDs.
            ddResponse.XmlResolver = null;
            if (!string.IsNullOrEmpty(strResponse))
            {
                ddResponse.LoadXml(strResponse);
            }

            fillElements(ddResponse);
           
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling the switch keeps the user on the tab that failed validation.
            if (!isScreenValid(e.TabPage.Name))
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(384, 491);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(301, 491);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(19, 491);
            // 
            // panelContainer
            // 
            this.panelContainer.Size = new System.Drawing.Size(478, 406);
            // 
            // frmAdvance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.ClientSize = new System.Drawing.Size(480, 531);
            this.Name = "frmAdvance";
            this.Text = "frmAdvance";
            this.Load += new System.EventHandler(this.frmAdvance_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
