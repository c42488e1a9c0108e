/*
 * Defines the web tier's cluster-servers wizard step. It reuses the base cluster-servers step,
 * passing it two step names. The title is set through APM_Wizard, and the step reports
 * "web_cluster_servers" as its help index.
 */
using System;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.apptiers.web;
using com.precise.shared.BaseControls;
using com.precise.shared.message;

namespace com.precise.apptiers.web
{
    /// <summary>
    /// Screen 2 for Cluster install
    /// </summary>
    public class StepWebClusterServers : BaseStepClusterServers
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StepWebClusterServers(APM_Wizard Wizard)
            : base(Wizard, "StepActionItems", "BaseStepClusterFinish")
        {
            APM_Wizard.SetStepTitle(this, true);
        }

        override public String GetHelpIndex()
        {
            return "web_cluster_servers";
        }
    }
}
