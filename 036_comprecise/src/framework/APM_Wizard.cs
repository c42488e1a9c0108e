/*
 * Runs an installer wizard. The constructor first reads the command line to decide whether the run
 * uses installation media or was launched with server connection arguments. It then finds and
 * checks the installation files folder, loads resources and builds the left-bar step list, while a
 * splash screen runs on its own thread until the steps are loaded. The steps, registered on the
 * LoadSteps event, call back into the public helpers here to log in, check ports and disk space,
 * write setup.xml and fetch files from the server's staging area. Server helpers send a request
 * whose callback sets a flag, then poll that flag with short sleeps, so each helper returns only
 * after its callback has run.
 */
namespace com.precise.framework
{
    using com.precise.shared.BaseControls;
    using com.precise.shared.clsRequest;
    using com.precise.shared.clsRequest.clsRequestMetaData;
    using com.precise.shared.encryption;
    using com.precise.shared.i3exception;
    using com.precise.shared.i3WizardFramework;
    using com.precise.shared.logger;
    using com.precise.shared.message;
    using com.precise.shared.progressRequest;
    using com.precise.shared.resource;
    using com.precise.shared.utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Main wizard form. Argument parsing fills the connection and path fields, and later steps
    /// read those fields through the public helpers.
    /// </summary>
    public class APM_Wizard : com.precise.shared.i3WizardFramework.APM_BaseWizard
    {
        /// <summary>
        /// Set to false before a progress session is started and to true once getSession has copied
        /// the session id.
        /// </summary>
        public bool blnSetupRequestArrived;
        /// <summary>
        /// Request used by the private Login; only the public Login overloads create it.
        /// LoginRequestCallBack reads the response header from it to store the session.
        /// </summary>
        private clsRequest m_request;
        /// <summary>
        /// Set in the callback's finally block so that the polling loop in Login always ends.
        /// </summary>
        private bool bLoginRequestArrived;
        private IContainer components = null;
        /// <summary>
        /// Starts as http and switches to https when the ssl argument is exactly "true".
        /// </summary>
        public string strProtocol = "http";
        private bool m_ssl;
        /// <summary>
        /// After parsing, this holds the "I3" subfolder of the given files path, for example
        /// D:\media\I3. checkIfDirExists may clear it for a launch with server arguments.
        /// </summary>
        public string CdInstallationFilesPath = "";
        public string strServerURL = "";
        public string strI3fpServerName = "";
        public bool openFromCD;
        public bool pressedAdd;
        /// <summary>
        /// Reset to true at the start of each login and cleared only by a successful callback.
        /// </summary>
        private bool LoginFailed = true;
        private bool m_callFromStepProgress;
        /// <summary>
        /// Allows checkIfDirExists to try, once, the path saved for the server before it falls back
        /// to the input box.
        /// </summary>
        private bool m_checkFileCdPath = false;
        private bool m_copyRequestArrived;
        private bool m_copyFileSuccess;
        /// <summary>
        /// Completion flag shared by CheckDiskSpace and guiPortsValidation. Only one of those
        /// requests can be waited on at a time.
        /// </summary>
        private bool m_requestArrived;
        public string srcDistributionFolder;
        public string i3ProxyAlias;
        public string language;
        public string i3FpServerName;
        public string adminUser;
        /// <summary>
        /// True when the argument count is above two, which is the mode where server name, port and
        /// credentials come from the command line.
        /// </summary>
        private bool m_openedInstallerFromJS;
        public string adminPassEncrypted;
        public string SessionID;
        public string MI3ServerName;
        public int MI3GuiPort;
        /// <summary>
        /// Addresses of this machine. setBAConnection sends the first one as CLIENT_IP.
        /// </summary>
        public System.Net.IPAddress[] localIPAddress;
        /// <summary>
        /// Step ids passed to LeftBarStepAdd to build the left-bar list.
        /// </summary>
        public const string LEFT_BAR_STEP_WELCOME_LICENSE = "4513";
        public const string LEFT_BAR_STEP_INSTALL_PROPERTIES = "4515";
        public const string LEFT_BAR_STEP_SERVER = "4516";
        public const string LEFT_BAR_STEP_METHOD = "4517";
        public const string LEFT_BAR_STEP_PMDB_INSTALLATION = "4518";
        public const string LEFT_BAR_STEP_PMDB_TYPE = "4519";
        public const string LEFT_BAR_STEP_PMDB_PROPERTIES = "4520";
        public const string LEFT_BAR_STEP_LISTENER_INSTALLATION = "4521";
        public const string LEFT_BAR_STEP_FOCAL_INSTALLATION = "4522";
        public const string LEFT_BAR_STEP_APPLY_LICENSE = "4525";
        public const string LEFT_BAR_STEP_INSTALLATION = "4526";
        public const string LEFT_BAR_STEP_INSTALLAION_PROPERTIES = "4527";
        private const string SESSION_ID = "%session-id%";
        private const string FILE_NAME_TO_COPY = "%file-name-to-copy%";
        private const string DISTRIBUTION_FOLDER = "distribution";
        /// <summary>
        /// XPath fragments for response rows, kept public for callers outside this class.
        /// </summary>
        public const string ELEMENTPREFIX = "//responses/response/";
        public const string ELEMENTSUFFIX = "/detected/rowset/row";
        public EncryptionMethodI3Internal i3Encryption;
        public clsProgressRequest ProgressRequest;
        private com.precise.shared.clsSplashScreen.Splash m_splash;
        private string m_cdFilesPathDisplay;
        /// <summary>
        /// File name of the listener port template that CreateSetupFileWrapped reads from the media
        /// folder.
        /// </summary>
        private const string LISTENER_PORTS = "listener_ports.xml";
        private const string SETUP_XML = "setup.xml";
        private const string BRAND_FILE_NAME = "brand.txt";
        /// <summary>
        /// While false, openInputBox ends the process instead of asking for a folder, so a missing
        /// files folder is fatal.
        /// </summary>
        private static bool SHOW_BROWSE_TO_CD_FILES_FOR_DEBUG = false;
        public bool IsMainInstall;
        /// <summary>
        /// Foreground STA thread that hosts the splash dialog.
        /// </summary>
        private Thread m_thread;
        /// <summary>
        /// ProgressRequest saved before a copy request replaces it with a clone; the copy callback
        /// restores it.
        /// </summary>
        private clsProgressRequest m_progressBackup;

