/*
 * Shows the advanced settings dialog for an app tier, filling its general tab from an XML response
 * and sending the edited values back to the server. The constructor stores the response XML, and
 * the Load handler parses it and hands it to the general tab. Clicking OK checks the selected tab,
 * builds an "apptier-advanced-ok" request from the general tab and sends it asynchronously through
 * the wizard's progress request. The dialog closes only when the callback gets an OK response.
 * Switching away from an invalid tab is blocked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.os
{
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        public string strAdvancedResponse;
        /// <summary>
        /// Raw XML passed to the constructor; it is parsed only when the dialog loads, not when it
        /// is built.
        /// </summary>
        private string strResponse;
        private com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard m_wizard;
        /// <summary>
        /// Dispose of resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // dlgAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Load += new System.EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Constructor for this dialog.
        /// </summary>
        public dlgAdvanced(string Response, com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard Wizard, string sessionId) : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
        {
            InitializeComponent();
            m_wizard = Wizard;
            //Set the buttons name according to resource
            clsResource.TranslateControls(Controls);

            strResponse = Response;

            this.Text = clsResource.GetRes("117Title");
            // With DialogResult None, clicking OK does not close the form by itself. The only
            // close shown here is SetAdvanced_CBF setting DialogResult.OK after a successful
            // reply.
            btnOk.DialogResult = DialogResult.None;
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            initHelpParams(this.m_wizard.strSrcFilesPath, "OS_advanced");
            XmlDocument doc = new XmlDocument();
            // LoadXml throws if the stored response is not well-formed XML, so Load fails before
            // any field is filled.
            doc.LoadXml(strResponse);		
            FillElements(doc);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only the current tab is checked here. Any other tab the user left already passed the
            // check in AdvancedTab_Deselecting.
            if(!isScreenValid(AdvancedTab.SelectedTab.Name))
            {
                return;
            }

            string strRequest = BuilAdvanceRequest();
            SendAdvanceRequest(strRequest);
        }

        private void FillElements(XmlDocument ddResponse)
        {
            //General Tab
            if (ddResponse.InnerXml != "")
            {
                getGeneralTab().Fill(ddResponse);
            }           
        }

        private string BuilAdvanceRequest()
        {
            SetupRequest request = new SetupRequest("apptier-advanced-ok");
            request.SetPopup(SetupRequest.PopupType.OK);

            // The general tab writes its field values into the request before it is turned into a
            // string.
            getGeneralTab().UpdateSetRequest(request);
            return request.GetData();
        }
		
        private void SendAdvanceRequest(string strRequest)
        {			
            // The progress display stays on until SetAdvanced_CBF turns it off when the reply
            // arrives.
            DisplayCommunicationInProgress(true);
            m_wizard.ProgressRequest.SendProgressRequest(strRequest,true,new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvanced_CBF),m_wizard.SessionID,"",this);
        }

        private void SetAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);	

            // On any state other than RESPONSE_OK, DialogResult stays None, so the dialog remains
            // open for the user to correct the values.
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void AdvancedTab_Deselecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            if(!isScreenValid(e.TabPage.Name))
            {
                // Cancelling the deselect keeps the user on the invalid tab until it passes
                // isScreenValid.
                e.Cancel = true;
            }
        }
	}
}
