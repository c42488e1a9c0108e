using System;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared.BaseControls;

namespace com.precise.server
{
    partial class StepServerUnix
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepServerUnix));
            this.I3EditDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblDirDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.BtnDir = new com.precise.shared.BaseControls.PreciseButton();
            this.LblDir = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.RadioBtnAuto = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnManual = new com.precise.shared.BaseControls.PreciseRadio();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(425, 30);
            this.LblTextDesc.Text = "~AS50";
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(200, 168);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(212, 18);
            this.I3EditDir.TabIndex = 2;
            // 
            // lblDirDesc
            // 
            this.lblDirDesc.DoGotFocus = false;
            this.lblDirDesc.DrawBorder = false;
            this.lblDirDesc.EnableChangeColor = true;
            this.lblDirDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDirDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDirDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblDirDesc.Location = new System.Drawing.Point(38, 131);
            this.lblDirDesc.Name = "lblDirDesc";
            this.lblDirDesc.ShowFocus = true;
            this.lblDirDesc.Size = new System.Drawing.Size(406, 30);
            this.lblDirDesc.TabIndex = 29;
            this.lblDirDesc.TabStop = false;
            this.lblDirDesc.Text = "~AS53";
            // 
            // BtnDir
            // 
            this.BtnDir.AllowResize = true;
            this.BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnDir.BackgroundImage")));
            this.BtnDir.Enabled = false;
            this.BtnDir.FlatAppearance.BorderSize = 0;
            this.BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnDir.Location = new System.Drawing.Point(419, 168);
            this.BtnDir.Name = "BtnDir";
            this.BtnDir.Size = new System.Drawing.Size(25, 18);
            this.BtnDir.TabIndex = 3;
            this.BtnDir.Text = "...";
            this.BtnDir.UseVisualStyleBackColor = false;
            this.BtnDir.Click += new System.EventHandler(this.BtnDir_Click);
            // 
            // LblDir
            // 
            this.LblDir.DoGotFocus = false;
            this.LblDir.DrawBorder = false;
            this.LblDir.EnableChangeColor = true;
            this.LblDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDir.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDir.Location = new System.Drawing.Point(38, 168);
            this.LblDir.Name = "LblDir";
            this.LblDir.ShowFocus = true;
            this.LblDir.Size = new System.Drawing.Size(156, 15);
            this.LblDir.TabIndex = 28;
            this.LblDir.TabStop = false;
            this.LblDir.Text = "~AS54";
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(200, 106);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(244, 18);
            this.I3EditPass.TabIndex = 1;
            this.I3EditPass.TextChanged += new System.EventHandler(this.I3EditPass_TextChanged);
            // 
            // RadioBtnAuto
            // 
            this.RadioBtnAuto.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnAuto.Location = new System.Drawing.Point(19, 56);
            this.RadioBtnAuto.Name = "RadioBtnAuto";
            this.RadioBtnAuto.Size = new System.Drawing.Size(81, 18);
            this.RadioBtnAuto.TabIndex = 22;
            this.RadioBtnAuto.Text = "~AS52";
            this.RadioBtnAuto.CheckedChanged += new System.EventHandler(this.RadioBtnAuto_CheckedChanged);
            // 
            // RadioBtnManual
            // 
            this.RadioBtnManual.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnManual.Location = new System.Drawing.Point(19, 193);
            this.RadioBtnManual.Name = "RadioBtnManual";
            this.RadioBtnManual.Size = new System.Drawing.Size(81, 18);
            this.RadioBtnManual.TabIndex = 21;
            this.RadioBtnManual.Text = "~AS51";
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(200, 81);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(244, 18);
            this.I3EditUser.TabIndex = 0;
            this.I3EditUser.TextChanged += new System.EventHandler(this.I3EditUser_TextChanged);
            // 
            // LblPass
            // 
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = true;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(38, 106);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(156, 15);
            this.LblPass.TabIndex = 20;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~AS19";
            // 
            // LblUser
            // 
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = true;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(38, 81);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(156, 14);
            this.LblUser.TabIndex = 19;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~AS18";
            // 
            // StepServerUnix
            // 
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.lblDirDesc);
            this.Controls.Add(this.BtnDir);
            this.Controls.Add(this.LblDir);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.RadioBtnAuto);
            this.Controls.Add(this.RadioBtnManual);
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblUser);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepServer";
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepServerUnix_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.Controls.SetChildIndex(this.RadioBtnManual, 0);
            this.Controls.SetChildIndex(this.RadioBtnAuto, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.LblDir, 0);
            this.Controls.SetChildIndex(this.BtnDir, 0);
            this.Controls.SetChildIndex(this.lblDirDesc, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.ResumeLayout(false);

        }//InitializeComponent

        #endregion

        private PreciseTextBox I3EditDir;
        private PreciseLabel lblDirDesc;
        private PreciseButton BtnDir;
        private PreciseLabel LblDir;
        private PreciseTextBox I3EditPass;
        private PreciseRadio RadioBtnAuto;
        private PreciseRadio RadioBtnManual;
        private PreciseTextBox I3EditUser;
        private PreciseLabel LblPass;
        private PreciseLabel LblUser;


    }
}//namespace
