/*
 * Installs an agent on a Unix host in one pass driven by CreateBasicAgent. It logs in by telnet,
 * creates the target folder one level at a time, detects the system type, checks free disk space,
 * copies the matching installer and setup.xml by FTP, runs the installer and then polls the host
 * over HTTP until a listener answers. The telnet session opens first and stays open through the
 * FTP step, because ConnectWithFTP still runs shell commands through it. Progress goes to the
 * caller's callback, which the telnet and FTP handlers share, and failures come back as a false
 * return or a clsI3Exception. checkListenerStatusByTarget is public and static, so it can probe a
 * listener without an installer instance.
 */
using System;
using System.IO;
using System.Windows.Forms;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.resource;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using com.precise.shared.clsTelnetHandler;
using com.precise.shared.ftphandler;
using com.precise.shared.i3exception;

using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;

namespace com.precise.shared.clsI3BAInstallerUnix
{
    /// <summary>
    /// Installs the Basic Agent on a unix machine using telnet and ftp.
    /// </summary>
    public class clsI3BAInstallerUnix
    {
        #region private variables
        /// <summary>
        /// Status meaning no usable listener: returned when none is reported, when the answer
        /// cannot be read, or when the server's build does not start with BA_VER.
        /// </summary>
        private const int e_NO_LISTENER = 2;
        
        /// <summary>
        /// Minimum free space, in megabytes, that sendFreeSpace demands in the install folder.
        /// </summary>
        private const int MAX_TAR_FILE_SIZE = 100;

        public const string COMVER = "900";
        public const string BA_VER = "9";
        /// <summary>
        /// Marker text; a response is cut just before its first occurrence before it is parsed as
        /// XML.
        /// </summary>
        public const string LISTENER_POST_FIX = "LiStEnEr";

        private clsFTPHandler m_Ftp = null;
        private clsTelnetHandler.clsTelnetHandler m_Telnet = null;
        private string strServerName;
        private int ServerPort;
        private string strInstallationTelnetFolder;
        private string strAbsDistributionFolder;
        private string strSetupFolder = null;
        /// <summary>
        /// Static, so it is shared by every instance and every call of checkListenerStatusByTarget;
        /// the request callback sets it and the polling loop waits on it.
        /// </summary>
        private static bool blnListenerRequestArrived = false;
        private bool bUpgrade = false;

        #endregion private variables

        #region public constructor
        /// <summary>
        /// Delegate for UpdateProgressCallback
        /// </summary>
        /// <param name="Response">Response from UI library</param>
        public delegate void UpdateProgressCallback(string Response);
        private UpdateProgressCallback ProgressCallback = null;
        /// <summary>
        /// This is the constructor for the common install
        /// </summary>
        /// <param name="AbsDistributionFolder">Distribution folder where the unix installation file is located.</param>
        /// <param name="server">Server name</param>
        /// <param name="serverPort">Server port number to be used.</param>
        /// <param name="user">Telnet login user name</param>
        /// <param name="password">Telnet login password</param>
        /// <param name="TelnetFolder">Telnet Installation folder (complete path). Eg:/specify/test/i3</param>
        /// <param name="setupFileFolder">Folder holding the setup.xml file for the remote installation.</param>
        /// <param name="Upgrade">True if this is an upgrade.</param>
        /// <param name="callbackFunction">Callback receiving the progress messages.</param>
        public clsI3BAInstallerUnix(string AbsDistributionFolder, string server, int serverPort, string user, string password, string TelnetFolder, string setupFileFolder, bool Upgrade, UpdateProgressCallback callbackFunction)
        {
            strSetupFolder = setupFileFolder;
            strAbsDistributionFolder = AbsDistributionFolder;
            strServerName = server;
            ServerPort = serverPort;
            strInstallationTelnetFolder = TelnetFolder;
            bUpgrade = Upgrade;
            ProgressCallback = callbackFunction;

            // Both handlers get the same login and forward their progress text through this
            // installer's callback; no connection is opened here.
            m_Ftp = new clsFTPHandler(server, user, password, new clsFTPHandler.UpdateProgressCallback(ActivateUpdateProgressCallbackDelegate));
            m_Telnet = new clsTelnetHandler.clsTelnetHandler(server, user, password, new clsTelnetHandler.clsTelnetHandler.UpdateProgressCallback(ActivateUpdateProgressCallbackDelegate));
        }
        #endregion public constructor
        #region public methods
        
       
   
