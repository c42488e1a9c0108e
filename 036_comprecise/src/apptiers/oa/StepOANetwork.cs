/*
 * A wizard step that edits the list of network ports for an OA app tier. When the step is shown it
 * asks the server for the stored ports through "apptier-get-network", and GetNetwork_CBF loads the
 * reply into lvPorts. The user edits the list with a text box and the Add and Remove buttons, and
 * those buttons are enabled only while there is text or a selection to act on. On Next,
 * IsScreenValid requires at least one port. The list is then sent through "apptier-set-network",
 * and the wizard moves forward only when SetNetwork_CBF gets an OK reply.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.message;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.logger;
using com.precise.shared.I3BaseApptierWizard;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;

namespace com.precise.apptiers.oa
{
    public class StepOANetwork : BaseApptierStep
    {
        public const string STEP_NAME = "StepOANetwork";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel2;
        private com.precise.shared.BaseControls.PreciseButton btnRemove;
        private com.precise.shared.BaseControls.PreciseButton btnAdd;
        private com.precise.shared.BaseControls.PreciseListView lvPorts;
        private System.Windows.Forms.ColumnHeader colSelectedPorts;
        private com.precise.shared.BaseControls.PreciseLabel label2;
        private com.precise.shared.BaseControls.PreciseTextBox txtPort;

        #region Initialization
        /// <summary>
        /// Translation runs after InitializeComponent so that the "~" resource keys set by the
        /// designer are already on the controls.
        /// </summary>
        public StepOANetwork(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();

            // translate the controls
            clsResource.TranslateControls(this.Controls);

            // setup the name to be saved in the config file
            lvPorts.SetupName = "network-ports";
            // The Add button shows an image with the "right_" prefix instead of its designer text
            // ">>".
            btnAdd.Text = "";
            btnAdd.SetImagePrefix("right_");

            // Setup masked string
            txtPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
            // The mask set above is a pattern for whole numbers from 1 to 65535. Hooking
            // TextChanged lets the Add button follow whether the box is empty.
            txtPort.TextChanged += new EventHandler(txtPort_TextChanged);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOANetwork));
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.lvPorts = new com.precise.shared.BaseControls.PreciseListView();
            this.colSelectedPorts = new System.Windows.Forms.ColumnHeader();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Size = new System.Drawing.Size(604, 30);
            this.LblTextDesc.Text = "~OAAdv";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtPort);
            this.panel2.Controls.Add(this.btnRemove);
            this.panel2.Controls.Add(this.btnAdd);
            this.panel2.Controls.Add(this.lvPorts);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Location = new System.Drawing.Point(0, 100);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(644, 329);
            this.panel2.TabIndex = 97;
            // 
            // txtPort
            // 
            this.txtPort.BackColor = System.Drawing.Color.White;
            this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPort.DrawBorder = true;
            this.txtPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPort.ForeColor = System.Drawing.Color.White;
            this.txtPort.Location = new System.Drawing.Point(19, 25);
            this.txtPort.MaxLength = 32767;
            this.txtPort.Name = "txtPort";
            this.txtPort.PasswordChar = '\0';
            this.txtPort.SelectionLength = 0;
            this.txtPort.SelectionStart = 0;
            this.txtPort.Size = new System.Drawing.Size(242, 18);
            this.txtPort.TabIndex = 98;
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnRemove.Location = new System.Drawing.Point(542, 290);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 97;
            this.btnRemove.Text = "~REMOVE";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = true;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.Enabled = false;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdd.Location = new System.Drawing.Point(267, 25);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(26, 18);
            this.btnAdd.TabIndex = 96;
            this.btnAdd.Text = ">>";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lvPorts
            // 
            this.lvPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelectedPorts});
            this.lvPorts.GridLines = true;
            this.lvPorts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvPorts.HideSelection = false;
            this.lvPorts.Location = new System.Drawing.Point(300, 25);
            this.lvPorts.Name = "lvPorts";
            this.lvPorts.Size = new System.Drawing.Size(323, 258);
            this.lvPorts.TabIndex = 95;
            this.lvPorts.UseCompatibleStateImageBehavior = false;
            this.lvPorts.View = System.Windows.Forms.View.Details;
            this.lvPorts.SelectedIndexChanged += new System.EventHandler(this.lvPorts_SelectedIndexChanged);
            // 
            // colSelectedPorts
            // 
            this.colSelectedPorts.Width = 323;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(19, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(604, 21);
            this.label2.TabIndex = 94;
            this.label2.Text = "~3465";
            // 
            // StepOANetwork
            // 
            this.Controls.Add(this.panel2);
            this.Name = StepOANetwork.STEP_NAME;
            this.StepDescription = "~OANetwork";
            this.StepTitle = "~OATitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOANetwork_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Add is enabled for any non-empty text. The only range check is the mask pattern on the
        /// text box.
        /// </summary>
        void txtPort_TextChanged(object sender, EventArgs e)
        {
            btnAdd.Enabled = (txtPort.Text != "");
        }

        /// <summary>
        /// Runs each time the step is shown. It resets the navigation targets and buttons, then
        /// requests the stored port list. The request is asynchronous, so the list is filled later
        /// in GetNetwork_CBF.
        /// </summary>
        private void StepOANetwork_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSIGHT);
            // Both buttons start disabled. The TextChanged and SelectedIndexChanged handlers
            // enable them again once there is text or a selection.
            btnRemove.Enabled = btnAdd.Enabled = false;

            PreviousStep = "StepOAProperties";
            NextStep = "StepSummary";

            // AddRequiredField names lvPorts as the field the server should return values for.
            SetupRequest reqBuilder = new SetupRequest("apptier-get-network");
            reqBuilder.AddRequiredField(lvPorts);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(reqBuilder.GetData(), true, new clsRequest.RequestCallback(GetNetwork_CBF), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Handles the reply to "apptier-get-network". On OK it parses the XML and fills lvPorts
        /// from the "port" entries. On an error reply it only keeps Back pointing at the properties
        /// step. Any other state changes nothing apart from hiding the progress display.
        /// </summary>
        private void GetNetwork_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState rState = clsProgressRequest.CheckResponse(strResponse);

            System.Xml.XmlDocument xdoc;
            if (rState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                xdoc = new XmlDocument();
                xdoc.LoadXml(strResponse);
                com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard.Fill(xdoc, this.lvPorts, clsBaseApptierWizard.ListType.PARENT_CHILD_TEXT, new string[] { "port" });
                // enable the entry
                panel2.Enabled = true;
                NextStep = "StepSummary";
            }
            else if (rState == clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR)
            {
                PreviousStep = "StepOAProperties";
            }
        }
        #endregion Initialization

        #region Next Button
        /// <summary>
        /// Does not advance the wizard itself. base.OnNext is called from SetNetwork_CBF only after
        /// the server accepts the port list, so a failed save leaves the user on this step.
        /// </summary>
        public override void OnNext()
        {
            if (IsScreenValid() == false)
                return;

            // Send the request
            SetupRequest reqBuilder = new SetupRequest("apptier-set-network");
            // Each item in lvPorts is sent as a "port" parameter.
            reqBuilder.AddParameterComplex(lvPorts, "port");
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(reqBuilder.GetData(), true, new clsRequest.RequestCallback(SetNetwork_CBF), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// An empty port list is the only case rejected. It shows an error message and returns
        /// false, so OnNext sends nothing.
        /// </summary>
        private bool IsScreenValid()
        {
            // Validate the listener list
            if (lvPorts.Items.Count <= 0)
            {
                string strMsgText = clsResource.GetRes("136");
                string strMsgTitle = "136";
                string strMsgOk = clsResource.GetRes("OK");
                // clsMessage takes its buttons as a ListView, so a single OK entry produces a
                // one-button message.
                ListView button = new ListView();
                button.Items.Add(strMsgOk, "Ok");
                clsMessage msg = new clsMessage();
                msg.Show(strMsgText, strMsgTitle, button, MessageBoxExIcon.Error, Wizard);
                return false;
            }
            return true;
        } 


        /// <summary>
        /// Advances to the summary step only when the reply is OK. Any other reply leaves the
        /// wizard on this step.
        /// </summary>
        private void SetNetwork_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState rState = clsProgressRequest.CheckResponse(strResponse);
            if (rState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                NextStep = "StepSummary";
                base.OnNext();
            }
        }
        #endregion //Next Button

        #region buttons

        /// <summary>
        /// Adds the typed port unless the same text is already in the list. For example, adding
        /// "8080" twice leaves one entry, and the second time the text box keeps "8080" because the
        /// method returns before clearing it.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Duplicate check
            foreach (ListViewItem item in lvPorts.Items)
            {
                if (item.Text == txtPort.Text)
                    return;
            };
            lvPorts.Items.Add(txtPort.Text);
            // Clearing the box raises TextChanged, which disables Add again.
            txtPort.Text = "";
        }

        /// <summary>
        /// Removes the ports the user has selected from lvPorts.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection listItems = lvPorts.SelectedItems;
            foreach (ListViewItem item in listItems)
                lvPorts.Items.Remove(item);
        }

        #endregion buttons
        
        /// <summary>
        /// Remove is enabled only while at least one port is selected.
        /// </summary>
        private void lvPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = (lvPorts.SelectedItems.Count > 0);
        }
    }
}
