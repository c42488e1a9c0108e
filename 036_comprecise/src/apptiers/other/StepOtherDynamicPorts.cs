/*
 * Wizard step that edits two lists of program names, an include list and an exclude list. When the
 * step is shown, all four buttons are disabled and an "apptier-get-dynamic-programs" request is
 * sent, and GetDynamic_CBF fills both list views from the XML response. The user types a name of
 * up to nine characters and adds it, with at most three entries per list, or selects entries and
 * removes them. OnNext needs at least one include entry. It then sends both lists in an
 * "apptier-validate-ports" request, and the wizard moves on only when SetDynamic_CBF gets an OK
 * response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.message;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;
using Utils = com.precise.shared.resource.clsResource;

using com.precise.shared.BaseControls;

namespace com.precise.apptiers.other
{
    public class StepOtherDynamicPorts : BaseApptierStep
    {
        public const string STEP_NAME = "StepOtherDynamicPorts";

        /// <summary>
        /// These keys serve as required-field names in the get request, as parameter names in the
        /// validate request, and as the lookup keys when the lists are filled from the response.
        /// </summary>
        private const string INCLUDE = "other-dynamic-ports-include-programs";
        private const string EXCLUDE = "other-dynamic-ports-exclude-programs";

        private PreciseTextBox txtInclude;
        private PreciseLabel label1;
        private PreciseButton btnAddInclude;
        private ListView lvInclude;
        private ColumnHeader colIncludePrograms;
        private PreciseButton btnRemoveInclude;
        private PreciseButton btnRemoveExclude;
        private ListView lvExclude;
        private ColumnHeader colExclude;
        private PreciseButton btnAddExclude;
        private PreciseTextBox txtExclude;
        private PreciseLabel label2;
        private PreciseLabel preciseLabel1;
        private PreciseLabel preciseLabel2;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOtherDynamicPorts));
            this.txtInclude = new PreciseTextBox();
            this.label1 = new PreciseLabel();
            this.btnAddInclude = new PreciseButton();
            this.lvInclude = new System.Windows.Forms.ListView();
            this.colIncludePrograms = new System.Windows.Forms.ColumnHeader();
            this.btnRemoveInclude = new PreciseButton();
            this.btnRemoveExclude = new PreciseButton();
            this.lvExclude = new System.Windows.Forms.ListView();
            this.colExclude = new System.Windows.Forms.ColumnHeader();
            this.btnAddExclude = new PreciseButton();
            this.txtExclude = new PreciseTextBox();
            this.label2 = new PreciseLabel();
            this.preciseLabel1 = new PreciseLabel();
            this.preciseLabel2 = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 0);
            this.LblTextDesc.Size = new System.Drawing.Size(538, 13);
            // 
            // txtInclude
            // 
            this.txtInclude.BackColor = System.Drawing.Color.White;
            this.txtInclude.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInclude.DrawBorder = true;
            this.txtInclude.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInclude.ForeColor = System.Drawing.Color.White;
            this.txtInclude.Location = new System.Drawing.Point(300, 56);
            this.txtInclude.MaxLength = 9;
            this.txtInclude.Name = "txtInclude";
            this.txtInclude.PasswordChar = '\0';
            this.txtInclude.SelectionLength = 0;
            this.txtInclude.SelectionStart = 0;
            this.txtInclude.Size = new System.Drawing.Size(236, 18);
            this.txtInclude.TabIndex = 1;
            this.txtInclude.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtInclude_KeyUp);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 61;
            this.label1.Text = "~3522DynamicPorts";
            // 
            // btnAddInclude
            // 
            this.btnAddInclude.AllowResize = false;
            this.btnAddInclude.BackColor = System.Drawing.Color.Transparent;
            this.btnAddInclude.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddInclude.BackgroundImage")));
            this.btnAddInclude.FlatAppearance.BorderSize = 0;
            this.btnAddInclude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddInclude.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddInclude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddInclude.Location = new System.Drawing.Point(544, 56);
            this.btnAddInclude.Name = "btnAddInclude";
            this.btnAddInclude.Size = new System.Drawing.Size(81, 18);
            this.btnAddInclude.TabIndex = 3;
            this.btnAddInclude.Text = "~80";
            this.btnAddInclude.UseVisualStyleBackColor = false;
            this.btnAddInclude.Click += new System.EventHandler(this.btnAddInclude_Click);
            // 
            // lvInclude
            // 
            this.lvInclude.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colIncludePrograms});
            this.lvInclude.GridLines = true;
            this.lvInclude.HideSelection = false;
            this.lvInclude.Location = new System.Drawing.Point(300, 81);
            this.lvInclude.Name = "lvInclude";
            this.lvInclude.Scrollable = false;
            this.lvInclude.Size = new System.Drawing.Size(325, 97);
            this.lvInclude.TabIndex = 64;
            this.lvInclude.UseCompatibleStateImageBehavior = false;
            this.lvInclude.View = System.Windows.Forms.View.Details;
            this.lvInclude.SelectedIndexChanged += new System.EventHandler(this.lvInclude_SelectedIndexChanged);
            // 
            // colIncludePrograms
            // 
            this.colIncludePrograms.Text = "Include Programs";
            this.colIncludePrograms.Width = 325;
            // 
            // btnRemoveInclude
            // 
            this.btnRemoveInclude.AllowResize = false;
            this.btnRemoveInclude.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveInclude.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveInclude.BackgroundImage")));
            this.btnRemoveInclude.FlatAppearance.BorderSize = 0;
            this.btnRemoveInclude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveInclude.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemoveInclude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemoveInclude.Location = new System.Drawing.Point(544, 184);
            this.btnRemoveInclude.Name = "btnRemoveInclude";
            this.btnRemoveInclude.Size = new System.Drawing.Size(81, 18);
            this.btnRemoveInclude.TabIndex = 4;
            this.btnRemoveInclude.Text = "~86";
            this.btnRemoveInclude.UseVisualStyleBackColor = false;
            this.btnRemoveInclude.Click += new System.EventHandler(this.btnRemoveInclude_Click);
            // 
            // btnRemoveExclude
            // 
            this.btnRemoveExclude.AllowResize = false;
            this.btnRemoveExclude.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveExclude.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveExclude.BackgroundImage")));
            this.btnRemoveExclude.FlatAppearance.BorderSize = 0;
            this.btnRemoveExclude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveExclude.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemoveExclude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemoveExclude.Location = new System.Drawing.Point(544, 421);
            this.btnRemoveExclude.Name = "btnRemoveExclude";
            this.btnRemoveExclude.Size = new System.Drawing.Size(81, 18);
            this.btnRemoveExclude.TabIndex = 6;
            this.btnRemoveExclude.Text = "~86";
            this.btnRemoveExclude.UseVisualStyleBackColor = false;
            this.btnRemoveExclude.Click += new System.EventHandler(this.btnRemoveExclude_Click);
            // 
            // lvExclude
            // 
            this.lvExclude.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colExclude});
            this.lvExclude.GridLines = true;
            this.lvExclude.HideSelection = false;
            this.lvExclude.Location = new System.Drawing.Point(300, 318);
            this.lvExclude.Name = "lvExclude";
            this.lvExclude.Scrollable = false;
            this.lvExclude.Size = new System.Drawing.Size(325, 96);
            this.lvExclude.TabIndex = 69;
            this.lvExclude.UseCompatibleStateImageBehavior = false;
            this.lvExclude.View = System.Windows.Forms.View.Details;
            this.lvExclude.SelectedIndexChanged += new System.EventHandler(this.lvExclude_SelectedIndexChanged);
            // 
            // colExclude
            // 
            this.colExclude.Text = "Exclude Programs";
            this.colExclude.Width = 325;
            // 
            // btnAddExclude
            // 
            this.btnAddExclude.AllowResize = false;
            this.btnAddExclude.BackColor = System.Drawing.Color.Transparent;
            this.btnAddExclude.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddExclude.BackgroundImage")));
            this.btnAddExclude.FlatAppearance.BorderSize = 0;
            this.btnAddExclude.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddExclude.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddExclude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddExclude.Location = new System.Drawing.Point(544, 293);
            this.btnAddExclude.Name = "btnAddExclude";
            this.btnAddExclude.Size = new System.Drawing.Size(81, 18);
            this.btnAddExclude.TabIndex = 5;
            this.btnAddExclude.Text = "~80";
            this.btnAddExclude.UseVisualStyleBackColor = false;
            this.btnAddExclude.Click += new System.EventHandler(this.btnAddExclude_Click);
            // 
            // txtExclude
            // 
            this.txtExclude.BackColor = System.Drawing.Color.White;
            this.txtExclude.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtExclude.DrawBorder = true;
            this.txtExclude.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtExclude.ForeColor = System.Drawing.Color.White;
            this.txtExclude.Location = new System.Drawing.Point(300, 293);
            this.txtExclude.MaxLength = 9;
            this.txtExclude.Name = "txtExclude";
            this.txtExclude.PasswordChar = '\0';
            this.txtExclude.SelectionLength = 0;
            this.txtExclude.SelectionStart = 0;
            this.txtExclude.Size = new System.Drawing.Size(236, 18);
            this.txtExclude.TabIndex = 4;
            this.txtExclude.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtExclude_KeyUp);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label2.Location = new System.Drawing.Point(19, 256);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(606, 30);
            this.label2.TabIndex = 66;
            this.label2.Text = "~3523DynamicPorts";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.BackColor = System.Drawing.Color.Transparent;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel1.Location = new System.Drawing.Point(19, 56);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.Size = new System.Drawing.Size(261, 19);
            this.preciseLabel1.TabIndex = 70;
            this.preciseLabel1.Text = "~3521";
            // 
            // preciseLabel2
            // 
            this.preciseLabel2.BackColor = System.Drawing.Color.Transparent;
            this.preciseLabel2.DrawBorder = false;
            this.preciseLabel2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel2.Location = new System.Drawing.Point(20, 293);
            this.preciseLabel2.Name = "preciseLabel2";
            this.preciseLabel2.Size = new System.Drawing.Size(261, 19);
            this.preciseLabel2.TabIndex = 71;
            this.preciseLabel2.Text = "~3521";
            // 
            // StepOtherDynamicPorts
            // 
            this.Controls.Add(this.preciseLabel2);
            this.Controls.Add(this.preciseLabel1);
            this.Controls.Add(this.txtExclude);
            this.Controls.Add(this.btnAddExclude);
            this.Controls.Add(this.btnRemoveExclude);
            this.Controls.Add(this.lvExclude);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lvInclude);
            this.Controls.Add(this.btnRemoveInclude);
            this.Controls.Add(this.btnAddInclude);
            this.Controls.Add(this.txtInclude);
            this.Controls.Add(this.label1);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepOtherProperties";
            this.StepDescription = "~OTDyn";
            this.StepTitle = "~OTTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOtherDynamicPorts_ShowingStep);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.txtInclude, 0);
            this.Controls.SetChildIndex(this.btnAddInclude, 0);
            this.Controls.SetChildIndex(this.btnRemoveInclude, 0);
            this.Controls.SetChildIndex(this.lvInclude, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.lvExclude, 0);
            this.Controls.SetChildIndex(this.btnRemoveExclude, 0);
            this.Controls.SetChildIndex(this.btnAddExclude, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.txtExclude, 0);
            this.Controls.SetChildIndex(this.preciseLabel1, 0);
            this.Controls.SetChildIndex(this.preciseLabel2, 0);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;              
        public StepOtherDynamicPorts(APM_BaseWizard myWizard) : base(myWizard)
        {           
            InitializeComponent();
            // Translation runs once here, after InitializeComponent has created the controls that
            // carry the "~" resource keys.
            clsResource.TranslateControls(this.Controls);
        }

        private void StepOtherDynamicPorts_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PORTS);
                       
            // The buttons stay disabled until the user types text (KeyUp handlers) or selects an
            // entry (SelectedIndexChanged handlers).
            btnAddExclude.Enabled = btnRemoveExclude.Enabled = btnAddInclude.Enabled = btnRemoveInclude.Enabled = false;
            PreviousStep = "StepOtherProperties";

            // This busy indicator is cleared at the start of GetDynamic_CBF, whatever the response
            // state.
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-get-dynamic-programs");

            req.AddRequiredField(INCLUDE);
            req.AddRequiredField(EXCLUDE);

            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(GetDynamic_CBF), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// This does not call base.OnNext directly. The move forward waits for the server to
        /// validate the lists and happens in SetDynamic_CBF.
        /// </summary>
        public override void OnNext()
        {
            if (!CheckFields())
            {
                // With an empty include list the error dialog is shown, no request is sent, and
                // the wizard stays on this step.
                showEmpyTableMessage();
            }
            else
            {
                DisplayCommunicationInProgress(true);
                SetupRequest req = new SetupRequest("apptier-validate-ports");
                req.AddParameterComplex(INCLUDE, BuildPrograms(lvInclude));
                req.AddParameterComplex(EXCLUDE, BuildPrograms(lvExclude));
                Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true,
                    new clsRequest.RequestCallback(SetDynamic_CBF), Wizard.SessionID, "", Wizard);
            }
        }

        /// <summary>
        /// Dialog buttons are passed as items of a new ListView, here one item with the translated
        /// "OK" text and the key "Ok".
        /// </summary>
        private void showEmpyTableMessage()
        {
            string msg = clsResource.GetText(new string[] { "3522DynamicPortsError" });
            string title = "137";
            string desc = clsResource.GetRes("OK");
            ListView obj = new System.Windows.Forms.ListView();
            obj.Items.Add(desc, "Ok");
            clsMessage msgVisual = new clsMessage();
            msgVisual.Show(msg, title, obj, MessageBoxExIcon.Error, Wizard);
            
        }

        /// <summary>
        /// On any response other than RESPONSE_OK the busy indicator is cleared and the wizard
        /// stays on this step. NextStep is set before base.OnNext so that the move goes to the
        /// summary step.
        /// </summary>
        private void SetDynamic_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {                
                NextStep = "StepSummary";
                base.OnNext();
            }
        }

        private string BuildPrograms(ListView lv)
        {
            int i;
            string sPrograms = "";

            string s = "<parameter program='%program%' />";

            for (i = 0; i < lv.Items.Count; i++)
            {
                sPrograms += s.Replace("%program%", System.Security.SecurityElement.Escape(lv.Items[i].Text));
            }

            return sPrograms;
        }

        private void GetDynamic_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            // The response is parsed as XML only after CheckResponse reports RESPONSE_OK.
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK) return;

            
            XmlDocument data = new XmlDocument();
            data.LoadXml(strResponse);
            
            // The lists are filled from the section named by INCLUDE or EXCLUDE, reading the
            // "program" value of each entry.
            clsBaseApptierWizard.Fill(data, lvInclude, INCLUDE, clsBaseApptierWizard.ListType.XMLList, new string[] { "program" });
            clsBaseApptierWizard.Fill(data, lvExclude, EXCLUDE, clsBaseApptierWizard.ListType.XMLList, new string[] { "program" });

        }

        /// <summary>
        /// Add is enabled only when the box has text and the list has fewer than three entries. For
        /// example, with three entries it stays disabled whatever is typed.
        /// </summary>
        private void txtInclude_KeyUp(object sender, KeyEventArgs e)
        {
            if (lvInclude.Items.Count < 3)
                btnAddInclude.Enabled = txtInclude.Text != "" ? true : false;
            else
                btnAddInclude.Enabled = false;
        }

        private void txtExclude_KeyUp(object sender, KeyEventArgs e)
        {
            if (lvExclude.Items.Count < 3)
                btnAddExclude.Enabled = txtExclude.Text != "" ? true : false;
            else
                btnAddExclude.Enabled = false;
        }

        /// <summary>
        /// Remove is enabled exactly when at least one entry is selected.
        /// </summary>
        private void lvInclude_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemoveInclude.Enabled = lvInclude.SelectedItems.Count > 0 ? true : false;
        }
                    
        private void lvExclude_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemoveExclude.Enabled = lvExclude.SelectedItems.Count > 0 ? true : false;
        }

        /// <summary>
        /// No duplicate or count check is made here; adding depends only on the button's enabled
        /// state. Clearing the box and disabling Add means the next entry must be typed again.
        /// </summary>
        private void btnAddInclude_Click(object sender, EventArgs e)
        {
            lvInclude.Items.Add(txtInclude.Text);
            txtInclude.Text = "";
            btnAddInclude.Enabled = false;
        }

        private void btnAddExclude_Click(object sender, EventArgs e)
        {
            lvExclude.Items.Add(txtExclude.Text);
            txtExclude.Text = "";
            btnAddExclude.Enabled = false;
        }

        /// <summary>
        /// After a removal the list may drop below three entries, so Add is enabled again if the
        /// box still holds text.
        /// </summary>
        private void btnRemoveExclude_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = lvExclude.SelectedItems;
            foreach (ListViewItem item in items)
            {
                lvExclude.Items.Remove(item);
                btnAddExclude.Enabled = txtExclude.Text != "" ? true : false;
            }
        }

        private void btnRemoveInclude_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = lvInclude.SelectedItems;
            foreach (ListViewItem item in items)
            {
                lvInclude.Items.Remove(item);
                btnAddInclude.Enabled = txtInclude.Text != "" ? true : false;
            }
        }

        /// <summary>
        /// Only the include list must be non-empty; an empty exclude list is accepted.
        /// </summary>
        private bool CheckFields()
        {
            bool isValid = true;

            if (lvInclude.Items.Count == 0)
                isValid = false;

            return isValid;
        }
    }
}
