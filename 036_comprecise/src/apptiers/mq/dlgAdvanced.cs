/*
 * Dialog for the advanced settings of an application tier, with one extra tab where a network
 * option and a list of ports are chosen. On load it disables the port panel. It then fills the
 * general tab, the detected and selected port lists and the network checkbox from the XML held in
 * strAdvancedResponse, if there is any. Ports reach the selected list either from the detected
 * list or from a text box. OK validates the current tab and the fields, then sends an asynchronous
 * request, and the dialog closes only when SetAdvancedOK_CBF sees a successful response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using System.Xml;

namespace com.precise.apptiers.mq
{
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        /// <summary>
        /// Raw XML read by FillElements on load; if it is null or empty, every control keeps its
        /// designer default.
        /// </summary>
        public string strAdvancedResponse;
        private clsBaseApptierWizard m_wizard;
        private PreciseTabPage tabNetwork;
        private PreciseLabel label1;
        public PreciseCheckbox chkNetwork;
        private System.Windows.Forms.Panel panel;
        private PreciseTextBox txtPort;
        private PreciseButton btnRemove;
        private PreciseButton btnAddTxt;
        private PreciseLabel lbl2624;
        private PreciseListView lvDetectedPorts;
        private System.Windows.Forms.ColumnHeader colDetectedPorts;
        private PreciseButton btnAddLV;
        private PreciseListView lvSelectedPorts;
        private System.Windows.Forms.ColumnHeader colSelectedPorts;
        /// <summary>
        /// True until the first mouse press after the port box is left, so only that first click
        /// selects all the text and later clicks place the caret normally.
        /// </summary>
        bool bSelectPort = true;
        private IContainer components = null;
        
        public dlgAdvanced(clsBaseApptierWizard Wizard, String sessionId)
            : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
        {
            InitializeComponent();
            this.m_wizard = Wizard;
            clsResource.TranslateControls(this.Controls);
            this.Text = clsResource.GetRes("117Title");
            // With no dialog result, the OK button does not close the form by itself; closing
            // waits for the server reply in SetAdvancedOK_CBF.
            this.btnOk.DialogResult = DialogResult.None;

            this.lvDetectedPorts.SetupName = "network-ports";
            // Both lists share one setup key; Fill and the requests tell them apart by list type
            // and by which list is passed.
            this.lvSelectedPorts.SetupName = this.lvDetectedPorts.SetupName;
            
            this.chkNetwork.SetupName = "install-network";
            
            this.btnAddLV.Text = "";
            this.btnAddTxt.Text = "";
            this.btnAddLV.SetImagePrefix("right_");
            this.btnAddTxt.SetImagePrefix("right_");

            // Matches whole values from 1 to 65535 without leading zeros. For example, 8080
            // matches the one-to-four-digit branch, while 65536 fails because 6553 allows only a
            // last digit up to 5 and 655 allows only 0 to 2 next.
            txtPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            this.initHelpParams(this.m_wizard.strSrcFilesPath, "MQ_advanced");
            // Disabled first so the port controls stay off unless the network box is checked; if
            // filling checks it, chkNetwork_CheckedChanged enables the panel again.
            this.panel.Enabled = false;
            this.FillElements();
        }

        private void FillElements()
        {
            if (this.strAdvancedResponse == null || this.strAdvancedResponse == "")
            {
                return;
            }
            
            XmlDocument doc = new XmlDocument();
            // LoadXml throws an XmlException on malformed text, and this method does not catch it.
            doc.LoadXml(this.strAdvancedResponse);

            this.getGeneralTab().Fill(doc);

            clsBaseApptierWizard.Fill(doc, this.lvDetectedPorts, clsBaseApptierWizard.ListType.REGULAR, "port");
            clsBaseApptierWizard.Fill(doc, this.lvSelectedPorts, clsBaseApptierWizard.ListType.SELECTED, "port");
            clsBaseApptierWizard.Fill(doc, this.chkNetwork);
            this.getGeneralTab().Fill(doc);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Checks the tab shown now; any other tab could only have been left after passing the
            // same check in AdvancedTab_Deselecting.
            if (!isScreenValid(this.AdvancedTab.SelectedTab.Name))
            {
                return;
            }

            if (!this.CheckFields())
            {
                return;
            }
                        
            // Marks the dialog busy until the callback clears it; the request carries the checkbox
            // state, the selected ports under the "port" name, and the general tab's fields.
            this.DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-advanced-ok");
            request.SetPopup(SetupRequest.PopupType.OK);
            request.AddParameter(this.chkNetwork);
            request.AddParameterComplex(this.lvSelectedPorts, "port");
            this.getGeneralTab().UpdateSetRequest(request);
     
            m_wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetAdvancedOK_CBF, m_wizard.SessionID, "", this);
        }

        private bool CheckFields()
        {
            // Turning network on with an empty selected list is rejected, and the message is
            // written into the window title.
            if (this.chkNetwork.Checked && this.lvSelectedPorts.Items.Count == 0)
            {
                this.Text = clsResource.GetRes("MQMsg1");
                return false;
            }
            return true;
        }

        private void SetAdvancedOK_CBF(String strResponse)
        {
            // The busy state is cleared whatever the outcome; on any state other than RESPONSE_OK
            // the dialog stays open so OK can be pressed again.
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void txtPort_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on every key release, so the Add button follows whether the box currently holds
            // any text.
            this.btnAddTxt.Enabled = txtPort.Text != "";
        }

        private void chkNetwork_CheckedChanged(object sender, EventArgs e)
        {
            this.panel.Enabled = chkNetwork.Checked;
        }

        private void txtPort_MouseDown(object sender, MouseEventArgs e)
        {
            if (bSelectPort)
            {
                bSelectPort = false;
                txtPort.Focus();
                txtPort.SelectAll();
            }
        }

        private void txtPort_Leave(object sender, EventArgs e)
        {
            bSelectPort = true;
        }

        private void txtPort_Enter(object sender, EventArgs e)
        {
            // Entering the box selects all of its text, so a newly typed port replaces the old
            // one.
            txtPort.Focus();
            txtPort.SelectAll();
        }

        private void lvSelectedPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is usable only while at least one selected port is highlighted.
            this.btnRemove.Enabled = this.lvSelectedPorts.SelectedItems.Count > 0;
        }

        private void lvDetectedPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnAddLV.Enabled = this.lvDetectedPorts.SelectedItems.Count > 0;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ListView.SelectedListViewItemCollection sic = this.lvSelectedPorts.SelectedItems;
            foreach (ListViewItem item in sic)
            {
                this.lvSelectedPorts.Items.Remove(item);
            }
        }

        private void btnAddTxt_Click(object sender, EventArgs e)
        {
            // Control duplicated ports
            foreach (ListViewItem item in this.lvSelectedPorts.Items)
            {
                if(item.Text == txtPort.Text)
                {
                    return;
                }
            }

            // Added as plain text; the box is then cleared and the Add button disabled until
            // typing resumes.
            this.lvSelectedPorts.Items.Add(txtPort.Text);

            this.txtPort.Text = "";
            this.btnAddTxt.Enabled = false;
        }

        private void btnAddLV_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ListView.SelectedListViewItemCollection sic = this.lvDetectedPorts.SelectedItems;
            foreach (ListViewItem item in sic)
            {
                // Clones are added because a ListViewItem can belong to only one ListView at a
                // time, and the original must stay in the detected list.
                this.lvSelectedPorts.Items.Add((ListViewItem)item.Clone());
            }
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (!isScreenValid(e.TabPage.Name))
            {
                // Cancelling keeps the user on a tab whose fields fail validation.
                e.Cancel = true;
            }
        }

        public SetupRequest GetAdvancedRequest()
        {
            // Names the fields the server should return for this dialog: the detected ports, the
            // network checkbox and the general tab's fields.
            SetupRequest request = new SetupRequest("apptier-advanced-open");
            
            //Check All Network fields required
            request.AddRequiredField(this.lvDetectedPorts);
            request.AddRequiredField(this.chkNetwork);

            //General Fields
            this.getGeneralTab().UpdateGetRequest(request);

            return request;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the network tab inside the inherited AdvancedTab and wires every event handler in
        /// this class; the constructor later clears the text of both Add buttons and gives them
        /// image prefixes.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(dlgAdvanced));
            this.tabNetwork = new PreciseTabPage();
            this.panel = new System.Windows.Forms.Panel();
            this.txtPort = new PreciseTextBox();
            this.btnRemove = new PreciseButton();
            this.btnAddTxt = new PreciseButton();
            this.lbl2624 = new PreciseLabel();
            this.lvDetectedPorts = new PreciseListView();
            this.colDetectedPorts = new System.Windows.Forms.ColumnHeader();
            this.btnAddLV = new PreciseButton();
            this.lvSelectedPorts = new PreciseListView();
            this.colSelectedPorts = new System.Windows.Forms.ColumnHeader();
            this.chkNetwork = new PreciseCheckbox();
            this.label1 = new PreciseLabel();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabNetwork);
            this.AdvancedTab.Deselecting += new TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new Size(57, 14);
            // 
            // tabNetwork
            // 
            this.tabNetwork.BackColor = Color.White;
            this.tabNetwork.Controls.Add(this.panel);
            this.tabNetwork.Controls.Add(this.chkNetwork);
            this.tabNetwork.Location = new Point(4, 25);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Size = new Size(464, 358);
            this.tabNetwork.TabIndex = 0;
            this.tabNetwork.Text = "~MQ1000";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.txtPort);
            this.panel.Controls.Add(this.btnRemove);
            this.panel.Controls.Add(this.btnAddTxt);
            this.panel.Controls.Add(this.lbl2624);
            this.panel.Controls.Add(this.lvDetectedPorts);
            this.panel.Controls.Add(this.btnAddLV);
            this.panel.Controls.Add(this.lvSelectedPorts);
            this.panel.Location = new Point(0, 44);
            this.panel.Name = "panel";
            this.panel.Size = new Size(449, 274);
            this.panel.TabIndex = 73;
            // 
            // txtPort
            // 
            this.txtPort.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtPort.Location = new Point(19, 208);
            this.txtPort.Margin = new Padding(2, 3, 2, 3);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new Size(173, 20);
            this.txtPort.TabIndex = 3;
            this.txtPort.Leave += new EventHandler(this.txtPort_Leave);
            this.txtPort.Enter += new EventHandler(this.txtPort_Enter);
            this.txtPort.MouseDown += new MouseEventHandler(this.txtPort_MouseDown);
            this.txtPort.KeyUp += new KeyEventHandler(this.txtPort_KeyUp);
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = Color.Transparent;
            this.btnRemove.BackgroundImage = ((Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = FlatStyle.Flat;
            this.btnRemove.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnRemove.Location = new Point(361, 235);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(81, 18);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "~REMOVE";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnAddTxt
            // 
            this.btnAddTxt.AllowResize = true;
            this.btnAddTxt.BackColor = Color.Transparent;
            this.btnAddTxt.BackgroundImage = ((Image)(resources.GetObject("btnAddTxt.BackgroundImage")));
            this.btnAddTxt.Enabled = false;
            this.btnAddTxt.FlatAppearance.BorderSize = 0;
            this.btnAddTxt.FlatStyle = FlatStyle.Flat;
            this.btnAddTxt.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAddTxt.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnAddTxt.Location = new Point(216, 210);
            this.btnAddTxt.Name = "btnAddTxt";
            this.btnAddTxt.Size = new Size(29, 18);
            this.btnAddTxt.TabIndex = 4;
            this.btnAddTxt.Text = ">>";
            this.btnAddTxt.UseVisualStyleBackColor = false;
            this.btnAddTxt.Click += new EventHandler(this.btnAddTxt_Click);
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = Color.Transparent;
            this.lbl2624.DrawBorder = true;
            this.lbl2624.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl2624.Location = new Point(19, 186);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.Size = new Size(245, 17);
            this.lbl2624.TabIndex = 76;
            this.lbl2624.Text = "~3833";
            // 
            // lvDetectedPorts
            // 
            this.lvDetectedPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDetectedPorts});
            this.lvDetectedPorts.GridLines = true;
            this.lvDetectedPorts.HeaderStyle = ColumnHeaderStyle.None;
            this.lvDetectedPorts.HideSelection = false;
            this.lvDetectedPorts.Location = new Point(19, 0);
            this.lvDetectedPorts.Name = "lvDetectedPorts";
            this.lvDetectedPorts.Size = new Size(173, 168);
            this.lvDetectedPorts.TabIndex = 75;
            this.lvDetectedPorts.UseCompatibleStateImageBehavior = false;
            this.lvDetectedPorts.View = View.Details;
            this.lvDetectedPorts.SelectedIndexChanged += new EventHandler(this.lvDetectedPorts_SelectedIndexChanged);
            // 
            // colDetectedPorts
            // 
            this.colDetectedPorts.Width = 190;
            // 
            // btnAddLV
            // 
            this.btnAddLV.AllowResize = true;
            this.btnAddLV.BackColor = Color.Transparent;
            this.btnAddLV.BackgroundImage = ((Image)(resources.GetObject("btnAddLV.BackgroundImage")));
            this.btnAddLV.Enabled = false;
            this.btnAddLV.FlatAppearance.BorderSize = 0;
            this.btnAddLV.FlatStyle = FlatStyle.Flat;
            this.btnAddLV.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAddLV.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnAddLV.Location = new Point(216, 81);
            this.btnAddLV.Name = "btnAddLV";
            this.btnAddLV.Size = new Size(29, 18);
            this.btnAddLV.TabIndex = 2;
            this.btnAddLV.Text = ">>";
            this.btnAddLV.UseVisualStyleBackColor = false;
            this.btnAddLV.Click += new EventHandler(this.btnAddLV_Click);
            // 
            // lvSelectedPorts
            // 
            this.lvSelectedPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelectedPorts});
            this.lvSelectedPorts.GridLines = true;
            this.lvSelectedPorts.HeaderStyle = ColumnHeaderStyle.None;
            this.lvSelectedPorts.HideSelection = false;
            this.lvSelectedPorts.Location = new Point(273, 0);
            this.lvSelectedPorts.Name = "lvSelectedPorts";
            this.lvSelectedPorts.Size = new Size(172, 228);
            this.lvSelectedPorts.TabIndex = 73;
            this.lvSelectedPorts.UseCompatibleStateImageBehavior = false;
            this.lvSelectedPorts.View = View.Details;
            this.lvSelectedPorts.SelectedIndexChanged += new EventHandler(this.lvSelectedPorts_SelectedIndexChanged);
            // 
            // colSelectedPorts
            // 
            this.colSelectedPorts.Width = 190;
            // 
            // chkNetwork
            // 
            this.chkNetwork.FlatStyle = FlatStyle.Flat;
            this.chkNetwork.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.chkNetwork.Location = new Point(19, 19);
            this.chkNetwork.Name = "chkNetwork";
            this.chkNetwork.Size = new Size(78, 18);
            this.chkNetwork.TabIndex = 1;
            this.chkNetwork.Text = "~3832";
            this.chkNetwork.CheckedChanged += new EventHandler(this.chkNetwork_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = Color.White;
            this.label1.DrawBorder = true;
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.Location = new Point(5, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(452, 32);
            this.label1.TabIndex = 34;
            this.label1.Text = "~3835";
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Load += new EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabNetwork.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
