/*
 * Base wizard page for steps hosted in an ApplicationsForm, which every navigation call here
 * reaches by casting the main form. The constructor fixes size, fonts, positions and button
 * layout. ActivateStep subscribes to the main form's key event once, so Return advances the wizard
 * while the step is active, and LeaveStepByNavigation unsubscribes it. The cancel button's label
 * is refreshed on activation, enabling and visibility changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using com.precise.applications;
using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.utils;
using com.precise.shared.resource;



namespace com.precise.applications.steps
{
	public class BaseApplicationStep : PreciseStep 
	{
		/// <summary>
		/// Keeps ActivateStep from adding the key handler twice when a step is activated
		/// repeatedly; LeaveStepByNavigation clears it.
		/// </summary>
		private bool m_keyConnected = false;
		
		private BaseApplicationStep() : base()
		{
			this.Size = new System.Drawing.Size(826, 712);

		}

		public BaseApplicationStep(PreciseMainForm main, string resource):
			base(main, resource)
		{
			this.Size = new System.Drawing.Size(826, 712);

			setButtonTextFinishClose();
			setBtnHelpVisible(true);
			setBackgroundImage(null);
			setTitleFontType(PreciseLabel.LabelType.BIG_BOLD_APPLICATION);
			setExplanationFontType(PreciseLabel.LabelType.EXPLANATION_APPLICATION);

			setTitleLocation(new Point(20, 28));
			setExplanationLocation(new Point(18, 52));
			
			setButtonsY(678);

			setButtonHelpX(20);
			setButtonCancelX(713);
		}

        /// <summary>
        /// Returning true marks Return as handled after moving to the next step; a hidden step or
        /// any other key returns false.
        /// </summary>
        virtual protected bool BaseApplicationStep_ProcessCmdKeyEvent(Keys keyData)
        {

            if (!Visible) return false;
            
            if (keyData == (Keys.Return))
            {
                ApplicationsForm appForm = (ApplicationsForm)GetMainForm();
                appForm.MoveStepNext();
                return true;

            }
            else return false;

        }

        public override bool ActivateStep()
        {
            if (!m_keyConnected)
            {
                m_keyConnected = true;
                GetMainForm().ProcessCmdKeyEvent += new PreciseForm.ProcessCmdKeyDelegate(BaseApplicationStep_ProcessCmdKeyEvent);
            }
			setButtonTextFinishClose();
			return base.ActivateStep ();
		}

		/// <summary>
		/// Picks the cancel button's resource text by ApplicationsForm.HasInstances; calling it at
		/// each state change keeps the label in step with that flag.
		/// </summary>
		protected void setButtonTextFinishClose()
		{
            setButtonCancelText(clsResource.GetRes(ApplicationsForm.HasInstances ? "UPDATE_10042" : "UPDATE_10089"));

		}

		protected override void btnBack_Click(object sender, System.EventArgs e)
		{
			MoveToPrevStep();
		}


		protected void MoveToNextStep()
		{
			ApplicationsForm appForm = (ApplicationsForm)GetMainForm();

			appForm.MoveStepNext();

		}


		protected override void btnNext_Click(object sender, System.EventArgs e)
		{
			MoveToNextStep();
		}


		protected void MoveToPrevStep()
		{
			ApplicationsForm appForm = (ApplicationsForm)GetMainForm();
			
			appForm.MoveStepBack();
		}

		
		/// <summary>
		/// Also enables or disables the form's left bar along with the step.
		/// </summary>
		protected override void setEnabled(bool enabled)
		{
			base.setEnabled (enabled);
			ApplicationsForm appForm = (ApplicationsForm)GetMainForm();
			appForm.LeftBarEnabling(enabled);
			setButtonTextFinishClose();
		}

		protected override void setVisible(bool visible)
		{
			base.setVisible (visible);
			setButtonTextFinishClose();
		}

		protected override string getHelpProjectName()
		{
			return "application_";
		}

		#region Component Designer generated code
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseApplicationStep
			// 
			this.Name = "BaseApplicationStep";
			this.Size = new System.Drawing.Size(786, 712);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

        public override bool LeaveStepByNavigation()
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // share target and method.
            GetMainForm().ProcessCmdKeyEvent -= new PreciseForm.ProcessCmdKeyDelegate(BaseApplicationStep_ProcessCmdKeyEvent);
            m_keyConnected = false;
            return base.LeaveStepByNavigation();
        }

	}
}
