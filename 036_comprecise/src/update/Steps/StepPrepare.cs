using System;

using com.precise.shared.BaseControls;

namespace com.precise.update.Steps
{
    /// <summary>
    /// Update-prepare progress step. It sends "prepare-update" to the chosen servers, then goes on
    /// to the pre-install action items when it succeeds.
    /// </summary>
    public class StepPrepare : StepServersProgressAbstract
    {
        private System.ComponentModel.IContainer components = null;

        public StepPrepare(PreciseMainForm main)
            : base(main, "UPDATE_10027", "prepare-update")
        {
            InitializeComponent();
            setTitleResource("UPDATE_10028");
            setExplanationResource("UPDATE_10029");
        }

        protected override void btnNext_Click(object sender, System.EventArgs e)
        {
            GetMainForm().SetCurrentStep(typeof(StepPreActionItems), "");
        }

        protected override void btnBack_Click(object sender, System.EventArgs e)
        {
            GetMainForm().SetCurrentStep(typeof(StepSelectServers), "");
        }

        /// <summary>
        /// On failure the step and Back are enabled again so the user can change the servers.
        /// </summary>
        protected override void ContinueAfterProgress(bool success)
        {
            if (success)
            {
                GetMainForm().SetCurrentStep(typeof(StepPreActionItems), "");
            }
            else
            {
                GetMainForm().SetCurrentStepEnabled(true);
                setButtonBackEnabled(true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StepPrepare
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "StepPrepare";
            this.ResumeLayout(false);
        }
    }
}
