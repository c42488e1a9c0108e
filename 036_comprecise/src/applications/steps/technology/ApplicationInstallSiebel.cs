/*
 * Supplies the install table layout and the wizard for the SB technology. Database instance and
 * server columns sit between the instance/server pair and the action item column, and the wizard
 * receives the caller's args unchanged.
 */
namespace com.precise.applications.steps.technology
{
    class ApplicationInstallSiebel : AbstractApplicationInstallTechnology
    {
        public const string TECHNOLOGY_CODE = "SB";

        /// <summary>
        /// isCluster is ignored, so a cluster request gets the same columns as a single instance.
        /// </summary>
        public override void setTableColumns(com.precise.shared.BaseControls.PreciseTable table, bool isCluster)
        {
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10024", 20, 20);
            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10031", "DB_INSTANCE", null, 20, null, true, false, false);
            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10030", "DB_SERVER", null, 20, null, true, false, false);
            addActionItemColumn(table);            
        }

        public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            // isCluster and isAdvancedEdit are dropped; only args reaches the wizard.
            return (com.precise.shared.apptierBase.BaseAppTierWizard)new com.precise.apptiers.siebel.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
        }
    }
}
