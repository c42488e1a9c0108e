/*
 * A setup wizard with a single step for this apptier. The base constructor receives the title
 * resource key, the first step's name and the tier code. The constructor hooks LoadSteps, and that
 * handler registers the one properties step under the same name that FirstStepName points to.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.Data;

using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.vcenter  
{
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, String SessionID, String InstanceID,
                             String srcFilesPath, String[] args):
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "VCTitle", "StepVCProperties", "VC")
        {
            this.LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepVCProperties";
            LeftBarAddStandard();
        }

         void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            // This name has to match FirstStepName exactly for the wizard to find its starting
            // step.
            AddStep("StepVCProperties", new StepVCProperties(this));
        }
    }
}
