/*
 * Install entry that lists instances under the APPLICATIONSINSTALLCOLUMNS_10010 header with server
 * and action-items columns, and builds the com.precise.apptiers.oracle wizard.
 */
#region Using directives

using System;
using System.Windows.Forms;

using com.precise.shared;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.applications.steps;
using com.precise.applications;
using com.precise.shared.progressRequest;

#endregion
namespace com.precise.applications.steps.technology
{
	public class ApplicationInstallOracle : AbstractApplicationInstallTechnology
	{
		public const String TECHNOLOGY_CODE = "OR" ;
		
		/// <summary>
		/// isCluster is not used, since this class keeps the base default of no cluster support.
		/// </summary>
		public override void setTableColumns( PreciseTable table, bool isCluster )
		{
			addInstanceAndServerColumns( table, "APPLICATIONSINSTALLCOLUMNS_10010" );		
			addActionItemColumn( table );
		}
		
		public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			// The cluster and advanced-edit flags are not forwarded; only the request context and
			// arguments reach the wizard.
			return new com.precise.apptiers.oracle.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
		}
	}
}
