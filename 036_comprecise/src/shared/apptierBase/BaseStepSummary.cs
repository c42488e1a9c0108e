/*
 * A summary wizard step that adapts the shared summary step to install, instance uninstall and
 * cluster uninstall. The two flags chosen at construction select the description resource, the
 * next-button text, the request sent to fetch the summary and the service id set on the requestor.
 * Optional overrides replace the previous step, the highlighted left-bar step and the help index;
 * when they are null, the wizard's own values or defaults are used.
 */
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;

namespace com.precise.shared.apptierBase
{
    public class BaseStepSummary : StepSummary
    {
        public const string STEP_NAME = "StepSummary";

        //Resources
        public const string RESOURCE_UNINSTALL_INSTANCE = "115";
        public const string RESOURCE_UNINSTALL_CLUSTER = "132";

        private BaseAppTierWizard m_wizard;
        private bool m_isUninstall;
        private bool m_isCluster;
        private string m_overrideHelpIndex;
        private string m_overrideLeftBarStep;
        private string m_overridePrevStep;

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
            this.components = new System.ComponentModel.Container();
            this.Text = "BaseStepSummary";
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The base class receives the wizard's current return step as the previous step,
        /// "StepInstall" as the next step, and a description resource id built by the static
        /// getDescriptionResource.
        /// </summary>
        public BaseStepSummary(BaseAppTierWizard wizard,
                                string overrideHelpIndex, string overrideLeftBarStep, string overridePrevStep,
                                bool isCluster, bool isUninstall) :
            base(wizard.getStepReturnFromErrorOrBack(),
                "StepInstall",
                wizard.Title,
                "~" + getDescriptionResource(isCluster, isUninstall),
            wizard)
        {
            m_wizard = wizard;
            m_isUninstall = isUninstall;
            m_isCluster = isCluster;
            m_overrideHelpIndex = overrideHelpIndex;
            m_overrideLeftBarStep = overrideLeftBarStep;
            m_overridePrevStep = overridePrevStep;

            // This handler is added after the base class's own ShowingStep handler, which
            // InitializeComponent attaches during the base constructor.
            this.ShowingStep += new ShowStepEventHandler(BaseStepSummary_ShowingStep);

            // An override is set once here; the ShowingStep handler only refreshes PreviousStep
            // when no override was given.
            if (m_overridePrevStep != null)
            {
                PreviousStep = m_overridePrevStep;
            }
        }

        protected override string GetNextButtonResource()
        {
            if (m_isUninstall)
            {
                return "UninstallButton";
            }

            return base.GetNextButtonResource();
        }

        /// <summary>
        /// The uninstall branches build their own requests and ignore sessionId. A cluster
        /// uninstall asks by cluster id taken from Wizard.EntityId, while an instance uninstall
        /// asks for an uninstall preview and sets the left-bar step first.
        /// </summary>
        protected override string getSummaryRequest(string sessionId)
        {
            if (m_isUninstall)
            {
                if (m_isCluster)
                {
                    Request request = new Request("get-cluster-uninstall-summary");
                    request.AddParameter("cluster-id", Wizard.EntityId);
                    return request.GetData();
                }
                else
                {
                    this.Wizard.LeftBarStepSetCurrent("4501");
                    SetupRequest request = new SetupRequest("apptier-uninstall-preview");
                    request.AddRequiredField("summary");
                    return request.GetData();
                }
            }

            return base.getSummaryRequest(sessionId);
        }

        /// <summary>
        /// Only a cluster uninstall changes the requestor; in every other case it is sent as
        /// cloned.
        /// </summary>
        protected override void UpdateRequestor(clsProgressRequest requestor)
        {
            if (m_isUninstall && m_isCluster)
            {
                requestor.setServiceId("in-cluster-simple");
            }
        }

        /// <summary>
        /// Static because it is called inside the constructor's base call, before instance members
        /// can be used. The cluster flag only matters for uninstall; e.g. a cluster install still
        /// gets "123".
        /// </summary>
        private static string getDescriptionResource(bool isCluster, bool isUninstall)
        {
            if (isUninstall)
            {
                if (isCluster)
                {
                    return RESOURCE_UNINSTALL_CLUSTER;
                }

                return RESOURCE_UNINSTALL_INSTANCE;
            }

            return "123";
        }

        /// <summary>
        /// Runs on each showing, so without an override the previous step follows whatever return
        /// step the wizard holds at that moment.
        /// </summary>
        void BaseStepSummary_ShowingStep(object sender, ShowStepEventArgs e)
        {
            if (m_overridePrevStep == null)
            {
                PreviousStep = m_wizard.getStepReturnFromErrorOrBack();
            }

            if (m_overrideLeftBarStep != null)
            {
                Wizard.LeftBarStepSetCurrent(m_overrideLeftBarStep);
            }
            else
            {
                Wizard.LeftBarStepSetCurrent("4501");
            }

        }

        /// <summary>
        /// Without an override, the index is built from the wizard's prefix, e.g. prefix "X" gives
        /// "StepXSummary".
        /// </summary>
        public override string GetHelpIndex()
        {
            if (m_overrideHelpIndex != null)
            {
                return m_overrideHelpIndex;
            }

            return "Step" + m_wizard.getHelpIndexPrefix() + "Summary";
        }
    }
}
