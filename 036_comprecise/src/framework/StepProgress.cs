/*
 * Runs the install-progress step of a wizard, deciding at show time what still has to be done on
 * the target server and doing it with blocking, polled remote calls.
 * StepProgress_ShowingStepWrapped probes the listener port, installs the BA if nothing answers
 * (InstallBa for Unix, CreateBA for Windows), checks disk space and GUI ports, and then branches.
 * On a main install it pushes files to the BA and switches it to i3fp (CreateI3fp), waits for the
 * GUI servlet (verifyMainReady), logs in and sends the setup request (CreateFramework). Otherwise
 * it logs into the MI3 server first and later sends a proxy-add setup request (InstallI3OnMI3).
 * Requests share the blnListenerRequestArrived flag, so they run one at a time, and
 * SetupCallBackFunc picks the next wizard step.
 */
using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.clsRequest.clsRequestMetaData;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using System.Xml;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using com.precise.shared.progressRequest;
using com.precise.shared.cppi;

namespace com.precise.framework
{
	/// <summary>
	/// Wizard step with a single progress control; all work starts from the ShowingStep handler
	/// wired in InitializeComponent, and the outcome is signalled by re-enabling Back (failure) or
	/// by SetupCallBackFunc enabling Next and advancing (success).
	/// </summary>
	public class StepProgress : APM_BaseInteriorStep
	{
		public const string STEP_NAME = "StepProgress";

		//Remote Ctrl (to execute remote cmd on Windows machine)
		private const string FP_MACHINE_NAME = "%my-focals-machine-name%";
		/// <summary>
		/// Placeholder tokens in the remote-command templates below; ReplaceValuesCommand and the
		/// credential branches swap each token for a real value with String.Replace, so a real
		/// value that happened to contain a token would also be rewritten.
		/// </summary>
		private const string FP_INSTALL_FOLDER = "%server-machine-installation-folder%";
		private const string FP_PORT = "%server-machine-port%";
		/// <summary>
		/// Windows agent executable: downloaded into the temp folder on non-main installs, then
		/// copied into the installation folder and run, locally by RunBA or remotely with the "cx"
		/// option.
		/// </summary>
		private const string BA_WIN_EXE = "psin_ba_WIN.exe";
		/// <summary>
		/// Name of the file CreateSetupFile writes into the folder it is given; callers append it
		/// to that folder to get the full path to copy.
		/// </summary>
		private const string SETUP_XML = "setup.xml";

		/// <summary>
		/// Tokens substituted by ReplaceValues with the session id, host name and the two GUI
		/// ports.
		/// </summary>
		private const string SESSION_ID = "%session-id%";
		private const string I3FP_SERVER_NAME = "%i3fp-server-machine-name%";
		private const string GUI_PORT = "%gui-port%";
		private const string SHUTDOWN_PORT = "%gui-shutdown-port%";
		private const string SERVER_FLAVOR = "%server-machine-flavor%";	//Windows or UNIX
		private const string USE_COMM_RELAY = "%server-machine-use-communication-relay%";	//true or false

		//Remote Ctrl
		private const string SERVER_INSTALL_USER = "%server-machine-install-user%";

		//Remote Ctrl
		private const string SERVER_INSTALL_ENCRYPT_PASS = "%server-machine-install-encrypted-password%";
		/// <summary>
		/// Replaced with the target host name, which the command templates prefix with two
		/// backslashes to form the remote machine reference.
		/// </summary>
		private const string REMOTE_SERVER_NAME = "%remote-server-name%";

		//Remote Ctrl
		private const string SERVER_INSTALL_CLEAR_PASS = "%server-machine-install-clear-password%";

		//Remote Ctrl
		private const string SERVER_REMOTE_CRYPT_UPDATE = "%server-machine-remote-crypt-update%";

		//Remote Ctrl
		private const string FILE_NAME_AND_PATH = "%file-name-and-path%";

		//Remote Ctrl
		private const string EXE_OPTION = "%executable-option%"; // wd or cx

		private const int MAX_NUM_SERVERS = 5;

		//Remote Ctrl
		private const string END_PARAMETERS_NODE = "</parameters>";
		//Remote Ctrl
		private const string FILE_TRANSFER_ELEMENT = "fileTransfer";
		//Remote Ctrl
		private const string FILE_TRANSFER_ATTRIBUTE = "type";
		//Remote Ctrl
		private const string FILE_TRANSFER_DEFAULT_TYPE = "clsHttpFileTransfer";
		//Remote Ctrl
		private const string CONF_FILE_TRANSFER = "fileTransferConf.xml";
		//Remote Ctrl
		private const string CONF_FILE_TRANSFER_DEFAULT_DATA = "<configuration><fileTransfer type=\"" + FILE_TRANSFER_DEFAULT_TYPE + "\"/></configuration>";

		//Remote Ctrl
		private const string CMD_WITHOUT_CREDENTIALS = "\\\\" + REMOTE_SERVER_NAME + " -wd:\"" + FP_INSTALL_FOLDER + "\" -" + EXE_OPTION + " \"" + FILE_NAME_AND_PATH + "\"";
		//Remote Ctrl
		private const string CMD_WITH_CREDENTIALS = "\\\\" + REMOTE_SERVER_NAME + " -u:\"" + SERVER_INSTALL_USER + "\" -p:\"" + SERVER_INSTALL_CLEAR_PASS + "\" -wd:\"" + FP_INSTALL_FOLDER + "\" -" + EXE_OPTION + " \"" + FILE_NAME_AND_PATH + "\"";

		/// <summary>
		/// Subfolder name used both for the local CD source of the Windows executable and for the
		/// target folder on the server that CopyFiles uploads into.
		/// </summary>
		private const string DISTRIBUTION_FOLDER = "distribution";
		/// <summary>
		/// Message code sent in the connection URL of every single-file upload made by
		/// transferFileAndCheckResponse.
		/// </summary>
		private const string FILE_PUT_MESSAGE_CODE = "in-file-put";

		/// <summary>
		/// Set true on the first pass through the show logic and cleared again when ReloadStep is
		/// set, so a reload counts as a fresh first pass.
		/// </summary>
		private bool finishedAddingAllBAs = false;
		/// <summary>
		/// Completion flag shared by every HTTP request in this class: each sender clears it, sends
		/// asynchronously with ListnerRequestCallBack, and sleeps until the callback sets it, so
		/// two requests can't be in flight at once without confusing each other.
		/// </summary>
		private bool blnListenerRequestArrived = false;

		/// <summary>
		/// Progress request and session id copied from the wizard after InitProgReq has finished;
		/// InstallI3OnMI3 and CreateFramework send the setup request through them.
		/// </summary>
		private clsProgressRequest progReq;
		private string strSessionID;
		/// <summary>
		/// Local folder copied from the wizard at the start of each show; file sizes for the disk
		/// check and the bytes uploaded by CopyFiles are read from here, and on a main Unix install
		/// it is also the package source.
		/// </summary>
		private string srcDistributionFolder;

        //Remote Ctrl
        cppiWrapper cppiAxCtrl = null;
        //Remote Ctrl
        private bool bCppiAxCtrlGotAnswer = false;

		/// <summary>
		/// Public flags read by other code; nothing in this class sets them.
		/// </summary>
		public bool bShowManualScreen = false;
		public bool bShowManualScreenSuccess = false;
		/// <summary>
		/// Set when ManualInstallationI3 hands control to a manual agent step; cleared at the start
		/// of every show.
		/// </summary>
		private bool bManualInstalltionOccurred = false;

		/// <summary>
		/// Static answer slot for the retry/cancel dialog: empty means no answer yet, "c" means
		/// cancel, and any other non-empty value means retry. Being static, it is shared by every
		/// instance of the step.
		/// </summary>
		private static string RetryCancelAnswer;
		/// <summary>
		/// Server, port and protocol recorded at the end of a show that left Back disabled; main
		/// installs record the new server with "http", other installs the MI3 server and its
		/// protocol.
		/// </summary>
		public string serverName_fileName;
		public int guiPort_fileName;
		public string guiProtocol_fileName;
		/// <summary>
		/// Started after a setup request is sent and ended in SetupCallBackFunc when the final
		/// response arrives.
		/// </summary>
		private ParallelPing m_ping;
		private System.ComponentModel.IContainer components;
		private com.precise.shared.I3ProgressNotifier.I3ProgressNotifier progressBar1;

		/// <summary>
		/// Event handler for the remote-command wrapper; it only raises the flag that
		/// callExecuteRemoteCmd spins on, and the result is read from the wrapper's responseText
		/// and responseError afterwards.
		/// </summary>
		public void cppiAxCtrl_OnRemoteCmdResultReady()
		{
			bCppiAxCtrlGotAnswer = true;
		}

		/// <summary>
		/// Builds the control, takes the title from the wizard, translates the controls, and
		/// creates one remote-command wrapper per step with its completion event attached.
		/// </summary>
		public StepProgress(APM_BaseWizard myWizard) : base(myWizard)
		{
			InitializeComponent();
			StepTitle = Wizard.Text;
			com.precise.shared.resource.clsResource.TranslateControls(Controls);
			//Remote Ctrl
			cppiAxCtrl = new cppiWrapper();
			cppiAxCtrl.OnRemoteCmdResultReady += cppiAxCtrl_OnRemoteCmdResultReady;
		}


		/// <summary>
		/// Disables Back and Next for the whole run; any exception escaping the wrapped logic is
		/// logged and Back is re-enabled so the user is not left on a dead screen.
		/// </summary>
		private void StepProgress_ShowingStep(object sender, ShowStepEventArgs e)
		{
			Wizard.LeftBarStepSetCurrent(((APM_Wizard)(this.Wizard)).getInstallationStepName());
			// Cleared before each run so only a hand-off made during this show counts.
			bManualInstalltionOccurred = false;
			Wizard.BackEnabled = false;
			Wizard.NextEnabled = false;
			try
			{
				StepProgress_ShowingStepWrapped();
			}
			catch (Exception ex)
			{
				clsLogger.log("Failed in stepProgress: " + ex.Message, clsLogger.LogLevels.Severe, ex);
                Wizard.BackEnabled = true;
			}
		}

