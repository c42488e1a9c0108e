/*
 * Runs an add-server wizard as a modal child of an existing apptier wizard. OpenAddServerWizard
 * stores the parent, and getSession clones the parent's progress request, starts a session on the
 * clone and builds the wizard around it. The constructor reads the host, port and protocol from
 * the connection URL, and LoadSteps registers the step pages by name. During the wizard,
 * GetSetupXml sends a setup-xml request and its callback writes setup.xml. GetPsinBAFile then asks
 * the server to copy the agent installer to staging, polls until the copy callback reports back,
 * and downloads the file over HTTP; the public flags responseArrived and errorOccur report
 * completion and failure to callers.
 */
using System;
using System.Drawing;
using System.Data;
using System.Xml;
using System.Windows.Forms;

using com.precise.shared.utils;
using com.precise.shared.apptierBase;
using com.precise.shared.message;
using System.IO;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
namespace com.precise.server
{
    public partial class APM_Wizard : com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard
    {
        #region Parameters
        /// <summary>
        /// Names ending in '-' are prefixes that get a server name appended, as GetSetupXml does:
        /// PARAMETER_SETUP_XML + "srv1" gives "setup-xml-srv1". Names without a trailing dash, such
        /// as PARAMETER_ENVIRONMENT, are sent unchanged.
        /// </summary>
        public const string PARAMETER_SECURITY_PASSWORD = "server-machine-security-encrypted-password-";
        public const string PARAMETER_SETUP_XML = "setup-xml-";
        public const string PARAMETER_RELAY = "server-machine-use-communication-relay-";
        public const string PARAMETER_PORT = "server-machine-port-";
        public const string PARAMETER_SECURED = "server-machine-secured-protocol-";
        public const string PARAMETER_AUTHENTICATION_MODE = "server-machine-service-authentication-mode-";
        public const string PARAMETER_AUTHENTICATION_USER = "server-machine-service-authentication-user-";
        public const string PARAMETER_AUTHENTICATION_PASSWORD = "server-machine-service-authentication-encrypted-password-";
        public const string PARAMETER_AUTHENTICATION_DOMAIN = "server-machine-service-authentication-domain-";
        public const string PARAMETER_UNIQUE_ID = "server-machine-service-unique-id-";
        public const string PARAMETER_PING = "server-ping-";
        public const string PARAMETER_WAIT = "server-automatic-wait-";
        public const string PARAMETER_FLAVOR = "server-machine-flavor-";
        public const string PARAMETER_SERVER = "handle-server-machine-name";
        public const string PARAMETER_INSTALL_USER = "server-machine-install-user-";
        public const string PARAMETER_INSTALL_CLEAR_PASS = "server-machine-install-clear-password-";
        public const string PARAMETER_INSTALL_ENCRYPTED_PASS = "server-machine-install-encrypted-password-";
        public const string PARAMETER_FOLDER = "server-machine-installation-folder-";
        public const string PARAMETER_ENVIRONMENT = "environment-name";
        public const string PARAMETER_WIN_AUTO = "server-machine-windows-automatic-";

        public const string PARAMETER_BIND_LISTENER_ADDRESS = "server-machine-bind-listener-address-";
        /// <summary>
        /// File name written inside the folder the user chose, next to the downloaded installer.
        /// </summary>
        public const string SETUP_XML = "setup.xml";

        /// <summary>
        /// Used in GetPsinBAFile both as the root element of the XPath and as the child element
        /// that holds the detected OS type.
        /// </summary>
        public const string OS_TYPE = "os-type";
        /// <summary>
        /// Installer name for Windows servers; for Unix servers the name is built as "psin_ba_"
        /// plus the detected OS type.
        /// </summary>
        public const string BA_WIN_EXE = "psin_ba_WIN.exe";

        #endregion Parameters

        /// <summary>
        /// Left-bar step keys passed to LeftBarStepAdd together with the base-class step keys.
        /// </summary>
        public const string LEFT_BAR_STEP_METHOD = "4511";
        public const string LEFT_BAR_STEP_MANUAL = "4512";

