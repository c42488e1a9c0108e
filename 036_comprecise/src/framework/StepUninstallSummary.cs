/*
 * Summary step of the framework uninstall flow, which fetches the summary text from the server
 * before the user can continue. On showing, it disables Next, hides the summary control and builds
 * a request that depends on NextStep. A "detach-summary" request is built when NextStep is the
 * disconnect step; otherwise a framework-uninstall setup request asks for the "summary" field. The
 * request is sent through the wizard's ProgressRequest, and GetSummaryCallBackFunc re-enables Next
 * and shows the returned text. The Next button's caption is chosen from the same NextStep test.
 */
using System;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared;
using com.precise.shared.message;
using com.precise.shared.clsRequest;
using com.precise.shared.utils;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.logger;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.I3Summary;

namespace com.precise.framework
{
    public class StepUninstallSummary : APM_BaseInteriorStep
    {
	public const string STEP_NAME = "StepUninstallSummary";

        private IContainer components = null;

        /// <summary>
        /// Hidden at design time and on each showing; only the callback makes it visible.
        /// </summary>
        private I3Summary i3Summary1;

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
		this.i3Summary1 = new com.precise.shared.I3Summary.I3Summary();
		this.SuspendLayout();
		// 
		// LblTextDesc
		// 
		this.LblTextDesc.Size = new System.Drawing.Size(531, 28);
		this.LblTextDesc.Text = "~UninstallSummaryDesc";
		// 
		// i3Summary1
		// 
		this.i3Summary1.BackColor = System.Drawing.Color.Transparent;
		this.i3Summary1.Location = new System.Drawing.Point(20, 90);
		this.i3Summary1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
		this.i3Summary1.Name = "i3Summary1";
		this.i3Summary1.Size = new System.Drawing.Size(525, 308);
		this.i3Summary1.TabIndex = 0;
		this.i3Summary1.Visible = false;
		// 
		// StepUninstallSummary
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
		this.Controls.Add(this.i3Summary1);
		this.Name = STEP_NAME;
		this.NextStep = "StepUninstall";
		this.PreviousStep = "";
		this.StepDescription = "~Summary";
		this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepUninstallSummary_ShowingStep);
		this.Controls.SetChildIndex(this.LblTextDesc, 0);
		this.Controls.SetChildIndex(this.i3Summary1, 0);
		this.ResumeLayout(false);

        }

        public StepUninstallSummary(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();            
            this.StepTitle = this.Wizard.Text;
            clsResource.TranslateControls(this.Controls);
        }  

        private void StepUninstallSummary_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // LEFT_BAR_STEP_SUMMARY is passed through as given to mark the current entry in the left
            // bar.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_SUMMARY);
            setNextButtonText();            
            // Next stays disabled until the callback sees an OK response; any other response
            // leaves it disabled.
            Wizard.NextEnabled = false;
            i3Summary1.Visible = false;
            string request;

            // The disconnect step as NextStep gives the detach request; any other value, including
            // the default "StepUninstall", gives the uninstall request.
            if (NextStep.Equals(StepProgressDisconnect.STEP_NAME))
            {
                com.precise.shared.progressRequest.Request reqSummary = new  com.precise.shared.progressRequest.Request("detach-summary");
                reqSummary.AddParameter("proxy-alias", ((APM_Wizard)Wizard).i3ProxyAlias);
                request = reqSummary.GetData();
            }
            else
            {
                SetupRequest requestG = new SetupRequest("framework-uninstall");
                requestG.AddParameter("setup-process", "framework");
                requestG.AddParameterSetupMode(SetupRequest.SetupMode.UNINSTALL);
                requestG.AddParameter("proxy-alias", ((APM_Wizard)Wizard).i3ProxyAlias);
                requestG.AddRequiredField("summary");                
                request = requestG.GetData();
            }
          
            // The progress display is switched off as the first action of the callback, whatever
            // the response.
            DisplayCommunicationInProgress(true);
            ((APM_Wizard)Wizard).ProgressRequest.SendProgressRequest(request, true, new clsRequest.RequestCallback(GetSummaryCallBackFunc), ((APM_Wizard)Wizard).SessionID, "", Wizard);
        }
        private void setNextButtonText()
        {
            // Defaults to the uninstall caption and is overridden only for the disconnect path.
            Wizard.SummaryButtonText = clsResource.GetRes("UninstallButton");
            if (NextStep.Equals(StepProgressDisconnect.STEP_NAME))
            {
                Wizard.SummaryButtonText = clsResource.GetRes("DisconnectButton");
            }
            NextStep = NextStep;
        }

        private void GetSummaryCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                Wizard.NextEnabled = true;
                SetupResponse response = new SetupResponse(strResponse);
                string summary= response.GetSelectedValue("summary");
                // A response without a "summary" value keeps the control hidden, although Next has
                // already been enabled.
                if (summary != null)
                {
                    i3Summary1.UpdateText(summary);
                    i3Summary1.Visible = true;
                }
            }
        }
    }
}
