/*
 * Shows the pre-action items in the update wizard. Next starts disabled and its handler throws, so
 * this step is not left forward through that button. Back returns to StepSelectServers. When
 * ActionItemsEmpty is invoked, it shows an info message and moves to StepInstallProgress.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using com.precise.shared.BaseControls;

using com.precise.shared.utils;

namespace com.precise.update.Steps
{
    /// <summary>
    /// Summary description for StepPreActionItems.
    /// </summary>
    public class StepPreActionItems : ActionItemsAbstract
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public StepPreActionItems(PreciseMainForm main) : base(main, "UPDATE_10030")
        {
            InitializeComponent();

            setTitleResource("UPDATE_10031");
            setExplanationResource("UPDATE_10032");

            // Next stays disabled from the start, matching btnNext_Click, which throws if it is
            // ever invoked.
            setButtonNextEnabled(false);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
	        // components is disposed only on an explicit dispose, while base.Dispose runs in both
	        // cases.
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
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StepPreActionItems
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Name = "StepPreActionItems";
            this.ResumeLayout(false);
        }
        #endregion

        # region Event Handlers

        protected override void btnBack_Click(object sender, EventArgs e)
        {
            GetMainForm().SetCurrentStep(typeof(StepSelectServers), "");
        }

        protected override void btnNext_Click(object sender, EventArgs e)
        {
            throw new Exception("auto next only");
        }

        /// <summary>
        /// Shows the message first, then switches to StepInstallProgress, passing the same empty
        /// second argument as btnBack_Click.
        /// </summary>
        protected override void ActionItemsEmpty()
        {
            shared.message.clsMessage.ShowInfo("UPDATE_10052", GetMainForm());
            GetMainForm().SetCurrentStep(typeof(StepInstallProgress), "");
        }

        # endregion Event Handlers
    }
}