        public APM_Wizard(string[] args)
        {
            this.setIsMainWizard(true);
            // Must come before splitCommandLineArray, because setDefaultArgs encrypts the default
            // password with it.
            this.i3Encryption = new EncryptionMethodI3Internal();
            // The splash runs on its own thread so it stays visible while arguments are parsed and
            // files are checked.
            this.openSlpashInthread();
            this.splitCommandLineArray(args);
            if (this.m_openedInstallerFromJS)
            {
                this.strServerURL = this.strProtocol + "://" + this.MI3ServerName + ":" + this.MI3GuiPort;
            }
            base.strSrcFilesPath = this.strServerURL;
            // For a launch with server arguments where no media folder was found, the distribution
            // folder stays empty; otherwise it becomes, for example, D:\media\I3\distribution.
            if (this.m_openedInstallerFromJS && this.CdInstallationFilesPath.Equals(""))
            {
                this.srcDistributionFolder = "";
            }
            else
            {
                this.srcDistributionFolder = this.CdInstallationFilesPath + Path.DirectorySeparatorChar + "distribution";
            }
            this.InitializeComponent();
            // Resources load from strServerURL, which by now is either the server URL or a folder
            // path, depending on the launch mode.
            clsResource.InitializeAndLoadProjectResource(this.strServerURL, this.language, "Installer");
            // Runs after resources are loaded because it updates or adds a resource node.
            this.AddBrandRes();
            // InitializeComponent set the title to a resource key, which is translated here.
            this.Text = clsResource.GetTRes(this.Text);
            InstallParameters.setDefaults();
            // Resolves this machine's addresses once; setBAConnection later uses the first entry.
            IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            this.localIPAddress = hostEntry.AddressList;
            // Depends on openFromCD and pressedAdd, so it must run after argument parsing.
            this.LeftBarAddNotStandard();
        }

        /// <summary>
        /// Returns the fixed step id that LeftBarAddNotStandard places for the installation step.
        /// </summary>
        public string getInstallationStepName()
        {
            return LEFT_BAR_STEP_FOCAL_INSTALLATION;
        }

        /// <summary>
        /// Returns the fixed step id that LeftBarAddNotStandard places for the server step.
        /// </summary>
        public string getServerStepName()
        {
            return LEFT_BAR_STEP_SERVER;
        }

