/*
 * The OS app-tier wizard. It registers a single step, StepOSProperties, as both the starting step
 * and the only step it adds itself, and it uses the standard left-bar entries. Its steps are
 * created through the LoadSteps event rather than in the constructor.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;

namespace com.precise.apptiers.os
{
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, String[] args) :
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "OSTitle", "StepOSProperties", "OS")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepOSProperties";

            LeftBarAddStandard();
        }
        #region wizard functions

        private void APM_Wizard_LoadSteps( object sender, EventArgs e)
        {
            // This is the only step this wizard registers. Any other steps it shows come from
            // BaseAppTierWizard.
            AddStep("StepOSProperties", new StepOSProperties(this));
        }

        #endregion
    }
}