        // Added for Add Server wizard - to be used by Unix and Win steps
        public string i3ServerName;
        /// <summary>
        /// Port parsed from the connection URL in the constructor and used to build the staging
        /// download URL.
        /// </summary>
        public int i3ServerPort;
        /// <summary>
        /// Reset to false by GetSetupXml and set to true when the setup-xml callback finishes or
        /// gives up, including the finally block of GetPsinBAFile.
        /// </summary>
        public bool responseArrived;
        /// <summary>
        /// Reset by GetSetupXml and set by any failure on the setup-xml, copy or download path; it
        /// is never cleared after a failure until the next GetSetupXml call.
        /// </summary>
        public bool errorOccur;
        /// <summary>
        /// Static, so it is shared by all instances: the parent wizard whose progress request,
        /// location and message ownership getSession and initializeSession use.
        /// </summary>
        static com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard m_baseApptierWizard;
        /// <summary>
        /// Cleared before the copy request is sent and set by CopyCallBackFunc or by a send
        /// failure; GetPsinBAFile spins on it.
        /// </summary>
        private bool bCopyRequestArrived;
        private bool bCopyFileSuccess;
        /// <summary>
        /// Holds the wizard's own progress request while a clone with a different service id
        /// carries the copy request; it is restored in CopyCallBackFunc or when sending fails.
        /// </summary>
        private com.precise.shared.progressRequest.clsProgressRequest progReqBackup;
        private ServerType serverType;
        private string comboFlavor;
        /// <summary>
        /// Static result returned by OpenAddServerWizard; it starts as Cancel on each call and is
        /// only changed once getSession reaches the end.
        /// </summary>
        private static System.Windows.Forms.DialogResult dialogResultAddServer;
        private string m_clusterId;
        private com.precise.shared.BaseControls.PreciseCombo m_serverCombo;


        /// <summary>
        /// serverName and saveFileDir are stored by GetSetupXml so that the asynchronous callback
        /// can read them.
        /// </summary>
        string serverName = "";
        string saveFileDir = "";
        /// <summary>
        /// Replaced in the constructor by the scheme of the connection URL, and used in the staging
        /// download URL.
        /// </summary>
        public string protocol = "http";

        #region Constructors

        public APM_Wizard(
            com.precise.shared.progressRequest.clsProgressRequest progressReq,
            string SessionID,
            string InstanceID,
            string srcFilesPath,
            string[] args, string clusterId,
            com.precise.shared.BaseControls.PreciseCombo serverCombo)
            : base(progressReq, SessionID, InstanceID, srcFilesPath, args)
        {
            m_clusterId = clusterId;
            m_serverCombo = serverCombo;
            InitializeComponent();

            this.BackgroundImage = com.precise.shared.BaseControls.ImageManager.GetImage(WIZARD_SERVER_TOP_IMAGE);

            setIsMainWizard(false);

            // Text still holds the resource key set by InitializeComponent, so this must run after
            // it to replace the key with the translated title.
            this.Text = clsResource.GetTRes(this.Text);

            string strConnectionURL = progressReq.StrOpenConnection;
            string sub1 = strConnectionURL.Substring(strConnectionURL.IndexOf("//") + 2);
            i3ServerName = sub1.Substring(0, sub1.IndexOf(":"));
            int i = sub1.IndexOf(":") + 1;
            string useportString = sub1.Substring(i, sub1.IndexOf('/') - i);
            i3ServerPort = Convert.ToInt32(useportString);


            int index = strConnectionURL.IndexOf("://");
            protocol = strConnectionURL.Substring(0, index); //http OR https OR ssl
            // The host, port and protocol are written back onto the passed request so that later
            // requests through it use the same endpoint.
            progressReq.Protocol = protocol;
            progressReq.Host = i3ServerName;
            progressReq.Port = i3ServerPort;

            LeftBarAddNotStandard();
        }

        /// <summary>
        /// Only the manual step is added with both flags true; every other step passes false for
        /// both.
        /// </summary>
        private void LeftBarAddNotStandard()
        {
            LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_METHOD, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_MANUAL, true, true);
            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
        }
        #endregion Constructors
        #region Steps
        /// <summary>
        /// Attached to LoadSteps in InitializeComponent. The step names must match FirstStepName
        /// ("StepServer") and the strings given to GetStep elsewhere, such as "StepAgentUnix",
        /// "StepServerWindows" and "StepInstall".
        /// </summary>
        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepServer", new StepServer(m_clusterId, GetDefaultServerName(), this));
            AddStep("StepServerUnix", new StepServerUnix(this));
            AddStep("StepSummary", new StepSummary(this));
            AddStep("StepInstall", new StepInstall(this));
            AddStep("StepFinish", new StepFinish(this));
            AddStep("StepActionItems", new StepActionItems(this));

