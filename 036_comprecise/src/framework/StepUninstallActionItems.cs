/*
 * Wizard step that lists uninstall action items. The constructor sets its title from the wizard's
 * text. Each time the step is shown, it chooses the next step: the license step when the wizard
 * was opened from CD, otherwise the finish step. It also marks the left bar and hides Cancel. The
 * two overrides hand the base class the wizard's shared progress requestor and session ID.
 */
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;

namespace com.precise.framework
{
	public class StepUninstallActionItems : com.precise.shared.I3BaseApptierWizard.clsActionItemWizard
	{
		#region ctor & initialization 
		private System.ComponentModel.IContainer components = null;

		public StepUninstallActionItems(APM_BaseWizard myWizard) : 
            base (myWizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            StepTitle = Wizard.Text;
            ShowingStep += new ShowStepEventHandler(StepUninstallActionItems_ShowingStep);
            // Default only; the ShowingStep handler sets NextStep again on every display, so that
            // handler decides the real route.
            NextStep = "StepApplyLicense";
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~UninstallActionsDesc";
            // 
            // StepUninstallActionItems
            // 
            this.Name = StepUninstallActionItems.STEP_NAME;
            StepDescription = "~Uninstall";
            this.ResumeLayout(false);
        }
        #endregion
		#endregion

		#region properties 
        public const string STEP_NAME = "StepUninstallActionItems";
        public string strActionItems = "";
		#endregion
		
		private void StepUninstallActionItems_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Reset to the license step first, so a value left from an earlier display cannot
            // carry over.
            NextStep = "StepApplyLicense";
            // The cast requires the owning wizard to be an APM_Wizard; any other wizard type
            // throws InvalidCastException here and in both overrides.
            if (!((APM_Wizard)Wizard).openFromCD)
            {
                NextStep = "StepFinish";
            }

            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_ACTION_ITEMS);
            Wizard.SetCancelVisible(false);
        }

        protected override clsProgressRequest getProgressReq()
        {
            return ((APM_Wizard)Wizard).ProgressRequest;
        }

        protected override string getSessionId()
        {
            return ((APM_Wizard)Wizard).SessionID;
        }

    }//StepUninstallActionItems
}//com.precise.framework
