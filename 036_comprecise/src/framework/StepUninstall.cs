/*
 * A wizard step that runs the uninstall and shows its progress. Each time it is shown it resets
 * the progress notifier and sends a "setup" request with two callbacks: one that feeds interim
 * progress text to the notifier, and one that handles the final reply. On failure it logs the
 * error and re-enables Back to the uninstall summary. On success it stores the reply for the
 * action-items step and advances to it.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
namespace com.precise.framework
{
    public class StepUninstall : APM_BaseInteriorStep
    {
        public const string STEP_NAME = "StepUninstall";

        private System.ComponentModel.IContainer components = null;
        private com.precise.shared.I3ProgressNotifier.I3ProgressNotifier progressBar1;
        /// <summary>
        /// Public so that a later step can read the final reply. It stays empty until an OK reply
        /// arrives.
        /// </summary>
        public string strActionItemsResponse = "";
        
        #region Initialization
        public StepUninstall(APM_BaseWizard myWizard):base(myWizard)
        {
            InitializeComponent();
            // This is only the initial title. It is replaced with the "~DescriptionUninstallNode"
            // text each time the step is shown.
            this.StepTitle = this.Wizard.Text;
            
            // Translate all controls in the wizard
            clsResource.TranslateControls(this.Controls);
        }
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepUninstall));
            this.progressBar1 = new com.precise.shared.I3ProgressNotifier.I3ProgressNotifier();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(531, 67);
            this.LblTextDesc.Text = "~UninstallDesc1";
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
            this.progressBar1.TabIndex = 4;
            // 
            // StepUninstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Controls.Add(this.progressBar1);
            this.Name = StepUninstall.STEP_NAME;
            this.StepDescription = "~Uninstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepUninstall_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.progressBar1, 0);
            this.ResumeLayout(false);

        }
        #endregion
        
        #region Setup Framework
        /// <summary>
        /// Runs each time the step is shown, so every visit starts from a reset progress display
        /// and sends a new uninstall request.
        /// </summary>
        private void StepUninstall_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Reset Progress bar
            progressBar1.Reset();

            // Set the current node in the left bar.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL);
            // The step title changes every time we come in so its not set to designer file
            StepTitle = clsResource.GetTRes("~DescriptionUninstallNode"); 
            // Send the request
            SetupRequest reqBuilder = new SetupRequest("setup");
            // The progress display stays on until SetupCallBackFunc receives the final reply.
            DisplayCommunicationInProgress(true);
            ((APM_Wizard)Wizard).ProgressRequest.SendProgressRequest(reqBuilder.GetData(), true, new clsRequest.RequestCallback(SetupCallBackFunc), ((APM_Wizard)Wizard).SessionID, "", Wizard, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));
        }
        /// <summary>
        /// Called for each interim reply. It passes the text to the notifier with 0 as the second
        /// argument.
        /// </summary>
        private void SetupProgressCallBackFunc(string strResponse)
        {
            progressBar1.UpdateProgress(strResponse, 0);
        }
        /// <summary>
        /// Any state other than OK counts as a failure here: it is logged as severe, and the user
        /// can only go back. On OK the reply is stored before OnNext so the action-items step can
        /// read it.
        /// </summary>
        private void SetupCallBackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState rState = clsProgressRequest.CheckResponse(strResponse);
            if (rState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                clsLogger.log("Framework uninstall failed", clsLogger.LogLevels.Severe);
                PreviousStep = "StepUninstallSummary";
                Wizard.BackEnabled = true;
            }
            else
            {
                NextStep = "StepUninstallActionItems";
                strActionItemsResponse = strResponse;
                OnNext();
            }
        }
        #endregion
    }
}
