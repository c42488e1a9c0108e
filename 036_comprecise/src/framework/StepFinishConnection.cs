using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;

using com.precise.shared.logger;

namespace com.precise.framework
{
    /// <summary>
    /// Wizard Step.
    /// </summary>
    public class StepFinishConnection : APM_BaseFinishStep
    {
        #region Constants

        public const string STEP_NAME = "StepFinishConnection";
        private const string SERVER_NAME = "%server-name%";
        private const string INSTALLATION_DIR = "%installation-directory%";

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StepFinishConnection
            // 
            this.IsFinished = true;
            this.Name = StepFinishConnection.STEP_NAME;
            this.NextStep = FinishStep; 
            this.StepDescription = "~FinishTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepFinishConnection_ShowingStep);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myWizard">A reference to the Wizard to which the Step will belong.</param>
        public StepFinishConnection(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            this.InitializeComponent();
            this.StepTitle = this.Wizard.Text;
            clsResource.TranslateControls(this.Controls);
        }

        #endregion

        #region Wizard Step Events

        void StepFinishConnection_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Back is disabled because the install has already run and earlier steps can no longer
            // take effect.
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_FINISH);
            this.Wizard.BackEnabled = false;
            // Controls are translated again on showing because label visibility and text are
            // changed here after construction.
            clsResource.TranslateControls(this.Controls);
            this.LblActionItemsVisible = false;
            this.LblNoActionItemsVisible = true;
            this.NextStep = FinishStep;
            ((APM_Wizard)this.Wizard).SaveCdFilesPath(((APM_Wizard)this.Wizard).MI3ServerName, ((APM_Wizard)this.Wizard).MI3GuiPort);
        }

        #endregion
    }
}
