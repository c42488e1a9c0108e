/*
 * Sets up the Oracle variant of the app-tier installation wizard on top of BaseAppTierWizard. The
 * constructor passes fixed values to the base class and subscribes a handler that registers three
 * Oracle steps by name when LoadSteps is raised. It then makes StepOracleProperties the first step
 * and fills the left progress bar. The step keys used here must match FirstStepName and the step
 * name given to the base constructor.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.apptiers.web;

//==========================================================================================================
namespace com.precise.apptiers.oracle
{
    public class APM_Wizard : com.precise.shared.apptierBase.BaseAppTierWizard
    {
        /// <summary>
        /// Left-bar identifier for the schema entry, the only entry this wizard defines itself; the
        /// other identifiers come from the base class.
        /// </summary>
        public const string LEFT_BAR_STEP_SCHEMA = "4506";

        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args):
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "orInstall", "StepOraclei3User", "Oracle")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepOracleProperties";
            LeftBarAddNotStandard();
        }

        #region LeftBarAddNotStandard
        private void LeftBarAddNotStandard()
        {

            // Entries are added in this sequence, so the schema entry sits between properties and
            // summary.
            LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_SCHEMA, false, false);

            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
        }
        #endregion LeftBarAddNotStandard

        //######################################################################################################
        #region APM_Wizard_LoadSteps
        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            // These keys are the names the wizard uses to find steps; "StepOracleProperties" must
            // stay equal to FirstStepName set in the constructor.
            AddStep("StepOracleProperties", new StepOracleProperties(this));
            AddStep("StepOraclei3User", new StepOraclei3User(this));
            AddStep("StepOracleSchema", new StepOracleSchema(this));
        }
        #endregion APM_Wizard_LoadSteps
    }
}
