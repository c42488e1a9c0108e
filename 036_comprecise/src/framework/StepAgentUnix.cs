/*
 * Lets the user choose a local directory and a Unix flavor, then writes a setup file there and
 * places the matching psin agent file beside it. On a main install the file is copied from the
 * installation media; on an upgrade the wizard fetches it. OnNext checks for a listener at the
 * host and port that initializeParams stored, and stays on the step if none is found.
 * initializeParams must therefore run before Next is pressed, or hostName stays empty and the port
 * stays 0. Both the flavor combo and the directory box must pass validation before anything is
 * saved.
 */
using System.Windows.Forms;
using System.IO;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.server;

namespace com.precise.framework
{
	public class StepAgentUnix : APM_BaseInteriorStep
	{
		/// <summary>
		/// Assigned as this control's Name in InitializeComponent.
		/// </summary>
		public const string STEP_NAME = "StepAgentUnix";

		private PreciseValidation m_validation;
		private PreciseLabel LblText1;
		private PreciseLabel LblDirectory;
		private PreciseButton I3BtnSaveFiles;
		private PreciseLabel LblText2;
		private PreciseLabel LblText3;
		private PreciseButton I3BtnDir;
		private PreciseTextBox I3EditDir;
		private PreciseLabel label3;
		private PreciseCombo I3ComboFlavor;
		private PreciseLabel label6;
		private PreciseLabel label8;
		
		//Flavors
		private const string SUNOS_FLAVOR = "Sun Solaris";
		/// <summary>
		/// Each flavor string is both a combo item and the text matched in I3BtnSaveFiles_Click to
		/// pick the psin file name, so an item and its check must stay identical.
		/// </summary>
		private const string HP_FLAVOR = "HP-UX";
		private const string AIX_FLAVOR = "IBM AIX";
		private const string LINUX_FLAVOR = "Linux";

		//User params
		private string os = "";
		/// <summary>
		/// hostName and ListenerPort are read by OnNext for the listener check; they keep these
		/// defaults until initializeParams is called.
		/// </summary>
		private string hostName = "";
		private int ListenerPort = 0;
		private string installDir = "";
		private int GuiPort = 0;
		private int ShutDownPort = 0;

		private System.ComponentModel.IContainer components = null;

		public StepAgentUnix(APM_BaseWizard myWizard) : base(myWizard)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Set titles
			StepTitle = Wizard.Text;

			// Resource translation
			clsResource.TranslateControls(Controls);
			
			//Fill combos with items
			I3ComboFlavor.Items.AddRange(new object[]{SUNOS_FLAVOR, HP_FLAVOR, AIX_FLAVOR, LINUX_FLAVOR});
				
			// Registering both controls here means the later Validate() call checks the flavor and
			// directory together before any file is written.
			m_validation = new PreciseValidation();
					
