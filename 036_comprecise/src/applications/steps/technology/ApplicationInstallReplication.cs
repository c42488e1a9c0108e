/*
 * Install entry that lists instances under the APPLICATIONSINSTALLCOLUMNS_10011 header with server
 * and action-items columns, and builds the com.precise.apptiers.sybaseReplication wizard.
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
	class ApplicationInstallReplication : AbstractApplicationInstallTechnology
	{
		public const String TECHNOLOGY_CODE = "RS";
		
		/// <summary>
		/// The table is laid out the same way whatever isCluster says, because cluster view is
		/// never supported here.
		/// </summary>
		public override void setTableColumns( PreciseTable table, bool isCluster )
		{
			addInstanceAndServerColumns( table, "APPLICATIONSINSTALLCOLUMNS_10011" );		
			addActionItemColumn( table );
		}
		
		public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
		{
			// Only the progress request, session, instance, source path and arguments are passed;
			// isCluster and isAdvancedEdit are dropped.
			return new com.precise.apptiers.sybaseReplication.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args);
		}
	}
}
