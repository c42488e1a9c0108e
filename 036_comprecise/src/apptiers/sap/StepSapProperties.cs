/*
 * Collects SAP connection properties in a wizard step, validates them and exchanges them with the
 * server through asynchronous setup requests. When the step is shown it either loads an existing
 * instance (edit mode) or fetches the application-server list, and both responses fill the same
 * controls through FillFields. Next sends every field with force-advanced and moves on only after
 * an OK response. The Advanced button sends a similar request, opens dlgAdvanced on the response,
 * and sends a cancel request if the dialog is cancelled. The logon-group list loads lazily from
 * the server on drop-down; every request turns the progress display on and each callback turns it
 * off.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.i3WizardFramework;
using com.precise.shared.Shared;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BaseApptierWizard;
using Microsoft.Win32;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using System.Xml.XPath;

namespace com.precise.apptiers.sap
{
    /// <summary>
    /// Each input control gets a SetupName in the constructor, and that key ties the control to its
    /// field in outgoing requests and in the responses that fill it.
    /// </summary>
    public class StepSapProperties : com.precise.shared.apptierBase.BaseApptierStep
    {
        #region Form designer area
        /// <summary>
        /// Also used as this control's Name and written into the next step's PreviousStep after a
        /// successful save.
        /// </summary>
        public const string STEP_NAME = "StepSapProperties";

        private com.precise.shared.BaseControls.PreciseLabel lbl2624;
        private com.precise.shared.BaseControls.PreciseLabel lbl2622;
        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseLabel label3;
        private com.precise.shared.BaseControls.PreciseLabel label4;
        private com.precise.shared.BaseControls.PreciseLabel label5;
        private com.precise.shared.BaseControls.PreciseLabel label6;
        public com.precise.shared.BaseControls.PreciseTextBox txtSAPSystem;
        public com.precise.shared.BaseControls.PreciseCombo cmbAppServer;
        private com.precise.shared.BaseControls.PreciseTextBox txtSystemName;
        private com.precise.shared.BaseControls.PreciseTextBox txtSystemClient;
        private com.precise.shared.BaseControls.PreciseTextBox txtPassword;
        private com.precise.shared.BaseControls.PreciseTextBox txtUsername;
        private com.precise.shared.BaseControls.PreciseTextBox txtSystemNumber;
        private com.precise.shared.BaseControls.PreciseTextBox txtRouting;
        private com.precise.shared.BaseControls.PreciseButton btnAdvance;
        public PreciseCombo cmbLogonGroup;
        private PreciseLabel label7;
        private PreciseLabel label2;
        public PreciseCombo cmbConnectionType;
        private PreciseLabel label8;
        private PreciseLabel label9;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts beginning with '~' are set here and then passed through
        /// clsResource.TranslateControls in the constructor. MaxLength caps the SAP system and
        /// client at 3 characters and the system number at 2, and the SAP system text is forced to
        /// upper case.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSapProperties));
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtSAPSystem = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbAppServer = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtSystemName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtSystemClient = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtPassword = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtUsername = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtSystemNumber = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtRouting = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.cmbLogonGroup = new PreciseCombo();
            this.label7 = new PreciseLabel();
            this.label2 = new PreciseLabel();
            this.cmbConnectionType = new PreciseCombo();
            this.label8 = new PreciseLabel();
            this.label9 = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(8, 9);
            this.LblTextDesc.Size = new System.Drawing.Size(420, 10);
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2624.Location = new System.Drawing.Point(19, 69);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(275, 14);
            this.lbl2624.TabIndex = 25;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~2528";
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2622.Location = new System.Drawing.Point(19, 19);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(275, 14);
            this.lbl2622.TabIndex = 24;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~2522";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 44);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 15);
            this.label1.TabIndex = 26;
            this.label1.TabStop = false;
            this.label1.Text = "~2532";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(19, 169);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(275, 14);
            this.label3.TabIndex = 39;
            this.label3.TabStop = false;
            this.label3.Text = "~2523";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 119);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(275, 14);
            this.label4.TabIndex = 38;
            this.label4.TabStop = false;
            this.label4.Text = "~2524";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(19, 144);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(275, 14);
            this.label5.TabIndex = 37;
            this.label5.TabStop = false;
            this.label5.Text = "~2525";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(19, 94);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(275, 14);
            this.label6.TabIndex = 36;
            this.label6.TabStop = false;
            this.label6.Text = "~2526";
            // 
            // txtSAPSystem
            // 
            this.txtSAPSystem.BackColor = System.Drawing.Color.White;
            this.txtSAPSystem.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtSAPSystem.DrawBorder = true;
            this.txtSAPSystem.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSAPSystem.ForeColor = System.Drawing.Color.White;
            this.txtSAPSystem.Location = new System.Drawing.Point(300, 19);
            this.txtSAPSystem.MaxLength = 3;
            this.txtSAPSystem.Name = "txtSAPSystem";
            this.txtSAPSystem.PasswordChar = '\0';
            this.txtSAPSystem.SelectionLength = 0;
            this.txtSAPSystem.SelectionStart = 0;
            this.txtSAPSystem.Size = new System.Drawing.Size(325, 18);
            this.txtSAPSystem.TabIndex = 1;
            // 
            // cmbAppServer
            // 
            this.cmbAppServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbAppServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbAppServer.Location = new System.Drawing.Point(300, 219);
            this.cmbAppServer.Name = "cmbAppServer";
            this.cmbAppServer.SelectedIndex = -1;
            this.cmbAppServer.Size = new System.Drawing.Size(325, 18);
            this.cmbAppServer.TabIndex = 8;
            this.cmbAppServer.Value = "";
            // 
            // txtSystemName
            // 
            this.txtSystemName.BackColor = System.Drawing.Color.White;
            this.txtSystemName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSystemName.DrawBorder = true;
            this.txtSystemName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSystemName.ForeColor = System.Drawing.Color.White;
            this.txtSystemName.Location = new System.Drawing.Point(300, 69);
            this.txtSystemName.MaxLength = 32767;
            this.txtSystemName.Name = "txtSystemName";
            this.txtSystemName.PasswordChar = '\0';
            this.txtSystemName.SelectionLength = 0;
            this.txtSystemName.SelectionStart = 0;
            this.txtSystemName.Size = new System.Drawing.Size(325, 18);
            this.txtSystemName.TabIndex = 2;
            // 
            // txtSystemClient
            // 
            this.txtSystemClient.BackColor = System.Drawing.Color.White;
            this.txtSystemClient.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSystemClient.DrawBorder = true;
            this.txtSystemClient.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSystemClient.ForeColor = System.Drawing.Color.White;
            this.txtSystemClient.Location = new System.Drawing.Point(300, 169);
            this.txtSystemClient.MaxLength = 3;
            this.txtSystemClient.Name = "txtSystemClient";
            this.txtSystemClient.PasswordChar = '\0';
            this.txtSystemClient.SelectionLength = 0;
            this.txtSystemClient.SelectionStart = 0;
            this.txtSystemClient.Size = new System.Drawing.Size(325, 18);
            this.txtSystemClient.TabIndex = 6;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 144);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 5;
            // 
            // txtUsername
            // 
            this.txtUsername.BackColor = System.Drawing.Color.White;
            this.txtUsername.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUsername.DrawBorder = true;
            this.txtUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUsername.ForeColor = System.Drawing.Color.White;
            this.txtUsername.Location = new System.Drawing.Point(300, 118);
            this.txtUsername.MaxLength = 32767;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.PasswordChar = '\0';
            this.txtUsername.SelectionLength = 0;
            this.txtUsername.SelectionStart = 0;
            this.txtUsername.Size = new System.Drawing.Size(325, 18);
            this.txtUsername.TabIndex = 4;
            // 
            // txtSystemNumber
            // 
            this.txtSystemNumber.BackColor = System.Drawing.Color.White;
            this.txtSystemNumber.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSystemNumber.DrawBorder = true;
            this.txtSystemNumber.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSystemNumber.ForeColor = System.Drawing.Color.White;
            this.txtSystemNumber.Location = new System.Drawing.Point(300, 94);
            this.txtSystemNumber.MaxLength = 2;
            this.txtSystemNumber.Name = "txtSystemNumber";
            this.txtSystemNumber.PasswordChar = '\0';
            this.txtSystemNumber.SelectionLength = 0;
            this.txtSystemNumber.SelectionStart = 0;
            this.txtSystemNumber.Size = new System.Drawing.Size(325, 18);
            this.txtSystemNumber.TabIndex = 3;
            // 
            // txtRouting
            // 
            this.txtRouting.BackColor = System.Drawing.Color.White;
            this.txtRouting.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtRouting.DrawBorder = true;
            this.txtRouting.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRouting.ForeColor = System.Drawing.Color.White;
            this.txtRouting.Location = new System.Drawing.Point(300, 244);
            this.txtRouting.MaxLength = 32767;
            this.txtRouting.Name = "txtRouting";
            this.txtRouting.PasswordChar = '\0';
            this.txtRouting.SelectionLength = 0;
            this.txtRouting.SelectionStart = 0;
            this.txtRouting.Size = new System.Drawing.Size(325, 18);
            this.txtRouting.TabIndex = 9;
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvance.Location = new System.Drawing.Point(544, 341);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 11;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // cmbLogonGroup
            // 
            this.cmbLogonGroup.BackColor = System.Drawing.Color.Transparent;
            this.cmbLogonGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbLogonGroup.Location = new System.Drawing.Point(300, 269);
            this.cmbLogonGroup.Name = "cmbLogonGroup";
            this.cmbLogonGroup.SelectedIndex = -1;
            this.cmbLogonGroup.Size = new System.Drawing.Size(325, 18);
            this.cmbLogonGroup.TabIndex = 10;
            this.cmbLogonGroup.Value = "";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DrawBorder = false;
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label7.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label7.Location = new System.Drawing.Point(19, 269);
            this.label7.Name = "label7";
            this.label7.ShowFocus = true;
            this.label7.Size = new System.Drawing.Size(275, 14);
            this.label7.TabIndex = 39;
            this.label7.TabStop = false;
            this.label7.Text = "~2523LogonGroup";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 194);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(275, 14);
            this.label2.TabIndex = 39;
            this.label2.TabStop = false;
            this.label2.Text = "~2523ConnectionType";
            // 
            // cmbConnectionType
            // 
            this.cmbConnectionType.BackColor = System.Drawing.Color.Transparent;
            this.cmbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnectionType.Location = new System.Drawing.Point(300, 194);
            this.cmbConnectionType.Name = "cmbConnectionType";
            this.cmbConnectionType.SelectedIndex = -1;
            this.cmbConnectionType.Size = new System.Drawing.Size(325, 18);
            this.cmbConnectionType.TabIndex = 7;
            this.cmbConnectionType.Value = "";
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.DrawBorder = false;
            this.label8.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label8.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label8.Location = new System.Drawing.Point(19, 219);
            this.label8.Name = "label8";
            this.label8.ShowFocus = true;
            this.label8.Size = new System.Drawing.Size(219, 14);
            this.label8.TabIndex = 39;
            this.label8.TabStop = false;
            this.label8.Text = "~2527";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.DrawBorder = false;
            this.label9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label9.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label9.Location = new System.Drawing.Point(19, 244);
            this.label9.Name = "label9";
            this.label9.ShowFocus = true;
            this.label9.Size = new System.Drawing.Size(275, 14);
            this.label9.TabIndex = 39;
            this.label9.TabStop = false;
            this.label9.Text = "~2529";
            // 
            // StepSapProperties
            // 
            this.Controls.Add(this.txtRouting);
            this.Controls.Add(this.cmbAppServer);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.cmbConnectionType);
            this.Controls.Add(this.cmbLogonGroup);
            this.Controls.Add(this.txtSystemNumber);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtSystemClient);
            this.Controls.Add(this.txtSystemName);
            this.Controls.Add(this.txtSAPSystem);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl2624);
            this.Controls.Add(this.lbl2622);
            this.Name = STEP_NAME;
            this.StepDescription = "~SPProp";
            this.StepTitle = "~SPTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSapProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.lbl2624, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.txtSAPSystem, 0);
            this.Controls.SetChildIndex(this.txtSystemName, 0);
            this.Controls.SetChildIndex(this.txtSystemClient, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.txtUsername, 0);
            this.Controls.SetChildIndex(this.txtSystemNumber, 0);
            this.Controls.SetChildIndex(this.cmbLogonGroup, 0);
            this.Controls.SetChildIndex(this.cmbConnectionType, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.cmbAppServer, 0);
            this.Controls.SetChildIndex(this.txtRouting, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Persistent validator for the seven controls registered in the constructor.
        /// cmbLogonGroup, cmbConnectionType and txtRouting are not in it, so callers that need the
        /// logon group checked pass it to IsScreenValid.
        /// </summary>
        PreciseValidation m_validation;

        /// <summary>
        /// Remembers the advanced dialog's selected tab between openings. It stays -1 until the
        /// dialog has been closed once.
        /// </summary>
        int iSelectedTab = -1;

        public StepSapProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Must run first so the controls exist before translation, SetupName assignment and
            // validator registration below.
            InitializeComponent();

            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();

            // The wizard moves to this step after SetInstanceData_CBF calls base.OnNext.
            this.NextStep = "StepSummary";
            txtSAPSystem.SetupName = "sap-system";
            txtSystemName.SetupName = "instance-name";
            cmbAppServer.SetupName = "default-app-server";
            txtRouting.SetupName = "app-rout-string";
            txtSystemNumber.SetupName = "db-system-number";
            txtUsername.SetupName = "sap-user";
            txtSystemClient.SetupName = "client-id";
            txtPassword.SetupName = "sap-encrypted-password";
            // Marks the field as a password for the control's own handling, alongside the masked
            // input char set in the designer.
            txtPassword.IsPassword = true;
            cmbConnectionType.SetupName = "sap-connection-type";
            cmbConnectionType.UseDisplayExtention = true;
            cmbLogonGroup.SetupName = "sap-logon-group";
            // These handlers are wired here rather than in InitializeComponent, so they only take
            // effect after construction.
            cmbConnectionType.SelectedIndexChanged += new EventHandler(cmbConnectionType_SelectedIndexChanged);
            cmbLogonGroup.DropDown += new EventHandler(cmbLogonGroup_QueryPopUp);

            m_validation.SetControl(txtPassword);
            m_validation.SetControl(txtSAPSystem);
            m_validation.SetControl(txtSystemClient);
            m_validation.SetControl(txtSystemName);
            m_validation.SetControl(txtSystemNumber);
            m_validation.SetControl(txtUsername);
            m_validation.SetControl(cmbAppServer);

            txtSystemName.SetEmptyTextLabelDefault();
            // Both patterns allow empty input and digits only, matching the MaxLength limits. For
            // example, "07" matches the system-number pattern, while "7a" and "123" do not.
            txtSystemNumber.SetMaskRegularExpression(@"^[0-9]{0,2}$");
            txtSystemClient.SetMaskRegularExpression(@"^[0-9]{0,3}$");
        }

        /// <summary>
        /// True means the next drop-down should query the server. The callback sets it false just
        /// before reopening the list, so the DropDown event raised by that reopen only resets it to
        /// true and does not send a second request.
        /// </summary>
        bool m_sendMonitorRequest = true;
        private void cmbLogonGroup_QueryPopUp(object sender, EventArgs e)
        {
            if (!m_sendMonitorRequest)
            {
                m_sendMonitorRequest = true;
            }
            else
            {
                // The list is closed at once, so it only opens again once the callback has filled
                // fresh items.
                cmbLogonGroup.DroppedDown = false;

                // Checks only the persistent validator's controls; the logon group itself need not
                // be valid to fetch its choices.
                if (!IsScreenValid())
                    return;

                // The current logon group is not sent as a parameter (addLogonGroup false);
                // instead it is listed as a required field so the response can fill the combo.
                SetupRequest request = GetSetRequest("apptier-get-sap-logon-group", false);
                request.AddRequiredField("force-advanced");
                request.AddRequiredField(cmbLogonGroup);

                DisplayCommunicationInProgress(true);

                Wizard.ProgressRequest.SendProgressRequest(
                    request.GetData(),
                    true, new clsRequest.RequestCallback(this.GetLogonGroup_Callback),
                    Wizard.SessionID, "",
                    Wizard);
            }
        }

        /// <summary>
        /// On a failed response the list stays closed and m_sendMonitorRequest stays true, so the
        /// next drop-down retries the request.
        /// </summary>
        void GetLogonGroup_Callback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState eResponseState = clsProgressRequest.CheckResponse(strResponse); 
            if (eResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(xmlResponse, cmbLogonGroup);

            m_sendMonitorRequest = false;
            cmbLogonGroup.DroppedDown = true;
        }

        private void cmbConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbConnectionType.SelectedIndex == -1)
            {
                return;
            }

            clsListItem connection = (clsListItem)cmbConnectionType.SelectedItem;
            // The enable state comes from the selected item's XML flag sap-logon-group-enabled,
            // defaulting to false when the flag is absent.
            cmbLogonGroup.Enabled = XmlUtility.GetTextAsBoolWithDefault(connection.XmlItem, "sap-logon-group-enabled", false);

            if (!cmbLogonGroup.Enabled)
            {
                // Clearing the text keeps a stale group from being sent with a connection type
                // that disables it.
                cmbLogonGroup.Text = "";
            }
        }

        private void StepSapProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Runs on every showing, even when no data is reloaded below.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            LblTextDesc.Visible = false;
            if (!this.ReloadStep)
            {
                return;
            }
            // The flag is cleared before sending, so showing the step again does not repeat the
            // load until something sets ReloadStep again.
            this.ReloadStep = false;
            if (Wizard.isEdit())
            {
                StartEditMode();
            }
            else
            {
                GetApplicationServers();
            }
        }

        /// <summary>
        /// Overridden so the base advance is deferred: base.OnNext runs only in SetInstanceData_CBF
        /// after an OK response.
        /// </summary>
        public override void OnNext()
        {
            if (!IsScreenValid(cmbLogonGroup))
                return;

            SetupRequest request = GetSetRequest("apptier-set-instance-data", true);
            request.AddRequiredField("force-advanced");

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                true,
                new clsRequest.RequestCallback(SetInstanceData_CBF),
                Wizard.SessionID, "", Wizard);
        }
        #region next
        /// <summary>
        /// Builds a request of type id carrying the current value of every field. The logon group
        /// is included only when addLogonGroup is true, which is the case for the save and advanced
        /// requests but not the logon-group query.
        /// </summary>
        private SetupRequest GetSetRequest(string id, bool addLogonGroup)
        {
            SetupRequest request = new SetupRequest(id);

            request.AddParameter(txtSAPSystem);
            request.AddParameter(txtSystemName);
            request.AddParameter(cmbAppServer);
            request.AddParameter(cmbConnectionType);

            if (addLogonGroup)
            {
                request.AddParameter(cmbLogonGroup);
            }

            request.AddParameter(txtRouting);
            request.AddParameter(txtSystemNumber);
            request.AddParameter(txtUsername);
            request.AddParameter(txtSystemClient);
            request.AddParameter(txtPassword); 
                        
            return request;
        }

        private void SendSetInstanceDataAdv()
        {
            SetupRequest request = GetSetRequest("apptier-set-instance-data-adv", true);

            request.SetPopup(SetupRequest.PopupType.OPEN);
            // The request is opened as a popup and passed to GeneralTab.UpdateGetRequest in ALL
            // mode before it is sent.
            GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.ALL);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                true,
                new clsRequest.RequestCallback(SetInstallDataAdvanced_CBF),
                Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Holds the raw response of the last successful set-instance-data request. It is assigned
        /// only on an OK response and is public for code outside this class.
        /// </summary>
        public string strSetInstanceDataRes;
        void SetInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState eResponseState = clsProgressRequest.CheckResponse(strResponse);
            if (eResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            strSetInstanceDataRes = strResponse;
            // Pointing the next step back here makes its previous step return to this screen.
            Wizard.GetStep(this.NextStep).PreviousStep = StepSapProperties.STEP_NAME;
            base.OnNext();
        }
        #endregion

        #region On Display
        /// <summary>
        /// Loads the instance identified by Wizard.EntityId. It requests the system fields plus
        /// system name and logon group, which the new-instance path does not ask for.
        /// </summary>
        private void StartEditMode()
        {
            SetupRequest request = new SetupRequest("apptier-edit");

            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddParameter("instance-id", Wizard.EntityId);

            request.AddRequiredField(txtSystemName);
            request.AddRequiredField(cmbLogonGroup);

            AddSystemRequiredFields(request);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                true,
                new clsRequest.RequestCallback(GetEditInstanceDataCallback),
                Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Used for a new instance. It requests only the system fields, so system name and logon
        /// group are not filled on this path.
        /// </summary>
        private void GetApplicationServers()
        {
            SetupRequest request = new SetupRequest("apptier-get-servers");
            AddSystemRequiredFields(request);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                true,
                new clsRequest.RequestCallback(GetApplicationServersCallback),
                Wizard.SessionID, "", Wizard);
        }

        private void AddSystemRequiredFields(SetupRequest request)
        {
            request.AddRequiredField(txtSAPSystem);
            request.AddRequiredField(cmbAppServer);
            request.AddRequiredField(cmbConnectionType);
            request.AddRequiredField(txtRouting);
            request.AddRequiredField(txtSystemNumber);
            request.AddRequiredField(txtUsername);
            request.AddRequiredField(txtSystemClient);
            request.AddRequiredField(txtPassword);
        }

        private void GetApplicationServersCallback(string strResponse)
        {
            // Existing server items are cleared before filling; the edit callback does not clear
            // them.
            cmbAppServer.Items.Clear();
            FillFields(strResponse);
        }

        private void GetEditInstanceDataCallback(string strResponse)
        {
            FillFields(strResponse);
        }

        /// <summary>
        /// Shared by the edit and new-instance callbacks. The XML is parsed only after
        /// CheckResponse reports OK, and then all ten input controls are filled from the same
        /// document.
        /// </summary>
        private void FillFields(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState eResponseState = clsProgressRequest.CheckResponse(strResponse);
            if (eResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(xmlResponse, cmbAppServer);
            clsBaseApptierWizard.Fill(xmlResponse, cmbLogonGroup);
            clsBaseApptierWizard.Fill(xmlResponse, cmbConnectionType);
            clsBaseApptierWizard.Fill(xmlResponse, txtSAPSystem);
            clsBaseApptierWizard.Fill(xmlResponse, txtSystemName);
            clsBaseApptierWizard.Fill(xmlResponse, txtRouting);
            clsBaseApptierWizard.Fill(xmlResponse, txtSystemNumber);
            clsBaseApptierWizard.Fill(xmlResponse, txtUsername);
            clsBaseApptierWizard.Fill(xmlResponse, txtPassword);
            clsBaseApptierWizard.Fill(xmlResponse, txtSystemClient); 
        }
        #endregion

        /// <summary>
        /// Builds a temporary validator for the extra controls and combines it with the persistent
        /// one. The non-short-circuit &amp; runs both validators, so every invalid control is
        /// checked even when the first result is false.
        /// </summary>
        private bool IsScreenValid(params Control[] controls)
        {
            PreciseValidation validation = new PreciseValidation();
            foreach (Control control in controls)
            {
                validation.SetControl(control);
            }

            return (validation.Validate() & m_validation.Validate());
        }

        private void btnAdvance_Click(object sender, EventArgs e)
        {
            // The logon group is validated here, as in OnNext, because the advanced request
            // includes it.
            if (IsScreenValid(cmbLogonGroup))
                SendSetInstanceDataAdv();
        }

        #region Hybrid Advaced
        /// <summary>
        /// Shows the advanced dialog modally with the server response and restores the previously
        /// selected tab. After the dialog closes it saves the tab index and disposes the dialog.
        /// Cancel sends an apptier-set-advanced request with a CANCEL popup; OK sends nothing
        /// further.
        /// </summary>
        private void SetInstallDataAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState eResponseState = clsProgressRequest.CheckResponse(strResponse);
            if (eResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            DisplayCommunicationInProgress(false);
            dlgAdvanced Dlg = new dlgAdvanced(Wizard);
            Dlg.strAdvancedResponse = strResponse;
            Dlg.AdvancedTab.SelectedIndex = iSelectedTab;
            Dlg.ShowDialog();

            DialogResult DlgRes = Dlg.DialogResult;
            iSelectedTab = Dlg.AdvancedTab.SelectedIndex;
            Dlg.Dispose();
            if (DlgRes == DialogResult.Cancel)
            {
                DisplayCommunicationInProgress(true);

                SetupRequest request = new SetupRequest("apptier-set-advanced");
                request.SetPopup(SetupRequest.PopupType.CANCEL);

                Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                    true,
                    new clsRequest.RequestCallback(SetAdvancedCancel_CBF),
                    Wizard.SessionID, "", Wizard);
            }
            else if (DlgRes == DialogResult.OK)
            {
                DisplayCommunicationInProgress(false);
            }
        }

        /// <summary>
        /// Only turns the progress display off; the response is not checked.
        /// </summary>
        private void SetAdvancedCancel_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }
        #endregion
    }
}