			m_validation.SetControl(this.I3ComboFlavor);
			m_validation.SetControl(this.I3EditDir);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepAgentUnix));
			this.LblText1 = new PreciseLabel();
			this.LblDirectory = new PreciseLabel();
			this.I3BtnSaveFiles = new PreciseButton();
			this.LblText2 = new PreciseLabel();
			this.LblText3 = new PreciseLabel();
			this.I3BtnDir = new PreciseButton();
			this.I3EditDir = new PreciseTextBox();
			this.label3 = new PreciseLabel();
			this.I3ComboFlavor = new PreciseCombo();
			this.label6 = new PreciseLabel();
			this.label8 = new PreciseLabel();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Text = "~AgentDesc";
			// 
			// LblText1
			// 
			this.LblText1.BackColor = System.Drawing.Color.Transparent;
			this.LblText1.DoGotFocus = false;
			this.LblText1.DrawBorder = false;
			this.LblText1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblText1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblText1.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.LblText1.Location = new System.Drawing.Point(19, 44);
			this.LblText1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
			this.LblText1.Name = "LblText1";
			this.LblText1.ShowFocus = true;
			this.LblText1.Size = new System.Drawing.Size(606, 30);
			this.LblText1.TabIndex = 1;
			this.LblText1.TabStop = false;
			this.LblText1.Text = "~AgentSaveDesc";
			// 
			// LblDirectory
			// 
			this.LblDirectory.BackColor = System.Drawing.Color.Transparent;
			this.LblDirectory.DoGotFocus = false;
			this.LblDirectory.DrawBorder = false;
			this.LblDirectory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblDirectory.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblDirectory.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.LblDirectory.Location = new System.Drawing.Point(19, 81);
			this.LblDirectory.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.LblDirectory.Name = "LblDirectory";
			this.LblDirectory.ShowFocus = true;
			this.LblDirectory.Size = new System.Drawing.Size(245, 20);
			this.LblDirectory.TabIndex = 2;
			this.LblDirectory.TabStop = false;
			this.LblDirectory.Text = "~AgentDir";
			// 
			// I3BtnSaveFiles
			// 
			this.I3BtnSaveFiles.AllowResize = false;
			this.I3BtnSaveFiles.BackColor = System.Drawing.Color.Transparent;
			this.I3BtnSaveFiles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnSaveFiles.BackgroundImage")));
			this.I3BtnSaveFiles.FlatAppearance.BorderSize = 0;
			this.I3BtnSaveFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.I3BtnSaveFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3BtnSaveFiles.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
			this.I3BtnSaveFiles.Location = new System.Drawing.Point(544, 131);
			this.I3BtnSaveFiles.Margin = new System.Windows.Forms.Padding(0);
			this.I3BtnSaveFiles.Name = "I3BtnSaveFiles";
			this.I3BtnSaveFiles.Size = new System.Drawing.Size(81, 18);
			this.I3BtnSaveFiles.TabIndex = 3;
			this.I3BtnSaveFiles.Text = "~AgentSave";
			this.I3BtnSaveFiles.UseVisualStyleBackColor = false;
			this.I3BtnSaveFiles.Click += new System.EventHandler(this.I3BtnSaveFiles_Click);
			// 
			// LblText2
			// 
			this.LblText2.BackColor = System.Drawing.Color.Transparent;
			this.LblText2.DoGotFocus = false;
			this.LblText2.DrawBorder = false;
			this.LblText2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblText2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblText2.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.LblText2.Location = new System.Drawing.Point(19, 156);
			this.LblText2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
			this.LblText2.Name = "LblText2";
			this.LblText2.ShowFocus = true;
			this.LblText2.Size = new System.Drawing.Size(606, 15);
			this.LblText2.TabIndex = 5;
			this.LblText2.TabStop = false;
			this.LblText2.Text = "~AgentUnixDesc1";
			// 
			// LblText3
			// 
			this.LblText3.BackColor = System.Drawing.Color.Transparent;
			this.LblText3.DoGotFocus = false;
			this.LblText3.DrawBorder = false;
			this.LblText3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblText3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblText3.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.LblText3.Location = new System.Drawing.Point(19, 181);
			this.LblText3.Name = "LblText3";
			this.LblText3.ShowFocus = true;
			this.LblText3.Size = new System.Drawing.Size(606, 55);
			this.LblText3.TabIndex = 7;
			this.LblText3.TabStop = false;
			this.LblText3.Text = "~AgentUnixDesc2";
			// 
			// I3BtnDir
			// 
			this.I3BtnDir.AllowResize = true;
			this.I3BtnDir.BackColor = System.Drawing.Color.Transparent;
			this.I3BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnDir.BackgroundImage")));
			this.I3BtnDir.FlatAppearance.BorderSize = 0;
			this.I3BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.I3BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3BtnDir.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
			this.I3BtnDir.Location = new System.Drawing.Point(603, 81);
			this.I3BtnDir.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
			this.I3BtnDir.Name = "I3BtnDir";
			this.I3BtnDir.Size = new System.Drawing.Size(22, 18);
			this.I3BtnDir.TabIndex = 1;
			this.I3BtnDir.Text = "...";
			this.I3BtnDir.UseVisualStyleBackColor = false;
			this.I3BtnDir.Click += new System.EventHandler(this.I3BtnDir_Click);
			// 
			// I3EditDir
			// 
			this.I3EditDir.BackColor = System.Drawing.Color.White;
			this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditDir.DoGotFocus = false;
			this.I3EditDir.DrawBorder = true;
			this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditDir.ForeColor = System.Drawing.Color.White;
			this.I3EditDir.Location = new System.Drawing.Point(300, 81);
			this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.I3EditDir.MaxLength = 32767;
			this.I3EditDir.Name = "I3EditDir";
			this.I3EditDir.PasswordChar = '\0';
			this.I3EditDir.SelectionLength = 0;
			this.I3EditDir.SelectionStart = 0;
			this.I3EditDir.Size = new System.Drawing.Size(296, 18);
			this.I3EditDir.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.DoGotFocus = false;
			this.label3.DrawBorder = false;
			this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label3.Location = new System.Drawing.Point(19, 106);
			this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.label3.Name = "label3";
			this.label3.ShowFocus = true;
			this.label3.Size = new System.Drawing.Size(280, 20);
			this.label3.TabIndex = 11;
			this.label3.TabStop = false;
			this.label3.Text = "~AgentUnixFlavor";
			// 
			// I3ComboFlavor
			// 
			this.I3ComboFlavor.BackColor = System.Drawing.Color.Transparent;
			this.I3ComboFlavor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.I3ComboFlavor.Location = new System.Drawing.Point(300, 106);
			this.I3ComboFlavor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
			this.I3ComboFlavor.Name = "I3ComboFlavor";
			this.I3ComboFlavor.SelectedIndex = -1;
			this.I3ComboFlavor.Size = new System.Drawing.Size(325, 18);
			this.I3ComboFlavor.TabIndex = 2;
			this.I3ComboFlavor.Value = "";
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.DoGotFocus = false;
			this.label6.DrawBorder = false;
			this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label6.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label6.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label6.Location = new System.Drawing.Point(19, 278);
			this.label6.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.label6.Name = "label6";
			this.label6.ShowFocus = true;
			this.label6.Size = new System.Drawing.Size(606, 25);
			this.label6.TabIndex = 15;
			this.label6.TabStop = false;
			this.label6.Text = "~AgentFinish";
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.DoGotFocus = false;
			this.label8.DrawBorder = false;
			this.label8.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label8.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label8.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label8.Location = new System.Drawing.Point(19, 253);
			this.label8.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
			this.label8.Name = "label8";
			this.label8.ShowFocus = true;
			this.label8.Size = new System.Drawing.Size(606, 15);
			this.label8.TabIndex = 13;
			this.label8.TabStop = false;
			this.label8.Text = "~AgentUnixDesc3";
			// 
			// StepAgentUnix
			// 
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.I3ComboFlavor);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.I3EditDir);
			this.Controls.Add(this.I3BtnDir);
			this.Controls.Add(this.LblText2);
			this.Controls.Add(this.I3BtnSaveFiles);
			this.Controls.Add(this.LblDirectory);
			this.Controls.Add(this.LblText1);
			this.Controls.Add(this.LblText3);
			this.Name = STEP_NAME;
			this.NextStep = "StepProgress";
			this.PreviousStep = "StepSummary";
			this.StepDescription = "~AgentUnixTitle";
			this.ShowingStep += new ShowStepEventHandler(this.StepAgentUnix_ShowingStep);
			this.Controls.SetChildIndex(this.LblText3, 0);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.LblText1, 0);
			this.Controls.SetChildIndex(this.LblDirectory, 0);
			this.Controls.SetChildIndex(this.I3BtnSaveFiles, 0);
			this.Controls.SetChildIndex(this.LblText2, 0);
			this.Controls.SetChildIndex(this.I3BtnDir, 0);
			this.Controls.SetChildIndex(this.I3EditDir, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.I3ComboFlavor, 0);
			this.Controls.SetChildIndex(this.label8, 0);
			this.Controls.SetChildIndex(this.label6, 0);
			this.ResumeLayout(false);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Create main setup file, retrieves psin file from manage, and saves it at the specified path.
		/// </summary>
		private void I3BtnSaveFiles_Click(object sender, System.EventArgs e)
		{
			try
			{
				// When validation fails, nothing is written and no message is shown from this
				// handler.
				if (m_validation.Validate())
				{
					//check that local directory exists : if not, cancel
					string destDirPath = I3EditDir.Text;
					//remove last char dir separator if user inserted it
					if (destDirPath.LastIndexOf(Path.DirectorySeparatorChar) == (destDirPath.Length - 1))
						destDirPath=destDirPath.Substring(0,destDirPath.Length - 1);

					// The path has had a single trailing separator trimmed, e.g. C:\agent\ becomes
					// C:\agent, so the paths joined below contain only one separator.
					string installdir = destDirPath;

					// A false result is turned into an exception so the catch below logs it and
					// shows FWmessage27.
					bool bDirExists = ((APM_Wizard)Wizard).CreateSetupFile(installdir);
					if (!bDirExists) 
						throw new System.Exception("CreateSetupFile Failed");

					// If the combo text matches none of the four flavors, psinname stays empty.
					string psinname = "";
					if (I3ComboFlavor.Text.Equals(SUNOS_FLAVOR))
						psinname = "psin_ba_SunOS";
					else if (I3ComboFlavor.Text.Equals(HP_FLAVOR))
						psinname = "psin_ba_HP-UX";
					else if (I3ComboFlavor.Text.Equals(AIX_FLAVOR))
						psinname = "psin_ba_AIX";
					else if (I3ComboFlavor.Text.Equals(LINUX_FLAVOR))
						psinname = "psin_ba_Linux";

					if (((APM_Wizard)Wizard).IsMainInstall)
					{
						// Source is <CdInstallationFilesPath>\distribution\<psinname>, e.g.
						// ...\distribution\psin_ba_Linux for Linux.
						string sourcePath = ((APM_Wizard)Wizard).CdInstallationFilesPath + Path.DirectorySeparatorChar + "distribution" + Path.DirectorySeparatorChar + psinname;
						string destPath = string.Concat(destDirPath, Path.DirectorySeparatorChar, psinname);
						// Overwrite is true, so an existing file of the same name in the target
						// directory is replaced.
						System.IO.File.Copy(sourcePath, destPath, true);
						com.precise.server.APM_Wizard.ShowBaSavedMessage(destDirPath, psinname, Wizard);
					}
					else //Upgrade
					{										
						// The progress indicator is shown only around the fetch call and hidden
						// again before the result is checked.
						DisplayCommunicationInProgress(true);
						bool result = ((APM_Wizard)Wizard).GetPsinBAFile(destDirPath, psinname, false);
						DisplayCommunicationInProgress(false);
						// A failed fetch returns false rather than throwing, so it is logged and
						// reported here with the same message the catch uses.
						if (!result)
						{
							string msg = clsResource.GetText("FWmessage27");
							clsLogger.log(msg,clsLogger.LogLevels.Severe);
							((APM_Wizard)Wizard).ShowErrorMsg(msg);
						}
					}
				}
			}
			catch (System.Exception exc)
			{
				// Only the log entry gets exc.Message appended; the user sees the plain resource
				// text.
				string msg = clsResource.GetText("FWmessage27");
				com.precise.shared.logger.clsLogger.log(msg + exc.Message, com.precise.shared.logger.clsLogger.LogLevels.Severe, exc);
				((APM_Wizard)Wizard).ShowErrorMsg(msg);			
			}
		}

		/// <summary>
		/// Opens a browser window to select a directory.
		/// </summary>
		private void I3BtnDir_Click(object sender, System.EventArgs e)
		{
			com.precise.shared.I3BrowserDialog.BrowserDialog dialog = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
			
			DisplayCommunicationInProgress(true);
			// The dialog starts from whatever path is already in the directory box.
			dialog.ConnectToLocalWindow(I3EditDir.Text, true, true, false, "");
			DisplayCommunicationInProgress(false);

			dialog.ShowDialog();
			// Only OK changes the box; a cancelled dialog leaves the typed path as it was.
			if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
				I3EditDir.Text = dialog.Result;
		}
		#endregion

		#region BaseInteriorStep Overrides
		public override void OnNext()
		{
			DisplayCommunicationInProgress(true);
			// Uses the host and port set by initializeParams; the indicator covers only this
			// check.
			ListenerType currentListenerType = StepProgress.checkListenerStatus(this.hostName, ListenerPort);
			DisplayCommunicationInProgress(false);
			if (currentListenerType == ListenerType.NO_LISTENER)
			{
				((APM_Wizard)Wizard).ShowErrorMsg(clsResource.GetText("FWmessage28WithProxy"));		
				return;
			}

			((StepProgress)Wizard.GetStep("StepProgress")).bShowManualScreen = false;
			// On success, StepProgress's manual-screen flag is cleared and Next is re-enabled
			// before base.OnNext advances the wizard.
			Wizard.NextEnabled = true;
			base.OnNext();
		}

		/// <summary>
		/// Runs each time the step is shown: it marks the listener-installation entry in the left
		/// bar and puts focus in the directory box.
		/// </summary>
		private void StepAgentUnix_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
		{
			// Set current step to the PSIN download step
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_LISTENER_INSTALLATION);
		
			I3EditDir.Focus();
		}
		#endregion BaseInteriorStep Overrides

		#region Public methods
		/// <summary>
		/// This method is used to initialize the class parameters after their retrieval in the "StepInstallProgress" step. It allows for a
		/// simple file generation for the default flavors (Sun Solaris, HP-UX, IBM AIX and Linux)
		/// </summary>
		/// <param name="osStr"> The string corresponding to the operating system name, as retrieved in the Step_Progress step</param>
		/// <param name="installDirStr"> The string corresponding to the selected install directory for the Agent (in Unix format)</param>
		/// <param name="hostNameStr"> The string corresponding to the target host name</param>
		/// <param name="ListenerPortStr"> The string corresponding to the port number, to which the APM GUI should connect in order to configure the agent remotely</param>
		/// <param name="GuiPortStr"> The string corresponding to the port number, to which the APM Agent will communicate with the CMT</param>
		/// <param name="ShutDownPortStr"> The string corresponding to the port number, to which you should connect in order to shutdown the agent remotely</param>
		public void initializeParams(string osStr, string installDirStr, string hostNameStr, int ListenerPortStr, int GuiPortStr, int ShutDownPortStr)
		{
			// Stores the values as given, with no checks, overwriting any earlier call.
			os = osStr;
			installDir = installDirStr;

			hostName = hostNameStr;
			ListenerPort = ListenerPortStr;
			GuiPort = GuiPortStr;
			ShutDownPort = ShutDownPortStr;
		}
		#endregion Public methods
	}
}
