using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;
using com.precise.shared.resource;

namespace com.precise.shared.i3WizardFramework
{
	/// <summary>
	/// The wizard form: a header with the title of the step shown, a left bar listing the stages,
	/// the step panel and the Back, Next, Cancel and Help buttons. Subclasses register their steps
	/// by name in LoadSteps; each step names its next and previous step, and the buttons are
	/// handed to the step shown.
	/// </summary>
	public class APM_BaseWizard : Form
	{
		public enum StepDirection
		{
			Forward,
			Backward
		}

		#region Left bar and image keys
		public const string LEFT_BAR_STEP_RECOMMEND = "4499";
		public const string LEFT_BAR_STEP_PROPERTIES = "4500";
		public const string LEFT_BAR_STEP_SUMMARY = "4501";
		public const string LEFT_BAR_STEP_INSTALL = "4502";
		public const string LEFT_BAR_STEP_ACTION_ITEMS = "4503";
		public const string LEFT_BAR_STEP_FINISH = "4504";

		public const string WIZARD_TOP_IMAGE = "Wizard_top";
		public const string WIZARD_SIDE_IMAGE = "Wizard_side";
		public const string WIZARD_SERVER_TOP_IMAGE = "Wizard_Server_top";
		/// <summary>The step name of the Oracle instance properties step.</summary>
		public const string STEP_ORACLE = "StepOracleProperties";
		#endregion

		/// <summary>
		/// The wizard created last and not yet closed; requests use it to reach the UI thread.
		/// </summary>
		public static APM_BaseWizard m_instance;

		/// <summary>
		/// Base URL of the GUI server (or the CD root), used for help and files.
		/// </summary>
		public string strSrcFilesPath = "";

		private APM_BaseWizard m_previousInstance;
		private APM_WizardStepDictionary m_steps = new APM_WizardStepDictionary();
		private APM_BaseStep m_currentStep;
		private string m_firstStepName = "";
		private string m_title = "";
		private bool m_isMainWizard = false;
		private ArrayList m_leftBarSteps = new ArrayList();
		private string m_leftBarCurrent = "";

		protected Panel panelStep;
		private Panel panelLeftBar;
		private PreciseLabel lblStepTitle;
		private PreciseLabel lblStepDescription;
		private PictureBox picBoxAnimation;
		private PreciseButton btnBack;
		private PreciseButton btnNext;
		private PreciseButton btnCancel;
		private PreciseButton btnHelp;

		public event EventHandler LoadSteps;
		public event EventHandler NextClicked;
		public event EventHandler BackClicked;
		public event EventHandler FinishClicked;
		public event EventHandler CancelClicked;

		public APM_BaseWizard()
		{
			InitializeComponent();
			m_previousInstance = m_instance;
			m_instance = this;
			FormClosed += new FormClosedEventHandler(APM_BaseWizard_FormClosed);
			FormClosed += new FormClosedEventHandler(RestoreInstance);
		}

		/// <summary>
		/// Lays out the anchored controls at once: Mono's ResumeLayout(false) takes their places as they stand for their
		/// anchors, so a subclass that sets its own ClientSize there would leave the Right anchored buttons where they were.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			LayoutEngine.Layout(this, new LayoutEventArgs(this, "Bounds"));
			base.OnClientSizeChanged(e);
		}

		#region Properties
		public string FirstStepName
		{
			get { return m_firstStepName; }
			set { m_firstStepName = value; }
		}

		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		public bool NextEnabled
		{
			get { return btnNext.Enabled; }
			set { btnNext.Enabled = value; }
		}

		public bool BackEnabled
		{
			get { return btnBack.Enabled; }
			set { btnBack.Enabled = value; }
		}

		/// <summary>
		/// Caption of the Next button while the step that set it is shown (Install, Uninstall ...).
		/// </summary>
		public string SummaryButtonText
		{
			get { return btnNext.Text; }
			set { btnNext.Text = value; }
		}

		public bool IsMainWizard
		{
			get { return m_isMainWizard; }
		}

		public void setIsMainWizard(bool isMainWizard)
		{
			m_isMainWizard = isMainWizard;
		}

