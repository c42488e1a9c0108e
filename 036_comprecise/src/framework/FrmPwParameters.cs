/*
 * Collects connection settings for a SQL Server repository database: login credentials (SQL or OS
 * login, with the domain field shown only for OS login), instance, database name, and data and log
 * paths. The constructor wires events and sets the layout from the login type. OnLoad then either
 * fills fields from values passed to setDefaults and queries the server for databases, or restores
 * values from InstallParameters. Discovery goes through
 * ADInstallerServices.discoverSQLInstanceDetails, and its XML is kept in ResponseDiscoverDatabase,
 * which fillScreenByDatabase reads to fill or lock the path fields. On OK the fields are validated
 * and the login is checked by a fresh discovery call; only on success are values written to
 * InstallParameters.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;

using com.precise.framework;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.utils;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.logger;
using com.precise.shared;

namespace com.precise.framework
{
	public class FrmPwParameters :	APM_BaseDialog
	{
		public const string STEP_NAME="FrmFrameworkAdvancedWin";

		/// <summary>
		/// Resource keys, not values. The login type given to the constructor is compared with the
		/// translated text of these keys, so callers must pass that translated text.
		/// </summary>
		private const string AUTHENTICATION_SQL = "AUTHENTICATION_SQL";
		private const string AUTHENTICATION_NT = "AUTHENTICATION_NT";

        private PreciseLabel lblPmdbDesc;
        private PreciseLabel lbl3202;
        private PreciseCombo cmbInstance;
		private PreciseTextBox I3EditPass;
		private PreciseTextBox I3EditDomain;
		private PreciseTextBox I3EditUser;
		private PreciseLabel LblPass;
		private PreciseLabel LblDomain;
		private PreciseLabel LblUser;
		private PreciseLabel labelLoginDesc;
		private PreciseLabel label6;
		private PreciseTextBox txtLogPath;
		private PreciseTextBox txtDataPath;
		private PreciseLabel label5;
		private PreciseLabel label4;
		protected PreciseCombo I3ComboDatabase;
		private PreciseLabel label1;
		private PreciseLabel LblText;

		const string NODE_INSTANCE	 ="instance-name";
		const string NODE_DATABASE	 ="database";
		/// <summary>
		/// The database node name and the prefix and suffix combine into row paths such as
		/// "//responses/response/database/detected/rowset/row". NODE_ELEMENT names a child read
		/// from each matched row.
		/// </summary>
		const string NODE_SERVER		="server-name";
		const string NODE_ELEMENT		="case-sensitive";
		public const string ELEMENTPREFIX ="//responses/response/";
		public const string ELEMENTSUFFIX ="/detected/rowset/row";

		#region Visual Inheritance properties

		#region Properties
		public APM_BaseWizard Wizard;

		/// <summary>
		/// Selects the OnLoad branch: defaults plus live discovery when true, values restored from
		/// InstallParameters when false.
		/// </summary>
		private bool m_firstLoadDialog = true;
		
		#endregion

		private PreciseValidation m_validation;

		/// <summary>
		/// Set by setDefaults and read only in the first-load branch of OnLoad, so setDefaults must
		/// run before the dialog loads.
		/// </summary>
		private string m_defaultInstance;	
		private string m_defaultUser;	
		private string m_defaultPassword;	
		private string m_defaultDomain;	

		/// <summary>
		/// Holds the latest discovery response. verifyLogin and FillComboDatabase replace it, and
		/// it becomes null when the discovery call throws.
		/// </summary>
		private XmlDocument ResponseDiscoverDatabase;		

		/// <summary>
		/// Database name for which the case-sensitivity warning was last shown. It is reset to ""
		/// after each refill so the warning can appear again.
		/// </summary>
		private string m_previousDabase;
		/// <summary>
		/// Instance text at the time databases were last fetched. setDataPath writes paths only
		/// while the instance still matches it.
		/// </summary>
		private string m_instanceOnDetection;

		private string m_loginType;

		/// <summary>
		/// Stays false until OnLoad finishes, so TextChanged events raised by OnLoad's own
		/// programmatic sets do not trigger a refresh.
		/// </summary>
		private bool m_loadDone = false;
		
		#endregion

		#region construction

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.lblPmdbDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl3202 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditDomain = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblDomain = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelLoginDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtLogPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtDataPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3ComboDatabase = new com.precise.shared.BaseControls.PreciseCombo();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblText = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 514);
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 514);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 514);
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.label6);
            this.panelContainer.Controls.Add(this.txtLogPath);
            this.panelContainer.Controls.Add(this.txtDataPath);
            this.panelContainer.Controls.Add(this.label5);
            this.panelContainer.Controls.Add(this.label4);
            this.panelContainer.Controls.Add(this.I3ComboDatabase);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Controls.Add(this.LblText);
            this.panelContainer.Controls.Add(this.labelLoginDesc);
            this.panelContainer.Controls.Add(this.LblPass);
            this.panelContainer.Controls.Add(this.LblDomain);
            this.panelContainer.Controls.Add(this.LblUser);
            this.panelContainer.Controls.Add(this.I3EditPass);
            this.panelContainer.Controls.Add(this.I3EditDomain);
            this.panelContainer.Controls.Add(this.I3EditUser);
            this.panelContainer.Controls.Add(this.lblPmdbDesc);
            this.panelContainer.Controls.Add(this.lbl3202);
            this.panelContainer.Controls.Add(this.cmbInstance);
            this.panelContainer.Location = new System.Drawing.Point(0, 52);
            this.panelContainer.Size = new System.Drawing.Size(478, 422);
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 12);
            this.lblTitle.Size = new System.Drawing.Size(104, 14);
            this.lblTitle.Text = "PMDB Properties";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 492);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Location = new System.Drawing.Point(0, 40);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(480, 52);
            // 
            // lblPmdbDesc
            // 
            this.lblPmdbDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblPmdbDesc.DoGotFocus = false;
            this.lblPmdbDesc.DrawBorder = false;
            this.lblPmdbDesc.EnableChangeColor = false;
            this.lblPmdbDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPmdbDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblPmdbDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblPmdbDesc.Location = new System.Drawing.Point(12, 28);
            this.lblPmdbDesc.Name = "lblPmdbDesc";
            this.lblPmdbDesc.ShowFocus = true;
            this.lblPmdbDesc.Size = new System.Drawing.Size(456, 16);
            this.lblPmdbDesc.TabIndex = 122;
            this.lblPmdbDesc.TabStop = false;
            this.lblPmdbDesc.Text = "~3010";
            // 
            // lbl3202
            // 
            this.lbl3202.BackColor = System.Drawing.Color.Transparent;
            this.lbl3202.DoGotFocus = false;
            this.lbl3202.DrawBorder = false;
            this.lbl3202.EnableChangeColor = false;
            this.lbl3202.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3202.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3202.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3202.Location = new System.Drawing.Point(12, 50);
            this.lbl3202.Name = "lbl3202";
            this.lbl3202.ShowFocus = true;
            this.lbl3202.Size = new System.Drawing.Size(159, 18);
            this.lbl3202.TabIndex = 121;
            this.lbl3202.TabStop = false;
            this.lbl3202.Text = "~773";
            // 
            // cmbInstance
            // 
            this.cmbInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbInstance.DroppedDown = false;
            this.cmbInstance.Location = new System.Drawing.Point(192, 49);
            this.cmbInstance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbInstance.Name = "cmbInstance";
            this.cmbInstance.SelectedIndex = -1;
            this.cmbInstance.Size = new System.Drawing.Size(273, 18);
            this.cmbInstance.TabIndex = 120;
            this.cmbInstance.Value = "";
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(192, 149);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(273, 18);
            this.I3EditPass.TabIndex = 127;
            // 
            // I3EditDomain
            // 
            this.I3EditDomain.BackColor = System.Drawing.Color.White;
            this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDomain.DoGotFocus = false;
            this.I3EditDomain.DrawBorder = true;
            this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDomain.ForeColor = System.Drawing.Color.White;
            this.I3EditDomain.Location = new System.Drawing.Point(192, 174);
            this.I3EditDomain.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditDomain.MaxLength = 32767;
            this.I3EditDomain.Name = "I3EditDomain";
            this.I3EditDomain.PasswordChar = '\0';
            this.I3EditDomain.SelectionLength = 0;
            this.I3EditDomain.SelectionStart = 0;
            this.I3EditDomain.Size = new System.Drawing.Size(273, 18);
            this.I3EditDomain.TabIndex = 128;
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(192, 124);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(273, 18);
            this.I3EditUser.TabIndex = 126;
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(12, 145);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(180, 20);
            this.LblPass.TabIndex = 130;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~Password";
            // 
            // LblDomain
            // 
            this.LblDomain.BackColor = System.Drawing.Color.Transparent;
            this.LblDomain.DoGotFocus = false;
            this.LblDomain.DrawBorder = false;
            this.LblDomain.EnableChangeColor = false;
            this.LblDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDomain.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDomain.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDomain.Location = new System.Drawing.Point(12, 170);
            this.LblDomain.Margin = new System.Windows.Forms.Padding(0);
            this.LblDomain.Name = "LblDomain";
            this.LblDomain.ShowFocus = true;
            this.LblDomain.Size = new System.Drawing.Size(180, 20);
            this.LblDomain.TabIndex = 131;
            this.LblDomain.TabStop = false;
            this.LblDomain.Text = "~Domain";
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(12, 120);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(180, 20);
            this.LblUser.TabIndex = 129;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~UserName";
            // 
            // labelLoginDesc
            // 
            this.labelLoginDesc.BackColor = System.Drawing.Color.Transparent;
            this.labelLoginDesc.DoGotFocus = false;
            this.labelLoginDesc.DrawBorder = false;
            this.labelLoginDesc.EnableChangeColor = false;
            this.labelLoginDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelLoginDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelLoginDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelLoginDesc.Location = new System.Drawing.Point(12, 84);
            this.labelLoginDesc.Margin = new System.Windows.Forms.Padding(0);
            this.labelLoginDesc.Name = "labelLoginDesc";
            this.labelLoginDesc.ShowFocus = true;
            this.labelLoginDesc.Size = new System.Drawing.Size(453, 36);
            this.labelLoginDesc.TabIndex = 132;
            this.labelLoginDesc.TabStop = false;
            this.labelLoginDesc.Text = "~717OS";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.EnableChangeColor = false;
            this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label6.Location = new System.Drawing.Point(9, 268);
            this.label6.Margin = new System.Windows.Forms.Padding(0);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(438, 30);
            this.label6.TabIndex = 140;
            this.label6.TabStop = false;
            this.label6.Text = "~DataFileLogFileDesc";
            // 
            // txtLogPath
            // 
            this.txtLogPath.BackColor = System.Drawing.Color.White;
            this.txtLogPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogPath.DoGotFocus = false;
            this.txtLogPath.DrawBorder = true;
            this.txtLogPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogPath.ForeColor = System.Drawing.Color.White;
            this.txtLogPath.Location = new System.Drawing.Point(192, 332);
            this.txtLogPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.txtLogPath.MaxLength = 32767;
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.PasswordChar = '\0';
            this.txtLogPath.SelectionLength = 0;
            this.txtLogPath.SelectionStart = 0;
            this.txtLogPath.Size = new System.Drawing.Size(273, 18);
            this.txtLogPath.TabIndex = 139;
            // 
            // txtDataPath
            // 
            this.txtDataPath.BackColor = System.Drawing.Color.White;
            this.txtDataPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataPath.DoGotFocus = false;
            this.txtDataPath.DrawBorder = true;
            this.txtDataPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataPath.ForeColor = System.Drawing.Color.White;
            this.txtDataPath.Location = new System.Drawing.Point(192, 307);
            this.txtDataPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.txtDataPath.MaxLength = 32767;
            this.txtDataPath.Name = "txtDataPath";
            this.txtDataPath.PasswordChar = '\0';
            this.txtDataPath.SelectionLength = 0;
            this.txtDataPath.SelectionStart = 0;
            this.txtDataPath.Size = new System.Drawing.Size(273, 18);
            this.txtDataPath.TabIndex = 138;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.EnableChangeColor = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(12, 330);
            this.label5.Margin = new System.Windows.Forms.Padding(0);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(180, 20);
            this.label5.TabIndex = 136;
            this.label5.TabStop = false;
            this.label5.Text = "~pwSqlLogPath";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.EnableChangeColor = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(12, 305);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(180, 20);
            this.label4.TabIndex = 137;
            this.label4.TabStop = false;
            this.label4.Text = "~pwSqlDataPath";
            // 
            // I3ComboDatabase
            // 
            this.I3ComboDatabase.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboDatabase.DroppedDown = false;
            this.I3ComboDatabase.Location = new System.Drawing.Point(192, 238);
            this.I3ComboDatabase.Margin = new System.Windows.Forms.Padding(0);
            this.I3ComboDatabase.Name = "I3ComboDatabase";
            this.I3ComboDatabase.SelectedIndex = -1;
            this.I3ComboDatabase.Size = new System.Drawing.Size(273, 18);
            this.I3ComboDatabase.TabIndex = 133;
            this.I3ComboDatabase.Value = "";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(12, 200);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(435, 30);
            this.label1.TabIndex = 135;
            this.label1.TabStop = false;
            this.label1.Text = "~727";
            // 
            // LblText
            // 
            this.LblText.BackColor = System.Drawing.Color.Transparent;
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.EnableChangeColor = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblText.Location = new System.Drawing.Point(12, 237);
            this.LblText.Margin = new System.Windows.Forms.Padding(0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = true;
            this.LblText.Size = new System.Drawing.Size(159, 20);
            this.LblText.TabIndex = 134;
            this.LblText.TabStop = false;
            this.LblText.Text = "~SqlDB";
            // 
            // FrmPwParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 557);
            this.DialogDescription = "PMDB Properties";
            this.MaximumSize = new System.Drawing.Size(710, 751);
            this.MinimumSize = new System.Drawing.Size(486, 229);
            this.Name = "FrmPwParameters";
            this.Text = "PMDB Properties";
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		public FrmPwParameters(string loginType):	base()
		{
			InitializeComponent();

			m_loginType = loginType;

			// With no DialogResult on the button, a click does not close the form by itself.
			// btnOk_Click sets OK only after validation passes.
			btnOk.DialogResult = DialogResult.None;
			btnHelp.Visible = false;

			clsResource.TranslateControls(Controls);
			// The designer leaves PasswordChar as '\0', so masking has to be turned on here.
			I3EditPass.PasswordChar = '*';
			I3EditPass.IsPassword = true;
			ResponseDiscoverDatabase = new XmlDocument();			
			I3ComboDatabase.SelectedIndexChanged				+= new EventHandler(I3ComboDatabase_SelectedIndexChanged);
			I3ComboDatabase.DropDown									+= new EventHandler(I3ComboDatabase_DropDown);
			I3ComboDatabase.TextChanged								+= new EventHandler(I3ComboDatabase_TextChanged);	
			cmbInstance.TextChanged										+= new EventHandler(cmbInstance_TextChanged);	
			cmbInstance.SelectedIndexChanged					+= new EventHandler(cmbInstance_SelectedIndexChanged);	
			btnOk.Click																+= new EventHandler(btnOk_Click);	
			
			// Runs after TranslateControls so the login description it sets is not replaced by the
			// translation pass.
			changeScreenView();

		}

		#region Events Generated

		/// <summary>
		/// Paths shown belong to the previous instance's discovery, so any change to the instance
		/// clears them.
		/// </summary>
		private void cmbInstance_SelectedIndexChanged(object sender, EventArgs e)
		{
			txtDataPath.Text="";
			txtLogPath.Text="";
		}
		
		private void cmbInstance_TextChanged(object sender, EventArgs e)
		{
			txtDataPath.Text="";
			txtLogPath.Text="";
		}
		
		#endregion

		public bool FirstLoadDialog
		{
			get{ return m_firstLoadDialog;}
			set{ m_firstLoadDialog = value;}
		}

		/// <summary>
		/// The validation set is rebuilt on every click so that the domain requirement follows the
		/// login type. Only the credential fields for the active login type are written; the other
		/// set in InstallParameters is left untouched.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// Set validation controls
			setFieldsValidation();
			// Fields validation 
			if(validateData())
			{
				DialogResult= DialogResult.OK;

				if (m_loginType == getNTAuthenticationText())
				{
					InstallParameters.PwSqlOsAuthenticationIsUsed = true;
					InstallParameters.ServiceAuthenticationUser = I3EditUser.Text;
					InstallParameters.ServiceAuthenticationClearPassword = I3EditPass.Text;
					InstallParameters.ServiceAuthenticationDomain = I3EditDomain.Text;
				}
				else
				{
					InstallParameters.PwSqlOsAuthenticationIsUsed =false;
					InstallParameters.PwDbaUser=I3EditUser.Text;				
					InstallParameters.PwDbaPassword=I3EditPass.Text;			
				}
				InstallParameters.InstanceName = cmbInstance.Text;			
				InstallParameters.PwSqlDatabase=I3ComboDatabase.Text;		
				InstallParameters.PwSqlDataPath=txtDataPath.Text;			
				InstallParameters.PwSqlLogPath=txtLogPath.Text;	
			}// if validate		
		}
		
		private void setFieldsValidation()
		{
			m_validation = new PreciseValidation();
			m_validation.SetControl(I3EditUser);	
			m_validation.SetControl(I3EditPass);	
			m_validation.SetControl(cmbInstance);	
			m_validation.SetControl(I3ComboDatabase);	
			m_validation.SetControl(txtDataPath);	
			m_validation.SetControl(txtLogPath);
			if (m_loginType == getNTAuthenticationText())
			{
				m_validation.SetControl(I3EditDomain);	
			}
		}
		
		/// <summary>
		/// Runs in two stages. Field checks come first, and only if they pass does verifyLogin make
		/// the network call, which also replaces ResponseDiscoverDatabase.
		/// </summary>
		private bool validateData()
		{
			if(!m_validation.Validate())
			{
				return false;
			}
			else
				//validate login parameters and get dB list if validation OK
				if(!verifyLogin())
			{
				//fw Sql DB login failed
				string strMessage;
				strMessage = clsResource.GetText("FWmessage22");
				ShowErrorMsg(strMessage);
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null response means discovery threw. In that case
		/// getDiscoverSQLInstanceDetailsResponse has already shown its own error, and validateData
		/// then shows FWmessage22 as well.
		/// </summary>
		private bool verifyLogin()
		{
			ResponseDiscoverDatabase = getDiscoverSQLInstanceDetailsResponse();

			if(ResponseDiscoverDatabase != null)
			{
				clsProgressRequest.ResponseState state;
				state = clsProgressRequest.CheckResponse(ResponseDiscoverDatabase.InnerXml);
				if(state != clsProgressRequest.ResponseState.RESPONSE_OK)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		private void ShowErrorMsg(string strMessage)
		{
			clsMessage oMessage = new clsMessage();
			string strOKBtn = clsResource.GetRes("OK");
			ListView li = new ListView();
			li.Items.Add(strOKBtn, "Ok");
			// Relies on Wizard being assigned before any error can be shown.
			oMessage.Show(strMessage, Wizard.Text, li, MessageBoxExIcon.Error,Wizard);
		}

		private void I3ComboDatabase_DropDown(object sender, EventArgs e)
		{	
			// Closes the native list first. GetDatabase reopens it after the refill, so the user
			// sees the refreshed items.
			I3ComboDatabase.DroppedDown = false;
			GetDatabase();
			fillScreenByDatabase();
		}

		
		private void GetDatabase()
		{
			// A blank instance skips discovery, and the list keeps its current items.
			if(cmbInstance.Text.Trim() != "")
			{
				// The typed text is saved and restored around the refill, because repopulating the
				// items can change the combo text.
				string strOldValue = I3ComboDatabase.Text;	
				FillComboDatabase();
				I3ComboDatabase.DroppedDown  = true; 
				I3ComboDatabase.Text = strOldValue;	
				m_instanceOnDetection = cmbInstance.Text;
			}	
		}
		
		private void FillComboDatabase()
		{
			string pwServerUser ="";		
			string pwServerPassword = ""; 
			string pwHostName = "";		
			string instanceName = ""; 
			string dbUser = ""; 
			string dbPassword = "";


			DisplayCommunicationInProgress(true);
			
			// The values filled in here appear only in the log lines.
			InitializaParams(ref pwServerUser ,ref pwServerPassword,ref pwHostName,ref instanceName ,ref dbUser,ref dbPassword);		
			try
			{
				clsProgressRequest.ResponseState state;

				try
				{	
					clsLogger.log("Calling function ADInstallerServices.discoverSQLInstanceDetails : " + pwHostName+ " , " + pwServerUser + " , " + instanceName + " , " + dbUser, clsLogger.LogLevels.Fine);
					// Pumps pending messages so the progress indicator can paint before the
					// blocking discovery call.
					Application.DoEvents();
					ResponseDiscoverDatabase = getDiscoverSQLInstanceDetailsResponse();
					

					if(ResponseDiscoverDatabase != null)
					{
						state = clsProgressRequest.CheckResponse(ResponseDiscoverDatabase.InnerXml);
						if(state != clsProgressRequest.ResponseState.RESPONSE_OK)
						{
							// A non-OK state is raised as an exception so that it takes the same
							// catch path: log, clear the list, show the message.
							throw new Exception(clsResource.GetText("FWmessage22"));							
						}
						((APM_Wizard)Wizard).FillComboFW(ResponseDiscoverDatabase,I3ComboDatabase,ELEMENTPREFIX + NODE_DATABASE + ELEMENTSUFFIX,NODE_DATABASE,"");	
						m_previousDabase = "";
					}				
				}
				catch (Exception ex)
				{
					clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstanceDetails : " + pwHostName+ " , " + pwServerUser + " , " + instanceName + " , " + dbUser + ": " + ex.Message,clsLogger.LogLevels.Severe,ex);
					// Clears the list so items from an earlier fetch are not offered after a
					// failure.
					I3ComboDatabase.Items.Clear();

					((APM_Wizard)Wizard).ShowErrorMsg(ex.Message);
				}
			}
			finally
			{
				DisplayCommunicationInProgress(false);						
			}	
		}

		/// <summary>
		/// For OS login, the OS account is sent as domain backslash user (for example "CORP" and
		/// "svc" give "CORP\svc"), with "~" passed for both database credentials. For SQL login,
		/// the OS credentials are null and the SQL user and password are sent instead.
		/// </summary>
		private XmlDocument getDiscoverSQLInstanceDetailsResponse()			
		{
			try
			{
				if (m_loginType == getNTAuthenticationText())
				{
					return ADInstallerServices.discoverSQLInstanceDetails
						(
						InstallParameters.FwServerName,
						OSType.Local,
						I3EditDomain.Text + "\\" + I3EditUser.Text,
						I3EditPass.Text,
						cmbInstance.Text,
						"~",
						"~"
						);
				}
				else
				{
					return ADInstallerServices.discoverSQLInstanceDetails
						(
						InstallParameters.FwServerName,
						OSType.Local,
						null,
						null,
						cmbInstance.Text,
						I3EditUser.Text,
						I3EditPass.Text
						);
				}
			}
			catch (Exception ex)
			{
				clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstanceDetails : " + cmbInstance.Text + ": " + ex.Message,clsLogger.LogLevels.Severe,ex);
				((APM_Wizard)Wizard).ShowErrorMsg(ex.Message);
				return null;
			}
			finally
			{
				// Hides the progress indicator on every exit. When called from FillComboDatabase,
				// the indicator therefore turns off before the combo is filled.
				DisplayCommunicationInProgress(false);						
			}	

		}


		private void InitializaParams(ref string pwServerUser ,ref string pwServerPassword,ref string pwHostName,ref string instanceName ,ref string dbUser,ref string dbPassword)
		{			
			// Uses the stored installation account unless current credentials are in use, in which
			// case both values are null.
			if(!InstallParameters.InstallationCurrentCredentialsIsUsed)
			{
				pwServerUser =InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser;			
				pwServerPassword=InstallParameters.InstallationPassword;		
			}
			else
			{
				pwServerUser = null;			
				pwServerPassword = null;		
			}
			
			pwHostName=InstallParameters.FwServerName;						
			instanceName = cmbInstance.Text;	
			
			// A null Text becomes "", so later string concatenation in log lines always has a
			// value.
			if(I3EditUser.Text != null)	
			{
				dbUser  = I3EditUser.Text;
			}
			else
			{
				dbUser  = "";
			}
			if(I3EditPass.Text != null)
			{
				dbPassword	= I3EditPass.Text;
			}
			else
			{
				dbPassword	= "";
			}
		}

		private void I3ComboDatabase_SelectedIndexChanged(object sender, EventArgs e)
		{
			fillScreenByDatabase();
		}		

		/// <summary>
		/// Ignored until loading finishes. After that, each keystroke in the database combo
		/// reevaluates the path fields.
		/// </summary>
		private void I3ComboDatabase_TextChanged(object sender, EventArgs e)
		{
			if (m_loadDone)
			{
				fillScreenByDatabase();	
			}		
		}	

		//set default instance, user and password
		public void setDefaults(PreciseCombo instancesCombo, string user, string password, string domain)
		{
			m_defaultInstance = instancesCombo.Text;

			// Items are appended, so calling this more than once repeats entries in the instance
			// list.
			foreach(string strDb in instancesCombo.Items)
				cmbInstance.Items.Add(strDb);

			m_defaultUser = user;	
			m_defaultPassword = password;		
			m_defaultDomain = domain;		
		}

		private void changeScreenView()
		{
			// Any login type that is not the SQL text gets the OS layout, with the domain field
			// shown.
			if (m_loginType == getSqlAuthenticationText())
			{
				I3EditDomain.Visible = false;
				LblDomain.Visible = false;
				labelLoginDesc.Text = clsResource.GetText("717");
			}
			else
			{
				I3EditDomain.Visible = true;
				LblDomain.Visible = true;
				labelLoginDesc.Text = clsResource.GetText("717OS");
			}
		}

		private string getSqlAuthenticationText()
		{
			return clsResource.GetText(AUTHENTICATION_SQL);
		}

		private string getNTAuthenticationText()
		{
			return clsResource.GetText(AUTHENTICATION_NT);
		}

		protected override void OnLoad(EventArgs e)
		{
			// Defaults are applied before discovery so that GetDatabase sees the default instance.
			if (m_firstLoadDialog)
			{
				cmbInstance.SetComboText(m_defaultInstance);		
				I3EditUser.Text = m_defaultUser;				
				I3EditPass.Text = m_defaultPassword;	
				I3EditDomain.Text = m_defaultDomain;
	
				//Get Database for default Instance
				GetDatabase();
				fillScreenByDatabase();
			
				//Set default values
				I3ComboDatabase.DroppedDown = false;			
				// This text is set after fillScreenByDatabase has already run. Because m_loadDone
				// is still false, TextChanged does not reevaluate the paths for it.
				I3ComboDatabase.SetComboText("PRECISE_PMDB");
			}
			else
			{
				//if this call is because of browse, then screen filled by installation xml file values
				setFromParameters();
			}
			m_loadDone = true;


		}	

		//if previous input from file parameters is used in screen
		private void setFromParameters()
		{
			// Mirrors the writes in btnOk_Click. No discovery runs here, so
			// ResponseDiscoverDatabase keeps whatever was last fetched.
			if (InstallParameters.PwSqlOsAuthenticationIsUsed)
			{
				I3EditUser.Text = InstallParameters.ServiceAuthenticationUser;				
				I3EditPass.Text = InstallParameters.ServiceAuthenticationClearPassword;	
				I3EditDomain.Text = InstallParameters.ServiceAuthenticationDomain;
			}
			else
			{
				I3EditUser.Text = InstallParameters.PwDbaUser;				
				I3EditPass.Text = InstallParameters.PwDbaPassword;	
			}
			cmbInstance.SetComboText(InstallParameters.InstanceName);			
			I3ComboDatabase.SetComboText(InstallParameters.PwSqlDatabase);		
			txtDataPath.Text =InstallParameters.PwSqlDataPath;			
			txtLogPath.Text=InstallParameters.PwSqlLogPath;			
		}
		
		//previous Instances detected
		private void FillComboInstance()
		{			
			string pwServerUser; 
			string pwServerPassword;		
			string pwHostName; 
			XmlDocument response = new XmlDocument();

			// Progress is turned off after the try block; the catch handles every exception, so
			// that line is still reached on failure.
			DisplayCommunicationInProgress(true);
			
			if(!InstallParameters.InstallationCurrentCredentialsIsUsed)
			{
				pwServerUser =InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser;			
				pwServerPassword=InstallParameters.InstallationPassword;		
			}
			else
			{
				pwServerUser = null;			
				pwServerPassword = null;		
			}			
			
			pwHostName=InstallParameters.FwServerName;
			
			try
			{
				clsLogger.log("Calling function ADInstallerServices.discoverSQLInstances : " + pwHostName+ " , " + pwServerUser ,clsLogger.LogLevels.Fine);
				Application.DoEvents();
				// Uses the installation account, or null for current credentials, over a Windows
				// session. A null response leaves the instance list unchanged.
				response = ADInstallerServices.discoverSQLInstances
					(
					pwHostName,
					getSessionType(),
					pwServerUser,
					pwServerPassword
					);

				if(response != null)
				{
					((APM_Wizard)Wizard).FillComboFW(response, cmbInstance, ELEMENTPREFIX + NODE_INSTANCE + ELEMENTSUFFIX,NODE_INSTANCE,"");
				}	
			}
			catch (Exception ex)
			{
				clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstances : " + pwHostName+ " , " + pwServerUser + ": " + ex.Message,clsLogger.LogLevels.Severe,ex);
			}			
			DisplayCommunicationInProgress(false);
		}

		private OSType getSessionType()
		{
			return OSType.Windows;			
		}

		/// <summary>
		/// XPath 1.0 strings have no escape character. The method uses single quotes when the value
		/// has none, double quotes when it has none, and otherwise concat(). For a'b"c it returns
		/// concat('a',"'",'b"c'); null becomes ''.
		/// </summary>
		internal static string toXPathLiteral(string value)
		{
			if (value == null)
			{
				value = "";
			}
			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}
			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		/// <summary>
		/// Finds the discovered row whose database child equals the combo text. An existing
		/// database locks and clears the path fields, while a new name unlocks them and takes the
		/// server's default data-path.
		/// </summary>
		private void fillScreenByDatabase()
		{
			string strElement = "";
			string strXpath;			
			XmlNode curNodeElement;			
			XmlNode curNodePath;	
			
			// The selected database name is written into the XPath as a string literal, so names
			// containing quotes still form a valid expression.
			strXpath = ELEMENTPREFIX + NODE_DATABASE + ELEMENTSUFFIX + "[" + "database=" + toXPathLiteral(I3ComboDatabase.Text) + "]";
			// Before discovery succeeds there is nothing to match, and the fields stay as they
			// are.
			if (ResponseDiscoverDatabase == null)
			{
				return;
			}
			curNodeElement = ResponseDiscoverDatabase.SelectSingleNode(strXpath);
			txtDataPath.Enabled = txtLogPath.Enabled = true;

			// Takes the first data-path node anywhere in the response and offers it for both
			// fields. setDataPath fills only fields that are still blank.
			curNodePath = ResponseDiscoverDatabase.SelectSingleNode("//data-path");
			if (curNodePath != null)
			{
				setDataPath(curNodePath.InnerText);
			}

			if(curNodeElement != null)
			{  
				txtDataPath.Enabled = txtLogPath.Enabled = false;

				setDataPath("");

				if(curNodeElement.SelectSingleNode(NODE_ELEMENT) !=null)
				{
					strElement = curNodeElement.SelectSingleNode(NODE_ELEMENT).InnerText;
					// The comparison ignores case, so "False" also triggers the warning. It is
					// shown once per database name until a refill resets m_previousDabase.
					if(clsUtils.lower(strElement).Equals("false"))
					{
						if(!I3ComboDatabase.Text.Equals(m_previousDabase))
						{
							m_previousDabase = I3ComboDatabase.Text;
							((APM_Wizard)Wizard).ShowErrorMsg(clsResource.GetText("FWmessage20"));
							I3ComboDatabase.Focus();
						}
					}								
				}
			}
			else
			{
				// No matching row means the name was typed, so any list selection is cleared.
				I3ComboDatabase.SelectedIndex = -1;
			}
		}


		private void setDataPath( string path )
		{
			// Writes nothing when the instance has changed since discovery. A non-empty path fills
			// only blank fields, so "D:\x" survives a path of "C:\data", while an empty path
			// clears both fields.
			if (m_instanceOnDetection == cmbInstance.Text)
			{
				if (txtDataPath.Text.Trim().Equals("") || path.Equals(""))
				{
					txtDataPath.Text = path;
				}
				if (txtLogPath.Text.Trim().Equals("") || path.Equals(""))
				{
					txtLogPath.Text = path;
				}
			}
		}
	}
}
