/*
 * Drives the install-progress step that logs in and attaches an I3 proxy through the main server.
 * When the step is shown, it disables navigation, logs in through APM_Wizard, opens the progress
 * request channel and sends an "attach" request. That request carries the proxy host, port, admin
 * user and encrypted password taken from the public fields. Intermediate messages go to the
 * progress notifier. The final response routes the wizard to the action-items step when the server
 * returns action items, and to the finish-connection step otherwise. Back is re-enabled after a
 * failed login, an exception or a failed response, and Next is enabled only on success.
 */
using System;
using System.Windows.Forms;
using com.precise.apptiers.siebel;
using com.precise.shared;
using com.precise.shared.clsRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.utils;

namespace com.precise.framework
{
    public class StepProgressConnect : APM_BaseInteriorStep
    {
        public const string STEP_NAME = "StepProgressConnect";

        private const string SESSION_ID = "%session-id%";
        private const string I3_PROXY_HOST = "%i3-proxy-host%";
        private const string I3_PROXY_PORT = "%i3-proxy-port%";
        private const string I3_PROXY_ADMIN_USER = "%i3-proxy-admin-user%";
        private const string I3_PROXY_ADMIN_PASS = "%i3-proxy-admin-pass%";

        /// <summary>
        /// Proxy connection values for the attach request. Nothing in this class assigns them, so
        /// they must be filled before the step is shown.
        /// </summary>
        public string i3ProxyHost = "";
        public string i3ProxyPort = "";
        public string i3ProxyAdminUser = "";
        public string i3ProxyAdminPass = "";
		
        private com.precise.shared.I3ProgressNotifier.I3ProgressNotifier progressBar1;
        /// <summary>
        /// Both are copied from the wizard in AttachI3ToMI3, after the setup request has arrived.
        /// </summary>
        private string strSessionID = null;
        private clsProgressRequest progReq = null;

