/*
 * A wizard step where the user picks the database type: SQL Server with its own login, SQL Server
 * with Windows authentication, or Oracle. When the step is shown, it marks its left-bar entry,
 * checks Oracle on the first load, and enables the SQL choices only when
 * InstallParameters.FwServerType is "Windows". When the step is validated, the checked radio
 * button sets InstallParameters.PwType and PwSqlOsAuthenticationIsUsed and chooses NextStep, so
 * the wizard goes on to the matching SQL or Oracle step.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;


namespace com.precise.framework
{
    /// <summary>
    /// The user can select which database to use here
    /// </summary>
    public class StepPWSelection : APM_BaseInteriorStep
    {

        public const string STEP_NAME = "StepPWSelection";

        private PreciseRadio RadioBtnSql;
        private PreciseRadio RadioBtnOracle;
        private PreciseRadio RadioBtnSqlWinAuthentication;
        private PreciseLabel label3;
        private PreciseLabel lblDescription;

        //Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.RadioBtnSql = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnOracle = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnSqlWinAuthentication = new com.precise.shared.BaseControls.PreciseRadio();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblDescription = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(18, 0);
            // 
            // RadioBtnSql
            // 
            this.RadioBtnSql.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnSql.Location = new System.Drawing.Point(19, 136);
            this.RadioBtnSql.Margin = new System.Windows.Forms.Padding(0);
            this.RadioBtnSql.Name = "RadioBtnSql";
            this.RadioBtnSql.Size = new System.Drawing.Size(71, 20);
            this.RadioBtnSql.TabIndex = 1;
            this.RadioBtnSql.Text = "~694";
            // 
            // RadioBtnOracle
            // 
            this.RadioBtnOracle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnOracle.Location = new System.Drawing.Point(19, 86);
            this.RadioBtnOracle.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnOracle.Name = "RadioBtnOracle";
            this.RadioBtnOracle.Size = new System.Drawing.Size(71, 20);
            this.RadioBtnOracle.TabIndex = 0;
            this.RadioBtnOracle.Text = "~693";
            // 
            // RadioBtnSqlWinAuthentication
            // 
            this.RadioBtnSqlWinAuthentication.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnSqlWinAuthentication.Location = new System.Drawing.Point(19, 111);
            this.RadioBtnSqlWinAuthentication.Margin = new System.Windows.Forms.Padding(0);
            this.RadioBtnSqlWinAuthentication.Name = "RadioBtnSqlWinAuthentication";
            this.RadioBtnSqlWinAuthentication.Size = new System.Drawing.Size(171, 20);
            this.RadioBtnSqlWinAuthentication.TabIndex = 1;
            this.RadioBtnSqlWinAuthentication.Text = "~694WinAuthentication";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 161);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(606, 60);
            this.label3.TabIndex = 26;
            this.label3.TabStop = false;
            this.label3.Text = "~694WinAuthenticationDesc";
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.DoGotFocus = false;
            this.lblDescription.DrawBorder = false;
            this.lblDescription.EnableChangeColor = false;
            this.lblDescription.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDescription.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblDescription.Location = new System.Drawing.Point(19, 19);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.ShowFocus = true;
            this.lblDescription.Size = new System.Drawing.Size(606, 60);
            this.lblDescription.TabIndex = 27;
            this.lblDescription.TabStop = false;
            this.lblDescription.Text = "~PWSelectionDesc";
            // 
            // StepPWSelection
            // 
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.RadioBtnSqlWinAuthentication);
            this.Controls.Add(this.RadioBtnSql);
            this.Controls.Add(this.RadioBtnOracle);
            this.Name = STEP_NAME;
            this.NextStep = "StepSql";
            this.StepDescription = "~PWSelectionTitle";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepPWSelection_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepPWSelection_ShowingStep);
            this.Controls.SetChildIndex(this.RadioBtnOracle, 0);
            this.Controls.SetChildIndex(this.RadioBtnSql, 0);
            this.Controls.SetChildIndex(this.RadioBtnSqlWinAuthentication, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;

        public StepPWSelection(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            // The step title is copied from the wizard's Text, so every step in the wizard shows
            // the same heading.
            StepTitle = Wizard.Text;
            // Translation runs after InitializeComponent, because only then are the radio buttons
            // and labels present in Controls.
            clsResource.TranslateControls(Controls);
            
        }

        /// <summary>
        /// Oracle is the fallback. When neither SQL button is checked, which includes the case
        /// where nothing is checked at all, the step records "oracle" and goes to StepOracle.
        /// </summary>
        private void StepPWSelection_ValidateStep(object sender, CancelEventArgs e)
        {
            
            
            if (this.RadioBtnSql.Checked)
            {
                InstallParameters.PwType = "mssql";
                InstallParameters.PwSqlOsAuthenticationIsUsed = false;
                
                this.NextStep = "StepSql";
            
            }
            else if(this.RadioBtnSqlWinAuthentication.Checked)
            {
                InstallParameters.PwType = "mssql";
                InstallParameters.PwSqlOsAuthenticationIsUsed = true;

                this.NextStep = "StepSqlWinAuthentication";

            }
            else
            {

                
                InstallParameters.PwType = "oracle";

                
                this.NextStep = "StepOracle";
            }
           
        }

        private void StepPWSelection_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PMDB_TYPE);
            string ServerType = "";
            // ReloadStep and FirstLoadStep come from the base step. Oracle is set as the default
            // only on the first show, and both flags are then cleared, so a later show keeps the
            // user's earlier choice.
            if (ReloadStep)
            {
                if (FirstLoadStep)
                {
                    this.RadioBtnOracle.Checked = true;
                }
                FirstLoadStep = false;
                ReloadStep = false;
            }

            ServerType = InstallParameters.FwServerType;
            // Only the exact string "Windows" enables the SQL choices. Any other server type
            // disables both SQL buttons and forces Oracle.
            if (ServerType.CompareTo("Windows") == 0)
            {
                RadioBtnSql.Enabled = true;
                enableSqlWinAuthentication();
            }
            else
            {
          
                RadioBtnSql.Enabled = false;
                RadioBtnSqlWinAuthentication.Enabled = false;
                RadioBtnOracle.Checked = true;
            }

        }

        /// <summary>
        /// Reads the server type again. For "UNIX" the Windows-authentication choice is turned off;
        /// for any other value it is enabled.
        /// </summary>
        private void enableSqlWinAuthentication()
        {
            string ServerType = InstallParameters.FwServerType;
            if (ServerType.Equals("UNIX"))
            {
                disableWinAuthentication();
                return;
            }
            RadioBtnSqlWinAuthentication.Enabled = true;
        }

        /// <summary>
        /// If the Windows-authentication button is checked when it is disabled, the selection moves
        /// to plain SQL, so no disabled button is left checked.
        /// </summary>
        private void disableWinAuthentication()
        {
            RadioBtnSqlWinAuthentication.Enabled = false;
            if ( RadioBtnSqlWinAuthentication.Checked ) {
                RadioBtnSql.Checked = true;
            }
        }
    }
}
