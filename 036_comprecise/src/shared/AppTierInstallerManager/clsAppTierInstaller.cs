/*
 * Entry point of a setup client that reads its mode, server address and session from the command
 * line, opens a server session, and shows the matching form or wizard. Main parses the arguments
 * into static fields, shows a splash screen, and calls launch. launch builds the server URL and
 * requestors, then getSession starts a session and dispatches on m_mode to a handler. Most
 * handlers run on their own GUI thread and close the shared splash before showing their modal
 * form. Uninstall and setup-edit modes first exchange requests with the server and open the wizard
 * from the callbacks. ComHelper adds or removes a registry category key when the type is
 * registered or unregistered for COM.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using com.precise.shared;
using com.precise.shared.encryption;
using com.precise.shared.message;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;

using com.precise.shared.utils;
using com.precise.shared.resource;
using DevExpress.XtraEditors;

using com.precise.shared.Shared;
using System.Threading;

using com.precise.applications;

using com.precise.shared.clsRequest;
using com.precise.shared.clsSplashScreen;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;


namespace com.precise.shared.AppTierInstallerManager
{
    public class clsAppTierInstaller
    {
        /// <summary>
        /// Writes or deletes the category key under the COM class entry for a type. Any exception
        /// is written to debug output and never leaves these methods.
        /// </summary>
        public class ComHelper
        {
            // component category ids (CATIDs)
            private static String CATID_SafeForScripting = "7DD95801-9882-11CF-9FA9-00AA006C42C4";

            public static void RegisterSafeForScripting(Type t)
            {
                try
                {
                    // Type.GUID.ToString() yields the GUID without braces, so the braces are added
                    // around it and around the category id. CreateSubKey creates any missing keys
                    // along the path.
                    RegistryKey rk = Registry.ClassesRoot;
                    // //HKEY_CLASSES_ROOT\CLSID\{clsid}
                    //    \Implemented Categories
                    //       \{CATID_SafeForScripting}
                    RegistryKey key = rk.CreateSubKey(
                        "CLSID\\{" + t.GUID.ToString() +
                        "}\\Implemented Categories\\{" +
                        CATID_SafeForScripting + "}");
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("Error in RegisterSafeForScriptin: " + e.Message);
                }
            }

            public static void UnregisterSafeForScripting(Type t)
            {
                try
                {
                    // Deletes only the innermost category key; the CLSID and Implemented
                    // Categories keys stay. A missing key throws, and that exception is caught
                    // below.
                    RegistryKey rk = Registry.ClassesRoot;
                    // HKEY_CLASSES_ROOT\CLSID\{clsid}
                    //    \Implemented Categories
                    //       \{CATID_SafeForScripting}
                    rk.DeleteSubKey("CLSID\\{" +
                    t.GUID.ToString() +
                    "}\\Implemented Categories\\{" +
                    CATID_SafeForScripting + "}");
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("Error in UnregisterSafeForScripting: " + e.Message);
                }
            }
        }
        /// <summary>
        /// Runs during COM registration of the assembly, with the type being registered.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            ComHelper.RegisterSafeForScripting(t);
        }
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            ComHelper.UnregisterSafeForScripting(t);
        }

        /// <summary>
        /// Compared with the mode argument after splitCommandLineParameter. A value that matches
        /// none of these, such as "uninstall" or any unknown string, makes getSession go to
        /// sendSetupHandler.
        /// </summary>
        private const string	MODE_INSTALL                = "install";
        private const string	MODE_UNINSTALL              = "uninstall";
        private const string	MODE_UPDATE                 = "update";
        private const string    MODE_APPLICATION_INSTALL    = "application-install";
        private const string    MODE_APPLICATION_EDIT       = "application-edit";
        private const string    MODE_REGISTRY_EDITOR        = "registry-editor";

        /// <summary>
        /// The cluster modes are also passed to MainClusterForm as the mode string.
        /// </summary>
        public const string     MODE_CLUSTER_INSTALL = "cluster-install";
        public const string     MODE_CLUSTER_UNINSTALL = "cluster-uninstall";
        public const string     MODE_CLUSTER_EDIT = "cluster-edit";
        public const string     MODE_CLUSTER_ADVANCED_EDIT = "cluster-advanced-edit";

        public const string     PARAMETER_HISTORICAL_DATA_SUPPORTED = "historical-data-supported";

        private string	            strServerURL;
        /// <summary>
        /// Requestor for the "in-setup-progress" service. It is cloned for the SDK and cluster
        /// services, and it holds the session id that getSession stores in m_sessionSetup.
        /// </summary>
        private clsProgressRequest  m_requestor;
        private clsProgressRequest  progReqSDK;
        private string	            m_sessionSetup;
        /// <summary>
        /// The static fields are filled by splitCommandLineArray or DebugArguments in Main, before
        /// any instance of this class is created.
        /// </summary>
        private static string	        m_sessionTomcat;
	    private static string           strLanguage;
        private static bool		        blnSSL;
        private static string           m_sessionTree = "";
        private static string           strHost;
        private static string	        strProtocol                 = "http";
        private static string	        m_mode                      = "";
        private static string	        m_entityId                  = "";
        private static string	        m_technologyCode            = "";
        private static string           m_sdkAgentType              = "";
        private static string           m_sdkTechnologyDisplay      = "";
        private static bool             m_isCluster                 = false;
        private static bool             m_isHistoricalDataSupport   = false;
        private static int		        Port                        = 0;

        /// <summary>
        /// Shared splash. ShowTeaDialog closes it and replaces it with a new one; the Disposed
        /// handler in Main is attached only to the first splash.
        /// </summary>
        private static Splash           m_splash         = null;
        /// <summary>
        /// Set once, after Main's message loop returns, and never reset. The Mono path of
        /// openWizardInNewThread waits on it before showing the wizard.
        /// </summary>
        private static readonly ManualResetEvent m_mainLoopEnded = new ManualResetEvent(false);
        private com.precise.shared.I3BaseApptierWizard.clsBaseApptierWizard m_wizard       = null;

        private static clsRequest.clsRequest m_requestorLogin  = null;
        
        /// <summary>
        /// The arguments are logged one per line. Framework installs are handed off before any
        /// skin, splash or parsing work is done.
        /// </summary>
        [STAThreadAttribute]
        private static void Main(String[] args)
        {
            String sOut = "";
            foreach (String sParam in args)
            {
                sOut += sParam + "\n";
            }
            clsLogger.log("started with args:\n" + sOut, clsLogger.LogLevels.Config);
            // No code here posts to a synchronization context. Under Mono the HTTP client can hand an answer to the
            // WinForms one of a thread that sent an earlier request; this thread stops taking messages once the splash
            // closes (below), and such an answer was never read.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;

            // The framework installer ends the program when MainFramework returns.
            if (isFrameworkInstaller(args))
            {
                com.precise.framework.Program.MainFramework(args);
                return;
            }
             
            try
            {
                // The custom skin is registered and selected before any form exists, so the splash
                // and later forms use it.
                DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.PreciseSkinProject).Assembly);
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "PreciseSkin";

                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                m_splash = new Splash();
                m_splash.ShowSplash();
                // The forms run on threads of their own: once they close the splash, this thread's loop ends, so that
                // one thread only takes the window messages (Mono's X11 driver fails when two threads do). Its Dispose:
                // Mono ignores the Close of a form a modal dialog has disabled, as the wizard's does the splash.
                m_splash.Disposed += delegate { System.Windows.Forms.Application.ExitThread(); };

                // Parsing runs after the splash is already visible. In debug mode it also sends
                // the login request.
                splitCommandLineArray(args);

                // launch returns once getSession has dispatched. Most handlers then continue on
                // their own GUI threads while this thread enters the message loop below.
                clsAppTierInstaller m = new clsAppTierInstaller();
                m.launch();
                // Runs a message loop with no main form until the splash closes. The process ends only
                // through closeApplication (Environment.Exit) or Application.Exit.
                System.Windows.Forms.Application.Run();
                m_mainLoopEnded.Set();
            }
            catch (Exception e)
            {
                // Any exception during start-up is logged as severe and the process exits with
                // code 1.
                clsLogger.log("error in Apptier manager", clsLogger.LogLevels.Severe, e);
                closeApplication();
            }
        }

        /// <summary>
        /// Returns false only when args[0] is "debug", or when it starts with "-APMInstall%" but
        /// not with "-APMInstall%Framework". Empty args, the Framework prefix, and any other first
        /// argument all return true.
        /// </summary>
        private static bool isFrameworkInstaller(String[] args)
        {
            if (args.Length > 0)
            {
                if (args[0] == "debug")
                {
                    return false;
                }
                else
                {
                    if (args[0].StartsWith("-APMInstall%Framework"))
                    {
                        return true;
                    }
                    else
                    {
                        if (args[0].StartsWith("-APMInstall%"))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Everything here runs in one try block, so a failure in resource loading, in requestor
        /// setup, or in starting the session all lead to the same error message and exit.
        /// </summary>
        public void launch()
        {
            clsRequest.clsRequestMetaData.clsRequestMetaData oReqHeader;

            try
            {
                // strProtocol keeps "http" unless the SSL argument was exactly "true".
                if (blnSSL == true)
                {
                    strProtocol = "https";
                }

                strServerURL = strProtocol + Uri.SchemeDelimiter + strHost + ":" + Port;

                InitializeResource();

                // The Tomcat session id is stored in the shared metadata before the requestor is
                // built from it.
                clsRequest.clsRequestMetaData.clsRequestMetaData.TomcatSessionID = m_sessionTomcat;
                oReqHeader = new clsRequest.clsRequestMetaData.clsRequestMetaData("in-setup-progress", "330", "", "false");
                m_requestor = new clsProgressRequest(strServerURL + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet", oReqHeader, strHost);
                m_requestor.Protocol = strProtocol;
                m_requestor.Host = strHost;
                m_requestor.Port = Port;

                // The SDK requestor is a clone with its own service id, so changing it leaves
                // m_requestor on "in-setup-progress".
                progReqSDK = m_requestor.Clone();
                progReqSDK.setServiceId("in-sdk");
                progReqSDK.Host		= strHost;
                progReqSDK.Port		= Port;
                progReqSDK.Protocol	= strProtocol;
                getSession();
            }
            catch (Exception exc)
            {
                clsLogger.log("Cannot initialize communication with the server", clsLogger.LogLevels.Warning, exc);
                clsMessage OErrMsg = new clsMessage();
                ListView lv = new ListView();
                lv.Items.Add("OK", "btnOK");
                // The message box offers a single OK button, built from a ListView item; the
                // program exits after it.
                OErrMsg.Show("Cannot initialize communication with the server", "Installer", lv, MessageBoxExIcon.Error, (Form)null);
                closeApplication();
            }
        }

        /// <summary>
        /// Every caller ends the process with exit code 1, whether it reached this point through an
        /// error or through the normal end of a session.
        /// </summary>
        private static void closeApplication()
        {
            Environment.Exit(1);
        }

        /// <summary>
        /// The process exits only when ParallelPing.End calls back into callbackParallelEnd.
        /// </summary>
        private void sendEndSessionAndCloseApplication()
        {
            ParallelPing pp = new ParallelPing(m_requestor, null);
            pp.End(new ParallelPing.ParallelEndCallback(callbackParallelEnd));
        }

        private void callbackParallelEnd()
        {
            closeApplication();
        }

        /// <summary>
        /// Non-debug arguments arrive as prefix%value pairs, and only the part after the first '%'
        /// is kept. Debug arguments are used as they are.
        /// </summary>
        private static void splitCommandLineArray(String[] Args)
        {
            if (Args.Length > 0 && Args[0] == "debug")
            {
                DebugArguments(Args);
            }
            else
            {
                // k starts at 1, so args[0] (the mode marker checked by isFrameworkInstaller) is
                // skipped. For "install" the order is: mode, host, port, technology, entity id,
                // language, Tomcat session, SSL, session tree, which needs ten arguments in all.
                int k=1;
                m_mode		    = splitCommandLineParameter(Args[k++]);
                strHost		    = splitCommandLineParameter(Args[k++]);
                Port		    = Convert.ToInt32(splitCommandLineParameter(Args[k++]));

                // update, registry-editor and application-install read neither the technology nor
                // the entity id. application-edit reads only the entity id. Every other mode reads
                // both.
                if (m_mode != MODE_UPDATE && m_mode != MODE_REGISTRY_EDITOR && m_mode != MODE_APPLICATION_INSTALL)
                {   
                    if (m_mode != MODE_APPLICATION_EDIT)
                    {
                        m_technologyCode = splitCommandLineParameter(Args[k++]);
                    }
                    // A missing argument makes the index go past the end of Args and throws. That
                    // exception reaches Main's catch, which logs it and exits.
                    m_entityId = splitCommandLineParameter(Args[k++]);
                }
                strLanguage     = splitCommandLineParameter(Args[k++]);
                m_sessionTomcat = splitCommandLineParameter(Args[k++]);
                blnSSL          = (splitCommandLineParameter(Args[k++]) == "true");
                m_sessionTree   = splitCommandLineParameter(Args[k++]);
            }
        }
        /// <summary>
        /// Same order as the normal form but with no '%' prefixes and no Tomcat session argument.
        /// The session comes from the login that SendLogin sends instead, and the session tree is
        /// empty.
        /// </summary>
        private static void DebugArguments(String[] Args)
        {
            int k = 1;
            m_mode = Args[k++];
            strHost = Args[k++];
            Port = Convert.ToInt32(Args[k++]);

            if (m_mode != MODE_UPDATE && m_mode != MODE_REGISTRY_EDITOR && m_mode != MODE_APPLICATION_INSTALL)
            {
                if (m_mode != MODE_APPLICATION_EDIT)
                {
                    m_technologyCode = Args[k++];
                }
                m_entityId = Args[k++];
            }
            strLanguage = Args[k++];
            blnSSL = (Args[k++] == "true");
            m_sessionTree = "";

            SendLogin();
        }
        /// <summary>
        /// Builds its own URL with the same protocol, host and port rules as launch. It sends a
        /// user-login query with the password encrypted by EncryptionMethodI3Internal, and
        /// LoginRequestCallBack handles the reply.
        /// </summary>
        private static void SendLogin()
        {
            string sUsername = "admin";
            string sPassword = "admin";            
            sPassword = (new EncryptionMethodI3Internal()).encrypt(sPassword);

            string sQuery = "<root name='GUI'><request id='100' desc='user login'><user command='login'><username>" + sUsername + "</username><password>" + sPassword + "</password></user></request></root>"; 
            string protocol = "http";
            if(blnSSL==true)
            {
                protocol = "https";
            }
            string URL  = protocol + Uri.SchemeDelimiter + strHost + ":" + Port + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet";
            clsRequest.clsRequestMetaData.clsRequestMetaData oReqHeader = new clsRequest.clsRequestMetaData.clsRequestMetaData("in-infra", "330", "", "false");
            m_requestorLogin = new clsRequest.clsRequest(URL, oReqHeader);
            m_requestorLogin.SendRequest(sQuery, false, (Form)null, new clsRequest.clsRequest.RequestCallback( LoginRequestCallBack));
        }
        
        /// <summary>
        /// A failed login ends the message loop that Main starts; Application.Exit does not return early
        /// here, so the session header is read even then.
        /// </summary>
        private static void LoginRequestCallBack(string response)
        {
            if(clsMessage.ShowErrorIfRequired(response, null))
            {
                System.Windows.Forms.Application.Exit();
            }
            clsRequest.clsRequestMetaData.clsRequestMetaData.setTomcatSession(m_requestorLogin.GetResponseHeader);
            m_sessionTomcat = clsRequest.clsRequestMetaData.clsRequestMetaData.TomcatSessionID;
        }
        /// <summary>
        /// Splits the XML document's inner text on single spaces, so consecutive spaces produce
        /// empty entries.
        /// </summary>
        private static string [] loadParametersFile(string strPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(strPath);
            string xmlString = xmlDocument.InnerText;

            string [] Params = xmlString.Split(' ');
            return Params;
        }

        /// <summary>
        /// Keeps the text after the first '%'. Example: "x%install" gives "install". With no '%',
        /// IndexOf returns -1, the start becomes 0, and the whole string is returned.
        /// </summary>
        private static string splitCommandLineParameter(string strParameter)
        {
            strParameter = strParameter.Substring(strParameter.IndexOf("%") + 1);
            return strParameter;
        }

        /// <summary>
        /// The factory chooses the install class from the technology code, agent type and SDK
        /// display. The wizard is built for a non-cluster, non-advanced instance.
        /// </summary>
        private void OpenWizard()
        {   
            applications.steps.technology.AbstractApplicationInstallTechnology app =
                applications.steps.technology.ApplicationInstallTechnologyFactory.GetApplicationInstall(m_technologyCode,
                m_sdkAgentType, m_sdkTechnologyDisplay);
            m_wizard = app.getWizard(m_requestor, m_sessionSetup, m_entityId, strServerURL, null, false, false);
            openWizardInNewThread();
        }
        /// <summary>
        /// Outside Mono, waits a fixed 5000 ms before closing the splash so the wizard has time to appear first.
        /// This delay blocks the calling thread.
        /// </summary>
        private void openWizardInNewThread()
        {
            // Mono's X11 driver takes the window events of every thread from one queue and fails when two threads' loops
            // take them: there the splash closes, and Main's loop with it, before the wizard shows (its thread, started
            // first, keeps the program running once Main returns).
            if (Type.GetType("Mono.Runtime") != null)
            {
                // The wizard thread waits until CloseSplash has been called and until Main's loop
                // has ended. Because m_mainLoopEnded is never reset, the second wait returns at
                // once if the loop has already finished.
                ManualResetEvent splashClosed = new ManualResetEvent(false);
                ThreadUtil.GuiThreadStart(delegate { splashClosed.WaitOne(); m_mainLoopEnded.WaitOne(); startThread(); });
                m_splash.CloseSplash();
                splashClosed.Set();
                return;
            }
            ThreadUtil.GuiThreadStart(new ThreadStart(startThread));
            utils.clsUtils.Sleep(5000);
            m_splash.CloseSplash();
        }
        /// <summary>
        /// The modal wizard keeps this thread alive. A failure while it runs is logged and ends the
        /// process.
        /// </summary>
        private void startThread()
        {
            try
            {
                m_wizard.ShowDialog();
            }
            catch (System.Exception e)
            {
                clsLogger.log("error in Apptier manager", clsLogger.LogLevels.Severe, e);
                closeApplication();
            }
        }
        /// <summary>
        /// Used for modes that getSession does not match. "uninstall" starts the installer in
        /// UNINSTALL mode; every other such mode starts it in EDIT mode. agent-type is requested as
        /// a required field in the reply.
        /// </summary>
        private void sendSetupHandler()
        {
            SetupRequest.SetupMode mode;
            if (m_mode == MODE_UNINSTALL)
            {
                mode = SetupRequest.SetupMode.UNINSTALL;
            }
            else
            {
                mode = SetupRequest.SetupMode.EDIT;
            }
            SetupRequest req = SetupRequest.GetStartInstallerRequest(mode, m_technologyCode);
            req.AddParameter("instance-id", m_entityId);
            req.AddRequiredField("agent-type");
            m_requestor.SendProgressRequest(req.GetData(), true, 
                new clsRequest.clsRequest.RequestCallback(SetupHandlerCallBackFunc), m_sessionSetup, "", (Form)null);
        }

        /// <summary>
        /// A reply that is not OK ends the process. For uninstall, a second request asks whether
        /// historical data is supported. For other modes, the returned agent type, when present and
        /// non-empty, replaces m_sdkAgentType before the wizard opens.
        /// </summary>
        private void SetupHandlerCallBackFunc(String strResponse)
        {
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                if (m_mode == MODE_UNINSTALL)
                {
                    SetupRequest req = new SetupRequest("apptier-uninstall");
                    req.AddParameter("instance-id", m_entityId);
                    req.AddParameterSetupMode(SetupRequest.SetupMode.UNINSTALL);
                    req.AddRequiredField(PARAMETER_HISTORICAL_DATA_SUPPORTED);
                    m_requestor.SendProgressRequest(req.GetData(), true,
                    new clsRequest.clsRequest.RequestCallback(HistoricalDataSupportCallBackFunc), m_sessionSetup, "", (Form)null);
                }
                else
                {
                    XmlDocument xNode = new XmlDocument();
                    xNode.LoadXml(strResponse);

                    XmlNode agentTypeNode = xNode.SelectSingleNode("//row/agent-type");
                    if (agentTypeNode != null && agentTypeNode.InnerText != "")
                    {
                        m_sdkAgentType = agentTypeNode.InnerText;
                    }
                    OpenWizard();
                }
            }
            else
            {
                closeApplication();
            }
        }

        /// <summary>
        /// A failed reply ends the server session first and exits once that finishes.
        /// </summary>
        private void HistoricalDataSupportCallBackFunc(String strResponse)
        {

            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                sendEndSessionAndCloseApplication();                
            }
            else 
            {
                XmlDocument xNode = new XmlDocument();
                xNode.LoadXml(strResponse);

                // If the node is missing, InnerText throws on null. bool.Parse accepts only "True"
                // or "False", in any letter case, and throws on anything else.
                string historicalDataSupportValue = xNode.SelectSingleNode("//historical-data-supported/selected/rowset/row/historical-data-supported").InnerText;

                m_isHistoricalDataSupport = bool.Parse(historicalDataSupportValue);

                // An uninstall started this way is always treated as non-cluster; handleCluster
                // sets true for cluster uninstalls.
                m_isCluster = false;
                OpenUninstallWizardThread();

            }
        }
        /// <summary>
        /// Starts a GUI thread that builds the uninstall wizard. openWizardInNewThread then starts
        /// a further thread that shows it.
        /// </summary>
        private void OpenUninstallWizardThread()
        {
            ThreadUtil.GuiThreadStart(new ThreadStart(OpenUninstallWizard));
        }
        private void OpenUninstallWizard()
        {                        
            m_wizard = new com.precise.apptiers.uninstall.APM_Wizard(m_requestor, m_sessionSetup, m_entityId, strServerURL, null, m_isCluster, m_isHistoricalDataSupport);
            openWizardInNewThread();
          
        }

        /// <summary>
        /// The session is started synchronously, so m_sessionSetup is ready before any handler
        /// runs. Each handler except sendSetupHandler runs on a new GUI thread; sendSetupHandler
        /// runs on the calling thread.
        /// </summary>
        private void getSession()
        {
            m_requestor.StartSessionSynchronized(null);
            m_sessionSetup = m_requestor.SessionId;
            if (m_mode == MODE_INSTALL)
            {
                ThreadUtil.GuiThreadStart(new ThreadStart(handleInstall));
            }
            else if (m_mode == MODE_CLUSTER_INSTALL || m_mode == MODE_CLUSTER_UNINSTALL ||
                m_mode == MODE_CLUSTER_EDIT || m_mode == MODE_CLUSTER_ADVANCED_EDIT)
            {
                ThreadUtil.GuiThreadStart(new ThreadStart(handleCluster));
            }
            else if (m_mode == MODE_UPDATE)
            {
                ThreadUtil.GuiThreadStart(new ThreadStart(handleUpdate));
            }
            else if (m_mode == MODE_REGISTRY_EDITOR)
            {
                ThreadUtil.GuiThreadStart(new ThreadStart(handleRegistryEditor));
            }
            else if (m_mode == MODE_APPLICATION_INSTALL || m_mode == MODE_APPLICATION_EDIT)
            {
                ThreadUtil.GuiThreadStart(new ThreadStart(handleApplications));
            }
            else
            {
                sendSetupHandler();
            }
        }

        /// <summary>
        /// The splash is closed while the modal definition dialog is up and is shown again
        /// afterwards. The technology, agent type and SDK display are copied from the dialog before
        /// it is disposed. Any result other than OK ends the process.
        /// </summary>
        private void ShowTeaDialog(bool isCluster)
        {
            tea.dlgNewInstanceDefinition m = new tea.dlgNewInstanceDefinition(isCluster, m_sessionSetup, m_requestor, m_technologyCode, strServerURL, m_sessionTree);
            m_splash.CloseSplash();
            m.ShowDialog();
            m_splash = new Splash();
            m_splash.ShowSplash();

            DialogResult result = m.DialogResult;
            m_technologyCode = m.Techology;
            m_sdkAgentType = m.SdkAgentType;
            m_sdkTechnologyDisplay = m.SDKTechologyDisplay;
            m.Dispose();

            if (result != DialogResult.OK)
            {
                closeApplication();
            }
        }

        /// <summary>
        /// Any exception from the dialog or from building the wizard is logged and ends the
        /// process.
        /// </summary>
        private void handleInstall()
        {
            try
            {
                ShowTeaDialog(false);
                OpenWizard();
            }
            catch (System.Exception e)
            {
                clsLogger.log("error in TEA dialog", clsLogger.LogLevels.Severe, e);
                closeApplication();
            }

        }

        /// <summary>
        /// Only cluster-install asks for the technology through the definition dialog. The other
        /// modes use the code from the command line.
        /// </summary>
        private void handleCluster()
        {
            if (m_mode == MODE_CLUSTER_INSTALL)
            {
                ShowTeaDialog(true);
            }
             
            // Technology "OR" uses MainClusterForm for every cluster mode, so none of the branches
            // below run for it.
            if (m_technologyCode == "OR")
            {
                com.precise.cluster.MainClusterForm m = new cluster.MainClusterForm(m_requestor, m_entityId, m_mode, strServerURL);
                m.Enabled = true;
                m_splash.CloseSplash();
                m.ShowDialog();
            }
            else if (m_mode == MODE_CLUSTER_INSTALL)
            {
                // A new cluster instance has no id yet, so the wizard gets an empty instance id.
                loadInstanceWizardInClusterMode("");
                openWizardInNewThread();
            }
            else if (m_mode == MODE_CLUSTER_EDIT || m_mode == MODE_CLUSTER_ADVANCED_EDIT)
            {
                com.precise.shared.progressRequest.Request rqst = new com.precise.shared.progressRequest.Request("get-cluster-instance");
                rqst.AddParameter("cluster-id", m_entityId);
                rqst.AddParameter("setup-client-machine", Environment.MachineName);
                rqst.AddParameter("cluster-mode", m_mode);
                // A cloned requestor set to "in-cluster-simple" keeps m_requestor on its own
                // service. The reply goes to GetClusterInstanceCallback.
                com.precise.shared.progressRequest.clsProgressRequest clusterRequestor = m_requestor.Clone();
                clusterRequestor.setServiceId("in-cluster-simple");
                clusterRequestor.SendProgressRequest(rqst.GetData(), true,
                new clsRequest.clsRequest.RequestCallback(GetClusterInstanceCallback),
                m_sessionSetup, "", (Form)null);

            }
            else if(m_mode == MODE_CLUSTER_UNINSTALL)
            {
                // Cluster uninstall sets historical-data support to true without asking the
                // server, unlike the non-cluster path.
                m_isCluster = true;
                m_isHistoricalDataSupport = true;
                OpenUninstallWizardThread();
            }
        }
        
        /// <summary>
        /// closeApplication ends the process, so the parse below runs only for an OK reply. It
        /// reads the first instance-id element anywhere in the response.
        /// </summary>
        private void GetClusterInstanceCallback(string response)
        {

            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                closeApplication();
            }

            XmlDocument xNode = new XmlDocument();
            xNode.LoadXml(response);
            XmlNode nodeInstanceId = xNode.SelectSingleNode("//instance-id");
            loadInstanceWizardInClusterMode(nodeInstanceId.InnerText);

            openWizardInNewThread();
        }

        /// <summary>
        /// Only cluster-advanced-edit turns on advanced mode. The agent type and SDK display are
        /// passed as null, and the cluster flag is always true.
        /// </summary>
        private void loadInstanceWizardInClusterMode(string instanceId)
        {
            bool isAdvancedMode = false;
            if (m_mode == MODE_CLUSTER_ADVANCED_EDIT)
            {
                isAdvancedMode = true;
            }
            applications.steps.technology.AbstractApplicationInstallTechnology app =
                applications.steps.technology.ApplicationInstallTechnologyFactory.GetApplicationInstall(m_technologyCode, null, null);
            m_wizard = app.getWizard(m_requestor, m_sessionSetup, instanceId, strServerURL, null, true, isAdvancedMode);
        }

        private void ClusterEditStartInstallerCallback(String strResponse)
        {
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                closeApplication();
            }
            openWizardInNewThread();
        }

        /// <summary>
        /// Each of these handlers closes the splash before showing its modal form. The form's
        /// thread stays inside ShowDialog until the form closes.
        /// </summary>
        private void handleUpdate()
        {
            com.precise.update.UpdateMainForm m = new com.precise.update.UpdateMainForm(m_requestor);
            m.Enabled = true;
            m_splash.CloseSplash();
            m.ShowDialog();
        }

        private void handleApplications()
        {
            // InitSteps is called with null before the form is shown.
            com.precise.applications.ApplicationsForm m = new com.precise.applications.ApplicationsForm(m_requestor, m_entityId);
            m.Enabled = true;
            m.InitSteps(null);
            m_splash.CloseSplash();
            m.ShowDialog();
        }

        private void handleRegistryEditor()
        {
            com.precise.registry.editor.RegistryEditorForm m = new registry.editor.RegistryEditorForm(m_requestor);
            m.Enabled = true;
            m_splash.CloseSplash();
            m.ShowDialog();
        }

        private void InitializeResource()
        {
            // Resources are always loaded for "en" from the server URL; strLanguage is not used
            // here.
            clsResource.InitializeAndLoadProjectResource(strServerURL, "en", "Installer");
        }

    }
}
