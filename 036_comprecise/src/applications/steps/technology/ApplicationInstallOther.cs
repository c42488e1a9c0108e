/*
 * Supplies the install steps for the technology code "OT": the install table gets instance and
 * server columns plus an action column, and the wizard comes from the other-apptier wizard type.
 */
using System;
using com.precise.shared;
using com.precise.shared.BaseControls;
namespace com.precise.applications.steps.technology
{
    class ApplicationInstallOther : AbstractApplicationInstallTechnology
    {
        public const String TECHNOLOGY_CODE = "OT";

        public override void setTableColumns(PreciseTable table, bool isCluster)
        {
            // The same columns are added whether or not isCluster is set.
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011");
            addActionItemColumn(table);
        }

        public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID,
                                                string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            // isCluster and isAdvancedEdit are not passed to this wizard; only the request,
            // session, instance, path and args are.
            return new com.precise.apptiers.other.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
        }
    }
}
