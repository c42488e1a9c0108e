/*
 * A wizard step that, when shown, sends an install or uninstall request with progress reporting
 * and then moves on according to the reply. The ShowingStep handler resets the progress notifier,
 * marks the left bar and calls sendRequest. Progress replies go to ProgressCallback, which feeds
 * the notifier, and the final reply goes to SetupCallback. On a failed reply SetupCallback only
 * sets PreviousStep. Otherwise it picks the next step (an override, the action-items step or the
 * finish step) and advances. Overrides for the help index, left-bar step and next step replace the
 * defaults when not null.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.I3ProgressNotifier;

namespace com.precise.shared.apptierBase
{
    public class BaseStepInstall : BaseApptierStep
    {
        public const string STEP_NAME = "StepInstall";

        private BaseAppTierWizard m_wizard;
        private string m_overrideHelpIndex;
        private string m_overrideLeftBarStep;
        private string m_overrideNextStep;
        private bool m_isCluster;
        private bool m_isUninstall;
        /// <summary>
        /// Shows the progress replies; it is reset each time the step is shown.
        /// </summary>
        private I3ProgressNotifier.I3ProgressNotifier i3ProgressNotifier1;
        private System.ComponentModel.IContainer components = null;

        public BaseStepInstall(BaseAppTierWizard wizard, string overrideHelpIndex, string overrideLeftBarStep, string overrideNextStep, bool isCluster, bool isUninstall) : base(wizard)
        {
            // Runs first because it assigns placeholder title and description texts, which the
            // lines below replace.
            InitializeComponent();
            m_wizard = wizard;
            m_isCluster = isCluster;
            m_isUninstall = isUninstall;
            m_overrideHelpIndex = overrideHelpIndex;
            m_overrideLeftBarStep = overrideLeftBarStep;
            m_overrideNextStep = overrideNextStep;
            StepDescription = clsResource.GetRes(getDescriptionResource());
            StepTitle = wizard.Title;
            Name = STEP_NAME;
        }

        private string getDescriptionResource()
        {
            // Uninstall picks 133 for a cluster and 112 otherwise; install always uses 122.
            if (m_isUninstall)
            {
                if (m_isCluster)
                {
                    return "133";
                }
                else
                {
                    return "112";
                }
            }
            else
            {
                return "122";
            }
        }

        private void BaseStepInstall_ShowingStep(object sender, ShowStepEventArgs e)
        {
            i3ProgressNotifier1.Reset();
            // A null override falls back to the default left-bar step "4502".
            if (m_overrideLeftBarStep != null)
            {
                Wizard.LeftBarStepSetCurrent(m_overrideLeftBarStep);
            }
            else
            {
                Wizard.LeftBarStepSetCurrent("4502");
            }

            this.sendRequest();
        }

        private void sendRequest()
        {
            // Only a cluster uninstall sends a cluster-uninstall request for the wizard's entity;
            // install and plain uninstall both send the same setup request through the wizard's
            // progress request.
            if (m_isUninstall)
            {
                if (m_isCluster)
                {
                    // Send to cluster-uninstall
                    Request request = new Request("cluster-uninstall");
                    request.AddParameter("cluster-id", Wizard.EntityId);
                    clsProgressRequest progress = Wizard.ProgressRequest.Clone();
                    // The service id is set on the cloned object, not on Wizard.ProgressRequest
                    // itself.
                    progress.setServiceId("in-cluster-progress");
                    // SetupCallback receives the reply it checks before moving on;
                    // ProgressCallback receives the updates passed to the notifier.
                    progress.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(SetupCallback), Wizard.SessionID, "", Wizard, new clsProgressRequest.ProgressRequestCallback(ProgressCallback));
                }
                else
                {
                    // Send to setup
                    SetupRequest request = new SetupRequest("setup");
                    Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(SetupCallback), Wizard.SessionID, "", Wizard, new clsProgressRequest.ProgressRequestCallback(ProgressCallback));
                }
            }
            else
            {
                // Send to setup
                SetupRequest request = new SetupRequest("setup");
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(SetupCallback), Wizard.SessionID, "", Wizard, new clsProgressRequest.ProgressRequestCallback(ProgressCallback));
            }
            // Set after the request is sent; SetupCallback clears it when the reply arrives.
            DisplayCommunicationInProgress(true);
        }

        private void ProgressCallback(string response)
        {
            this.i3ProgressNotifier1.UpdateProgress(response, 0);
        }

        private void SetupCallback(string response)
        {
            // Cleared first, so the in-progress display ends even on an error reply.
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(response);
            // On any state other than RESPONSE_OK, PreviousStep is set to the wizard's return step
            // and OnNext is not called.
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                PreviousStep = m_wizard.getStepReturnFromErrorOrBack();
                return;
            }

            // A non-null next-step override wins without the reply being read.
            if (m_overrideNextStep != null)
            {
                NextStep = m_overrideNextStep;
            }
            else
            {
                SetupResponse res = new SetupResponse(response);
                string actionStepItmes = res.GetSelectedValue("action-items");
              // A non-empty action-items value leads to StepActionItems; a null or empty one goes
              // to the finish step.
              if ( (actionStepItmes != null) && (actionStepItmes != "") )
                {
                    NextStep = "StepActionItems";
                }
                else
                {
                    // else, go to finish
                    NextStep = BaseStepFinish.STEP_NAME;
                }
            }

            // Advances to whichever step was chosen above.
            this.OnNext();
        }

        public override string GetHelpIndex()
        {
            // For example, with no override and a prefix of X this returns "StepXInstall".
            if (m_overrideHelpIndex != null)
            {
                return m_overrideHelpIndex;
            }

            return "Step" + m_wizard.getHelpIndexPrefix() + "Install";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; it adds the progress notifier in front of the description label and
        /// hooks the ShowingStep handler that starts the request.
        /// </summary>
        private void InitializeComponent()
        {
            this.i3ProgressNotifier1 = new I3ProgressNotifier.I3ProgressNotifier();
            this.SuspendLayout();
            // 
            // i3ProgressNotifier1
            // 
            this.i3ProgressNotifier1.Location = new System.Drawing.Point(23, 172);
            this.i3ProgressNotifier1.Name = "i3ProgressNotifier1";
            this.i3ProgressNotifier1.TabIndex = 7;
            // 
            // BaseStepInstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Controls.Add(this.i3ProgressNotifier1);
            this.StepDescription = "~122";
            this.StepTitle = "~118";
            this.ShowingStep += new ShowStepEventHandler(this.BaseStepInstall_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.i3ProgressNotifier1, 0);
            this.ResumeLayout(false);
        }
    }
}
