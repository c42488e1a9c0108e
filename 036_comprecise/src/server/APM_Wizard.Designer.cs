namespace com.precise.server
{
    partial class APM_Wizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // panelStep
            // 
            this.panelStep.Size = new System.Drawing.Size(484, 582);
            // 
            // APM_Wizard
            // 
            this.ClientSize = new System.Drawing.Size(657, 716);
            this.FirstStepName = "StepServer";
            this.Name = "APM_Wizard";
            this.Text = "~100";
            this.LoadSteps += new System.EventHandler(this.APM_Wizard_LoadSteps);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
