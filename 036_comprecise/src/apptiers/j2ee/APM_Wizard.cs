/*
 * Builds the J2EE setup wizard for either a single instance or a cluster. The cluster flag picks
 * the title, the left-bar entries, the first step and the step details for install, action items
 * and summary. The three step pages are registered only when the base raises LoadSteps, under the
 * same names that FirstStepName and updateStepDetails refer to. SetStepTitle lets steps show the
 * same cluster or single title as the wizard.
 */
using System;
using System.Windows.Forms;

using nsoftware.IPWorksSSH;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

using Microsoft.Win32;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.resource;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using Precise.APM.UI;


namespace com.precise.apptiers.j2ee
{
    /// <summary>
    /// Wizard for J2EE instance setup, for a single instance or a cluster
    /// </summary>
    public class APM_Wizard : BaseAppTierWizard
    {
        /// <summary>
        /// Public keys, presumably read by the steps and the base wizard.
        /// </summary>
        public const string COLLECTOR_SERVER_MACHINE_NAME = "collector-server-machine-name";
        public const String J2EE_TYPE = "j2ee-type";
        public const String IS_CLUSTER = "is-cluster";

        /// <summary>
        /// Set in the constructor before anything reads it, and never changed afterwards.
        /// </summary>
        private bool m_isCluster;
        /// <summary>
        /// Constructor
        /// </summary>
        public APM_Wizard(clsProgressRequest progReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster)
            : base(progReq, SessionID, InstanceID, srcFilesPath, args, getTitleResource(isCluster), "StepJ2EEProperties", "J2EE")
        {
            // Must be set before UpdateLeftBarSteps, which branches on it.
            m_isCluster = isCluster;
            UpdateLeftBarSteps();

            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);

            // Editing an existing cluster opens on the cluster servers page. A new cluster, or any
            // single instance, starts at the properties page.
            if (m_isCluster && isEdit())
            {
                FirstStepName = "StepClusterServers";
            }
            else
            {
                FirstStepName = "StepJ2EEProperties";
            }


            // Only cluster mode overrides the install, action items and summary steps. Single
            // instances keep whatever the base set up for them.
            if (m_isCluster)
            {
                updateStepDetails("StepInstall", "j2ee_cluster_progress", "CLUSTER_10026", null, "StepClusterServers", true, false);
                updateStepDetails("StepActionItems", "j2ee_cluster_action_items", "CLUSTER_10020", "StepClusterServers", "BaseStepClusterFinish", true, false);
                updateStepDetails("StepSummary", "j2ee_cluster_summary", "CLUSTER_10025", null, null, true, false);
            }

        }

        /// <summary>
        /// Update the standard left bar steps accordinking to what is needed
        /// </summary>
        private void UpdateLeftBarSteps()
        {

            if (m_isCluster)
            {
                // Cluster mode lists seven custom entries, three of them added with the extra true
                // flag. Single instances use the standard list.
                LeftBarStepAdd("CLUSTER_10018");
                LeftBarStepAdd("CLUSTER_10024", true);
                LeftBarStepAdd("CLUSTER_10025", true);
                LeftBarStepAdd("CLUSTER_10026", true);
                LeftBarStepAdd("CLUSTER_10019");
                LeftBarStepAdd("CLUSTER_10020");
                LeftBarStepAdd("CLUSTER_10021");
            }
            else
            {
                LeftBarAddStandard();
            }
        }

        /// <summary>
        /// Each name here must match the names used in FirstStepName and updateStepDetails, or
        /// those references point at no step.
        /// </summary>
        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepJ2EEProperties", new StepJ2EEProperties(m_isCluster, this));
            AddStep("StepClusterServers", new StepJ2EEClusterServers(this));
            AddStep("BaseStepClusterFinish", new StepJ2EEClusterFinish(this));
        }


        private static string getTitleResource(bool isCluster)
        {
            if (isCluster)
            {
                return "JETitleCluster";
            }
            else
            {
                return "JETitle";
            }
        }

        /// <summary>
        /// Set the step's title according to cluster
        /// </summary>
        /// <param name="step"></param>
        /// <param name="isCluster"></param>
        public static void SetStepTitle(APM_BaseInteriorStep step, bool isCluster)
        {
            // Uses the same resource keys as the wizard title, so the step and the wizard agree.
            step.StepTitle = clsResource.GetRes(getTitleResource(isCluster));
        }
    }
}
