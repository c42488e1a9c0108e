/*
 * Runs one wizard step where the user sets an instance name, app tier type, protocol, server,
 * local or remote monitoring and static or dynamic ports, and trades every value with the server
 * as XML setup requests sent through Wizard.ProgressRequest. When the step is shown with
 * ReloadStep set, it either loads the entity being edited or fetches the instance list and then
 * that instance's data. Each response callback fills the controls from the returned XML. The
 * isInGetInstanceRequest flag stops selection changes made while filling from firing a second
 * load. OnNext saves the values, and only the server's OK reply picks the next step and moves on.
 */
namespace com.precise.apptiers.other
{
    using com.precise.shared.apptierBase;
    using com.precise.shared.BaseControls;
    using com.precise.shared.clsRequest;
    using com.precise.shared.i3WizardFramework;
    using com.precise.shared.I3BaseApptierWizard;
    using com.precise.shared.progressRequest;
    using com.precise.shared.resource;
    using com.precise.shared.utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Each request below turns the progress display on, and its callback turns it off again before
    /// it reads the response.
    /// </summary>
    public class StepOtherProperties : BaseApptierStep
    {
        public PreciseCombo cmbApptierType;
        private const string COPY_INSTANCE_ID = "other-copy-instance-id";
        private PreciseButton btnAdd;
        private PreciseButton btnAdvance;
        public PreciseCombo cmbInstance;
        public PreciseCombo cmbProtocol;
        public PreciseCombo cmbServer;
        private System.ComponentModel.IContainer components = null;
        private PreciseLabel label1;
        private PreciseLabel label2;
        private PreciseLabel label3;
        private PreciseLabel label4;
        private PreciseLabel label6;
        private PreciseLabel label7;
        private PreciseLabel lbl2622;
        /// <summary>
        /// While true, LoadByAnotherInstance does nothing, so that filling cmbInstance from a list
        /// response cannot start a copy-from-instance load. GetInstancesList_CBF sets it, and the
        /// instance-data and edit callbacks clear it.
        /// </summary>
        private bool isInGetInstanceRequest = false;
        /// <summary>
        /// Checks the four combos registered in the constructor. IsScreenValid is the only caller,
        /// and both OnNext and the Advanced button must pass it first.
        /// </summary>
        private PreciseValidation m_validation;
        private Panel panel1;
        private Panel panel2;
        public const string STEP_NAME = "StepOtherProperties";
        /// <summary>
        /// Set by SetInstanceData_CBF to "static", "remote" or "dynamic" when the save succeeds. It
        /// stays empty until then.
        /// </summary>
        public string strInstallType = "";

        /// <summary>
        /// The setup names set here are the keys these controls are sent and read under. For
        /// example, GetInstanceData_CBF builds its XPath queries from optLocal.SetupName and
        /// optStatic.SetupName.
        /// </summary>
        public StepOtherProperties(APM_BaseWizard myWizard) : base(myWizard)
        {
            this.InitializeComponent();
            clsResource.TranslateControls(this.Controls);
            this.m_validation = new PreciseValidation();
            this.m_validation.SetControl(this.cmbInstance);
            this.m_validation.SetControl(this.cmbApptierType);
            this.m_validation.SetControl(this.cmbProtocol);
            this.m_validation.SetControl(this.cmbServer);
            this.cmbInstance.SetupName = "instance-name";
            this.cmbInstance.UseDisplayExtention = true;
            // Must come after InitializeComponent, because it overrides the Simple style the
            // designer gives cmbInstance.
            this.cmbInstance.DropDownStyle = ComboBoxStyle.DropDown;
            this.cmbServer.SetupName = "instance-server-machine-name";
            this.cmbProtocol.SetupName = "other-protocol-type";
            this.cmbProtocol.UseDisplayExtention = true;
            this.cmbApptierType.SetupName = "other-apptier-type";
            this.cmbApptierType.UseDisplayExtention = true;
            // The radio sends the value "local" when checked and "remote" when clear. optStatic
            // below works the same way with "static" and "dynamic".
            this.optLocal.SetupName = "other-monitor-method";
            this.optLocal.ValueForChecked = "local";
            this.optLocal.ValueForClear = "remote";
            this.optStatic.SetupName = "other-monitor-ports";
            this.optStatic.ValueForChecked = "static";
            this.optStatic.ValueForClear = "dynamic";
        }

