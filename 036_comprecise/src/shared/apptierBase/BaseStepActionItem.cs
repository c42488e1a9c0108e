/*
 * An action-items wizard step. Its help index, left-bar entry, previous step and next step can
 * each be overridden through the constructor, and null means the default is used. Construction
 * stores the overrides, translates the controls, picks the description from the uninstall and
 * cluster flags, applies navigation, and marks cluster installs in the additional XML. Each time
 * the step is shown, it sets the left-bar entry, applies navigation again and hides Cancel.
 */
using System.Drawing;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.shared.apptierBase
{
    public class BaseStepActionItem : clsActionItemWizard
    {
        public const string STEP_NAME = "StepActionItems";
        /// <summary>
        /// The wizard is kept as its concrete type, because getHelpIndexPrefix and SetCancelVisible
        /// are called on it.
        /// </summary>
        BaseAppTierWizard m_wizard;
        string m_overrideHelpIndex;
        string m_overrideLeftBarStep;
        string m_overrideNextStep;
        string m_overridePrevStep;
        bool m_isCluster;
        bool m_isUninstall;

        //Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~145";
            // 
            // BaseStepActionItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components = null;

        public BaseStepActionItem(BaseAppTierWizard wizard, string overrideHelpIndex, string overrideLeftBarStep, string overridePrevStep, string overrideNextStep, bool isCluster, bool isUninstall) : base(wizard)
        {
            m_wizard = wizard;
            m_overrideHelpIndex = overrideHelpIndex;
            m_overrideLeftBarStep = overrideLeftBarStep;
            m_overrideNextStep = overrideNextStep;
            m_overridePrevStep = overridePrevStep;
            m_isCluster = isCluster;
            m_isUninstall = isUninstall;
            InitializeComponent();
            clsResource.TranslateControls(Controls);

            // The handler is attached after InitializeComponent and translation, so it only runs
            // once the controls exist.
            ShowingStep += new ShowStepEventHandler(BaseStepActionItem_ShowingStep);
            
            // For example, an uninstall on a cluster gives resource "140", a non-cluster uninstall
            // gives "114", and any install gives "120".
            StepDescription = clsResource.GetRes(getDescriptionResource());
            StepTitle = wizard.Title;
            handleButtons();

            // The cluster flag adds XML only for installs. For an uninstall it affects only the
            // description.
            if (!m_isUninstall)
            {
                                
                if (m_isCluster)
                {
                    string xml = "<is-cluster>true</is-cluster>";
                    setAdditionalXml(xml);
                }
                
            }
        }

        /// <summary>
        /// When no next override is given, the next step is "StepFinish". When no previous override
        /// is given, PreviousStep keeps whatever the base step set.
        /// </summary>
        private void handleButtons()
        {
            if (m_overrideNextStep != null)
                NextStep = m_overrideNextStep;
            else
                NextStep = "StepFinish";

            if (m_overridePrevStep != null)
                PreviousStep = m_overridePrevStep;
        }

        private string getDescriptionResource()
        {
            if (m_isUninstall)
            {
                if (m_isCluster)
                    return "140";
                else
                    return "114";
            }
            else
            {
                return "120";
            }
        }
        
        private void BaseStepActionItem_ShowingStep(object sender, ShowStepEventArgs e)
        {
            if (m_overrideLeftBarStep != null)
                Wizard.LeftBarStepSetCurrent(m_overrideLeftBarStep);
            else
                Wizard.LeftBarStepSetCurrent("4503");
                // This runs after both branches of the if above, not only the else, so navigation
                // is applied again on every show.
                handleButtons();
                
                // Hide the cancel button
                m_wizard.SetCancelVisible(false);
        }

        /// <summary>
        /// With no override, the index is built from the wizard's prefix. For example, prefix "Db"
        /// gives "StepDbActionItems".
        /// </summary>
        public override string GetHelpIndex()
        {
            if (m_overrideHelpIndex != null)
                return m_overrideHelpIndex;
            return "Step" + m_wizard.getHelpIndexPrefix() + "ActionItems";
        }
    }
}
