/*
 * Shows the installation wizard's summary page. Each time the step is shown it marks the summary
 * entry in the left bar, translates its controls and sets the wizard button to the install text.
 * It then routes the next step to StepInstall and shows the summary box only when the response
 * text has a "summary" value. GetSummaryResponse must be set before the step is shown.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Security.Principal;



using com.precise.shared.i3WizardFramework;


using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.apptierBase;

using com.precise.shared.I3Summary;
using com.precise.shared.logger;

namespace com.precise.server
{
	/// <summary>
	/// This is the Summary screen of the installation wizard
	/// </summary>
	public class StepSummary : BaseServerStep
	{
		/// <summary>
		/// Raw response text that SetupResponse parses on every showing. The default empty string
		/// leaves the summary box hidden unless a "summary" value is found.
		/// </summary>
		public string GetSummaryResponse = "";
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases designer components only on an explicit dispose, then lets the base step
        /// release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		public const string STEP_NAME = "StepSummary";
		
		#region Constructor

		public StepSummary(APM_BaseWizard myWizard) : base(myWizard)
		{
			InitializeComponent();
		}

		private I3Summary  i3Summary1;

		private void InitializeComponent()
		{                                                
            this.i3Summary1 = new com.precise.shared.I3Summary.I3Summary();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(444, 31);
            this.LblTextDesc.Text = "~SummaryDesc";
            // 
            // i3Summary1
            // 
            this.i3Summary1.BackColor = System.Drawing.Color.Transparent;
            this.i3Summary1.Location = new System.Drawing.Point(20, 79);
            this.i3Summary1.Margin = new System.Windows.Forms.Padding(0);
            this.i3Summary1.Name = "i3Summary1";
            this.i3Summary1.Size = new System.Drawing.Size(433, 466);
            this.i3Summary1.TabIndex = 6;
            // 
            // StepSummary
            // 
            this.Controls.Add(this.i3Summary1);
            this.Name = "StepSummary";
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSummary_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.i3Summary1, 0);
            this.ResumeLayout(false);


		}
		#endregion

		#region Events

        private void StepSummary_ShowingStep(object sender, ShowStepEventArgs e)
		{
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_SUMMARY);
            
            clsResource.TranslateControls(Controls);

            // Starts hidden on every showing, so text from an earlier showing does not stay
            // visible when the current response has no summary.
            this.i3Summary1.Visible = false;

			// update the install button text - might be touched by response file
			Wizard.SummaryButtonText = clsResource.GetRes("InstallButton");
			NextStep = "StepInstall";

            SetupResponse setupResponse = new SetupResponse(GetSummaryResponse);
            string txt = setupResponse.GetSelectedValue("summary");
            // A null value means the response has no "summary" entry, and the box stays hidden.
            if (txt != null)
            {
                this.i3Summary1.UpdateText(txt);
                this.i3Summary1.Visible = true;
            }
		}

		#endregion
	}
}
