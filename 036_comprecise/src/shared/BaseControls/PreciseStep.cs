using System;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;

namespace com.precise.shared.BaseControls
{
	/// <summary>
	/// A page of a PreciseMainForm: title, explanation and its own Back, Next, Cancel and Help
	/// buttons. The main form shows one step at a time in its step panel; subclasses override the
	/// button handlers to move between the steps.
	/// </summary>
	public class PreciseStep : PreciseUserControl
	{
		private PreciseMainForm m_main;
		private string m_resource = "";
		private bool m_buttonsYFixed = false;

		private PreciseLabel lblTitle;
		private PreciseLabel lblExplanation;
		private PreciseButton btnBack;
		private PreciseButton btnNext;
		private PreciseButton btnCancel;
		private PreciseButton btnHelp;
		private System.ComponentModel.IContainer components = null;

		public PreciseStep()
		{
			InitializeComponent();
		}

		/// <summary>
		/// resource names the step in the main form's left bar.
		/// </summary>
		public PreciseStep(PreciseMainForm main, string resource) : this()
		{
			m_main = main;
			m_resource = resource;
		}

		public PreciseMainForm GetMainForm()
		{
			return m_main;
		}

		public string getName()
		{
			return clsResource.GetRes(m_resource);
		}

		#region Called by the main form
		/// <summary>
		/// Called each time the step is shown; the step stays disabled when it returns false.
		/// </summary>
		public virtual bool ActivateStep()
		{
			return true;
		}

		/// <summary>
		/// Called before the step is put into the main form's step panel.
		/// </summary>
		public virtual void PreAddActions()
		{
		}

		/// <summary>
		/// Called when the user leaves the step through the left bar; true asks to be called again.
		/// </summary>
		public virtual bool LeaveStepByNavigation()
		{
			return false;
		}

		public void SetVisibleFromOtherThread(bool visible)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool>(setVisible), visible);
			}
			else
			{
				setVisible(visible);
			}
		}

		public void SetEnabledFromOtherThread(bool enabled)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<bool>(setEnabled), enabled);
			}
			else
			{
				setEnabled(enabled);
			}
		}

		protected virtual void setVisible(bool visible)
		{
			Visible = visible;
		}

		protected virtual void setEnabled(bool enabled)
		{
			Enabled = enabled;
		}
		#endregion

		#region Buttons
		protected virtual void btnBack_Click(object sender, EventArgs e)
		{
		}

		protected virtual void btnNext_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Closing the main form ends the session (PreciseMainForm.NiceClose).
		/// </summary>
		protected virtual void btnCancel_Click(object sender, EventArgs e)
		{
			m_main.Close();
		}

		protected virtual string getHelpProjectName()
		{
			return "";
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			APM_BaseWizard.OpenHelpPage(m_main.getServerUrl(), getHelpProjectName() + GetType().Name);
		}

		public void setButtonNextEnabled(bool enabled)
		{
			btnNext.Enabled = enabled;
		}

		public void setButtonBackEnabled(bool enabled)
		{
			btnBack.Enabled = enabled;
		}

		public void SetButtonCancelEnabled(bool enabled)
		{
			btnCancel.Enabled = enabled;
		}

		public void setButtonCancelText(string text)
		{
			btnCancel.Text = text;
		}

		public void setBtnHelpVisible(bool visible)
		{
			btnHelp.Visible = visible;
		}

		/// <summary>
		/// The last page keeps only the Cancel (close) button.
		/// </summary>
		public void setLastWindow()
		{
			btnBack.Visible = false;
			btnNext.Visible = false;
		}

		public void setButtonsY(int y)
		{
			m_buttonsYFixed = true;
			btnBack.Top = y;
			btnNext.Top = y;
			btnCancel.Top = y;
			btnHelp.Top = y;
		}

		public void setButtonHelpX(int x)
		{
			btnHelp.Left = x;
		}

		/// <summary>
		/// Back and Next keep their place to the left of Cancel.
		/// </summary>
		public void setButtonCancelX(int x)
		{
			btnCancel.Left = x;
			btnNext.Left = x - 100;
			btnBack.Left = x - 191;
		}

		/// <summary>
		/// Unless setButtonsY fixed them, the buttons stay 32 pixels above the bottom.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (!m_buttonsYFixed && btnCancel != null)
			{
				int y = Height - 32;
				btnBack.Top = y;
				btnNext.Top = y;
				btnCancel.Top = y;
				btnHelp.Top = y;
			}
		}
		#endregion

		#region Title and explanation
		public void setTitleResource(string resource)
		{
			lblTitle.Text = clsResource.GetRes(resource);
		}

		public void setExplanationResource(string resource)
		{
			lblExplanation.Text = clsResource.GetRes(resource);
		}

		public void setTitleFontType(PreciseLabel.LabelType type)
		{
			lblTitle.FontType = type;
		}

		public void setExplanationFontType(PreciseLabel.LabelType type)
		{
			lblExplanation.FontType = type;
		}

		public void setTitleLocation(Point location)
		{
			lblTitle.Location = location;
		}

		public void setExplanationLocation(Point location)
		{
			lblExplanation.Location = location;
		}

		public void setBackgroundImage(Image image)
		{
			BackgroundImage = image;
		}
		#endregion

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
			this.lblTitle = new PreciseLabel();
			this.lblExplanation = new PreciseLabel();
			this.btnBack = new PreciseButton();
			this.btnNext = new PreciseButton();
			this.btnCancel = new PreciseButton();
			this.btnHelp = new PreciseButton();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.BackColor = Color.Transparent;
			this.lblTitle.FontType = PreciseLabel.LabelType.BIG_BOLD;
			this.lblTitle.Location = new Point(20, 20);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(700, 20);
			// 
			// lblExplanation
			// 
			this.lblExplanation.AutoSize = true;
			this.lblExplanation.BackColor = Color.Transparent;
			this.lblExplanation.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.lblExplanation.Location = new Point(19, 50);
			this.lblExplanation.Name = "lblExplanation";
			this.lblExplanation.Size = new Size(700, 16);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new Point(20, 585);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Text = "Help";
			this.btnHelp.Visible = false;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// btnBack
			// 
			this.btnBack.Location = new Point(469, 585);
			this.btnBack.Name = "btnBack";
			this.btnBack.Text = "Back";
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Location = new Point(560, 585);
			this.btnNext.Name = "btnNext";
			this.btnNext.Text = "Next";
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new Point(660, 585);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// PreciseStep
			// 
			this.BackColor = Color.White;
			this.BackgroundImageLayout = ImageLayout.None;
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblExplanation);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.Name = "PreciseStep";
			this.Size = new Size(760, 617);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
