/*
 * Drives one wizard page that collects the properties of a web-tier instance, or of a web cluster
 * when constructed with isCluster set. Every time the page shows, updateControls lays out the
 * three panels for the current mode. When ReloadStep is set, the page also clears its inputs and
 * starts the first proxy request. The page then works as a chain of asynchronous proxy requests:
 * each selection change sends a SetupRequest, and its callback fills the next control from the XML
 * response. This runs type to servers to properties, and web server version to application to
 * application version. OnNext validates the inputs and posts the collected values, and only the
 * success callback moves the wizard forward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.BaseControls;


namespace com.precise.apptiers.web
{
    public class StepWebInstanceProperties : BaseApptierStep
    {
        /// <summary>
        /// Resource Id name
        /// </summary>
        public const string STEP_NAME = "StepWebInstanceProperties";
        #region Windows Controls
        private PreciseCombo cmbDetectedInstances;
        private PreciseTextBox txtConfFile;
        private PreciseButton btnBrowseConfFile;
        private PreciseCombo cmbApplication;
        private PreciseCombo cmbApplicationVersion;
        private PreciseTextBox txtInstanceName;
        private PreciseButton btnAdvanced;
        private PreciseLabel labelWebSiteVersion;
        private PreciseLabel labelApplication;
        private PreciseLabel labelConfFile;
        private PreciseLabel labelInstanceGeneral;
        private PreciseLabel labelDetected;
        private PreciseLabel labelApplicationVersion;
        private PreciseLabel labelName;
        private PreciseLabel labelNameExplanation;
        private PreciseLabel labelServerBits;
        private PreciseCombo cmbServerBits;
        private PreciseCombo cmbWebSiteVersion;
        private PreciseButton btnAdd;
        private PreciseCombo cmbServers;
        private PreciseCombo cmbType;
        private PreciseLabel lbl2623;
        private PreciseLabel lbl2622;
        private Panel panelName;
        private Panel panelServerAndType;
        private Panel panelProperties;
        private PreciseLabel labelSelectAny;
        #endregion
        #region Instance Variables
        /// <summary>
        /// Created in the constructor with the eight input controls registered; Validate on it
        /// gates both the Advanced button and OnNext.
        /// </summary>
        private PreciseValidation m_validation = null;
        /// <summary>
        /// Fixed at construction; it selects the layout, the help topic, the left-bar entry, the
        /// first request sent on reload and the step that follows.
        /// </summary>
        private bool m_isCluster;
        #endregion
        #region Dispose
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

        #endregion

        #region Designer code for this form
        #region Component Designer generated code

        /// <summary>
        /// Designer container; Dispose only disposes it when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepWebInstanceProperties));
            this.cmbDetectedInstances = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtConfFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnBrowseConfFile = new com.precise.shared.BaseControls.PreciseButton();
            this.cmbApplication = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbApplicationVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.labelWebSiteVersion = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelApplication = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelConfFile = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelInstanceGeneral = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelDetected = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelApplicationVersion = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelName = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelNameExplanation = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelServerBits = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServerBits = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbWebSiteVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbType = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl2623 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelName = new System.Windows.Forms.Panel();
            this.panelServerAndType = new System.Windows.Forms.Panel();
            this.labelSelectAny = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelProperties = new System.Windows.Forms.Panel();
            this.panelName.SuspendLayout();
            this.panelServerAndType.SuspendLayout();
            this.panelProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(104, 508);
            this.LblTextDesc.Size = new System.Drawing.Size(540, 10);
            // 
            // cmbDetectedInstances
            // 
            this.cmbDetectedInstances.BackColor = System.Drawing.Color.Transparent;
            this.cmbDetectedInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetectedInstances.Location = new System.Drawing.Point(300, 56);
            this.cmbDetectedInstances.Name = "cmbDetectedInstances";
            this.cmbDetectedInstances.SelectedIndex = -1;
            this.cmbDetectedInstances.Size = new System.Drawing.Size(325, 18);
            this.cmbDetectedInstances.TabIndex = 1;
            this.cmbDetectedInstances.Value = "";
            this.cmbDetectedInstances.SelectedIndexChanged += new System.EventHandler(this.cmbDetectedInstances_SelectedIndexChanged);
            // 
            // txtConfFile
            // 
            this.txtConfFile.BackColor = System.Drawing.Color.White;
            this.txtConfFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtConfFile.DoGotFocus = false;
            this.txtConfFile.DrawBorder = true;
            this.txtConfFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtConfFile.ForeColor = System.Drawing.Color.White;
            this.txtConfFile.Location = new System.Drawing.Point(300, 83);
            this.txtConfFile.MaxLength = 32767;
            this.txtConfFile.Name = "txtConfFile";
            this.txtConfFile.PasswordChar = '\0';
            this.txtConfFile.SelectionLength = 0;
            this.txtConfFile.SelectionStart = 0;
            this.txtConfFile.Size = new System.Drawing.Size(293, 18);
            this.txtConfFile.TabIndex = 2;
            // 
            // btnBrowseConfFile
            // 
            this.btnBrowseConfFile.AllowResize = true;
            this.btnBrowseConfFile.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseConfFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseConfFile.BackgroundImage")));
            this.btnBrowseConfFile.FlatAppearance.BorderSize = 0;
            this.btnBrowseConfFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseConfFile.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnBrowseConfFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseConfFile.Location = new System.Drawing.Point(600, 83);
            this.btnBrowseConfFile.Name = "btnBrowseConfFile";
            this.btnBrowseConfFile.Size = new System.Drawing.Size(25, 18);
            this.btnBrowseConfFile.TabIndex = 3;
            this.btnBrowseConfFile.Text = "...";
            this.btnBrowseConfFile.UseVisualStyleBackColor = false;
            this.btnBrowseConfFile.Click += new System.EventHandler(this.btnBrowseConfFile_Click);
            // 
            // cmbApplication
            // 
            this.cmbApplication.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplication.Location = new System.Drawing.Point(300, 156);
            this.cmbApplication.Name = "cmbApplication";
            this.cmbApplication.SelectedIndex = -1;
            this.cmbApplication.Size = new System.Drawing.Size(325, 18);
            this.cmbApplication.TabIndex = 6;
            this.cmbApplication.Value = "";
            this.cmbApplication.SelectedIndexChanged += new System.EventHandler(this.cmbApplication_SelectedIndexChanged);
            // 
            // cmbApplicationVersion
            // 
            this.cmbApplicationVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplicationVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplicationVersion.Location = new System.Drawing.Point(300, 181);
            this.cmbApplicationVersion.Name = "cmbApplicationVersion";
            this.cmbApplicationVersion.SelectedIndex = -1;
            this.cmbApplicationVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbApplicationVersion.TabIndex = 7;
            this.cmbApplicationVersion.Value = "";
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 25);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(325, 18);
            this.txtInstanceName.TabIndex = 8;
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AllowResize = false;
            this.btnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvanced.BackgroundImage")));
            this.btnAdvanced.FlatAppearance.BorderSize = 0;
            this.btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvanced.Location = new System.Drawing.Point(544, 97);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.btnAdvanced.TabIndex = 9;
            this.btnAdvanced.Text = "~ADVANCED";
            this.btnAdvanced.UseVisualStyleBackColor = false;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // labelWebSiteVersion
            // 
            this.labelWebSiteVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelWebSiteVersion.DoGotFocus = false;
            this.labelWebSiteVersion.DrawBorder = false;
            this.labelWebSiteVersion.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelWebSiteVersion.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelWebSiteVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelWebSiteVersion.Location = new System.Drawing.Point(19, 106);
            this.labelWebSiteVersion.Name = "labelWebSiteVersion";
            this.labelWebSiteVersion.ShowFocus = true;
            this.labelWebSiteVersion.Size = new System.Drawing.Size(275, 20);
            this.labelWebSiteVersion.TabIndex = 23;
            this.labelWebSiteVersion.TabStop = false;
            this.labelWebSiteVersion.Text = "~2937_InstacePropertiesGeneral";
            // 
            // labelApplication
            // 
            this.labelApplication.BackColor = System.Drawing.Color.Transparent;
            this.labelApplication.DoGotFocus = false;
            this.labelApplication.DrawBorder = false;
            this.labelApplication.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelApplication.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelApplication.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelApplication.Location = new System.Drawing.Point(19, 156);
            this.labelApplication.Name = "labelApplication";
            this.labelApplication.ShowFocus = true;
            this.labelApplication.Size = new System.Drawing.Size(275, 20);
            this.labelApplication.TabIndex = 24;
            this.labelApplication.TabStop = false;
            this.labelApplication.Text = "~2936_InstaceProperties";
            // 
            // labelConfFile
            // 
            this.labelConfFile.BackColor = System.Drawing.Color.Transparent;
            this.labelConfFile.DoGotFocus = false;
            this.labelConfFile.DrawBorder = false;
            this.labelConfFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelConfFile.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelConfFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelConfFile.Location = new System.Drawing.Point(19, 81);
            this.labelConfFile.Name = "labelConfFile";
            this.labelConfFile.ShowFocus = true;
            this.labelConfFile.Size = new System.Drawing.Size(275, 20);
            this.labelConfFile.TabIndex = 25;
            this.labelConfFile.TabStop = false;
            this.labelConfFile.Text = "~2936_InstacePropertiesGeneral";
            // 
            // labelInstanceGeneral
            // 
            this.labelInstanceGeneral.BackColor = System.Drawing.Color.Transparent;
            this.labelInstanceGeneral.DoGotFocus = false;
            this.labelInstanceGeneral.DrawBorder = false;
            this.labelInstanceGeneral.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelInstanceGeneral.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelInstanceGeneral.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelInstanceGeneral.Location = new System.Drawing.Point(19, 19);
            this.labelInstanceGeneral.Name = "labelInstanceGeneral";
            this.labelInstanceGeneral.ShowFocus = true;
            this.labelInstanceGeneral.Size = new System.Drawing.Size(606, 30);
            this.labelInstanceGeneral.TabIndex = 26;
            this.labelInstanceGeneral.TabStop = false;
            this.labelInstanceGeneral.Text = "~2933_InstacePropertiesGeneral";
            // 
            // labelDetected
            // 
            this.labelDetected.BackColor = System.Drawing.Color.Transparent;
            this.labelDetected.DoGotFocus = false;
            this.labelDetected.DrawBorder = false;
            this.labelDetected.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelDetected.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelDetected.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelDetected.Location = new System.Drawing.Point(19, 56);
            this.labelDetected.Name = "labelDetected";
            this.labelDetected.ShowFocus = true;
            this.labelDetected.Size = new System.Drawing.Size(275, 20);
            this.labelDetected.TabIndex = 27;
            this.labelDetected.TabStop = false;
            this.labelDetected.Text = "~2934_InstacePropertiesGeneral";
            // 
            // labelApplicationVersion
            // 
            this.labelApplicationVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelApplicationVersion.DoGotFocus = false;
            this.labelApplicationVersion.DrawBorder = false;
            this.labelApplicationVersion.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelApplicationVersion.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelApplicationVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelApplicationVersion.Location = new System.Drawing.Point(19, 181);
            this.labelApplicationVersion.Name = "labelApplicationVersion";
            this.labelApplicationVersion.ShowFocus = true;
            this.labelApplicationVersion.Size = new System.Drawing.Size(275, 20);
            this.labelApplicationVersion.TabIndex = 28;
            this.labelApplicationVersion.TabStop = false;
            this.labelApplicationVersion.Text = "~2937_InstaceProperties";
            // 
            // labelName
            // 
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.DoGotFocus = false;
            this.labelName.DrawBorder = false;
            this.labelName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelName.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelName.Location = new System.Drawing.Point(19, 25);
            this.labelName.Name = "labelName";
            this.labelName.ShowFocus = true;
            this.labelName.Size = new System.Drawing.Size(275, 14);
            this.labelName.TabIndex = 29;
            this.labelName.TabStop = false;
            this.labelName.Text = "name";
            // 
            // labelNameExplanation
            // 
            this.labelNameExplanation.BackColor = System.Drawing.Color.Transparent;
            this.labelNameExplanation.DoGotFocus = false;
            this.labelNameExplanation.DrawBorder = false;
            this.labelNameExplanation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelNameExplanation.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelNameExplanation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelNameExplanation.Location = new System.Drawing.Point(19, 0);
            this.labelNameExplanation.Name = "labelNameExplanation";
            this.labelNameExplanation.ShowFocus = true;
            this.labelNameExplanation.Size = new System.Drawing.Size(606, 15);
            this.labelNameExplanation.TabIndex = 30;
            this.labelNameExplanation.TabStop = false;
            this.labelNameExplanation.Text = "Name explaination";
            // 
            // labelServerBits
            // 
            this.labelServerBits.BackColor = System.Drawing.Color.Transparent;
            this.labelServerBits.DoGotFocus = false;
            this.labelServerBits.DrawBorder = false;
            this.labelServerBits.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelServerBits.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelServerBits.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelServerBits.Location = new System.Drawing.Point(19, 131);
            this.labelServerBits.Name = "labelServerBits";
            this.labelServerBits.ShowFocus = true;
            this.labelServerBits.Size = new System.Drawing.Size(275, 20);
            this.labelServerBits.TabIndex = 32;
            this.labelServerBits.TabStop = false;
            this.labelServerBits.Text = "~WebServerBit";
            // 
            // cmbServerBits
            // 
            this.cmbServerBits.BackColor = System.Drawing.Color.Transparent;
            this.cmbServerBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServerBits.Location = new System.Drawing.Point(300, 131);
            this.cmbServerBits.Name = "cmbServerBits";
            this.cmbServerBits.SelectedIndex = -1;
            this.cmbServerBits.Size = new System.Drawing.Size(325, 18);
            this.cmbServerBits.TabIndex = 5;
            this.cmbServerBits.Value = "";
            // 
            // cmbWebSiteVersion
            // 
            this.cmbWebSiteVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbWebSiteVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWebSiteVersion.Location = new System.Drawing.Point(300, 108);
            this.cmbWebSiteVersion.Name = "cmbWebSiteVersion";
            this.cmbWebSiteVersion.SelectedIndex = -1;
            this.cmbWebSiteVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbWebSiteVersion.TabIndex = 4;
            this.cmbWebSiteVersion.Value = "";
            this.cmbWebSiteVersion.SelectedIndexChanged += new System.EventHandler(this.cmbWebSiteVersion_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 96);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 35;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(300, 96);
            this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(237, 18);
            this.cmbServers.TabIndex = 34;
            this.cmbServers.Value = "";
            // 
            // cmbType
            // 
            this.cmbType.BackColor = System.Drawing.Color.Transparent;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Location = new System.Drawing.Point(300, 71);
            this.cmbType.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbType.Name = "cmbType";
            this.cmbType.SelectedIndex = -1;
            this.cmbType.Size = new System.Drawing.Size(325, 18);
            this.cmbType.TabIndex = 33;
            this.cmbType.Value = "";
            // 
            // lbl2623
            // 
            this.lbl2623.BackColor = System.Drawing.Color.Transparent;
            this.lbl2623.DoGotFocus = false;
            this.lbl2623.DrawBorder = false;
            this.lbl2623.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl2623.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2623.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2623.Location = new System.Drawing.Point(19, 96);
            this.lbl2623.Name = "lbl2623";
            this.lbl2623.ShowFocus = true;
            this.lbl2623.Size = new System.Drawing.Size(275, 17);
            this.lbl2623.TabIndex = 37;
            this.lbl2623.TabStop = false;
            this.lbl2623.Text = "~2922";
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2622.Location = new System.Drawing.Point(19, 71);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(275, 17);
            this.lbl2622.TabIndex = 36;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~2923";
            // 
            // panelName
            // 
            this.panelName.Controls.Add(this.labelName);
            this.panelName.Controls.Add(this.labelNameExplanation);
            this.panelName.Controls.Add(this.btnAdvanced);
            this.panelName.Controls.Add(this.txtInstanceName);
            this.panelName.Location = new System.Drawing.Point(0, 362);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(644, 122);
            this.panelName.TabIndex = 38;
            // 
            // panelServerAndType
            // 
            this.panelServerAndType.Controls.Add(this.labelSelectAny);
            this.panelServerAndType.Controls.Add(this.cmbServers);
            this.panelServerAndType.Controls.Add(this.btnAdd);
            this.panelServerAndType.Controls.Add(this.lbl2622);
            this.panelServerAndType.Controls.Add(this.lbl2623);
            this.panelServerAndType.Controls.Add(this.cmbType);
            this.panelServerAndType.Location = new System.Drawing.Point(0, 0);
            this.panelServerAndType.Name = "panelServerAndType";
            this.panelServerAndType.Size = new System.Drawing.Size(644, 135);
            this.panelServerAndType.TabIndex = 39;
            // 
            // labelSelectAny
            // 
            this.labelSelectAny.BackColor = System.Drawing.Color.Transparent;
            this.labelSelectAny.DoGotFocus = false;
            this.labelSelectAny.DrawBorder = false;
            this.labelSelectAny.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelSelectAny.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelSelectAny.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelSelectAny.Location = new System.Drawing.Point(19, 19);
            this.labelSelectAny.Name = "labelSelectAny";
            this.labelSelectAny.ShowFocus = true;
            this.labelSelectAny.Size = new System.Drawing.Size(606, 45);
            this.labelSelectAny.TabIndex = 38;
            this.labelSelectAny.TabStop = false;
            this.labelSelectAny.Text = "~2923_SelectAny";
            // 
            // panelProperties
            // 
            this.panelProperties.Controls.Add(this.labelDetected);
            this.panelProperties.Controls.Add(this.cmbWebSiteVersion);
            this.panelProperties.Controls.Add(this.labelWebSiteVersion);
            this.panelProperties.Controls.Add(this.labelInstanceGeneral);
            this.panelProperties.Controls.Add(this.labelApplication);
            this.panelProperties.Controls.Add(this.cmbServerBits);
            this.panelProperties.Controls.Add(this.labelConfFile);
            this.panelProperties.Controls.Add(this.cmbApplicationVersion);
            this.panelProperties.Controls.Add(this.labelApplicationVersion);
            this.panelProperties.Controls.Add(this.cmbApplication);
            this.panelProperties.Controls.Add(this.labelServerBits);
            this.panelProperties.Controls.Add(this.btnBrowseConfFile);
            this.panelProperties.Controls.Add(this.cmbDetectedInstances);
            this.panelProperties.Controls.Add(this.txtConfFile);
            this.panelProperties.Location = new System.Drawing.Point(0, 133);
            this.panelProperties.Name = "panelProperties";
            this.panelProperties.Size = new System.Drawing.Size(644, 226);
            this.panelProperties.TabIndex = 40;
            // 
            // StepWebInstanceProperties
            // 
            this.Controls.Add(this.panelServerAndType);
            this.Controls.Add(this.panelName);
            this.Controls.Add(this.panelProperties);
            this.Name = STEP_NAME;
            this.NextStep = "StepWebDomains";
            this.PageLayout = com.precise.shared.i3WizardFramework.PageLayout.ExteriorPage;
            this.PreviousStep = "StepWebProperties";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepWebInstanceProperties_ShowingStep);
            this.Controls.SetChildIndex(this.panelProperties, 0);
            this.Controls.SetChildIndex(this.panelName, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.panelServerAndType, 0);
            this.panelName.ResumeLayout(false);
            this.panelServerAndType.ResumeLayout(false);
            this.panelProperties.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion



      
        #region WizardFramework

        /// <summary>
        /// Each SetupName set below is the key the control uses in requests and responses.
        /// cmbDetectedInstances_SelectedIndexChanged also uses these names as child element names
        /// inside a detected item.
        /// </summary>
        public StepWebInstanceProperties(bool isCluster, APM_BaseWizard myWizard): base(myWizard)
        {
            m_isCluster = isCluster;
            InitializeComponent();
            cmbType.SetupName = "web-type";
            cmbServers.SetupName = "collector-server-machine-name";
            txtConfFile.SetupName = "web-configuration-file";
            txtInstanceName.SetupName = "instance-identifier";
            cmbDetectedInstances.SetupName = "web-detected-web-site";
            cmbServerBits.SetupName = "web-server-bits";
            cmbServerBits.UseDisplayExtention = true;
            cmbWebSiteVersion.SetupName = "web-server-version";
            cmbApplication.SetupName = "web-application-used";
            cmbApplicationVersion.SetupName = "web-application-used-version";
            // Runs after InitializeComponent so that it sees the texts the designer assigned.
            clsResource.TranslateControls(Controls);

            m_validation = new PreciseValidation();
            m_validation.SetControl(txtConfFile);
            m_validation.SetControl(txtInstanceName);
            m_validation.SetControl(cmbType);
            m_validation.SetControl(cmbServers);
            m_validation.SetControl(cmbWebSiteVersion);
            m_validation.SetControl(cmbServerBits);
            m_validation.SetControl(cmbApplication);
            m_validation.SetControl(cmbApplicationVersion);
            txtInstanceName.SetEmptyTextLabelDefault();
            APM_Wizard.SetStepTitle(this, m_isCluster);
            // One or more letters, digits, underscores, hyphens or dots; for example "web_01.a"
            // matches, while "my site" fails on the space and an empty string fails on the plus.
            txtInstanceName.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$");
        }

        /// <summary>
        /// Open the Add Server Wizard and on finish set the newly defined server as the server selection in the Choose screen
        /// </summary>
        /// <param name="sender">Object originating the event</param>
        /// <param name="e">Arguments passed with the event</param>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            //Call a static method that handles the AddServerWizard launch and Ip Collector setup, common to all modules
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);
            // On OK, the type is resent so that SetType_Callback refills cmbServers and btnAdd;
            // with no type chosen there is nothing to send.
            if (res == DialogResult.OK)
            {
                // we need to set the web server type - to get detected instances.
                if (cmbType.Text != "")
                {
                    SendSetTypeRequest();
                }
            }
            
        }

        public override string GetHelpIndex()
        {
            // Cluster mode uses its own help topic; otherwise the base class decides.
            if (m_isCluster)
            {
                return "web_cluster_properties";
            }
            return base.GetHelpIndex();
        }
        /// <summary>
        /// Check if selected web type is web logic or web sphere
        /// </summary>
        private bool isWebLogicOrWebSphere()
        {
            // clusters have only detected instance, there is no web site version and no server bits
            if (m_isCluster)
            {
                return true;
            }

            // Read from the wizard, where cmbType_SelectedIndexChanged stores the chosen type
            // text; the comparison is exact and case-sensitive.
            string type = ((APM_Wizard)Wizard).m_webType;

            if (type == "WebLogic" || type == "WebSphere")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Event is raised when the step is about to show
        /// </summary>
        /// <param name="sender">Object thre event originated</param>
        /// <param name="e">Parameters this event is raised with</param>
        private void StepWebInstanceProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Marks the current entry in the wizard's left bar, which differs between cluster and
            // instance mode.
            if (m_isCluster)
            {
                Wizard.LeftBarStepSetCurrent("CLUSTER_10024");
            }
            else
            {
                Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_APPLICATION);
            }
            // Layout is recomputed on every showing, before any reset, so a type change made on
            // earlier steps shows up here.
            updateControls();
            // Clears every input and disables the dependent combos so they stay inert until
            // responses arrive; resetting the flag keeps the values when the user comes back from
            // a later step.
            if (ReloadStep)
            {
                txtInstanceName.Text = "";
                txtConfFile.Text = "";
                cmbWebSiteVersion.SelectedIndex = -1;
                cmbDetectedInstances.SelectedIndex = -1;
                cmbApplication.SelectedIndex = -1;
                cmbApplicationVersion.SelectedIndex = -1;
                cmbServerBits.SelectedIndex = -1;
                cmbServers.SelectedIndex = -1;
                cmbType.SelectedIndex = -1;
                cmbApplicationVersion.Enabled = false;
                cmbDetectedInstances.Enabled = false;
                cmbWebSiteVersion.Enabled = false;
                cmbApplication.Enabled = false;
                cmbServerBits.Enabled = false;
                cmbServers.Enabled = false;
                ReloadStep = false;
                // Cluster mode begins by asking for the type list, while instance mode loads the
                // properties at once, without a server parameter.
                if (m_isCluster)
                {
                    SendGetTypeRequest();
                }
                else
                {
                    SendPropertiesLoadRequest(false);
                }

            }
        }
        /// <summary>
        /// Sends getting types to Proxy
        /// </summary>
        private void SendGetTypeRequest()
        {
            // Shows the busy state; FillTypeCombo clears it when the response comes back.
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-types");
            request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            request.AddParameter("is-cluster", m_isCluster);
            // Lists cmbType as a required field of the request; FillTypeCombo reads the returned
            // values into that same combo.
            request.AddRequiredField(cmbType);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       FillTypeCombo,
                                                       Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Fill the type combo box
        /// </summary>
        /// <param name="strResponse"></param>
        private void FillTypeCombo(string strResponse)
        {
            // The busy state is cleared before the response is checked, so it also clears on a
            // failed response; on failure the combo is left unchanged.
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbType);
            }
        }
        /// <summary>
        /// Sends setting type to Proxy
        /// </summary>
        private void SendSetTypeRequest()
        {
            // Sends the chosen type and lists cmbServers as required, so the response carries the
            // server list for this type.
            SetupRequest request = new SetupRequest("apptier-set-type");
            request.AddParameter(cmbType);
            request.AddRequiredField(cmbServers);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       SetType_Callback,
                                                       Wizard.SessionID, "", Wizard);
        }
        /// <summary>
        /// Sends setting server to Proxy
        /// </summary>
        private void SendSetServerRequest()
        {
            SetupRequest request = new SetupRequest("apptier-set-server");
            request.AddParameter(cmbServers);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       SetType_Callback,
                                                       Wizard.SessionID, "", Wizard);
        }
        /// <summary>
        /// Called as a callback when type has been set, to set data.
        /// </summary>
        /// <param name="strResponse">response</param>
        private void SetType_Callback(string strResponse)
        {
            // Shared by both the set-type and set-server requests; on a non-OK response nothing is
            // refilled.
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbServers);
                // btnAdd is filled from the same response, keyed by the servers combo's SetupName
                // rather than by a name of its own.
                clsBaseApptierWizard.Fill(doc, btnAdd, cmbServers.SetupName);
            }
        }

        /// <summary>
        /// Called when selected type has changed
        /// </summary>
        /// <param name="sender">Object the event originated</param>
        /// <param name="e">Parameters this event is raised with</param>
        private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // added to support web plugins for different web servers, require explicitly to know which web server it is
            ((APM_Wizard) Wizard).m_webType = cmbType.Text;
            // The type is stored on the wizard before the request is sent, so the next
            // updateControls call already sees the new type.
            SendSetTypeRequest();
        }

        /// <summary>
        /// Called when selected server has changed
        /// </summary>
        /// <param name="sender">Object the event originated</param>
        /// <param name="e">Parameters this event is raised with</param>
        private void cmbServers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ((APM_Wizard)Wizard).m_serverName = cmbServers.Text;
            // The stored server name is later used by the configuration-file browse dialog; the
            // request includes the server this time.
            SendPropertiesLoadRequest(true);
        }

        /// <summary>
        /// Start a request to start Get properties data from proxy
        /// </summary>
        /// <param name="includeServer">whether to include the selected server in the request</param>
        private void SendPropertiesLoadRequest(bool includeServer)
        {
            // Fetches the configuration file, the instance name, the detected sites, the web
            // server version and the server bits in one response. DetectingInProgress is passed to
            // the progress request as an extra argument.
            SetupRequest request = new SetupRequest("apptier-get-properties-data");
            if (includeServer)
            {
                request.AddParameter(cmbServers);
            }
            request.AddRequiredField(cmbWebSiteVersion);
            request.AddRequiredField(txtConfFile);
            request.AddRequiredField(cmbDetectedInstances);
            request.AddRequiredField(cmbServerBits);
            request.AddRequiredField(txtInstanceName);
            request.AddRequiredField(cmbType);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       GetPropertiesDataCallback,
                                                       Wizard.SessionID, "", Wizard, DetectingInProgress);
        }
        /// <summary>
        /// Repositions and shows or hides controls for the current mode and type. Coordinates
        /// computed for controls inside a panel are relative to that panel.
        /// </summary>
        private void updateControls()
        {

            // offset is the gap between rows inside a panel; servAndTypeOffset is the gap used
            // around the server-and-type panel in cluster mode; staticNameOffset is the top
            // position of the name panel in cluster mode.
            int offset = 7;
            int servAndTypeOffset = 50;
            int staticNameOffset = 19;

            // Server bits are hidden for clusters and for WebLogic or WebSphere, and the
            // application row moves up under the web server version row.
            if (isWebLogicOrWebSphere())
            {
                labelServerBits.Visible = false;
                cmbServerBits.Visible = false;
                if (m_isCluster)
                {
                    // Clusters also have no configuration file, so the version row moves up
                    // directly under the detected-instances row.
                    labelConfFile.Visible = false;
                    txtConfFile.Visible = false;
                    btnBrowseConfFile.Visible = false;
                    labelWebSiteVersion.Location = Locator.Down(labelDetected, offset);
                    cmbWebSiteVersion.Location = Locator.Down(cmbDetectedInstances, offset);
                }
                
                labelApplication.Location = Locator.Down(labelWebSiteVersion, offset);
                cmbApplication.Location = Locator.Down(cmbWebSiteVersion, offset);
            }
            else
            {
                // For any other type, server bits are shown and the application row sits under
                // them.
                labelServerBits.Visible = true;
                cmbServerBits.Visible = true;
                labelApplication.Location = Locator.Down(labelServerBits, offset);
                cmbApplication.Location = Locator.Down(cmbServerBits, offset);
            }
          
            
            // The application version row always follows the application row, wherever that row
            // ended up.
            labelApplicationVersion.Location = Locator.Down(labelApplication, offset);
            cmbApplicationVersion.Location = Locator.Down(cmbApplication, offset);


            // this step is used by web applications and web clusters
            // in cluster step additional entry is required to connect to the cluster and
            // there is also no server bits
            if (m_isCluster)
            {
                // Cluster order from top to bottom: the name panel, then the server-and-type
                // panel, then the properties panel.
                panelName.Location = new Point(panelName.Location.X, staticNameOffset);
                panelServerAndType.Location = new Point(0, Locator.Down(txtInstanceName, servAndTypeOffset).Y);
                // The Y value from Locator.Down is relative to panelServerAndType, so the panel's
                // own top is added to it; staticNameOffset is then subtracted.
                int panelPropertiesY = panelServerAndType.Location.Y +
                                       Locator.Down(cmbServers, servAndTypeOffset).Y - staticNameOffset;
                panelProperties.Location = new Point(0, panelPropertiesY);

                // btnAdvanced moves from panelName onto the step itself, so it can be placed below
                // the properties panel. Its Y value is the properties panel top plus a position
                // taken inside that panel.
                int y = panelProperties.Location.Y + Locator.Down(cmbApplicationVersion, servAndTypeOffset).Y;
                btnAdvanced.Parent.Controls.Remove(btnAdvanced);
                Controls.Add(btnAdvanced);
                btnAdvanced.Location = new Point(btnAdvanced.Location.X, y);
                btnAdvanced.BringToFront();

                

                labelNameExplanation.Text = clsResource.GetRes("2939_ClusterNameExplanation");
                labelName.Text = clsResource.GetRes("2938_ClusterName");
                StepDescription = clsResource.GetRes("WWPropCluster");
                // Removing each handler before adding it again keeps exactly one subscription,
                // however many times the step is shown; these handlers are attached only in
                // cluster mode.
                cmbType.SelectedIndexChanged -= cmbType_SelectedIndexChanged;
                cmbType.SelectedIndexChanged += cmbType_SelectedIndexChanged;
                cmbServers.SelectedIndexChanged -= cmbServers_SelectedIndexChanged;
                cmbServers.SelectedIndexChanged += cmbServers_SelectedIndexChanged;
                btnAdd.Click -= btnAdd_Click;
                btnAdd.Click += btnAdd_Click;
                PreviousStep = "";
    
            }
            else
            {

                // In instance mode the server-and-type panel is hidden and disabled, and the
                // properties panel moves to the top.
                panelServerAndType.Visible = false;
                panelServerAndType.Enabled = false;
                panelProperties.Location = new Point(panelProperties.Location.X, 0);
                // Since panelProperties now sits at Y 0, the panel-relative position under
                // cmbApplicationVersion is also a valid position on the step.
                panelName.Location = new Point(0, Locator.Down(cmbApplicationVersion, offset).Y);

                labelNameExplanation.Text = clsResource.GetRes("2939_InstaceProperties");
                labelName.Text = clsResource.GetRes("2938_InstaceProperties");
                StepDescription = clsResource.GetRes("WWProp");
            }

        }
        /// <summary>
        /// Fills the five returned fields on a successful response; on failure it only clears the
        /// busy state.
        /// </summary>
        private void GetPropertiesDataCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, txtConfFile);
                // The browse button follows whatever enabled state Fill gave the
                // configuration-file box.
                btnBrowseConfFile.Enabled = txtConfFile.Enabled;

                clsBaseApptierWizard.Fill(doc, txtInstanceName);
                clsBaseApptierWizard.Fill(doc, cmbDetectedInstances);
                clsBaseApptierWizard.Fill(doc, cmbWebSiteVersion);
                clsBaseApptierWizard.Fill(doc, cmbServerBits);
            }
        }



        private void cmbWebSiteVersion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // An empty text, as after the reset to index -1, sends nothing. Otherwise the version
            // is sent, and the response supplies the application list.
            if (cmbWebSiteVersion.Text != "")
            {
                SetupRequest request = new SetupRequest("apptier-set-web-server-version");
                request.AddParameter(cmbWebSiteVersion);
                request.AddRequiredField(cmbApplication);
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                           SetWebServerVersion_CBF,
                                                           Wizard.SessionID, "", Wizard);
            }
        }
        /// <summary>
        /// Called as a callback when set web server is done.
        /// </summary>
        /// <param name="strResponse">response</param>
        private void SetWebServerVersion_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbApplication);
            }
        }

        /// <summary>
        /// Next link in the chain: the chosen application is sent, and SetWebApplication_CBF fills
        /// the application version combo.
        /// </summary>
        private void cmbApplication_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cmbApplication.Text != "")
            {
                SetupRequest request = new SetupRequest("apptier-set-application");
                request.AddParameter(cmbApplication);
                request.AddRequiredField(cmbApplicationVersion);
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                           SetWebApplication_CBF,
                                                           Wizard.SessionID, "", Wizard);
            }
        }
        /// <summary>
        /// Called as a callback when set web application is done.
        /// </summary>
        /// <param name="strResponse">response</param>
        private void SetWebApplication_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbApplicationVersion);
            }
        }

        /// <summary>
        /// Shared gate for btnAdvanced_Click and OnNext.
        /// </summary>
        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }

        private void cmbDetectedInstances_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each selected detected item carries its own XML node. Any child element named like a
            // control's SetupName is copied into that control; a missing element leaves the
            // control unchanged.
            if (cmbDetectedInstances.Text != "")
            {
                clsListItem selected = (clsListItem)cmbDetectedInstances.SelectedItem;
                if (selected.XmlItem.SelectSingleNode(txtInstanceName.SetupName) != null)
                {
                    txtInstanceName.Text = selected.XmlItem.SelectSingleNode(txtInstanceName.SetupName).InnerText;
                }
                if (selected.XmlItem.SelectSingleNode(txtConfFile.SetupName) != null)
                {
                    txtConfFile.Text = selected.XmlItem.SelectSingleNode(txtConfFile.SetupName).InnerText;
                }
                if (selected.XmlItem.SelectSingleNode(cmbWebSiteVersion.SetupName) != null)
                {
                    // Combos are selected by value rather than by display text.
                    clsBaseApptierWizard.SelectComboByValue(cmbWebSiteVersion, selected.XmlItem.SelectSingleNode(cmbWebSiteVersion.SetupName).InnerText);
                }
                if (selected.XmlItem.SelectSingleNode(cmbServerBits.SetupName) != null)
                {
                    clsBaseApptierWizard.SelectComboByValue(cmbServerBits, selected.XmlItem.SelectSingleNode(cmbServerBits.SetupName).InnerText);
                }
            }
        }

        /// <summary>
        /// Adds the five values shared by the advanced request and the final set request. The type,
        /// server, application and detected instance are not included.
        /// </summary>
        private void FillSetRequestParameters(SetupRequest request)
        {
            request.AddParameter(cmbWebSiteVersion);
            request.AddParameter(cmbApplicationVersion);
            request.AddParameter(txtConfFile);
            request.AddParameter(txtInstanceName);
            request.AddParameter(cmbServerBits);
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // this validation is foe both advanced butto and finish
            if (!IsScreenValid())
            {
                return;
            }
            // dlgAdvanced builds the base request for the current mode, and the page's values are
            // added on top of it.
            SetupRequest request = dlgAdvanced.BuildGetAdvancedRequest( m_isCluster);
            FillSetRequestParameters(request);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       OpenAdvanceDialogCallBackFunc,
                                                       Wizard.SessionID, "", Wizard);
        }
        #region Advanced ports settings
        /// <summary>
        /// Remembers the last selected tab of the advanced dialog between openings; it starts at
        /// -1.
        /// </summary>
        private int iSelectedTab = -1;
        private void OpenAdvanceDialogCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                dlgAdvanced dlg = new dlgAdvanced(Wizard, Wizard.SessionID, m_isCluster);
                // The dialog receives the raw proxy response and reopens on the tab used last
                // time.
                dlg.m_getAdvanceResponse = strResponse;
                dlg.AdvancedTab.SelectedIndex = iSelectedTab;
                dlg.ShowDialog();
                // The result and the tab index are read before Dispose, because the dialog cannot
                // be used after that call.
                DialogResult dlgRes = dlg.DialogResult;
                iSelectedTab = dlg.AdvancedTab.SelectedIndex;
                dlg.Dispose();
                // Any close other than OK sends a cancel request, marked as a cancel popup, to the
                // proxy.
                if (dlgRes != DialogResult.OK)
                {
                    SetupRequest request = new SetupRequest("apptier-get-advanced-cancel");
                    request.SetPopup(SetupRequest.PopupType.CANCEL);
                    DisplayCommunicationInProgress(true);
                    Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                               SetAdvancedCallBackFunc,
                                                               Wizard.SessionID, "", Wizard);

                }
            }
        }
        /// <summary>
        /// Called as a callback when the advanced dialog was cancelled
        /// </summary>
        /// <param name="strResponse">response</param>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            // The cancel response is not inspected; the callback only clears the busy state.
            DisplayCommunicationInProgress(false);
          
        }

        #endregion

        public string strResponseDomainPorts = "";
        public override void OnNext()
        {

            // Invalid input keeps the user on this page, and no request is sent.
            if (!IsScreenValid())
            {
                return;
            }
            if (m_isCluster)
            {
                // In cluster mode the next step is the summary, and the summary's back target is
                // set to this step.
                NextStep = "StepSummary";
                Wizard.GetStep("StepSummary").PreviousStep = STEP_NAME;
            }
            else
            {
                NextStep = "StepWebDomains";
            }
            // The request also asks for force-advanced, web-ports and web-ports-description to be
            // returned. base.OnNext is deferred to SetApacheDataCallback.
            SetupRequest request = new SetupRequest("apptier-set-apache-data");
            FillSetRequestParameters(request);
            request.AddRequiredField("force-advanced");
            request.AddRequiredField("web-ports");
            request.AddRequiredField("web-ports-description");
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                                                       SetApacheDataCallback,
                                                       Wizard.SessionID, "", Wizard);
        }

        private void SetApacheDataCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            // On failure the wizard stays on this page. On success the raw response is handed to
            // StepWebDomains in either mode, and the next step's back target is set to this page
            // before advancing.
            if (resp != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            ((StepWebDomains)Wizard.GetStep("StepWebDomains")).strResponseDomainPorts = strResponse;
            Wizard.GetStep(NextStep).PreviousStep = STEP_NAME;
            base.OnNext();
        }

        /// <summary>
        /// Event is raised when user has clicked the browse button
        /// </summary>
        /// <param name="sender">Object that originated the event</param>
        /// <param name="e">Event arguments</param>
        private void btnBrowseConfFile_Click(object sender, EventArgs e)
        {
            // Uses the server name stored on the wizard, which cmbServers_SelectedIndexChanged
            // sets in cluster mode.
            string serverName = ((APM_Wizard)Wizard).m_serverName;
            com.precise.shared.I3BrowserDialog.BrowserDialog dlg = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
            // The proxy id is looked up again each time the button is clicked, and the browser
            // connects through it to that server.
            int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            dlg.ConnectToBA(proxyId, serverName,
                Wizard.ProgressRequest.StrOpenConnection, txtConfFile.Text, true, "");
            dlg.ShowDialog();
            // The configuration-file box takes whatever the dialog returns in Result.
            txtConfFile.Text = dlg.Result;
        }        
        #endregion
    }
}