        //-----------------------------------------------------------------------------------------------------
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepProgressConnect));
            this.progressBar1 = new com.precise.shared.I3ProgressNotifier.I3ProgressNotifier();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(531, 30);
            this.LblTextDesc.Text = "~ProgressConnectDesc";
            // 
            // progressBar1
            // 
            this.progressBar1.BackColor = global::System.Drawing.Color.White;
            this.progressBar1.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("progressBar1.BackgroundImage")));
            this.progressBar1.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
            this.progressBar1.Font = new global::System.Drawing.Font("Arial", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
            this.progressBar1.Location = new global::System.Drawing.Point(23, 132);
            this.progressBar1.MinimumSize = new global::System.Drawing.Size(0, 79);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new global::System.Drawing.Size(542, 263);
            this.progressBar1.TabIndex = 5;
            // 
            // StepProgressConnect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Controls.Add(this.progressBar1);
            this.Name = "StepProgressConnect";
            this.PreviousStep = "StepConnectI3";
            this.StepDescription = "~Progress";
            this.StepTitle = "~DescriptionAddNode";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepProgressConnect_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.progressBar1, 0);
            this.ResumeLayout(false);
        }

        #endregion

        //-----------------------------------------------------------------------------------------------------
        public StepProgressConnect(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            StepTitle = Wizard.Text;
            clsResource.TranslateControls(Controls);
        }
        //-----------------------------------------------------------------------------------------------------
        void StepProgressConnect_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // The notifier is cleared each time the step is shown, so messages from an earlier
            // attempt are not kept.
            progressBar1.Reset();

            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL);
            Wizard.BackEnabled = false;
            // Both buttons stay disabled while connecting. The failure paths re-enable Back, and
            // SetupCallBackFunc enables Next.
            Wizard.NextEnabled = false;

            try
            {
                ReloadStep = false;

                // If login fails, nothing is attached and Back is enabled so the user can leave
                // the step.
                if( !((APM_Wizard)this.Wizard).Login() )
				{
					this.DisplayCommunicationInProgress(false);
                    this.Wizard.BackEnabled = true;
					return;
				}
				
                AttachI3ToMI3(((APM_Wizard)this.Wizard).MI3ServerName, ((APM_Wizard)this.Wizard).MI3GuiPort);
                
				FirstLoadStep = false;
                ReloadStep = false;
            }
            catch (System.Exception exp)
            {
                // This also catches the exception rethrown by AttachI3ToMI3 after it has logged
                // its own details.
                clsLogger.log("Failed in stepProgressConnect: " + exp.Message, clsLogger.LogLevels.Severe, exp);
				this.Wizard.BackEnabled = true;
            }
        }
	
        //---------------------------------------------------------------------
        private void AttachI3ToMI3(string MI3ServerName, int MI3GuiPort)
        {
			try
			{
				// Create the handler for Progress requests from MI3
				string strHandlerName = "in-main-progress-handler";

				((APM_Wizard)this.Wizard).InitProgReq(MI3ServerName, MI3GuiPort, strHandlerName, ((APM_Wizard)this.Wizard).strProtocol);
				// Polls every 10 ms until the wizard flags that its setup request has arrived. The
				// session id and progress request read next are taken only after that.
				while (!((APM_Wizard)this.Wizard).blnSetupRequestArrived)
					clsUtils.Sleep(10);
				
				strSessionID = ((APM_Wizard)this.Wizard).SessionID;
				progReq = ((APM_Wizard)this.Wizard).ProgressRequest;

				// Build the attach request
				Request attachRequest = new Request("attach");
				attachRequest.AddParameter("host", this.i3ProxyHost);
				attachRequest.AddParameter("port", this.i3ProxyPort);
				attachRequest.AddParameter("i3-user", this.i3ProxyAdminUser);
				// Only the encrypted form of the admin password is placed in the request.
				attachRequest.AddParameter("i3-encrypted-password", ((APM_Wizard)this.Wizard).i3Encryption.encrypt(this.i3ProxyAdminPass));

				// Lets pending window messages run before the indicator is shown and the request
				// is sent.
				Application.DoEvents();
				// Send it
				DisplayCommunicationInProgress(true);
				// Intermediate progress messages go to SetupProgressCallBackFunc and the final
				// response to SetupCallBackFunc. The distribution folder path is sent along with
				// the session id.
				progReq.SendProgressRequest(attachRequest.GetData(), true, new clsRequest.RequestCallback(SetupCallBackFunc), strSessionID, ((APM_Wizard)this.Wizard).srcDistributionFolder, this.Wizard, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));
			}
			catch(System.Exception ex)
			{
				this.DisplayCommunicationInProgress(false);
				clsLogger.log("AttachI3ToMI3 failed (" + MI3ServerName + "," + MI3GuiPort + "," + ex.Message + ")", clsLogger.LogLevels.Severe, ex);
				// Rethrowing lets ShowingStep's catch log the failure and re-enable Back.
				throw;
			}
		} //AttachI3ToMI3
        //-----------------------------------------------------------------------------------------------------
        private void SetupProgressCallBackFunc(string strResponse)
        {
            progressBar1.UpdateProgress(strResponse, 0);
        }
        //-----------------------------------------------------------------------------------------------------
        private void SetupCallBackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            // For any state other than RESPONSE_OK, the failure is logged and only Back is
            // re-enabled, so the wizard cannot move forward.
            if (State != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                clsLogger.log("Connect Precise failed.", clsLogger.LogLevels.Severe);
				Wizard.BackEnabled = true;
                return;
            }

            Wizard.NextEnabled = true;

            SetupResponse response = new SetupResponse(strResponse);
            string sActionItems = response.GetSelectedValue("action-items");
            // A null or empty action-items value means there is nothing to show, so the finish
            // step is chosen.
            if ((sActionItems != null) && (sActionItems != ""))
            {
                this.NextStep = StepUninstallActionItems.STEP_NAME;

                StepUninstallActionItems step = (StepUninstallActionItems)Wizard.GetStep(StepUninstallActionItems.STEP_NAME);

                step.StepTitle = this.StepTitle;
                step.StepDescription = clsResource.GetTRes("~95");
                // Hands the action items to the uninstall action-items step, which is reused here
                // under this step's title.
                step.strActionItems = sActionItems;
            }
            else
            {
                StepFinishConnection step = (StepFinishConnection)Wizard.GetStep(StepFinishConnection.STEP_NAME);
                step.StepTitle = clsResource.GetTRes("~DescriptionAddNode");
                this.NextStep = StepFinishConnection.STEP_NAME;
            }
            // Moves the wizard on as soon as the response is handled, without the user clicking
            // Next.
            base.OnNext();
        }
    }
}
