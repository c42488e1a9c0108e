/*
 * The uninstall wizard, for either a single instance or a cluster. isCluster selects the title
 * resource and the window text, and it is passed to the uninstall steps. isHistoricalDataSupport
 * decides whether StepUninstallProperties is shown first or the wizard opens directly on the
 * summary. The constructor must finish setting the first step, the left bar and the step details,
 * and the properties step itself is created later when LoadSteps fires.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
namespace com.precise.apptiers.uninstall
{
    public class APM_Wizard : BaseAppTierWizard
    {
        /// <summary>
        /// Kept so that APM_Wizard_LoadSteps, which runs after the constructor, can pass the
        /// cluster flag to StepUninstallProperties.
        /// </summary>
        private bool m_isCluster;

        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string EntityId, string srcFilesPath, String[] args, bool isCluster, bool isHistoricalDataSupport) :
            base(progressReq, SessionID, EntityId, srcFilesPath, args, APM_Wizard.getTitleResource(isCluster), isHistoricalDataSupport ? "StepUninstallProperties" : "StepSummary", "Uninstall")
        {
            m_isCluster = isCluster;

            // The summary step's previous step: the properties step when it exists, or an empty
            // string when the summary is the first step.
            string secondStepIfHistoricalDataSupport;
            if (isHistoricalDataSupport)
            {
                FirstStepName = "StepUninstallProperties";
                secondStepIfHistoricalDataSupport = "StepUninstallProperties";
            }
            else
            {
                FirstStepName = "StepSummary";
                secondStepIfHistoricalDataSupport = "";
            }
            // For a cluster the window text is replaced with the translated "~129" resource.
            // Otherwise the text set by the base constructor stays.
            if (m_isCluster)
            {
                this.Text = clsResource.GetTRes("~129");
            }
            this.LeftBarAddNotStandard(isHistoricalDataSupport);
            this.LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            //assign names to all steps, setup their main step, and other not default properties. 
            this.updateStepDetails("StepSummary", null, null, secondStepIfHistoricalDataSupport, null, isCluster, true);
            // The other shared steps get the same cluster flag and no custom navigation names.
            this.updateStepDetails("StepActionItems", null, null, null, null, isCluster, true);
            this.updateStepDetails("StepFinish", null, null, null, null, isCluster, true);
            this.updateStepDetails("StepInstall", null, null, null, null, isCluster, true);
        }
        /// <summary>
        /// The properties entry appears on the left bar only when the properties step is used, so
        /// the left bar matches the steps that are actually shown.
        /// </summary>
        private void LeftBarAddNotStandard(bool showHistoricalDataSupport)
        {
            if (showHistoricalDataSupport)
            {
                LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            }
            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
        }

        #region wizard functions

        /// <summary>
        /// The properties step is always created here, even when FirstStepName skips it.
        /// </summary>
        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepUninstallProperties", new StepUninstallProperties(m_isCluster, this));
        }
        #endregion

        /// <summary>
        /// Static because it is called inside the constructor's base(...) call, before the instance
        /// exists.
        /// </summary>
        public static string getTitleResource(bool isCluster)
        {
            if (isCluster)
                return BaseStepSummary.RESOURCE_UNINSTALL_CLUSTER;
            else return BaseStepSummary.RESOURCE_UNINSTALL_INSTANCE;
        }
    }
}
