/*
 * Defines the action-items page of a wizard. Its controls are translated when it is built. Each
 * time the step is shown, it marks its left-bar entry current, sets "StepFinish" as the following
 * step, loads its background image and hides the Cancel button.
 */
using System.ComponentModel;
using System.Drawing;
using wf = com.precise.shared.i3WizardFramework;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.server
{
    public class StepActionItems : clsActionItemWizard
    {
        #region Members

        /// <summary>
        /// Assigned to Name in InitializeComponent, so the step's name and this constant stay
        /// equal.
        /// </summary>
        public const string STEP_NAME = "StepActionItems";

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor
        public StepActionItems(wf.APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the designer must have created and labelled
            // the controls before translation.
            clsResource.TranslateControls(Controls);

            // NextStep and the Cancel state are set on every showing rather than once, so they are
            // reapplied whenever the wizard returns to this step.
            ShowingStep += new wf.ShowStepEventHandler(StepActionItems_ShowingStep);  
        }

        private void StepActionItems_ShowingStep(object sender, wf.ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_ACTION_ITEMS);
            NextStep = "StepFinish";
            BackgroundImage = ImageManager.GetImage("Wizard_Server_Step");
            Wizard.SetCancelVisible(false);
        }

        #endregion Constructor


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(433, 91);
            this.LblTextDesc.Text = "~145";
            // 
            // StepActionItems
            // 
            this.Name = STEP_NAME;
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