        /// <summary>
        /// Opens the add-server wizard with cmbServer as the target. Only an OK result refreshes
        /// the server list, using the same request as the monitor-method handlers.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (BaseAppTierWizard.addServerWizardWrapper(base.Wizard, null, this.cmbServer) != DialogResult.OK)
            {
                return;
            }
            // A local server must be picked from the list, but a remote one may be typed in, so
            // the combo style follows the monitoring choice.
            if (this.optLocal.Checked)
            {
                this.cmbServer.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            else if (this.optRemote.Checked)
            {
                this.cmbServer.DropDownStyle = ComboBoxStyle.DropDown;
            }
            SetupRequest request = new SetupRequest("apptier-get-servers");
            request.AddParameter(this.optLocal);
            request.AddRequiredField(this.cmbServer);
            base.DisplayCommunicationInProgress(true);
            base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetServers_CBF), base.Wizard.SessionID, "", base.Wizard);
        }

        /// <summary>
        /// Saves the current values first with a separate request, then
        /// SetInstanceDataBeforeAdvanced_CBF asks for the advanced popup, and OpenAdvanceDialog_CBF
        /// shows it. The dialog opens only if both replies are OK.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!this.IsScreenValid())
            {
                return;
            }
            SetupRequest request = new SetupRequest("apptier-set-instance-data-advanced");
            request.AddParameter(this.cmbInstance);
            request.AddParameter(this.cmbServer);
            request.AddParameter(this.cmbProtocol);
            request.AddParameter(this.cmbApptierType);
            request.AddParameter(this.optLocal);
            request.AddParameter(this.optStatic);
            base.DisplayCommunicationInProgress(true);
            base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetInstanceDataBeforeAdvanced_CBF), base.Wizard.SessionID, "", base.Wizard);
        }

        private bool CheckFields()
        {
            return (((this.cmbInstance.Text != "") && (this.cmbApptierType.Text != "")) && ((this.cmbProtocol.Text != "") && (this.cmbServer.Text != "")));
        }

        private void cmbInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.LoadByAnotherInstance();
        }

        private void cmbServer_TextChanged(object sender, EventArgs e)
        {
            // Keeps the server name lowercase, whether the user typed it or a response filled it.
            this.cmbServer.Text = clsUtils.lower(this.cmbServer.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears the flag before filling cmbInstance. If the fill changes the selection,
        /// LoadByAnotherInstance then runs and loads the rest of the fields for that instance.
        /// </summary>
        private void GetEditData_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                this.isInGetInstanceRequest = false;
                clsBaseApptierWizard.Fill(doc, this.cmbInstance);
            }
        }

        private void GetInstanceData_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            // Cleared before the response check, so a failed reply still lets later instance
            // changes send load requests.
            this.isInGetInstanceRequest = false;
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, this.cmbApptierType);
                clsBaseApptierWizard.Fill(doc, this.cmbServer);
                clsBaseApptierWizard.Fill(doc, this.cmbProtocol);
                // Applies the server section of the response to btnAdd as well, the same call
                // GetServers_CBF makes.
                clsBaseApptierWizard.Fill(doc, this.btnAdd, this.cmbServer.SetupName);
                // These defaults apply when the response has no selected row for the monitor
                // method: local monitoring, an enabled panel1 and static ports.
                string monitorMethod = "local";
                string monitorMethodEnabled = "true";
                string monitorPorts = "static";
                if (doc.SelectSingleNode("//" + this.optLocal.SetupName + "/selected/rowset/row/" + this.optLocal.SetupName) != null)
                {
                    monitorMethod = doc.SelectSingleNode("//" + this.optLocal.SetupName + "/selected/rowset/row/" + this.optLocal.SetupName).InnerText;
                    monitorMethodEnabled = doc.SelectSingleNode("//" + this.optLocal.SetupName + "/enabled").InnerText;
                    monitorPorts = doc.SelectSingleNode("//" + this.optStatic.SetupName + "/selected/rowset/row/" + this.optStatic.SetupName).InnerText;
                }
                // Changing a radio here raises its CheckedChanged handler when the state changes.
                // Checking optLocal sends another get-servers request, and checking optRemote also
                // forces optStatic on.
                if (monitorMethod == "local")
                {
                    this.optLocal.Checked = true;
                }
                else
                {
                    this.optRemote.Checked = true;
                }
                if (monitorPorts == "static")
                {
                    this.optStatic.Checked = true;
                }
                else
                {
                    this.optDynamic.Checked = true;
                }
                // Only the exact text "true" enables panel1. Any other value locks the local or
                // remote choice.
                this.panel1.Enabled = monitorMethodEnabled == "true";
            }
        }

        /// <summary>
        /// Runs in install mode and asks only for the cmbInstance list. GetInstancesList_CBF then
        /// decides how the other fields get loaded.
        /// </summary>
        private void GetInstancesList()
        {
            SetupRequest request = new SetupRequest("apptier-get-instances-list");
            request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            request.AddRequiredField(this.cmbInstance);
            base.DisplayCommunicationInProgress(true);
            base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetInstancesList_CBF), base.Wizard.SessionID, "", base.Wizard);
        }

        private void GetInstancesList_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                // Set before the fill so a selection change during the fill cannot trigger a load.
                this.isInGetInstanceRequest = true;
                clsBaseApptierWizard.Fill(doc, this.cmbInstance);
                // A disabled instance combo can't be changed by the user, so the fields are copied
                // at once from whatever instance the fill selected.
                if (!this.cmbInstance.Enabled)
                {
                    this.isInGetInstanceRequest = false;
                    this.LoadByAnotherInstance();
                }
                else
                {
                    // With the combo enabled, defaults are loaded with an empty copy-instance id.
                    // GetInstanceData_CBF clears the flag, and later user selections then copy
                    // from the chosen instance.
                    SetupRequest request = new SetupRequest("apptier-load-instance-data");
                    request.AddParameter("other-copy-instance-id", "");
                    request.AddRequiredField(this.cmbApptierType);
                    request.AddRequiredField(this.cmbProtocol);
                    request.AddRequiredField(this.optLocal);
                    request.AddRequiredField(this.cmbServer);
                    request.AddRequiredField(this.optStatic);
                    base.DisplayCommunicationInProgress(true);
                    base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetInstanceData_CBF), base.Wizard.SessionID, "", base.Wizard);
                }
            }
        }

        /// <summary>
        /// Reply to every apptier-get-servers request, sent from btnAdd_Click and from both
        /// monitor-method handlers.
        /// </summary>
        private void GetServers_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, this.cmbServer);
                clsBaseApptierWizard.Fill(doc, this.btnAdd, this.cmbServer.SetupName);
            }
        }

        /// <summary>
        /// Designer layout. Besides positions and text keys, it sets the default NextStep, hooks
        /// ShowingStep and wires the event handlers above. The SetChildIndex calls fix the stacking
        /// order of the controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOtherProperties));
            this.cmbApptierType = new PreciseCombo();
            this.label1 = new PreciseLabel();
            this.cmbInstance = new PreciseCombo();
            this.lbl2622 = new PreciseLabel();
            this.cmbProtocol = new PreciseCombo();
            this.label2 = new PreciseLabel();
            this.label4 = new PreciseLabel();
            this.cmbServer = new PreciseCombo();
            this.label6 = new PreciseLabel();
            this.label7 = new PreciseLabel();
            this.panel1 = new Panel();
            this.optLocal = new PreciseRadio();
            this.optRemote = new PreciseRadio();
            this.panel2 = new Panel();
            this.optDynamic = new PreciseRadio();
            this.optStatic = new PreciseRadio();
            this.btnAdvance = new PreciseButton();
            this.btnAdd = new PreciseButton();
            this.label3 = new PreciseLabel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            base.SuspendLayout();
            this.LblTextDesc.Location = new Point(0x17, -133);
            this.LblTextDesc.Size = new Size(0x22b, 13);
            this.cmbApptierType.BackColor = Color.Transparent;
            this.cmbApptierType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbApptierType.Location = new Point(300, 80);
            this.cmbApptierType.Name = "cmbApptierType";
            this.cmbApptierType.SelectedIndex = -1;
            this.cmbApptierType.Size = new Size(0x143, 0x12);
            this.cmbApptierType.TabIndex = 2;
            this.cmbApptierType.Value = "";
            this.label1.BackColor = Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = Color.FromArgb(0, 0, 0);
            this.label1.Location = new Point(0x13, 0x51);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x113, 0x0e);
            this.label1.TabIndex = 0x44;
            this.label1.Text = "~3523";
            this.cmbInstance.BackColor = Color.Transparent;
            this.cmbInstance.DropDownStyle = ComboBoxStyle.Simple;
            this.cmbInstance.Location = new Point(300, 0x38);
            this.cmbInstance.Name = "cmbInstance";
            this.cmbInstance.SelectedIndex = -1;
            this.cmbInstance.Size = new Size(0x143, 0x12);
            this.cmbInstance.TabIndex = 1;
            this.cmbInstance.Value = "";
            this.cmbInstance.SelectedIndexChanged += new EventHandler(this.cmbInstance_SelectedIndexChanged);
            this.lbl2622.BackColor = Color.Transparent;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lbl2622.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = Color.FromArgb(0, 0, 0);
            this.lbl2622.Location = new Point(0x13, 0x38);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.Size = new Size(0x113, 0x0e);
            this.lbl2622.TabIndex = 0x42;
            this.lbl2622.Text = "~3522";
            this.cmbProtocol.BackColor = Color.Transparent;
            this.cmbProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbProtocol.Location = new Point(300, 0x6a);
            this.cmbProtocol.Name = "cmbProtocol";
            this.cmbProtocol.SelectedIndex = -1;
            this.cmbProtocol.Size = new Size(0x143, 0x12);
            this.cmbProtocol.TabIndex = 3;
            this.cmbProtocol.Value = "";
            this.label2.BackColor = Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = Color.FromArgb(0, 0, 0);
            this.label2.Location = new Point(0x13, 0x6a);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x113, 0x0e);
            this.label2.TabIndex = 0x47;
            this.label2.Text = "~3527";
            this.label4.BackColor = Color.Transparent;
            this.label4.DrawBorder = false;
            this.label4.Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label4.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label4.ForeColor = Color.FromArgb(0x4e, 0x69, 0x98);
            this.label4.Location = new Point(0x13, 0xb2);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x25c, 0x2d);
            this.label4.TabIndex = 0x49;
            this.label4.Text = "~3530";
            this.cmbServer.BackColor = Color.Transparent;
            this.cmbServer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbServer.Location = new Point(300, 0x118);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = -1;
            this.cmbServer.Size = new Size(0xea, 0x12);
            this.cmbServer.TabIndex = 6;
            this.cmbServer.Value = "";
            this.cmbServer.TextChanged += new EventHandler(this.cmbServer_TextChanged);
            this.label6.BackColor = Color.Transparent;
            this.label6.DrawBorder = false;
            this.label6.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label6.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = Color.FromArgb(0, 0, 0);
            this.label6.Location = new Point(0x13, 280);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x113, 0x0e);
            this.label6.TabIndex = 0x4d;
            this.label6.Text = "~3534";
            this.label7.BackColor = Color.Transparent;
            this.label7.DrawBorder = false;
            this.label7.Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label7.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label7.ForeColor = Color.FromArgb(0x4e, 0x69, 0x98);
            this.label7.Location = new Point(0x13, 0x160);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0x25c, 30);
            this.label7.TabIndex = 0x4f;
            this.label7.Text = "~3538Desc";
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.optLocal);
            this.panel1.Controls.Add(this.optRemote);
            this.panel1.Location = new Point(0, 230);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x284, 0x2f);
            this.panel1.TabIndex = 0x53;
            this.optLocal.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.optLocal.Location = new Point(0x13, 0);
            this.optLocal.Name = "optLocal";
            this.optLocal.Size = new Size(0x25c, 0x12);
            this.optLocal.TabIndex = 4;
            this.optLocal.Text = "~3532";
            this.optLocal.CheckedChanged += new EventHandler(this.optLocal_CheckedChanged);
            this.optRemote.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.optRemote.Location = new Point(0x13, 0x19);
            this.optRemote.Name = "optRemote";
            this.optRemote.Size = new Size(0x25c, 0x12);
            this.optRemote.TabIndex = 5;
            this.optRemote.Text = "~3533";
            this.optRemote.CheckedChanged += new EventHandler(this.optRemote_CheckedChanged);
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.optDynamic);
            this.panel2.Controls.Add(this.optStatic);
            this.panel2.Location = new Point(0, 0x185);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x284, 0x30);
            this.panel2.TabIndex = 0x54;
            this.optDynamic.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.optDynamic.Location = new Point(0x13, 0x19);
            this.optDynamic.Name = "optDynamic";
            this.optDynamic.Size = new Size(0x263, 0x12);
            this.optDynamic.TabIndex = 9;
            this.optDynamic.Text = "~3539OpDynamic";
            this.optStatic.Font = new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.optStatic.Location = new Point(0x13, 0);
            this.optStatic.Name = "optStatic";
            this.optStatic.Size = new Size(0x25c, 0x12);
            this.optStatic.TabIndex = 8;
            this.optStatic.Text = "~3539OpStatic";
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = Color.Transparent;
            this.btnAdvance.BackgroundImage = (Image) resources.GetObject("btnAdvance.BackgroundImage");
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = FlatStyle.Flat;
            this.btnAdvance.Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = Color.FromArgb(90, 0x63, 160);
            this.btnAdvance.Location = new Point(0x21e, 0x1e6);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new Size(0x51, 0x12);
            this.btnAdvance.TabIndex = 10;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new EventHandler(this.btnAdvance_Click);
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = Color.Transparent;
            this.btnAdd.BackgroundImage = (Image) resources.GetObject("btnAdd.BackgroundImage");
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = FlatStyle.Flat;
            this.btnAdd.Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = Color.FromArgb(90, 0x63, 160);
            this.btnAdd.Location = new Point(0x21e, 0x118);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(0x51, 0x12);
            this.btnAdd.TabIndex = 7;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.label3.BackColor = Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.Font = new Font("Arial", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label3.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = Color.FromArgb(0x4e, 0x69, 0x98);
            this.label3.Location = new Point(0x13, 0x13);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x25c, 30);
            this.label3.TabIndex = 0x49;
            this.label3.Text = "~3522Desc";
            base.Controls.Add(this.btnAdd);
            base.Controls.Add(this.btnAdvance);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.cmbServer);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.cmbProtocol);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.cmbApptierType);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.cmbInstance);
            base.Controls.Add(this.lbl2622);
            base.Name = "StepOtherProperties";
            base.NextStep = "StepOtherPorts";
            base.StepDescription = "~OTProp";
            base.StepTitle = "~OTTitle";
            base.ShowingStep += new ShowStepEventHandler(this.StepOtherProperties_ShowingStep);
            base.Controls.SetChildIndex(this.lbl2622, 0);
            base.Controls.SetChildIndex(this.cmbInstance, 0);
            base.Controls.SetChildIndex(this.label1, 0);
            base.Controls.SetChildIndex(this.cmbApptierType, 0);
            base.Controls.SetChildIndex(this.label2, 0);
            base.Controls.SetChildIndex(this.cmbProtocol, 0);
            base.Controls.SetChildIndex(this.label3, 0);
            base.Controls.SetChildIndex(this.label4, 0);
            base.Controls.SetChildIndex(this.label6, 0);
            base.Controls.SetChildIndex(this.cmbServer, 0);
            base.Controls.SetChildIndex(this.label7, 0);
            base.Controls.SetChildIndex(this.panel1, 0);
            base.Controls.SetChildIndex(this.panel2, 0);
            base.Controls.SetChildIndex(this.btnAdvance, 0);
            base.Controls.SetChildIndex(this.LblTextDesc, 0);
            base.Controls.SetChildIndex(this.btnAdd, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private bool IsScreenValid()
        {
            return this.m_validation.Validate();
        }

        /// <summary>
        /// Asks the server for the field values of the instance now in cmbInstance, sent as
        /// other-copy-instance-id. The reply goes to GetInstanceData_CBF, the same as the
        /// install-mode default load.
        /// </summary>
        private void LoadByAnotherInstance()
        {
            if (!this.isInGetInstanceRequest)
            {
                SetupRequest request = new SetupRequest("apptier-load-instance-data");
                request.AddParameter("other-copy-instance-id", this.cmbInstance);
                request.AddRequiredField(this.cmbApptierType);
                request.AddRequiredField(this.cmbProtocol);
                request.AddRequiredField(this.optLocal);
                request.AddRequiredField(this.cmbServer);
                request.AddRequiredField(this.optStatic);
                base.DisplayCommunicationInProgress(true);
                base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetInstanceData_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
        }

        /// <summary>
        /// The raw response goes to the dialog without a CheckResponse test. The result is read
        /// before Dispose, and only Cancel sends a follow-up request.
        /// </summary>
        private void OpenAdvanceDialog_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            dlgAdvanced advanced = new dlgAdvanced(base.Wizard);
            advanced.strAdvancedResponse = strResponse;
            advanced.setIsLocalMonitoing(this.optLocal.Checked);
            advanced.ShowDialog();
            DialogResult dialogResult = advanced.DialogResult;
            advanced.Dispose();
            if (dialogResult == DialogResult.Cancel)
            {
                // On Cancel, a CANCEL popup request for apptier-advanced is sent, and
                // SetAdvancedCancel_CBF only clears the progress display.
                base.DisplayCommunicationInProgress(true);
                SetupRequest cancelRequest = new SetupRequest("apptier-advanced");
                cancelRequest.SetPopup(SetupRequest.PopupType.CANCEL);
                base.Wizard.ProgressRequest.SendProgressRequest(cancelRequest.GetData(), true, new clsRequest.RequestCallback(this.SetAdvancedCancel_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
            else if (dialogResult == DialogResult.OK)
            {
                base.DisplayCommunicationInProgress(false);
            }
        }

        /// <summary>
        /// Doesn't move on by itself: base.OnNext runs only in SetInstanceData_CBF after an OK
        /// reply. An invalid screen sends nothing and stays on this step.
        /// </summary>
        public override void OnNext()
        {
            if (this.IsScreenValid())
            {
                SetupRequest request = new SetupRequest("apptier-set-instance-data");
                request.AddParameter(this.cmbInstance);
                request.AddParameter(this.cmbServer);
                request.AddParameter(this.cmbProtocol);
                request.AddParameter(this.cmbApptierType);
                request.AddParameter(this.optLocal);
                request.AddParameter(this.optStatic);
                base.DisplayCommunicationInProgress(true);
                base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetInstanceData_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
        }

        /// <summary>
        /// Runs both when optLocal is checked and when it is cleared. Dynamic ports can only be
        /// chosen with local monitoring, and only the checked case reloads the server list.
        /// </summary>
        private void optLocal_CheckedChanged(object sender, EventArgs e)
        {
            this.optDynamic.Enabled = this.optLocal.Checked;
            if (this.optLocal.Checked)
            {
                this.cmbServer.DropDownStyle = ComboBoxStyle.DropDownList;
                SetupRequest request = new SetupRequest("apptier-get-servers");
                request.AddParameter(this.optLocal);
                request.AddRequiredField(this.cmbServer);
                base.DisplayCommunicationInProgress(true);
                base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetServers_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
        }

        private void optRemote_CheckedChanged(object sender, EventArgs e)
        {
            // Every change of optRemote, checked or cleared, resets the ports choice to static.
            this.optDynamic.Enabled = !this.optRemote.Checked;
            this.optStatic.Checked = true;
            if (this.optRemote.Checked)
            {
                this.cmbServer.DropDownStyle = ComboBoxStyle.DropDown;
                SetupRequest request = new SetupRequest("apptier-get-servers");
                request.AddParameter(this.optLocal);
                request.AddRequiredField(this.cmbServer);
                base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetServers_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
        }

        private void SetAdvancedCancel_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
        }

        /// <summary>
        /// Chooses the next step from the radios. For example, local plus dynamic gives
        /// strInstallType "dynamic" and StepOtherDynamicPorts, while local plus static, or remote,
        /// gives StepOtherPorts. If none match, NextStep keeps its earlier value.
        /// </summary>
        private void SetInstanceData_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                if (this.optLocal.Checked && this.optStatic.Checked)
                {
                    this.strInstallType = "static";
                    base.NextStep = "StepOtherPorts";
                }
                else if (this.optRemote.Checked)
                {
                    this.strInstallType = "remote";
                    base.NextStep = "StepOtherPorts";
                }
                else if (this.optLocal.Checked && this.optDynamic.Checked)
                {
                    this.strInstallType = "dynamic";
                    base.NextStep = "StepOtherDynamicPorts";
                }
                base.OnNext();
            }
        }

        private void SetInstanceDataBeforeAdvanced_CBF(string strResponse)
        {
            base.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // Turns progress back on right after turning it off, because a second request
                // follows at once. It asks for the popup in the WITHOUT_FOCAL general-tab mode.
                base.DisplayCommunicationInProgress(true);
                SetupRequest request = new SetupRequest("apptier-advanced");
                request.SetPopup(SetupRequest.PopupType.OPEN);
                GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.WITHOUT_FOCAL);
                base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.OpenAdvanceDialog_CBF), base.Wizard.SessionID, "", base.Wizard);
            }
        }

        /// <summary>
        /// Loads the entity in edit mode by the wizard's EntityId. GetEditData_CBF fills only
        /// cmbInstance, and the rest comes from the load that a selection change may start.
        /// </summary>
        private void StartEditMode()
        {
            base.DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-edit");
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddParameter("instance-id", base.Wizard.EntityId);
            request.AddRequiredField(this.cmbInstance);
            request.AddRequiredField(this.cmbServer);
            request.AddRequiredField(this.cmbApptierType);
            request.AddRequiredField(this.optLocal);
            request.AddRequiredField(this.optStatic);
            base.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetEditData_CBF), base.Wizard.SessionID, "", base.Wizard);
        }

        private void StepOtherProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            base.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // ReloadStep is cleared first, so returning to this step later keeps the user's values
            // and sends no new requests.
            if (base.ReloadStep)
            {
                base.ReloadStep = false;
                if (base.Wizard.isEdit())
                {
                    this.StartEditMode();
                }
                else
                {
                    this.GetInstancesList();
                }
            }
        }

        /// <summary>
        /// The four radios sit in two panels: optLocal and optRemote in panel1, optStatic and
        /// optDynamic in panel2. So each pair forms its own exclusive group.
        /// </summary>
        private PreciseRadio optDynamic;
        private PreciseRadio optLocal;
        private PreciseRadio optRemote;
        private PreciseRadio optStatic;
    }
}
