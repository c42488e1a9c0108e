/*
 * Collects the advanced Oracle apptier settings on four tabs: statement collapsing, history size
 * and network ports; storage type; schema tablespaces; and RAC cluster name. It also adds a
 * PeopleSoft checkbox to the interpoint tab inherited from the base dialog. The caller sets
 * strAdvancedResponse before the form loads, and FillElements turns that XML into control values
 * and enable states. OK checks the current tab and the validators, then builds an
 * "apptier-set-advanced" request and sends it asynchronously. The form closes only when
 * SetAdvancedCallBackFunc gets a successful reply. Checking the network box fetches the port list
 * with its own request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.apptierBase;

namespace com.precise.apptiers.oracle
{
	/// <summary>
	/// Each control carries a SetupName, and that one name both fills the control from responses
	/// and writes its value into requests.
	/// </summary>
	public class dlgAdvanced : clsBaseApptierAdvancedDialog
	{
        /// <summary>
        /// Setup field with no control behind it. UpdateGetRequest asks for it, and FillElements
        /// removes the RAC tab when its value is "SA".
        /// </summary>
        private const string ADVANCE_DIALOG_DETECTED_ORACLE_CLUSTER_TYPE   = "detected-oracle-cluster-type";
		#region Data Members
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Appended to a newly typed tablespace name to propose its data file, e.g. "PERF" becomes
		/// "PERF.dbf".
		/// </summary>
		private const string DATAFILESUFFIX = ".dbf";

		private com.precise.shared.BaseControls.PreciseTabPage tabSettings;
		private com.precise.shared.BaseControls.PreciseButton btnRemove;
		private com.precise.shared.BaseControls.PreciseButton btnAdd;
		private com.precise.shared.BaseControls.PreciseTextBox txtPort;
		private com.precise.shared.BaseControls.PreciseLabel label11;
		private com.precise.shared.BaseControls.PreciseCheckbox chkNetwork;
		private com.precise.shared.BaseControls.PreciseLabel label9;
		private com.precise.shared.BaseControls.PreciseCombo cmbHistorySize;
		private com.precise.shared.BaseControls.PreciseLabel label3;
		private com.precise.shared.BaseControls.PreciseCheckbox chkColapse;
		private com.precise.shared.BaseControls.PreciseTabPage tabStorage;
		private com.precise.shared.BaseControls.PreciseLabel label8;
		private com.precise.shared.BaseControls.PreciseCombo cmbStorageExt;
		private com.precise.shared.BaseControls.PreciseCheckbox chkStorageExt;
		private com.precise.shared.BaseControls.PreciseTabPage tabSchema;
		private com.precise.shared.BaseControls.PreciseCombo cmbTmpTablespace;
		private com.precise.shared.BaseControls.PreciseCombo cmbTablespace;
		private com.precise.shared.BaseControls.PreciseTextBox txtDir;
		private com.precise.shared.BaseControls.PreciseTextBox txtDataFile;
		private com.precise.shared.BaseControls.PreciseTextBox txtTmpDatafile;
		private com.precise.shared.BaseControls.PreciseLabel label7;
		private com.precise.shared.BaseControls.PreciseLabel label6;
		private com.precise.shared.BaseControls.PreciseLabel label5;
		private com.precise.shared.BaseControls.PreciseLabel label4;
		private com.precise.shared.BaseControls.PreciseLabel label1;
		/// <summary>
		/// True until the first mouse click in the port box after entering it, so only that click
		/// selects all the text; txtPort_Leave sets it back.
		/// </summary>
		private bool bSelectPort = true;
		private com.precise.shared.BaseControls.PreciseTabPage tabRAC;
		private com.precise.shared.BaseControls.PreciseLabel label12;
		private com.precise.shared.BaseControls.PreciseCombo cmbRAC;
        private com.precise.shared.BaseControls.PreciseButton btnBrowseTablespace;
        private com.precise.shared.BaseControls.PreciseListView lvPorts;
        private ColumnHeader colPorts;
		private com.precise.shared.BaseControls.PreciseLabel label13;
		private com.precise.shared.BaseControls.PreciseLabel label16;
		private com.precise.shared.BaseControls.PreciseLabel label17;
		private com.precise.shared.BaseControls.PreciseLabel label18;
        private com.precise.shared.BaseControls.PreciseLabel preciseLabel1;
        private com.precise.shared.BaseControls.PreciseLabel preciseLabel2;
        /// <summary>
        /// XML read once, in FillElements during Load, so it must be set between construction and
        /// ShowDialog; null or empty leaves every control at its default.
        /// </summary>
        public string strAdvancedResponse;
        /// <summary>
        /// Server whose file system btnBrowseTablespace_Click browses for the tablespace folder.
        /// </summary>
        private string browseServerName;
        private com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard m_wizard;
        /// <summary>
        /// Created in AddPeoplesoftToInterpointTab rather than InitializeComponent, so it is null
        /// until that method runs.
        /// </summary>
        private com.precise.shared.BaseControls.PreciseCheckbox chkPeopleSoft;
		#endregion
	
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgAdvanced));
            this.tabSettings = new com.precise.shared.BaseControls.PreciseTabPage();
            this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label13 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lvPorts = new com.precise.shared.BaseControls.PreciseListView();
            this.colPorts = new System.Windows.Forms.ColumnHeader();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.txtPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label11 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkNetwork = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.label9 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbHistorySize = new com.precise.shared.BaseControls.PreciseCombo();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkColapse = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.tabStorage = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label8 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbStorageExt = new com.precise.shared.BaseControls.PreciseCombo();
            this.chkStorageExt = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.tabSchema = new com.precise.shared.BaseControls.PreciseTabPage();
            this.preciseLabel2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label18 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label16 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnBrowseTablespace = new com.precise.shared.BaseControls.PreciseButton();
            this.cmbTmpTablespace = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbTablespace = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtDataFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtTmpDatafile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label7 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.tabRAC = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label17 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label12 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbRAC = new com.precise.shared.BaseControls.PreciseCombo();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.tabStorage.SuspendLayout();
            this.tabSchema.SuspendLayout();
            this.tabRAC.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabSettings);
            this.AdvancedTab.Controls.Add(this.tabStorage);
            this.AdvancedTab.Controls.Add(this.tabSchema);
            this.AdvancedTab.Controls.Add(this.tabRAC);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // tabSettings
            // 
            this.tabSettings.BackColor = System.Drawing.Color.White;
            this.tabSettings.Controls.Add(this.preciseLabel1);
            this.tabSettings.Controls.Add(this.label13);
            this.tabSettings.Controls.Add(this.lvPorts);
            this.tabSettings.Controls.Add(this.btnRemove);
            this.tabSettings.Controls.Add(this.btnAdd);
            this.tabSettings.Controls.Add(this.txtPort);
            this.tabSettings.Controls.Add(this.label11);
            this.tabSettings.Controls.Add(this.chkNetwork);
            this.tabSettings.Controls.Add(this.label9);
            this.tabSettings.Controls.Add(this.cmbHistorySize);
            this.tabSettings.Controls.Add(this.label3);
            this.tabSettings.Controls.Add(this.chkColapse);
            this.tabSettings.Location = new System.Drawing.Point(4, 25);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabSettings.Size = new System.Drawing.Size(464, 358);
            this.tabSettings.TabIndex = 0;
            this.tabSettings.Text = "~OrSettings";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel1.Location = new System.Drawing.Point(19, 81);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.Size = new System.Drawing.Size(426, 15);
            this.preciseLabel1.TabIndex = 13;
            this.preciseLabel1.Text = "~2686";
            // 
            // label13
            // 
            this.label13.DrawBorder = false;
            this.label13.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label13.Location = new System.Drawing.Point(19, 19);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(426, 30);
            this.label13.TabIndex = 12;
            this.label13.Text = "~2685";
            // 
            // lvPorts
            // 
            this.lvPorts.AutoArrange = false;
            this.lvPorts.BackColor = System.Drawing.Color.White;
            this.lvPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPorts});
            this.lvPorts.FullRowSelect = true;
            this.lvPorts.GridLines = true;
            this.lvPorts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvPorts.Location = new System.Drawing.Point(317, 228);
            this.lvPorts.Name = "lvPorts";
            this.lvPorts.Size = new System.Drawing.Size(129, 88);
            this.lvPorts.TabIndex = 11;
            this.lvPorts.UseCompatibleStateImageBehavior = false;
            this.lvPorts.View = System.Windows.Forms.View.Details;
            // 
            // colPorts
            // 
            this.colPorts.Text = "Ports";
            this.colPorts.Width = 129;
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(365, 322);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "~REMOVE";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = true;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(291, 228);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(20, 18);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = ">";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // txtPort
            // 
            this.txtPort.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPort.Location = new System.Drawing.Point(200, 228);
            this.txtPort.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(84, 20);
            this.txtPort.TabIndex = 3;
            this.txtPort.Leave += new System.EventHandler(this.txtPort_Leave);
            this.txtPort.Enter += new System.EventHandler(this.txtPort_Enter);
            this.txtPort.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtPort_MouseDown);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.DrawBorder = false;
            this.label11.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label11.Location = new System.Drawing.Point(39, 228);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 14);
            this.label11.TabIndex = 6;
            this.label11.Text = "~2688";
            // 
            // chkNetwork
            // 
            this.chkNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNetwork.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkNetwork.Location = new System.Drawing.Point(19, 203);
            this.chkNetwork.Name = "chkNetwork";
            this.chkNetwork.Size = new System.Drawing.Size(78, 18);
            this.chkNetwork.TabIndex = 2;
            this.chkNetwork.Text = "~2643";
            this.chkNetwork.CheckedChanged += new System.EventHandler(this.chkNetwork_CheckedChanged);
            // 
            // label9
            // 
            this.label9.DrawBorder = false;
            this.label9.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label9.Location = new System.Drawing.Point(19, 178);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(430, 16);
            this.label9.TabIndex = 3;
            this.label9.Text = "~2698";
            // 
            // cmbHistorySize
            // 
            this.cmbHistorySize.BackColor = System.Drawing.Color.Transparent;
            this.cmbHistorySize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHistorySize.Location = new System.Drawing.Point(200, 106);
            this.cmbHistorySize.Name = "cmbHistorySize";
            this.cmbHistorySize.SelectedIndex = -1;
            this.cmbHistorySize.Size = new System.Drawing.Size(245, 18);
            this.cmbHistorySize.TabIndex = 1;
            this.cmbHistorySize.Value = "";
            // 
            // label3
            // 
            this.label3.DrawBorder = false;
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.Location = new System.Drawing.Point(19, 106);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(158, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "~2686_Short";
            // 
            // chkColapse
            // 
            this.chkColapse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkColapse.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkColapse.Location = new System.Drawing.Point(19, 56);
            this.chkColapse.Name = "chkColapse";
            this.chkColapse.Size = new System.Drawing.Size(120, 18);
            this.chkColapse.TabIndex = 0;
            this.chkColapse.Text = "~2685_Check";
            // 
            // tabStorage
            // 
            this.tabStorage.BackColor = System.Drawing.Color.White;
            this.tabStorage.Controls.Add(this.label8);
            this.tabStorage.Controls.Add(this.cmbStorageExt);
            this.tabStorage.Controls.Add(this.chkStorageExt);
            this.tabStorage.Location = new System.Drawing.Point(4, 25);
            this.tabStorage.Name = "tabStorage";
            this.tabStorage.Padding = new System.Windows.Forms.Padding(3);
            this.tabStorage.Size = new System.Drawing.Size(464, 358);
            this.tabStorage.TabIndex = 1;
            this.tabStorage.Text = "~OrStorage";
            // 
            // label8
            // 
            this.label8.DrawBorder = false;
            this.label8.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label8.Location = new System.Drawing.Point(19, 19);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(426, 30);
            this.label8.TabIndex = 6;
            this.label8.Text = "~2697";
            // 
            // cmbStorageExt
            // 
            this.cmbStorageExt.BackColor = System.Drawing.Color.Transparent;
            this.cmbStorageExt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStorageExt.Location = new System.Drawing.Point(200, 54);
            this.cmbStorageExt.Name = "cmbStorageExt";
            this.cmbStorageExt.SelectedIndex = -1;
            this.cmbStorageExt.Size = new System.Drawing.Size(245, 18);
            this.cmbStorageExt.TabIndex = 2;
            this.cmbStorageExt.Value = "";
            // 
            // chkStorageExt
            // 
            this.chkStorageExt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkStorageExt.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkStorageExt.Location = new System.Drawing.Point(19, 54);
            this.chkStorageExt.Name = "chkStorageExt";
            this.chkStorageExt.Size = new System.Drawing.Size(78, 18);
            this.chkStorageExt.TabIndex = 1;
            this.chkStorageExt.Text = "~2715";
            this.chkStorageExt.CheckedChanged += new System.EventHandler(this.chkStorageExt_CheckedChanged);
            // 
            // tabSchema
            // 
            this.tabSchema.BackColor = System.Drawing.Color.White;
            this.tabSchema.Controls.Add(this.preciseLabel2);
            this.tabSchema.Controls.Add(this.label18);
            this.tabSchema.Controls.Add(this.label16);
            this.tabSchema.Controls.Add(this.btnBrowseTablespace);
            this.tabSchema.Controls.Add(this.cmbTmpTablespace);
            this.tabSchema.Controls.Add(this.cmbTablespace);
            this.tabSchema.Controls.Add(this.txtDir);
            this.tabSchema.Controls.Add(this.txtDataFile);
            this.tabSchema.Controls.Add(this.txtTmpDatafile);
            this.tabSchema.Controls.Add(this.label7);
            this.tabSchema.Controls.Add(this.label6);
            this.tabSchema.Controls.Add(this.label5);
            this.tabSchema.Controls.Add(this.label4);
            this.tabSchema.Location = new System.Drawing.Point(4, 25);
            this.tabSchema.Name = "tabSchema";
            this.tabSchema.Padding = new System.Windows.Forms.Padding(3);
            this.tabSchema.Size = new System.Drawing.Size(464, 358);
            this.tabSchema.TabIndex = 2;
            this.tabSchema.Text = "~OrSchema";
            // 
            // preciseLabel2
            // 
            this.preciseLabel2.DrawBorder = false;
            this.preciseLabel2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel2.Location = new System.Drawing.Point(19, 144);
            this.preciseLabel2.Name = "preciseLabel2";
            this.preciseLabel2.Size = new System.Drawing.Size(426, 45);
            this.preciseLabel2.TabIndex = 17;
            this.preciseLabel2.Text = "~2827";
            // 
            // label18
            // 
            this.label18.DrawBorder = false;
            this.label18.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label18.Location = new System.Drawing.Point(19, 44);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(175, 14);
            this.label18.TabIndex = 16;
            this.label18.Text = "~2823";
            // 
            // label16
            // 
            this.label16.DrawBorder = false;
            this.label16.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label16.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label16.Location = new System.Drawing.Point(19, 19);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(426, 15);
            this.label16.TabIndex = 15;
            this.label16.Text = "~AdvancedOracleDialogSchemaTabDesc";
            // 
            // btnBrowseTablespace
            // 
            this.btnBrowseTablespace.AllowResize = true;
            this.btnBrowseTablespace.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseTablespace.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseTablespace.BackgroundImage")));
            this.btnBrowseTablespace.FlatAppearance.BorderSize = 0;
            this.btnBrowseTablespace.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseTablespace.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowseTablespace.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseTablespace.Location = new System.Drawing.Point(418, 196);
            this.btnBrowseTablespace.Name = "btnBrowseTablespace";
            this.btnBrowseTablespace.Size = new System.Drawing.Size(27, 18);
            this.btnBrowseTablespace.TabIndex = 5;
            this.btnBrowseTablespace.Text = "...";
            this.btnBrowseTablespace.UseVisualStyleBackColor = false;
            this.btnBrowseTablespace.Click += new System.EventHandler(this.btnBrowseTablespace_Click);
            // 
            // cmbTmpTablespace
            // 
            this.cmbTmpTablespace.BackColor = System.Drawing.Color.Transparent;
            this.cmbTmpTablespace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbTmpTablespace.Location = new System.Drawing.Point(200, 94);
            this.cmbTmpTablespace.Name = "cmbTmpTablespace";
            this.cmbTmpTablespace.SelectedIndex = -1;
            this.cmbTmpTablespace.Size = new System.Drawing.Size(245, 18);
            this.cmbTmpTablespace.TabIndex = 2;
            this.cmbTmpTablespace.Value = "";
            this.cmbTmpTablespace.TextChanged += new System.EventHandler(this.cmbTmpTablespace_TextChanged);
            this.cmbTmpTablespace.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbTmpTablespace_KeyPress);
            // 
            // cmbTablespace
            // 
            this.cmbTablespace.BackColor = System.Drawing.Color.Transparent;
            this.cmbTablespace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbTablespace.Location = new System.Drawing.Point(200, 44);
            this.cmbTablespace.Name = "cmbTablespace";
            this.cmbTablespace.SelectedIndex = -1;
            this.cmbTablespace.Size = new System.Drawing.Size(245, 18);
            this.cmbTablespace.TabIndex = 0;
            this.cmbTablespace.Value = "";
            this.cmbTablespace.TextChanged += new System.EventHandler(this.cmbTablespace_TextChanged);
            this.cmbTablespace.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbTablespace_KeyPress);
            // 
            // txtDir
            // 
            this.txtDir.BackColor = System.Drawing.Color.White;
            this.txtDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDir.DrawBorder = true;
            this.txtDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDir.ForeColor = System.Drawing.Color.White;
            this.txtDir.Location = new System.Drawing.Point(200, 196);
            this.txtDir.MaxLength = 32767;
            this.txtDir.Name = "txtDir";
            this.txtDir.PasswordChar = '\0';
            this.txtDir.SelectionLength = 0;
            this.txtDir.SelectionStart = 0;
            this.txtDir.Size = new System.Drawing.Size(209, 18);
            this.txtDir.TabIndex = 4;
            // 
            // txtDataFile
            // 
            this.txtDataFile.BackColor = System.Drawing.Color.White;
            this.txtDataFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataFile.DrawBorder = true;
            this.txtDataFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataFile.ForeColor = System.Drawing.Color.White;
            this.txtDataFile.Location = new System.Drawing.Point(200, 69);
            this.txtDataFile.MaxLength = 32767;
            this.txtDataFile.Name = "txtDataFile";
            this.txtDataFile.PasswordChar = '\0';
            this.txtDataFile.SelectionLength = 0;
            this.txtDataFile.SelectionStart = 0;
            this.txtDataFile.Size = new System.Drawing.Size(245, 18);
            this.txtDataFile.TabIndex = 1;
            // 
            // txtTmpDatafile
            // 
            this.txtTmpDatafile.BackColor = System.Drawing.Color.White;
            this.txtTmpDatafile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtTmpDatafile.DrawBorder = true;
            this.txtTmpDatafile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtTmpDatafile.ForeColor = System.Drawing.Color.White;
            this.txtTmpDatafile.Location = new System.Drawing.Point(200, 119);
            this.txtTmpDatafile.MaxLength = 32767;
            this.txtTmpDatafile.Name = "txtTmpDatafile";
            this.txtTmpDatafile.PasswordChar = '\0';
            this.txtTmpDatafile.SelectionLength = 0;
            this.txtTmpDatafile.SelectionStart = 0;
            this.txtTmpDatafile.Size = new System.Drawing.Size(245, 18);
            this.txtTmpDatafile.TabIndex = 3;
            // 
            // label7
            // 
            this.label7.DrawBorder = false;
            this.label7.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label7.Location = new System.Drawing.Point(19, 69);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(175, 14);
            this.label7.TabIndex = 6;
            this.label7.Text = "~2824";
            // 
            // label6
            // 
            this.label6.DrawBorder = false;
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.Location = new System.Drawing.Point(19, 94);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(175, 14);
            this.label6.TabIndex = 5;
            this.label6.Text = "~2825";
            // 
            // label5
            // 
            this.label5.DrawBorder = false;
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.Location = new System.Drawing.Point(19, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(175, 14);
            this.label5.TabIndex = 4;
            this.label5.Text = "~2826";
            // 
            // label4
            // 
            this.label4.DrawBorder = false;
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.Location = new System.Drawing.Point(19, 196);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(175, 14);
            this.label4.TabIndex = 3;
            this.label4.Text = "~2827_Short";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.DrawBorder = false;
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.Location = new System.Drawing.Point(9, 125);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "~2823";
            // 
            // tabRAC
            // 
            this.tabRAC.BackColor = System.Drawing.Color.White;
            this.tabRAC.Controls.Add(this.label17);
            this.tabRAC.Controls.Add(this.label12);
            this.tabRAC.Controls.Add(this.cmbRAC);
            this.tabRAC.Location = new System.Drawing.Point(4, 25);
            this.tabRAC.Name = "tabRAC";
            this.tabRAC.Padding = new System.Windows.Forms.Padding(3);
            this.tabRAC.Size = new System.Drawing.Size(464, 358);
            this.tabRAC.TabIndex = 3;
            this.tabRAC.Text = "~OrRac";
            // 
            // label17
            // 
            this.label17.DrawBorder = false;
            this.label17.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label17.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label17.Location = new System.Drawing.Point(19, 19);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(426, 14);
            this.label17.TabIndex = 16;
            this.label17.Text = "~AdvancedOracleDialogRACTabDesc";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.DrawBorder = false;
            this.label12.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label12.Location = new System.Drawing.Point(19, 44);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(40, 14);
            this.label12.TabIndex = 1;
            this.label12.Text = "~2708";
            // 
            // cmbRAC
            // 
            this.cmbRAC.BackColor = System.Drawing.Color.Transparent;
            this.cmbRAC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbRAC.Location = new System.Drawing.Point(200, 44);
            this.cmbRAC.Name = "cmbRAC";
            this.cmbRAC.SelectedIndex = -1;
            this.cmbRAC.Size = new System.Drawing.Size(245, 18);
            this.cmbRAC.TabIndex = 0;
            this.cmbRAC.Value = "";
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Text = "~MainInstallerTitle";
            this.Load += new System.EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabSettings.ResumeLayout(false);
            this.tabSettings.PerformLayout();
            this.tabStorage.ResumeLayout(false);
            this.tabSchema.ResumeLayout(false);
            this.tabRAC.ResumeLayout(false);
            this.tabRAC.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The base receives the setup names for the SAP interpoint fields.
		/// AddPeoplesoftToInterpointTab must run before SetSetupNames, which assigns
		/// chkPeopleSoft.SetupName.
		/// </summary>
		public dlgAdvanced(string serverName, clsBaseApptierWizard Wizard) :
            base(GeneralTab.GeneralTabMode.ALL,
            Wizard, 
            "install-sap-inter-point",
            "oracle-sap-system-name", 
            "oracle-sap-default-application-server", 
            "oracle-sap-system-number",
            "oracle-sap-user", 
            "oracle-sap-encrypted-password", 
            "oracle-sap-client-id")
        {
            InitializeComponent();

            // Tablespace names: a letter, then up to 29 letters, digits, '$', '#' or '_', so 1 to
            // 30 characters in all.
            cmbTmpTablespace.SetMaskRegularExpression(@"^[A-Za-z][A-Za-z0-9$#_]{0,29}$");
            cmbTablespace.SetMaskRegularExpression(@"^[A-Za-z][A-Za-z0-9$#_]{0,29}$");

            // File names: a letter or digit followed by at least one more allowed character, so
            // "PERF.dbf" matches and a single character does not.
            txtDataFile.SetMaskRegularExpression(@"^[A-Za-z0-9][A-Za-z0-9$#_.]+$");
            txtTmpDatafile.SetMaskRegularExpression(@"^[A-Za-z0-9][A-Za-z0-9$#_.]+$");

            m_wizard = Wizard;
            browseServerName = serverName;

			com.precise.shared.resource.clsResource.TranslateControls(Controls);
            Text = com.precise.shared.resource.clsResource.GetRes("117Title");
            
			// With DialogResult None, clicking OK does not close the form; only a successful
			// callback sets DialogResult.OK.
			btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            // The four text boxes registered below are checked on OK and whenever the user leaves
            // a tab.
            m_validation = new com.precise.shared.BaseControls.PreciseValidation();

			AddPeoplesoftToInterpointTab();
            SetSetupNames();

            m_validation.SetControl(txtDataFile);
            m_validation.SetControl(txtDir);
            m_validation.SetControl(txtPort);
            m_validation.SetControl(txtTmpDatafile);
            
            btnAdd.Text = "";
            btnAdd.SetImagePrefix("right_");

            // Accepts 1 to 65535 with no leading zero: "65535" matches the first alternative,
            // while "65536", "0" and "080" match none.
            txtPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
		}

		private void SetSetupNames()
		{
			cmbTablespace.SetupName		= "oracle-tablespace-name";
			cmbTmpTablespace.SetupName	= "oracle-tablespace-temp-name";
			txtDataFile.SetupName		= "oracle-tablespace-file";
			txtTmpDatafile.SetupName	= "oracle-tablespace-temp-file";
			txtDir.SetupName			= "oracle-tablespaces-folder";
			chkPeopleSoft.SetupName		= "install-psoft-extension";
			cmbStorageExt.SetupName		= "install-storage-type";
			cmbStorageExt.UseDisplayExtention = true;
			chkColapse.SetupName		= "oracle-collapse-statements";
			cmbHistorySize.SetupName	= "oracle-history-size";
			cmbHistorySize.UseDisplayExtention = true;
			chkNetwork.SetupName		= "install-network";
			lvPorts.SetupName			= "network-ports";
			cmbRAC.SetupName			= "oracle-cluster-name";
		}

		/// <summary>
		/// Added at run time because the interpoint tab belongs to the base dialog; the texts come
		/// straight from resources.
		/// </summary>
		private void AddPeoplesoftToInterpointTab()
		{
			com.precise.shared.BaseControls.PreciseLabel lbBaseComputerName = new com.precise.shared.BaseControls.PreciseLabel();
			getInterpointTab().Add(lbBaseComputerName);
			lbBaseComputerName.Location = new System.Drawing.Point(19, 19);
			lbBaseComputerName.Size = new System.Drawing.Size(436, 31);
			lbBaseComputerName.Text = com.precise.shared.resource.clsResource.GetRes("3257_OR");
			lbBaseComputerName.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;

			chkPeopleSoft = new com.precise.shared.BaseControls.PreciseCheckbox();
			getInterpointTab().Add(chkPeopleSoft);
			chkPeopleSoft.Location = new System.Drawing.Point(11, 295);
			chkPeopleSoft.Name = "chkPeopleSoft";
			chkPeopleSoft.Text = com.precise.shared.resource.clsResource.GetRes("3258");
			chkPeopleSoft.Size = new System.Drawing.Size(436, 18);
		}

		/// <summary>
		/// Help parameters are set first, then the controls are filled from strAdvancedResponse.
		/// </summary>
		private void dlgAdvanced_Load(object sender, System.EventArgs e)
		{
            initHelpParams(m_wizard.strSrcFilesPath, "OR_advanced" );
			FillElements();
		}

		/// <summary>
		/// Adds every field this dialog reads, including the cluster-type field that has no
		/// control, so a response to this request can feed FillElements.
		/// </summary>
		public void UpdateGetRequest(SetupRequest request)
		{
			GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.ALL);
			getInterpointTab().UpdateGetRequest(request);

			request.AddRequiredField(chkPeopleSoft);
			request.AddRequiredField(cmbStorageExt);
			request.AddRequiredField(chkColapse);
			request.AddRequiredField(cmbHistorySize);
			request.AddRequiredField(chkNetwork);
			request.AddRequiredField(lvPorts);
            request.AddRequiredField(ADVANCE_DIALOG_DETECTED_ORACLE_CLUSTER_TYPE);
            request.AddRequiredField(cmbRAC);
			request.AddRequiredField(txtDir);
			request.AddRequiredField(txtDataFile);
			request.AddRequiredField(cmbTablespace);
			request.AddRequiredField(txtTmpDatafile);
			request.AddRequiredField(cmbTmpTablespace);
		}

		/// <summary>
		/// Tablespace combos are filled before the data file boxes, so any TextChanged raised while
		/// filling the combos is overwritten by the stored file names. SelectedIndex -1 means the
		/// name is not in the list, which makes it a new tablespace whose file must be entered.
		/// </summary>
		private void FillElements()
		{
			if(strAdvancedResponse == null || strAdvancedResponse == "")
				return;

			XmlDocument doc	= new XmlDocument();
			doc.LoadXml(strAdvancedResponse);
			
			clsBaseApptierWizard.Fill(doc, cmbTablespace);
			clsBaseApptierWizard.Fill(doc, cmbTmpTablespace);
			clsBaseApptierWizard.Fill(doc, txtDataFile);
			clsBaseApptierWizard.Fill(doc, txtTmpDatafile);
			clsBaseApptierWizard.Fill(doc, txtDir);
			
			txtDataFile.Enabled		= (cmbTablespace.SelectedIndex == -1);
			txtTmpDatafile.Enabled	= (cmbTmpTablespace.SelectedIndex == -1);
			
			EnableTableSpaceFolder();

			clsBaseApptierWizard.Fill(doc, chkPeopleSoft);
			clsBaseApptierWizard.Fill(doc, cmbStorageExt);
			// A storage type that comes back selected turns the checkbox on; nothing here turns it
			// off.
			if ( cmbStorageExt.SelectedIndex != -1 )
			{
				chkStorageExt.Checked = true;
			}
			EnableStorageSection(chkStorageExt.Checked);

			getInterpointTab().Fill(doc);

			clsBaseApptierWizard.Fill(doc, chkColapse);
			clsBaseApptierWizard.Fill(doc, cmbHistorySize);
			clsBaseApptierWizard.Fill(doc, chkNetwork);
			
			clsBaseApptierWizard.Fill(doc, lvPorts, clsBaseApptierWizard.ListType.PARAM_NAME, "port");
			EnableNetworkControls(chkNetwork.Checked);

			getGeneralTab().Fill(doc);
			// Runs only after the general and interpoint tabs are both filled, so it works on the
			// loaded values.
			getInterpointTab().InterpointTabLogic();

			clsBaseApptierWizard.Fill(doc, cmbRAC);

            SetupResponse SE = new SetupResponse(strAdvancedResponse);
            string serverType = SE.GetSelectedValue(ADVANCE_DIALOG_DETECTED_ORACLE_CLUSTER_TYPE);
            // Any other value, or a missing one, keeps the RAC tab. Once removed, the tab does not
            // come back while the dialog is open.
            if (serverType != null && serverType == "SA" )
            {
                AdvancedTab.TabPages.Remove(tabRAC);
            }
		}

		/// <summary>
		/// Sends the current network checkbox value and asks for the port list. The progress
		/// display stays on until GetNetworkPortsCallback turns it off.
		/// </summary>
		private void SendGetNetworkPortsRequest()
		{
			SetupRequest request = new SetupRequest("apptier-get-ports");
			request.AddParameter(chkNetwork);
			request.AddRequiredField(lvPorts);
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetNetworkPortsCallback, Wizard.SessionID, "",this);
		}
		
		/// <summary>
		/// The list is cleared first, so the server's ports replace, not extend, the ones already
		/// shown.
		/// </summary>
		private void GetNetworkPortsCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
			lvPorts.Items.Clear();
			clsBaseApptierWizard.Fill(doc, lvPorts, clsBaseApptierWizard.ListType.PARAM_NAME, "port");
		}
		
		private void EnableNetworkControls(bool bEnable)
		{
			txtPort.Enabled = bEnable;
			btnAdd.Enabled  = bEnable;
			btnRemove.Enabled = bEnable;
			lvPorts.Enabled	= bEnable;
		}

		/// <summary>
		/// Exact, case-sensitive text match. btnAdd_Click normalizes numbers before calling it, so
		/// "80" and " 80" cannot both end up in the list.
		/// </summary>
		private bool ItemExistInListView(string strToFind, ListView.ListViewItemCollection lstColl)
		{
			for(int i=0; i < lstColl.Count; i++)
			{
				if(strToFind == lstColl[i].Text)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A folder is needed only when at least one tablespace is new. For example, if both names
		/// are picked from their lists, the folder is disabled and cleared. If cmbTablespace itself
		/// is disabled, only the browse button changes and txtDir keeps its text.
		/// </summary>
		private void EnableTableSpaceFolder()
		{
            if (!cmbTablespace.Enabled)
            {
                btnBrowseTablespace.Enabled = false;
                return;
            }

			bool bEnable = (cmbTablespace.SelectedIndex == -1 || 
				            cmbTmpTablespace.SelectedIndex == -1);
			txtDir.Enabled = bEnable;
			btnBrowseTablespace.Enabled = bEnable;
			if(!bEnable)
			{
				txtDir.Text = "";
			}
		}

		/// <summary>
		/// The request string comes from BuilAdvanceRequest; SetAdvancedCallBackFunc handles the
		/// reply.
		/// </summary>
		private void SendAdvanceRequest(string strRequest)
		{
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(strRequest, true, SetAdvancedCallBackFunc, Wizard.SessionID, "",this);
		}

		/// <summary>
		/// The OK popup type and the "verify-advanced" field go with the request. The general and
		/// interpoint tabs add their own parameters before this dialog's fields.
		/// </summary>
		private string BuilAdvanceRequest()
		{
			SetupRequest request = new SetupRequest("apptier-set-advanced");
			request.SetPopup(SetupRequest.PopupType.OK);
			request.AddRequiredField("verify-advanced");
			getGeneralTab().UpdateSetRequest(request);

			getInterpointTab().UpdateRequest(request);

			request.AddParameter(cmbTablespace);
			request.AddParameter(txtDataFile);
			request.AddParameter(cmbTmpTablespace);
			request.AddParameter(txtTmpDatafile);
			request.AddParameter(txtDir);
			request.AddParameter(cmbRAC);
			request.AddParameter(chkColapse);
			request.AddParameter(cmbHistorySize);
			request.AddParameter(chkNetwork);
			request.AddParameter(chkPeopleSoft);
			
			request.AddParameterComplex(lvPorts, "port");

			// An empty value is still sent when storage is unchecked or nothing is selected, so
			// the setting is cleared explicitly rather than left out.
			string strStorageExt = "";
			if(chkStorageExt.Checked && cmbStorageExt.SelectedItem != null)
			{
				strStorageExt = cmbStorageExt.Value;
			}
			request.AddParameter(cmbStorageExt.SetupName, strStorageExt);

			return request.GetData();
		}

		/// <summary>
		/// Any state other than RESPONSE_OK leaves the dialog open so the user can correct the
		/// values.
		/// </summary>
		private void SetAdvancedCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
			if(State == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}

		private void EnableStorageSection(bool bEnable)
		{
			cmbStorageExt.Enabled = bEnable;
		}

        #region Event Handlers

        /// <summary>
        /// TryParse followed by ToString normalizes the text, e.g. " 443" becomes "443", before the
        /// duplicate check. The box is cleared even when nothing is added.
        /// </summary>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // add only valid ports
            if (txtPort.Text != "")
            {
                int portNum1;
                if (int.TryParse(txtPort.Text, out portNum1))
                {
                    // add only non existing ports
                    string strPortName = portNum1.ToString();
                    if (!ItemExistInListView(strPortName, lvPorts.Items))
                    {
                        ListViewItem item1 = new ListViewItem();
                        item1.Text = strPortName;
                        lvPorts.Items.Add(item1);
                    }
                }
            }
            txtPort.Text = "";
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Always removes index 0, because each removal shrinks SelectedItems; indexing forward
            // would skip items.
            while (lvPorts.SelectedItems.Count > 0)
            {
                lvPorts.Items.Remove(lvPorts.SelectedItems[0]);
            }
        }

        /// <summary>
        /// Each change to a typed name rewrites the proposed file name, overwriting any manual
        /// edit. Picking an existing tablespace clears and disables the file box because that
        /// tablespace already has its files.
        /// </summary>
        private void cmbTablespace_TextChanged(object sender, EventArgs e)
        {
            // set default suffixx
            if (cmbTablespace.SelectedIndex == -1)
            {
                txtDataFile.Enabled = true;
                txtDataFile.Text = cmbTablespace.Text + DATAFILESUFFIX;
            }
            else
            {
                txtDataFile.Text = "";
                txtDataFile.Enabled = false;
            }

            EnableTableSpaceFolder();
        }

        /// <summary>
        /// Same rule as cmbTablespace_TextChanged, applied to the temporary tablespace and its data
        /// file.
        /// </summary>
        private void cmbTmpTablespace_TextChanged(object sender, EventArgs e)
        {
            if (cmbTmpTablespace.SelectedIndex == -1)
            {
                txtTmpDatafile.Enabled = true;
                txtTmpDatafile.Text = cmbTmpTablespace.Text + DATAFILESUFFIX;
            }
            else
            {
                txtTmpDatafile.Text = "";
                txtTmpDatafile.Enabled = false;
            }

            EnableTableSpaceFolder();
        }

        #endregion

        #region Check Box Event Handlers

		/// <summary>
		/// Checking the box reloads the ports from the server; unchecking only disables the
		/// controls and keeps the list.
		/// </summary>
		private void chkNetwork_CheckedChanged(object sender, EventArgs e)
		{
			EnableNetworkControls(chkNetwork.Checked);
			if(chkNetwork.Checked)
			{
				SendGetNetworkPortsRequest();
			}
		}

        #endregion

        /// <summary>
        /// Selecting everything on entry lets a keyboard user type over the old port at once.
        /// </summary>
        private void txtPort_Enter(object sender, EventArgs e)
        {
            txtPort.Focus();
            txtPort.SelectAll();
        }

        /// <summary>
        /// A mouse click would otherwise put the caret where the user clicked and undo the
        /// selection made on Enter, so the first click selects everything again.
        /// </summary>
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

        private void chkStorageExt_CheckedChanged(object sender, EventArgs e)
        {
            EnableStorageSection(chkStorageExt.Checked);
        }

		#region Button Event Handlers

		/// <summary>
		/// Checks run in order: the visible tab, then the registered validators, then the request
		/// is sent. The form stays open until the callback runs.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (!isScreenValid(AdvancedTab.SelectedTab.Name))
				return; //can't exit

			if (!m_validation.Validate())
			{
				return;
			}

			string strResult = BuilAdvanceRequest();
			SendAdvanceRequest(strResult);
		}

        /// <summary>
        /// The browser opens at the current folder text. Whatever Result holds after it closes
        /// replaces txtDir.Text.
        /// </summary>
        private void btnBrowseTablespace_Click(object sender, EventArgs e)
        {
            com.precise.shared.I3BrowserDialog.BrowserDialog browser = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
            int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, m_wizard);
            browser.ConnectToBA(proxyId, browseServerName, Wizard.ProgressRequest.StrOpenConnection, txtDir.Text, false, "");
            browser.ShowDialog();
            txtDir.Text = browser.Result;
        }

		#endregion

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // The single '|' evaluates both checks, so the validators run even when the screen
            // check has already failed. Setting Cancel keeps the user on the tab.
            if (!isScreenValid(e.TabPage.Name) | !m_validation.Validate())
            {
                e.Cancel = true;
            }
        }

        private void cmbTablespace_KeyPress(object sender, KeyPressEventArgs e)
        {
            // tablespace name can't include '-'
            if (e.KeyChar == '-') e.Handled = true;
        }

        /// <summary>
        /// Same rule as the main tablespace: the key is swallowed before it reaches the text.
        /// </summary>
        private void cmbTmpTablespace_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '-') e.Handled = true;
        }
	}
}
