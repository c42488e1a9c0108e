/*
 * Install entry whose table shows the instance, server and action-items columns and whose wizard
 * is the APM_Wizard from the com.precise.apptiers.dotnet namespace.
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
	class ApplicationInstallDotNet : AbstractApplicationInstallTechnology
	{
		public const String TECHNOLOGY_CODE = "DN";
		
		/// <summary>
		/// isCluster is ignored here, because isClusterSupportedPerTechnology keeps the base
		/// default of false.
		/// </summary>
		public override void setTableColumns( PreciseTable table, bool isCluster )
		{
			addInstanceAndServerColumns( table, "APPLICATIONSINSTALLCOLUMNS_10022" );		
			addActionItemColumn( table );
		}
		
		public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			// isCluster and isAdvancedEdit are dropped; the wizard gets only the request, session,
			// instance, source path and arguments.
			return new com.precise.apptiers.dotnet.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
		}
	}
}