        #region Basic Agent Creation
        /// <summary>
        /// The Basic agent is created on the unix machine. The installation file is copied
        /// from the distribution folder using ftp.
        /// </summary>
        /// <returns>If the BA is created then true otherwise false</returns>
        public bool CreateBasicAgent()
        {

            // The telnet session must be open before the folder, OS and disk steps, which all run
            // shell commands through it.
            if (m_Telnet.OpenConnection(40) == false)
            {
                return false;
            }

            // CreateDirectoryStructure and sendFreeSpace only ever return true; their failures
            // arrive as clsI3Exception, which passes out of this method.
            if (CreateDirectoryStructure() == false)
            {
                return false;
            }

            // Prints s390 when uname -a mentions it and otherwise the kernel name from uname -s;
            // the text is uppercased so that GetOSType can match it regardless of case.
            string strUName = m_Telnet.RunCommand("uname -a|grep s390 > /dev/null && echo s390 || uname -s"); ////Check S/390 
            ActivateUpdateProgressCallbackDelegate(clsResource.GetRes("376"));

            string strOSType = "";

            string strOSTypeUp = clsUtils.upper(strUName);

            strOSType = GetOSType(strOSTypeUp);

            if (sendFreeSpace(strOSType) == false)
            {
                return false;
            }

            if (m_Ftp.OpenConnection() == true)
            {
                // Telnet is closed only after ConnectWithFTP, because that step changes directory
                // and starts the installer through the telnet session.
                ConnectWithFTP(strOSType);
                m_Telnet.CloseConnection();


                ActivateUpdateProgressCallbackDelegate(clsResource.GetRes("379"));
                // Blocks until the listener answers, or throws clsI3Exception when the wait runs
                // out; true is returned only after this.
                ListenerRunning();
            }
            else
            {
                return false;
            }

            return true;
        
        }
        #endregion private methods

