/*
 * Sets up a wizard with a single step. The constructor passes the title key, first-step name and
 * tier name to the base, subscribes to LoadSteps and adds the standard left bar. When LoadSteps
 * fires, the handler registers StepSapProperties.
 */
using System;
using System.Windows.Forms;

using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared;

using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.message;

namespace com.precise.apptiers.sap
{
    public class APM_Wizard : com.precise.shared.apptierBase.BaseAppTierWizard
    {
        #region Ctors
        public APM_Wizard(
            clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args)
            : base(progressReq, SessionID, InstanceID, srcFilesPath, args, "SPTitle", "StepSapProperties", "Sap")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);

            FirstStepName = "StepSapProperties"; // start step here

            LeftBarAddStandard();
        }
        #endregion Ctors

        #region Wizard functions
        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            // The key matches FirstStepName and the step name given to the base constructor.
            AddStep("StepSapProperties", new StepSapProperties(this));
        }
        #endregion Wizard functions
    }
}