        /// <summary>
        /// Media runs get the full list of eleven steps. Runs with server arguments that are not in
        /// Add mode get five steps. Runs in Add mode get no entries from here.
        /// </summary>
        private void LeftBarAddNotStandard()
        {
            if (this.openFromCD)
            {
                base.LeftBarStepAdd(LEFT_BAR_STEP_WELCOME_LICENSE, false, false);
                base.LeftBarStepAdd(this.getServerStepName(), false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_METHOD, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_PMDB_TYPE, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_PMDB_PROPERTIES, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_LISTENER_INSTALLATION, false, false);
                base.LeftBarStepAdd(this.getInstallationStepName(), false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_APPLY_LICENSE, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
            }
            else if (!this.pressedAdd)
            {
                base.LeftBarStepAdd(LEFT_BAR_STEP_INSTALL_PROPERTIES, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
                base.LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
            }
        }

        /// <summary>
        /// Also called again after the input box closes, so a new splash thread can be started
        /// after an earlier one was closed.
        /// </summary>
        private void openSlpashInthread()
        {
            try
            {
                // The thread is foreground and STA because the splash is a Windows Forms dialog
                // shown modally on it.
                this.m_thread = new Thread(new ThreadStart(this.startSplash));
                this.m_thread.IsBackground = false;
                this.m_thread.SetApartmentState(ApartmentState.STA);
                this.m_thread.Start();
            }
            catch (Exception exception)
            {
                clsLogger.log("Exception in openSlpashInthread(): " + exception.Message, clsLogger.LogLevels.Fine, exception);
            }
        }

        /// <summary>
        /// ShowDialog blocks this thread until CloseSplash is called from endSplash.
        /// </summary>
        private void startSplash()
        {
            try
            {
                this.m_splash = new com.precise.shared.clsSplashScreen.Splash();
                this.m_splash.ShowDialog();
            }
            catch (Exception exception)
            {
                clsLogger.log("Exception in startSplash(): " + exception.Message, clsLogger.LogLevels.Fine, exception);
            }
        }

        /// <summary>
        /// Runs on the wizard thread. If the splash thread has not yet created its form, the call
        /// throws and the exception is only logged.
        /// </summary>
        private void endSplash()
        {
            try
            {
                this.m_splash.CloseSplash();
            }
            catch (Exception exception)
            {
                clsLogger.log("Exception in endSplash(): " + exception.Message, clsLogger.LogLevels.Fine, exception);
            }
        }

        /// <summary>
        /// Registers every step under its name. If any step constructor throws, the splash is
        /// closed, a localized error naming the startup folder is shown and the process exits with
        /// -1.
        /// </summary>
        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            try
            {
                base.AddStep("StepWelcomeLicense", new StepWelcomeLicense(this));
                base.AddStep("StepInstallType", new StepInstallType(this));
                base.AddStep("StepFramework", new StepFramework(this));
                base.AddStep("StepFrameworkWindows", new StepFrameworkWindows(this));
                base.AddStep("StepFrameworkUnixTemplate", new StepFrameworkUnixTemplate(this));
                base.AddStep("StepAgentWindows", new StepAgentWindows(this));
                base.AddStep("StepAgentUnix", new StepAgentUnix(this));
                base.AddStep("StepPWSelection", new StepPWSelection(this));
                base.AddStep("StepSql", new StepSql(this));
                base.AddStep("StepSqlWinAuthentication", new StepSqlWinAuthentication(this));
                base.AddStep("StepOracle", new StepOracle(this));
                base.AddStep("StepOracleSchema", new StepOracleSchema(this));
                base.AddStep("StepSummary", new StepSummary(this));
                base.AddStep("StepProgress", new StepProgress(this));
                base.AddStep("StepApplyLicense", new StepApplyLicense(this));
                base.AddStep("StepFinish", new StepFinish(this));
                base.AddStep("StepUninstallSummary", new StepUninstallSummary(this));
                base.AddStep("StepUninstall", new StepUninstall(this));
                base.AddStep("StepUninstallActionItems", new StepUninstallActionItems(this));
                base.AddStep("StepProgressDisconnect", new StepProgressDisconnect(this));
                base.AddStep("StepProgressConnect", new StepProgressConnect(this));
                base.AddStep("StepConnectI3", new StepConnectI3(this));
                base.AddStep("StepFinishConnection", new StepFinishConnection(this));
                base.AddStep("StepMI3Params", new StepMI3Params(this));
            }
            catch (Exception exception)
            {
                this.endSplash();
                string startupPath = Application.StartupPath;
                string errorMessage = clsResource.GetText(new string[] { "FWmessageLoadAssemblyFailed", startupPath });
                clsLogger.log(errorMessage, clsLogger.LogLevels.Severe, exception);
                this.ShowErrorMsg(errorMessage);
                Environment.Exit(-1);
                return;
            }
            // The splash is closed only after all steps exist, so it covers the time spent
            // building them.
            this.endSplash();
            base.Activate();
            base.Focus();
            // Setting TopMost on and then off brings the wizard to the front without keeping it
            // above other windows.
            base.TopMost = true;
            base.TopMost = false;
            // Runs that are not from media skip the welcome and license step: they start at
            // StepInstallType and clear its previous step.
            if (!this.openFromCD)
            {
                this.FirstStepName = "StepInstallType";
                base.GetStep("StepInstallType").PreviousStep = "";
            }
        }

        /// <summary>
        /// The argument count selects the mode. Zero arguments leads to the input box. One or two
        /// arguments mean a media run with the path in Args[0]. Twelve arguments carry server
        /// values with the path in Args[10]. Any other count above two carries server values and
        /// uses the temp folder as the path.
        /// </summary>
        private void splitCommandLineArray(string[] Args)
        {
            // Defaults are applied first so that every mode starts from the same values and
            // overrides only what it parses.
            this.setDefaultArgs();
            if (Args.Length > 0)
            {
                string cdFilesPath;
                if ((Args.Length == 1) || (Args.Length == 2))
                {
                    this.openFromCD = true;
                    cdFilesPath = this.splitCommandLineParameter(Args[0]);
                }
                else
                {
                    this.openFromCD = false;
                    this.m_openedInstallerFromJS = true;
                    string protocol;
                    string startFrom;
                    if (Args.Length == 12)
                    {
                        protocol = this.splitCommandLineParameter(Args[0]);
                        startFrom = this.splitCommandLineParameter(Args[1]);
                        this.MI3ServerName = this.splitCommandLineParameter(Args[2]);
                        // Convert.ToInt32 throws on a value that is not numeric, and the
                        // constructor does not catch that.
                        this.MI3GuiPort = Convert.ToInt32(this.splitCommandLineParameter(Args[3]));
                        this.i3ProxyAlias = this.splitCommandLineParameter(Args[4]);
                        // Only the exact lowercase text "true" turns on SSL.
                        this.m_ssl = this.splitCommandLineParameter(Args[6]) == "true";
                        this.i3FpServerName = this.splitCommandLineParameter(Args[7]);
                        this.adminUser = this.splitCommandLineParameter(Args[8]);
                        this.adminPassEncrypted = this.splitCommandLineParameter(Args[9]);
                        cdFilesPath = this.splitCommandLineParameter(Args[10]);
                    }
                    else
                    {
                        protocol = this.splitCommandLineParameter(Args[0]);
                        startFrom = this.splitCommandLineParameter(Args[1]);
                        this.MI3ServerName = this.splitCommandLineParameter(Args[2]);
                        this.MI3GuiPort = Convert.ToInt32(this.splitCommandLineParameter(Args[3]));
                        this.i3ProxyAlias = this.splitCommandLineParameter(Args[4]);
                        this.m_ssl = this.splitCommandLineParameter(Args[6]) == "true";
                        this.i3FpServerName = this.splitCommandLineParameter(Args[7]);
                        this.adminUser = this.splitCommandLineParameter(Args[8]);
                        this.adminPassEncrypted = this.splitCommandLineParameter(Args[9]);
                        cdFilesPath = Path.GetTempPath();
                    }
                    // Logs the parsed values except the encrypted password.
                    clsLogger.log(string.Concat(new object[] { "Parameters to APMInstall after adjustments:", protocol, ",", startFrom, ",", this.MI3ServerName, ",", this.MI3GuiPort, ",", this.i3ProxyAlias, ",", this.m_ssl, ",", this.i3FpServerName, ",", this.adminUser, ",", cdFilesPath }), clsLogger.LogLevels.Fine);
                    // The comparison is case-sensitive: only "Add" selects Add mode.
                    if (startFrom.Equals("Add"))
                    {
                        this.pressedAdd = true;
                    }
                    else
                    {
                        this.pressedAdd = false;
                    }
                    if (this.m_ssl)
                    {
                        this.strProtocol = "https";
                    }
                }
                // Example: a path of D:\media gives strServerURL D:\media, CdInstallationFilesPath
                // D:\media\I3 and display path D:\media\I3\distribution.
                this.strServerURL = cdFilesPath;
                this.CdInstallationFilesPath = cdFilesPath + Path.DirectorySeparatorChar + "I3";
                this.m_cdFilesPathDisplay = this.CdInstallationFilesPath + Path.DirectorySeparatorChar + "distribution";
                // Allows one lookup of a path saved for the server before checkIfDirExists asks
                // the user.
                this.m_checkFileCdPath = true;
                this.checkIfDirExists();
            }
            else
            {
                this.m_checkFileCdPath = false;
                // strServerURL is still empty here, so the display path starts with a separator
                // followed by I3 and distribution.
                this.m_cdFilesPathDisplay = this.strServerURL + Path.DirectorySeparatorChar + "I3" + Path.DirectorySeparatorChar + "distribution";
                this.openInputBox();
                this.checkIfDirExists();
            }
        }

        /// <summary>
        /// Resets every mode field: media run, Add mode, English, the default admin user with its
        /// encrypted password, no SSL and http.
        /// </summary>
        private void setDefaultArgs()
        {
            this.openFromCD = true;
            this.pressedAdd = true;
            this.MI3ServerName = "";
            this.MI3GuiPort = 0;
            this.i3ProxyAlias = "";
            this.language = "en";
            this.adminUser = "admin";
            this.adminPassEncrypted = this.i3Encryption.encrypt("admin");
            this.m_ssl = false;
            this.i3FpServerName = "";
            this.strProtocol = "http";
            this.m_openedInstallerFromJS = false;
        }

        /// <summary>
        /// Returns the text after the first percent sign; for example, "port%8080" gives "8080".
        /// With no percent sign, IndexOf returns -1 and the whole string is returned.
        /// </summary>
        private string splitCommandLineParameter(string strParameter)
        {
            strParameter = strParameter.Substring(strParameter.IndexOf("%") + 1);
            return strParameter;
        }

        /// <summary>
        /// Repeats until the files are found or the search is given up. Each pass checks the
        /// current paths, then tries the saved server path once, then accepts empty paths for a
        /// launch with server arguments. Otherwise it opens the input box, which exits unless the
        /// debug flag is set.
        /// </summary>
        private void checkIfDirExists()
        {
            string versionFile = "";
            bool filesMissing = true;
            while (filesMissing)
            {
                filesMissing = this.checkIfDirectoryExists(this.CdInstallationFilesPath, this.strServerURL);
                if (filesMissing && this.m_checkFileCdPath)
                {
                    filesMissing = this.checkCDFilesPath();
                    this.m_checkFileCdPath = false;
                }
                if (this.m_openedInstallerFromJS && filesMissing)
                {
                    this.CdInstallationFilesPath = "";
                    this.strServerURL = "";
                    filesMissing = false;
                }
                if (filesMissing)
                {
                    this.openInputBox();
                }
            }
            // versionFile is never assigned in this method, so the log always shows it empty.
            clsLogger.log(string.Concat(new object[] { "Cd Installation Files Path: ", this.CdInstallationFilesPath, ". \nstrServerURL: ", this.strServerURL, ". \nVersionFile: ", versionFile }), clsLogger.LogLevels.Info);
        }

        /// <summary>
        /// Returns true when files are missing. Both given folders must exist, and the installation
        /// folder must contain a distribution subfolder holding the version file. Any exception
        /// also counts as missing.
        /// </summary>
        private bool checkIfDirectoryExists(string installationFilesPath, string serverURL)
        {
            string path = "";
            string versionFile = "";
            bool filesMissing = false;
            try
            {
                if (!Directory.Exists(installationFilesPath) || !Directory.Exists(serverURL))
                {
                    return true;
                }
                path = installationFilesPath + Path.DirectorySeparatorChar + "distribution";
                versionFile = path + Path.DirectorySeparatorChar + "ver9.6.3.txt";
                if (!Directory.Exists(path) || !File.Exists(versionFile))
                {
                    filesMissing = true;
                }
            }
            catch (Exception exception)
            {
                filesMissing = true;
                clsLogger.log("Function checkIfDirectoryExists: " + exception.Message, clsLogger.LogLevels.Warning, exception);
            }
            return filesMissing;
        }

        /// <summary>
        /// Returns true when files are missing. A blank server name or a port of zero skips the
        /// lookup and reports the files as missing.
        /// </summary>
        private bool checkCDFilesPath()
        {
            bool filesMissing = true;
            try
            {
                string path;
                if (!(this.MI3ServerName.Trim().Equals("") || (this.MI3GuiPort == 0)))
                {
                    path = System.IO.Path.GetTempPath();
                    if (path.LastIndexOf(Path.DirectorySeparatorChar) == (path.Length - 1))
                    {
                        path = path.Substring(0, path.Length - 1);
                    }
                    // Reads the distribution path stored for this server and port; a null result
                    // means nothing was stored.
                    string cdDistributionPath = clsUtils.getCdDistributionPath(this.MI3ServerName, this.MI3GuiPort, "");
                    if (cdDistributionPath == null)
                    {
                        return filesMissing;
                    }
                    // Removes one trailing separator so that the next two LastIndexOf calls each
                    // step up exactly one level.
                    if (cdDistributionPath.LastIndexOf(Path.DirectorySeparatorChar) == (cdDistributionPath.Length - 1))
                    {
                        cdDistributionPath = cdDistributionPath.Substring(0, cdDistributionPath.Length - 1);
                    }
                    // Example: C:\kit\I3\distribution gives installation path C:\kit\I3 and server
                    // path C:\kit. A path without a separator makes Substring throw, which is
                    // caught and counted as missing.
                    string installationFilesPath = cdDistributionPath.Substring(0, cdDistributionPath.LastIndexOf(Path.DirectorySeparatorChar));
                    string serverURL = installationFilesPath.Substring(0, installationFilesPath.LastIndexOf(Path.DirectorySeparatorChar));
                    filesMissing = this.checkIfDirectoryExists(installationFilesPath, serverURL);
                    // The fields take the derived paths even when the check failed, so the next
                    // loop pass and any input box start from them.
                    this.CdInstallationFilesPath = installationFilesPath;
                    this.strServerURL = serverURL;
                    this.m_cdFilesPathDisplay = cdDistributionPath;
                }
            }
            catch (Exception exception)
            {
                clsLogger.log("Function checkCDFilesPath: " + exception.Message, clsLogger.LogLevels.Warning, exception);
                filesMissing = true;
            }
            return filesMissing;
        }

        /// <summary>
        /// With the debug flag off, this logs and ends the process with -1. With it on, the user
        /// picks the distribution folder, and the two parent folders become the installation and
        /// server paths. Cancelling throws clsI3Exception.
        /// </summary>
        private void openInputBox()
        {
            if (!SHOW_BROWSE_TO_CD_FILES_FOR_DEBUG)
            {
                clsLogger.log("Application will close because the CD files do not exist", clsLogger.LogLevels.Config);
                this.endSplash();
                Environment.Exit(-1);
            }
            else
            {
                InputBoxForm form = new InputBoxForm(this);
                form.SearchDir = this.m_cdFilesPathDisplay;
                this.endSplash();
                form.ShowDialog();
                DialogResult dialogResult = form.DialogResult;
                if (dialogResult != DialogResult.OK)
                {
                    // The exception leaves the loop in checkIfDirExists and, from there, the
                    // constructor.
                    throw new clsI3Exception("Installation has been interrupted. It can be resumed at any time.", null);
                }
                // The splash was closed before the dialog opened, so a new splash thread is
                // started for the rest of the startup.
                this.openSlpashInthread();
                form.InstDir = form.InstDir.Trim();
                // The display path keeps the user's text before the trailing separator is removed.
                this.m_cdFilesPathDisplay = form.InstDir;
                // Example: E:\kit\I3\distribution\ loses its final separator. The parents then
                // give E:\kit\I3 and E:\kit. Any level without a separator becomes an empty
                // string.
                if (form.InstDir.LastIndexOf(Path.DirectorySeparatorChar) == (form.InstDir.Length - 1))
                {
                    form.InstDir = form.InstDir.Substring(0, form.InstDir.Length - 1);
                }
                int index = form.InstDir.LastIndexOf(Path.DirectorySeparatorChar);
                if (index != -1)
                {
                    this.CdInstallationFilesPath = form.InstDir.Substring(0, index);
                }
                else
                {
                    this.CdInstallationFilesPath = "";
                }
                index = this.CdInstallationFilesPath.LastIndexOf(Path.DirectorySeparatorChar);
                if (index != -1)
                {
                    this.strServerURL = this.CdInstallationFilesPath.Substring(0, index);
                }
                else
                {
                    this.strServerURL = "";
                }
            }
        }

        /// <summary>
        /// Adds one item per node matched by strElement. Each item shows the text of the relative
        /// path strDisplay1, with "\" and the strDisplay2 text appended when that node exists; for
        /// example, srv1 and INST become srv1\INST. Nodes without strDisplay1 are skipped and clear
        /// the selection.
        /// </summary>
        public void FillComboFW(XmlDocument xDResponse, System.Windows.Forms.ComboBox Combo2Fill, string strElement, string strDisplay1, string strDisplay2)
        {
            Combo2Fill.Items.Clear();
            // BeginUpdate and EndUpdate stop the list from redrawing for each added item.
            Combo2Fill.BeginUpdate();
            // An empty or null display path falls back to strElement, which is then evaluated
            // relative to each matched node.
            if ((strDisplay1 == "") || (strDisplay1 == null))
            {
                strDisplay1 = strElement;
            }
            XmlNodeList list = xDResponse.SelectNodes(strElement);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].SelectSingleNode(strDisplay1) != null)
                {
                    if (((strDisplay2 != "") && (strDisplay2 != null)) && (list[i].SelectSingleNode(strDisplay2) != null))
                    {
                        Combo2Fill.Items.Add(list[i].SelectSingleNode(strDisplay1).InnerText + @"\" + list[i].SelectSingleNode(strDisplay2).InnerText);
                    }
                    else
                    {
                        Combo2Fill.Items.Add(list[i].SelectSingleNode(strDisplay1).InnerText);
                    }
                }
                else
                {
                    Combo2Fill.SelectedIndex = -1;
                }
            }
            Combo2Fill.EndUpdate();
        }

