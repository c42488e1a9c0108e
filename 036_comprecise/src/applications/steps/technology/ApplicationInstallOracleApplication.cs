/*
 * Supplies the installation table columns and the setup wizard for the OA technology code.
 */
using com.precise.applications.map;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.apptiers.oa;
using com.precise.shared.resource;

namespace com.precise.applications.steps.technology
{
	class ApplicationInstallOracleApplication : AbstractApplicationInstallTechnology
	{
		public const string TECHNOLOGY_CODE="OA";

		#region implementatio

		public override void setTableColumns(PreciseTable table, bool isCluster)
		{
			// The columns come in this order: instance and server, database instance, database
			// server, then the action item column, with widths of 20 wherever a width is given.
			this.addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10025",20,20);
			table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10027","DATABASE_INSTANCE",null, 20, null, true, false ,false);
			table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10026","DATABASE_SERVER",null, 20, null, true, false ,false);
			this.addActionItemColumn(table);
		}

		#endregion

		/// <summary>
		/// isCluster and isAdvancedEdit are not passed on; the wizard comes from the oa namespace
		/// imported above.
		/// </summary>
		public override BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID,
			string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			return new APM_Wizard(progressReq,SessionID,InstanceID,srcFilesPath,args);
		}
	}
}
