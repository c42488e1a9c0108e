/*
 * Web-tier variant of the cluster finish wizard step. It sets its step title when built and
 * returns its own help key, "web_cluster_finish".
 */
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;

namespace com.precise.apptiers.web
{
    public class StepWebClusterFinish : BaseStepClusterFinish
    {
        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// 
        /// </summary>
        /// <param name="myWizard"></param>
        public StepWebClusterFinish(APM_BaseWizard myWizard) : base(myWizard)
        {
            APM_Wizard.SetStepTitle(this, true);
        }
        #endregion

        public override string GetHelpIndex()
        {
            return "web_cluster_finish";
        }
    }
}