        /// <summary>
        /// Same filling rules as the ComboBox overload, for a PreciseCombo and without the
        /// BeginUpdate and EndUpdate calls.
        /// </summary>
        public void FillComboFW(XmlDocument xDResponse, PreciseCombo Combo2Fill, string strElement, string strDisplay1, string strDisplay2)
        {
            Combo2Fill.Items.Clear();
            if ((strDisplay1 == "") || (strDisplay1 == null))
            {
                strDisplay1 = strElement;
            }
            XmlNodeList list = xDResponse.SelectNodes(strElement);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].SelectSingleNode(strDisplay1) != null)
                {
                    if (((strDisplay2 != "") && (strDisplay2 != null)) && (list[i].SelectSingleNode(strDisplay2) != null))
                    {
                        Combo2Fill.Items.Add(list[i].SelectSingleNode(strDisplay1).InnerText + @"\" + list[i].SelectSingleNode(strDisplay2).InnerText);
                    }
                    else
                    {
                        Combo2Fill.Items.Add(list[i].SelectSingleNode(strDisplay1).InnerText);
                    }
                }
                else
                {
                    Combo2Fill.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Returns false, after logging, when anything in CreateSetupFileWrapped throws, including
        /// a missing template, missing nodes or I/O errors.
        /// </summary>
        public bool CreateSetupFile(string SaveFilePath)
        {
            try
            {
                this.CreateSetupFileWrapped(SaveFilePath);
                return true;
            }
            catch (Exception exception)
            {
                clsLogger.log("Failed in CreateSetupFile: " + exception.Message, clsLogger.LogLevels.Severe, exception);
                return false;
            }
        }

        /// <summary>
        /// Builds setup.xml in the given folder. The root is a setup element that holds the
        /// listener-ports template, an authentication block with mode, user, password and domain,
        /// then installation-name, tomcat-port, tomcat-shutdown-port, host-name and, when binding
        /// is on, bind-listener-address.
        /// </summary>
        public void CreateSetupFileWrapped(string SaveFilePath)
        {
            if (!Directory.Exists(SaveFilePath))
            {
                Directory.CreateDirectory(SaveFilePath);
            }
            SaveFilePath = SaveFilePath + Path.DirectorySeparatorChar + "setup.xml";
            XmlDocument doc = new XmlDocument();
            // A launch with server arguments reads the port template from the server URL; a media
            // run reads it from Installer\Shared\Util under the installation files path.
            if (this.m_openedInstallerFromJS)
            {
                string requestUri = this.strServerURL + @"/i3/Installer/shared/util/listener_ports.xml";
                clsUtils.LoadXmlFromUrl(requestUri, doc);
            }
            else
            {
                string path = string.Concat(new object[] { this.CdInstallationFilesPath, Path.DirectorySeparatorChar, "Installer", Path.DirectorySeparatorChar, "Shared", Path.DirectorySeparatorChar, "Util", Path.DirectorySeparatorChar, LISTENER_PORTS });
                string input = File.ReadAllText(path);
                doc.LoadXml(input);
            }
            // The first child of the IN element is replaced with a port element holding the chosen
            // listener port. Other children are kept.
            XmlNode portNode = doc.CreateNode("element", "port", "");
            portNode.InnerText = Convert.ToString(InstallParameters.PortListener);
            XmlNode inPortsNode = doc.SelectSingleNode("//listener-ports/ports/IN");
            inPortsNode.ReplaceChild(portNode, inPortsNode.FirstChild);
            // The document's first node is kept, replaced by a new setup element and then appended
            // under that element, so the template ends up nested inside setup.
            XmlNode listenerPortsNode = doc.FirstChild;
            XmlNode node = doc.CreateNode("element", "setup", "");
            doc.ReplaceChild(node, doc.FirstChild);
            doc.FirstChild.AppendChild(listenerPortsNode);
            XmlElement documentElement = doc.DocumentElement;
            node = doc.CreateNode("element", "authentication", "");
            documentElement.AppendChild(node);
            node = doc.CreateNode("element", "mode", "");
            XmlNode userNode = doc.CreateNode("element", "user", "");
            XmlNode passwordNode = doc.CreateNode("element", "password", "");
            XmlNode domainNode = doc.CreateNode("element", "domain", "");
            // Mode is "user" with the service user and domain, or "localsystem" with both left
            // empty.
            if (InstallParameters.IsServiceAuthentication())
            {
                node.InnerText = "user";
                userNode.InnerText = InstallParameters.ServiceAuthenticationUser;
                domainNode.InnerText = InstallParameters.ServiceAuthenticationDomain;
            }
            else
            {
                node.InnerText = "localsystem";
            }
            // The encrypted password is written in both modes, whatever the value of
            // ServiceAuthenticationClearPassword.
            passwordNode.InnerText = this.i3Encryption.encrypt(InstallParameters.ServiceAuthenticationClearPassword);
            // LastChild is the authentication element appended just before, so these four elements
            // go inside it; appending anything else to the root in between would misplace them.
            documentElement.LastChild.AppendChild(node);
            documentElement.LastChild.AppendChild(userNode);
            documentElement.LastChild.AppendChild(passwordNode);
            documentElement.LastChild.AppendChild(domainNode);
            node = doc.CreateNode("element", "installation-name", "");
            // installation-name is always written, and it stays empty unless a service suffix is
            // in use.
            if (InstallParameters.ServiceSuffixUse)
            {
                node.InnerText = InstallParameters.ServiceSuffix;
            }
            documentElement.AppendChild(node);
            node = doc.CreateNode("element", "tomcat-port", "");
            XmlNode shutdownPortNode = doc.CreateNode("element", "tomcat-shutdown-port", "");
            node.InnerText = Convert.ToString(InstallParameters.PortGui);
            shutdownPortNode.InnerText = Convert.ToString(InstallParameters.PortGuiControl);
            documentElement.AppendChild(node);
            documentElement.AppendChild(shutdownPortNode);
            node = doc.CreateNode("element", "host-name", "");
            node.InnerText = InstallParameters.FwServerName;
            documentElement.AppendChild(node);
            // The bind address element reuses the framework server name as its value.
            if (InstallParameters.BindAddress)
            {
                node = doc.CreateNode("element", "bind-listener-address", "");
                node.InnerText = InstallParameters.FwServerName;
                documentElement.AppendChild(node);
            }
            doc.PreserveWhitespace = true;
            doc.Save(SaveFilePath);
        }

        /// <summary>
        /// Returns true when the listener check fails. An existing BA listener only gives an
        /// information message. An existing I3FP listener gives information on a first install but
        /// is an error when a server is being added. With no listener, a port that accepts
        /// connections is an error unless binding to an address.
        /// </summary>
        public bool CheckListener(string hostName, string listenerPort, bool addServer, PreciseTextBox i3Dir)
        {
            bool failed = false;
            int result = 0;
            // A port that does not parse is passed on as 0.
            if (!int.TryParse(listenerPort, out result))
            {
                result = 0;
            }
            ListenerType listenerType = StepProgress.checkListenerStatus(hostName, result, i3Dir);
            if (listenerType == ListenerType.BA_LISTENER)
            {
                string message = clsResource.GetText(new string[] { "FWmessage19", hostName, listenerPort });
                clsLogger.log(message, clsLogger.LogLevels.Info);
                this.ShowInfoMsg(message);
            }
            else if (listenerType == ListenerType.I3FP_LISTENER)
            {
                string text;
                if (!addServer)
                {
                    text = clsResource.GetText(new string[] { "FWmessage2", hostName, listenerPort });
                    clsLogger.log(text, clsLogger.LogLevels.Info);
                    this.ShowInfoMsg(text);
                }
                else
                {
                    text = clsResource.GetText(new string[] { "FWmessage3", hostName, listenerPort });
                    clsLogger.log(text, clsLogger.LogLevels.Severe);
                    this.ShowErrorMsg(text);
                    failed = true;
                }
            }
            else
            {
                if (!InstallParameters.BindAddress && this.isPortBusy(hostName, listenerPort))
                {
                    // The resource text contains %server% and %port% placeholders, which are
                    // filled with the host and the port text.
                    string message = clsResource.GetText(new string[] { "17691" });
                    message = message.Replace("%server%", hostName).Replace("%port%", listenerPort);
                    clsLogger.log(message, clsLogger.LogLevels.Severe);
                    this.ShowErrorMsg(message);
                    failed = true;
                }
            }
            return failed;
        }

        /// <summary>
        /// Counts the port as busy only when a TCP connection to the first resolved address
        /// succeeds. A failed lookup, a parse error or a refused connection all return false.
        /// </summary>
        private bool isPortBusy(string hostName, string listenerPort)
        {
            try
            {
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(hostName);
                System.Net.IPEndPoint remoteEP = new System.Net.IPEndPoint(hostEntry.AddressList[0], int.Parse(listenerPort));
                System.Net.Sockets.Socket socket = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(remoteEP);
                socket.Close();
            }
            catch (Exception exception)
            {
                clsLogger.log("check port " + listenerPort + " for server: " + hostName + " had exception", clsLogger.LogLevels.Severe, exception);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the wizard's own protocol, server name and GUI port.
        /// </summary>
        public clsRequest GetRequest(string serviceId)
        {
            return this.GetRequest(serviceId, this.strProtocol, this.MI3ServerName, this.MI3GuiPort);
        }

        public clsRequest GetRequest(string serviceId, string protocol, string host, int port)
        {
            string url = protocol + "://" + host + ":" + port;
            string requestUri = url + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet";
            clsRequestMetaData requestMetaData = new clsRequestMetaData(serviceId, "330", "", "false");
            return new clsRequest(requestUri, requestMetaData);
        }

        /// <summary>
        /// Clears the shared Tomcat session id first, so the login starts a new session. It uses
        /// the admin user and password from the arguments or their defaults.
        /// </summary>
        public bool Login()
        {
            clsRequestMetaData.TomcatSessionID = null;
            this.m_request = this.GetRequest("in-infra");
            return this.Login(this.adminUser, this.adminPassEncrypted);
        }

        /// <summary>
        /// Same as the parameterless login, but against an explicitly given server, port and
        /// protocol.
        /// </summary>
        public bool Login(string hostName, int GuiPort, string user, string passEncrypted, string protocol)
        {
            clsRequestMetaData.TomcatSessionID = null;
            this.m_request = this.GetRequest("in-infra", protocol, hostName, GuiPort);
            return this.Login(user, passEncrypted);
        }

        /// <summary>
        /// Sends a login request built from the user and the encrypted password, then polls every
        /// 10 ms until the callback has run. It needs m_request to be set first, which only the
        /// public overloads do.
        /// </summary>
        private bool Login(string user, string passEncrypted)
        {
            this.bLoginRequestArrived = false;
            this.LoginFailed = true;
            string strRequest = "<root name='GUI'><request id='100' desc='user login'><user command='login'><username>" + user + "</username><password>" + passEncrypted + "</password></user></request></root>";
            this.m_request.SendRequest(strRequest, true, new clsRequest.RequestCallback(this.LoginRequestCallBack));
            while (!this.bLoginRequestArrived)
            {
                clsUtils.Sleep(10);
            }
            if (this.LoginFailed)
            {
                // On failure, the communication-in-progress display is turned off before
                // returning.
                base.DisplayCommunicationInProgress(false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The login counts as failed only when the response parses and has an error code other
        /// than "0". A response that cannot be parsed, or has no code, is treated as success and
        /// stores the session from the response header.
        /// </summary>
        private void LoginRequestCallBack(string strResponse)
        {
            try
            {
                try
                {
                    clsLogger.log("In Function LoginRequestCallBack: " + strResponse, clsLogger.LogLevels.Fine);
                    bool parsed = true;
                    XmlDocument document = new XmlDocument();
                    XmlNode errorCode = null;
                    try
                    {
                        document.LoadXml(strResponse);
                        errorCode = document.SelectSingleNode("//error/code");
                    }
                    catch (Exception)
                    {
                        parsed = false;
                    }
                    if (parsed && (errorCode != null) && (errorCode.InnerText != "0"))
                    {
                        string msg = clsResource.GetRes("FWmessage36");
                        this.ShowErrorMsg(msg);
                        clsLogger.log(msg, clsLogger.LogLevels.Severe);
                    }
                    else
                    {
                        this.LoginFailed = false;
                        clsRequestMetaData.setTomcatSession(this.m_request.GetResponseHeader);
                    }
                }
                catch (Exception exception)
                {
                    clsLogger.log("Failed in Function LoginRequestCallBack: " + exception.Message, clsLogger.LogLevels.Severe, exception);
                    string msg = clsResource.GetRes("FWmessage36");
                    this.ShowErrorMsg(msg);
                }
            }
            finally
            {
                this.bLoginRequestArrived = true;
            }
        }

        /// <summary>
        /// Builds a progress request to the servlet on the given server, then starts its session at
        /// once, so SessionID is filled when this returns.
        /// </summary>
        public void InitProgReq(string hostName, int TomcatPort, string msgcode, string protocol)
        {
            string url = protocol + "://" + hostName + ":" + TomcatPort;
            this.ProgressRequest = new clsProgressRequest(url + @"/i3/servlet/com.gardetec.gui.website.CommunicationServlet", new clsRequestMetaData(msgcode, "330", "", "false"), hostName);
            this.getSession();
        }

        /// <summary>
        /// StartSessionSynchronized blocks until the session exists; its id is then copied for
        /// later progress requests.
        /// </summary>
        private void getSession()
        {
            this.blnSetupRequestArrived = false;
            this.ProgressRequest.StartSessionSynchronized(this);
            this.SessionID = this.ProgressRequest.SessionId;
            this.blnSetupRequestArrived = true;
        }

        /// <summary>
        /// Sends a copy-staging-to-gui request for one file on a clone of ProgressRequest that uses
        /// a different service id. The original is kept in m_progressBackup and restored by the
        /// callback, or right here if sending throws.
        /// </summary>
        private void copyFilesFromi3StagingToTomcatStaging(string fileNameToCopy)
        {
            try
            {
                this.m_progressBackup = this.ProgressRequest;
                com.precise.shared.progressRequest.Request request = new com.precise.shared.progressRequest.Request("copy-staging-to-gui");
                request.AddParameter("file-name", fileNameToCopy);
                request.AddParameter("new-fw", "true");
                this.m_copyRequestArrived = false;
                this.m_copyFileSuccess = false;
                this.ProgressRequest = this.ProgressRequest.Clone();
                this.ProgressRequest.setServiceId("in-setup-simple");
                this.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.CopyCallBackFunc), this.SessionID, this.srcDistributionFolder, this, new clsProgressRequest.ProgressRequestCallback(this.CopyProgressCallBackFunc));
            }
            catch (Exception exception)
            {
                this.ProgressRequest = this.m_progressBackup;
                // Setting the arrival flag on failure ends the wait in GetPsinBAFile, with success
                // still false.
                this.m_copyRequestArrived = true;
                clsLogger.log(exception.Message, clsLogger.LogLevels.Severe, exception);
            }
        }

        /// <summary>
        /// Asks the server to copy a file to its GUI staging area, waits in 1 ms steps for the
        /// result, then downloads the file from /i3/distribution/staging/ into SaveFileDir. It
        /// returns true only when both the copy and the download finish without error.
        /// </summary>
        public bool GetPsinBAFile(string SaveFileDir, string fileNameToCopy, bool pCallFromStepProgress)
        {
            bool fileSaved = false;
            this.m_callFromStepProgress = pCallFromStepProgress;
            clsLogger.log("In Function GetPsinBAFile: " + SaveFileDir, clsLogger.LogLevels.Fine);
            try
            {
                this.copyFilesFromi3StagingToTomcatStaging(fileNameToCopy);
                while (!this.m_copyRequestArrived)
                {
                    clsUtils.Sleep(1);
                }
                if (this.m_copyFileSuccess)
                {
                    string URLpath = this.strProtocol + "://" + this.MI3ServerName + ":" + this.MI3GuiPort + "/i3/distribution/staging/";
                    com.precise.server.APM_Wizard.downloadFile(SaveFileDir, fileNameToCopy, URLpath);
                    // The saved-file message is shown only when the call does not come from
                    // StepProgress, which reports progress on its own bar.
                    if (!this.m_callFromStepProgress)
                    {
                        com.precise.server.APM_Wizard.ShowBaSavedMessage(SaveFileDir, fileNameToCopy, this);
                    }
                    fileSaved = true;
                }
            }
            catch (Exception exception)
            {
                fileSaved = false;
                string errorMessage = clsResource.GetText(new string[] { "FWmessage1", fileNameToCopy });
                this.ShowErrorMsg(errorMessage);
                clsLogger.log(errorMessage + ": " + exception.Message, clsLogger.LogLevels.Severe, exception);
            }
            return fileSaved;
        }

        /// <summary>
        /// Passes progress text to the ProgressBar1 control of StepProgress, and only when the copy
        /// was started from that step.
        /// </summary>
        private void CopyProgressCallBackFunc(string strResponse)
        {
            if (this.m_callFromStepProgress)
            {
                com.precise.shared.I3ProgressNotifier.I3ProgressNotifier control = (com.precise.shared.I3ProgressNotifier.I3ProgressNotifier) base.GetStep("StepProgress").Controls["ProgressBar1"];
                control.UpdateProgress(strResponse, 0);
            }
        }

        /// <summary>
        /// Restores the progress request saved before the copy. Only RESPONSE_OK marks success. An
        /// error response also enables Back again, and any other state leaves success false.
        /// </summary>
        private void CopyCallBackFunc(string strResponse)
        {
            this.m_copyRequestArrived = true;
            this.ProgressRequest = this.m_progressBackup;
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.m_copyFileSuccess = true;
            }
            else if (state == clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR)
            {
                clsLogger.log("Copy to staging failed.", clsLogger.LogLevels.Severe);
                this.BackEnabled = true;
            }
        }

        /// <summary>
        /// For media runs only, reads the first line of brand.txt in the distribution folder. It
        /// updates the BRAND resource when that exists, or adds a tBRAND element otherwise. Errors
        /// are logged as warnings.
        /// </summary>
        public void AddBrandRes()
        {
            try
            {
                if (!this.m_openedInstallerFromJS)
                {
                    string path = this.CdInstallationFilesPath + Path.DirectorySeparatorChar + "distribution";
                    string brandFile = path + Path.DirectorySeparatorChar + "brand.txt";
                    if (File.Exists(brandFile))
                    {
                        XmlDocument document = new XmlDocument();
                        string text = "";
                        using (StreamReader reader = File.OpenText(brandFile))
                        {
                            text = reader.ReadLine();
                            reader.Close();
                        }
                        if (clsResource.ResExists("BRAND"))
                        {
                            clsResource.UpdateNode("BRAND", text);
                        }
                        else
                        {
                            XmlNode node = document.CreateNode("element", "tBRAND", "");
                            node.InnerText = text;
                            clsResource.AddNode(node);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                clsLogger.log("Unable to add or update Brand node to resource file: " + exception.Message, clsLogger.LogLevels.Warning, exception);
            }
        }

        /// <summary>
        /// Asks the server for free disk space and compares it with the required-fw-disk-space
        /// parameter. It returns false after showing a message on an error code, too little space,
        /// or any parsing problem.
        /// </summary>
        public bool CheckDiskSpace(string I3ServerName, int ServerPort)
        {
            string BACommandName = "in-file-space";
            string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + "<main>" + Environment.NewLine + @"<file-name>.</file-name>" + Environment.NewLine + "</main>";
            string url = this.setBAConnection(I3ServerName, ServerPort, string.Empty, BACommandName, strRequest);
            this.m_requestArrived = false;
            clsRequestMetaData requestMetaData = new clsRequestMetaData(BACommandName, "330", "", "");
            clsRequest request = new clsRequest(url, requestMetaData);
            // The callback only sets m_requestArrived; the response text is read from the request
            // object after the wait.
            request.SendRequest(strRequest, true, new clsRequest.RequestCallback(this.RequestCallBack));
            while (!this.m_requestArrived)
            {
                clsUtils.Sleep(1);
            }
            XmlDocument document = new XmlDocument();
            string responseString = request.Response;
            // Text from the LiStEnEr marker onward is cut off before parsing, but only when the
            // marker appears after position 0.
            int index = responseString.IndexOf("LiStEnEr");
            if (index > 0)
            {
                responseString = request.Response.ToString().Substring(0, index);
            }
            try
            {
                document.LoadXml(responseString);
                XmlNode node = document.SelectSingleNode("//error/code");
                if ((node != null) && (node.InnerText != "0"))
                {
                    string msg = clsResource.GetPercentRes(document.DocumentElement.FirstChild);
                    this.ShowErrorMsg(msg);
                    return false;
                }
                XmlNode availableNode = document.SelectSingleNode("//disk-space/available");
                // The available value is multiplied by 1024; for example, 500000 becomes 512000000
                // before the comparison. A missing node throws and leads to false.
                long freeSpace = Convert.ToInt64(availableNode.InnerText) * 1024L;
                clsLogger.log("FILE_SPACE = " + freeSpace, clsLogger.LogLevels.Info);
                long parameterLong = FwParameters.getInstance().getParameterLong("required-fw-disk-space");
                if (freeSpace < parameterLong)
                {
                    clsLogger.log("verify folder failed - no enough space", clsLogger.LogLevels.Warning);
                    UiMessage message = new UiMessage("FWInstallationFolderMessage2");
                    message.SetParameter("free", UiByteSize.getText(freeSpace));
                    message.SetParameter("required", UiByteSize.getText(parameterLong));
                    clsMessage.ShowError(message, this);
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                clsLogger.log("fail in function CheckDiskSpace description: " + exception.Message, clsLogger.LogLevels.Severe, exception);
                return false;
            }
        }

        /// <summary>
        /// Sends the GUI and shutdown ports to the server for checking. The result is true only
        /// when the response parses and carries no error code other than "0"; an error code shows
        /// the server's localized message.
        /// </summary>
        public bool guiPortsValidation(string I3ServerName, int ServerPort, int tomcatPort, int shutDownPort)
        {
            bool valid = false;
            string BACommandName = "in-gui-ports-validation";
            string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + "<root><gui-port>" + tomcatPort + "</gui-port><gui-shutdown-port>" + shutDownPort + "</gui-shutdown-port></root>";
            string url = this.setBAConnection(I3ServerName, ServerPort, string.Empty, BACommandName, strRequest);
            this.m_requestArrived = false;
            clsRequestMetaData requestMetaData = new clsRequestMetaData(BACommandName, "330", "", "");
            clsRequest request = new clsRequest(url, requestMetaData);
            request.SendRequest(strRequest, true, new clsRequest.RequestCallback(this.RequestCallBack));
            while (!this.m_requestArrived)
            {
                clsUtils.Sleep(1);
            }
            XmlDocument doc = new XmlDocument();
            string responseString = request.Response;
            int index = responseString.IndexOf("LiStEnEr");
            if (index > 0)
            {
                responseString = request.Response.ToString().Substring(0, index);
            }
            try
            {
                doc.LoadXml(responseString);
                XmlNode node = doc.SelectSingleNode("//error/code");
                if ((node != null) && (node.InnerText != "0"))
                {
                    valid = false;
                    string msg = clsResource.GetPercentRes(doc.DocumentElement.FirstChild);
                    this.ShowErrorMsg(msg);
                    return valid;
                }
                valid = true;
            }
            catch (Exception exception)
            {
                clsLogger.log("fail in function guiPortsValidation description: " + exception.Message, clsLogger.LogLevels.Severe, exception);
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Marks arrival only, for both CheckDiskSpace and guiPortsValidation.
        /// </summary>
        private void RequestCallBack(string strResponse)
        {
            this.m_requestArrived = true;
        }

        private string setBAConnection(string I3ServerName, int ServerPort, string Target, string strMessageCode, string strRequest)
        {
            string clientIP = this.localIPAddress[0].ToString();
            string url = string.Concat(new object[] { "http://", I3ServerName, ":", ServerPort, "/precise/server?MSGCODE=", strMessageCode, "&TARGET=", Target, "&COMPRESS=false&CRYPT=false&XMLLEN=", strRequest.Length, "&CLIENT_IP=", clientIP, "&CLIENT_PRODUCT=GUI&APPVER=1" });
            return url;
        }

        /// <summary>
        /// Shows a modal error dialog with a single localized OK button. The ListView only carries
        /// the button text and key pairs.
        /// </summary>
        public void ShowErrorMsg(string strMessage)
        {
            clsMessage message = new clsMessage();
            string text = clsResource.GetRes("OK");
            ListView buttons = new ListView();
            buttons.Items.Add(text, "Ok");
            message.Show(strMessage, this.Text, buttons, MessageBoxExIcon.Error, this);
        }

        /// <summary>
        /// Same as ShowErrorMsg, but with the information icon.
        /// </summary>
        public void ShowInfoMsg(string strMessage)
        {
            clsMessage message = new clsMessage();
            string text = clsResource.GetRes("OK");
            ListView buttons = new ListView();
            buttons.Items.Add(text, "Ok");
            message.Show(strMessage, this.Text, buttons, MessageBoxExIcon.Information, this);
        }

        /// <summary>
        /// Returns false only when the dialog reports the No button key; any other result counts as
        /// Yes.
        /// </summary>
        public bool ShowYesNoErrorMsg(string strMessage)
        {
            clsMessage message = new clsMessage();
            ListView buttons = new ListView();
            string itemText = clsResource.GetRes("YES");
            buttons.Items.Add(itemText, "btnY");
            itemText = clsResource.GetRes("NO");
            buttons.Items.Add(itemText, "btnN");
            string text = message.Show(strMessage, this.Text, buttons, MessageBoxExIcon.Error, this);
            if (text == "btnN")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores srcDistributionFolder for this host and port. checkCDFilesPath reads a path back
        /// through clsUtils.getCdDistributionPath with the same host and port arguments and an
        /// empty last argument. Failures are logged as warnings only.
        /// </summary>
        public void SaveCdFilesPath(string hostName, int GuiPort)
        {
            try
            {
                clsUtils.saveCdDistributionPath(hostName, GuiPort, this.srcDistributionFolder, "");
            }
            catch (Exception exception)
            {
                clsLogger.log("Failed saving CD Files Path File: " + exception.Message, clsLogger.LogLevels.Warning, exception);
            }
        }

        protected override void help_Click(object sender, EventArgs e)
        {
            base.OpenHelp("framework_");
        }

        /// <summary>
        /// Disposes the designer container, when one exists, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default first step to StepWelcomeLicense, which APM_Wizard_LoadSteps changes
        /// for runs not from media. It also sets the title resource key that the constructor
        /// translates, and hooks the step registration to the LoadSteps event.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.ClientSize = new Size(830, 716);
            this.FirstStepName = "StepWelcomeLicense";
            base.Name = "APM_Wizard";
            this.Text = "~TopTitle";
            base.LoadSteps += new EventHandler(this.APM_Wizard_LoadSteps);
            base.ResumeLayout(false);
        }
    }
}
