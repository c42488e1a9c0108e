/*
 * Uploads files and lists folders over SFTP through the Sftp component, sending progress text to
 * an optional callback. The constructor wires the component's events: server authentication is
 * accepted, status messages go to the console, the end-transfer event sets bFileTransfered, and
 * directory entries go to the dir-list callback. Callers open with OpenConnection, then call
 * TransferFiles or QueryDirectory, and finish with CloseConnection. Progress messages are looked
 * up by resource key, and an empty key sends an empty string.
 */
using System;
using nsoftware.IPWorksSSH;
using com.precise.shared.i3exception;
using com.precise.shared.utils;
using com.precise.shared.resource;
using com.precise.shared.Shared;
using com.precise.shared.logger;

namespace com.precise.shared.apmsecuredftphandler
{
	public class clsAPMSecuredFTPHandler:IclsFTPHandler
	{
		private Sftp pssSecuredFTP;
		string strServerName;
		string strPassword;
		string strUserName;
		bool bShowFTPError;
		/// <summary>
		/// Cleared before an upload or listing and set by OnEndTransfer; QueryDirectory waits on
		/// it.
		/// </summary>
		bool bFileTransfered;


		public clsAPMSecuredFTPHandler(string serverName,string user,string password)
		{
			try
			{
				strServerName = serverName;
				strUserName = user;
				strPassword = password;
				pssSecuredFTP = new Sftp();
				pssSecuredFTP.OnSSHStatus += new Sftp.OnSSHStatusHandler(pssSecuredFTP_OnSSHStatus);
				pssSecuredFTP.OnSSHServerAuthentication += new Sftp.OnSSHServerAuthenticationHandler(pssSecuredFTP_OnSSHServerAuthentication);
				pssSecuredFTP.OnEndTransfer += new Sftp.OnEndTransferHandler(pssSecuredFTP_OnEndTransfer);
				pssSecuredFTP.OnDirList +=new Sftp.OnDirListHandler(pssSecuredFTP_OnDirList);

			}
			catch (Exception ex)
			{

				// Any setup failure is wrapped in clsI3Exception.
				throw new clsI3Exception("Error occurred at clsAPMFTPHandler, clsAPMFTPHandler function.", ex);
			}
		}
		
		
		private void pssSecuredFTP_OnSSHServerAuthentication(object sender, SftpSSHServerAuthenticationEventArgs e)
		{
			e.Accept = true;
		}

		private void pssSecuredFTP_OnSSHStatus(object sender, SftpSSHStatusEventArgs e)
		{
			Console.WriteLine(e.Message);
		}

		private void pssSecuredFTP_OnEndTransfer(object sender, SftpEndTransferEventArgs e)
		{
			clsLogger.log("In pssSecuredFTP_OnEndTransfer", clsLogger.LogLevels.Info);
			bFileTransfered = true;
		}

		public delegate void DirListCallback(string strDirEntry, string strFileName, bool blnIsDir, long lFileSize, string strFileTime);
		/// <summary>
		/// Null unless the DirListCallback constructor was used; the dir-list event calls it for
		/// each entry.
		/// </summary>
		private clsAPMSecuredFTPHandler.DirListCallback dirListCallback = null;

		private void pssSecuredFTP_OnDirList(object sender, SftpDirListEventArgs e)
		{
			clsLogger.log("In pssSecuredFTP_OnDirList", clsLogger.LogLevels.Info);

			dirListCallback(e.DirEntry, e.FileName, e.IsDir, e.FileSize, e.FileTime);
		}

		public delegate void UpdateProgressCallback(string Response);
		private clsAPMSecuredFTPHandler.UpdateProgressCallback ProgressCallback = null;

		public clsAPMSecuredFTPHandler(string serverName,string user,string password, UpdateProgressCallback callBack)
			: this(serverName, user, password)
		{
			// Chains to the base constructor, so the events are wired before the progress callback
			// is stored.
			ProgressCallback=callBack;
		}

		public clsAPMSecuredFTPHandler(string serverName, string user, string password, DirListCallback callBack)
			: this(serverName, user, password)
		{
			dirListCallback = callBack;
		}

