/*
 * The final wizard step for install, uninstall and cluster uninstall. It picks its description by
 * mode. When shown, it marks its left-bar entry as current, hides the action-items label, shows
 * the no-action-items label and sets the next step to the finish step. Its help index is built
 * from the wizard's help prefix.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;

namespace com.precise.shared.apptierBase
{
    public class BaseStepFinish : APM_BaseFinishStep
    {
        public const string STEP_NAME = "StepFinish";
        private BaseAppTierWizard m_wizard;
        private bool m_isUninstall;
        private bool m_isCluster;
        private System.ComponentModel.IContainer components = null;

        public BaseStepFinish(BaseAppTierWizard wizard, bool isCluster, bool isUninstall): base(wizard)
        {
            this.m_wizard = wizard;
            this.m_isUninstall = isUninstall;
            this.m_isCluster = isCluster;

            InitializeComponent();

            Name = STEP_NAME;
            // Translates the child controls' texts before the title and description are set.
            clsResource.TranslateControls(this.Controls);
            StepTitle = wizard.Title;
            StepDescription = clsResource.GetRes(getDescriptionResource());
        }

        private string getDescriptionResource()
        {
            // Uninstall picks 134 for a cluster and 113 otherwise; install always uses 121,
            // whatever the cluster flag says.
            if (m_isUninstall)
            {
                if (m_isCluster)
                {
                    return "134";
                }
                else
                {
                    return "113";
                }
            }
            else
            {
                return "121";
            }
        }

        private void BaseStepFinish_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // InitializeComponent sets LblActionItemsVisible to true, so this handler is what
            // hides it each time the step is shown.
            Wizard.LeftBarStepSetCurrent("4504");
            this.LblActionItemsVisible = false;
            this.LblNoActionItemsVisible = true;
            NextStep = FinishStep;
        }

        public override string GetHelpIndex()
        {
            // For example, a prefix of X gives "StepXFinish".
            return "Step" + m_wizard.getHelpIndexPrefix() + "Finish";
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
        /// Designer layout; its only wiring is the ShowingStep handler and the starting visibility
        /// of the action-items label.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseStepFinish
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.LblActionItemsVisible = true;
            this.ShowingStep += new ShowStepEventHandler(this.BaseStepFinish_ShowingStep);
            this.ResumeLayout(false);
        }
   }
}
