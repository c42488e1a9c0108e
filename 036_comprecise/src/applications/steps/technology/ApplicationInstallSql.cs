/*
 * Supplies the install-table layout and the configuration wizard for the technology coded "SQ".
 * The table gets two 40-wide text columns, for the instance and the collector server, and then the
 * shared action column. Choosing an entry opens an APM_Wizard built from the progress request,
 * session, instance, source path and arguments.
 */
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using System.Windows.Forms;

namespace com.precise.applications.steps.technology
{
    class ApplicationInstallSql : AbstractApplicationInstallTechnology
    {
            public const string TECHNOLOGY_CODE = "SQ";

            #region methods

            public override void setTableColumns(PreciseTable table, bool isCluster)
            {
                table.SetColumnText(
                       "APPLICATIONSINSTALLCOLUMNS_10015", "INSTANCE_NAME", null, 40, null, true, false, false);
                
                table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10016", "COLLECTOR_SERVER_NAME", null, 40, null, true, false, false);
                
                
                addActionItemColumn(table);
            }

            #endregion

            /// <summary>
            /// The wizard receives neither the cluster flag nor the advanced-edit flag; only the
            /// first five arguments are passed on.
            /// </summary>
            public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
            {
                return new com.precise.apptiers.sql.APM_Wizard(progressReq,SessionID, InstanceID, srcFilesPath, args);
            }
    }
}
