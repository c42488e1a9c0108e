/*
 * Sets up a Sybase installation wizard on the shared base wizard. The constructor passes fixed
 * setup names to the base and subscribes a handler that registers the Sybase properties and OS
 * authentication steps when steps load. It then names the first step and fills the left sidebar in
 * display order.
 */
using System;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.sybase
{
    public class APM_Wizard : com.precise.shared.apptierBase.BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args)
        : base(progressReq, SessionID, InstanceID, srcFilesPath, args, "syInstall", "StepSybaseProperties", "Sybase")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            // Matches the key under which the load handler registers the properties step.
            FirstStepName = "StepSybaseProperties";
            LeftBarAddNotStandard();
        }
        private void LeftBarAddNotStandard()
        {
            // Entries are added in the order they appear, each with both flags false.
            LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            // The OS authentication entry sits between properties and summary, so moving it
            // changes where it shows in the sidebar.
            LeftBarStepAdd(com.precise.shared.apptierBase.BaseStepOsAuthentication.LEFT_BAR_STEP_OS_AUTHENTICATION, false, false);

            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);            
        }
 
        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            this.AddStep("StepSybaseProperties", new StepSybaseProperties(this));
            // Registered under the base step's name rather than a Sybase-specific key.
            this.AddStep("BaseStepOsAuthentication", new StepSybaseOsAuthentication(this));
        }
    }
}
