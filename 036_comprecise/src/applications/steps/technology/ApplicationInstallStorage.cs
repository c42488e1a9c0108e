/*
 * Install-step technology for the storage tier, chosen by the factory by its code. It supplies the
 * install table's columns and the tier's setup wizard.
 */
using com.precise.apptiers.storage;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;

namespace com.precise.applications.steps.technology
{
    /// <summary>
    /// Install step for the storage tier, registered under technology code "ST".
    /// </summary>
    class ApplicationInstallStorage : AbstractApplicationInstallTechnology
    {
        public const string TECHNOLOGY_CODE = "ST";

        public override void setTableColumns(PreciseTable table, bool isCluster)
        {
            // The same columns are used with or without a cluster: instance and server columns
            // under the given resource key, then the action column.
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011");
            addActionItemColumn(table);
        }

        public override BaseAppTierWizard getWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            // APM_Wizard is resolved through the imported storage tier namespace; isCluster and
            // isAdvancedEdit are not passed to it.
            return new APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
        }
    }
}
