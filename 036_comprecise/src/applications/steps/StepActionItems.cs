/*
 * Shows the environment's action items in a table and waits for the table to report that it is
 * empty. When it is empty, the step marks its left-bar entry with a resource text and the EMPTY
 * status, then asks the server for the environment again with refresh set. The reply triggers a
 * cache refresh request, and the reply also rebuilds and repaints the form's steps.
 */
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;

namespace com.precise.applications.steps{
	public class StepActionItems: BaseApplicationStep
	{
		private ActionItemsTable m_items;

		public StepActionItems(PreciseMainForm main):base(main,"ApplicationInstallerStepActionItems")
		{
			setTitleResource("APPLICATIONS_10066");
			setExplanationResource("APPLICATIONS_10067");
			// The table is placed at (20,100) and sized 760x540 inside this step.
			m_items = new ActionItemsTable(this,new Point(20,100),new Size(760,540),"",0,false,false);
			// This handler is attached once, in the constructor, so the environment reload starts
			// each time the table raises the event.
			m_items.OnTableEmpty+=new ActionItemsTable.HandleTableEmpty(m_items_OnTableEmpty);

		}
		
		public override bool ActivateStep()
		{
			base.ActivateStep();
			// The environment name is wrapped in an XML element and is given to the table before
			// Activated is called on it.
			m_items.SetRequestData("<environment-name>"+ApplicationsForm.EnvironmentName+"</environment-name>");
			m_items.Activated();

			// Always returns false after the table has been activated.
			return false;
		}

		private void m_items_OnTableEmpty() 
		{
			ApplicationsForm form = (ApplicationsForm)GetMainForm();			
			string itemsDone = clsResource.GetRes("APPLICATIONSSTEP_10064");
			form.SetLeftBarStepStatus(itemsDone,com.precise.applications.leftbar.StepDetails.StepStatus.EMPTY);
			LoadApplication();
		}

		private void LoadApplication() 
		{
			Request request = new Request("get-environment");
			request.AddParameter("environment-name",ApplicationsForm.EnvironmentName);
			// The refresh flag is sent as true on every reload from this step.
			request.AddParameter("refresh",true);
			GetMainForm().SendRequest("in-applications-simple",request,new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadApplicationCallback),true,null,true,false,true,clsLogger.LogLevels.Fine);
		}
		private void LoadApplicationCallback(XmlDocument response) 
		{
			// RefreshCache only sends its request, and its reply is ignored, so the steps are
			// rebuilt from this response without waiting for the cache refresh.
			RefreshCache();
			ApplicationsForm form = (ApplicationsForm)GetMainForm();			
			form.InitSteps(response);
			form.paintSteps();
		}

		private void RefreshCache() 
		{
			Request request = new Request("refresh-cache");
			GetMainForm().SendRequest("in-applications-simple",request,new CommunicationResponseHandler.DelegateHandlerValidReponse(RefreshCacheCallback),true,null,true,false,true,clsLogger.LogLevels.Fine);
		}
		private void RefreshCacheCallback(XmlDocument response) 
		{	
		}
	}
}