        #region Basic Agent Status
        /// <summary>
        /// This method checks the Basic agent status in server i.e. if listener is running or not..
        /// </summary>
        /// <param name="serverName">The server where I3 is installed</param>
        /// <param name="serverPort">The port which the I3 uses</param>
        /// <returns>The listener status; e_NO_LISTENER if no listener answered.</returns>
        private int checkListenerStatus(string serverName, int serverPort)
        {
            // Probes with no target and no text box to update.
            int iReturn = checkListenerStatusByTarget (serverName, serverPort, null, "");

            return iReturn;

        }
        public static int checkListenerStatusByTarget(string sServerName, int iServerPort, PreciseTextBox i3Dir, string strTarget)
        {
            logger.clsLogger.log("in function checkListenerStatusByTarget(" + sServerName + "," + iServerPort + ")", logger.clsLogger.LogLevels.Fine);
            // Reset before sending, so the wait below ends only on this request's callback.
            blnListenerRequestArrived = false;

            ////get my ip


            string strMessage_id = "in-check-listener-id";
            string strHostName = Dns.GetHostName();

            string strRequest = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<request id=\"check_listener\"/>\r\n";

            // XMLLEN carries the character length of the request body, and CLIENT_IP carries the
            // local host name from Dns.GetHostName.
            string strUrl = "http://" + sServerName + ":" + iServerPort + "/precise/server?" + "MSGCODE=" + strMessage_id + "&TARGET=" + strTarget + "&COMPRESS=false&CRYPT=false&XMLLEN=" + strRequest.Length + "&CLIENT_IP=" + strHostName + "&CLIENT_PRODUCT=GUI&COMVER=" + COMVER + "&APPVER=1";

            clsRequest.clsRequestMetaData.clsRequestMetaData i3RequestMetaData = new clsRequest.clsRequestMetaData.clsRequestMetaData(strMessage_id, "330", "", "");
            clsRequest.clsRequest oResponse = new clsRequest.clsRequest(strUrl, i3RequestMetaData);

            oResponse.SendRequest(strRequest, true, new clsRequest.clsRequest.RequestCallback(ListnerRequestCallBack));
            
            // Polls every 100 ms; the loop ends only when ListnerRequestCallBack sets the flag.
            while (blnListenerRequestArrived == false)
            {
                clsUtils.Sleep(100);
            }

            logger.clsLogger.log("the response of checkListenerStatusByTarget is: " + oResponse.Response, logger.clsLogger.LogLevels.Info);

            XmlDocument xmlResponse = new XmlDocument();

            string strResponse = oResponse.Response;
            int intLiStEnEr = strResponse.IndexOf(LISTENER_POST_FIX);
	        // Only a marker after the first character cuts the text; with no marker the whole
	        // response is parsed.
	        if (intLiStEnEr > 0)
	        {
		        strResponse= oResponse.Response.ToString().Substring(0, intLiStEnEr);
	        }

            int iListenerRunning = e_NO_LISTENER;


            // Any parsing or conversion failure inside is caught, and the status last assigned is
            // returned.
            try
            {
                if (i3Dir!=null)
                {
                    // The box is re-enabled first, so it stays editable unless the response names
                    // a folder.
                    i3Dir.Enabled = true;
                }

                xmlResponse.LoadXml(strResponse);

                XmlNode oIs_i3fpNode = xmlResponse.SelectSingleNode("//is-i3fp");

                if (oIs_i3fpNode != null)
                {
                    // A non-numeric is-i3fp value throws here, and the method then returns
                    // e_NO_LISTENER because nothing else was assigned yet.
                    iListenerRunning = Convert.ToInt32(oIs_i3fpNode.InnerText);
                }

                if (i3Dir!=null)
                {
                    XmlNode oFolder = xmlResponse.SelectSingleNode("//folder");
                    if (oFolder != null)
                    {
                        // A reported folder replaces the box text and locks the box.
                        i3Dir.Enabled = false;
                        i3Dir.Text = oFolder.InnerText;
                    }
                }

                //check server version
                XmlNode oBuildNode = xmlResponse.SelectSingleNode("//build-version");
                if (iListenerRunning != e_NO_LISTENER)
                {
                    if (oBuildNode != null)
                    {
                        // The build text must start with BA_VER: "9.1" keeps the status, while
                        // "10.9" finds it at index 3 and counts as no listener.
                        if (oBuildNode.InnerText.IndexOf(BA_VER) != 0)
                        {
                            iListenerRunning = e_NO_LISTENER;
                        }
                    }
                    else //old server
                    {
                        // An answer with no build-version node counts as no listener.
                        iListenerRunning = e_NO_LISTENER;
                    }
                }
            }
            catch (Exception){ };
            
            logger.clsLogger.log("exit function checkListenerStatusByTarget with " + iListenerRunning, logger.clsLogger.LogLevels.Warning);
            return iListenerRunning;
        }
        private static void ListnerRequestCallBack(string strResponse)
        {
            blnListenerRequestArrived = true;
        }
        private void ListenerRunning()
        {

            // Waits half a second after the installer starts before the first probe.
            clsUtils.Sleep(500);
            int iListenerRunning = checkListenerStatus(strServerName, ServerPort);
            bool blnLoop = true;

            int iCount = 0;
            // Allows up to 60 further probes, or 120 for an upgrade, each after a 100 ms pause
            // plus the request time; the progress text shows the attempt count against this limit.
            int iMaxCount = 60;
            if (bUpgrade == true)
            {
                iMaxCount = 120;
            }

            while (blnLoop && iListenerRunning == e_NO_LISTENER)
            {
                iCount = iCount + 1;

                ActivateUpdateProgressCallbackDelegate(clsResource.GetText("372", iCount.ToString(), iMaxCount.ToString()));
                if (iCount >= iMaxCount)
                {
                    blnLoop = false;
                }

                clsUtils.Sleep(100);
                iListenerRunning = checkListenerStatus(strServerName, ServerPort);
            }

            // Empty text clears the progress display.
            ActivateUpdateProgressCallbackDelegate("");


            if (iCount >= iMaxCount)
            {
                throw new clsI3Exception(clsResource.GetRes("176"));
            }

        }
        #endregion check basic agent status
        #region OS details
        /// <summary>
        /// Gets the name of the unix OS, which selects the installation file for that type of Unix.
        /// </summary>
        /// <param name="strOS">The OS string returned by the telnet.</param>
        /// <returns>Name of the corresponding unix OS, or an empty string if it is unknown</returns>
        private string GetOSType(string strOS)
        {
            // Checks run in order and the first match wins. The name returned picks the df command
            // in sendFreeSpace and is appended to psin_ba_ in ConnectWithFTP, so "LINUX" yields
            // the file psin_ba_Linux, while an unmatched string yields "" and the file name
            // psin_ba_.
            if (strOS.IndexOf("HP-UX") != -1)
            {
                return "HP-UX";
            }
            else if (strOS.IndexOf("SUNOS") != -1)
            {
                return "SunOS";
            }
            else if (strOS.IndexOf("AIX") != -1)
            {
                return "AIX";
            }
            else if (strOS.IndexOf("LINUX") != -1)
            {
                return "Linux";
            }
            if (strOS.IndexOf("OSF1") != -1)
            {
                return "OSF1";
            }
            // Checked last: a telnet shell's echo of the uname command line holds "s390" on any system.
            if (strOS.IndexOf("S390") != -1)
            {
                return "s390";
            }
            return "";
        }
        #endregion OS details
        #endregion public methods
        #region private methods


