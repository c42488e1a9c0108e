/*
 * Wizard step that shows the schema text from the earlier Oracle user step in a read-only box,
 * between that step and the summary step.
 */
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using Utils = com.precise.shared.resource.clsResource;
using com.precise.shared.BaseControls;
using BaseControls = com.precise.shared.BaseControls;


namespace com.precise.apptiers.oracle
{
    public class StepOracleSchema : BaseApptierStep
    {
        public const string STEP_NAME = "StepOracleSchema";
        private APMControls.MemoEdit txtSchema;
        private System.ComponentModel.IContainer components = null;
        public StepOracleSchema(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();
        }

        private void StepOracleSchema_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_SCHEMA);
            clsResource.TranslateControls(this.Controls);
            // The user step is found by its name string and cast, and its strSchema is read again
            // each time this step is shown, so changes made after going back to that step appear
            // here.
            txtSchema.Text = ((StepOraclei3User)Wizard.GetStep("StepOraclei3User")).strSchema;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.txtSchema = new APMControls.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSchema.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 3);
            // 
            // txtSchema
            // 
            this.txtSchema.Location = new System.Drawing.Point(19, 19);
            this.txtSchema.Name = "txtSchema";
            this.txtSchema.Properties.ReadOnly = true;
            this.txtSchema.Size = new System.Drawing.Size(606, 357);
            this.txtSchema.TabIndex = 2;
            // 
            // StepOracleSchema
            // 
            this.Controls.Add(this.txtSchema);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepOraclei3User";
            this.StepDescription = "~orSchemaTitle";
            this.StepTitle = "~orInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOracleSchema_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.txtSchema, 0);
            ((System.ComponentModel.ISupportInitialize)(this.txtSchema.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
