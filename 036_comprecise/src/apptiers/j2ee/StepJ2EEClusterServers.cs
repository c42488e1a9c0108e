/*
 * A wizard step for choosing the servers of a J2EE cluster, built on BaseStepClusterServers; it
 * passes two step names to the base class, sets its title when created and returns its own help
 * key.
 */
using com.precise.shared.apptierBase;

namespace com.precise.apptiers.j2ee
{
    public class StepJ2EEClusterServers : BaseStepClusterServers
    {
        public StepJ2EEClusterServers(APM_Wizard Wizard)
            :
            base(Wizard, "StepActionItems", "BaseStepClusterFinish")
        {
            APM_Wizard.SetStepTitle(this, true);
        }
        public override string GetHelpIndex()
        {
            return "j2ee_cluster_servers";
        }
    }
}
