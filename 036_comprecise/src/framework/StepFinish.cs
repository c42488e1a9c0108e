/*
 * The last page of an installer wizard. When it is shown, it turns off Back, logs that the install
 * finished and sets which labels and checkbox show, based on whether the wizard was opened from
 * CD. On Finish it can start apmI3.exe with a URL built from the server, port and protocol held by
 * the StepProgress step. For a main install it also creates Start menu and desktop shortcuts. Both
 * actions get their values from setLaunchParamters, and failures are logged instead of thrown.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.framework
{
	public class StepFinish:APM_BaseFinishStep
	{

		#region Data

		/// <summary>
		/// Used as this control's Name in InitializeComponent.
		/// </summary>
		public const string STEP_NAME = "StepFinish";
		public const string APMI3_EXE = "apmI3.exe";
		private PreciseCheckbox chkLaunch;
		private IContainer components = null;

		#endregion

		#region Constructor

		public StepFinish()
		{
			//
			// Required by the Windows Form Designer
			//
			InitializeComponent();

		}

		public StepFinish(APM_BaseWizard myWizard) : base(myWizard)
		{
			//
			// Required by the Windows Form Designer
			//
			InitializeComponent();

			//Implicitly obligatory here, for description on the left side of Wizard
			StepTitle = Wizard.Text;

			// Overrides the designer default, which leaves the checkbox disabled.
			chkLaunch.Checked = true;

			chkLaunch.Enabled = true;


			clsResource.TranslateControls(this.Controls);
			// Set after the bulk translation, so this resource text is the one that stays.
			chkLaunch.Text = clsResource.GetText("FinishLaunchApplications");


		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.chkLaunch = new PreciseCheckbox();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Size = new Size(531, 86);
			// 
			// chkLaunch
			// 
			this.chkLaunch.Enabled = false;
			this.chkLaunch.FlatStyle = FlatStyle.Flat;
			this.chkLaunch.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.chkLaunch.Location = new Point(19, 278);
			this.chkLaunch.Name = "chkLaunch";
			this.chkLaunch.Size = new Size(143, 18);
			this.chkLaunch.TabIndex = 10;
			this.chkLaunch.Text = "launch precise gui";
			// 
			// StepFinish
			// 
			this.Controls.Add(this.chkLaunch);
			this.IsFinished = true;
			this.LblActionItemsVisible = true;
			this.Name = STEP_NAME;
			this.NextStep = FinishStep;
			this.StepDescription = "~FinishTitle";
			this.ShowingStep += new ShowStepEventHandler(this.StepFinish_ShowingStep);
			this.Controls.SetChildIndex(this.chkLaunch, 0);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.ResumeLayout(false);
		}

		#endregion

		#region Events

		private void StepFinish_ShowingStep(object sender, ShowStepEventArgs e)
		{

			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_FINISH);

			try
			{
				Wizard.BackEnabled = false;

                clsResource.TranslateControls(this.Controls);

                clsLogger.log("Finished installation.", clsLogger.LogLevels.Info);
                LblActionItemsVisible = false;
                LblNoActionItemsVisible = true;

                // Outside the CD case the checkbox is forced on and hidden, so Finish always
                // launches the GUI. From CD the user chooses, and the refresh-AdminPoint label
                // shows only when this is not the main install.
                if (!((APM_Wizard)Wizard).openFromCD)
				{
					chkLaunch.Checked = true;
					chkLaunch.Visible = false;
					LblRefreshAdminPointVisible = true;
				}
				else
				{
					LblRefreshAdminPointVisible = !((APM_Wizard)Wizard).IsMainInstall;
				}

				// After this, the server name and GUI port from StepProgress are passed to
				// SaveCdFilesPath.
				NextStep = FinishStep;

				((APM_Wizard)Wizard).SaveCdFilesPath(((StepProgress)Wizard.GetStep("StepProgress")).serverName_fileName, ((StepProgress)Wizard.GetStep("StepProgress")).guiPort_fileName);

			}
			catch (Exception ex)
			{
				// The page still shows when any of the steps above throws; the error is only
				// logged.
				clsLogger.log("StepFinish function StepFinish_ShowingStep failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}

		}

		#endregion

		#region Public Methods

		protected override void OnFinish()
		{

				// Runs before base.OnFinish. Its own try/catch means the base finish still happens
				// if launching or creating shortcuts fails.
				HandleLastDialog();
			base.OnFinish();

			
		}


		private void HandleLastDialog()
		{

				try
				{


					if (chkLaunch.Checked)
					{
						LaunchI3();
					}

					// Independent of the checkbox: shortcuts depend only on IsMainInstall.
					if (((APM_Wizard)Wizard).IsMainInstall)
					{
						createShortcuts();
					}


				}
				catch (Exception ex)
				{

					clsLogger.log("last dialog failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);

				}
		}
		#endregion

		#region Private Methods

		[DllImport("Kernel32.dll")]
		public extern static int GetSystemWow64Directory([In, Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] uint size);

		public static bool Is64BitOs()
		{
			StringBuilder path = new StringBuilder(256);
			// path.Length is 0 here, not the capacity. With a zero-size buffer the call still
			// returns a nonzero required length when a WOW64 folder exists, and 0 on 32-bit
			// Windows.
			int Returned = GetSystemWow64Directory(path, (uint)path.Length);
			return Returned == 0 ? false : true;
		}

		private void LaunchI3() {
			try{

				int GuiPort=0;
				string GuiServer="";
				string GuiProtocol="";
				string systemFolder = "";
				setLaunchParamters(ref GuiServer, ref GuiPort, ref GuiProtocol, ref systemFolder);

				string bLaunchCmd = "lpc=AM&apptierID=-88&tech=GU&lwc=btnInstallation&smi=btnEnvironments&e=1";
				string cmdStr = "vtsAPMInstaller," + GuiProtocol + "://" + GuiServer + ":" + GuiPort + @"/i3/frsLaunch.htm?u=1&";

				cmdStr += bLaunchCmd;
				clsLogger.log("Launch parameters: " + systemFolder + Path.DirectorySeparatorChar + APMI3_EXE + cmdStr, clsLogger.LogLevels.Fine);
				System.Diagnostics.Process.Start(systemFolder + Path.DirectorySeparatorChar + APMI3_EXE, cmdStr);

			} catch (Exception ex)
			{
				clsLogger.log("StepFinish function LaunchI3 failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}

		}

		/// <summary>
		/// Fills the caller's variables by reference. If a step throws, the values not yet assigned
		/// keep whatever the caller set, such as 0 and "".
		/// </summary>
		private void setLaunchParamters(ref string GuiServer, ref int GuiPort, ref string GuiProtocol, ref string systemFolder){

			try{ 
			GuiServer = ((StepProgress)Wizard.GetStep("StepProgress")).serverName_fileName;
			GuiPort = ((StepProgress)Wizard.GetStep("StepProgress")).guiPort_fileName;
			GuiProtocol = ((StepProgress)Wizard.GetStep("StepProgress")).guiProtocol_fileName;
			bool is64Bit = Is64BitOs();

			// On 64-bit Windows the 32-bit system folder is SysWOW64, so the executable is looked
			// for there.
			string Folder = "system32";
			if (is64Bit)
			{
				Folder = "SysWOW64";
				}
				systemFolder = Environment.GetEnvironmentVariable("systemroot");
				// A trailing separator is trimmed so that appending one cannot double it:
				// "C:\Windows\" becomes "C:\Windows", then "C:\Windows\SysWOW64".
				if (systemFolder.LastIndexOf(Path.DirectorySeparatorChar) == systemFolder.Length - 1)
				{
					systemFolder = systemFolder.Substring(0, systemFolder.Length - 1);
				}
				systemFolder += Path.DirectorySeparatorChar + Folder;

			}
			catch (Exception ex)
			{
				clsLogger.log("StepFinish function setLaunchParamters failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}
		}

		private void createShortcuts() {
			try
			{
				int GuiPort = 0;
				string GuiServer = "";
				string GuiProtocol = "";
				string systemFolder = "";
				setLaunchParamters(ref GuiServer, ref GuiPort, ref GuiProtocol, ref systemFolder);

				string baseUrl = GuiProtocol + "://" + GuiServer + ":" + GuiPort;
				string admin = baseUrl + "/admin";
				string apm_i3Launch = systemFolder + Path.DirectorySeparatorChar + APMI3_EXE;

				// Two shortcuts go in a Start menu folder named server_port and two go on the
				// desktop with server and port in their names. Installs pointing at different
				// servers or ports therefore do not share shortcuts. Each shortcut runs apmI3.exe
				// with its URL.
				clsUtils.CreateIEShortCut(@"\Programs\Precise\"+GuiServer+"_"+GuiPort+@"\", "AdminPoint.lnk", apm_i3Launch, admin , "Start AdminPoint", Environment.SpecialFolder.StartMenu);
				clsUtils.CreateIEShortCut(@"\Programs\Precise\" + GuiServer + "_" + GuiPort + @"\", "Precise.lnk", apm_i3Launch, baseUrl , "Start Precise", Environment.SpecialFolder.StartMenu);
				clsUtils.CreateIEShortCut(@"\", "Precise AdminPoint_" + GuiServer + "_" + GuiPort + ".lnk", apm_i3Launch, admin, "Start AdminPoint", Environment.SpecialFolder.DesktopDirectory);
				clsUtils.CreateIEShortCut(@"\", "Precise_" + GuiServer + "_" + GuiPort + ".lnk", apm_i3Launch, baseUrl, "Start Precise", Environment.SpecialFolder.DesktopDirectory);

			}
			catch (Exception ex)
			{
				clsLogger.log("StepFinish function createShortcuts failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}
		}
		#endregion
	}
}
