/*
 * The last step of the wizard. Each time it is shown, it marks the finish entry in the left bar,
 * hides the refresh and action-item labels, shows the no-action-items label, sets NextStep to
 * FinishStep and enables Next. Controls are translated at construction and again on every show.
 */
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;

namespace com.precise.server
{
    public class StepFinish : APM_BaseFinishStep
    {
        public const string STEP_NAME = "StepFinish";

        public string strActionItems ="";
		

        private System.ComponentModel.IContainer components = null;

        public StepFinish(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            clsResource.TranslateControls(Controls);
        }
         
        private void StepFinish_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_FINISH);
            LblRefreshAdminPointVisible = false;
            LblActionItemsVisible = false;
            LblNoActionItemsVisible = true;
            NextStep = FinishStep;
            clsResource.TranslateControls(Controls);
            Wizard.NextEnabled = true;
        }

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
            this.SuspendLayout();
            // 
            // LblActionItemsVisible
            // 
            this.LblActionItemsVisible = true;
            //
            // StepFinish
            //
            this.Name = STEP_NAME;
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new ShowStepEventHandler(StepFinish_ShowingStep);
            this.ResumeLayout(false);

        }
    }
}