		public void SetCancelVisible(bool visible)
		{
			btnCancel.Visible = visible;
		}
		#endregion

		#region Steps
		public void AddStep(string stepName, APM_BaseStep step)
		{
			// Setting Wizard subscribes the step to the buttons; only the step shown receives them.
			step.Wizard = this;
			m_steps[stepName] = step;
		}

		/// <summary>
		/// Returns null for a name that was never added.
		/// </summary>
		public APM_BaseStep GetStep(string stepName)
		{
			return m_steps[stepName];
		}

		public void MoveNext()
		{
			if (m_currentStep == null || m_currentStep.NextStep == "" || m_currentStep.IsFinished)
			{
				return;
			}
			ShowStep(m_currentStep.NextStep, StepDirection.Forward);
		}

		public void MoveBack()
		{
			if (m_currentStep == null || m_currentStep.PreviousStep == "")
			{
				return;
			}
			ShowStep(m_currentStep.PreviousStep, StepDirection.Backward);
		}

		/// <summary>
		/// The buttons get their default state first, so the step's ShowingStep handler can
		/// change them.
		/// </summary>
		private void ShowStep(string stepName, StepDirection direction)
		{
			APM_BaseStep step = GetStep(stepName);
			if (step == null)
			{
				clsLogger.log("Wizard step not found: " + stepName, clsLogger.LogLevels.Severe);
				return;
			}
			if (m_currentStep != null)
			{
				m_currentStep.StepTitleChanged -= new EventHandler(CurrentStep_TextChanged);
				m_currentStep.StepDescriptionChanged -= new EventHandler(CurrentStep_TextChanged);
				panelStep.Controls.Remove(m_currentStep);
			}
			m_currentStep = step;
			step.Dock = DockStyle.Fill;
			panelStep.Controls.Add(step);
			step.StepTitleChanged += new EventHandler(CurrentStep_TextChanged);
			step.StepDescriptionChanged += new EventHandler(CurrentStep_TextChanged);

			btnNext.Text = "Next";
			NextEnabled = true;
			BackEnabled = step.PreviousStep != "";
			step.FireShowEvent(new ShowStepEventArgs(direction));
			if (m_currentStep == step && step.IsFinished)
			{
				btnNext.Text = "Finish";
			}
			CurrentStep_TextChanged(step, EventArgs.Empty);
		}

		private void CurrentStep_TextChanged(object sender, EventArgs e)
		{
			if (sender != m_currentStep)
			{
				return;
			}
			lblStepTitle.Text = clsResource.GetTRes(m_currentStep.StepTitle);
			lblStepDescription.Text = clsResource.GetTRes(m_currentStep.StepDescription);
		}

