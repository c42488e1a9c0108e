using System;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.shared.tea
{
    /// <summary>
    /// Dialog that defines a new SDK technology (display name, two-letter code and agent type, ARM
    /// or file) through the SDK service. It closes with OK once the server accepts it, and the
    /// caller then reloads the technology list.
    /// </summary>
    public class dlgAddNewTechnology : com.precise.shared.i3WizardFramework.APM_BaseDialog
    {
        private clsProgressRequest m_requestor;
        private string m_sessionId;
        private PreciseValidation m_validation;
        private PreciseLabel lblName;
        private PreciseLabel lblCode;
        private PreciseLabel lblAgentType;
        private PreciseTextBox txtName;
        private PreciseTextBox txtCode;
        private PreciseCombo cmbAgentType;

        public dlgAddNewTechnology(clsProgressRequest progReqSDK, string sessionId, string serverURL)
        {
            InitializeComponent();
            m_requestor = progReqSDK;
            m_sessionId = sessionId;
            initHelpParams(serverURL, "AddNewTechnology");

            txtName.SetupName = "technology-name";
            txtCode.SetupName = "technology-code";
            cmbAgentType.SetupName = "agent-type";
            cmbAgentType.ValueMember = "ListItemValue";
            cmbAgentType.DisplayMember = "ListItemDisplay";
            cmbAgentType.Items.Add(new clsListItem("ARM", "arm", null));
            cmbAgentType.Items.Add(new clsListItem("File", "file", null));
            cmbAgentType.SelectedIndex = 0;
            txtCode.CharacterCasing = CharacterCasing.Upper;
            txtCode.MaxLength = 2;
            txtCode.SetMaskRegularExpression("^[A-Z0-9]{0,2}$");

            clsResource.TranslateControls(this.Controls);
            m_validation = new PreciseValidation();
            m_validation.SetControl(txtName);
            m_validation.SetControl(txtCode);
            m_validation.SetControl(cmbAgentType);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!m_validation.Validate())
            {
                return;
            }
            Request req = new Request("add-technology");
            req.AddParameter(txtName.SetupName, txtName.Text);
            req.AddParameter(txtCode.SetupName, txtCode.Text);
            req.AddParameter(cmbAgentType);
            DisplayCommunicationInProgress(true);
            m_requestor.SendProgressRequest(req.GetData(), true,
                new com.precise.shared.clsRequest.clsRequest.RequestCallback(AddTechnologyCallback), m_sessionId, "", (Form)this);
        }

        private void AddTechnologyCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void AddRow(PreciseLabel label, Control input, string text, int row)
        {
            label.BackColor = Color.Transparent;
            label.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            label.Location = new Point(19, 19 + row * 30);
            label.Size = new Size(170, 14);
            label.Text = text;
            input.Location = new Point(200, 19 + row * 30);
            input.Size = new Size(245, 18);
            input.TabIndex = row + 1;
            panelContainer.Controls.Add(label);
            panelContainer.Controls.Add(input);
        }

        private void InitializeComponent()
        {
            this.lblName = new PreciseLabel();
            this.lblCode = new PreciseLabel();
            this.lblAgentType = new PreciseLabel();
            this.txtName = new PreciseTextBox();
            this.txtCode = new PreciseTextBox();
            this.cmbAgentType = new PreciseCombo();
            this.cmbAgentType.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow(this.lblName, this.txtName, "~Technology", 0);
            AddRow(this.lblCode, this.txtCode, "Code", 1);
            AddRow(this.lblAgentType, this.cmbAgentType, "Agent type", 2);
            this.btnOk.DialogResult = DialogResult.None;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.lblTitle.Text = "Add New Technology";
            this.Text = this.lblTitle.Text;
            this.Name = "dlgAddNewTechnology";
        }
    }
}
