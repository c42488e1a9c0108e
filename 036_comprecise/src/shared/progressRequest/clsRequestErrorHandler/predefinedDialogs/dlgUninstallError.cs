/*
 * Dialog that shows an uninstall error and lets the user choose retry, ignore or abort, storing
 * the choice as a small XML string read through GetRequestParams. The constructor builds the
 * designer controls, adds a rounded Grouper holding an error icon, a message label and the error
 * text, and translates control texts. It sets the result to Abort before any button is pressed.
 * The OK button writes Retry when radioRetry is checked and Ignore otherwise, and the cancel
 * button writes Abort.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;

using com.precise.shared.resource;
using com.precise.shared.utils;
using System.Resources;


using System.Drawing.Text;


namespace com.precise.shared.progressRequest.clsRequestErrorHandler.predefinedDialogs
{
	/// <summary>
	/// Dialog shown when an uninstall step fails, offering retry, ignore or abort.
	/// </summary>
	public class dlgUninstallError : APM_BaseDialog
	{
		private BaseControls.PreciseLabel label1;
        private BaseControls.PreciseRadio radioIgnore;
		private BaseControls.PreciseRadio radioRetry;
		private BaseControls.PreciseLabel label2;
		private BaseControls.PreciseLabel label3;
        private BaseControls.PreciseLabel label4;
        private Grouper m_grouper;
        private com.precise.shared.BaseControls.PreciseLabel m_lblMessage;
		private com.precise.shared.BaseControls.PreciseLabel m_lblError;
		private System.Windows.Forms.Panel m_panelIcon;
		/// <summary>
		///		Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		

		public dlgUninstallError(string ErrorMessage)
		{
			// Required designer support
			InitializeComponent();
            // DrawGrouping creates m_lblError and the other grouped controls, so it must run
            // before the texts are translated and before m_lblError is set below.
            DrawGrouping();
            resource.clsResource.TranslateControls(this.Controls);
			// The error text is assigned after translation, so the translation step never sees it.
			m_lblError.Text = ErrorMessage;
			// Calculate the minimum height as per the text inside it!
			int iWidth = m_grouper.Width - m_lblError.Left;
			// The label spans from its left offset to the grouper's width; for example, a
			// 445-pixel grouper with the label at 10 gives 435.
			m_lblError.Width = iWidth;
			int iCharsForEachRow = iWidth;
			int iNumberOfRows = 1 + m_lblError.Width / iCharsForEachRow;
			// The height is multiplied by the row count; with width and divisor both 435, 435/435
			// gives 1 and two rows, so a height of 22 becomes 44.
			m_lblError.Height = m_lblError.Height * iNumberOfRows;

			//call the parent base function
			UpdateResult("Abort");
			// The window title comes from the resource and replaces the empty Text left by
			// InitializeComponent.
			this.Text = clsResource.GetRes("UninstallError_000");
			// APM_BaseWizard.m_instance is read without a null check, so a wizard instance must
			// exist before this dialog is constructed.
			initHelpParams(com.precise.shared.i3WizardFramework.APM_BaseWizard.m_instance.strSrcFilesPath
				, "ignore_error");
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.radioRetry = new com.precise.shared.BaseControls.PreciseRadio();
			this.radioIgnore = new com.precise.shared.BaseControls.PreciseRadio();
			this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
			this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
			this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.FlatAppearance.BorderSize = 0;
			this.btnCancel.Location = new System.Drawing.Point(384, 473);
			this.btnCancel.Text = "~ABORT";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.Location = new System.Drawing.Point(290, 473);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			this.btnHelp.Location = new System.Drawing.Point(19, 473);
			// 
			// panelContainer
			// 
			this.panelContainer.Controls.Add(this.label3);
			this.panelContainer.Controls.Add(this.label2);
			this.panelContainer.Controls.Add(this.radioIgnore);
			this.panelContainer.Controls.Add(this.radioRetry);
			this.panelContainer.Controls.Add(this.label1);
			this.panelContainer.Size = new System.Drawing.Size(478, 388);
			// 
			// lblTitle
			// 
			this.lblTitle.Size = new System.Drawing.Size(0, 14);
			this.lblTitle.Text = "";
			// 
			// pbxGrayLine
			// 
			this.pbxGrayLine.Location = new System.Drawing.Point(0, 453);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label4);
			this.panel1.Tag = "";
			this.panel1.Controls.SetChildIndex(this.label4, 0);
			this.panel1.Controls.SetChildIndex(this.lblTitle, 0);
			// 
			// label1
			// 
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.EnableChangeColor = false;
			this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label1.Location = new System.Drawing.Point(16, 229);
			this.label1.Name = "label1";
			this.label1.ShowFocus = false;
			this.label1.Size = new System.Drawing.Size(442, 24);
			this.label1.TabIndex = 10;
			this.label1.TabStop = false;
			this.label1.Text = "~UninstallError_003";
			// 
			// radioRetry
			// 
			this.radioRetry.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.radioRetry.Location = new System.Drawing.Point(17, 267);
			this.radioRetry.Name = "radioRetry";
			this.radioRetry.Size = new System.Drawing.Size(20, 20);
			this.radioRetry.TabIndex = 11;
			// 
			// radioIgnore
			// 
			this.radioIgnore.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.radioIgnore.Location = new System.Drawing.Point(17, 322);
			this.radioIgnore.Name = "radioIgnore";
			this.radioIgnore.Size = new System.Drawing.Size(20, 20);
			this.radioIgnore.TabIndex = 12;
			// 
			// label2
			// 
			this.label2.DoGotFocus = false;
			this.label2.DrawBorder = false;
			this.label2.EnableChangeColor = false;
			this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label2.Location = new System.Drawing.Point(43, 269);
			this.label2.Name = "label2";
			this.label2.ShowFocus = false;
			this.label2.Size = new System.Drawing.Size(391, 45);
			this.label2.TabIndex = 14;
			this.label2.TabStop = false;
			this.label2.Text = "~UninstallError_004";
			// 
			// label3
			// 
			this.label3.DoGotFocus = false;
			this.label3.DrawBorder = false;
			this.label3.EnableChangeColor = false;
			this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label3.Location = new System.Drawing.Point(45, 324);
			this.label3.Name = "label3";
			this.label3.ShowFocus = false;
			this.label3.Size = new System.Drawing.Size(391, 43);
			this.label3.TabIndex = 15;
			this.label3.TabStop = false;
			this.label3.Text = "~UninstallError_005";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.DoGotFocus = false;
			this.label4.DrawBorder = false;
			this.label4.EnableChangeColor = false;
			this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label4.Location = new System.Drawing.Point(12, 11);
			this.label4.Name = "label4";
			this.label4.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.label4.ShowFocus = false;
			this.label4.Size = new System.Drawing.Size(119, 14);
			this.label4.TabIndex = 17;
			this.label4.TabStop = false;
			this.label4.Text = "~UninstallError_001";
			// 
			// dlgUninstallError
			// 
			this.ClientSize = new System.Drawing.Size(480, 513);
			this.DialogDescription = "";
			this.Name = "dlgUninstallError";
			this.Text = "";
			this.panelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Builds the rounded box at the top of panelContainer that holds the error icon, the
        /// message label and the error label; m_lblError exists only after this runs.
        /// </summary>
        private void DrawGrouping()
        {
            m_grouper = new Grouper();
            m_panelIcon = new System.Windows.Forms.Panel();
            m_lblMessage = new com.precise.shared.BaseControls.PreciseLabel();
            m_lblError = new com.precise.shared.BaseControls.PreciseLabel();
            
            m_grouper.Controls.Add(m_panelIcon);
            m_grouper.Controls.Add(m_lblMessage);
            m_grouper.Controls.Add(m_lblError);
            this.panelContainer.Controls.Add(m_grouper);
            // 
            // panelIcon
            // 
            m_panelIcon.Location = new System.Drawing.Point(10, 15);
            m_panelIcon.Name = "panelIcon";
            m_panelIcon.Size = new System.Drawing.Size(50, 50);
            m_panelIcon.TabIndex = 16;
            // The icon is drawn by the Paint handler instead of being set as an image.
            m_panelIcon.Paint += new System.Windows.Forms.PaintEventHandler(this.panelIcon_Paint);
            // 
            // lblMessage
            // 
            m_lblMessage.AutoSize = true;
            m_lblMessage.Location = new System.Drawing.Point(95, 26);
            m_lblMessage.Name = "lblMessage";
            m_lblMessage.Size = new System.Drawing.Size(101, 14);
            m_lblMessage.TabIndex = 9;
            m_lblMessage.Text = "~UninstallError_002";
            // 
            // lblError
            // 
            m_lblError.BackColor = System.Drawing.Color.Transparent;
            m_lblError.Location = new System.Drawing.Point(10, 79);
            m_lblError.Name = "lblError";
            m_lblError.Size = new System.Drawing.Size(402, 22);
            m_lblError.TabIndex = 13;
            m_lblError.Text = "the error message";

            this.m_grouper.SuspendLayout();
            
            // AutoSize together with MaximumSize lets the box grow with its contents up to 445 by
            // 210 pixels.
            m_grouper.AutoSize = true;
            m_grouper.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(247)))), ((int)(((byte)(185)))));
            m_grouper.BackgroundGradientColor = System.Drawing.Color.White;
            m_grouper.BackgroundGradientMode = Grouper.GroupBoxGradientMode.None;
            m_grouper.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(169)))), ((int)(((byte)(86)))));
            m_grouper.BorderThickness = 1F;
            m_grouper.CustomGroupBoxColor = System.Drawing.Color.White;
            
            m_grouper.GroupImage = null;
            m_grouper.Location = new System.Drawing.Point(19, 11);
            m_grouper.MaximumSize = new System.Drawing.Size(445, 210);
            m_grouper.Name = "grpNew";
            m_grouper.Padding = new System.Windows.Forms.Padding(20);
            m_grouper.PaintGroupBox = false;
            m_grouper.RoundCorners = 10;
            m_grouper.Size = new System.Drawing.Size(445, 121);
            m_grouper.TabIndex = 18;
			

            this.m_grouper.ResumeLayout(false);
            this.m_grouper.PerformLayout();
        }

		/// <summary>
		/// Holds the result XML, starting as an empty string and replaced by UpdateResult from the
		/// constructor onward.
		/// </summary>
		private string strReturnRequestParams = "";
		/// <summary>
		/// 
		/// </summary>
		public string GetRequestParams
		{
			get
			{
				return strReturnRequestParams;
			}
		}
		/// <summary>
		/// This function translates the Result string to the xml that the process server expects.
		/// </summary>
		/// <param name="button"></param>
		private void UpdateResult(string button)
		{
			// The button name is inserted without escaping; this class passes only Abort, Retry
			// and Ignore, so "Retry" gives <button>Retry</button>.
			this.strReturnRequestParams = "<button>" + button + "</button>";
		}
		/// <summary>
		/// Handles the OK button: retries or ignores according to the selected option.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOk_Click(object sender, EventArgs e)
		{
			// radioIgnore is never read; any state other than radioRetry being checked, including
			// neither option checked, gives Ignore.
			if (radioRetry.Checked)
			{
				this.UpdateResult("Retry");
			}
			else
			{
				this.UpdateResult("Ignore");
			}
		}

		/// <summary>
		/// Cancels the input process on this file
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.UpdateResult("Abort");
		}

		private void panelIcon_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The 32x32 icon is placed at the panel's Location (10, 15) in the panel's own
			// coordinates, so it sits within the 50x50 panel, offset from its top-left corner.
			e.Graphics.DrawIcon(System.Drawing.SystemIcons.Error
				, new Rectangle(this.m_panelIcon.Location, new Size(32, 32)));

		}
	}
}
