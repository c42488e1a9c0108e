/*
 * Base class for the per-technology entries of the applications install step. Each subclass
 * supplies the columns of the instances table and the wizard that installs one instance. The base
 * class supplies shared column helpers, a cluster-view switch and the click handler of the
 * action-items icon column. Cluster view depends on three things: the hook
 * isClusterSupportedPerTechnology, the forced instance view, and the value last passed to
 * setViewCluster. SetMainForm has to run before any action-items icon is clicked, because the
 * handler navigates through the stored form.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections;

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
	public abstract class AbstractApplicationInstallTechnology
	{
		private bool m_isCluster = false;
		public const String INSTANCES_TITLE_RESOURCE = "APPLICATIONS_10023";
		public const String ICON_PREFIX_ITEMS = "ITEMS_INSTANCE_PREFIX_" ;
		
		private bool m_isSetForceInstanceView = false;
		public abstract void setTableColumns( PreciseTable table, bool isCluster );
		public abstract com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit);
		
		private ApplicationsForm m_main ;
		
		public void SetForceInstanceView(bool isForceInstanceView)
		{
			m_isSetForceInstanceView = isForceInstanceView;
		}
		
		/// <summary>
		/// Uses default widths of 40 for both columns. The instance header comes from the resource
		/// key passed in, while the server header is fixed.
		/// </summary>
		protected void addInstanceAndServerColumns( PreciseTable table, string instanceColumResource )
		{
			addInstanceAndServerColumns(table, instanceColumResource, 40, 40);
		}
		
		protected void addInstanceAndServerColumns( PreciseTable table, string instanceColumResource, int instanceWidth, int serverWidth )
		{
			table.SetColumnText( instanceColumResource, "INSTANCE_NAME", null, 
							instanceWidth, null, true, false, false);
			table.SetColumnText( "APPLICATIONSINSTALLCOLUMNS_10008", "INSTANCE_SERVER_NAME", null, 
							serverWidth, null, true, false, false);		
		}
		
		protected void addActionItemColumn( PreciseTable table )
		{
			addActionItemColumn( table, 5 );
		}
		
		protected void addActionItemColumn( PreciseTable table, int width )
		{
			// Icons are named with ICON_PREFIX_ITEMS, and each cell click goes to
			// ItemsClickHandler.
			table.SetColumnIcon("9",  "ACTION_ITEMS", null, width, new PreciseTable.DelegateHandleCellClick(this.ItemsClickHandler), ICON_PREFIX_ITEMS);		
		}
		
		protected void addClusterColums( PreciseTable table, int clusterWidth, int instanceAmountWidth )
		{
			table.SetColumnText( "APPLICATIONSINSTALLCOLUMNS_10019", "CLUSTER_NAME", 
				null, clusterWidth, null, true, false, false);
			table.SetColumnText( "APPLICATIONSINSTALLCOLUMNS_10020", "INSTANCES_AMOUNT", 
				null, instanceAmountWidth, null, true, false, true);
		}
		
		public bool isClusterSupported()
		{
			// A forced instance view overrides the technology, so isViewCluster then reads false
			// and setViewCluster is ignored.
			if (m_isSetForceInstanceView)
			{
				return false;
			}
			return isClusterSupportedPerTechnology();
		}
		
		public virtual String GetClusterDescription()
		{
			return "";
		}
		
		public virtual bool isClusterDefault()
		{
			return false;
		}
		
		protected virtual bool isClusterSupportedPerTechnology()
		{
			return false;
		}
		
		public virtual bool isAdvancedEditSupported()
		{
			return false;
		}
		
		public virtual bool isAddSupported()
		{
			return true;
		}
		
		public virtual bool isEditSupported()
		{
			return true;
		}
		
		protected virtual void setLabelText( PreciseLabel label )
		{
			label.Text = clsResource.GetRes(INSTANCES_TITLE_RESOURCE);
		}
		
		public bool isViewCluster()
		{
			if (!isClusterSupported())
			{
				return false;
			}
			// Support is checked again on every read, so a cluster view chosen earlier reads as
			// false once the instance view is forced.
			return m_isCluster;
		}
		
		public void setViewCluster( bool viewCluster )
		{
			if (isClusterSupported())
			{
				if (viewCluster)
				{
					m_isCluster = true;
				}
				else
				{
					m_isCluster = false;
				}
			}
		}
		 
		/// <summary>
		/// The clicked row is not read. Every click moves the main form to the step named by the
		/// APPLICATIONSSTEP_10064 resource.
		/// </summary>
		public void ItemsClickHandler( Hashtable Row )
		{
			String Step = clsResource.GetRes("APPLICATIONSSTEP_10064") ;	
			m_main.MoveToStep( Step, true, true, false ) ;		
		}
		
		public void SetMainForm( PreciseMainForm main )
		{
			// Throws InvalidCastException if the form passed is not an ApplicationsForm.
			m_main = (ApplicationsForm) main ;
		}
	}
}
