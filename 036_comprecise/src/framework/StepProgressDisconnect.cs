/*
 * Runs the disconnect step of a wizard. When the step is shown, it locks Back and Next and sends a
 * "detach" request carrying the wizard's proxy alias through the wizard's progress request.
 * Progress messages are shown as they arrive. A failed final response re-enables Back. A
 * successful one enables Next, picks StepUninstallActionItems when the response lists action items
 * or StepFinishConnection otherwise, and then moves on without waiting for the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.I3ProgressNotifier;
using com.precise.shared.logger;

namespace com.precise.framework
{
	public class StepProgressDisconnect : APM_BaseInteriorStep
	{
		public const string STEP_NAME = "StepProgressDisconnect";

		private const string SESSION_ID						= "%session-id%";
		private const string I3_PROXY_ALIAS					= "%i3-proxy-alias%";
		private const string DISTRIBUTION_FOLDER			= "distribution";

		private clsProgressRequest progReq;
		
		private string strSessionID;
		private string i3ProxyAlias;
		private I3ProgressNotifier progressBar1;
		private IContainer components = null;

		public StepProgressDisconnect(APM_BaseWizard myWizard) : base(myWizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Takes the title from the wizard caption, replacing the key the designer set.
			StepTitle = Wizard.Text;
			com.precise.shared.resource.clsResource.TranslateControls(Controls);
		}

		private void StepProgressDisconnect_ShowingStep(object sender, ShowStepEventArgs e)
		{
			progressBar1.Reset();
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL);			
			// Both buttons stay disabled until SetupCallBackFunc or a caught failure re-enables
			// one of them.
			Wizard.BackEnabled = false;
			Wizard.NextEnabled = false;
			
			try
			{
				ReloadStep = false;
				// The casts to APM_Wizard sit inside this try, so a wizard of another type is
				// logged here and Back is re-enabled.
				DisconnectI3FromMI3(((APM_Wizard)Wizard).MI3ServerName, ((APM_Wizard)Wizard).MI3GuiPort);
				FirstLoadStep = false;
				ReloadStep = false;
			}
			catch (Exception exc)
			{
				clsLogger.log("Failed in stepProgressDisconnect: " + exc.Message, clsLogger.LogLevels.Severe, exc);
				Wizard.BackEnabled = true;
			}
		}
		
		private void DisconnectI3FromMI3 (string MI3ServerName, int MI3GuiPort) 
		{
			try
			{

				strSessionID = ((APM_Wizard)Wizard).SessionID;
				progReq = ((APM_Wizard)Wizard).ProgressRequest;
				i3ProxyAlias = ((APM_Wizard)Wizard).i3ProxyAlias;

				Request request = new Request("detach");
				request.AddParameter("alias", i3ProxyAlias);

				// Lets pending window messages run, such as repainting the reset progress display,
				// before the request is sent.
				Application.DoEvents();
				DisplayCommunicationInProgress(true);
				// SetupCallBackFunc receives the final response and SetupProgressCallBackFunc
				// receives each progress message; the request body is the detach command with its
				// alias parameter.
				progReq.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetupCallBackFunc), 
											strSessionID, ((APM_Wizard)Wizard).srcDistributionFolder, Wizard, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));				
			} 
			catch (Exception e)
			{
            	DisplayCommunicationInProgress(false);
				clsLogger.log("DisconnectI3FromMI3 failed (" + MI3ServerName + "," + MI3GuiPort + "," + e.Message+ ")", clsLogger.LogLevels.Severe, e);
				Wizard.BackEnabled = true;
			}
		}

		private void SetupProgressCallBackFunc(string strResponse)
		{
			progressBar1.UpdateProgress(strResponse, 0);
		}

		private void SetupCallBackFunc(string strResponse)
		{
            DisplayCommunicationInProgress(false);
			// Any state other than RESPONSE_OK leaves Next disabled and Back enabled, so the user
			// can only go back.
			clsProgressRequest.ResponseState nRetVal = clsProgressRequest.CheckResponse(strResponse);

			if (nRetVal != clsProgressRequest.ResponseState.RESPONSE_OK) 
			{
				clsLogger.log("Disconnect Precise failed.", clsLogger.LogLevels.Severe);

				Wizard.BackEnabled = true;
				return;
			};

			Wizard.NextEnabled = true;
			
			SetupResponse response = new SetupResponse (strResponse);
			string actionItems = response.GetSelectedValue("action-items");

			// Null and an empty string both count as no action items, which sends the wizard to
			// the finish step.
			if ((actionItems != null) && (actionItems != ""))
			{
				//we have to uninstall some perspectives
				this.NextStep = "StepUninstallActionItems";
				StepUninstallActionItems StUninstallActionItems = (StepUninstallActionItems) Wizard.GetStep("StepUninstallActionItems");
				// The uninstall step gets this step's title and the raw action-items text to work
				// from.
				StUninstallActionItems.StepTitle = StepTitle;
				StUninstallActionItems.StepDescription = com.precise.shared.resource.clsResource.GetTRes("~95");
				StUninstallActionItems.strActionItems = actionItems;
			}
			else
			{
				//Done, disconnection successful
				StepFinishConnection FinishStep = (StepFinishConnection)Wizard.GetStep("StepFinishConnection");
				FinishStep.StepTitle = com.precise.shared.resource.clsResource.GetTRes("~DescriptionDisconnectingNode");
				this.NextStep = "StepFinishConnection";
			}
			
			// NextStep is set on both branches before this call, so the wizard advances to the
			// chosen step without a Next click.
			OnNext();
		}
		
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepProgressDisconnect));
			this.progressBar1 = new com.precise.shared.I3ProgressNotifier.I3ProgressNotifier();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Size = new System.Drawing.Size(531, 30);
			this.LblTextDesc.Text = "~ProgressDisconnectDesc";
			// 
			// progressBar1
			// 
			this.progressBar1.BackColor = System.Drawing.Color.White;
			this.progressBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressBar1.BackgroundImage")));
			this.progressBar1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.progressBar1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.progressBar1.Location = new System.Drawing.Point(23, 132);
			this.progressBar1.MinimumSize = new System.Drawing.Size(0, 79);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(542, 263);
			this.progressBar1.TabIndex = 5;
			// 
			// StepProgressDisconnect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.Controls.Add(this.progressBar1);
			this.Name = StepProgressDisconnect.STEP_NAME;
			this.PreviousStep = "StepInstallType";
			this.StepDescription = "~Progress";
			this.StepTitle = "~DescriptionDisconnectingNode";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepProgressDisconnect_ShowingStep);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.progressBar1, 0);
			this.ResumeLayout(false);

		}
		#endregion
    }
}
