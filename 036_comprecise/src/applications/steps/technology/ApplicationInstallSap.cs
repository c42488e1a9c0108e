/*
 * Supplies the SAP technology's column layout for the install table and the wizard that installs
 * it. setTableColumns adds the instance and server columns, then a SAP system column, then the
 * action column last. getWizard builds an APM_Wizard from the progress request, session, instance,
 * source path and arguments.
 */
using System;

using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;

namespace com.precise.applications.steps.technology
{
    class ApplicationInstallSap : AbstractApplicationInstallTechnology
    {
        public const String TECHNOLOGY_CODE = "SP";
        private const String SAP_SYSTEM = "SAP_SYSTEM";

        public override void setTableColumns(PreciseTable table, bool isCluster)
        {
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011", 30, 30);

            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10023", SAP_SYSTEM, null, 20, null, true, false, false);

            /******************************************************
             * ADD ACTION COLUMN TO END FOR EACH TECHNOLOGY TABLE *
             ******************************************************/
            addActionItemColumn(table);
        }

        public override BaseAppTierWizard getWizard(clsProgressRequest progressReq,
            String SessionID, String InstanceID, String srcFilesPath, String[] args, bool isCluster, bool isAdvancedEdit)
        {
            // isCluster and isAdvancedEdit are accepted but not passed on, so every call builds
            // the same kind of wizard.
            return new com.precise.apptiers.sap.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
        }
    }
}