		/// <summary>
		/// Main decision flow. Each stage runs only if the stage before it succeeded, and a failure
		/// is reported by setting Wizard.BackEnabled to true; the final check below relies on that
		/// flag to tell success from failure.
		/// </summary>
		private void StepProgress_ShowingStepWrapped()
		{
			progressBar1.Reset();
			bool isLoggedIn;
			string msgCode;
			// Not a main install: log into the MI3 server and open a progress channel on it first,
			// because the proxy-add setup request sent at the end goes through that channel and
			// session.
			if (!((APM_Wizard)(this.Wizard)).IsMainInstall)
			{
				DisplayCommunicationInProgress(true);
				isLoggedIn = ((APM_Wizard)(this.Wizard)).Login();
				if (!isLoggedIn)
				{
					Wizard.BackEnabled = true;
					return;
				}
				msgCode = "in-main-progress-handler";
				((APM_Wizard)(this.Wizard)).InitProgReq(((APM_Wizard)(this.Wizard)).MI3ServerName, ((APM_Wizard)(this.Wizard)).MI3GuiPort, msgCode, ((APM_Wizard)(this.Wizard)).strProtocol);
				// Busy-waits in 10 ms steps with no timeout; the loop ends only when the wizard
				// sets its flag.
				while (!((APM_Wizard)(this.Wizard)).blnSetupRequestArrived)
				{
					clsUtils.Sleep(10);
				}
				this.strSessionID = ((APM_Wizard)(this.Wizard)).SessionID;
				this.progReq = ((APM_Wizard)(this.Wizard)).ProgressRequest;
			}
			this.srcDistributionFolder = ((APM_Wizard)(this.Wizard)).srcDistributionFolder;
			// A reload clears finishedAddingAllBAs so the block below treats this show as a first
			// pass again.
			if (ReloadStep)
				finishedAddingAllBAs = false;

			ReloadStep = false;
			if (!this.finishedAddingAllBAs)
			{
				this.finishedAddingAllBAs = true;
				if (bManualInstalltionOccurred == true)
					return;
			}

			// For a manual installation, ManualInstallationI3 returns true when it has routed the
			// wizard to a manual agent step; in that case the automatic path below is skipped
			// entirely.
			bool isDone = false;
			if (InstallParameters.InstallationIsManual)
			{
				isDone = ManualInstallationI3();
			}
			if (!isDone)
			{
				// Resolves the server name; an unknown host makes GetHostEntry throw, which the
				// ShowingStep handler catches. Only the first address is later used, by the
				// Windows same-machine check.
				System.Net.IPAddress[] serverIPAddress = System.Net.Dns.GetHostEntry(InstallParameters.FwServerName).AddressList;
				bool isBASucceeded = false;
				bool isI3fpSucceeded = false;
				DisplayCommunicationInProgress(true);
				// Three outcomes: a BA already listening skips the BA install, an i3fp listener
				// skips both the BA install and CreateI3fp, and no listener triggers InstallBa.
				ListenerType listenerType = checkListenerStatus(InstallParameters.FwServerName, InstallParameters.PortListener);
				DisplayCommunicationInProgress(false);
				if (listenerType == ListenerType.BA_LISTENER)
				{
					isBASucceeded = true;
				}
				else if (listenerType == ListenerType.I3FP_LISTENER)
				{
					isI3fpSucceeded = true;
				}
				else
					isBASucceeded = InstallBa(serverIPAddress);
				// Disk space and GUI port checks go through the listener port and run in this
				// order, each only after the previous step succeeded.
				if (isBASucceeded)
				{
					isBASucceeded = ((APM_Wizard)(this.Wizard)).CheckDiskSpace(InstallParameters.FwServerName, InstallParameters.PortListener);
				}
				if (isBASucceeded)
				{
					isBASucceeded = ((APM_Wizard)(this.Wizard)).guiPortsValidation(InstallParameters.FwServerName, InstallParameters.PortListener, InstallParameters.PortGui, InstallParameters.PortGuiControl);
				}
				// Only a main install turns the BA into i3fp; the bar is first moved to 100000 of
				// its scale, and the CD path is saved whatever CreateI3fp returns.
				if (isBASucceeded && ((APM_Wizard)(this.Wizard)).IsMainInstall)
				{
					Application.DoEvents();
					this.progressBar1.ProgressCurrentPosition = 100000;
					isBASucceeded = CreateI3fp();
					((APM_Wizard)(this.Wizard)).SaveCdFilesPath(InstallParameters.FwServerName, InstallParameters.PortGui);
				}
				// Either a fresh i3fp or an already running one lets a main install continue to
				// the readiness check and the framework setup; the bar is moved to 300000 first.
				if (((APM_Wizard)(this.Wizard)).IsMainInstall && (isBASucceeded || isI3fpSucceeded))
				{
					Application.DoEvents();
					this.progressBar1.ProgressCurrentPosition = 300000;
					bool isMainReady = verifyMainReady();
					if (isMainReady)
					{
						// Logs into the newly started server over http with the fixed account name
						// and its encrypted form as the password; failure re-enables Back and
						// stops before any setup request is sent.
						isLoggedIn = ((APM_Wizard)(this.Wizard)).Login(InstallParameters.FwServerName, InstallParameters.PortGui, "admin", ((APM_Wizard)(this.Wizard)).i3Encryption.encrypt("admin"), "http");
						if (!isLoggedIn)
						{
							DisplayCommunicationInProgress(false);
							Wizard.BackEnabled = true;
							return;
						}
						// Sends the setup request asynchronously; the step's outcome is decided
						// later in SetupCallBackFunc.
						CreateFramework();
					}
					else
					{
						Wizard.BackEnabled = true;
					}
				}
				else
				{
					if (((APM_Wizard)(this.Wizard)).IsMainInstall)
					{
						Wizard.BackEnabled = true;
					}
				}
				// Non-main installs send the proxy-add setup request to the MI3 server using the
				// session captured at the top of this method.
				if (!((APM_Wizard)(this.Wizard)).IsMainInstall)
				{
					if (isBASucceeded || isI3fpSucceeded)
					{
						InstallI3OnMI3(((APM_Wizard)(this.Wizard)).MI3ServerName, ((APM_Wizard)(this.Wizard)).MI3GuiPort, InstallParameters.FwServerType, InstallParameters.FwServerName, InstallParameters.PortListener, InstallParameters.PortGui, InstallParameters.PortGuiControl, InstallParameters.FwServerInstallationFolder);
					}
					else
					{
						Wizard.BackEnabled = true;
					}
				}
			}
			// Back still disabled means no failure was signalled, so the target used for the rest
			// of the run is recorded.
			if (Wizard != null)
			{
				if (!Wizard.BackEnabled)
				{
					if (!((APM_Wizard)(this.Wizard)).IsMainInstall)
					{
						this.serverName_fileName = ((APM_Wizard)(this.Wizard)).MI3ServerName;
						this.guiPort_fileName = ((APM_Wizard)(this.Wizard)).MI3GuiPort;
						this.guiProtocol_fileName = ((APM_Wizard)(this.Wizard)).strProtocol;
					}
					else
					{
						this.serverName_fileName = InstallParameters.FwServerName;
						this.guiPort_fileName = InstallParameters.PortGui;
						this.guiProtocol_fileName = "http";
					}
				}
			}
			// Both flags are cleared so the next show is treated as neither a first load nor a
			// reload.
			FirstLoadStep = false;
			ReloadStep = false;
		}