            AddStep("StepAgentUnix", new StepAgentUnix(this));
            AddStep("StepServerWindows", new StepServerWindows(this));
            AddStep("StepAgentWin", new StepAgentWin(this));
        }

        /// <summary>
        /// Offers the combo's text as a default only when the user typed a name that is not already
        /// in the list. With items {"a","b"}, the value "c" returns "c" and "a" returns null; a
        /// null combo or an empty value also gives null.
        /// </summary>
        string GetDefaultServerName()
        {
            if (m_serverCombo == null)
            {
                return null;
            }
            else if (m_serverCombo.Value == "")//it should'n be "", either it will return null or selected item after stepserver.loadstep
            {
                return null;
            }
            foreach (object o in m_serverCombo.Items)
            {
                string serverName = o.ToString();

                if (serverName.Equals(m_serverCombo.Value))
                {
                    return null;
                }
            }

            return m_serverCombo.Value;
        }
        #endregion Steps

        #region For Add Server Wizard '9.2.1
        /// <summary>
        /// Stores the target folder, server type and flavor for the callback and resets both status
        /// flags before sending. The request asks for the per-server setup-xml field and adds the
        /// encrypted password only in secured mode. The reply arrives in GetSetupXmlCallBackFunc; a
        /// failure while sending only sets errorOccur and logs.
        /// </summary>
        public void GetSetupXml(bool m_blnSecuredMode, string serverNameParam, string strSessionID, string encryptedPassword, string saveFileDirParam,
            ServerType serverTypeParam, string comboFlavorParam)
        {
            try
            {

                com.precise.shared.apptierBase.SetupRequest m_SetupRequest = new com.precise.shared.apptierBase.SetupRequest("server-setup-xml");
                m_SetupRequest.AddRequiredField(PARAMETER_SETUP_XML + serverNameParam);
                if (m_blnSecuredMode)
                {
                    m_SetupRequest.AddParameter(PARAMETER_SECURITY_PASSWORD + serverNameParam, encryptedPassword);
                }
                serverName = serverNameParam;
                saveFileDir = saveFileDirParam;
                serverType = serverTypeParam;
                comboFlavor = comboFlavorParam;
                responseArrived = false;
                errorOccur = false;
                ProgressRequest.SendProgressRequest(m_SetupRequest.GetData(), true, new clsRequest.RequestCallback(GetSetupXmlCallBackFunc), strSessionID,
                    "/I3BaseWeb/sessionservlet",
                    this);
            }
            catch (Exception ex)
            {
                errorOccur = true;
                clsLogger.log("Error In Function GetSetupXml: " + ex.Message, clsLogger.LogLevels.Severe, ex);
            }
        }


        /// <summary>
        /// Writes the server's setup XML to disk and then fetches the installer. Example:
        /// saveFileDir "C:\out\" is trimmed to "C:\out", which is created if missing, and the XML
        /// goes to "C:\out\setup.xml". The folder is created even when the response reports an
        /// error. Any exception, including a missing setup-xml value or invalid XML, shows an error
        /// box and sets both flags.
        /// </summary>
        private void GetSetupXmlCallBackFunc(string strResponse)
        {
            try
            {
                string saveFileFolder = saveFileDir;
                if (saveFileFolder.LastIndexOf(Path.DirectorySeparatorChar) ==
                    saveFileFolder.Length - 1)
                {
                    //if last char is '\'then cutoff it
                    saveFileFolder = saveFileFolder.Substring(0, saveFileFolder.Length - 1);
                }
                if (!Directory.Exists(saveFileFolder))
                {
                    Directory.CreateDirectory(saveFileFolder);
                }
                string baPath = saveFileFolder;
                // A response that is not OK ends the flow here with both flags set, so no file is
                // written and no installer is fetched.
                if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                {
                    errorOccur = true;
                    responseArrived = true;
                    return;
                }

                saveFileFolder = saveFileFolder + Path.DirectorySeparatorChar + SETUP_XML;
                string PARAMETER_SETUP_XML_SERVER = PARAMETER_SETUP_XML + serverName;

                SetupResponse objResponse = new SetupResponse(strResponse);

                // The value is looked up under the same server-specific key that GetSetupXml
                // requested.
                string strSetupXMLValue = objResponse.GetSelectedValue(PARAMETER_SETUP_XML_SERVER);
                if (strSetupXMLValue == null)
                {
                    throw new Exception(PARAMETER_SETUP_XML_SERVER + " is missing in server response");
                }

                //Create XmlDocument From strSetupXMLValue
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strSetupXMLValue);

                //Save Document
                doc.PreserveWhitespace = true;
                doc.Save(saveFileFolder);

                // On this path responseArrived is left to GetPsinBAFile, which sets it in its
                // finally block.
                GetPsinBAFile(baPath);

            }
            catch (Exception ex)
            {
                errorOccur = true;
                clsMessage msg = new clsMessage();
                ListView buttons = new System.Windows.Forms.ListView();
                string strBTNOK = com.precise.shared.resource.clsResource.GetRes("OK");
                buttons.Items.Add(strBTNOK, "btnOK");
                string FailCreatXmlText = com.precise.shared.resource.clsResource.GetText("FWmessage27");
                msg.Show(FailCreatXmlText, com.precise.shared.resource.clsResource.GetTRes("~AS59"), buttons, MessageBoxExIcon.Error, null);
                clsLogger.log(FailCreatXmlText + "\nFailed in Create Setup.xml File: " + ex.Message, clsLogger.LogLevels.Severe, ex);
                responseArrived = true;
            }
        }
        /// <summary>
        /// Picks the installer file name, has the server copy it to the web staging area, and
        /// downloads it into SaveFileDir. For Unix the OS type comes from the StepAgentUnix
        /// detection response row whose os-type-display equals the chosen flavor; if no row or no
        /// os-type element matches, the name is just "psin_ba_". The finally block always sets
        /// responseArrived.
        /// </summary>
        private void GetPsinBAFile(string SaveFileDir)
        {
            string osType = "";
            clsLogger.log("In Function GetPsinBAFile: " + SaveFileDir, clsLogger.LogLevels.Fine);

            string psin_ba_File;
            if (this.serverType == ServerType.UNIX)
            {
                // The flavor text is placed inside single quotes in the XPath literal as it is.
                string path_server_detected_flavor = "//os-type/detected/rowset/row[os-type-display='" + comboFlavor + "']";

                XmlNode resp = ((StepAgentUnix)GetStep("StepAgentUnix")).ddResponse.SelectSingleNode(path_server_detected_flavor);
                if (resp != null)
                {
                    if (resp.SelectSingleNode(OS_TYPE) != null)
                    {
                        osType = resp.SelectSingleNode(OS_TYPE).InnerText;
                    }
                    else
                    {
                        osType = "";
                    }
                }

                psin_ba_File = "psin_ba_" + osType;
            }
            else
            {
                psin_ba_File = BA_WIN_EXE;
            }
            try
            {
                copyFilesFromi3StagingToTomcatStaging(psin_ba_File);

                // Blocks this thread, checking every 100 ms, until CopyCallBackFunc or a send
                // failure in copyFilesFromi3StagingToTomcatStaging sets the flag; there is no
                // timeout.
                while (!bCopyRequestArrived)
                {
                    clsUtils.Sleep(100);
                }

                if (bCopyFileSuccess)
                {
                    downloadFile(SaveFileDir, psin_ba_File, protocol + "://" + i3ServerName + ":" + i3ServerPort + "/i3/distribution/staging/");
                    // The saved-file message is shown only outside Windows automatic installation;
                    // this check reads the Windows step even when the server type is Unix.
                    if (!((StepServerWindows)GetStep("StepServerWindows")).WinAutoInstallation)
                    {
                        ShowBaSavedMessage(SaveFileDir, psin_ba_File,this);
                    }
                }
                else
                {
                    errorOccur = true;
                }

            }
            catch (Exception e1)
            {
                errorOccur = true;
                clsMessage msg = new clsMessage();
                ListView buttons = new System.Windows.Forms.ListView();
                string strBTNOK = com.precise.shared.resource.clsResource.GetRes("OK");
                buttons.Items.Add(strBTNOK, "btnOK");
                msg.Show(clsResource.GetText("AS60") + " " + psin_ba_File + "\n" + e1.Message, com.precise.shared.resource.clsResource.GetTRes("~AS59"), buttons, MessageBoxExIcon.Error, null);
                clsLogger.log(clsResource.GetRes("AS60") + psin_ba_File + ": " + e1.Message, clsLogger.LogLevels.Severe, e1);
            }
            finally
            {
                responseArrived = true;
                clsLogger.log("End Function GetPsinBAFile: " + SaveFileDir, clsLogger.LogLevels.Fine);
            }
        }

        /// <summary>
        /// Builds folder plus file, resolves the full path and takes its directory, so a relative
        /// folder is reported as an absolute path in message "324".
        /// </summary>
        public static void ShowBaSavedMessage(string folder, string file, System.Windows.Forms.Form owner)
        {
            string path = folder + Path.DirectorySeparatorChar + file;
            path = new FileInfo(Path.GetFullPath(path)).Directory.FullName;
            UiMessage uiMessage = new UiMessage("324");
            uiMessage.SetParameter("path", path);
            clsMessage.ShowInfo(uiMessage, owner);
        }

        /// <summary>
        /// Streams the file at tomcatUrl + fileName into targetDir/fileName, creating the folder
        /// and overwriting any existing file. ContentLength is only logged and can be -1 when the
        /// server does not send it. The copy reads 1024-byte chunks until Read returns 0; an
        /// exception is passed on to the caller.
        /// </summary>
        public static void downloadFile(string targetDir, string fileName, string tomcatUrl)
        {
            DateTime st = DateTime.Now;
            clsLogger.log("download file " + fileName + " to folder " + targetDir + " from " + tomcatUrl, clsLogger.LogLevels.Fine);
            Directory.CreateDirectory(targetDir);
            System.Net.WebRequest req = clsUtils.CreateWebRequest(tomcatUrl + fileName);
            System.Net.WebResponse response = req.GetResponse();
            int totalBytes = (int)response.ContentLength;
            clsLogger.log("file " + fileName + " size is " + totalBytes, clsLogger.LogLevels.Fine);
            Stream stream = response.GetResponseStream();
            FileStream fs = new FileStream(targetDir + Path.DirectorySeparatorChar + fileName, FileMode.Create);

            int bufferSize = 1024;
            byte[] buffer = new byte[bufferSize];
            int lengthSource;
            while (true)
            {
                lengthSource = stream.Read(buffer, 0, bufferSize);
                if (lengthSource == 0)
                {
                    break;
                }
                fs.Write(buffer, 0, lengthSource);
            }
            fs.Flush();
            fs.Close();
            stream.Close();
            clsLogger.log("finish downloading file " + fileName + " in " + DateTime.Now.Subtract(st).TotalMilliseconds, clsLogger.LogLevels.Fine);
        }

        /// <summary>
        /// Sends the copy request through a clone whose service id is "in-setup-simple", so the
        /// wizard's own request keeps its service id. The original request is kept in progReqBackup
        /// and restored by the callback. If sending throws, the original is restored and
        /// bCopyRequestArrived is set so the polling loop in GetPsinBAFile ends, with
        /// bCopyFileSuccess still false.
        /// </summary>
        private void copyFilesFromi3StagingToTomcatStaging(string fileNameToCopy)
        {
            try
            {
                progReqBackup = this.ProgressRequest;

                Request copyRequest = new Request("copy-staging-to-gui");
                copyRequest.AddParameter("file-name", fileNameToCopy);
                copyRequest.AddParameter(PARAMETER_ENVIRONMENT, m_environment);
                copyRequest.AddParameter("session-id", SessionID);
                bCopyRequestArrived = false;
                bCopyFileSuccess = false;
                string serviceID = "in-setup-simple";
                this.ProgressRequest = this.ProgressRequest.Clone();
                this.ProgressRequest.setServiceId(serviceID);
                ProgressRequest.SendProgressRequest(
                        copyRequest.GetData(),
                        true,
                        new clsRequest.RequestCallback(CopyCallBackFunc),
                        SessionID,
                        "/I3BaseWeb/sessionservlet",
                        this,
                        new clsProgressRequest.ProgressRequestCallback(CopyProgressCallBackFunc)
                    );
            }
            catch (Exception ex)
            {
                this.ProgressRequest = progReqBackup;
                errorOccur = true;
                bCopyRequestArrived = true;
                clsLogger.log(ex.Message, clsLogger.LogLevels.Severe, ex);
            }
        }
        /// <summary>
        /// Progress is forwarded to the ProgressBar1 control on the install step only in Windows
        /// automatic mode; otherwise updates are dropped.
        /// </summary>
        private void CopyProgressCallBackFunc(string strResponse)
        {
            if (!((StepServerWindows)GetStep("StepServerWindows")).WinAutoInstallation)
            {
                return;
            }
            com.precise.shared.I3ProgressNotifier.I3ProgressNotifier ProgressBar1;

            ProgressBar1 = (com.precise.shared.I3ProgressNotifier.I3ProgressNotifier)GetStep("StepInstall").Controls["ProgressBar1"];
            ProgressBar1.UpdateProgress(strResponse, 0);

        }

        #region Callback Functions
        /// <summary>
        /// Marks the copy as answered and restores the wizard's original progress request. Only
        /// RESPONSE_OK sets success; an error response logs and re-enables Back; any other state
        /// leaves success false with no log.
        /// </summary>
        private void CopyCallBackFunc(string strResponse)
        {
            bCopyRequestArrived = true;
            this.ProgressRequest = progReqBackup;
            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                bCopyFileSuccess = true;
            }
            else if (response == clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR)
            {
                clsLogger.log("Copy to staging failed.", clsLogger.LogLevels.Severe);
                this.BackEnabled = true;
            }

        }
        #endregion Callback Functions
        #endregion For Add Server Wizard '9.2.1

        #region static methods

        /// <summary>
        /// Entry point for other wizards. The result stays Cancel if session setup or the wizard
        /// fails; otherwise it is the dialog result set at the end of getSession. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        public static System.Windows.Forms.DialogResult OpenAddServerWizard(com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard baseApptierWizardParam,
            string clusterId, com.precise.shared.BaseControls.PreciseCombo serverCombo)
        {
            try
            {
                m_baseApptierWizard = baseApptierWizardParam;
                APM_Wizard.dialogResultAddServer = System.Windows.Forms.DialogResult.Cancel;
                initializeSession(clusterId, serverCombo);
            }
            catch (Exception ex)
            {
                clsLogger.log("OpenAddServerWizard function", clsLogger.LogLevels.Severe, ex);
            }
            return dialogResultAddServer;
        }

        /// <summary>
        /// Errors from starting the session or running the wizard are logged and shown in a message
        /// box owned by the parent wizard.
        /// </summary>
        private static void initializeSession(string clusterId, com.precise.shared.BaseControls.PreciseCombo serverCombo)
        {
            try
            {
                getSession(clusterId, serverCombo);
            }
            catch (Exception e)
            {
                clsLogger.log("Error in initializeSession ", clsLogger.LogLevels.Severe, e);
                clsMessage msg = new clsMessage();
                ListView buttons = new System.Windows.Forms.ListView();
                string strBTNOK = com.precise.shared.resource.clsResource.GetRes("OK");
                buttons.Items.Add(strBTNOK, "btnOK");
                msg.Show(clsResource.GetRes("AS61") + e.Message, com.precise.shared.resource.clsResource.GetTRes("~AS59"), buttons, MessageBoxExIcon.Error, m_baseApptierWizard);


            }
        }

        private static void getSession(string clusterId, com.precise.shared.BaseControls.PreciseCombo serverCombo)
        {
            clsProgressRequest clone = m_baseApptierWizard.ProgressRequest.Clone();
            clone.StartSessionSynchronized(m_baseApptierWizard);

            string strConnectionURL = m_baseApptierWizard.ProgressRequest.StrOpenConnection;
            string sub1 = strConnectionURL.Substring(strConnectionURL.IndexOf("//") + 2);
            string server = sub1.Substring(0, sub1.IndexOf(":"));
            int i = sub1.IndexOf(":") + 1;
            string useportString = sub1.Substring(i, sub1.IndexOf('/') - i);
            int index = strConnectionURL.IndexOf("://");
            string protocol = strConnectionURL.Substring(0, index); //http OR https OR ssl
            string targetDir = protocol + "://" + server + ":" + useportString;

            APM_Wizard m_wizard = new APM_Wizard(clone, clone.SessionId, null, targetDir, null, clusterId, serverCombo);
            m_wizard.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            m_wizard.Location = new System.Drawing.Point(m_baseApptierWizard.Location.X + 30, m_baseApptierWizard.Location.Y + 30);

            m_wizard.ShowDialog();
            m_wizard.StopPings();
            // On OK the combo is forced to show the name entered on the server step, read from
            // StepServer's static ServerName.
            if (m_wizard.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                if (serverCombo != null)
                {
                    serverCombo.ForceSelectedText = StepServer.ServerName;
                }
            }
            dialogResultAddServer = m_wizard.DialogResult;

        }
        #endregion static methods
    }
}
