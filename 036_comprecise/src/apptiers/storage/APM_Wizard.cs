/*
 * Storage wizard: it gives the shared app-tier wizard the storage title key, its properties step
 * as the step to return to after an error, and the Storage help prefix, then adds that properties
 * step, which the shared recommend step leads into.
 */
using System;
using System.Windows.Forms;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.progressRequest;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.encryption;

using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.apptiers;

// Wizard for managing a Storage instance.

namespace com.precise.apptiers.storage
{
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args)
            : 
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "Storage_019", "StepStorageProperties", "Storage") 
        { 
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps); 

            // This must be set before the steps load, because the shared recommend step reads
            // FirstStepName then and moves on to it.
            FirstStepName = "StepStorageProperties";

            LeftBarAddStandard();
        }


        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepStorageProperties", new StepStorageProperties(this));
        }
    }
}
