/*
 * Describes technology code "UD" to the application installer. Its table gets instance and server
 * columns, titled by a resource key, followed by an action item column. Its install wizard is an
 * APM_Wizard.
 */
using System.Windows.Forms;

using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.utils;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.apptiers.db2;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;


namespace com.precise.applications.steps.technology
{
	internal class ApplicationInstallDb2 : AbstractApplicationInstallTechnology
	{
		public const string TECHNOLOGY_CODE  = "UD";

		public override void setTableColumns(PreciseTable table,bool isCluster) 
		{
			addInstanceAndServerColumns(table,"APPLICATIONSINSTALLCOLUMNS_10017");
			addActionItemColumn(table);
		}

		public override BaseAppTierWizard getWizard(clsProgressRequest progressReq,string SessionID,string InstanceID,string srcFilesPath,string[] args,bool isCluster,bool isAdvancedEdit)
		{
			// isCluster and isAdvancedEdit are not passed on, so each call builds a new wizard
			// from the other five arguments alone.
			return new APM_Wizard(progressReq,SessionID,InstanceID,srcFilesPath,args);
		}

	}
}
