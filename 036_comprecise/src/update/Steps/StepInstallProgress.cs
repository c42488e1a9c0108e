/*
 * Install step of the update wizard. It relies on StepServersProgressAbstract to send the
 * "install-update" request and show per-server progress, then picks the next step from the
 * outcome.
 */
#region Using directives

using System;
using System.Windows.Forms ;

using com.precise.shared.BaseControls ;
using com.precise.shared.clsRequest;
using com.precise.shared.resource ;

#endregion
namespace com.precise.update.Steps
{
	public class StepInstallProgress : StepServersProgressAbstract
	{

		private System.ComponentModel.IContainer components = null;


		public StepInstallProgress(PreciseMainForm main)
			: base(main, "UPDATE_10033", "install-update")
		{
			InitializeComponent();

		
			setTitleResource("UPDATE_10034") ;
			setExplanationResource("UPDATE_10035") ;
		}


		protected override void btnNext_Click( object sender, System.EventArgs e )
		{		
			GetMainForm().SetCurrentStep( typeof(StepPostActionItems), "" );			
		}


		/// <summary>
		/// Overrides the base handler, which throws, so Back works once ContinueAfterProgress
		/// re-enables it.
		/// </summary>
		protected override void btnBack_Click( object sender, System.EventArgs e )
		{
			GetMainForm().SetCurrentStep(typeof(StepSelectServers), "") ;
		}
		
		
		/// <summary>
		/// On success the parallel run is ended, and the wizard goes to post-action items if there
		/// are any, otherwise straight to the finish step. On failure the step and its Back button
		/// are enabled again.
		/// </summary>
		protected override void ContinueAfterProgress(bool success)
		{
			if (success)
			{					
				UpdateMainForm main = (UpdateMainForm) GetMainForm();
				main.EndParallel(false);
				
				if(ActionItemsAbstract.IsActionItemsExist( GetMainForm() ))
				{
					GetMainForm().SetCurrentStep( typeof(StepPostActionItems), "" );
				}
				else
				{
					GetMainForm().SetCurrentStep( typeof(StepFinish), "" );
				}
			}
			else
			{
				GetMainForm().SetCurrentStepEnabled(true);
				setButtonBackEnabled( true );
			}
													
			
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// StepInstallProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "StepInstallProgress";
			this.ResumeLayout(false);
		}
    }
}
