/*
 * Shows and submits the advanced settings dialog for the Siebel application tier. When the dialog
 * loads, it parses the XML in strAdvancedResponse and passes it to the general tab, which
 * populates its fields. When OK is clicked, it validates the selected tab, builds an
 * "apptier-advanced-ok" request from the general tab's values and sends it through the wizard's
 * progress request channel. The dialog is given DialogResult.OK only in the callback, and only
 * when the response checks out as RESPONSE_OK. strAdvancedResponse must hold well-formed XML
 * before the dialog is shown, because Load parses it with LoadXml.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.siebel
{//----------------------------------------------------
  // dlgAdvanced
  //----------------------------------------------------
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        /// <summary>
        /// Holds the server's current advanced settings as XML. Nothing in this class assigns it,
        /// and it is read once in dlgAdvanced_Load.
        /// </summary>
        public string strAdvancedResponse;
        /// <summary>
        /// Holds the wizard's shared progress request object. It is captured in Load and used by
        /// SendAdvanceRequest, so it stays null until the form has loaded.
        /// </summary>
        clsProgressRequest progReq;
        
        //-------------------------------------------------------------------------
        // dlgAdvanced - Constructor
        //-------------------------------------------------------------------------
         public dlgAdvanced(clsBaseApptierWizard Wizard,string sessionId): base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
		{
            InitializeComponent();
            clsResource.TranslateControls(Controls);
            Text = clsResource.GetRes("117Title");
            // With no DialogResult on the button, a click no longer closes the form by itself.
            // btnOk_Click sends the request, and only SetAdvanced_CBF sets the result after a good
            // response.
            this.btnOk.DialogResult = DialogResult.None;//remove Exit the dialog upon button 'OK' click event 
		}

         //----------------------------------------------------------------------------------------
        private void dlgAdvanced_Load(object sender, System.EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath,"SB_advanced");

            //Setup ProgressRequest
			progReq = Wizard.ProgressRequest;
			
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced in the response are not
            // fetched while it is parsed.
            doc.XmlResolver = null;
            doc.LoadXml(this.strAdvancedResponse);
            FillElements(doc);
        }

         private void btnOk_Click(object sender, System.EventArgs e)
         {
             // Validation is keyed by the selected tab's Name. An invalid tab stops the send, so
             // nothing leaves the dialog.
             if(!isScreenValid(this.AdvancedTab.SelectedTab.Name)) 
                 return;
             
             string strRequest = this.BuilAdvanceRequest();
             SendAdvanceRequest(strRequest);
         }

         //-----------------------------------------------------------------------------------------------------
        private void FillElements(XmlDocument ddResponse)
        {
            // The general tab is filled only when the parsed document has content.
            if (ddResponse.InnerXml != "")
            {
                this.getGeneralTab().Fill(ddResponse);
                
            }
        }
        //----------------------------------------------------------------------------------------
        private string BuilAdvanceRequest()
        {
            // The general tab writes its current values into the request, and the popup type is
            // set to OK before the request is serialised with GetData.
            SetupRequest request = new SetupRequest("apptier-advanced-ok");
			getGeneralTab().UpdateSetRequest(request);
			request.SetPopup(SetupRequest.PopupType.OK);


            return request.GetData();
        }

        //---------------------------------------------------------------------------------------
        private void SendAdvanceRequest(string strRequest)
        {
            // The indicator turned on here is turned off first thing in SetAdvanced_CBF, whatever
            // the response state.
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(strRequest, true, new clsRequest.RequestCallback(SetAdvanced_CBF), Wizard.SessionID, "", this);
        }

        //----------------------------------------------------------------------------------------
        private void SetAdvanced_CBF(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            if (State == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                 // Only RESPONSE_OK sets the result, which closes the form when it was opened with
                 // ShowDialog. Any other state leaves the dialog open with the entered values.
                 this.DialogResult = DialogResult.OK;
            }
        }

        //-----------------------------------------------------------------------------------------------------
        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling Deselecting keeps the user on a tab whose values fail validation, so
            // every tab is valid before another one can be selected.
            if(!isScreenValid(e.TabPage.Name))
                e.Cancel = true;
        }
         #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing && components != null) 	        {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
            // btnOk
            // 

            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
