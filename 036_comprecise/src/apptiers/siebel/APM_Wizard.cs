using System;
using com.precise.shared.apptierBase;
using System.Windows.Forms;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.siebel
{
    /// <summary>
    /// the wizard of the siebel instance installer 
    /// </summary>
    public class APM_Wizard : BaseAppTierWizard
    {

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="progressReq">progress request object</param>
        /// <param name="SessionID">the current session ID</param>
        /// <param name="InstanceID">the current instance ID</param>
        /// <param name="srcFilesPath">the path where the wizards resource files are</param>
        public APM_Wizard(clsProgressRequest progressReq, String SessionID, String InstanceID, String srcFilesPath, String[] args) :
                          base(progressReq, SessionID, InstanceID, srcFilesPath, args, "SBTitle", "StepSiebelProperties", "Siebel")
        {
            // Steps are added only when LoadSteps fires, so the handler is attached in the
            // constructor before the base wizard can raise it.
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);

            // Must equal the step name passed to AddStep below and to the base constructor, or no
            // screen opens first.
            FirstStepName = "StepSiebelProperties";
            LeftBarAddStandard();
        }

        /// <summary>
        /// the event to load the wizard's screens
        /// </summary>
        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepSiebelProperties", new StepSiebelProperties(this));
        }
    }
}
