using System;

namespace com.precise.framework
{
    partial class StepConnectI3
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.I3EditServerName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditListenerPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPW = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditAdminPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditAdminUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~ConnectDesc";
            // 
            // I3EditServerName
            // 
            this.I3EditServerName.BackColor = System.Drawing.Color.White;
            this.I3EditServerName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditServerName.DoGotFocus = false;
            this.I3EditServerName.DrawBorder = true;
            this.I3EditServerName.ForeColor = System.Drawing.Color.White;
            this.I3EditServerName.Location = new System.Drawing.Point(300, 44);
            this.I3EditServerName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditServerName.MaxLength = 32767;
            this.I3EditServerName.Name = "I3EditServerName";
            this.I3EditServerName.PasswordChar = '\0';
            this.I3EditServerName.SelectionLength = 0;
            this.I3EditServerName.SelectionStart = 0;
            this.I3EditServerName.Size = new System.Drawing.Size(325, 18);
            this.I3EditServerName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(19, 44);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(160, 15);
            this.label1.TabIndex = 6;
            this.label1.TabStop = false;
            this.label1.Text = "~ServerNameOrIP";
            // 
            // I3EditListenerPort
            // 
            this.I3EditListenerPort.BackColor = System.Drawing.Color.White;
            this.I3EditListenerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditListenerPort.DoGotFocus = false;
            this.I3EditListenerPort.DrawBorder = true;
            this.I3EditListenerPort.ForeColor = System.Drawing.Color.White;
            this.I3EditListenerPort.Location = new System.Drawing.Point(300, 69);
            this.I3EditListenerPort.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditListenerPort.MaxLength = 5;
            this.I3EditListenerPort.Name = "I3EditListenerPort";
            this.I3EditListenerPort.PasswordChar = '\0';
            this.I3EditListenerPort.SelectionLength = 0;
            this.I3EditListenerPort.SelectionStart = 0;
            this.I3EditListenerPort.Size = new System.Drawing.Size(325, 18);
            this.I3EditListenerPort.TabIndex = 1;
            // 
            // LblPW
            // 
            this.LblPW.BackColor = System.Drawing.Color.Transparent;
            this.LblPW.DoGotFocus = false;
            this.LblPW.DrawBorder = false;
            this.LblPW.EnableChangeColor = false;
            this.LblPW.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPW.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPW.Location = new System.Drawing.Point(19, 69);
            this.LblPW.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblPW.Name = "LblPW";
            this.LblPW.ShowFocus = true;
            this.LblPW.Size = new System.Drawing.Size(160, 15);
            this.LblPW.TabIndex = 20;
            this.LblPW.TabStop = false;
            this.LblPW.Text = "~ConnectPort";
            // 
            // I3EditAdminPass
            // 
            this.I3EditAdminPass.BackColor = System.Drawing.Color.White;
            this.I3EditAdminPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditAdminPass.DoGotFocus = false;
            this.I3EditAdminPass.DrawBorder = true;
            this.I3EditAdminPass.ForeColor = System.Drawing.Color.White;
            this.I3EditAdminPass.Location = new System.Drawing.Point(300, 119);
            this.I3EditAdminPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditAdminPass.MaxLength = 32767;
            this.I3EditAdminPass.Name = "I3EditAdminPass";
            this.I3EditAdminPass.PasswordChar = '\0';
            this.I3EditAdminPass.SelectionLength = 0;
            this.I3EditAdminPass.SelectionStart = 0;
            this.I3EditAdminPass.Size = new System.Drawing.Size(325, 18);
            this.I3EditAdminPass.TabIndex = 3;
            // 
            // I3EditAdminUser
            // 
            this.I3EditAdminUser.BackColor = System.Drawing.Color.White;
            this.I3EditAdminUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditAdminUser.DoGotFocus = false;
            this.I3EditAdminUser.DrawBorder = true;
            this.I3EditAdminUser.ForeColor = System.Drawing.Color.White;
            this.I3EditAdminUser.Location = new System.Drawing.Point(300, 94);
            this.I3EditAdminUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditAdminUser.MaxLength = 32767;
            this.I3EditAdminUser.Name = "I3EditAdminUser";
            this.I3EditAdminUser.PasswordChar = '\0';
            this.I3EditAdminUser.SelectionLength = 0;
            this.I3EditAdminUser.SelectionStart = 0;
            this.I3EditAdminUser.Size = new System.Drawing.Size(325, 18);
            this.I3EditAdminUser.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.EnableChangeColor = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.Location = new System.Drawing.Point(19, 119);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(160, 20);
            this.label2.TabIndex = 26;
            this.label2.TabStop = false;
            this.label2.Text = "~ConnectPassword";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(19, 94);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(160, 20);
            this.label3.TabIndex = 25;
            this.label3.TabStop = false;
            this.label3.Text = "~ConnectUser";
            // 
            // StepConnectI3
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.I3EditAdminUser);
            this.Controls.Add(this.I3EditAdminPass);
            this.Controls.Add(this.I3EditListenerPort);
            this.Controls.Add(this.LblPW);
            this.Controls.Add(this.I3EditServerName);
            this.Controls.Add(this.label1);
            this.Name = STEP_NAME;
            this.NextStep = "StepProgressConnect";
            this.PreviousStep = "StepInstallType";
            this.StepDescription = "~ConnectTitle";
            this.StepTitle = "~DescriptionAddNode";
            this.SaveDataStep += new System.EventHandler(this.StepConnectI3_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepConnectI3_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepConnectI3_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.I3EditServerName, 0);
            this.Controls.SetChildIndex(this.LblPW, 0);
            this.Controls.SetChildIndex(this.I3EditListenerPort, 0);
            this.Controls.SetChildIndex(this.I3EditAdminPass, 0);
            this.Controls.SetChildIndex(this.I3EditAdminUser, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.ResumeLayout(false);
        }

        #endregion

        protected com.precise.shared.BaseControls.PreciseTextBox I3EditServerName;
        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditListenerPort;
        private com.precise.shared.BaseControls.PreciseLabel LblPW;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditAdminPass;
        protected com.precise.shared.BaseControls.PreciseTextBox I3EditAdminUser;
        private com.precise.shared.BaseControls.PreciseLabel label2;
        private com.precise.shared.BaseControls.PreciseLabel label3;
    }
}