        /// <summary>
        /// A common method which invokes the delegated progress function
        /// </summary>
        /// <param name="strResponse">Content to be run in the Invoke.</param>
        private void ActivateUpdateProgressCallbackDelegate(string strResponse)
        {
            // Progress sink for this class and for its FTP and telnet handlers; calls are dropped
            // when no callback was given, and an empty string clears the display.
            if (ProgressCallback != null)
            {
                ProgressCallback(strResponse);
            }
        }
        #region BA and UNIX management
        /// <summary>
        /// This method used for create the directory structure in unix platform
        /// </summary>
        private bool CreateDirectoryStructure()
        {
            // Starts at the root and descends one segment at a time with relative mkdir and cd, so
            // the folder is built from / even when it is given without a leading slash.
            m_Telnet.RunCommand("cd /");
            string[] strr = strInstallationTelnetFolder.Split('/');

            string strDirMess = "";
            // Empty segments from leading, doubled or trailing slashes are skipped.
            for (int i = 0; i < strr.Length; i++)
            {
                if (strr[i] != null && strr[i] != "")
                {

                    strDirMess = strDirMess + "/" + strr[i];
                    // Past the fifth element the progress text is shortened: for /a/b/c/d/e/f,
                    // element 5 gives /a/b/.../d/e, since element 0 is the empty text before the
                    // leading slash.
                    if (i > 4)
                    {
                        strDirMess = strr[0] + "/" + strr[1] + "/" +strr[2] + "/.../" + strr[i-1] + "/" + strr[i];
                    }

                    ActivateUpdateProgressCallbackDelegate(clsResource.GetText("375", strDirMess));
                    // The mkdir output is ignored, so an existing folder is not an error; only the
                    // cd output decides failure.
                    string t = m_Telnet.RunCommand("mkdir " + QuoteShellArgument(strr[i]));
                    t = m_Telnet.RunCommand("cd " + QuoteShellArgument(strr[i]));



                    // The error texts are matched in lower case, and the progress display is
                    // cleared before the exception.
                    if (clsUtils.lower(t).IndexOf("no such file or directory") != -1 || clsUtils.lower(t).IndexOf("not found")!= -1)
                    {
                        ActivateUpdateProgressCallbackDelegate("");

                        throw new clsI3Exception(clsResource.GetRes("360"));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method evaluates the free space available 
        /// in the given install folder
        /// </summary>
        /// <param name="strOSType">OSType for that the free space check is to be performed.</param>
        /// <returns>True if the space is sufficient otherwise false</returns>
        private bool sendFreeSpace(string strOSType)
        {
            // Each command takes the last line of df or bdf, strips its leading columns and puts
            // FREE: in front of the free-space column. Three columns are stripped for HP-UX bdf
            // and the default df -k, and two for AIX, whose df -k lists free space third. The
            // second sed drops everything after that number.
            string strComm = "";
            switch (strOSType)
            {
                case "HP-UX":
                    strComm = "bdf " + QuoteShellArgument(strInstallationTelnetFolder) + "|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'";
                    break;
                case "AIX":
                    strComm = "df -k " + QuoteShellArgument(strInstallationTelnetFolder) + "|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'";
                    break;
                default:
                    strComm = "df -k " + QuoteShellArgument(strInstallationTelnetFolder) + "|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'";
                    break;

            }
            ActivateUpdateProgressCallbackDelegate(clsResource.GetRes("377"));

            string strres = m_Telnet.RunCommand(strComm);
            string strFreeKiloBytes = "";

            strFreeKiloBytes = strres;
            // The last FREE: is used, so an earlier echo of the command text, which also contains
            // FREE:, is passed over; a remainder that is not a number makes ToInt64 throw a
            // FormatException.
            strFreeKiloBytes = strFreeKiloBytes.Substring(5 + strFreeKiloBytes.LastIndexOf("FREE:"));

            long lFreeKiloBytes = System.Convert.ToInt64(strFreeKiloBytes);
            // Kilobytes are divided by 1000, so 250000 free kilobytes give 250 MB and pass, while
            // 90000 give 90 and fail the 100 MB minimum.
            long lFreeMegaBytes = (lFreeKiloBytes)/1000;

            if (lFreeMegaBytes < MAX_TAR_FILE_SIZE)
            {
                throw new clsI3Exception(clsResource.GetRes("356"));
            }
            return true;
        }

        /// <summary>
        /// This method connect with Ftp component to copy the files to the specified unix folder and runs the installation.
        /// </summary>
        /// <param name="strOSType">OS type selecting the installation file.</param>
        private void ConnectWithFTP(string strOSType)
        {
            string strUnixDir = strInstallationTelnetFolder;
            // A trailing slash is dropped only for the cd below; the transfers still get the
            // folder as given.
            if (strUnixDir.LastIndexOf("/") == strUnixDir.Length - 1)
            {
                strUnixDir = strUnixDir.Substring(0, strUnixDir.Length - 1);
            }
            
            string strFileToCopy = "psin_ba_" + strOSType;
            
            string strAbsoluteFolderName = strAbsDistributionFolder;
            // The folder comes from FindFile, which may ask the user to locate the installer.
            strAbsoluteFolderName = FindFile(strFileToCopy);
            
            m_Ftp.TransferFiles(strFileToCopy, strAbsoluteFolderName, strInstallationTelnetFolder);

            ActivateUpdateProgressCallbackDelegate(clsResource.GetText("378", "setup.xml", strInstallationTelnetFolder, ""));
            
            m_Ftp.TransferFiles("setup.xml", strSetupFolder, strInstallationTelnetFolder);
            ActivateUpdateProgressCallbackDelegate("");
        

            string t = m_Telnet.RunCommand("cd " + QuoteShellArgument(strUnixDir));
            // The installer runs from the install folder, where setup.xml was copied beside it.
            t = m_Telnet.RunCommand("chmod +x ./" + strFileToCopy);
            t = m_Telnet.RunCommand("./" + strFileToCopy);
            
            m_Ftp.CloseConnection();
        }


        /// <summary>
        /// Wraps a value in single quotes so the remote shell reads it as one literal argument.
        /// </summary>
        private static string QuoteShellArgument(string strValue)
        {
            // Each inner single quote becomes '\'' (close, escaped quote, reopen), so O'Brien is
            // sent as 'O'\''Brien'.
            return "'" + strValue.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Loops until the installer exists locally. If it is in the distribution folder, that
        /// folder is returned as given; otherwise a file dialog repeats until the chosen path
        /// contains the file name (case-insensitive), and the text before the name is returned,
        /// ending with its separator. Cancelling returns an empty string.
        /// </summary>
        private string FindFile(string sFileToCopy)
        {
            long lSize = -1;
            string strAbsoluteFolderName = strAbsDistributionFolder;

            FileInfo FIfound = new FileInfo(strAbsDistributionFolder + "\\" + sFileToCopy);
            if (FIfound.Exists)
            {
                lSize = FIfound.Length;
            }

            while (lSize == -1)
            {
                OpenFileDialog pLocate = new OpenFileDialog();
                pLocate.Title = "Please locate the file " + sFileToCopy;
                pLocate.InitialDirectory = strInstallationTelnetFolder;

                if (pLocate.ShowDialog() == DialogResult.Cancel)
                {
                    return "";
                }

                // Choosing C:\dist\psin_ba_Linux gives the folder C:\dist\, and the file is then
                // checked at that path.
                int iLastText = clsUtils.upper(pLocate.FileName).LastIndexOf(clsUtils.upper(sFileToCopy));
                if (iLastText < 0)
                {
                    continue;
                }

                strAbsoluteFolderName = pLocate.FileName.Substring(0, iLastText);
                string strFullName = strAbsoluteFolderName + sFileToCopy;
                FIfound = new FileInfo(strFullName);
                if (FIfound.Exists)
                {
                    lSize = FIfound.Length;
                }
            }

            return strAbsoluteFolderName;
        }

        #endregion BA and UNIX management
        #endregion private methods
    }
}
