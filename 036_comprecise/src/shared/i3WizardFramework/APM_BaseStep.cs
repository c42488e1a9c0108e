/*
 * Provides the base user control for a wizard step. It holds the step's title, description,
 * previous and next step names, layout and images, and raises a change event through the inherited
 * Events list, keyed by static objects, when one of these is set. Once a wizard is assigned
 * through the Wizard property, its Next, Back, Finish and Cancel clicks are routed to OnNext,
 * OnBack, OnFinish and OnCancel. Next and Finish first raise ValidateStep, stop if a handler
 * cancels, and otherwise raise SaveDataStep before the wizard moves or closes. SetFieldValue and
 * SetDatasetValue copy values in opposite directions between a DataRow and a named child control,
 * chosen by the row's control-type column. DisplayCommunicationInProgress keeps a locked count of
 * pending requests and keeps the wizard's busy indicator on while the count is above zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using com.precise.shared.logger;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using com.precise.shared.BaseControls;
using System.Reflection;

namespace com.precise.shared.i3WizardFramework
{
	#region APM_BaseStep
	/// <summary>
	/// This class handles all of the logic behind a wizard step
	/// </summary>
	[DefaultEvent("ShowingStep")]
	public class APM_BaseStep : PreciseUserControl
	{
		#region Protected Members
		// Default Page sizes
		protected static Size DefaultExteriorPageSize = new Size(528, 402);
		protected static Size DefaultInteriorPageSize = new Size(528, 402);
		
		// Animated buttons states for exterior pages
		protected static readonly Image SideBarAnimationOn = new Bitmap(BaseResource.communication_animOn);
		/// <summary>
		/// The four static bitmaps are built from resources once, when the class is first used, and
		/// every step instance shares them.
		/// </summary>
		protected static readonly Image SideBarAnimationOff = new Bitmap(BaseResource.communication_animOff);
		
		// Animated buttaon states for interior pages
		protected static readonly Image TopBarAnimationOn = new Bitmap(BaseResource.animation1);
		protected static readonly Image TopBarAnimationOff = new Bitmap(BaseResource.header);
		/// <summary>
		/// IsFinished compares NextStep with this marker, so a step whose next-step name is exactly
		/// this string counts as the last step.
		/// </summary>
		public const string FinishStep = "FINISHED";
		#endregion
		
		#region Private Members
		/// <summary>
		/// Count of outstanding communication requests, changed only under m_locker; the busy
		/// indicator stays on while it is above zero.
		/// </summary>
		int m_requests = 0;
		private IContainer components = null;
		private string title = "";
		private string TxtDescription = "";
		private APM_BaseWizard wizard;
        public const string WIZARD_STEP_IMAGE = "Wizard_Step";
        /// <summary>
        /// Created in InitializeComponent; UpdateLayout makes it visible for both the exterior and
        /// interior layouts.
        /// </summary>
        public PreciseLabel LblTextDesc;
		private string previousStep = "";
		private string nextStep = "";
		private Image sideBarImage;
		private Image sideBarAnimation;
		private Image topBarAnimation;
		private PageLayout pageLayout;
		/// <summary>
		/// Number of dotted guide lines drawn in from each side edge, and only in design mode.
		/// </summary>
		private int numLinesToDraw = 3;
		private bool reloadStep = true;
		private bool firstLoadStep = true;
		#region Events
		/// <summary>
		/// Static keys into the inherited Events list. Each event's add, remove and raise methods
		/// use the same key, and one key serves every instance.
		/// </summary>
		private static readonly object stepTitleChanged = new object();
		private static readonly object stepDescriptionChanged = new object();
		private static object previousStepChanged = new object();
		private static object nextStepChanged = new object();
		private static object showingStep = new object();
		private static object sideBarImageChanged = new object();
		private static object sideBarAnimationChanged = new object();
		private static object topBarAnimationChanged = new object();
		private static object resetStep = new object();
		private static object validateStep = new object();
		private static object pageLayoutChanged = new object();
		private static object saveDataStep = new object();
		#endregion
		/// <summary>
		/// Serializes changes to m_requests in DisplayCommunicationInProgress.
		/// </summary>
		private object m_locker = new object();
		#endregion
	
		#region Constructors
		/// <summary>
		///  Constructor
		/// </summary>
		protected APM_BaseStep()
		{
			// This runs on every step construction, before InitializeComponent, and sets the skin
			// on the default look-and-feel, which applies to the whole application and not just
			// this control.
			DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(PreciseSkinProject).Assembly);
			DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "PreciseSkin";
			InitializeComponent();
			// Initialize Values
			pageLayout = com.precise.shared.i3WizardFramework.PageLayout.InteriorPage;
			

			// The background is fetched from the shared image manager under the WIZARD_STEP_IMAGE
			// key; ImageLayout.None draws it once at the top-left, without stretching or tiling.
			BackgroundImage = com.precise.shared.BaseControls.ImageManager.GetImage(WIZARD_STEP_IMAGE);
			this.BackgroundImageLayout = ImageLayout.None;
		}

		/// <summary>
		///  Constructor
		/// </summary>
		public APM_BaseStep(APM_BaseWizard myWizard)
			: this()
		{
			// Stores the wizard directly rather than through SetWizard, so the click handlers are
			// hooked only when the Wizard property is later assigned.
			wizard = myWizard;
		}
		#endregion
		
        #region Public Methods
        /// <summary>
        /// Use this to get a custom help reference when it differs from the actual step class name
        /// </summary>
        public virtual string GetHelpIndex()
        {
            // Defaults to the control's Name, so a subclass overrides this only when its help
            // entry is named differently.
            return this.Name;
        }
        #endregion


		#region Public Properties
		[Description("Gets/Sets the text that will be displayed in the white portion above the step")]
		[Category("Wizard Step")]
		[DefaultValue("Step Title")]
		[Browsable(true)]
		public string StepTitle
		{
			get { return title; }
			set 
			{ 
				title = value;
				// Raised on every assignment, even when the new title equals the old one.
				OnStepTitleChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Stores the text and raises StepDescriptionChanged; the setter does not write the text
		/// into LblTextDesc itself.
		/// </summary>
		public string StepDescription
		{
			get { return TxtDescription; }
			set
			{
				TxtDescription = value;
				OnStepDescriptionChanged(EventArgs.Empty);
			}
		}
		[Description("Gets/Sets the previous step in the wizard process")]
		[Category("Wizard Step")]
		[DefaultValue("")]
		[Browsable(true)]
		public string PreviousStep
		{
			get { return previousStep; }
			set 
			{ 
				previousStep = value;
				OnPreviousStepChanged(EventArgs.Empty);
			}
		}
		[Description("Gets/Sets the next step in the wizard process")]
		[Category("Wizard Step")]
		[DefaultValue("")]
		[Browsable(true)]
		public string NextStep
		{
			get { return nextStep; }
			set 
			{
				nextStep = value;
				OnNextStepChanged(EventArgs.Empty);
			}
		}
		[Browsable(false)]
		public APM_BaseWizard Wizard
		{
			get { return wizard; }
			// Goes through SetWizard so that the click handlers move from the old wizard to the
			// new one.
			set { SetWizard(value); }
		}
		private void SetWizard(APM_BaseWizard myWizard)
		{
			// Detaching must happen while the field still holds the old wizard, because
			// DetachWizard reads the Wizard property; assigning first would unhook from the new
			// wizard instead.
			if (wizard != null)
			{
				DetachWizard();
			}

			wizard = myWizard;

			// Assigning null clears the wizard without attaching, so the step is left with no
			// click handlers.
			if (myWizard != null)
			{
				AttachWizard();
			}
		}
		private void DetachWizard()
		{
			// Removing a freshly built delegate works because delegate equality compares target
			// and method, so each one matches the handler added in AttachWizard.
			Wizard.NextClicked -=new EventHandler(Wizard_OnNextClicked);
			Wizard.BackClicked -= new EventHandler(Wizard_OnBackClicked);
			Wizard.FinishClicked -= new EventHandler(Wizard_OnFinishClicked);
			Wizard.CancelClicked -= new EventHandler(Wizard_OnCancelClicked);
		}
		private void AttachWizard()
		{
			// Each call adds one subscription per event. SetWizard always detaches first, so
			// assigning the same wizard again does not double the handlers.
			Wizard.NextClicked += new EventHandler(Wizard_OnNextClicked);
			Wizard.BackClicked += new EventHandler(Wizard_OnBackClicked);
			Wizard.FinishClicked += new EventHandler(Wizard_OnFinishClicked);
			Wizard.CancelClicked += new EventHandler(Wizard_OnCancelClicked);
		}
		[Description("Gets/Sets whether this is the last step of the wizard")]
		[Category("Wizard Step")]
		[DefaultValue(false)]
		[Browsable(true)]
		public bool IsFinished
		{
			// True only when NextStep holds exactly FinishStep.
			get { return nextStep == FinishStep; }
			set 
			{
				// The setter writes the field directly, so unlike the NextStep property it raises
				// no NextStepChanged. Setting false also erases any other next-step name, leaving
				// an empty string.
				if (value)
					nextStep = FinishStep;
				else
					nextStep = "";
			}
		}
		[Description("Gets/Sets the page layout for this step")]
		[Category("Wizard Step")]
		[DefaultValue(PageLayout.InteriorPage)]
		[Browsable(true)]
		public PageLayout PageLayout
		{
			get { return pageLayout;  }
			set 
			{
				pageLayout = value;
				// The layout is applied before PageLayoutChanged fires, so handlers already see
				// the new colour and label visibility.
				UpdateLayout(pageLayout);
				OnPageLayoutChanged(EventArgs.Empty);
			}
		}
		[Description("Gets/Sets the image to display in the sidebar for exterior pages")]
		[Browsable(true)]
		[DefaultValue(null)]
		[Category("Wizard Step")]
		public Image SideBarImage
		{
			get { return sideBarImage; }
			set
			{
				sideBarImage = value;
				OnSideBarImageChanged(EventArgs.Empty);
			}
		}
		[Description("Gets/Sets the animation to display in the sidebar for all pages")]
		[DefaultValue(null)]
		[Category("Wizard Step")]
		[Browsable(true)]
		public Image SideBarAnimation
		{
			get { return sideBarAnimation; }
			set
			{
				sideBarAnimation = value;
				OnSideBarAnimationChanged(EventArgs.Empty);
			}
		}
		[DefaultValue(null)]
		[Description("Gets/Sets the animation to display in the topbar for all pages")]
		[Category("Wizard Step")]
		[Browsable(true)]
		public Image TopBarAnimation
		{
			get { return topBarAnimation; }
			set
			{
				topBarAnimation = value;
				OnTopBarAnimationChanged(EventArgs.Empty);
			}
		}
		[DefaultValue(true)]
		[Category("Wizard Step")]
		[Description("Gets/Sets the property that says whether to reload the step or not")]
		[Browsable(true)]
		public bool ReloadStep
		{
			get { return reloadStep; }
			set { reloadStep = value; }
		}

		[Category("Wizard Step")]
		[Description("Gets/Sets the property that says if this is the first time the step ia loaded")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool FirstLoadStep
		{
			get { return firstLoadStep; }
			set { firstLoadStep = value; }
		}

		[Description("The number of lines to draw on the outside to help with placing controls, not used at runtime")]
		[Category("Design")]
		[Browsable(true)]
		[DefaultValue(3)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int NumLinesToDraw
		{
			get { return numLinesToDraw; }
			set
			{
				// Invalidate followed by Refresh forces an immediate repaint, so the design-time
				// guide lines follow the new count at once.
				numLinesToDraw = value;
				Invalidate();
				Refresh();
			}
		}
		#endregion

		#region Public Event Methods

		/// <summary>
		/// Validation runs first. A ValidateStep handler that sets Cancel keeps the wizard on this
		/// step and skips SaveDataStep; otherwise data is saved before the move. With no
		/// ValidateStep handlers Cancel stays false, and the step always advances.
		/// </summary>
		public virtual void OnNext()
		{
			CancelEventArgs e = new CancelEventArgs();
			OnValidateStep(e);
			if (!e.Cancel)
			{
				OnSaveDataStep(EventArgs.Empty);
				Wizard.MoveNext();
			}
		}
		/// <summary>
		/// Going back skips both validation and SaveDataStep, so edits on this step are not passed
		/// to save handlers.
		/// </summary>
		protected virtual void OnBack()
		{
			Wizard.MoveBack();
		}
		/// <summary>
		/// Uses the same validate-then-save sequence as OnNext, but on success it sets DialogResult
		/// to OK and closes the wizard instead of moving on.
		/// </summary>
		protected virtual void OnFinish()
		{
			CancelEventArgs e = new CancelEventArgs();
			OnValidateStep(e);
			if (!e.Cancel)
			{
				OnSaveDataStep(EventArgs.Empty);
				Wizard.DialogResult = DialogResult.OK;
				Wizard.Close();
			}
		}
		/// <summary>
		/// Cancel skips both validation and saving.
		/// </summary>
		protected virtual void OnCancel()
		{
			Wizard.DialogResult = DialogResult.Cancel;
			// For a modal wizard, setting DialogResult already ends the dialog in Windows Forms,
			// so Close is called explicitly only when the wizard is shown modelessly.
			if (!Wizard.Modal)
			{
				Wizard.Close();
			}
		}

		public event EventHandler NextStepChanged
		{
			add { Events.AddHandler(nextStepChanged, value); }
			remove { Events.RemoveHandler(nextStepChanged, value); }
		}
		protected virtual void OnNextStepChanged(EventArgs e)
		{
			// Events[key] returns the combined delegate for the key, or null when nothing is
			// subscribed, hence the null check; every raise method below follows this pattern.
			EventHandler eh = (EventHandler)Events[nextStepChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the PreviousStep property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler PreviousStepChanged
		{
			add { Events.AddHandler(previousStepChanged, value); }
			remove { Events.RemoveHandler(previousStepChanged, value); }
		}
		protected virtual void OnPreviousStepChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[previousStepChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the StepTitle property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler StepTitleChanged
		{
			add { Events.AddHandler(stepTitleChanged, value); }
			remove { Events.RemoveHandler(stepTitleChanged, value); }
		}
		protected virtual void OnStepTitleChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[stepTitleChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the StepDescription property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler StepDescriptionChanged
		{
			add { Events.AddHandler(stepDescriptionChanged, value); }
			remove { Events.RemoveHandler(stepDescriptionChanged, value); }
		}
		protected virtual void OnStepDescriptionChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[stepDescriptionChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired every time the step is shown in the wizard")]
		[Browsable(true)]
		[Category("Wizard")]
		public event ShowStepEventHandler ShowingStep
		{
			add { Events.AddHandler(showingStep, value); }
			remove { Events.RemoveHandler(showingStep, value); }
		}
		protected virtual void OnShowingStep(ShowStepEventArgs e)
		{
			ShowStepEventHandler eh = (ShowStepEventHandler)Events[showingStep];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the step needs to reset itself, this is fired when the wizard is reset and when the wizard is first shown")]
		[Browsable(true)]
		[Category("Wizard")]
		public event EventHandler ResetStep
		{
			add { Events.AddHandler(resetStep, value); }
			remove { Events.RemoveHandler(resetStep, value); }
		}
		protected virtual void OnResetStep(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[resetStep];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when moving to the next step")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event CancelEventHandler ValidateStep
		{
			add { Events.AddHandler(validateStep, value); }
			remove { Events.RemoveHandler(validateStep, value); }
		}

		/// <summary>
		/// Handlers run in subscription order on one shared CancelEventArgs, so a later handler
		/// sees, and can overwrite, a Cancel set by an earlier one.
		/// </summary>
		protected virtual void OnValidateStep(CancelEventArgs e)
		{
			CancelEventHandler eh = (CancelEventHandler)Events[validateStep];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when moving to the next step")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler SaveDataStep
		{
			add { Events.AddHandler(saveDataStep, value); }
			remove { Events.RemoveHandler(saveDataStep, value); }
		}
		protected virtual void OnSaveDataStep(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[saveDataStep];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the PageLayout property has changed")]
		[Browsable(true)]
		[Category("Wizard")]
		public event EventHandler PageLayoutChanged
		{
			add { Events.AddHandler(pageLayoutChanged, value); }
			remove { Events.RemoveHandler(pageLayoutChanged, value); }
		}
		protected virtual void OnPageLayoutChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[pageLayoutChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the SideBarImage property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler SideBarImageChanged
		{
			add { Events.AddHandler(sideBarImageChanged, value); }
			remove { Events.RemoveHandler(sideBarImageChanged, value); }
		}
		protected virtual void OnSideBarImageChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[sideBarImageChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the SideBarAnimation property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler SideBarAnimationChanged
		{
			add { Events.AddHandler(sideBarAnimationChanged, value); }
			remove { Events.RemoveHandler(sideBarAnimationChanged, value); }
		}
		protected virtual void OnSideBarAnimationChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[sideBarAnimationChanged];
			if (eh != null)
				eh(this, e);
		}
		[Description("Fired when the TopBarAnimation property has changed")]
		[Browsable(true)]
		[Category("Wizard Step")]
		public event EventHandler TopBarAnimationChanged
		{
			add { Events.AddHandler(topBarAnimationChanged, value); }
			remove { Events.RemoveHandler(topBarAnimationChanged, value); }
		}
		protected virtual void OnTopBarAnimationChanged(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[topBarAnimationChanged];
			if (eh != null)
				eh(this, e);
		}
		#endregion

		#region Event Handling

		/// <summary>
		/// The four click relays ignore sender and arguments and call the overridable step methods,
		/// so subclasses change behaviour by overriding OnNext, OnBack, OnFinish or OnCancel.
		/// </summary>
		private void Wizard_OnNextClicked(object o, EventArgs e)
		{
			OnNext();
		}
		private void Wizard_OnBackClicked(object o, EventArgs e)
		{
			OnBack();
		}
		private void Wizard_OnFinishClicked(object o, EventArgs e)
		{
			OnFinish();
		}
		private void Wizard_OnCancelClicked(object o, EventArgs e)
		{
			OnCancel();
		}
		
		/// <summary>
		/// Applies the current layout once the control loads, so a layout chosen before loading is
		/// reflected on screen.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			UpdateLayout(pageLayout);
		}

		// Only be called in designer mode

		/// <summary>
		/// Draws the guidelines on the form when in design mode
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Guide lines are painted only in design mode, to help place controls.
			if (DesignMode)
			{
				// Lines start 8 pixels in from the left edge and step 16 pixels right; with the
				// default count of 3 they fall at x = 8, 24 and 40.
				Point p1 = new Point(8, 0);
				Point p2 = new Point(8, Height);
				Graphics g = e.Graphics;
				// The using block disposes the dotted pen after both loops.
				using (Pen pen = new Pen(SystemColors.ControlText))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					for (int i = 0; i < numLinesToDraw; i++)
					{
						g.DrawLine(pen, p1, p2);
						p1.Offset(16, 0);
						p2.Offset(16, 0);
					}

					// Mirrored from the right edge: for the default 644-pixel width and 3 lines, x
					// = 636, 620 and 604.
					p1 = new Point(Width - 8, 0);
					p2 = new Point(Width - 8, Height);
					for (int i = 0; i < numLinesToDraw; i++)
					{
						g.DrawLine(pen, p1, p2);
						p1.Offset(-16, 0);
						p2.Offset(-16, 0);
					}
				}
			}
		}
		/// <summary>
		/// These internal hooks let other classes in the assembly raise ShowingStep and ResetStep
		/// on a step, since the On methods are protected.
		/// </summary>
		internal void FireShowEvent(ShowStepEventArgs e)
		{
			OnShowingStep(e);
		}
		internal void FireResetStepEvent()
		{
			OnResetStep(EventArgs.Empty);
		}
		#endregion
		#region Protected Methods
		/// <summary>
		/// Takes in a pagelayout and updates the look of the step based upon it
		/// </summary>
		protected virtual void UpdateLayout(PageLayout layout)
		{
			// None leaves the colour and label visibility as they are.
			if (layout == PageLayout.None)
				return;

			// Exterior and Interior set the same white background and visible description label;
			// any other value passes through with no change.
			switch (layout)
			{
                case PageLayout.ExteriorPage:
                    BackColor = Color.White;
                    LblTextDesc.Visible = true;
                    break;
                case PageLayout.InteriorPage:
                    BackColor = Color.White;
                    LblTextDesc.Visible = true;
                    break;
			}
		}
        /// <summary>
        /// Fills the control named controlName on the step named stepName from one DataRow. The
        /// firstLoadStep parameter hides the field of the same name: true reads the default-value
        /// column, false reads the value column. The row's control-type column selects the cast,
        /// and unknown types are skipped. Controls[name] searches only direct children, so a nested
        /// or missing control yields null and the assignment throws, and a control of another type
        /// fails the cast.
        /// </summary>
        protected virtual void SetFieldValue(string stepName, DataRow dRow, string controlName, bool firstLoadStep)
        {
            string myField;
            if (firstLoadStep == true)
            {
                myField = BaseResource.defaultValue;
            }
            else
            {
                myField = BaseResource.value;
            }

            // The cast requires the control-type column to hold a string; DBNull there throws
            // InvalidCastException.
            switch ((string)dRow[BaseResource.controlType])
            {
                // Text controls use a direct string cast, so a DBNull value throws, while the
                // combo cases below use ToString, which turns DBNull into an empty string.
                case "TextBox":
                    ((TextBox)Wizard.GetStep(stepName).Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "RichTextBox":
                    ((RichTextBox)Wizard.GetStep(stepName).Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "APMEdit":
                    ((PreciseTextBox)Wizard.GetStep(stepName).Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "ComboBox":
                    ((ComboBox)Wizard.GetStep(stepName).Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "I3ComboBox":
                    ((ComboBox)Wizard.GetStep(stepName).Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "APMComboBox":
                    ((PreciseCombo)Wizard.GetStep(stepName).Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "CheckBox":
                     // Only the exact text "True" checks the box, because CompareTo is
                     // case-sensitive; "true", "1" or DBNull all uncheck it. "True" is what
                     // bool.ToString() produces, which SetDatasetValue writes back.
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked = false;
                     }
                     break;

                case "I3CheckBox":
                    if (dRow[myField].ToString().CompareTo("True") == 0)
                    {
                        ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked = true;
                    }
                    else
                    {
                        ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked = false;
                    }
                    break;

                case "APMCheckBox":
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((PreciseCheckbox)Wizard.GetStep(stepName).Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((PreciseCheckbox)Wizard.GetStep(stepName).Controls[controlName]).Checked = false;
                     }
                     break;
                case "APMRadioButton":
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((PreciseRadio)Wizard.GetStep(stepName).Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((PreciseRadio)Wizard.GetStep(stepName).Controls[controlName]).Checked = false;
                     }
                     break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Uses the same column and type mapping as the step-name overload, but looks up
        /// controlName among the given container's direct children instead of asking the wizard for
        /// a step, so it also works on panels or group boxes inside a step.
        /// </summary>
        protected virtual void SetFieldValue(Control controlStep, DataRow dRow, string controlName, bool firstLoadStep)
        {
            string myField;
            if (firstLoadStep == true)
            {
                myField = BaseResource.defaultValue;
            }
            else
            {
                myField = BaseResource.value;
            }

            switch ((string)dRow[BaseResource.controlType])
            {
                case "TextBox":
                    ((TextBox)controlStep.Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "RichTextBox":
                    ((RichTextBox)controlStep.Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "APMEdit":
                    ((PreciseTextBox)controlStep.Controls[controlName]).Text = (string)dRow[myField];
                    break;

                case "ComboBox":
                    ((ComboBox)controlStep.Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "I3ComboBox":
                    ((ComboBox)controlStep.Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "APMComboBox":
                    ((PreciseCombo)controlStep.Controls[controlName]).Text = dRow[myField].ToString();
                    break;

                case "CheckBox":
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((CheckBox)controlStep.Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((CheckBox)controlStep.Controls[controlName]).Checked = false;
                     }
                     break;

                case "I3CheckBox":
                    if (dRow[myField].ToString().CompareTo("True") == 0)
                    {
                        ((CheckBox)controlStep.Controls[controlName]).Checked = true;
                    }
                    else
                    {
                        ((CheckBox)controlStep.Controls[controlName]).Checked = false;
                    }
                    break;

                case "APMCheckBox":
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((PreciseCheckbox)controlStep.Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((PreciseCheckbox)controlStep.Controls[controlName]).Checked = false;
                     }
                     break;
                case "APMRadioButton":
                     if (dRow[myField].ToString().CompareTo("True") == 0)
                     {
                         ((PreciseRadio)controlStep.Controls[controlName]).Checked = true;
                     }
                     else
                     {
                         ((PreciseRadio)controlStep.Controls[controlName]).Checked = false;
                     }
                     break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Reverse of SetFieldValue: reads the named control on the named step and writes it only
        /// into the value column, never the default-value column. Unknown control types leave the
        /// row untouched, and the column must accept a string.
        /// </summary>
        protected virtual void SetDatasetValue(string stepName, DataRow dRow, string controlName)
        {
            string myField = BaseResource.value;

            switch ((string)dRow[BaseResource.controlType])
            {
                case "TextBox":
                    dRow[myField] = ((TextBox)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                case "RichTextBox":
                    dRow[myField] = ((RichTextBox)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                case "APMEdit":
                    dRow[myField] = ((PreciseTextBox)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                case "ComboBox":
                    dRow[myField] = ((ComboBox)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                case "I3ComboBox":
                    dRow[myField] = ((ComboBox)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                case "APMComboBox":
                    dRow[myField] = ((PreciseCombo)Wizard.GetStep(stepName).Controls[controlName]).Text;
                    break;

                // Checked states are stored as "True" or "False" via bool.ToString(), which the
                // "True" comparison in SetFieldValue reads back.
                case "CheckBox":
                    dRow[myField] = ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked.ToString();
                    break;

                case "I3CheckBox":
                    dRow[myField] = ((CheckBox)Wizard.GetStep(stepName).Controls[controlName]).Checked.ToString();
                    break;

                case "APMCheckBox":
                    dRow[myField] = ((PreciseCheckbox)Wizard.GetStep(stepName).Controls[controlName]).Checked.ToString();
                    break;
                case "APMRadioButton":
                    dRow[myField] = ((PreciseRadio)Wizard.GetStep(stepName).Controls[controlName]).Checked.ToString();
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Container-based counterpart of the step-name overload, with the same column and type
        /// mapping and the same direct-children lookup.
        /// </summary>
        protected virtual void SetDatasetValue(Control controlStep, DataRow dRow, string controlName)
        {
            string myField = BaseResource.value;

            switch ((string)dRow[BaseResource.controlType])
            {
                case "TextBox":
                    dRow[myField] = ((TextBox)controlStep.Controls[controlName]).Text;
                    break;

                case "RichTextBox":
                    dRow[myField] = ((RichTextBox)controlStep.Controls[controlName]).Text;
                    break;

                case "APMEdit":
                    dRow[myField] = ((PreciseTextBox)controlStep.Controls[controlName]).Text;
                    break;

                case "ComboBox":
                    dRow[myField] = ((ComboBox)controlStep.Controls[controlName]).Text;
                    break;

                case "I3ComboBox":
                    dRow[myField] = ((ComboBox)controlStep.Controls[controlName]).Text;
                    break;

                case "APMComboBox":
                    dRow[myField] = ((PreciseCombo)controlStep.Controls[controlName]).Text;
                    break;

                case "CheckBox":
                    dRow[myField] = ((CheckBox)controlStep.Controls[controlName]).Checked.ToString();
                    break;

                case "I3CheckBox":
                    dRow[myField] = ((CheckBox)controlStep.Controls[controlName]).Checked.ToString();
                    break;

                case "APMCheckBox":
                    dRow[myField] = ((PreciseCheckbox)controlStep.Controls[controlName]).Checked.ToString();
                    break;
                case "APMRadioButton":
                    dRow[myField] = ((PreciseRadio)controlStep.Controls[controlName]).Checked.ToString();
                    break;

                default:
                    break;
            }
        }

		/// <summary>
		/// Shorthand for the two-argument form without a forced reset.
		/// </summary>
		protected virtual void DisplayCommunicationInProgress (bool displayAnimation)
		{
			DisplayCommunicationInProgress(displayAnimation,false);
		}
		/// <summary>
		/// Tracks nested busy requests: true adds one, false removes one, and forceEnable resets
		/// the count to zero whatever displayAnimation is. Example: two true calls give 2, one
		/// false gives 1 and the indicator stays on, and a second false gives 0 and turns it off.
		/// </summary>
		protected virtual void DisplayCommunicationInProgress (bool displayAnimation, bool forceEnable)
		{
			lock(m_locker)
			{
				if (forceEnable)
				{
					m_requests = 0;
				}else{
					if (displayAnimation)
					{
						m_requests++;
					}else{
						m_requests--;
					}
				}
				// More than one outstanding request is logged at fine level with a throwaway
				// exception, so the log entry carries the caller's stack.
				if (m_requests > 1)
				{
					clsLogger.fine (new System.Exception ("for stacktrace only"), m_requests + " requests are queued");
				}
				// An extra false call would drive the count below zero; clamping keeps the next
				// true call able to turn the indicator back on.
				if (m_requests < 0)
					m_requests = 0;

				bool value = true;
				if (m_requests == 0)
				{
					value = false;
				}
				// Pending window messages are processed before and after the wizard update while
				// the lock is held; Monitor locks are reentrant, so a handler reached during
				// DoEvents on the same thread can call this method again without blocking.
				Application.DoEvents();
				Wizard.DisplayCommunicationInProgress(value);
				Application.DoEvents();
			}
		}
		#endregion
		#region IDispose
		/// <summary>
		/// Disposes the designer component container when present, then lets the base class dispose
		/// the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Designer generated code
		/// <summary>
		/// Builds the description label at the top of the step and sets the step's default size,
		/// padding and font. The constructor calls this before any layout is applied, because
		/// UpdateLayout needs LblTextDesc to exist.
		/// </summary>
		private void InitializeComponent()
		{
            this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.BackColor = System.Drawing.Color.Transparent;
            this.LblTextDesc.DrawBorder = false;
            this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Margin = new System.Windows.Forms.Padding(0, 0, 0, 27);
            this.LblTextDesc.Name = "LblTextDesc";
            this.LblTextDesc.Size = new System.Drawing.Size(606, 13);
            this.LblTextDesc.TabIndex = 1;
            this.LblTextDesc.Text = "Enter Step Description Here";
            // 
            // APM_BaseStep
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.LblTextDesc);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "APM_BaseStep";
            this.Padding = new System.Windows.Forms.Padding(20, 35, 20, 35);
            this.Size = new System.Drawing.Size(644, 580);
            this.ResumeLayout(false);

        }

		#endregion
		
	}
	#endregion
}