		/// <summary>
		/// Windows targets go to CreateBA with the server's first resolved address; any other
		/// server type takes the Unix path.
		/// </summary>
		private bool InstallBa(System.Net.IPAddress[] serverIPAddress)
		{
			if (InstallParameters.FwServerType == "Windows")
				return CreateBA(serverIPAddress[0].ToString());

			else //Unix/Linux
			{
				bool isBASucceeded = false;
				string TempDir;
				string strTempFolder = System.IO.Path.GetTempPath();
				// Drops a trailing separator from the temp path, e.g. "C:\Temp\" becomes
				// "C:\Temp", because callers append a separator themselves.
				if (strTempFolder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) == strTempFolder.Length - 1)
				{
					strTempFolder = strTempFolder.Substring(0, strTempFolder.Length - 1);
				}
				TempDir = strTempFolder;
				this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("ProgressSetup");
				try
				{
					// Setup file is written into the temp folder before anything else; a failure
					// is thrown and lands in the catch below, which shows FWmessage11.
					bool isSetupCreated = ((APM_Wizard)(this.Wizard)).CreateSetupFile(TempDir);
					if (!isSetupCreated)
					{
						throw new Exception("Creating Setup File Failed");
					}
					clsLogger.log("Creating BA for Unix(" + InstallParameters.FwServerName + "," + InstallParameters.PortListener + ")", clsLogger.LogLevels.Info);
					// Non-main installs download four agent packages from the server, one per file
					// name. The loop stops at the first failed download, so isBASucceeded is true
					// only if all four succeed.
					if (!((APM_Wizard)(this.Wizard)).IsMainInstall)
					{
						string strFileName = "psin_ba_SunOS";
						int iResourceIndex = 1;
						DisplayCommunicationInProgress(true);

						isBASucceeded = true;
						while ((iResourceIndex <= 4) && isBASucceeded) // Try 4 OSs.
						{
							isBASucceeded = false;
							switch (iResourceIndex)
							{
								case 1:
									strFileName = "psin_ba_SunOS";
									break;
								case 2:
									strFileName = "psin_ba_HP-UX";
									break;
								case 3:
									strFileName = "psin_ba_AIX";
									break;
								case 4:
									strFileName = "psin_ba_Linux";
									break;
							}
							// File names are given without their archive extension.
							isBASucceeded = ((APM_Wizard)(this.Wizard)).GetPsinBAFile(TempDir, strFileName, true); //Without the extension (.ZIP, .TAR etc..)
							iResourceIndex++;
						}
						DisplayCommunicationInProgress(false);
					}

					// Main installs take packages from the local distribution folder; other
					// installs use the temp folder the downloads went to. Both use the temp folder
					// as working folder and report progress text through updateProgress.
					if (((APM_Wizard)(this.Wizard)).IsMainInstall || isBASucceeded)
					{
						if (((APM_Wizard)(this.Wizard)).IsMainInstall)
							isBASucceeded = (new com.precise.shared.clsI3BAInstallerUnix.clsI3BAInstallerUnix(srcDistributionFolder, InstallParameters.FwServerName, InstallParameters.PortListener, InstallParameters.InstallationUser, InstallParameters.InstallationPassword, InstallParameters.FwServerInstallationFolder, TempDir, false, new com.precise.shared.clsI3BAInstallerUnix.clsI3BAInstallerUnix.UpdateProgressCallback(this.updateProgress))).CreateBasicAgent();
						else
							isBASucceeded = (new com.precise.shared.clsI3BAInstallerUnix.clsI3BAInstallerUnix(TempDir, InstallParameters.FwServerName, InstallParameters.PortListener, InstallParameters.InstallationUser, InstallParameters.InstallationPassword, InstallParameters.FwServerInstallationFolder, TempDir, false, new com.precise.shared.clsI3BAInstallerUnix.clsI3BAInstallerUnix.UpdateProgressCallback(this.updateProgress))).CreateBasicAgent();
					}
					// A false result from the installer is reported with the same FWmessage11 text
					// as a thrown exception.
					if (!isBASucceeded)
					{
						var errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage11");
						clsLogger.log(errorMessage + " For Unix(" + InstallParameters.FwServerName + "," + InstallParameters.PortListener + ")", clsLogger.LogLevels.Severe);
						((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
					}
				}
				catch (Exception ex)
				{
					var errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage11");
					clsLogger.log(errorMessage + " For Unix(" + InstallParameters.FwServerName + "," + InstallParameters.PortListener + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
					((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
					isBASucceeded = false;
				}
				return isBASucceeded;
			}
		}

		/// <summary>
		/// Turns any exception from the Windows BA install into a logged FWmessage11 error and a
		/// false result.
		/// </summary>
		private bool CreateBA(string strServerIPAddress)
		{
			try
			{
				return CreateBaWrapped(strServerIPAddress);
			}
			catch(Exception ex)
			{
				string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage11");
				clsLogger.log(errorMessage + " For Windows(" + InstallParameters.FwServerName + "," + InstallParameters.PortListener + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
				return false;
			}
		}

		/// <summary>
		/// Windows BA install: optionally download the executable, write setup.xml, copy both to
		/// the installation folder and run the executable, locally or remotely, then wait for the
		/// BA listener to answer.
		/// </summary>
		private bool CreateBaWrapped(string strServerIPAddress)
		{
			this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("ProgressInstallationFiles");
			clsLogger.log("Creating installation files.", clsLogger.LogLevels.Info);
			string strTempFolder = System.IO.Path.GetTempPath();
			if (strTempFolder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) == strTempFolder.Length - 1)
			{
				strTempFolder = strTempFolder.Substring(0, strTempFolder.Length - 1);
			}
			// Non-main installs fetch the executable into the temp folder first; CreateBaRunLocal
			// and CreateBaRunRemote read it from there.
			if (!((APM_Wizard)(this.Wizard)).IsMainInstall)
			{
				DisplayCommunicationInProgress(true);
				bool isBASucceeded = ((APM_Wizard)(this.Wizard)).GetPsinBAFile(strTempFolder, BA_WIN_EXE, true);
				DisplayCommunicationInProgress(false);
				if (!isBASucceeded)
					return false;
			}
			// The target counts as this machine only when the wizard's first local address string
			// equals the server's first resolved address, so a host whose first addresses differ
			// is handled as remote.
			bool sameMachine = ((APM_Wizard)(this.Wizard)).localIPAddress[0].ToString().Equals(strServerIPAddress);
			if (sameMachine)
			{
				// Locally the installation folder is created directly; remotely CreateBaRunRemote
				// creates it with an "md" command.
				if (!Directory.Exists(InstallParameters.FwServerInstallationFolder))
				{
					clsLogger.log("Creating installation directory: " + InstallParameters.FwServerInstallationFolder, clsLogger.LogLevels.Info);
					Directory.CreateDirectory(InstallParameters.FwServerInstallationFolder);
				}
			}
			string strPath = strTempFolder;
			this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("ProgressSetup");
			clsLogger.log("Creating file setup.xml", clsLogger.LogLevels.Info);
			// A failure is thrown so CreateBA reports it with FWmessage11.
			bool isSetupCreated = ((APM_Wizard)(this.Wizard)).CreateSetupFile(strPath);
			if (!isSetupCreated)
			{
				throw new Exception("Creating Setup File Failed");
			}
			// Turns the folder into the file path, e.g. "C:\Temp" gives "C:\Temp\setup.xml".
			strPath = strPath + System.IO.Path.DirectorySeparatorChar + SETUP_XML;
			if (sameMachine)
			{
				CreateBaRunLocal(strPath, strTempFolder);
			}
			else
			{
				// The local path returns nothing and reports failures only by throwing; the remote
				// path returns false after showing its own message.
				if (!CreateBaRunRemote(strPath, strTempFolder))
					return false;
			}
			DisplayCommunicationInProgress(true);
			// Polls for up to about a minute for the BA to start. Only BA_LISTENER counts as
			// success; ListenerRunning has already shown its own message for the other cases, and
			// this branch logs and shows FWmessage11 as well.
			ListenerType listenerType = ListenerRunning(InstallParameters.FwServerName, InstallParameters.PortListener);
			DisplayCommunicationInProgress(false);
			if (listenerType == ListenerType.BA_LISTENER)
			{
				return true;
			}
			else
			{
				string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage11");
				clsLogger.log(errorMessage + " For Windows(" + InstallParameters.FwServerName + "," + InstallParameters.PortListener + ")", clsLogger.LogLevels.Severe);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
				return false;
			}
		}

		/// <summary>
		/// Remote Windows install as a fixed sequence of remote commands: create folder, delete old
		/// setup.xml, copy setup.xml, delete old executable, then copy and run the executable.
		/// Results of the folder and delete commands are not checked, so an existing folder or
		/// missing file does not stop the sequence.
		/// </summary>
		private bool CreateBaRunRemote(string pSaveFilePath, string tmpPath)
		{
			APM_Wizard ap = (APM_Wizard)(this.Wizard);

			// Create folder
			clsLogger.fine("Creating installation directory (if already exists we ignore the error) " + InstallParameters.FwServerInstallationFolder);
			// The returned command text is discarded here; only the side effect matters.
			cmdBeforeCopy("md", InstallParameters.InstallationCurrentCredentialsIsUsed, InstallParameters.FwServerName, InstallParameters.FwServerInstallationFolder);

			// Delete file setup.xml
			clsLogger.fine("delete file setup.xml (ignore error if not exists)");
			System.String installDirPath = InstallParameters.FwServerInstallationFolder + System.IO.Path.DirectorySeparatorChar + SETUP_XML;
			// Command text is kept so the later delete can reuse it with only the path swapped.
			String strDelCommand = cmdBeforeCopy("del", InstallParameters.InstallationCurrentCredentialsIsUsed, InstallParameters.FwServerName, installDirPath);
			String strCommand;

			// Copy file setup.xml from xml to remote installation dir
			clsLogger.fine("copy file setup.xml from local temp folder to remote installation dir");
			if (InstallParameters.InstallationCurrentCredentialsIsUsed) // No username or password
			{
				strCommand = CMD_WITHOUT_CREDENTIALS;
			}
			else
			{
				strCommand = CMD_WITH_CREDENTIALS;
				strCommand = strCommand.Replace(SERVER_INSTALL_USER, InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser);
				strCommand = strCommand.Replace(SERVER_INSTALL_CLEAR_PASS, InstallParameters.InstallationPassword);
			}
			// Fills the remaining tokens with option "cp", e.g. host srv gives \\srv -wd:"<install
			// folder>" -cp "<temp>\setup.xml".
			strCommand = ReplaceValuesCommand(strCommand, InstallParameters.FwServerName, InstallParameters.FwServerInstallationFolder, "cp", pSaveFilePath);
			bool blnSuccess = callExecuteRemoteCmd(strCommand);

			if (!blnSuccess)
			{
				clsLogger.log("Failed copying file setup.xml to remote machine (Windows). Arguments:" +
					InstallParameters.FwServerName + "," +
					InstallParameters.FwServerInstallationFolder + "," +
					pSaveFilePath + "," +
					InstallParameters.InstallationUser, clsLogger.LogLevels.Severe);
				ap.ShowErrorMsg(com.precise.shared.resource.clsResource.GetText("FWmessage11"));
				return false;
			}

			// Delete file psin_ba_WIN.exe
			clsLogger.fine("Before Copying file psin_ba_WIN.exe - delete if exists in installDir");
			System.String baPath = InstallParameters.FwServerInstallationFolder + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE;
			// Swaps the setup.xml path in the earlier delete command for the executable path,
			// keeping host and credentials as already substituted.
			strDelCommand = strDelCommand.Replace(installDirPath, baPath);
			// Outcome is overwritten by the next command; a failed delete does not stop the copy.
			blnSuccess = callExecuteRemoteCmd(strDelCommand);

			// Copy file psin_ba_WIN.exe to installation dir.
			this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("AS66");
			System.String srcFilePathAndName = "";
			clsLogger.fine("Copy and execute psin_ba_WIN.exe to installation dir");
			// Main installs copy the executable from the CD distribution folder; other installs
			// use the copy downloaded into the temp folder.
			if (ap.IsMainInstall)
				srcFilePathAndName = ap.CdInstallationFilesPath + System.IO.Path.DirectorySeparatorChar + DISTRIBUTION_FOLDER + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE;
			else
				srcFilePathAndName = tmpPath + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE;

			if (InstallParameters.InstallationCurrentCredentialsIsUsed) // No username or password
			{
				strCommand = CMD_WITHOUT_CREDENTIALS;
			}
			else
			{
				strCommand = CMD_WITH_CREDENTIALS;
				strCommand = strCommand.Replace(SERVER_INSTALL_USER, InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser);
				strCommand = strCommand.Replace(SERVER_INSTALL_CLEAR_PASS, InstallParameters.InstallationPassword);
			}
			// Option "cx" asks the remote side to copy and execute the file in one step.
			strCommand = ReplaceValuesCommand(strCommand, InstallParameters.FwServerName, InstallParameters.FwServerInstallationFolder, "cx", srcFilePathAndName);

			blnSuccess = callExecuteRemoteCmd(strCommand);
			if (!blnSuccess)
			{
				clsLogger.log("Failed copying file psin_ba_WIN.exe to remote machine (Windows). Arguments:" +
					InstallParameters.FwServerName + "," +
					InstallParameters.FwServerInstallationFolder + "," +
					srcFilePathAndName + "," +
					InstallParameters.InstallationUser, clsLogger.LogLevels.Severe);
				ap.ShowErrorMsg(com.precise.shared.resource.clsResource.GetText("FWmessage11"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Local Windows install: overwrite setup.xml and the executable in the installation
		/// folder, then run the executable with that folder as current directory.
		/// </summary>
		private void CreateBaRunLocal(string SaveFilePath, string tmpPath)
		{
			string strDestPath = InstallParameters.FwServerInstallationFolder + System.IO.Path.DirectorySeparatorChar + SETUP_XML;
			// Overwrite is allowed, so files from an earlier attempt are replaced.
			System.IO.File.Copy(SaveFilePath, strDestPath, true);
			clsLogger.log("Copy psin_ba_WIN.exe file to installation dir.", clsLogger.LogLevels.Info);
			string strSourcePath;
			strSourcePath = ((APM_Wizard)(this.Wizard)).CdInstallationFilesPath + System.IO.Path.DirectorySeparatorChar + DISTRIBUTION_FOLDER + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE;
			strDestPath = InstallParameters.FwServerInstallationFolder + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE;
			if (((APM_Wizard)(this.Wizard)).IsMainInstall)
			{
				System.IO.File.Copy(strSourcePath, strDestPath, true);
			}
			else
			{
				System.IO.File.Copy(tmpPath + System.IO.Path.DirectorySeparatorChar + BA_WIN_EXE, strDestPath, true);
			}
			// Process-wide current directory is switched for the run and restored afterwards.
			string currentDir = System.IO.Directory.GetCurrentDirectory();
			System.IO.Directory.SetCurrentDirectory(InstallParameters.FwServerInstallationFolder);
			this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("AS66");
			// Blocks until the executable exits.
			RunBA(strDestPath);
			System.IO.Directory.SetCurrentDirectory(currentDir);
		}

		/// <summary>
		/// Turns the running BA into i3fp: ask for the server OS, upload and extract the
		/// installation files, then switch. Failures inside the helpers usually show their own
		/// message; here a false result is only logged, while an exception is shown as FWmessage12.
		/// </summary>
		private bool CreateI3fp()
		{
			try
			{
				clsServerOSType serverOSType = getServerOS(InstallParameters.FwServerName, InstallParameters.PortListener, "");
				bool isGetFilesSucceeded = false;
				// Only the exact value "0" blocks the upload; an empty value, including the
				// default left when the OS reply could not be parsed, lets it go ahead.
				if (serverOSType.AllowI3 != "0")
				{
					isGetFilesSucceeded = getInstallationFiles(InstallParameters.FwServerName, InstallParameters.PortListener, "", InstallParameters.FwServerInstallationFolder);
				}
				bool isSwitchToI3Succeeded = false;
				if (isGetFilesSucceeded)
				{
					Application.DoEvents();
					// Bar moves to 250000 between the file upload and the switch.
					this.progressBar1.ProgressCurrentPosition = 250000;
					isSwitchToI3Succeeded = switchToI3(InstallParameters.FwServerName, InstallParameters.PortListener, InstallParameters.PortGui, "");
				}
				if (isSwitchToI3Succeeded)
				{
					return true;
				}
				else
				{
					clsLogger.log("Failed installing Precise FocalPoint (" + InstallParameters.FwServerType + "," + InstallParameters.FwServerName + "," + InstallParameters.PortListener + "," + InstallParameters.PortGui + "," + InstallParameters.FwServerInstallationFolder + ") ", clsLogger.LogLevels.Severe);
					return false;
				}
			}
			catch (Exception ex)
			{
				string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage12");
				clsLogger.log(errorMessage + " (" + InstallParameters.FwServerType + "," + InstallParameters.FwServerName + "," + InstallParameters.PortListener + "," + InstallParameters.PortGui + "," + InstallParameters.FwServerInstallationFolder + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage + "\r\n" + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Runs the executable hidden from its own folder with the argument "/c " and blocks the
		/// calling thread until it exits; the exit code is not checked.
		/// </summary>
		private void RunBA(string filePath)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.EnableRaisingEvents = false;
			p.StartInfo.WorkingDirectory = System.IO.Directory.GetParent(filePath).FullName;
			p.StartInfo.FileName = filePath;
			p.StartInfo.Arguments = "/c ";
			p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			p.Start();
			p.WaitForExit();
			p.Close();
		}


		/// <summary>
		/// Waits half a second, checks once, then while no listener answers checks once per second.
		/// countTry reaches 60 on the sixtieth loop pass, which still performs its check, so there
		/// are at most 61 checks over roughly 60.5 seconds.
		/// </summary>
		private ListenerType ListenerRunning(string hostName, int ListenerPort)
		{
			clsUtils.Sleep(500);
			ListenerType listenerType = checkListenerStatus(hostName, ListenerPort);
			bool i3Running = true;
			int countTry = 0;
			int countMax = 60;
			while (i3Running && listenerType == ListenerType.NO_LISTENER)
			{
				countTry++;
				if (countTry >= countMax)
					i3Running = false;
				clsUtils.Sleep(1000);
				listenerType = checkListenerStatus(hostName, ListenerPort);
			}
			// A missing listener and an i3fp listener where a BA was expected each show their own
			// message; the type is returned either way.
			if (listenerType == ListenerType.NO_LISTENER)
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(com.precise.shared.resource.clsResource.GetText("FWmessage11"));
			if (listenerType == ListenerType.I3FP_LISTENER)
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(com.precise.shared.resource.clsResource.GetText("FWmessage13"));

			return listenerType;
		}

		/// <summary>
		/// Same polling pattern as ListenerRunning, but against the "/main" target and waiting
		/// specifically for I3FP_LISTENER: up to 91 checks over roughly 90.5 seconds, then
		/// FWmessage14 if it never appears.
		/// </summary>
		private ListenerType I3Running(string hostName, int ListenerPort)
		{
			clsUtils.Sleep(500);
			ListenerType listenerType = checkListenerStatusWaitMain(hostName, ListenerPort);
			bool i3Running = true;
			int countTry = 0;
			int countMax = 90;
			while (i3Running && listenerType != ListenerType.I3FP_LISTENER)
			{
				countTry++;
				if (countTry >= countMax)
					i3Running = false;
				clsUtils.Sleep(1000);
				listenerType = checkListenerStatusWaitMain(hostName, ListenerPort);
			}
			if (listenerType != ListenerType.I3FP_LISTENER)
			{
				string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage14");
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
			}
			return listenerType;
		}

		/// <summary>
		/// check listener status for server without focalpoint dir
		/// </summary>
		/// <param name="sServerName"></param>
		/// <param name="iServerPort"></param>
		/// <returns></returns>
		public static ListenerType checkListenerStatus(string sServerName, int iServerPort)
		{
			// Passes no folder control and, through the overload below, an empty target.
			return checkListenerStatus(sServerName, iServerPort, null);
		}

		/// <summary>
		/// check listener status for server with focalpoint dir
		/// </summary>
		/// <param name="sServerName"></param>
		/// <param name="iServerPort"></param>
		/// <param name="i3Dir"></param>
		/// <returns></returns>
		public static ListenerType checkListenerStatus(string sServerName, int iServerPort, PreciseTextBox i3Dir)
		{
			// Empty target probes the plain listener, as opposed to "/main" in
			// checkListenerStatusWaitMain.
			string strTarget = "";
			ListenerType listenerType = checkListenerStatusByTarget(sServerName, iServerPort, i3Dir, strTarget);
			return listenerType;
		}


		public static ListenerType checkListenerStatusWaitMain(string sServerName, int iServerPort)
		{
			// Target "/main" is the one I3Running polls while waiting for i3fp to come up.
			string strTarget = "/main";
			ListenerType listenerType = StepProgress.checkListenerStatusByTarget(sServerName, iServerPort, null, strTarget);
			return listenerType;
		}


		/// <summary>
		/// Delegates the probe to the Unix installer's static checker and maps its integer result.
		/// </summary>
		private static ListenerType checkListenerStatusByTarget(string sServerName, int iServerPort, PreciseTextBox i3Dir, string strTarget)
		{
			ListenerType listenerType = StepProgress.GetListenerTypeFromResponseType(com.precise.shared.clsI3BAInstallerUnix.clsI3BAInstallerUnix.checkListenerStatusByTarget(sServerName, iServerPort, i3Dir, strTarget));
			return listenerType;
		}

		/// <summary>
		/// Polls checkMainReady once per second until it succeeds. The first call before the loop
		/// is discarded; the loop then makes up to 91 more calls with 90 sleeps in between before
		/// showing the last error description. An exception returns false without a message, and
		/// the communication indicator is cleared in every case.
		/// </summary>
		private bool verifyMainReady()
		{
			string errorDescription = "";
			try
			{
				DisplayCommunicationInProgress(true);
				checkMainReady(ref errorDescription);
				int countTry = 0;
				bool stop = false;
				while (!stop)
				{
					if (checkMainReady(ref errorDescription))
					{
						break;
					}
					countTry++;
					if (countTry > 90)
					{
						((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorDescription);
						return false;
					}
					clsUtils.Sleep(1000);
				}
				return true;
			}
			catch (Exception ex)
			{
				clsLogger.log("verify main failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				return false;
			}
			finally
			{
				DisplayCommunicationInProgress(false);
			}
		}

		/// <summary>
		/// Posts a verify-main-ready request to the GUI servlet on the GUI port and waits for the
		/// reply. Ready means the reply parses and has no error code, or code "0"; then the
		/// installer resources are loaded from that server as a side effect. Otherwise
		/// errorDescription holds the server's description, the parse error text, or the default
		/// text.
		/// </summary>
		public bool checkMainReady(ref string errorDescription)
		{
			string strURL = "http://" + InstallParameters.FwServerName + ":" + InstallParameters.PortGui + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet";
			clsLogger.fine("checking main on URL " + strURL);
			blnListenerRequestArrived = false;
			string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<requests>\r\n<request id=\"verify-main-ready\" type=\"verify-main-ready\"/>\r\n</requests>\r\n";
			clsRequestMetaData RequestMetaData = new clsRequestMetaData("in-main-simple-handler", "330", "", "false");

			clsRequest Request = new clsRequest(strURL, RequestMetaData);
			Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
			// Sleeps in 100 ms steps with no timeout until ListnerRequestCallBack fires.
			while (!blnListenerRequestArrived)
				clsUtils.Sleep(100);
			clsLogger.log("the response of checkMainReady is: " + Request.Response, clsLogger.LogLevels.Info);
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			string strResponse = Request.Response;
			// Anything from the first "LiStEnEr" marker on is cut off before parsing; a marker at
			// index 0, or no marker, leaves the text unchanged.
			int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
			if (iLengthOfLISTENER > 0)
			{
				strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
			}
			// Default description, kept when the reply carries a non-zero code but no description
			// node.
			errorDescription = "Main did not start";
			try
			{
				doc.LoadXml(strResponse);
				XmlNode errorNode = doc.SelectSingleNode("//error/code");
				if (errorNode != null && errorNode.InnerText != "0")
				{
					errorNode = doc.SelectSingleNode("//error/description");
					if (errorNode != null)
					{
						errorDescription = errorNode.InnerText;
					}
				}
				else
				{
					com.precise.shared.resource.clsResource.InitializeAndLoadProjectResource("http://" + InstallParameters.FwServerName + ":" + InstallParameters.PortGui, "en", "Installer");
					clsLogger.fine("main ready");
					return true;
				}
			}
			catch (System.Exception ex)
			{
				clsLogger.log("Fail in function checkMainReady. Description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				errorDescription = ex.Message;
			}
			clsLogger.log("main not ready", clsLogger.LogLevels.Config);
			return false;
		}

		/// <summary>
		/// Maps the probe result: 0 to BA_LISTENER, 1 to I3FP_LISTENER, any other value to
		/// NO_LISTENER.
		/// </summary>
		private static ListenerType GetListenerTypeFromResponseType(int responseType)
		{
			try
			{
				switch (responseType)
				{
					case 0:
						return ListenerType.BA_LISTENER;
					case 1:
						return ListenerType.I3FP_LISTENER;
					default:
						return ListenerType.NO_LISTENER;
				}
			}
			catch (System.Exception)
			{
				return ListenerType.NO_LISTENER;
			}
		}

		/// <summary>
		/// Only raises the completion flag; callers read the reply from their Request object, not
		/// from this argument.
		/// </summary>
		private void ListnerRequestCallBack(string strResponse)
		{
			blnListenerRequestArrived = true;
		}

		/// <summary>
		/// Pair of strings returned by getServerOS: an OS name ("nt" for Windows flavour, "error"
		/// if never set) and the i3fp-allowed value.
		/// </summary>
		private class clsServerOSType
		{
			private string strServerOSType;
			private string strAllowI3;

			public clsServerOSType(string serverOSType, string allowI3)
			{
				ServerOSType = serverOSType;
				AllowI3 = allowI3;
			}
			public string ServerOSType
			{
				get
				{
					return strServerOSType;
				}
				set
				{
					strServerOSType = value;
				}
			}
			public string AllowI3
			{
				get
				{
					return strAllowI3;
				}
				set
				{
					strAllowI3 = value;
				}
			}
		}


		/// <summary>
		/// Asks the BA for its OS with an "in-gui-get-os" request and waits for the reply. The
		/// result starts as ("error", "") and is filled from the reply; parse problems are logged
		/// and leave whatever was set so far.
		/// </summary>
		private clsServerOSType getServerOS(string I3ServerName, int ServerPort, string Target)
		{
			clsLogger.log("in function getServerOS(" + I3ServerName + "," + ServerPort + "," + Target + ")", clsLogger.LogLevels.Fine);
			string messageCode = "in-gui-get-os";
			string strRequest = setRequest(messageCode);
			string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, messageCode, strRequest);

			blnListenerRequestArrived = false;
			clsRequestMetaData RequestMetaData = new clsRequestMetaData(messageCode, "330", "", "");

			clsRequest Request = new clsRequest(strBAConnection, RequestMetaData);
			Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
			// Spins in 1 ms sleeps until the callback fires; there is no timeout.
			while (!blnListenerRequestArrived)
				clsUtils.Sleep(1);
			var serverOSType = new clsServerOSType("error", "");
			clsLogger.log("the response of getServerOS is: " + Request.Response, clsLogger.LogLevels.Info);
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			string strResponse = Request.Response;
			int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
			if (iLengthOfLISTENER > 0)
			{
				strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
			}
			try
			{
				doc.LoadXml(strResponse);
				XmlNode osNode = doc.SelectSingleNode("//os");
				if (osNode != null)
				{
					serverOSType.ServerOSType = osNode.InnerText;
				}
				// A reply without a flavor node makes this throw, so the catch leaves AllowI3 at
				// "" and the OS at whatever the os node gave.
				if (clsUtils.upper(doc.SelectSingleNode("//flavor").InnerText) == "WINDOWS")
				{
					serverOSType.ServerOSType = "nt";
				}

				// A missing i3fp-allowed node leaves AllowI3 empty, which CreateI3fp treats as
				// allowed.
				XmlNode allowI3Node = doc.SelectSingleNode("//i3fp-allowed");
				if (allowI3Node != null)
				{
					serverOSType.AllowI3 = allowI3Node.InnerText;
				} else
				{
					serverOSType.AllowI3 = "";
				}
			}
			catch (System.Exception ex)
			{
				clsLogger.log("fail in function getServerOS description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}
			clsLogger.log("exit function getServerOS with ServerOSType = " + serverOSType.ServerOSType + " AllowI3 = " + serverOSType.AllowI3, clsLogger.LogLevels.Warning);
			return serverOSType;
		}

		/// <summary>
		/// Asks the BA for the list of installation files, builds name and extract-flag arrays plus
		/// a ".rsa" companion for each file to extract, checks disk space, then uploads and
		/// extracts. Any exception, such as a reply that is not XML, is logged and returns false.
		/// </summary>
		private bool getInstallationFiles(string I3ServerName, int ServerPort, string Target, string installDir)
		{
			clsLogger.log("in function getInstallationFiles(" + I3ServerName + "," + ServerPort + "," + Target + ")", clsLogger.LogLevels.Fine);
			string messageCode = "in-get-installation-files-names";
			string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine +
				"<request><installation>IN_FP</installation></request>";
			string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, messageCode, strRequest);

			blnListenerRequestArrived = false;
			clsRequestMetaData RequestMetaData = new clsRequestMetaData(messageCode, "330", "", "");

			clsRequest Request = new clsRequest(strBAConnection, RequestMetaData);
			Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
			while (!blnListenerRequestArrived)
				clsUtils.Sleep(1);
			clsLogger.log("the response of getInstallationFiles is: " + Request.Response, clsLogger.LogLevels.Info);
			XmlDocument doc = new XmlDocument();
			string strResponse = Request.Response;
			int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
			if (iLengthOfLISTENER > 0)
			{
				strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
			}
			try
			{
				doc.LoadXml(strResponse);
				int fileExtractFlagCounter = 0;
				XmlNodeList nodeList = doc.SelectNodes("//file");
				string[] filesArray = new string[nodeList.Count];
				int[] extractedFilesArray = new int[nodeList.Count];
				int i = 0;
				// A file node without a name child leaves null in filesArray; without an extract
				// child, or with anything other than "true" in any case, its flag stays 0.
				for (i = 0; i < nodeList.Count; i++)
				{
					if (nodeList[i].SelectSingleNode("name") != null)
						filesArray[i] = nodeList[i].SelectSingleNode("name").InnerText;
					if (nodeList[i].SelectSingleNode("extract") != null)
					{
						if (clsUtils.lower(nodeList[i].SelectSingleNode("extract").InnerText).Equals("true"))
						{
							extractedFilesArray[i] = 1;
							fileExtractFlagCounter++;
						}
						else
							extractedFilesArray[i] = 0;
					}
				}
				// Example: a.zip (extract true) and b.jar (extract false) give filesArray [a.zip,
				// b.jar], flags [1, 0] and rsaFilesArray [a.zip.rsa].
				string[] rsaFilesArray = new string[fileExtractFlagCounter];
				int j = 0;
				for (i = 0; i < filesArray.Length; i++)
				{
					if (extractedFilesArray[i] == 1) //Do not contain the ones with extract=false
					{
						rsaFilesArray[j] = filesArray[i] + ".rsa";
						j++;
					}
				}
				// Disk space is checked against the local sizes before any upload starts.
				if (!checkFilesExistInDistribution(I3ServerName, ServerPort, Target, filesArray, extractedFilesArray, rsaFilesArray))
				{
					return false;
				}
				if (!copyAndExtractFilesUsingBA(I3ServerName,
					ServerPort, Target, filesArray, extractedFilesArray, rsaFilesArray, installDir))
				{
					return false;
				}
			}
			catch (System.Exception ex)
			{
				clsLogger.log("fail in function getInstallationFiles description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				return false;
			}
			clsLogger.log("exit function getInstallationFiles with true.", clsLogger.LogLevels.Warning);
			return true;
		}

		/// <summary>
		/// Uploads the main files, then the ".rsa" files, into the server's distribution folder
		/// under installDir, then extracts the flagged files; the first failure stops the chain.
		/// </summary>
		private bool copyAndExtractFilesUsingBA(string I3ServerName, int ServerPort, string Target, string[] filesArray, int[] extractedFilesArray, string[] rsaFilesArray, string installDir)
		{
			int currentFile = 0;
			// Counter spans both uploads, e.g. two files and one ".rsa" gives 3; the second upload
			// starts its count at filesArray.Length so the text goes on with "3 of 3".
			int totalFiles = filesArray.Length + rsaFilesArray.Length;
			string targetDir = installDir + System.IO.Path.DirectorySeparatorChar
				+ DISTRIBUTION_FOLDER;
			if (!CopyFiles(I3ServerName, ServerPort, Target, filesArray,
                targetDir,  currentFile, totalFiles))
			{
				return false;
			}
			currentFile = filesArray.Length;
			if (!CopyFiles(I3ServerName, ServerPort, Target, rsaFilesArray,
                targetDir,  currentFile, totalFiles))
			{
				return false;
			}
			if (!extractFiles(I3ServerName, ServerPort, Target,
				filesArray, extractedFilesArray,
				targetDir))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the default file-transfer configuration text to the given path, replacing any
		/// existing file.
		/// </summary>
		private void createConfFile(string confFullPath)
		{
			System.IO.StreamWriter sw = System.IO.File.CreateText(confFullPath);
			sw.Write(CONF_FILE_TRANSFER_DEFAULT_DATA);
			sw.Flush();
			sw.Close();
		}
		/// <summary>
		/// Streams a local file in an HTTP POST to the BA connection URL, with the request XML sent
		/// alongside, and returns the raw reply text.
		/// </summary>
		private string TransferFileUsingHttpFileTransfer(string strBAConnection, string sourcePath, string strRequest, string serverName)
		{
			com.precise.shared.httpfiletransfer.clsHttpFileTransfer client = new com.precise.shared.httpfiletransfer.clsHttpFileTransfer(Wizard, serverName);
			client.Open("POST", strBAConnection);
			client.SendFromFile(sourcePath, strRequest);
			return client.ResponseText;
		}

		/// <summary>
		/// Uploads each named file from the local distribution folder. An error reply offers retry
		/// or cancel; an exception shows FWmessage15 with host, folder and error and returns false
		/// without offering a retry.
		/// </summary>
		private bool CopyFiles(string I3ServerName, int ServerPort, string Target, string[] array, string targetDir, int iCurrentFile, int iTotalFiles)
		{
			this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("FWmessage16", iCurrentFile.ToString(), iTotalFiles.ToString());
			for (int i = 0; i < array.Length; i++)
			{
				string fileName = array[i];
				string strSourceFilePathAndName = srcDistributionFolder + System.IO.Path.DirectorySeparatorChar + fileName;
				string destFilePath = targetDir + System.IO.Path.DirectorySeparatorChar + fileName;
				string hostName = I3ServerName;
				try
				{
					// Null means the reply's error code was "0"; any other document is an error
					// reply.
					XmlDocument doc = transferFileAndCheckResponse(I3ServerName, ServerPort, Target, fileName, FILE_PUT_MESSAGE_CODE, strSourceFilePathAndName, destFilePath);
					if (doc != null)
					{
						string errorDescription = com.precise.shared.resource.clsResource.GetPercentRes(doc.DocumentElement.FirstChild);
						bool retry = ShowRetryCancelErrorMsg(errorDescription);
						if (!retry)
						{
							return false;
						}
						// Decrementing i makes the loop's increment land on the same index, so the
						// same file is sent again; the counter and bar code after the try block
						// still runs for the failed attempt.
						i--; // try again on the same file
					}

					clsUtils.Sleep(100);
				}
				catch (System.Exception ex)
				{
					clsLogger.log("Error in CopyFile " + strSourceFilePathAndName + " to " + targetDir + " \nError details : " + ex.Message, clsLogger.LogLevels.Severe, ex);
					string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage15", hostName, targetDir, ex.Message);
					((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage);
					return false;
				}
				iCurrentFile++;
				Application.DoEvents();
				if (iTotalFiles > 0)
				{
					// Each file adds 60000 / iTotalFiles with integer division, e.g. 3 files add
					// 20000 each and 7 files add 8571 each, so both calls together add at most
					// 60000.
					this.progressBar1.ProgressCurrentPosition = this.progressBar1.ProgressCurrentPosition + 60000 / iTotalFiles;
				}
				this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("FWmessage16", iCurrentFile.ToString(),
					iTotalFiles.ToString());
			} // For files
			this.progressBar1.ProgressText = ("");
			return true;
		}

		/// <summary>
		/// Builds a file-put request in replace mode for one file name, uploads the file, logs the
		/// reply and hands it to checkResponse.
		/// </summary>
		private XmlDocument transferFileAndCheckResponse(string I3ServerName, int ServerPort, string Target, string fileName, string strMessageCode, string sourcePath, string targetPath)
		{
			string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
				"<file-put>" +
				"<file-name>" + fileName + "</file-name>" +
				"<open-mode>replace</open-mode>" +
				"</file-put>";
			string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, strMessageCode, strRequest);
			string strResponse = this.TransferFileUsingHttpFileTransfer(strBAConnection, sourcePath, strRequest, I3ServerName);
			clsLogger.log("CopyFile: " + sourcePath + " to " + targetPath + " \nResult : " + strResponse, clsLogger.LogLevels.Info);
			return this.checkResponse(strResponse);
		}

		/// <summary>
		/// Returns null only when the reply has an error code of exactly "0"; a reply with no error
		/// code node is returned as an error document, and a reply that is not XML makes LoadXml
		/// throw to the caller.
		/// </summary>
		private XmlDocument checkResponse(string strResponse)
		{
			string newResponse = strResponse;
			XmlDocument document = new XmlDocument();
			int iLengthOfLISTENER = newResponse.IndexOf("LiStEnEr");
			if (iLengthOfLISTENER > 0)
			{
				newResponse = newResponse.Substring(0, iLengthOfLISTENER);
			}
			document.LoadXml(newResponse);
			XmlNode errorCodeNode = document.SelectSingleNode("//error/code");
			if (errorCodeNode != null && errorCodeNode.InnerText.Equals("0"))
				return null;
			return document;
		}

		/// <summary>
		/// Sends one "in-file-extract" request per flagged file, waiting for each reply; an error
		/// reply offers retry or cancel, and cancel or any exception clears the progress text and
		/// returns false.
		/// </summary>
		private bool extractFiles(string I3ServerName, int ServerPort, string Target,
		string[] filesArray, int[] extractedFilesArray, string targetDir)
		{
			clsLogger.log("in function extractFiles(" + I3ServerName + "," + ServerPort + "," + Target + ")", clsLogger.LogLevels.Fine);
			string messageCode = "in-file-extract";

			int i;
			for (i = 0; i < filesArray.Length; i++)
			{
				if (extractedFilesArray[i] == 1)
				{
					this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("ProgressExtract", filesArray[i]);
					string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine +
						"<file-extract>" + Environment.NewLine +
						"<file-name>" + filesArray[i] + "</file-name>" + Environment.NewLine +
						"<event>install</event>" + Environment.NewLine +
						"</file-extract>";
					string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, messageCode, strRequest);

					blnListenerRequestArrived = false;
					clsRequestMetaData RequestMetaData = new clsRequestMetaData(messageCode, "3600", "", "");

					clsRequest Request = new clsRequest(strBAConnection, RequestMetaData);
					Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
					while (!blnListenerRequestArrived)
						clsUtils.Sleep(1);
					clsLogger.log("the response of extractFiles for file " + filesArray[i] + " is: " + Request.Response, clsLogger.LogLevels.Info);
					XmlDocument doc = new XmlDocument();
					string strResponse = Request.Response;
					int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
					if (iLengthOfLISTENER > 0)
					{
						strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
					}
					try
					{
						doc.LoadXml(strResponse);
						XmlNode errorCodeNode = doc.SelectSingleNode("//error/code");
						// A retry resends the same request text on the same Request object and
						// re-reads the error code, looping until it is "0" or absent, or the user
						// cancels.
						while (errorCodeNode != null && errorCodeNode.InnerText != "0") // retry
						{
							string errorDescription = com.precise.shared.resource.clsResource.GetPercentRes(doc.DocumentElement.FirstChild);
							bool retry = ShowRetryCancelErrorMsg(errorDescription);
							if (retry)
							{
								blnListenerRequestArrived = false;

								Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
								while (!blnListenerRequestArrived)
									clsUtils.Sleep(1);
								clsLogger.log("the response of extractFiles (retry) for file " + filesArray[i] + " is: " + Request.Response, clsLogger.LogLevels.Info);
								strResponse = Request.Response;
								iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
								if (iLengthOfLISTENER > 0)
								{
									strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
								}
								doc.LoadXml(strResponse);
								errorCodeNode = doc.SelectSingleNode("//error/code");
							}
							else // Cancel
							{
								this.progressBar1.ProgressText = "";
								return false;
							}
						}
						Application.DoEvents();
						// The step is 90000 divided by the count of all files, not only the
						// extracted ones, e.g. 3 files with 1 extracted add 30000 in total.
						this.progressBar1.ProgressCurrentPosition = this.progressBar1.ProgressCurrentPosition + 90000 / filesArray.Length;
					}
					catch (System.Exception ex)
					{
						clsLogger.log("fail in function extractFiles description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
						this.progressBar1.ProgressText = "";
						return false;
					}
				} // if file should be extracted
			} // for all files
			this.progressBar1.ProgressText = "";
			clsLogger.log("exit function extractFiles with true.", clsLogger.LogLevels.Warning);
			return true;
		}

		/// <summary>
		/// Sends the switch request, tolerating an empty or non-XML reply, then polls I3Running;
		/// true only when an i3fp listener answers on the same port. Cancelling an error reply or
		/// any other exception returns false.
		/// </summary>
		private bool switchToI3(string I3ServerName, int ServerPort, int TomcatPort, string Target)
		{
			try
			{
				this.progressBar1.ProgressText = com.precise.shared.resource.clsResource.GetText("ProgressI3");
				clsLogger.log("in function switchToI3(" + I3ServerName + "," + ServerPort + "," + Target + ")", clsLogger.LogLevels.Fine);
				string messageCode = "in-switch-to-i3fp";
				string strRequest = setRequest("get-uname");
				string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, messageCode, strRequest);

				blnListenerRequestArrived = false;
				clsRequestMetaData RequestMetaData = new clsRequestMetaData(messageCode, "330", "", "");

				clsRequest Request = new clsRequest(strBAConnection, RequestMetaData);
				// Request errors are ignored, so the reply text is inspected here instead.
				Request.IgnoreError = true;
				Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
				while (!blnListenerRequestArrived)
					clsUtils.Sleep(1);
				clsLogger.log("the response of switchToI3 is: " + Request.Response, clsLogger.LogLevels.Info);
				XmlDocument doc = new XmlDocument();
				string strResponse = Request.Response;
				int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
				if (iLengthOfLISTENER > 0)
				{
					strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
				}
				// Response might not have been an xml
				try
				{
					// An empty reply skips parsing and goes straight to polling for the i3fp
					// listener.
					if (strResponse != "")
					{
						doc.LoadXml(strResponse);
						XmlNode errorCodeNode = doc.SelectSingleNode("//error/code");
						while (errorCodeNode != null && errorCodeNode.InnerText != "0") // retry
						{
							string errorDescription = com.precise.shared.resource.clsResource.GetPercentRes(doc.DocumentElement.FirstChild);
							bool retry = ShowRetryCancelErrorMsg(errorDescription);
							if (retry)
							{
								blnListenerRequestArrived = false;
								Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
								while (!blnListenerRequestArrived)
									clsUtils.Sleep(1);
								clsLogger.log("the response of switchToI3 (retry) is: " + Request.Response, clsLogger.LogLevels.Info);
								strResponse = Request.Response;
								iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
								if (iLengthOfLISTENER > 0)
								{
									strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
								}
								doc.LoadXml(strResponse);
								errorCodeNode = doc.SelectSingleNode("//error/code");
							}
							else
							{
								return false;
							}
						}
					}
				}
				catch (Exception ex)
				{
					clsLogger.log("switchToI3 Response ignored - not a valid xml: " + ex.Message, clsLogger.LogLevels.Info, ex);

				}
				// Up to about 90 seconds of polling happen here with the communication indicator
				// shown.
				DisplayCommunicationInProgress(true);
				ListenerType listenerType = I3Running(I3ServerName, ServerPort);
				DisplayCommunicationInProgress(false);
				if (listenerType == ListenerType.I3FP_LISTENER)
				{
					clsLogger.log("exit function switchToI3 with true.", clsLogger.LogLevels.Info);
					return true;
				}
				clsLogger.log("exit function switchToI3 with false.", clsLogger.LogLevels.Severe);
				return false;
			}
			catch (Exception ex)
			{
				clsLogger.log("fail in function switchToI3 description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				return false;
			}
		}

		/// <summary>
		/// Sums the local sizes of all listed files and compares them with the server's free space.
		/// A missing local file makes FileInfo.Length throw, which shows the error and returns
		/// false; this is how existence is checked.
		/// </summary>
		private bool checkFilesExistInDistribution(string I3ServerName, int ServerPort, string Target, string[] filesArray, int[] extractedFilesArray, string[] rsaFilesArray)
		{
			clsLogger.log("in function checkFilesExistInDistribution", clsLogger.LogLevels.Fine);
			// Server free space is asked for before the local sizes are read; 0 comes back on
			// cancel or when the value can't be read.
			long serverFreeDiskSpace = getServerFreeDiskSpace(I3ServerName, ServerPort, Target);
			int i;
			long filesSpaceToExtract = 0;
			try
			{
				for (i = 0; i < filesArray.Length; i++)
				{
					System.IO.FileInfo file = new FileInfo(srcDistributionFolder + System.IO.Path.DirectorySeparatorChar + filesArray[i]);
					long fileSize = file.Length;
					filesSpaceToExtract += fileSize;
				}
			}
			catch (Exception ex)
			{
				clsLogger.log("fail in function checkFilesExistInDistribution. description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(ex.Message);
				return false;
			}
			// Requires free space above four times the byte total divided by 1024, e.g. 10485760
			// bytes need a reported value above 40960. A reported 0 fails even when no files are
			// listed.
			if (4 * filesSpaceToExtract / 1024 < serverFreeDiskSpace)
			{
				clsLogger.log("exit function checkFilesExistInDistribution with true.", clsLogger.LogLevels.Fine);
				return true;
			}
			else
			{
				clsLogger.log("fail in function checkFilesExistInDistribution - not enough free disk space in server: " + I3ServerName, clsLogger.LogLevels.Severe);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(com.precise.shared.resource.clsResource.GetText("FWmessage17"));
				return false;
			}
		}

		/// <summary>
		/// Asks the BA for free space on "." with an "in-file-space" request, retrying error
		/// replies while the user chooses retry. Returns 0 on cancel, missing or unparsable value,
		/// or any exception.
		/// </summary>
		private long getServerFreeDiskSpace(string I3ServerName, int ServerPort, string Target)
		{
			clsLogger.log("in function getServerFreeDiskSpace(" + I3ServerName + "," + ServerPort + "," + Target + ")", clsLogger.LogLevels.Fine);
			string messageCode = "in-file-space";
			string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine +
				"<main>" + Environment.NewLine +
				"<file-name>" + "." + "</file-name>" + Environment.NewLine +
				"</main>";
			string strBAConnection = setBAConnection(I3ServerName, ServerPort, Target, messageCode, strRequest);
			blnListenerRequestArrived = false;
			clsRequestMetaData RequestMetaData = new clsRequestMetaData(messageCode, "330", "", "");
			clsRequest Request = new clsRequest(strBAConnection, RequestMetaData);
			Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
			while (!blnListenerRequestArrived)
				clsUtils.Sleep(1);
			clsLogger.log("the response of getServerFreeDiskSpace is: " + Request.Response, clsLogger.LogLevels.Info);
			XmlDocument doc = new XmlDocument();
			string strResponse = Request.Response;
			int iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
			if (iLengthOfLISTENER > 0)
			{
				strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
			}
			long fileSpace = 0;
			try
			{
				doc.LoadXml(strResponse);
				XmlNode errorCodeNode = doc.SelectSingleNode("//error/code");
				while (errorCodeNode != null && errorCodeNode.InnerText != "0") // retry
				{
					string errorDescription = com.precise.shared.resource.clsResource.GetPercentRes(doc.DocumentElement.FirstChild);
					bool retry = ShowRetryCancelErrorMsg(errorDescription);
					if (retry)
					{
						blnListenerRequestArrived = false;
						Request.SendRequest(strRequest, true, new clsRequest.RequestCallback(ListnerRequestCallBack));
						while (!blnListenerRequestArrived)
							clsUtils.Sleep(1);
						clsLogger.log("the response of getServerFreeDiskSpace is: " + Request.Response, clsLogger.LogLevels.Info);
						strResponse = Request.Response;
						iLengthOfLISTENER = strResponse.IndexOf("LiStEnEr");
						if (iLengthOfLISTENER > 0)
						{
							strResponse = Request.Response.ToString().Substring(0, iLengthOfLISTENER);
						}
						doc.LoadXml(strResponse);
						errorCodeNode = doc.SelectSingleNode("//error/code");
					}
					else
					{
						return 0;
					}
				}
				XmlNode freeDiskSpaceNode = doc.SelectSingleNode("//disk-space/available");
				if (freeDiskSpaceNode != null)
				{
					long fileSpaceTemp;
					// A value that is not a whole number is read as 0.
					if (!long.TryParse(freeDiskSpaceNode.InnerText, out fileSpaceTemp))
						fileSpaceTemp = 0;

					clsLogger.log("FILE_SPACE = " + fileSpaceTemp, clsLogger.LogLevels.Info);
					
					fileSpace = fileSpaceTemp;
				}
			}
			catch (System.Exception ex)
			{
				clsLogger.log("fail in function getServerFreeDiskSpace description: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}
			clsLogger.log("exit function getServerFreeDiskSpace", clsLogger.LogLevels.Fine);
			return fileSpace;
		}

		/// <summary>
		/// Builds the setup XML. isProxyAdd is true for the non-main request sent by InstallI3OnMI3
		/// and false for the main install sent by CreateFramework, which also gets the CD
		/// distribution path. Database settings depend on which radio button is checked on the PW
		/// selection step.
		/// </summary>
		private string getSetupRequest(bool isProxyAdd)
		{
			SetupRequest request = new SetupRequest("install-framework");
			if (isProxyAdd)
			{
				request.SetType("install-new-framework");
			}
			else
			{
				request.SetType("gui-setup-framework");
				string gui_cd_path_ins = ((APM_Wizard)(this.Wizard)).CdInstallationFilesPath +
				"\\distribution";
				request.AddParameter("installation-cd-path-gui", gui_cd_path_ins);
			}
			request.AddParameter("setup-process", "framework");
			request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
			request.AddParameter("i3fp-server-machine-name", InstallParameters.FwServerName);
			request.AddParameter("gui-port", InstallParameters.PortGui);
			request.AddParameter("gui-shutdown-port", InstallParameters.PortGuiControl);
			request.AddParameter("manual-schema", InstallParameters.PwManualSchema);

			//Database parameters used by all DBMSs
			request.AddParameter("dbms-dba-user", InstallParameters.PwDbaUser);
			request.AddParameterPassword("dbms-dba-encrypted-password", InstallParameters.PwDbaPassword);
			// Version and partitioning are only sent when the schema is manual.
			if (InstallParameters.PwManualSchema)
			{
				request.AddParameter("dbms-version", InstallParameters.PwVersion);
				request.AddParameter("is-partitioned", InstallParameters.PwPartitioned);
			}
			// The DBMS choice is read from the Oracle radio button on another step; unchecked
			// means mssql, so that step must exist with that control.
			if (!((PreciseRadio)this.Wizard.GetStep("StepPWSelection").Controls["RadioBtnOracle"]).Checked)
			{
				request.AddParameter("dbms-type", "mssql");
				request.AddParameter("dbms-instance", InstallParameters.InstanceName);
				request.AddParameter("dbms-database", InstallParameters.PwSqlDatabase);
				request.AddParameter("dbms-use-win-authentication", InstallParameters.PwSqlOsAuthenticationIsUsed);
				request.AddParameter("dbms-file-groups", InstallParameters.PwSqlFileGroup);
				request.AddParameter("dbms-collation", InstallParameters.PwSqlCollation);
				request.AddParameter("dbms-data-path", InstallParameters.PwSqlDataPath);
				request.AddParameter("dbms-data-size", InstallParameters.PwSqlDataSize);
				request.AddParameter("dbms-data-growth", InstallParameters.PwSqlDataGrowth);
				request.AddParameter("dbms-log-path", InstallParameters.PwSqlLogPath);
				request.AddParameter("dbms-log-size", InstallParameters.PwSqlLogSize);
				request.AddParameter("dbms-log-growth", InstallParameters.PwSqlLogGrowth);
				// With OS authentication, service account settings are sent under names suffixed
				// with the server name.
				if (InstallParameters.PwSqlOsAuthenticationIsUsed)
				{
					request.AddParameter("server-machine-service-authentication-mode-" + InstallParameters.FwServerName, "user");
					request.AddParameter("server-machine-service-authentication-user-" + InstallParameters.FwServerName, InstallParameters.ServiceAuthenticationUser);
					request.AddParameterPassword("server-machine-service-authentication-encrypted-password-" + InstallParameters.FwServerName, InstallParameters.ServiceAuthenticationClearPassword);
					request.AddParameter("server-machine-service-authentication-domain-" + InstallParameters.FwServerName, InstallParameters.ServiceAuthenticationDomain);
				}
			}
			else // Oracle
			{
				string oracleTempTablespaceFile = InstallParameters.PwOracleTempTablespaceFile;
				// An empty temp tablespace file name falls back to the temp tablespace name.
				if (oracleTempTablespaceFile.Equals(""))
					oracleTempTablespaceFile = InstallParameters.PwOracleTempTablespaceName;
				request.AddParameter("dbms-type", "oracle");
				request.AddParameter("dbms-server", InstallParameters.PwOracleServer);
				request.AddParameter("dbms-instance", InstallParameters.InstanceName);
				request.AddParameter("dbms-service", InstallParameters.PwOracleRacService);
				request.AddParameter("dbms-port", InstallParameters.PwOraclePort);
				request.AddParameter("dbms-i3-user", InstallParameters.PwOracleI3User);
				request.AddParameterPassword("dbms-i3-encrypted-password", InstallParameters.PwOracleI3Password);
				request.AddParameter("dbms-tablespace-temp-name", InstallParameters.PwOracleTempTablespaceName);
				request.AddParameter("dbms-tablespace-temp-file", oracleTempTablespaceFile);
				request.AddParameter("dbms-tablespaces-folder", InstallParameters.PwOracleTablespacesFolder);
				request.AddParameter("dbms-use-bigfile-for-tablespaces", InstallParameters.PwOracleUseBigfileForTablespaces);
				setTablespaceData(request);
			}

			// Proxy add also describes the new server machine, keyed by its name; the install
			// folder, user and password are added only for an automatic (not manual) UNIX server.
			if (isProxyAdd)
			{

				request.AddParameter("server-machine-port-" + InstallParameters.FwServerName, InstallParameters.PortListener);
				request.AddParameter("server-machine-flavor-" + InstallParameters.FwServerName, InstallParameters.FwServerType);
				request.AddParameter("server-machine-bind-listener-address-" + InstallParameters.FwServerName, InstallParameters.BindAddress);
				if (InstallParameters.FwServerType.Equals("UNIX") && !InstallParameters.InstallationIsManual)
				{
					request.AddParameter("server-machine-installation-folder-" + InstallParameters.FwServerName, InstallParameters.FwServerInstallationFolder);
					request.AddParameter("server-machine-install-user-" + InstallParameters.FwServerName, InstallParameters.InstallationUser);
					request.AddParameterPassword("server-machine-install-encrypted-password-" + InstallParameters.FwServerName, InstallParameters.InstallationPassword);
				}
			}

			return request.GetData();
		}

		/// <summary>
		/// Main install only: opens the "in-setup-progress" channel on the new server, waits for
		/// it, keeps its session and progress request, sends the setup request and starts the ping.
		/// Any exception shows FWmessage18 and re-enables Back.
		/// </summary>
		private void CreateFramework()
		{
			try
			{
				((APM_Wizard)(this.Wizard)).InitProgReq(InstallParameters.FwServerName, InstallParameters.PortGui, "in-setup-progress", "http");
				// Same unbounded 10 ms wait as in the non-main branch of
				// StepProgress_ShowingStepWrapped.
				while (!((APM_Wizard)(this.Wizard)).blnSetupRequestArrived)
				{
					clsUtils.Sleep(10);
				}
				this.strSessionID = ((APM_Wizard)(this.Wizard)).SessionID;
				this.progReq = ((APM_Wizard)(this.Wizard)).ProgressRequest;
				Application.DoEvents();
				DisplayCommunicationInProgress(true);
				this.progReq.SendProgressRequest(getSetupRequest(false), true, new clsRequest.RequestCallback(SetupCallBackFunc), this.strSessionID, srcDistributionFolder, this.Wizard, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));
				// The ping is created after the send returns; SetupCallBackFunc ends it when the
				// final reply arrives.
				m_ping = new ParallelPing(this.progReq, this.Wizard);
				m_ping.Start();
			}
			catch (Exception ex)
			{
				string errorMessage = com.precise.shared.resource.clsResource.GetText("FWmessage18");
				clsLogger.log(errorMessage + " (" + InstallParameters.FwServerType + "," + InstallParameters.FwServerName + "," + InstallParameters.PortListener + "," +
						InstallParameters.PortGui + "," + InstallParameters.FwServerInstallationFolder + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
				((APM_Wizard)(this.Wizard)).ShowErrorMsg(errorMessage + "\r\n" + ex.Message);
				Wizard.BackEnabled = true;
			}
		}

		/// <summary>
		/// Lists the 32 parameter names, four per tablespace group (four table groups, three index
		/// groups and one infra), in the order the grid cells are stored.
		/// </summary>
		private void setTablespaceData(SetupRequest request)
		{
			System.Collections.ArrayList orderedParameters = new System.Collections.ArrayList();

			//TABLES tablespaces
			orderedParameters.Add("dbms-tablespace-large-name");
			orderedParameters.Add("dbms-tablespace-large-initial-size");
			orderedParameters.Add("dbms-tablespace-large-extent-size");
			orderedParameters.Add("dbms-tablespace-large-uniform-size");

			orderedParameters.Add("dbms-tablespace-medium-name");
			orderedParameters.Add("dbms-tablespace-medium-initial-size");
			orderedParameters.Add("dbms-tablespace-medium-extent-size");
			orderedParameters.Add("dbms-tablespace-medium-uniform-size");

			orderedParameters.Add("dbms-tablespace-small-name");
			orderedParameters.Add("dbms-tablespace-small-initial-size");
			orderedParameters.Add("dbms-tablespace-small-extent-size");
			orderedParameters.Add("dbms-tablespace-small-uniform-size");

			orderedParameters.Add("dbms-tablespace-sts-name");
			orderedParameters.Add("dbms-tablespace-sts-initial-size");
			orderedParameters.Add("dbms-tablespace-sts-extent-size");
			orderedParameters.Add("dbms-tablespace-sts-uniform-size");

			//INDEXES tablespaces
			orderedParameters.Add("dbms-ind-large-name");
			orderedParameters.Add("dbms-ind-large-initial-size");
			orderedParameters.Add("dbms-ind-large-extent-size");
			orderedParameters.Add("dbms-ind-large-uniform-size");

			orderedParameters.Add("dbms-ind-medium-name");
			orderedParameters.Add("dbms-ind-medium-initial-size");
			orderedParameters.Add("dbms-ind-medium-extent-size");
			orderedParameters.Add("dbms-ind-medium-uniform-size");

			orderedParameters.Add("dbms-ind-small-name");
			orderedParameters.Add("dbms-ind-small-initial-size");
			orderedParameters.Add("dbms-ind-small-extent-size");
			orderedParameters.Add("dbms-ind-small-uniform-size");

			//INFRA
			orderedParameters.Add("dbms-tablespace-infra-name");
			orderedParameters.Add("dbms-tablespace-infra-initial-size");
			orderedParameters.Add("dbms-tablespace-infra-extent-size");
			orderedParameters.Add("dbms-tablespace-infra-uniform-size");

			// Grid cells are matched to these names strictly by position, so the grid text must
			// follow the same order.
			setGridData(InstallParameters.PwOracleTablespacesGrid, request, orderedParameters);
		}

		/// <summary>
		/// Walks grid text made of "##ROW##" markers, each followed by "$$COLUMN$$"-prefixed cells,
		/// and adds each cell as the next parameter from orderedParameters. Example:
		/// "##ROW##$$COLUMN$$A$$COLUMN$$B##ROW##$$COLUMN$$C" adds A, B and C to the first three
		/// names.
		/// </summary>
		private void setGridData(string gridData, SetupRequest request, System.Collections.ArrayList orderedParameters)
		{
			int orderParamItr = 0;
			int currentNumSections = 0;
			int numColumns = 0;

			// A row marker that ends the text is not processed.
			for (int indexRow = gridData.IndexOf("##ROW##", 0); indexRow != -1 && (indexRow + "##ROW##".Length) < gridData.Length;
				indexRow = gridData.IndexOf("##ROW##", indexRow + "##ROW##".Length))
			{
				int indexSectionrow = gridData.IndexOf("$$COLUMN$$", indexRow + "##ROW##".Length);
				int nextIndexRow = gridData.IndexOf("##ROW##", indexSectionrow + "$$COLUMN$$".Length);
				// A column marker is used only if something follows it and it comes before the
				// next row marker, so an empty cell at the very end of the text is not added.
				for (; indexSectionrow != -1 && (indexSectionrow + 10) < gridData.Length && (nextIndexRow == -1 || indexSectionrow < nextIndexRow);
				indexSectionrow = gridData.IndexOf("$$COLUMN$$", indexSectionrow + "$$COLUMN$$".Length))
				{
					string strCmdSetting = "";
					int nextIndexSectionRow = gridData.IndexOf("$$COLUMN$$", indexSectionrow + "$$COLUMN$$".Length);
					// Cell text ends at whichever marker comes next, row or column, or at the end
					// of the text when neither follows.
					if (nextIndexRow == -1 && nextIndexSectionRow == -1)
						strCmdSetting = gridData.Substring(indexSectionrow + "$$COLUMN$$".Length);
					else if (nextIndexRow == -1 && nextIndexSectionRow > -1)
						strCmdSetting = gridData.Substring(indexSectionrow + "$$COLUMN$$".Length, nextIndexSectionRow - indexSectionrow - "$$COLUMN$$".Length);
					else if (nextIndexRow < nextIndexSectionRow)
						strCmdSetting = gridData.Substring(indexSectionrow + "$$COLUMN$$".Length, nextIndexRow - indexSectionrow - "$$COLUMN$$".Length);
					else
						strCmdSetting = gridData.Substring(indexSectionrow + "$$COLUMN$$".Length, nextIndexSectionRow - indexSectionrow - "$$COLUMN$$".Length);

					// Each cell takes the next name; more cells than names make the ArrayList
					// indexer throw.
					string paramName = orderedParameters[orderParamItr].ToString();
					request.AddParameter(paramName, strCmdSetting);
					orderParamItr++;
					numColumns++;
				}
				currentNumSections++;
			}
		}

		/// <summary>
		/// Substitutes the session id, host name and both GUI ports into a setup template.
		/// </summary>
		private string ReplaceValues(string strSetup, string hostName, int GuiPort, int ShutDownPort)
		{
			string strNewSetup = strSetup.Replace(SESSION_ID, this.strSessionID);
			strNewSetup = strNewSetup.Replace(I3FP_SERVER_NAME, hostName);
			strNewSetup = strNewSetup.Replace(GUI_PORT, Convert.ToString(GuiPort));
			strNewSetup = strNewSetup.Replace(SHUTDOWN_PORT, Convert.ToString(ShutDownPort));
			return strNewSetup;
		}
		/// <summary>
		/// Fills a remote-command template, e.g. host srv, option cp and file C:\Temp\setup.xml
		/// turn the host, folder, option and file tokens into \\srv, the folder, -cp and
		/// "C:\Temp\setup.xml".
		/// </summary>
		private string ReplaceValuesCommand(string strCommand, string hostName, string installDir, string executableOption, string srcFilePathAndName)
		{
			string strNewSetup = strCommand.Replace(REMOTE_SERVER_NAME, hostName);
			strNewSetup = strNewSetup.Replace(FP_INSTALL_FOLDER, installDir);
			strNewSetup = strNewSetup.Replace(EXE_OPTION, executableOption);
			strNewSetup = strNewSetup.Replace(FILE_NAME_AND_PATH, srcFilePathAndName);
			return strNewSetup;
		}

		/// <summary>
		/// Forwards each intermediate setup reply to the progress control together with 300000, the
		/// bar position reached before the setup request was sent.
		/// </summary>
		private void SetupProgressCallBackFunc(string strResponse)
		{
			progressBar1.UpdateProgress(strResponse, 300000);
		}

		/// <summary>
		/// Final setup reply: hides the indicator and stops the ping, then either re-enables Back
		/// on a non-OK reply or chooses the next step and advances without user input.
		/// </summary>
		private void SetupCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false, true);
			m_ping.End(null);
			clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
			if (response != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				clsLogger.log("Framework installation failed.", clsLogger.LogLevels.Severe);
				Wizard.BackEnabled = true;
				return;
			}
			SetupResponse setupResponse = new SetupResponse(strResponse);
			string actionItems = setupResponse.GetSelectedValue("action-items");
			// Non-empty action items send the wizard to the action-items step, which receives this
			// step's title, a description and the whole reply text.
			if (actionItems != null && actionItems != "")
			{
				NextStep = "StepUninstallActionItems";
				((com.precise.framework.StepUninstallActionItems)this.Wizard.GetStep("StepUninstallActionItems")).StepTitle = StepTitle;
				Wizard.GetStep("StepUninstallActionItems").LblTextDesc.Text = com.precise.shared.resource.clsResource.GetTRes("~UninstallActionsDesc1");
				((com.precise.framework.StepUninstallActionItems)this.Wizard.GetStep("StepUninstallActionItems")).strActionItems = strResponse;
			}
			else
			{
				// Without action items the license step follows, except when the wizard was not
				// opened from CD, where it goes straight to the finish step.
				NextStep = "StepApplyLicense";
					if (!((APM_Wizard)Wizard).openFromCD)
				{
					NextStep = "StepFinish";
				}
			}
			Wizard.NextEnabled = true;
			base.OnNext();
		}



		/// <summary>
		/// Returns true after routing the wizard to a manual agent step when no listener answers,
		/// or false when some listener is already there so the automatic path continues.
		/// </summary>
		private bool ManualInstallationI3()
		{
			Application.DoEvents();
			DisplayCommunicationInProgress(true);
			bool listenerRunningFailed = true;
			DisplayCommunicationInProgress(true);
			ListenerType listenerType = checkListenerStatus(InstallParameters.FwServerName, InstallParameters.PortListener);
			DisplayCommunicationInProgress(false);
			if (listenerType == ListenerType.NO_LISTENER)
			{
				listenerRunningFailed = true;
			}
			else
			{
				listenerRunningFailed = false;
			}
			if (listenerRunningFailed)
			{
				// Only the exact type "UNIX" goes to the Unix agent step; any other type goes to
				// the Windows step.
				if (InstallParameters.FwServerType.Equals("UNIX"))
				{
					NextStep = "StepAgentUnix";
					((StepAgentUnix)this.Wizard.GetStep("StepAgentUnix")).initializeParams(InstallParameters.FwServerType,
						InstallParameters.FwServerInstallationFolder,
						InstallParameters.FwServerName,
						InstallParameters.PortListener,
						InstallParameters.PortGui,
						InstallParameters.PortGuiControl);
					DisplayCommunicationInProgress(false);
					bManualInstalltionOccurred = true;
					// Advances the wizard immediately; the caller then skips the automatic path.
					base.OnNext();
					return true;
				}
				else
				{
					NextStep = "StepAgentWindows";
					((StepAgentWindows)this.Wizard.GetStep("StepAgentWindows")).initializeParams(InstallParameters.FwServerType,
						InstallParameters.FwServerInstallationFolder,
						InstallParameters.FwServerName,
						InstallParameters.PortListener,
						InstallParameters.PortGui,
						InstallParameters.PortGuiControl);
					DisplayCommunicationInProgress(false);
					bManualInstalltionOccurred = true;
					base.OnNext();
					return true;
				}
			}
			else
			{
				Application.DoEvents();
				DisplayCommunicationInProgress(false);
				return false;
			}
		}


		/// <summary>
		/// Non-main install: sends the proxy-add setup request through the progress request and
		/// session captured on the MI3 server, then starts the ping. The remaining arguments are
		/// used only in the failure log, and a failure re-enables Back.
		/// </summary>
		private void InstallI3OnMI3(string MI3ServerName, int MI3GuiPort, string os, string hostName, int ListenerPort, int GuiPort, int ShutDownPort, string installDir)
		{
			try
			{
				Application.DoEvents();
				DisplayCommunicationInProgress(true);
				this.progReq.SendProgressRequest(getSetupRequest(true), true, new clsRequest.RequestCallback(SetupCallBackFunc), this.strSessionID, srcDistributionFolder, this.Wizard, new clsProgressRequest.ProgressRequestCallback(SetupProgressCallBackFunc));
				m_ping = new ParallelPing(this.progReq, this.Wizard);
				m_ping.Start();
			}
			catch (Exception ex)
			{
				DisplayCommunicationInProgress(false);
				clsLogger.log("Framework installation failed (" + MI3ServerName + "," + MI3GuiPort + "," + os + "," + hostName
					+ "," + ListenerPort + "," + GuiPort + "," + installDir + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
				Wizard.BackEnabled = true;
			}
		}


		/// <summary>
		/// Minimal request body, e.g. "get-uname" yields the XML declaration, a newline and
		/// &lt;request id="get-uname"/&gt;.
		/// </summary>
		private string setRequest(string requestID)
		{
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine +
				"<request id=\"" + requestID + "\"/>";
		}

		/// <summary>
		/// Builds the BA URL from host, port, message code and target, with compression and
		/// encryption off. XMLLEN is the body's character count and CLIENT_IP is this machine's
		/// first address, taken from the wizard or, if there is no wizard, resolved from the local
		/// host name.
		/// </summary>
		private string setBAConnection(string I3ServerName, int ServerPort, string Target, string strMessageCode, string strRequest)
		{
			string hostIPAddress;
			if (((APM_Wizard)this.Wizard) != null)
				hostIPAddress = ((APM_Wizard)(this.Wizard)).localIPAddress[0].ToString();
			else
			{
				System.Net.IPAddress[] localIPAddress = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList;
				hostIPAddress = localIPAddress[0].ToString();
			}
			string strBAConnection = "http://" +
				I3ServerName + ":" +
				ServerPort + "/precise/server?MSGCODE=" + strMessageCode +
				"&TARGET=" + Target +
				"&COMPRESS=false&CRYPT=false&XMLLEN=" + strRequest.Length +
				"&CLIENT_IP=" + hostIPAddress +
				"&CLIENT_PRODUCT=GUI&APPVER=1";
			return strBAConnection;
		}


		/// <summary>
		/// Runs a remote command through the wrapper and waits for its completion event. Success
		/// needs a non-zero return value and a blank responseError; any exception also gives false.
		/// </summary>
		private bool callExecuteRemoteCmd(String strCommand)
		{
			// Remove password from command for log.
			String cppiCommandForLog = strCommand;
			int passwordBeginIndex = strCommand.IndexOf("-p:\"");
			if (passwordBeginIndex != -1)
			{
				String parstAppliedToBeginCommand = strCommand.Substring(0, passwordBeginIndex);
				String partAfterCommand = strCommand.Substring(passwordBeginIndex);
				String cppiCommandPassword = "-p:\"";
				passwordBeginIndex = partAfterCommand.IndexOf("\"", partAfterCommand.IndexOf(cppiCommandPassword) + cppiCommandPassword.Length);
				partAfterCommand = partAfterCommand.Substring(passwordBeginIndex + 1);
				cppiCommandForLog = parstAppliedToBeginCommand + partAfterCommand;
			}

			// ExecuteRemoteCmd begin
			try
			{
				bCppiAxCtrlGotAnswer = false;
				int callExecuteRemoteCmdResult = cppiAxCtrl.ExecuteRemoteCmd(strCommand);
				// Pumps window messages while waiting, because the completion event must be able
				// to arrive on this thread; there is no timeout.
				while (!bCppiAxCtrlGotAnswer)
				{
					Thread.Sleep(1);
					Application.DoEvents();
				}
				if (callExecuteRemoteCmdResult == 0)
				{
					clsLogger.log("Error executing command: " + cppiCommandForLog + ". Error Message:" + cppiAxCtrl.responseError, clsLogger.LogLevels.Severe);
					return false;
				}
				else
				{
					if (cppiAxCtrl.responseError.Trim().Equals(""))
					{
						clsLogger.log("Executing command ended OK: " + cppiCommandForLog + ". Response: " + cppiAxCtrl.responseText, clsLogger.LogLevels.Info);
						return true;
					}
					else
					{
						clsLogger.log("Error executing command: " + cppiCommandForLog + ". Error Message:" + cppiAxCtrl.responseError, clsLogger.LogLevels.Severe);
						return false;
					}
				}
			}
			catch (Exception callExecuteRemoteCmdException)
			{
				clsLogger.log("Error executing command: " + cppiCommandForLog + ". Exception: " + callExecuteRemoteCmdException.Message, clsLogger.LogLevels.Severe, callExecuteRemoteCmdException);
				return false;
			}
		}


		/// <summary>
		/// Builds and runs a simple remote command such as md or del on a quoted path, with the
		/// same credential rules as the templates. The result is not checked, and the command text
		/// is returned so it can be reused with another path.
		/// </summary>
		private System.String cmdBeforeCopy(System.String cmd, bool useCurrentCredentials, String hostName, String installPath)
		{
			String strCommand;
			String installPathQuotes = "\"" + installPath + "\"";
			if (useCurrentCredentials) // No username or password
			{
				strCommand = "\\\\" + hostName + " " + cmd + " " + installPathQuotes;
			}
			else
			{
				strCommand = "\\\\" + hostName + " -u:\"" + InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser + "\" " +
					"-p:\"" + InstallParameters.InstallationPassword + "\" " + cmd + " " + installPathQuotes;
			}
			callExecuteRemoteCmd(strCommand);
			return strCommand;
		}

		/// <summary>
		/// Progress-text callback handed to the Unix BA installer.
		/// </summary>
		public void updateProgress(String str)
		{
			this.progressBar1.ProgressText = str;
		}

		/// <summary>
		/// Shows the retry/cancel dialog and blocks in 1 ms sleeps until responseRetryCancel stores
		/// an answer; "c" means cancel and returns false, any other non-empty answer means retry.
		/// </summary>
		public bool ShowRetryCancelErrorMsg(string strMessage)
		{
			RetryCancelAnswer = "";
			ShowRetryCancelErrorMsgAsync(strMessage);
			while (String.Compare(RetryCancelAnswer, "") == 0)
				clsUtils.Sleep(1);
			if (String.Compare(RetryCancelAnswer, "c") == 0) // Cancel
				return false;
			return true;
		}

		/// <summary>
		/// Builds a two-entry list of localized Retry and Cancel captions with the keys "r" and
		/// "c", and shows the message without waiting, with responseRetryCancel as callback.
		/// </summary>
		public void ShowRetryCancelErrorMsgAsync(string strMessage)
		{
			com.precise.shared.message.clsMessage m = new com.precise.shared.message.clsMessage();
			System.Windows.Forms.ListView l = new System.Windows.Forms.ListView();

			string retryCaption = com.precise.shared.resource.clsResource.GetRes("RETRY");
			l.Items.Add(retryCaption, "r");

			string cancelCaption = com.precise.shared.resource.clsResource.GetRes("CANCEL");
			l.Items.Add(cancelCaption, "c");

			m.Show(strMessage, Wizard.Text, l, com.precise.shared.message.MessageBoxExIcon.Error, new com.precise.shared.message.frmMessage.MessageCallback(responseRetryCancel), this.Wizard);
		}

		/// <summary>
		/// Static dialog callback; storing the answer ends the wait in ShowRetryCancelErrorMsg.
		/// </summary>
		public static bool responseRetryCancel(string strResponseMsg)
		{
			RetryCancelAnswer = strResponseMsg;
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only disposes the designer container when called from Dispose, not from a finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepProgress));
			this.progressBar1 = new com.precise.shared.I3ProgressNotifier.I3ProgressNotifier();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.BackColor = System.Drawing.Color.White;
			this.progressBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressBar1.BackgroundImage")));
			this.progressBar1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.progressBar1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.progressBar1.Location = new System.Drawing.Point(23, 132);
			this.progressBar1.MinimumSize = new System.Drawing.Size(0, 79);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.ProgressCurrentPosition = 0;
			this.progressBar1.ProgressText = "";
			this.progressBar1.ProgressTotal = 100;
			this.progressBar1.Size = new System.Drawing.Size(542, 263);
			this.progressBar1.TabIndex = 5;
			// 
			// StepProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.Controls.Add(this.progressBar1);
			this.Name = "StepProgress";
			this.PreviousStep = "StepSummary";
			this.StepDescription = "~Progress";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepProgress_ShowingStep);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.progressBar1, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
