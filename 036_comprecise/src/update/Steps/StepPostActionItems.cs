/*
 * The update's post-action-items step. Back is disabled. Next shows a warning and moves to
 * StepFinish only when the user confirms it. If the table reports that it is empty, the step goes
 * straight to StepFinish without a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.message;
using com.precise.shared.BaseControls;
using com.precise.update.Steps;

namespace com.precise.update.Steps
{
    public class StepPostActionItems : ActionItemsAbstract
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // StepPostActionItems
            // 
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Name = "StepPostActionItems";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The step and its title and explanation are given by resource keys.
        /// </summary>
        public StepPostActionItems(PreciseMainForm main)
            : base(main, "UPDATE_10036")
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            setTitleResource("UPDATE_10037");
            setExplanationResource("UPDATE_10038");
            // Back is disabled here, and the overridden handler throws if it runs anyway.
            setButtonBackEnabled(false);
        }

        protected override void btnBack_Click(object sender, EventArgs e)
        {
            throw new Exception("no back");
        }

        protected override void btnNext_Click(object sender, EventArgs e)
        {
            // Next leads to StepFinish only through the confirmation warning.
            showActionItemsWarning(GetMainForm(), typeof(StepFinish));
        }

        /// <summary>
        /// Static, so other steps can show the same warning with their own next step. Any answer
        /// other than the exact text "Ok" leaves the wizard on the current step.
        /// </summary>
        public static void showActionItemsWarning(PreciseMainForm mainForm, Type nextStep)
        {
             string strButtonPressed = clsMessage.ShowWarning("UPDATE_10069", mainForm, true, true);
             if (strButtonPressed.Equals("Ok"))
             {
                 mainForm.SetCurrentStep(nextStep, "");
             }
        }

        /// <summary>
        /// With nothing left to review, the step skips the warning and finishes.
        /// </summary>
        protected override void ActionItemsEmpty()
        {
            GetMainForm().SetCurrentStep(typeof(StepFinish), "");
        }
    }
}
