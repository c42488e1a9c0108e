/*
 * Builds the wizard for the Web application tier in either single-server or cluster mode, fixed by
 * the isCluster flag given to the constructor. The constructor stores the flag, hooks step
 * registration to the LoadSteps event, fills the left bar, picks the first step and, in cluster
 * mode only, points three shared steps at cluster resources. getStepReturnFromErrorOrBack later
 * reads the same flag and the FirstStepName chosen then, so every step name used here must match a
 * key registered in APM_Wizard_LoadSteps.
 */
using System;
using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;

namespace com.precise.apptiers.web
{
	public class APM_Wizard : BaseAppTierWizard
	{
        /// <summary>
        /// The string values themselves are the parameter keys, so editing a value changes the key
        /// for all code that uses the constant.
        /// </summary>
        public const string PARAMETER_IS_CLUSTER = "is-cluster"; 
        public const string PARAMETER_WEB_SERVER_VERSION = "web-server-version";
        public const string PARAMETER_WEB_CONFIGURATION_FILE = "web-configuration-file";
        public const string PARAMETER_WEB_DETECTED_WEB_SITE = "web-detected-web-site";
        public const string PARAMETER_WEB_SERVER_BITS = "web-server-bits";
        public const string PARAMETER_INSTANCE_IDENTIFIER = "instance-identifier";
        public const string PARAMETER_WEB_TYPE = "web-type";
        public const string PARAMETER_WEB_APPLICATION_USED = "web-application-used";
        public const string PARAMETER_WEB_APPLICATION_USED_VERSION = "web-application-used-version";        
        public const string PARAMETER_COLLECTOR_SERVER = "collector-server-machine-name";
        public const string PARAMETER_WEB_PORTS = "web-ports";
        public const string PARAMETER_REAL_NAME = "web-real-name";
        public const string PARAMETER_ALLOW_RESTART = "web-allow-restart";
        public const string PARAMETER_IIS_INSTANCE_NUMBER = "web-iis-instance-number";
        public const string PARAMETER_APACHE_CONFIGURATION_FILE = "web-apache-configuration-file";

        public const string PARAMETER_SAP_SYSTEM_NAME = "web-sap-system-name";
        public const string PARAMETER_SAP_DEFAULT_APPLICATION_SERVER = "web-sap-default-application-server";
        public const string PARAMETER_SAP_SYSTEM_NUMBER = "web-sap-system-number";
        public const string PARAMETER_SAP_USER = "web-sap-i3-user";
        public const string PARAMETER_SAP_ENCRYPTED_PASSWORD = "web-sap-i3-encrypted-password";
        public const string PARAMETER_SAP_CLIENT_ID = "web-sap-client-id";

        public const string PARAMETER_WEB_SERVER_ROOT = "web-server-root";
        public const string PARAMETER_WEB_PORTS_DESCRIPTION = "web-ports-description";

        /// <summary>
        /// Set once in the constructor and read by every step-selection method, so cluster or
        /// single-server behaviour holds for the wizard's whole life.
        /// </summary>
        private bool m_isCluster;

        //GUI steps
        public const string LEFT_BAR_STEP_APPLICATION = "4509";
        public const string LEFT_BAR_STEP_DOMAIN = "4510";

		// Frond End Used
		public string m_webType = "";
 		/// <summary>
 		/// Like m_webType, these start as empty strings rather than null, and nothing in this class
 		/// assigns them.
 		/// </summary>
 		public string m_serverName = "";
 		
		/// <summary>
		/// A base initializer can only call static members, so the title key comes from
		/// getTitleResource(isCluster) rather than from m_isCluster, which is not yet assigned.
		/// </summary>
		public APM_Wizard(clsProgressRequest progressReq, 
				  string SessionID,
				  string InstanceID,
				  string srcFilesPath,
				  string[] args,
                  bool isCluster,
                  bool isAdvancedEdit)
		: base (progressReq , SessionID, InstanceID, srcFilesPath, args, getTitleResource(isCluster), null, "Web")
		{
            m_isCluster = isCluster;

			this.LoadSteps  += new EventHandler(APM_Wizard_LoadSteps);
            // Must come after m_isCluster is assigned, because the left bar contents depend on it.
            UpdateLeftBarSteps();

            // setFirstStep runs before updateSteps; in cluster mode, getStepReturnFromErrorOrBack
            // later returns the FirstStepName chosen here.
            this.setFirstStep(isAdvancedEdit);
            this.updateSteps();
		}