		/// <summary>
		/// The steps are added by the LoadSteps handlers, reset once, and the first one is shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (LoadSteps != null)
			{
				LoadSteps(this, EventArgs.Empty);
			}
			foreach (APM_BaseStep step in m_steps.Values)
			{
				step.FireResetStepEvent();
			}
			ShowStep(m_firstStepName, StepDirection.Forward);
		}
		#endregion

		#region Buttons
		/// <summary>
		/// Every added step listens to the wizard's buttons; a click goes to the step shown and
		/// to listeners that are not steps.
		/// </summary>
		private void RaiseToCurrentStep(EventHandler handlers)
		{
			if (handlers == null)
			{
				return;
			}
			// The step current at the click: a handler that moves the wizard on must not pass the click to the next step.
			APM_BaseStep current = m_currentStep;
			foreach (EventHandler handler in handlers.GetInvocationList())
			{
				if (!(handler.Target is APM_BaseStep) || handler.Target == current)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			if (m_currentStep != null && m_currentStep.IsFinished)
			{
				RaiseToCurrentStep(FinishClicked);
			}
			else
			{
				RaiseToCurrentStep(NextClicked);
			}
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			RaiseToCurrentStep(BackClicked);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			RaiseToCurrentStep(CancelClicked);
		}

		protected virtual void help_Click(object sender, EventArgs e)
		{
			OpenHelp("");
		}

		/// <summary>
		/// Opens the help page of the step shown: prefix plus the step's help index.
		/// </summary>
		protected void OpenHelp(string prefix)
		{
			string helpIndex = m_currentStep == null ? "" : m_currentStep.GetHelpIndex();
			OpenHelpPage(strSrcFilesPath, prefix + helpIndex);
		}

		/// <summary>
		/// Help pages are the html files under i3/docs of the GUI server or CD.
		/// </summary>
		internal static void OpenHelpPage(string srcFilesPath, string helpIndex)
		{
			string url = srcFilesPath + "/i3/docs/" + helpIndex + ".html";
			try
			{
				Process.Start(url);
			}
			catch (Exception ex)
			{
				clsLogger.log("Cannot open help " + url + ": " + ex.Message, clsLogger.LogLevels.Warning, ex);
			}
		}
		#endregion

		#region Communication animation
		public virtual void DisplayCommunicationInProgress(bool displayAnimation)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<bool>(DisplayCommunicationInProgress), displayAnimation);
				return;
			}
			picBoxAnimation.Image = displayAnimation ? BaseResource.communication_animOn : BaseResource.communication_animOff;
		}
		#endregion

		#region Left bar
		private class LeftBarStep
		{
			public string Key;
			public bool Indented;
			public bool Hidden;
		}

		/// <summary>
		/// Adds an entry named by a resource key. An indented entry belongs to the entry above it;
		/// a hidden one is listed only while a step of its section is current.
		/// </summary>
		public void LeftBarStepAdd(string resKey, bool isIndented = false, bool isHidden = false)
		{
			LeftBarStep step = new LeftBarStep();
			step.Key = resKey;
			step.Indented = isIndented;
			step.Hidden = isHidden;
			m_leftBarSteps.Add(step);
			LeftBarDraw();
		}

		public void LeftBarAddStandard()
		{
			LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND);
			LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES);
			LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY);
			LeftBarStepAdd(LEFT_BAR_STEP_INSTALL);
			LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS);
			LeftBarStepAdd(LEFT_BAR_STEP_FINISH);
		}

		public void LeftBarStepSetCurrent(string resKey)
		{
			m_leftBarCurrent = resKey;
			LeftBarDraw();
		}

		public void LeftBarClearAll()
		{
			m_leftBarSteps.Clear();
			m_leftBarCurrent = "";
			LeftBarDraw();
		}

		/// <summary>
		/// Rebuilds the bar: one 29 pixel row an entry, the current one selected.
		/// </summary>
		private void LeftBarDraw()
		{
			string currentSection = null;
			string section = null;
			foreach (LeftBarStep step in m_leftBarSteps)
			{
				if (!step.Indented)
				{
					section = step.Key;
				}
				if (step.Key == m_leftBarCurrent)
				{
					currentSection = section;
				}
			}

			panelLeftBar.SuspendLayout();
			while (panelLeftBar.Controls.Count > 0)
			{
				panelLeftBar.Controls[0].Dispose();
			}
			int row = 0;
			section = null;
			foreach (LeftBarStep step in m_leftBarSteps)
			{
				if (!step.Indented)
				{
					section = step.Key;
				}
				else if (step.Hidden && section != currentSection)
				{
					continue;
				}
				bool selected = step.Key == m_leftBarCurrent;
				Panel rowPanel = new Panel();
				rowPanel.BackColor = Color.Transparent;
				rowPanel.BackgroundImageLayout = ImageLayout.None;
				rowPanel.Location = new Point(5, 29 * row);
				rowPanel.Size = new Size(164, 30);
				if (selected)
				{
					rowPanel.BackgroundImage = ImageManager.GetImage(step.Indented ? "application_step_bar_indent_selected" : "application_step_bar_title_selected");
				}

				PreciseLabel label = new PreciseLabel();
				label.BackColor = Color.Transparent;
				label.FontType = selected ? PreciseLabel.LabelType.BOLD : (step.Indented ? PreciseLabel.LabelType.SMALL_BLUE : PreciseLabel.LabelType.SMALLER_BLUE);
				label.Location = new Point(step.Indented ? 32 : 10, 7);
				label.Size = new Size(rowPanel.Width - label.Location.X, 18);
				label.Text = clsResource.GetRes(step.Key);
				rowPanel.Controls.Add(label);
				panelLeftBar.Controls.Add(rowPanel);
				row++;
			}
			panelLeftBar.ResumeLayout();
		}
		#endregion

		#region Closing
		/// <summary>
		/// Closing the main wizard ends the installer process.
		/// </summary>
		protected virtual void APM_BaseWizard_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (IsMainWizard)
			{
				Environment.Exit(0);
			}
		}

		private void RestoreInstance(object sender, FormClosedEventArgs e)
		{
			if (m_instance == this)
			{
				m_instance = m_previousInstance;
			}
		}
		#endregion

		#region Designer generated code
		private void InitializeComponent()
		{
			this.panelStep = new Panel();
			this.panelLeftBar = new Panel();
			this.lblStepTitle = new PreciseLabel();
			this.lblStepDescription = new PreciseLabel();
			this.picBoxAnimation = new PictureBox();
			this.btnBack = new PreciseButton();
			this.btnNext = new PreciseButton();
			this.btnCancel = new PreciseButton();
			this.btnHelp = new PreciseButton();
			((System.ComponentModel.ISupportInitialize)(this.picBoxAnimation)).BeginInit();
			this.SuspendLayout();
			// 
			// panelStep
			// 
			this.panelStep.BackColor = Color.White;
			this.panelStep.Location = new Point(174, 81);
			this.panelStep.Name = "panelStep";
			this.panelStep.Size = new Size(644, 582);
			// 
			// panelLeftBar
			// 
			this.panelLeftBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.panelLeftBar.BackColor = Color.Transparent;
			this.panelLeftBar.BackgroundImage = ImageManager.GetImage(WIZARD_SIDE_IMAGE);
			this.panelLeftBar.BackgroundImageLayout = ImageLayout.None;
			this.panelLeftBar.Location = new Point(0, 81);
			this.panelLeftBar.Name = "panelLeftBar";
			this.panelLeftBar.Size = new Size(174, 582);
			// 
			// lblStepTitle
			// 
			this.lblStepTitle.BackColor = Color.Transparent;
			this.lblStepTitle.FontType = PreciseLabel.LabelType.TITLE_HUGE;
			this.lblStepTitle.Location = new Point(184, 14);
			this.lblStepTitle.Name = "lblStepTitle";
			this.lblStepTitle.Size = new Size(600, 28);
			// 
			// lblStepDescription
			// 
			this.lblStepDescription.BackColor = Color.Transparent;
			this.lblStepDescription.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.lblStepDescription.Location = new Point(186, 48);
			this.lblStepDescription.Name = "lblStepDescription";
			this.lblStepDescription.Size = new Size(600, 20);
			// 
			// picBoxAnimation
			// 
			this.picBoxAnimation.BackColor = Color.Transparent;
			this.picBoxAnimation.Image = BaseResource.communication_animOff;
			this.picBoxAnimation.Location = new Point(10, 50);
			this.picBoxAnimation.Name = "picBoxAnimation";
			this.picBoxAnimation.Size = new Size(154, 25);
			this.picBoxAnimation.SizeMode = PictureBoxSizeMode.CenterImage;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnHelp.Location = new Point(184, 680);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new EventHandler(this.help_Click);
			// 
			// btnBack
			// 
			this.btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnBack.Location = new Point(546, 680);
			this.btnBack.Name = "btnBack";
			this.btnBack.Text = "Back";
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnNext.Location = new Point(637, 680);
			this.btnNext.Name = "btnNext";
			this.btnNext.Text = "Next";
			this.btnNext.Click += new EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Location = new Point(737, 680);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// APM_BaseWizard
			// 
			this.BackColor = Color.White;
			this.BackgroundImage = ImageManager.GetImage(WIZARD_TOP_IMAGE);
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new Size(830, 716);
			this.Controls.Add(this.panelStep);
			this.Controls.Add(this.panelLeftBar);
			this.Controls.Add(this.lblStepTitle);
			this.Controls.Add(this.lblStepDescription);
			this.Controls.Add(this.picBoxAnimation);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "APM_BaseWizard";
			this.StartPosition = FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.picBoxAnimation)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
