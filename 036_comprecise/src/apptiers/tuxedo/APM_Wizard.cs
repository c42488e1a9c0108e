/*
 * Builds the Tuxedo setup wizard on the shared app-tier wizard base, with one properties step. The
 * constructor subscribes to LoadSteps, names that step as the first one and adds the standard left
 * bar. The handler registers the step object under the same name when the base raises LoadSteps.
 */
using System;
using com.precise.shared;
using com.precise.shared.utils;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.apptiers.vcenter;

namespace com.precise.apptiers.tuxedo
{
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, String SessionID, String InstanceID, String srcFilesPath,
            String[] args)
            : base(progressReq, SessionID, InstanceID, srcFilesPath, args, "TUTitle",
            "StepTuxedoProperties", "Tuxedo"
            )
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepTuxedoProperties";
            LeftBarAddStandard();
        }

        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepTuxedoProperties", new StepTuxedoProperties(this));
        }
    }
    
}
