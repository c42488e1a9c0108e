/*
 * Supplies the Sybase-specific parts of the application install step: the columns of the installed
 * table and the wizard used for installing or editing a Sybase instance.
 */
using com.precise.apptiers.sybase;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;

namespace com.precise.applications.steps.technology
{
	internal class ApplicationInstallSybase : AbstractApplicationInstallTechnology
	{
		public const string TECHNOLOGY_CODE = "SY";

		///<summary>Sets the installed table coulmns and orders.</summary>
		/// <param name="table">The table to set.</param>
		/// <param name="isCluster">Indicates whether its cluster or not.</param>
		public override void setTableColumns(PreciseTable table,bool isCluster)
		{
			// The isCluster flag is not read, so cluster and non-cluster installs get the same
			// instance name and collector server columns.
			table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10018", "INSTANCE_NAME", null, 40, null, true, false, false);
            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10016", "COLLECTOR_SERVER_NAME", null, 40, null, true, false, false);
			addActionItemColumn(table);
		}

        public override shared.apptierBase.BaseAppTierWizard getWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			// The isCluster and isAdvancedEdit flags are not passed on, so every call builds the
			// same kind of wizard from the remaining arguments.
			return new APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
		}
	}
}
