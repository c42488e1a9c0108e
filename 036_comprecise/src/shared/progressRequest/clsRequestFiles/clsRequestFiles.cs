/*
 * Handles the file part of a user action from the process server. It parses the server's XML and
 * either reports the sizes of the requested files or uploads them over HTTP, and returns a request
 * XML string for the server. GetUserActionResponse stores the session, connection, shared file
 * list and callbacks in fields, then dispatches on the first child of user-action. Both paths find
 * each file's folder through GetFileInfo, which tries the stored or looked-up CD path, then the
 * alternate path, then a file dialog run on the GUI thread while the calling thread waits on an
 * AutoResetEvent. Upload progress is formatted as progress XML and passed to the callback.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.httpfiletransfer;
using System.Windows.Forms;
using System.IO;
using com.precise.shared.Shared;
using com.precise.shared.i3WizardFramework;

namespace com.precise.shared.progressRequest.clsRequestFiles
{
    public class clsRequestFiles
    {
        private const string DEBUG = "false";

        private const string GENERAL_TRANSFER_TO_I3FP_ERROR =
            "<response>" +
            "<file-put>" +
            "<error>" +
            "<code>7522</code>" +
            "<description>Unable to transfer file %filename% to #IN# #FP#.</description>" +
            "<parameters>" +
            "<parameter name=\"filename\" value=\"$file-name$\"/>" +
            "</parameters>" +
            "</error>" +
            "</file-put>" +
            "</response>";

        /// <summary>
        /// Progress message template: {0} is the current step, {1} the total, and {2} the file
        /// name; httpRequest_onProgress fills it in.
        /// </summary>
        private const string PROGRESS_RESPONSE_FOF_FILE_TRANSFERRED =
          "<responses><response >" +
          "<progress  >" +
          "<step>" +
          "<current>{0}</current>" +
          "<out-of>{1}</out-of>" +
          "</step>" +
          "<status>" +
          "<code>7520</code>" +
          "<description>Transferring file %file-name%</description>" +
          "<parameters>" +
          "<parameter name=\"file-name\" value=\"{2}\" />" +
          "</parameters>" +
          "</status>" +
          "</progress>" +
          "</response></responses>";

        public clsLogger.LogLevels RequestLogLevel
        {
            get
            {
                return logLevel;
            }
            set
            {
                logLevel = value;
            }
        }
     
        /// <summary>
        /// Level for this class's routine log lines; it stays Fine unless RequestLogLevel is set.
        /// </summary>
        private clsLogger.LogLevels logLevel = clsLogger.LogLevels.Fine;


        private clsProgressRequest.ProgressRequestCallback progFunc;

        private XmlDocument ddResponse;
        private string strRequestSessionID;
        private string strConnectionFileTransfer;
        /// <summary>
        /// Step counters read from the response's progress element; lCurrent advances by each sent
        /// file's FileProgress.
        /// </summary>
        private long lCurrent;
        private long lTotal;
        private clsProgressRequest m_progressRequestor;
        private string m_distributionPath;
        private string m_alternateDistributionPath;
        private Form m_caller;
        private Form m_invokeCaller;
        private string m_serverName;
        /// <summary>
        /// This is the caller's own list, keyed by file name, so sizes found in a files-sizes pass
        /// are reused by a later files-transfers pass.
        /// </summary>
        private SortedList m_files;
        private FileInfo m_currentFile;
        private string m_fileLocationResult;
        private OpenFileDialog m_findFileDiloag;
        /// <summary>
        /// Starts signaled; GetFileLocation resets it and blocks on it until openFindFileDialog's
        /// invoke branch sets it.
        /// </summary>
        private System.Threading.AutoResetEvent m_wait = new System.Threading.AutoResetEvent(true);

        private delegate string GetFileLocationCallback
            (string strInitialDirectory, string strFileName, string version);

        /// <summary>
        /// Process the files part of the user action of 
        /// the newly re-ordered response from the process server.
        /// </summary>
        /// <param name="strXmlResponse"></param>
        /// <param name="strSessionID"></param>
        /// <param name="DistributionFilesPath"></param>
        /// <returns></returns>
        public string GetUserActionResponse(string strXmlResponse, string strSessionID, string DistributionFilesPath,
            string AlternateDistributionFilesPath,
            ref SortedList slFilesInfo, string strOpenConnection, Form owner, clsProgressRequest.ProgressRequestCallback progCallback, clsProgressRequest tclsProgressRequest, string serverName)
        {
            m_serverName = serverName;
            string strResponse = "";

            m_progressRequestor = tclsProgressRequest;

            strRequestSessionID = strSessionID;
            strConnectionFileTransfer = strOpenConnection;

            m_files = slFilesInfo;

            m_caller = owner;
            this.m_invokeCaller = m_caller;
            // When a wizard instance exists, file dialogs are invoked through it; m_caller is
            // still used for HTTP transfers and progress callbacks.
            if (com.precise.shared.i3WizardFramework.APM_BaseWizard.m_instance != null)
            {
                this.m_invokeCaller = com.precise.shared.i3WizardFramework.APM_BaseWizard.m_instance;
            }
            progFunc = progCallback;

            // Both folders get a trailing backslash so file names can be appended directly.
            m_distributionPath = FixDistributionFolder(DistributionFilesPath);
            m_alternateDistributionPath = FixDistributionFolder(AlternateDistributionFilesPath);
            ddResponse = new XmlDocument();
            ddResponse.LoadXml(strXmlResponse);
            
            XmlNode node = ddResponse.SelectSingleNode("//user-action");
            if (node != null)
            {
                // Only the first child of user-action decides the work; any other element name
                // leaves the response empty.
                XmlNode childNode = node.FirstChild;
                string sNodeName = childNode.Name;
                switch (sNodeName)
                {
                    case "files-sizes":
                        strResponse = GetFilesSize();
                        break;
                    case "files-transfers":
                        strResponse = TransferFiles();
                        break;
                }
            }
            return strResponse;
        }

        /// <summary>
        /// For example, C:\dist becomes C:\dist\, and null or empty becomes a single backslash.
        /// </summary>
        private string FixDistributionFolder(string folder)
        {
            if (folder == null) folder = "";
            if (!folder.EndsWith("\\"))
            {
                folder += "\\";
            }
            return folder;
        }

        /// <summary>
        /// Report the sizes of the requested files
        /// </summary>
        /// <returns></returns>
        private string GetFilesSize()
        {
            // Each file found is added through its toXml output; the first file still sized -1
            // stops the loop, leaving out the rest, but the request is still closed and returned.
            StringBuilder sbRequest = new StringBuilder();

            sbRequest.Append("<root><request id=\"1\" type=\"__user_action\"><files-sizes>");


            XmlNodeList nodes = ddResponse.SelectNodes("//user-action/files-sizes/file");
            for (int i = 0; i < nodes.Count; i++)
            {
                FileInfo fileInfo = new FileInfo(nodes[i], this.m_distributionPath);
                GetFileInfo(ref fileInfo);
                if (fileInfo.FileSize != -1)
                {
                    // Only the first FileInfo for a name is stored, so a later duplicate is
                    // reported but not kept.
                    if (!m_files.Contains(fileInfo.FileName))
                        m_files.Add(fileInfo.FileName, fileInfo);

                    sbRequest.Append(fileInfo.toXml());
                }
                else
                {
                    // Stop reading files!
                    break;
                }
            }
            sbRequest.Append("</files-sizes>");
            sbRequest.Append("<session-id>");
            sbRequest.Append(strRequestSessionID);
            sbRequest.Append("</session-id>");
            sbRequest.Append("</request></root>");

            return sbRequest.ToString();
        }

        /// <summary>
        /// Transfer files from FP to IN(not in self tomcat, for example - install on FP!)
        /// </summary>
        /// <returns></returns>
        private string TransferFiles()
        {
            clsHttpFileTransfer httpRequest;

            // A successful upload adds a file element with its name and folder in CDATA, while a
            // failed upload adds the server's error XML and ends the loop.
            StringBuilder sbRequest = new StringBuilder();

            sbRequest.Append("<root><request id='1' type='__user_action'><files-transfers>");

            XmlNodeList nodes = ddResponse.SelectNodes("//user-action/files-transfers/file");
            // The current and out-of values must be present and numeric, or SelectSingleNode or
            // long.Parse throws.
            lCurrent = long.Parse(ddResponse.SelectSingleNode("//progress/step/current").InnerText);
            lTotal = long.Parse(ddResponse.SelectSingleNode("//progress/step/out-of").InnerText);
            for (int i = 0; i < nodes.Count; i++)
            {
                FileInfo fileToSend = new FileInfo(nodes[i], this.m_distributionPath);
                // Reuses the FileInfo stored by an earlier files-sizes pass, so its resolved
                // folder and size carry over.
                if (m_files.Contains(fileToSend.FileName))
                    fileToSend = (FileInfo)m_files.GetByIndex(m_files.IndexOfKey(fileToSend.FileName));
                GetFileInfo(ref fileToSend);
                //file cannot be found
                if (fileToSend.FileSize == -1)
                {
                    // A file with no location stops the loop; files already sent stay listed in
                    // the request.
                    break;
                }
                logger.clsLogger.log("Sending file: " + fileToSend.ClientCd + fileToSend.FileName, clsLogger.LogLevels.Info);
                httpRequest = new clsHttpFileTransfer(m_caller,m_serverName);
                httpRequest.Open("POST", strConnectionFileTransfer);
                httpRequest.SetHeader("SAVEFILE", "true");
                httpRequest.SetHeader("DEBUG", DEBUG);
                httpRequest.SetHeader("TIMEOUT", "3600");
                httpRequest.SetHeader("PRODUCTNAME", "IN/FP");
                httpRequest.SetHeader("FILENAME", fileToSend.FileName);
                // The Tomcat JSESSIONID cookie is sent with the upload so the server links it to
                // the current session.
                httpRequest.SetHeader("cookie", "JSESSIONID=" + clsRequest.clsRequestMetaData.clsRequestMetaData.TomcatSessionID);

                // m_currentFile and lCurrent must be current before SendFromFile, because
                // httpRequest_onProgress reads both on every progress tick.
                m_currentFile = fileToSend;
                httpRequest.SetProgreesCallBack(new clsHttpFileTransfer.ProgressHttpFileTransferCallback(httpRequest_onProgress));
                httpRequest.SendFromFile(fileToSend.ClientCd + fileToSend.FileName, "");
                // After each file, lCurrent moves past that file's share of steps; for example, 40
                // plus a FileProgress of 10 gives 50 for the next file.
                lCurrent += fileToSend.FileProgress;
                logger.clsLogger.log("Finish sending file: " + fileToSend.FileName, clsLogger.LogLevels.Info);
                string strRequestResponse = httpRequest.ResponseText;

                logger.clsLogger.log("httpRequest.ResponseText: " + strRequestResponse, clsLogger.LogLevels.Info);
                XmlDocument response = new XmlDocument();
                try
                {
                    // A response that is not XML leaves the document empty and the appended text
                    // blank; HasError then judges the empty document.
                    response.LoadXml(strRequestResponse);
                    strRequestResponse = response.DocumentElement.OuterXml;

                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                    strRequestResponse = "";
                }
                
                // On an error, the server's XML is copied into the request and no further files
                // are sent.
                if (clsProgressRequest.HasError(response))
                {
                    sbRequest.Append(strRequestResponse);
                    break;
                    // abort all!
                }
                else
                {
                    sbRequest.Append("<file>");
                    sbRequest.Append("<file-name><![CDATA[")
                        .Append(fileToSend.FileName)
                        .Append("]]></file-name>");
                    sbRequest.Append("<client-cd><![CDATA[")
                        .Append(fileToSend.ClientCd)
                        .Append("]]></client-cd>");
                    sbRequest.Append("</file>");
                }
            }
            sbRequest.Append("</files-transfers>");
            sbRequest.Append("<session-id>");
            sbRequest.Append(strRequestSessionID);
            sbRequest.Append("</session-id>");
            sbRequest.Append("</request></root>");
            string request = sbRequest.ToString();
            logger.clsLogger.log("finish building TransferFiles request: " + request, logLevel);
            return request;
        }

        private void httpRequest_onProgress(int iProgVal)
        {
            clsLogger.log("httpRequest_onProgress: " + iProgVal, logLevel);
            // Scales the file's step share by the reported percent; for example, FileProgress 10
            // at 50% with lCurrent 40 gives 10*50/100+40 = 45.
            long fileProgress = m_currentFile.FileProgress * iProgVal / 100 + lCurrent;
            string progressResponse =
                string.Format(PROGRESS_RESPONSE_FOF_FILE_TRANSFERRED, fileProgress, lTotal, m_currentFile.FileName);

            if (progFunc != null)
            {
                clsLogger.log(string.Format("Activating progress function with {0}", progressResponse), logLevel);
                // Invoke runs the callback on the owner form's thread when called from another
                // thread; otherwise the callback runs directly.
                if (m_caller != null && m_caller.InvokeRequired)
                {
                    m_caller.Invoke(progFunc, new object[] { progressResponse });
                }
                else
                {
                    progFunc(progressResponse);
                }
            }
        }


        /// <summary>
        /// If the distribution path allows to find file on the way, then load it
        /// </summary>
        /// <param name="fileInfo"></param>
        private void GetFileInfo(ref FileInfo fileInfo)
        {
            // Finds a folder that holds both the file and the matching version marker, then writes
            // ClientCd and FileSize back. If the user cancels the dialog, the method returns early
            // without setting them, and callers treat a size of -1 as not found.
            System.IO.FileInfo fileStat;
            bool useAlternate = true;
            //Every file may be in different cd - first: set the flag to true to use the spefied cd.
            string clientCd;
            // Until a folder has been found by the alternate path or the dialog, or when the file
            // has no folder of its own, the folder comes from clsUtils for this host, port and CD
            // version.
            if (!m_distributionPathUpdated || new EnhancedString(fileInfo.ClientCd).IsEmptyOrNull())
            {
                clientCd = clsUtils.getCdDistributionPath(m_progressRequestor.Host, m_progressRequestor.Port, fileInfo.CdVersion);
            }
            else
            {
                clientCd = fileInfo.ClientCd;
            }
            while (!isDistributionOk(clientCd, fileInfo))
            {
                // The alternate path is tried once, on the first failure; each later pass goes
                // straight to the dialog.
                if (useAlternate)
                {
                    useAlternate = false;
                    if (isDistributionOk(this.m_alternateDistributionPath, fileInfo))
                    {
                        clientCd = this.m_alternateDistributionPath;
                        m_distributionPathUpdated = true;
                        break;

                    }
                }
                // The dialog opens in the file's own ClientCd, not in the folder that just failed.
                string fileLocation = GetFileLocation(fileInfo.ClientCd, fileInfo.FileName, fileInfo.CdVersion);

                if (fileLocation == "")
                {
                    //anwser to the question if user is looking for the file is no!
                    return;
                }
                else
                {
                    // Searches the chosen path case-insensitively for the file name and keeps
                    // everything before it; for example, D:\cd\setup.exe for setup.exe gives
                    // D:\cd\. If the name is not found, clientCd is unchanged and the loop asks
                    // again.
                    int index = new EnhancedString(fileLocation).ToUpper().LastIndexOf
                        (new EnhancedString(fileInfo.FileName).ToUpper());
                    if (index != -1)
                    {
                        //100% found the file!
                        clientCd = fileLocation.Substring(0, index);
                        m_distributionPathUpdated = true;
                    }
                }
            }
            // This point is reached only after isDistributionOk accepted a folder, so the file
            // exists there and reading its Length succeeds.
            string fullFilePath = clientCd + fileInfo.FileName;
            fileStat = new System.IO.FileInfo(fullFilePath);

            fileInfo.ClientCd = clientCd;
            fileInfo.FileSize = fileStat.Length;
            // A folder found through the alternate path or the dialog is saved for this host, port
            // and version so later lookups can start from it.
            if (m_distributionPathUpdated)
            {
                UpdateDistributionInTemp(clientCd, fileInfo.CdVersion);
            }
        }

        private void UpdateDistributionInTemp(string DistributionPath,string cdVersion)
        {
            string toSave = DistributionPath;
            // The trailing backslash is removed before saving, so D:\cd\ is saved as D:\cd.
            if (DistributionPath.EndsWith("\\"))
            {
                toSave = DistributionPath.Substring(0, DistributionPath.Length - 1);
            }
            clsUtils.saveCdDistributionPath(m_progressRequestor.Host, m_progressRequestor.Port, toSave,cdVersion);
        }
        
        /// <summary>
        /// A folder counts only if it holds both the file and the version marker file; null or
        /// empty folders are rejected first.
        /// </summary>
        private bool isDistributionOk(string DistributionPath, FileInfo fileInfo)
        {
            if (new EnhancedString(DistributionPath).IsEmptyOrNull())
            {
                return false;
            }

            string fullFilePath = DistributionPath + fileInfo.FileName;
            System.IO.FileInfo fileStat = new System.IO.FileInfo(fullFilePath);
            if (!fileStat.Exists)
            {
                return false;
            }
            if (!isVersionFileExist(DistributionPath, fileInfo.CdVersion))
            {
                return false;
            }
            return true;
        }

        private bool isVersionFileExist(string location, string version)
        {
            // Version 9.5, for example, looks for ver9.5.txt; a missing version is replaced by
            // clsUtils' default.
            version = clsUtils.GetVersionOrDefault(version);
            string filename = "ver" + version + ".txt";
            System.IO.FileInfo fileStat = new System.IO.FileInfo(location + filename);
            
            return fileStat.Exists;
        }

        private string GetFileLocation(string strInitialDirectory, string strFileName, string version)
        {
            
            string strReturnValue;
            try
            {
                this.m_findFileDiloag = new OpenFileDialog();
                version = clsUtils.GetVersionOrDefault(version);
                m_findFileDiloag.Title = "Please locate the file " + strFileName + " of version " + version;
                m_findFileDiloag.InitialDirectory = strInitialDirectory;
                // The filter uses the file name as both its label and its pattern, so only files
                // with exactly this name are listed.
                m_findFileDiloag.Filter = strFileName + "|" + strFileName;
                // The event is reset before the dialog thread starts, so WaitOne blocks until that
                // thread sets it.
                m_wait.Reset();
                ThreadUtil.GuiThreadStart(new System.Threading.ThreadStart(openFindFileDialog));
                m_wait.WaitOne();
                // The dialog is disposed only after the wait, and the result is read from the
                // field the dialog code set.
                m_findFileDiloag.Dispose();
                strReturnValue = m_fileLocationResult;
            }
            catch (Exception exception)
            {
                clsLogger.log("error in open file dialog in thread fails for file " + strFileName
                    , clsLogger.LogLevels.Severe, exception);
                throw;
            }

            return strReturnValue;
        }

        /// <summary>
        /// handle asking invoke from the diolog, by requesting invoke from the owner form.
        /// </summary>
        private void openFindFileDialog()
        {
            // Off the GUI thread, the method re-invokes itself on m_invokeCaller's thread, where
            // the modal branch runs; the finally block then releases GetFileLocation's wait
            // whether or not the invoke succeeded.
            if (this.m_invokeCaller.InvokeRequired)
            {
                try
                {
                    this.m_invokeCaller.Invoke(new openDialogCallBack(this.openFindFileDialog));
                }
                catch(BadImageFormatException ex)
                {
                    // A BadImageFormatException from Invoke falls back to showing the dialog
                    // without an owner on the current thread.
                    logger.clsLogger.log("error in open file dialog by invoke trying without modal", logger.clsLogger.LogLevels.Warning, ex);
                    openFindFileDialog(false);
                }
                finally
                {
                    m_wait.Set();
                }
            }
            else openFindFileDialog(true);
        }
        
        private delegate void openDialogCallBack();

        /// <summary>
        /// Set once a folder is found through the alternate path or the dialog, and never cleared
        /// in this class; from then on, stored ClientCd values are used and each resolved folder is
        /// saved.
        /// </summary>
        private bool m_distributionPathUpdated = false;
        private void openFindFileDialog(bool modal)
        {
            try
            {
                DialogResult fileDialogResult;
                if (modal)
                {
                    // m_invokeCaller is passed as the owner of the modal dialog.
                    fileDialogResult = m_findFileDiloag.ShowDialog(m_invokeCaller);
                }
                else
                {
                    fileDialogResult = m_findFileDiloag.ShowDialog();
                }
                

                // Cancel yields an empty string, which GetFileInfo treats as giving up on the
                // file; any other result stores the chosen file's full path.
                if (fileDialogResult == DialogResult.Cancel)
                {
                    // Used Cancel button to close dialog box, so no file was chosen.
                    m_fileLocationResult = "";
                }
                else
                {
                    m_fileLocationResult = m_findFileDiloag.FileName;
                }
            }
            catch (Exception exception)
            {
                clsLogger.log("error in open file dialog with filter " + m_findFileDiloag.Filter
                    , clsLogger.LogLevels.Severe, exception);
                throw;
            }
        }

    }



}
