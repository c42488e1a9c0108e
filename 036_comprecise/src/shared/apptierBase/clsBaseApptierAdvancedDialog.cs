/*
 * Shared base for app-tier advanced dialogs: a tab control inside the dialog's panel, a general
 * tab always added to it, and an Interpoint tab added only when interpointInstalled is not null.
 * Subclasses reach these tabs through getGeneralTab and getInterpointTab, use the shared
 * m_validation object, and may override isScreenValid. SelectedIndex lets a caller choose which
 * tab opens first. The dialog is centred over the wizard window.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
namespace com.precise.shared.apptierBase
{
    public class clsBaseApptierAdvancedDialog : APM_BaseDialog
    {
        #region Private Vars

        public PreciseTabControl AdvancedTab;
        /// <summary>
        /// -1 means no tab has been chosen to open first.
        /// </summary>
        private int iSelectedIndex = -1;
        private System.ComponentModel.IContainer components = null;
        private GeneralTab m_general;
        private InterpointTab m_interpoint;
        public clsBaseApptierWizard Wizard;
        protected PreciseValidation m_validation;
        #endregion

        /// <summary>
        /// Builds only the designer layout, with no wizard, general tab or validation object.
        /// </summary>
        private clsBaseApptierAdvancedDialog() 
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public clsBaseApptierAdvancedDialog(GeneralTab.GeneralTabMode generalMode, clsBaseApptierWizard baseApptierWizard) :
            this(generalMode, baseApptierWizard,
            null,null,null,null,null,null,null)
        {
        }

  

        /// <summary>
        /// Constructor
        /// </summary>
        public clsBaseApptierAdvancedDialog(GeneralTab.GeneralTabMode generalMode, clsBaseApptierWizard baseApptierWizard,
            string interpointInstalled, string interpointSystemName,
            string interpointAppServer, string interpointSystemNumber, string interpointUser,
            string interpointPassword, string interpointClient) 
        {
            // Stored before the tabs are built, because GeneralTab and the centring below use this
            // wizard.
            this.Wizard = baseApptierWizard;
            InitializeComponent();
            m_validation = new PreciseValidation();
            // The general tab is added before the optional Interpoint tab.
            m_general = new GeneralTab(generalMode, this, baseApptierWizard, baseApptierWizard.SessionID);
            m_general.Add(this.AdvancedTab);
            // Create interpoint page if it should be shown.
            if (interpointInstalled != null)
            {
                m_interpoint = new InterpointTab(interpointInstalled, interpointSystemName,
                    interpointAppServer, interpointSystemNumber,
                    interpointUser, interpointPassword, interpointClient);
                m_interpoint.Add(this.AdvancedTab);
            }
            // Manual start position is needed, or Windows Forms ignores the Location set on the
            // next line.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = Locator.Center(Wizard,
                this);
        }
        /// <summary>
        /// Returns the general tab
        /// </summary>
        /// <returns></returns>
        protected GeneralTab getGeneralTab()
        { 
            return this.m_general;
        }
        /// <summary>
        /// Returns the Interpoint tab
        /// </summary>
        /// <returns></returns>
        protected InterpointTab getInterpointTab()
        {
            return m_interpoint;
        }
        public int SelectedIndex
        {
            get { return iSelectedIndex; }
            set { iSelectedIndex = value; }
        }

        /// <summary>
        /// Validates the given tab
        /// </summary>
        protected virtual bool isScreenValid(string currentTab)
        {
            // Only the Interpoint tab has its own checks here; every other tab name passes unless
            // a subclass overrides this method.
            if (currentTab == "tabInterpoint")
            {
                return getInterpointTab().Validate();
            }
            return true;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion /* Dispose */
        #region Component Designer generated code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AdvancedTab = new com.precise.shared.BaseControls.PreciseTabControl();
            panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
            panel1.SuspendLayout();
            AdvancedTab.SuspendLayout();
            this.SuspendLayout();
            //
            // panelContainer
            //
            panelContainer.Controls.Add(this.AdvancedTab);
            // 
            // lblTitle
            // 
            lblTitle.Size = new System.Drawing.Size(30, 14);
            lblTitle.Text = "~117Title";
            // 
            // AdvancedTab
            // 
            AdvancedTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                 | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            AdvancedTab.Location = new System.Drawing.Point(3, 5);
            AdvancedTab.Name = "AdvancedTab";
            AdvancedTab.Size = new System.Drawing.Size(472, 387);
            AdvancedTab.TabIndex = 8;
            // 
            // clsBaseApptierAdvancedDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            ClientSize = new System.Drawing.Size(480, 517);
            DialogDescription = "~117Title";
            this.Name = "clsBaseApptierAdvancedDialog";
            this.Text = "~117Title";
            panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            AdvancedTab.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
