/*
 * Supplies the OS install technology: its table shows instance and server columns under its own
 * column key plus an action item column, and its wizard is an APM_Wizard.
 */
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.apptiers.os;

namespace com.precise.applications.steps.technology
{
    class ApplicationInstallOs : AbstractApplicationInstallTechnology
    {
        public const string TECHNOLOGY_CODE = "OS";

        public override void setTableColumns(PreciseTable table, bool isCluster)
        {
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011");
            addActionItemColumn(table);
        }

        /// <summary>
        /// isCluster and isAdvancedEdit are not passed to the wizard.
        /// </summary>
        public override BaseAppTierWizard getWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            return new APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
        }
    }
}
