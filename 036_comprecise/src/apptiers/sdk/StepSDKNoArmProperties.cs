/*
 * Collects an SDK instance's server machine, collector server machine and instance name in a
 * wizard step. On a show with ReloadStep set, ShowingStep stores the wizard's progress request. It
 * then either loads an existing instance through "apptier-edit" or, for a new one, fetches the
 * server lists, and the callbacks fill the controls from the XML reply. OnNext validates the three
 * registered controls, sends them in "set-instance-data" and advances only on an OK response. The
 * add button opens the add-server wizard and reloads the server lists when that wizard returns OK.
 */
#region Usings

using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

using System.Xml;
#endregion

namespace com.precise.apptiers.sdk
{
    /// <summary>
    /// Collector Properties Step
    /// </summary>
    public class StepSDKNoArmProperties : BaseApptierStep
    {
        #region Controls
        private PreciseTextBox txtInstanceName;
        public PreciseCombo cmbCollectorServer;
        public PreciseCombo cmbServerName;
        private PreciseLabel lblDisplay;
        private PreciseLabel lbl2624;
        private PreciseLabel lbl2622;
        private PreciseButton btnAdd;

        #endregion
        #region Consts
        public const string STEP_NAME = "StepSDKNoArmProperties";
        private const string INSTANCE_NAME = "instance-name";
        private const string INSTANCE_SERVER = "instance-server-machine-name";
        private const string COLLECTOR_SERVER = "collector-server-machine-name";

        #endregion

