/*
 * Runs the install step of the server setup wizard. When the step is shown it locks navigation
 * and, if automatic Windows installation was chosen, installs the BA on the target server first.
 * For that it gets setup files from the wizard into the temp folder, copies them to the server and
 * runs them, either through cppiWrapper remote commands or by local file copy and process start.
 * It then confirms the install with a "server-automatic-wait" ping. After that it sends a "setup"
 * progress request and goes on to action items or finish. Each asynchronous answer sets a field
 * that a Sleep/DoEvents polling loop waits on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;
using System.IO;
using com.precise.shared.progressRequest;
using com.precise.shared.cppi;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.I3ProgressNotifier;
using com.precise.shared.apptierBase;
using com.precise.shared.logger;
using com.precise.shared.clsRequest;
using com.precise.shared.utils;

namespace com.precise.server
{
	public class StepInstall : BaseServerStep
	{
		// consts
		public const string STEP_NAME = "StepInstall";
		private System.ComponentModel.IContainer components = null;
		public string strActionItemsResponse;
		/// <summary>
		/// Completion flags shared between the callbacks and the polling loops.
		/// bCppiAxCtrlGotAnswer is reset before each remote command and set by
		/// cppiAxCtrl_OnRemoteCmdResultReady. bPingGotAnswer and pingOK are reset by sendPing and
		/// set by PingCallBackFunc.
		/// </summary>
		private bool bCppiAxCtrlGotAnswer, bPingGotAnswer, pingOK;
		/// <summary>
		/// Copied from the wizard on every ShowingStep, before CreateBA runs, because sendPing and
		/// the setup request both need them.
		/// </summary>
		private string strSessionID;
		private clsProgressRequest progReq;
		private clsMessage msg;
		/// <summary>
		/// Runs remote commands; its responseText and responseError are read only after its
		/// result-ready event has set bCppiAxCtrlGotAnswer.
		/// </summary>
		private cppiWrapper cppiAxCtrl;
		private I3ProgressNotifier progressBar1;

		public StepInstall(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard) : base(myWizard)
		{
			InitializeComponent();
			cppiAxCtrl = new cppiWrapper();
			// Subscribed once per step instance, so callExecuteRemoteCmd can wait on the flag this
			// handler sets.
			cppiAxCtrl.OnRemoteCmdResultReady += cppiAxCtrl_OnRemoteCmdResultReady;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary>
		/// Besides the layout, this wires StepInstall_ShowingStep to ShowingStep, which is where
		/// all install work starts.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar1 = new com.precise.shared.I3ProgressNotifier.I3ProgressNotifier();
			this.SuspendLayout();
			//
			// progressBar1
			//
			this.progressBar1.BackColor = System.Drawing.Color.White;
			this.progressBar1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.progressBar1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.progressBar1.Location = new System.Drawing.Point(9, 132);
			this.progressBar1.MinimumSize = new System.Drawing.Size(0, 79);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.ProgressCurrentPosition = 0;
			this.progressBar1.ProgressText = "";
			this.progressBar1.ProgressTotal = 100;
			this.progressBar1.Size = new System.Drawing.Size(442, 263);
			this.progressBar1.TabIndex = 5;
			//
			// StepInstall
			//
			this.Controls.Add(this.progressBar1);
			this.Name = StepInstall.STEP_NAME;
			this.PreviousStep = "StepSummary";
			this.StepDescription = "~ASSubTitle";
			this.StepTitle = "~ASInstall";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepInstall_ShowingStep);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.progressBar1, 0);
			this.ResumeLayout(false);

		}
		#endregion

		//*********************************************************************
		/// <summary>
		/// Callback function - Set after user answers given question.
		/// </summary>
		//*********************************************************************
		public void cppiAxCtrl_OnRemoteCmdResultReady()
		{
			// Ends the wait loop in callExecuteRemoteCmd; the result itself is read from
			// cppiAxCtrl there.
			bCppiAxCtrlGotAnswer = true;
		}

		//*********************************************************************
		/// <summary>
		/// Displays progress bar and initializes every display. Sends request
		/// to server to set server with the chosen values.
		/// </summary>
		/// <param name="sender">Wizard</param>
		/// <param name="e">EventArgs</param>
		//*********************************************************************
		private void StepInstall_ShowingStep(object sender,
			com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
		{
			// The step can be shown again after going Back, so the progress display is cleared
			// each time.
			progressBar1.Reset();
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL);
			try
			{
				// Translate links to current language :
				clsResource.TranslateControls(this.Controls);

				strSessionID = ((APM_Wizard)Wizard).SessionID;
				progReq = ((APM_Wizard)Wizard).ProgressRequest;

				// Deactivate buttons
				//---------------------
				Wizard.BackEnabled = false;
				// Both buttons stay locked while work runs. Every failure path re-enables only
				// Back; success moves on through base.OnNext in SetupCallBackFunc rather than
				// through Next.
				Wizard.NextEnabled = false;

				bool bSendingSetupRequest = true;
				// Reads the choice made on the StepServerWindows step; a failed cast or lookup
				// ends in the catch below, which re-enables Back.
				bool bWindowsAutomaticSelected = ((StepServerWindows)Wizard.GetStep("StepServerWindows")).WinAutoInstallation;
				if (bWindowsAutomaticSelected)
				{
					// Blocks while pumping UI messages until the files are copied and the ping has
					// answered; false skips the setup request entirely.
					bSendingSetupRequest = CreateBA();
				}
				if (bSendingSetupRequest)
				{
					SetupRequest request = new SetupRequest("setup");
					DisplayCommunicationInProgress(true);
					// Two callbacks are passed: SetupProgressCallBackFunc for interim progress
					// text and SetupCallBackFunc for the final response.
					progReq.SendProgressRequest(request.GetData(), true,
						new clsRequest.RequestCallback(SetupCallBackFunc), strSessionID, "", Wizard
						, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));
				}
				else
					Wizard.BackEnabled = true;
			}
			catch (Exception exc)
			{
				// Any exception in the show path leaves Next disabled but lets the user go Back.
				Wizard.BackEnabled = true;
				clsLogger.log("Failed in stepInstall: " + exc.Message,
					clsLogger.LogLevels.Severe, exc);
			}
		}

		//*********************************************************************
		/// <summary>
		/// Calback function for the progress communication.
		/// Updates progrss bar.
		/// </summary>
		/// <param name="strResponse">Response string</param>
		//*********************************************************************
		private void SetupProgressCallBackFunc(string strResponse)
		{
			// Shows the interim response text; the position argument is always 0 here.
			progressBar1.UpdateProgress(strResponse, 0);
		}

		//*********************************************************************
		/// <summary>
		/// Callback function for the Setup progress request.
		/// </summary>
		/// <param name="strResponse"></param>
		//*********************************************************************
		private void SetupCallBackFunc(string strResponse)
		{
			// The communication indicator is hidden first, whatever the response state.
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState retVal =
				clsProgressRequest.CheckResponse(strResponse);

			// On a failed response the step stays put, PreviousStep is set and Back is
			// re-enabled. The wizard advances only on RESPONSE_OK.
			if (retVal != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				PreviousStep = "StepSummary";
				Wizard.BackEnabled = true;
			}
			else
			{
				SetupResponse response = new SetupResponse(strResponse);
				// A null or empty "action-items" value routes to StepFinish; any other text, e.g.
				// "x", routes to StepActionItems.
				string strActionItems = response.GetSelectedValue("action-items");

				//if there are Action Items
				if (strActionItems != null && strActionItems != "")
				{
					this.NextStep = "StepActionItems";
				}
				else
				{
					this.NextStep = "StepFinish";
				}
				// Must follow the NextStep assignment above, since advancing uses the step name
				// just set.
				base.OnNext();
			}
		}

		//*********************************************************************
		/// <summary>
		/// Creates BA automatically (for Windows).
		/// </summary>
		/// <returns>This function returns true if BA created succesfully.</returns>
		//*********************************************************************
		private bool CreateBA()
		{
			string serverName = StepServer.ServerName;
			try
			{
				// Exceptions from the whole automatic path are logged here. The indicator is
				// hidden and false is returned, so ShowingStep re-enables Back instead of sending
				// setup.
				return CreateBaWrapped(serverName);
			}
			catch (Exception exc)
			{
				clsLogger.log("Failed in Creating BA for Windows " + serverName,
					clsLogger.LogLevels.Severe, exc);
				DisplayCommunicationInProgress(false);
				return false;
			}
		}

		//*********************************************************************
		/// <summary>
		/// Creates BA automatically (for Windows).
		/// </summary>
		/// <returns>This function returns true if BA created succesfully.</returns>
		//*********************************************************************
		private bool CreateBaWrapped(string serverName)
		{
			// A trailing separator is removed because later paths append one themselves, e.g.
			// "C:\Temp\" becomes "C:\Temp", and "setup.xml" then joins as "C:\Temp\setup.xml".
			string tempDir = Path.GetTempPath();
			if (tempDir.LastIndexOf(Path.DirectorySeparatorChar) == tempDir.Length - 1)
			{
				tempDir = tempDir.Substring(0, tempDir.Length - 1);
			}

			DisplayCommunicationInProgress(true);
			((APM_Wizard)Wizard).GetSetupXml(false, serverName, strSessionID, "", tempDir,
				ServerType.WINDOWS, "");
			// GetSetupXml answers asynchronously; this polls the wizard's responseArrived and
			// errorOccur every 10 ms. DoEvents lets the answer arrive on the UI thread, and the
			// files the next steps copy from tempDir are expected to be there by then.
			while (!((APM_Wizard)Wizard).responseArrived && !((APM_Wizard)Wizard).errorOccur)
			{
				clsUtils.Sleep(10);
				Application.DoEvents();
			}
			bool success = false;
			// Nothing is copied when the wizard reported an error, so success stays false.
			if (!((APM_Wizard)Wizard).errorOccur)
			{
				success = copyFilesToServerAndRun(tempDir, serverName);
			}
			DisplayCommunicationInProgress(false);
			// The temp files are deleted whether or not copying succeeded.
			delFilesFromTempFolder(tempDir);
			if (!success)
			{
				return false;
			}

			#region Check that BA installed OK using ping
			// Only reached after a successful copy and run. sendPing resets both ping flags, and
			// the loop below waits until PingCallBackFunc sets bPingGotAnswer.
			sendPing(serverName);
			//-------------------
			while (!bPingGotAnswer)
			{
				clsUtils.Sleep(10);
				Application.DoEvents();
			}
			// pingOK is false when the ping answer was not RESPONSE_OK; the same error message as
			// a failed remote copy is shown.
			if (!pingOK)
			{
				clsLogger.log("Failed in Creating BA for Windows(" + serverName,
					clsLogger.LogLevels.Severe);
				msg = new clsMessage();
				ListView lsv = new ListView();
				string res = clsResource.GetRes("OK");
				lsv.Items.Add(res, "btnOK");
				msg.Show(clsResource.GetText("AS63"),
					clsResource.GetTRes("~AS59"),
					lsv, MessageBoxExIcon.Error);
				return false;
			}
			#endregion
			return true;
		}

		//*********************************************************************
		/// <summary>
		/// copy BA files to server and run BA
		/// </summary>
		/// <param name="tmpPath"></param>
		/// <param name="serverName"></param>
		/// <returns>true if OK</returns>
		//*********************************************************************
		private bool copyFilesToServerAndRun(string tmpPath, string serverName)
		{
			progressBar1.ProgressText = clsResource.GetText("AS65");   //copying files...
			clsLogger.log("Copying files to server.", clsLogger.LogLevels.Info);
			bool success = false;
			string installPath = StepServerWindows.InstallationFolder;

			#region copy files to server
			bool remoteServer = true;
			// Local versus remote is decided by comparing only the first resolved address of the
			// server and of this host. If both lists start with the same address, the local branch
			// is taken.
			IPAddress[] serverAddresses = Dns.GetHostEntry(serverName).AddressList;
			IPAddress[] localAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			if (localAddresses[0].ToString().Equals(serverAddresses[0].ToString()))
			{
				remoteServer = false;
			}

			if (remoteServer)   //copy remote server
			{
				clsLogger.log("Creating installation directory: " + installPath, clsLogger.LogLevels.Info);
				bool useCurrentCredentials = StepServerWindows.UseCurrentCredentials;
				string serverUser = StepServerWindows.User;
				string serverPassword = StepServerWindows.Password;
				// Creates the folder remotely with "md"; a failure there is only logged inside
				// callExecuteRemoteCmd, and the copy is still attempted.
				cmdBeforeCopy("md", useCurrentCredentials, serverName, serverUser, serverPassword, installPath);
				// The two flags go verbatim into the command as "-cp" for setup.xml and "-cx" for
				// the exe. The exe is sent only if the first copy succeeded.
				success = copyFileRemote("setup.xml", tmpPath, installPath, useCurrentCredentials, serverName,
					serverUser, serverPassword, "cp");
				if (success)
				{
					progressBar1.ProgressText = clsResource.GetText("AS66");   //installing...
					success = copyFileRemote("psin_ba_WIN.exe", tmpPath, installPath, useCurrentCredentials,
						serverName, serverUser, serverPassword, "cx");
				}
			}
			else    //local server
			{
				// The local branch creates the install folder if needed, copies with overwrite and
				// starts the exe. Exceptions here propagate to CreateBA's catch.
				if (!Directory.Exists(installPath))
				{
					clsLogger.log("Creating installation directory: " + installPath, clsLogger.LogLevels.Info);
					Directory.CreateDirectory(installPath);
				}
				copyFileLocal("setup.xml", tmpPath, installPath);
				copyFileLocal("psin_ba_WIN.exe", tmpPath, installPath);

				RunBALocal(installPath);
				// Local success is set as soon as the process has been started; its outcome is
				// checked later by the ping in CreateBaWrapped.
				success = true;
			}
			#endregion
			return success;
		}

		//*******************************************************************
		/// <summary>
		/// copy file to local server
		/// </summary>
		/// <param name="fileName">name of file (without path) to copy</param>
		/// <param name="fromPath">source path</param>
		/// <param name="toPath">target path</param>
		//*******************************************************************
		private void copyFileLocal(string fileName, string fromPath, string toPath)
		{
			// With fromPath "C:\Temp" and fileName "setup.xml" this gives "C:\Temp\setup.xml"; an
			// existing target file is overwritten.
			string from = fromPath + Path.DirectorySeparatorChar + fileName;
			string toFile = toPath + Path.DirectorySeparatorChar + fileName;
			clsLogger.log("Copy file from: " + from + " to: " + toFile, clsLogger.LogLevels.Info);
			File.Copy(from, toFile, true);
		}

		//*********************************************************************
		/// <summary>
		/// run local BA
		/// </summary>
		/// <param name="installDir">installation directory of the BA</param>
		//*********************************************************************
		private void RunBALocal(String installDir)
		{
			string currDir = Directory.GetCurrentDirectory();
			// The working directory is switched to installDir before starting the exe and restored
			// after, so the wizard's own current directory is unchanged on return.
			Directory.SetCurrentDirectory(installDir);
			progressBar1.ProgressText = clsResource.GetText("AS66");   //installing...
			string exeFile = installDir + Path.DirectorySeparatorChar + "psin_ba_WIN.exe";
			Process proc = new Process();
			proc.EnableRaisingEvents = false;
			// Starts the exe with the "/c " argument and does not wait for it to exit.
			Process.Start(exeFile, "/c ");
			proc.Close();
			//last command ran so we need to return to the current directory
			Directory.SetCurrentDirectory(currDir);
		}

		//*******************************************************************
		/// <summary>
		/// copy file to remote server
		/// </summary>
		/// <param name="fileName">name of file (without path) to copy</param>
		/// <param name="fromPath">source path</param>
		/// <param name="toPath">target path</param>
		/// <returns>true if OK</returns>
		//*********************************************************************
		private bool copyFileRemote(string fileName, string fromPath, string toPath,
			bool useCurrentCredentials, string hostName, string serverUser,
			string serverPassword, string cmd)
		{
			try
			{
				string from = fromPath + Path.DirectorySeparatorChar + fileName;
				// Builds \\host [-u:"user" -p:"password"] -wd:"toPath" -cmd "source". With current
				// credentials, host "srv1" and cmd "cp" it gives \\srv1 -wd:"D:\inst" -cp
				// "C:\Temp\setup.xml".
				string cmdStr = "\\\\" + hostName + " ";
				if (!useCurrentCredentials)
					cmdStr += "-u:\"" + serverUser + "\" -p:\"" +
						serverPassword + "\" ";
				cmdStr += "-wd:\"" + toPath + "\" -" + cmd + " \"" + from +
					"\"";   //remote path
				bool success = callExecuteRemoteCmd(cmdStr);
				// A failed command logs the arguments, user included but without the password, and
				// shows the error message box before returning false.
				if (!success)
				{
					clsLogger.log("Failed copying(or running) file " + fileName +
						" to remote machine (Windows). \nArguments: " + fileName + "," + fromPath + "," + toPath +
						"," + useCurrentCredentials.ToString() + "," + hostName + "," + serverUser,
						clsLogger.LogLevels.Severe);
					msg = new clsMessage();
					ListView lsv = new ListView();
					string res = clsResource.GetRes("OK");
					lsv.Items.Add(res, "btnOK");
					msg.Show(clsResource.GetText("AS63"),
						clsResource.GetTRes("~AS59"),
						lsv, MessageBoxExIcon.Error);
					return false;
				}
				return true;
			}
			catch (Exception exc)
			{
				// Exceptions are only logged; unlike a failed command, no message box is shown.
				clsLogger.log("Exception in function copyFileRemote: " + exc.Message +
					" \nArguments: " + fileName + "," + fromPath + "," + toPath + "," + useCurrentCredentials.ToString() +
					"," + hostName + "," + serverUser,
					clsLogger.LogLevels.Severe, exc);
				return false;
			}
		}

		//*********************************************************************
		/// <summary>
		/// call to ExecuteRemoteCmd - inside it shows a log
		/// </summary>
		/// <returns>true if OK</returns>
		//*********************************************************************
		private bool callExecuteRemoteCmd(string strCommand)
		{
			// Makes a copy of the command without the -p:"..." segment, used only in log text. For
			// \\srv -u:"a" -p:"b" -wd:"d" the logged form is \\srv -u:"a"  -wd:"d".
			string strFullCommand = strCommand;
			int passStartIdx = strCommand.IndexOf("-p:\"");
			if (passStartIdx != -1)
			{
				string temp1 = strCommand.Substring(0, passStartIdx);
				string temp2 = strCommand.Substring(passStartIdx);
				string str = "-p:\"";
				int passEndIdx = temp2.IndexOf("\"", (temp2.IndexOf(str) + str.Length));
				temp2 = temp2.Substring(passEndIdx + 1);
				strFullCommand = temp1 + temp2;
			}
			try
			{
				// Reset before the call so an earlier answer cannot end this wait; the unmodified
				// command, password included, is what gets executed.
				bCppiAxCtrlGotAnswer = false;
				int result = cppiAxCtrl.ExecuteRemoteCmd(strCommand);
				while (!bCppiAxCtrlGotAnswer)
				{
					clsUtils.Sleep(10);
					Application.DoEvents();
				}
				// A zero result is a failure. Otherwise success also requires responseError to be
				// blank after trimming.
				if (result == 0)
				{
					clsLogger.log("Error executing command: " + strFullCommand + ". Error Message:" + cppiAxCtrl.responseError,
						clsLogger.LogLevels.Severe);
					return false;
				}
				if (cppiAxCtrl.responseError.Trim() == "")
				{
					clsLogger.log("Executing command ended OK: " + strFullCommand + ". Response: " + cppiAxCtrl.responseText,
						clsLogger.LogLevels.Info);
					return true;
				}
				else
				{
					clsLogger.log("Error executing command: " + strFullCommand + ". Error Message:" + cppiAxCtrl.responseError,
						clsLogger.LogLevels.Severe);
					return false;
				}
			}
			catch (Exception exc)
			{
				clsLogger.log("Error executing command: " + strFullCommand + ". Exception: " + exc.Message,
					clsLogger.LogLevels.Severe, exc);
				return false;
			}
		}

		//*********************************************************************
		/// <summary>
		/// call dos remote command to cmd file name - inside callExecuteRemoteCmd
		/// </summary>
		/// <param name="cmd">command to execute - "md"/"rd"</param>
		/// <param name="useCurrentCredentials">useCurrentCredentials</param>
		/// <param name="hostName">hostName</param>
		/// <param name="serverUser">serverUser</param>
		/// <param name="serverPassword">serverPassword</param>
		/// <param name="installPath">installPath</param>
		/// <returns></returns>
		//*********************************************************************
		private string cmdBeforeCopy(string cmd, bool useCurrentCredentials,
			string hostName, string serverUser, string serverPassword,
			string installPath)
		{
			string strCommand;
			// Same host and credential prefix as copyFileRemote, but cmd and the quoted path
			// follow directly, with no -wd option.
			if (useCurrentCredentials)
				strCommand = "\\\\" + hostName + " " + cmd + " \"" + installPath +
					"\"";   //remote path
			else
				strCommand = "\\\\" + hostName + " -u:\"" + serverUser + "\" -p:\"" +
					serverPassword + "\" "
					+ cmd + " \"" + installPath + "\"";  //remote path

			// The command's success is not returned; only the built command string is, and the
			// current caller ignores it.
			callExecuteRemoteCmd(strCommand);
			return strCommand;
		}

		//*********************************************************************
		/// <summary>
		/// delete temporary BA files
		/// </summary>
		/// <param name="tmpPath">path of temporary folder</param>
		//*********************************************************************
		private void delFilesFromTempFolder(string tmpPath)
		{
			try
			{
				// Both temp files are deleted, and a failure is logged only as a warning so it
				// never fails the install.
				string filePath = tmpPath + Path.DirectorySeparatorChar + "setup.xml";
				File.Delete(filePath);
				filePath = tmpPath + Path.DirectorySeparatorChar + "psin_ba_WIN.exe";
				File.Delete(filePath);
			}
			catch (Exception e)
			{
				clsLogger.log("Failed deleting files from temp folder: " + e.Message,
					clsLogger.LogLevels.Warning, e);
			}
		}

		//*********************************************************************
		/// <summary>
		/// Sending a 'server-automatic-wait' (ping) request
		/// </summary>
		/// <param name="serverName">Name of the server</param>
		//*********************************************************************
		private void sendPing(string serverName)
		{
			// Cleared before sending so the wait loop in CreateBaWrapped waits for this answer
			// rather than an earlier one.
			this.bPingGotAnswer = false;
			this.pingOK = false;
			SetupRequest request = new SetupRequest("server-automatic-wait");
			// The server name is carried in the field name itself, as "server-automatic-wait-"
			// plus serverName.
			request.AddRequiredField("server-automatic-wait-" + serverName);
			DisplayCommunicationInProgress(true);
			// Unlike the setup request, no progress callback is passed, so only PingCallBackFunc
			// reacts.
			progReq.SendProgressRequest(request.GetData(), true,
				new clsRequest.RequestCallback(PingCallBackFunc), strSessionID, "", Wizard);
		}

		//*********************************************************************
		/// <summary>
		/// Callback function for the Ping progress request.
		/// </summary>
		/// <param name="strResponse">string with response data</param>
		//*********************************************************************
		private void PingCallBackFunc(string strResponse)
		{
			// The answer flag is set for any response, so the wait always ends; pingOK becomes
			// true only for RESPONSE_OK.
			this.bPingGotAnswer = true;
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState retVal = clsProgressRequest.CheckResponse(strResponse);
			if (retVal == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				this.pingOK = true;
			}
		}
	} //end of the Class
} //end of the namespace
