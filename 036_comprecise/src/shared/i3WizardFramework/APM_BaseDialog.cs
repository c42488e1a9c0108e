using System;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;

namespace com.precise.shared.i3WizardFramework
{
	/// <summary>
	/// Frame of the installer's dialogs: a header with the title and the communication animation,
	/// the content panel, a gray line and the OK, Cancel and Help buttons. Subclass designers fill
	/// panelContainer and move the lower part when they change the height; a wider dialog widens
	/// the header, the panel and the line, and OK and Cancel keep to its right.
	/// </summary>
	public class APM_BaseDialog : Form
	{
		public string strSrcFilesPath = "";

		private string m_helpIndex = "";
		private string m_dialogDescription = "";

		protected Panel panel1;
		protected PictureBox pictureBox3;
		protected PreciseLabel lblTitle;
		protected PictureBox picBoxAnimation;
		protected Panel panelContainer;
		protected PictureBox pbxGrayLine;
		protected PreciseButton btnOk;
		protected PreciseButton btnCancel;
		protected PreciseButton btnHelp;

		public APM_BaseDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The dialog's title text, as a resource key ("~key") or plain text.
		/// </summary>
		public string DialogDescription
		{
			get { return m_dialogDescription; }
			set { m_dialogDescription = value; }
		}

		public void initHelpParams(string srcFilesPath, string helpIndex)
		{
			strSrcFilesPath = srcFilesPath;
			m_helpIndex = helpIndex;
		}

		public void hideHelp()
		{
			btnHelp.Visible = false;
		}

		public void DisplayCommunicationInProgress(bool displayAnimation)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<bool>(DisplayCommunicationInProgress), displayAnimation);
				return;
			}
			picBoxAnimation.Image = displayAnimation ? BaseResource.dialogCommunication_animOn : BaseResource.dialogCommunication_animOff;
		}

		protected virtual string getSrcFilesPath()
		{
			return strSrcFilesPath;
		}

		protected virtual string getStepName()
		{
			return m_helpIndex;
		}

		protected virtual string getHelpOpenerType()
		{
			return "dialog";
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			clsLogger.log("Help of " + getHelpOpenerType() + " " + getStepName(), clsLogger.LogLevels.Fine);
			APM_BaseWizard.OpenHelpPage(getSrcFilesPath(), getStepName());
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.lblTitle = new PreciseLabel();
			this.picBoxAnimation = new PictureBox();
			this.pictureBox3 = new PictureBox();
			this.panelContainer = new Panel();
			this.pbxGrayLine = new PictureBox();
			this.btnOk = new PreciseButton();
			this.btnCancel = new PreciseButton();
			this.btnHelp = new PreciseButton();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxAnimation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = BaseResource.DialogHeader;
			this.panel1.Controls.Add(this.lblTitle);
			this.panel1.Controls.Add(this.picBoxAnimation);
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(480, 35);
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.BackColor = Color.Transparent;
			this.lblTitle.FontType = PreciseLabel.LabelType.TITLE_SMALL;
			this.lblTitle.Location = new Point(19, 11);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(57, 14);
			// 
			// picBoxAnimation
			// 
			this.picBoxAnimation.BackColor = Color.Transparent;
			this.picBoxAnimation.Image = BaseResource.dialogCommunication_animOff;
			this.picBoxAnimation.Location = new Point(270, 5);
			this.picBoxAnimation.Name = "picBoxAnimation";
			this.picBoxAnimation.Size = new Size(200, 25);
			this.picBoxAnimation.SizeMode = PictureBoxSizeMode.CenterImage;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = BaseResource.DialogHeader_blueStripe;
			this.pictureBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pictureBox3.Location = new Point(0, 33);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new Size(480, 10);
			this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
			// 
			// panelContainer
			// 
			this.panelContainer.BackColor = Color.White;
			this.panelContainer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.panelContainer.Location = new Point(0, 43);
			this.panelContainer.Name = "panelContainer";
			this.panelContainer.Size = new Size(478, 406);
			// 
			// pbxGrayLine
			// 
			this.pbxGrayLine.Image = BaseResource.DialoggrayLine_pxl;
			this.pbxGrayLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pbxGrayLine.Location = new Point(0, 457);
			this.pbxGrayLine.Name = "pbxGrayLine";
			this.pbxGrayLine.Size = new Size(480, 1);
			this.pbxGrayLine.SizeMode = PictureBoxSizeMode.StretchImage;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOk.Location = new Point(290, 477);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.Location = new Point(384, 477);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new Point(19, 477);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// APM_BaseDialog
			// 
			this.BackColor = Color.White;
			this.ClientSize = new Size(480, 517);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.panelContainer);
			this.Controls.Add(this.pbxGrayLine);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "APM_BaseDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxAnimation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