        #region Class Members
        /// <summary>
        /// Set in ShowingStep and used by every request sent here, so each request depends on the
        /// step having been shown at least once with ReloadStep true.
        /// </summary>
        private clsProgressRequest progReq;
        /// <summary>
        /// Holds the three input controls registered in the constructor; IsScreenValid delegates to
        /// it.
        /// </summary>
        private PreciseValidation m_validation;
        private System.ComponentModel.IContainer components = null;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSDKNoArmProperties));
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbCollectorServer = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbServerName = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblDisplay = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 9);
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 44);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(326, 18);
            this.txtInstanceName.TabIndex = 2;
            // 
            // cmbCollectorServer
            // 
            this.cmbCollectorServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbCollectorServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCollectorServer.Location = new System.Drawing.Point(300, 69);
            this.cmbCollectorServer.Name = "cmbCollectorServer";
            this.cmbCollectorServer.SelectedIndex = -1;
            this.cmbCollectorServer.Size = new System.Drawing.Size(238, 18);
            this.cmbCollectorServer.TabIndex = 3;
            this.cmbCollectorServer.Value = "";
            // 
            // cmbServerName
            // 
            this.cmbServerName.BackColor = System.Drawing.Color.Transparent;
            this.cmbServerName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServerName.Location = new System.Drawing.Point(300, 19);
            this.cmbServerName.Name = "cmbServerName";
            this.cmbServerName.SelectedIndex = -1;
            this.cmbServerName.Size = new System.Drawing.Size(325, 18);
            this.cmbServerName.TabIndex = 1;
            this.cmbServerName.Value = "";
            // 
            // lblDisplay
            // 
            this.lblDisplay.BackColor = System.Drawing.Color.Transparent;
            this.lblDisplay.DoGotFocus = false;
            this.lblDisplay.DrawBorder = false;
            this.lblDisplay.EnableChangeColor = false;
            this.lblDisplay.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblDisplay.Location = new System.Drawing.Point(19, 69);
            this.lblDisplay.Name = "lblDisplay";
            this.lblDisplay.ShowFocus = true;
            this.lblDisplay.Size = new System.Drawing.Size(275, 14);
            this.lblDisplay.TabIndex = 63;
            this.lblDisplay.TabStop = false;
            this.lblDisplay.Text = "~4356";
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.EnableChangeColor = false;
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.Location = new System.Drawing.Point(19, 44);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(275, 14);
            this.lbl2624.TabIndex = 62;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~4353";
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.EnableChangeColor = false;
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.Location = new System.Drawing.Point(19, 19);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(275, 14);
            this.lbl2622.TabIndex = 61;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~4352";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdd.Location = new System.Drawing.Point(545, 69);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 77;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // StepSDKNoArmProperties
            // 
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.cmbCollectorServer);
            this.Controls.Add(this.cmbServerName);
            this.Controls.Add(this.lblDisplay);
            this.Controls.Add(this.lbl2624);
            this.Controls.Add(this.lbl2622);
            this.Name = "StepSDKNoArmProperties";
            this.StepDescription = "~SDKProp";
            this.StepTitle = "~SDKTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSDKNoArmProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.lbl2624, 0);
            this.Controls.SetChildIndex(this.lblDisplay, 0);
            this.Controls.SetChildIndex(this.cmbServerName, 0);
            this.Controls.SetChildIndex(this.cmbCollectorServer, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// constructor
        /// <param name="myWizard">the wizard</param>
        public StepSDKNoArmProperties(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();

            //Set the fields obligation
            txtInstanceName.SetupName = INSTANCE_NAME;
            // SetupNames are assigned before TranslateControls and before any request is built
            // from these controls.
            cmbCollectorServer.SetupName = COLLECTOR_SERVER;
            cmbServerName.SetupName = INSTANCE_SERVER;
            clsResource.TranslateControls(Controls);

            // The validator covers all three input controls, registered in the order server,
            // collector, instance name.
            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbServerName);
            m_validation.SetControl(cmbCollectorServer);
            m_validation.SetControl(txtInstanceName);
        }

        private void StepSDKNoArmProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            NextStep = "StepSummary";
            LblTextDesc.Visible = false;
            // ReloadStep is cleared at once, so showing the step again, for example on coming back
            // from the summary, keeps the user's entries and sends no new request.
            if (ReloadStep)
            {
                ReloadStep = false;
                progReq = Wizard.ProgressRequest;
                if (Wizard.isEdit())
                {
                    //edit
                    StartEditMode();
                }
                else
                { //new
                    // A new instance fetches only the two server combos; the instance name text
                    // box is left for the user to type.
                    GetServers();
                }

            }
        }
        /// <summary>
        /// Handles next step
        /// </summary>
        public override void OnNext()
        {
            // If validation fails, no request is sent and the step stays.
            if (IsScreenValid())
            {
                DisplayCommunicationInProgress(true);
                SetupRequest request = new SetupRequest("set-instance-data");
                request.AddParameter(cmbServerName);
                request.AddParameter(cmbCollectorServer);
                request.AddParameter(txtInstanceName);
                // The reply is passed to SetInstanceData_CBF, which clears the indicator set
                // above.
                progReq.SendProgressRequest(request.GetData(), true,
                    new clsRequest.RequestCallback(SetInstanceData_CBF),
                        Wizard.SessionID, "", Wizard);
            }
        }

        private void SetInstanceData_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);
            // A non-OK state leaves the wizard on this step with the entered values intact.
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                base.OnNext();
            }
        }

        private void GetServers()
        {
            DisplayCommunicationInProgress(true);
            // Both combos are requested together, so GetServers_CBF fills both from the same reply
            // document.
            SetupRequest request = new SetupRequest("apptier-get-servers");
            request.AddRequiredField(cmbServerName);
            request.AddRequiredField(cmbCollectorServer);
            progReq.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(GetServers_CBF),
                    Wizard.SessionID, "", Wizard);


        }
        private void GetServers_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);
            // A failed reply leaves the combos and the button unchanged; only the indicator is
            // cleared.
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument document = new XmlDocument();

                document.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(document, cmbCollectorServer);
                // After both combos are filled, the add button is also filled from the reply under
                // the server combo's SetupName, "instance-server-machine-name".
                clsBaseApptierWizard.Fill(document, cmbServerName);

                //add server button

                clsBaseApptierWizard.Fill(document, btnAdd, cmbServerName.SetupName);

            }

        }

        /// <summary>
        /// start the edit mode
        /// </summary>
        private void StartEditMode()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-edit");
            // The edit request names the instance by the wizard's EntityId and marks EDIT mode.
            // Unlike GetServers, it also asks for the instance name.
            request.AddParameter("instance-id", Wizard.EntityId);
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddRequiredField(cmbServerName);
            request.AddRequiredField(cmbCollectorServer);
            request.AddRequiredField(txtInstanceName);
            progReq.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(GetEdit_CBF),
                    Wizard.SessionID, "", Wizard);
        }
        private void GetEdit_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {

                XmlDocument document = new XmlDocument();
                document.LoadXml(strResponse);
                // The instance name is filled along with both combos, so the stored values of an
                // existing instance are loaded into all three controls.
                clsBaseApptierWizard.Fill(document, txtInstanceName);
                clsBaseApptierWizard.Fill(document, cmbCollectorServer);
                clsBaseApptierWizard.Fill(document, cmbServerName);

                clsBaseApptierWizard.Fill(document, btnAdd, cmbServerName.SetupName);

            }
        }

        private bool IsScreenValid()
        {
            // Validate the fields in the screen
            return m_validation.Validate();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The add-server wizard is given the collector combo. When it ends with OK, GetServers
            // requests both server lists again, which also refreshes cmbServerName; the instance
            // name text box is not part of that request.
            DialogResult dialogResult =
                BaseAppTierWizard.addServerWizardWrapper(Wizard, null,
                                                         cmbCollectorServer);
            if (DialogResult.OK == dialogResult)
            {
                GetServers();
            }
        }
    }
}