		public bool OpenConnection()
		{

			clsLogger.log("clsAPMSecuredFTPHandler. Entering function OpenConnection(" + strServerName + ")", clsLogger.LogLevels.Warning);

			// Sends the progress text for a resource key; nothing happens when no progress
			// callback is set.
			ActivateUpdateProgressCallbackDelegate("369");

			bShowFTPError = false;

			try
			{
				// A handler can be open only once. A second call while connected throws, and the
				// catch below wraps that error.
				if (pssSecuredFTP.Connected)
				{
					throw new clsI3Exception("SecuredFTP connection already exists");
				}

				pssSecuredFTP.User=strUserName;
				pssSecuredFTP.RemoteHost=strServerName;
				pssSecuredFTP.SSHAuthMode = SftpSSHAuthModes.amNone;
				pssSecuredFTP.Password=strPassword;
				pssSecuredFTP.Timeout = 10;

				pssSecuredFTP.Logon();

				clsLogger.log("clsAPMSecuredFTPHandler. Leaving function OpenConnection", clsLogger.LogLevels.Warning);

				ActivateUpdateProgressCallbackDelegate("");

				return true;
			}
			catch (Exception ex)
			{
				clsLogger.log("Leaving function OpenFTPConnection with error.", clsLogger.LogLevels.Warning, ex);
				// bShowFTPError is set to false at the top of this method, so a failure here is
				// rethrown as clsI3Exception.
				if (!bShowFTPError)
				{
					throw new clsI3Exception("Failed to open Secure FTP connection", ex);
				}
				else
				{
					try
					{
						CloseConnection();
					}
					catch (Exception)
					{}
					
					ActivateUpdateProgressCallbackDelegate("");

					return false;
				}
			}
		}

		public void QueryDirectory(string remotePath)
		{
			// Clears the flag before listing, then sleeps in 100 ms steps until OnEndTransfer sets
			// it, with no time limit.
			bFileTransfered = false;
			pssSecuredFTP.RemotePath = remotePath;
			pssSecuredFTP.ListDirectoryLong();

			while (!bFileTransfered)
			{
				clsUtils.Sleep(100);
			}
		}

		public void TransferFiles(string FileNameToCopy, string localPath, string remotePath)
		{
			try
			{
				if (!pssSecuredFTP.Connected)
				{
					throw new clsI3Exception("Trying to transfer files while the SecuredFTP session is closed");
				}

				bFileTransfered = false;

				pssSecuredFTP.Config("MaxPayload=7000");

				// The local path is joined with a backslash, and the remote file keeps the same
				// name.
				pssSecuredFTP.LocalFile=localPath+@"\"+FileNameToCopy;
				pssSecuredFTP.RemotePath=remotePath;
				pssSecuredFTP.RemoteFile=FileNameToCopy;
				// Only the first two entries are used by GetTextFromResourceFile.
				string[] arrParams = { FileNameToCopy, remotePath, "" };
				ActivateUpdateProgressCallbackDelegate("378", arrParams);
				pssSecuredFTP.Upload();
				ActivateUpdateProgressCallbackDelegate("379");
				// A fixed one-second pause follows every upload.
				clsUtils.Sleep(1000);
			}
			catch (Exception ex)
			{
				// Any failure, including the closed-session check, clears the progress text and
				// tries to log off, ignoring errors from that. It then rethrows the failure
				// wrapped in clsI3Exception.
				ActivateUpdateProgressCallbackDelegate("");

				try
				{
					ActivateUpdateProgressCallbackDelegate("");
					CloseConnection();
				}
				catch (Exception)
				{}
			
				ActivateUpdateProgressCallbackDelegate("");
				clsLogger.log("Error occurred at clsAPMFTPHandler, TransferFiles function.", clsLogger.LogLevels.Warning, ex);
				throw new clsI3Exception("FTP handler failed transferring files.", ex);
			}
		}

		public void CloseConnection()
		{ 
			try
			{
				// Errors here are wrapped and rethrown, which is why OpenConnection and
				// TransferFiles guard their calls to this method.
				pssSecuredFTP.Logoff();
			}
			catch (Exception ex)
			{
				clsLogger.log("Error occurred at clsAPMFTPHandler, CloseConnection function.", clsLogger.LogLevels.Warning, ex);
				throw new clsI3Exception("Could not close FTP connection.", ex);
			}
		}

		private void ActivateUpdateProgressCallbackDelegate(string sResource)
		{
			if (ProgressCallback != null)
			{
				string s = GetTextFromResourceFile(sResource);
				ProgressCallback(s);
			}
		}

		private void ActivateUpdateProgressCallbackDelegate(string sResource, string[] param)
		{
			if (ProgressCallback != null)
			{
				string s = GetTextFromResourceFile(sResource, param);
				ProgressCallback(s);
			}
		}

		private string GetTextFromResourceFile(string sResource, string[] param)
		{
			string strMsg = "";
			// An empty key gives empty text without any lookup; otherwise param must hold at least
			// two entries.
			if (sResource != "")
			{
				strMsg = clsResource.GetText(sResource, param[0], param[1], "");
			}
			return strMsg;
		}

		private string GetTextFromResourceFile(string sResource)
		{
			string strMsg = "";
			if (sResource != "")
			{
				// An empty key skips the lookup and returns the empty string set above.
				strMsg = clsResource.GetRes(sResource);
			}

			return strMsg;
		}
	}
}
