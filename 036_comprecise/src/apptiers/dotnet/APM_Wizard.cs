/*
 * Builds the installation wizard for the DotNet tier: the base class receives the install and step
 * names, and when it raises LoadSteps the handler registers a StepDotNetProperties page under the
 * name that FirstStepName points to.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.dotnet	
{
	public class APM_Wizard : BaseAppTierWizard
	{
		public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args)
			:base(progressReq, SessionID, InstanceID, srcFilesPath, args, "DNInstall", "StepDotNetProperties", "DotNet")
		{
			this.LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
			FirstStepName = "StepDotNetProperties";
			LeftBarAddStandard();
		}

	
		private void APM_Wizard_LoadSteps(object sender, EventArgs e)
		{
			AddStep("StepDotNetProperties", new StepDotNetProperties(this));						
		}		
	}
}
