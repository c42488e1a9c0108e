/*
 * Defines the OA setup wizard. The constructor registers the left-bar steps and names
 * StepOAProperties as the first step, while the step pages themselves are created only when
 * LoadSteps is raised. When the user comes back after an error or Back, the mode chosen on the
 * properties step decides which page to return to.
 */
using System;
using System.Windows.Forms;

using com.precise.apptiers.tuxedo ;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;

namespace com.precise.apptiers.oa
{
	public class APM_Wizard : BaseAppTierWizard
	{
		//parameters
		public const string PARAMETER_INSTALL_NETWORK	= "install-network";
		public const string PARAMETER_RAC_INSTANCES		= "oa-rac-instances";

		public const string LEFT_BAR_STEP_INSIGHT = "4505";
	
		public APM_Wizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args) :
			base(progressReq,SessionID,InstanceID,srcFilesPath,args,"OATitle",null,"OA")
		{
			this.LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
			// Must match a name registered in APM_Wizard_LoadSteps.
			this.FirstStepName = "StepOAProperties";
			
			LeftBarAddNotStandard();
		}

		private void LeftBarAddNotStandard()
		{
			LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND,false,false);
			LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES,false,false);
			
			LeftBarStepAdd(LEFT_BAR_STEP_INSIGHT,false,false);

			LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY,false,false);
			
			LeftBarStepAdd(LEFT_BAR_STEP_INSTALL,false,false);
			LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS,false,false);
			LeftBarStepAdd(LEFT_BAR_STEP_FINISH,false,false);
		}

		private void APM_Wizard_LoadSteps(object sender, EventArgs e)
		{
			this.AddStep("StepOAProperties",new StepOAProperties(this));
			this.AddStep("StepOAFormsListener",new StepOAFormsListener(this));
			this.AddStep("StepOANetwork",new StepOANetwork(this));
		}

		/// <summary>
		/// For example, strMode "listener" returns StepOANetwork and "servlet" returns
		/// StepOAFormsListener. Any other mode, or a missing properties step, falls back to
		/// StepOAProperties.
		/// </summary>
		public override string getStepReturnFromErrorOrBack()
		{
			StepOAProperties stepOAProperties = (StepOAProperties)GetStep("StepOAProperties");
			if (stepOAProperties != null)
			{
				switch (stepOAProperties.strMode)
				{
					case "listener": return "StepOANetwork";
					case "servlet": return "StepOAFormsListener";
				}
			}
			return "StepOAProperties";
		}

	}
}