        /// <summary>
        /// Cluster mode: advanced edit and new setups both start at StepWebInstanceProperties, and
        /// a plain edit (isEdit() true, isAdvancedEdit false) starts at StepClusterServers;
        /// isAdvancedEdit is tested first, so it wins when both are true. Single-server mode starts
        /// at StepWebProperties whatever the flags.
        /// </summary>
        private void setFirstStep(bool isAdvancedEdit)
        {
            if (m_isCluster)
            {
                if (isAdvancedEdit)
                {
                    FirstStepName = "StepWebInstanceProperties";
                }
                // when editing, show the server list screen first
                else if (isEdit())
                {
                    FirstStepName = "StepClusterServers";
                }
                else FirstStepName = "StepWebInstanceProperties";
            }
            else
                FirstStepName = "StepWebProperties";
        }

        /// <summary>
        /// The CLUSTER_10026, CLUSTER_10020 and CLUSTER_10025 keys used here are the same ones
        /// added to the cluster left bar.
        /// </summary>
        private void updateSteps()
        {
			if (!m_isCluster)
				return;
            updateStepDetails("StepInstall", "web_cluster_progress", "CLUSTER_10026", null, "StepClusterServers", true, false);
            updateStepDetails("StepActionItems", "web_cluster_action_items", "CLUSTER_10020", "StepClusterServers", "BaseStepClusterFinish", true, false);
            updateStepDetails("StepSummary", "web_cluster_summary", "CLUSTER_10025", null, null, true, false);
        }

		/// <summary>
		/// These keys are the names the other methods navigate by; StepClusterServers and
		/// BaseStepClusterFinish are also used in setFirstStep and updateSteps, so renaming a key
		/// means changing those strings too.
		/// </summary>
		private void APM_Wizard_LoadSteps(object sender, EventArgs e)
		{
			AddStep("StepWebProperties", new StepWebProperties(m_isCluster,this));
            AddStep("StepWebInstanceProperties", new StepWebInstanceProperties(m_isCluster, this));
            AddStep("StepWebInstancePropertiesIIS", new StepWebInstancePropertiesIIS(this));
            AddStep("StepWebInstancePropertiesOracle", new StepWebInstancePropertiesOracle(this));
            AddStep("StepWebInstancePropertiesSAPABAP", new StepWebInstancePropertiesSAPABAP(this));
            AddStep("StepWebDomains", new StepWebDomains(this));
            AddStep("StepClusterServers", new StepWebClusterServers(this));
            AddStep("BaseStepClusterFinish", new StepWebClusterFinish(this));
		}

        /// <summary>
        /// The cluster list adds seven resource keys and the single-server list eight constants, in
        /// the order written; only CLUSTER_10024, CLUSTER_10025 and CLUSTER_10026 pass true as the
        /// first flag.
        /// </summary>
        private void UpdateLeftBarSteps()
        {
            if (m_isCluster)
            {
                LeftBarStepAdd("CLUSTER_10018", false, false);
                LeftBarStepAdd("CLUSTER_10024", true, false);
                LeftBarStepAdd("CLUSTER_10025", true, false);
                LeftBarStepAdd("CLUSTER_10026", true, false);
                LeftBarStepAdd("CLUSTER_10019", false, false);
                LeftBarStepAdd("CLUSTER_10020", false, false);
                LeftBarStepAdd("CLUSTER_10021", false, false);
            }
            else
            {
                LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_APPLICATION, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_DOMAIN, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
                LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
            }
        }

        private static string getTitleResource(bool isCluster)
        {
            if (isCluster)
                return "WWTitleCluster";
            else
                return "WWTitle";
        }

        /// <summary>
        /// Uses the same key choice the constructor passed to the base, so a step's title matches
        /// the wizard mode.
        /// </summary>
        public static void SetStepTitle(APM_BaseInteriorStep step, bool isCluster)
        {
            step.StepTitle = clsResource.GetRes(getTitleResource(isCluster));
        }



 		/// <summary>
 		/// In cluster mode this returns the step picked by setFirstStep, so a plain edit returns to
 		/// StepClusterServers; otherwise it returns StepWebDomains.
 		/// </summary>
 		public override string getStepReturnFromErrorOrBack()
 		{
 			if (m_isCluster)
 				return FirstStepName;
 			else
 				return "StepWebDomains";
 		}
	}
}
