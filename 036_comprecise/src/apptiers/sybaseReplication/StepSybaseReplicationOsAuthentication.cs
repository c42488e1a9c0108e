/*
 * Operating-system authentication step for the Sybase Replication tier wizard. Its base class
 * receives two step names, the "syrInstall" code and "3236", and this class adds only its own help
 * index.
 */
using System.Windows.Forms;

using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared;

using com.precise.shared.progressRequest;
namespace com.precise.apptiers.sybaseReplication
{
    public class StepSybaseReplicationOsAuthentication : BaseStepOsAuthentication
    {
        public StepSybaseReplicationOsAuthentication(APM_BaseWizard myWizard)
            : base("StepSybaseReplicationProperties", "StepSybaseReplicationASE", "syrInstall", "3236", myWizard)
        {

        }
        #region BaseStep members

        /// <summary>
        /// The help index reuses the step's own name.
        /// </summary>
        public override string GetHelpIndex()
        {
            return "StepSybaseReplicationOsAuthentication";
        }

        #endregion
    }
}
