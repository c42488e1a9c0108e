/*
 * Defines the web technology ("WW") for the application install flow: the table columns its
 * instances show, the wizard that sets one up, and its cluster support flags and description text.
 * The base class calls these overrides, so the columns and wizard depend on whether the cluster
 * view is active.
 */
using System;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.apptiers.web;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

namespace com.precise.applications.steps.technology
{
    /// <summary>
    /// Install technology definition for web applications.
    /// </summary>
    public class ApplicationInstallWeb : AbstractApplicationInstallTechnology
    {
        public const String TECHNOLOGY_CODE = "WW";
        private const String WEB_SERVER_TYPE = "WEB_SERVER_TYPE";
        private const String SERVER_SIDE = "SERVER_SIDE";
        private const String CLIENT_SIDE = "CLIENT_SIDE";
        public const String SIDE_ICON_PREFIX = "SIDE_ICON_";

        /// <summary>
        /// Cluster tables get cluster columns and single-instance tables get instance and server
        /// columns. Both then get the same server type, server-side and client-side icon columns,
        /// with the action item column added last.
        /// </summary>
        public override void setTableColumns(PreciseTable table, bool isCluster)
        {
            if (isCluster)
            {
                addClusterColums(table, 25, 25);
            }
            else
            {
                addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011", 20, 30);
            }

            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10009", WEB_SERVER_TYPE, null, 12);
            // Both side columns use SIDE_ICON_PREFIX, so each cell's icon is named by that prefix
            // plus the cell value.
            table.SetColumnIcon("APPLICATIONSINSTALLCOLUMNS_10012", SERVER_SIDE, null, 10, null, SIDE_ICON_PREFIX);
            table.SetColumnIcon("APPLICATIONSINSTALLCOLUMNS_10013", CLIENT_SIDE, null, 10, null, SIDE_ICON_PREFIX);

            addActionItemColumn(table);
        }


        /// <summary>
        /// The args parameter is not passed on: the wizard always gets null for it.
        /// </summary>
        public override BaseAppTierWizard getWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            return new APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, null, isCluster, isAdvancedEdit);
        }

        protected override bool isClusterSupportedPerTechnology()
        {
            return true;
        }
        public override bool isAdvancedEditSupported()
        {
            return true;
        }
        public override bool isClusterDefault()
        {
            return false;
        }
        public override string GetClusterDescription()
        {
            // The key is built from the technology code, so it reads "APPLICATIONS_10024_WW".
            return clsResource.GetRes("APPLICATIONS_10024_" + TECHNOLOGY_CODE);
        }
    }
}
