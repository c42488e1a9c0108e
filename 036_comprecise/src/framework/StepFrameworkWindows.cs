namespace com.precise.framework
{
    using System.ComponentModel;
    using System.Drawing;
    using com.precise.shared;
    using com.precise.shared.i3WizardFramework;

    /// <summary>
    /// StepFramework
    /// </summary>
    public class StepFrameworkWindows : StepFrameworkWindowsTemplate
    {
        #region Fields

        /// <summary>
        /// STEP_NAME
        /// </summary>
        public const string STEP_NAME = "StepFrameworkWindows";

        /// <summary>
        /// components
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Methods

        /// <summary>
        /// This method is DPA's Step constructor.
        /// </summary>
        /// <param name="myWizard">Indicates the calling wizard.</param>
        public StepFrameworkWindows(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard)
            : base(myWizard)
        {
            this.InitializeComponent();
            // The title is taken from the wizard, so the wizard must be set by the base
            // constructor before this line runs.
            this.StepTitle = this.Wizard.Text;
            // Translation runs after InitializeComponent because it rewrites the "~Key" texts that
            // the designer assigned.
            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">indicates whether to dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // LblTextDesc
            this.LblTextDesc.Size = new Size(606, 45);

            // StepFrameworkWindows
            this.Name = STEP_NAME;
            this.NextStep = "StepPWSelection";
            this.PreviousStep = "StepFramework";
            this.ShowingStep += new ShowStepEventHandler(this.StepFrameworkWindows_ShowingStep);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// This DPA's Step constructor.
        /// </summary>
        private StepFrameworkWindows()
        {
            // Parameterless constructor with no wizard. Nothing is initialized here beyond the
            // designer layout, so it cannot be used to run the step.
            this.InitializeComponent();
        }

        /// <summary>
        /// StepFrameworkWindows_ShowingStep
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void StepFrameworkWindows_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
        {
            // Marks this wizard step as current in the left bar under the resource key
            // LEFT_BAR_STEP_METHOD, which this step shares with the Unix variant.
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_METHOD);

            // A reload resets the forward link, because an earlier step may have changed NextStep
            // mid-wizard. Both flags are cleared so this block runs only once per reload request.
            if (this.ReloadStep)
            {
                //reset nextStep & prevStep (if step changed in middle)
                this.NextStep = "StepPWSelection";
                // Points the next step back here so that Back from it returns to this step and not
                // to whichever step last set its PreviousStep.
                this.Wizard.GetStep("StepPWSelection").PreviousStep = this.Name;
                this.FirstLoadStep = false;
                this.ReloadStep = false;
            }
        }

        #endregion
    }
}
