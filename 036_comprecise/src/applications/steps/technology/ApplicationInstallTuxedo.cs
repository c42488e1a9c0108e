/*
 * Supplies the table columns and setup wizard for the TU technology code, using the default widths
 * of addInstanceAndServerColumns and no database columns.
 */
using com.precise.applications.map;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.apptiers.tuxedo;
using com.precise.shared.resource;

namespace com.precise.applications.steps.technology
{
	public class ApplicationInstallTuxedo : AbstractApplicationInstallTechnology
	{
		public const string TECHNOLOGY_CODE = "TU";
		
		public override void setTableColumns(PreciseTable table, bool isCluster)
		{
			this.addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10014");
			this.addActionItemColumn(table);
		}

		/// <summary>
		/// APM_Wizard here resolves through the tuxedo namespace import; isCluster and
		/// isAdvancedEdit are not passed on.
		/// </summary>
		public override BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID,
			string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			return new APM_Wizard(progressReq,SessionID,InstanceID,srcFilesPath,args);
		}
	}
}
