/*
 * The Sybase Replication app-tier wizard. It starts at the properties step, builds its own left
 * bar with an extra ASE entry placed before OS authentication, and registers three steps when
 * LoadSteps fires. The OS authentication step is registered under the shared name
 * "BaseStepOsAuthentication" but uses the class for this tier.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.logger;

namespace com.precise.apptiers.sybaseReplication
{
    public class APM_Wizard : BaseAppTierWizard
    {
        /// <summary>
        /// The left-bar key for the ASE entry, passed to LeftBarStepAdd alongside the keys the base
        /// class provides.
        /// </summary>
        public const string LEFT_BAR_STEP_ASE = "4508";

        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, String[] args) :
        base(progressReq, SessionID, InstanceID, srcFilesPath, args, "syrInstall", "StepSybaseReplicationProperties", "SybaseReplication")
        {
            LoadSteps +=new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepSybaseReplicationProperties";

            LeftBarAddNotStandard();
        }
        /// <summary>
        /// The order of these calls sets the order of the left-bar entries, from recommendations
        /// through to finish. Each entry is added with both flags false.
        /// </summary>
        private void LeftBarAddNotStandard()
        {
            LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ASE, false, false);
            LeftBarStepAdd(BaseStepOsAuthentication.LEFT_BAR_STEP_OS_AUTHENTICATION, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
        }
        #region wizard functions

        private void APM_Wizard_LoadSteps( object sender, EventArgs e)
        {
            AddStep("StepSybaseReplicationProperties", new StepSybaseReplicationProperties(this));
            AddStep("StepSybaseReplicationASE", new StepSybaseReplicationASE(this));
            // The base name "BaseStepOsAuthentication" is kept as the key, so navigation to that
            // name reaches StepSybaseReplicationOsAuthentication.
            AddStep("BaseStepOsAuthentication", new StepSybaseReplicationOsAuthentication(this));
        }
        #endregion
    }
}
