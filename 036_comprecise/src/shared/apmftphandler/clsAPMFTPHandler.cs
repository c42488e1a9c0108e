/*
 * Wraps an IPWorks Ftp component to log on to one server with stored credentials, upload single
 * files in binary mode and list a remote directory. Uploading and listing each clear
 * bFileTransfered, start the operation and then poll until the component's OnEndTransfer event
 * sets the flag, so both calls block their caller. Progress text, looked up in the resource file
 * by key, goes to an UpdateProgressCallback, and directory entries go to a DirListCallback; each
 * callback is supplied by its own constructor. Failures in OpenConnection, TransferFiles and
 * CloseConnection are logged and rethrown wrapped in clsI3Exception.
 */
using System;
using System.IO;

using System.Runtime.InteropServices;
using nsoftware.IPWorks;

using com.precise.shared.Shared;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.i3exception;
using com.precise.shared.resource;

namespace com.precise.shared.apmftphandler
{
	/// <summary>
	///		FTP handler for transferring files to a remote server.
	/// </summary>
	public class clsAPMFTPHandler : IclsFTPHandler
	{
		private Ftp PssFTPCtrl;
		private string strServerName;
		private string strPassword;
		private string strUserName;
		/// <summary>
		/// Set by OnEndTransfer and shared by TransferFiles and QueryDirectory, which clear it
		/// before starting, so their waits must not overlap on one handler.
		/// </summary>
		private bool bFileTransfered;
		private bool bShowFTPError;

		public delegate void UpdateProgressCallback(string Response);
		/// <summary>
		/// Null unless the progress constructor was used; every progress update is skipped then.
		/// </summary>
		private UpdateProgressCallback ProgressCallback = null;

		public delegate void DirListCallback(string strDirEntry, string strFileName, 
			bool blnIsDir, long lFileSize, string strFileTime);
		/// <summary>
		/// Set only by the DirListCallback constructor; OnDirList calls it for each listed entry.
		/// </summary>
		private DirListCallback dirListCallback = null;

		///	<summary>	:	Constructor
		///	</summary>
		///    <param name="serverName"></param>
		///    <param name="user"></param>
		///    <param name="password"></param>
		public clsAPMFTPHandler(string serverName, string user, string password)
		{	
			// Only stores credentials and hooks events; no connection is made until
			// OpenConnection.
			try
			{
				strServerName = serverName;
				strUserName = user;
				strPassword = password;

				PssFTPCtrl = new Ftp();
				PssFTPCtrl.OnEndTransfer += new Ftp.OnEndTransferHandler(PssFTPCtrl_OnEndTransfer);
				PssFTPCtrl.OnDirList += new Ftp.OnDirListHandler(PssFTPCtrl_OnDirList);
			} 
			catch (Exception ex) 
			{
				//Create exception
				throw new clsI3Exception("Error occurred at clsAPMFTPHandler, clsAPMFTPHandler function.", ex);
			}
		}

		/// <summary>
		/// Both overloads run the base constructor first and then keep one callback, so a handler
		/// receives either progress messages or directory entries, never both.
		/// </summary>
		public clsAPMFTPHandler(string serverName, string user, string password, UpdateProgressCallback callBack) : this(serverName, user, password)
		{	
			ProgressCallback = callBack;
		}

		public clsAPMFTPHandler(string serverName, string user, string password, DirListCallback callBack) : this(serverName, user, password)
		{	
			dirListCallback = callBack;
		}


		///	<summary>	:	FTP event
		///	</summary>
		///    <param name="sender"></param>
		///    <param name="e"></param>
		private void PssFTPCtrl_OnEndTransfer(object sender, FtpEndTransferEventArgs e)
		{
			clsLogger.log("In PssFTPCtrl_EndTransfer", clsLogger.LogLevels.Info);
			// Releases the polling loops in TransferFiles and QueryDirectory.
			bFileTransfered = true;
		}

		///	<summary>	:	FTP event
		///	</summary>
		///    <param name="sender"></param>
		///    <param name="e"></param>
		private void PssFTPCtrl_OnDirList(object sender, FtpDirListEventArgs e)
		{
			// Forwards each entry of a ListDirectoryLong result, split into its parts.
			dirListCallback(e.DirEntry, e.FileName, e.IsDir, e.FileSize, e.FileTime);
		}

		///	<summary>	:	Open FTP connection
		///	</summary>
		///    <returns></returns>
		public bool OpenConnection() 
		{
			clsLogger.log("Entering function OpenFTPConnection(" + strServerName + ")", clsLogger.LogLevels.Warning);

			// Shows the resource text for key 369 while logging on; the empty key used afterwards
			// clears it, because an empty key yields an empty message.
			ActivateUpdateProgressCallbackDelegate("369");
			bShowFTPError = false;
			try 
			{
				// An existing session is treated as an error; the throw is caught below like any
				// other failure.
				if(PssFTPCtrl.Connected) 
				{
					throw new clsI3Exception("FTP connection already exists");
				}

				//set the connection settings
				PssFTPCtrl.RemoteHost = strServerName;
				PssFTPCtrl.User = strUserName;
				PssFTPCtrl.Password = strPassword;

				// Open the FTP connection
				PssFTPCtrl.Logon();
				clsLogger.log("Leaving function OpenFTPConnection with true", clsLogger.LogLevels.Warning);
				ActivateUpdateProgressCallbackDelegate("");
				return true;
			} 
			catch (Exception ex) 
			{
				clsLogger.log("Leaving function OpenFTPConnection with error.", clsLogger.LogLevels.Warning, ex);

				if (!bShowFTPError)
				{
					throw new clsI3Exception("Failed to open FTP connection", ex);
				}

				try 
				{
					CloseConnection();
				} 
				catch (Exception) 
				{
				}

				ActivateUpdateProgressCallbackDelegate("");
				return false;
			}	

		}

		///	<summary>	:	Send files
		///	</summary>
		///    <param name="FileNameToCopy"></param>
		///    <param name="localPath"></param>
		///    <param name="remotePath"></param>
		public void TransferFiles(string FileNameToCopy, string localPath, string remotePath)
		{	
			// Cleared before Upload so the wait below ends only on this transfer's OnEndTransfer.
			bFileTransfered = false;

			try 
			{
				//Abort if PssFTPControl is not connected
				if (!PssFTPCtrl.Connected) 
				{
					throw new clsI3Exception("Trying to transfer files while the FTP session is closed");
				}

				// Paths are joined with different separators: file a.txt, local C:\out and remote
				// /in give C:\out\a.txt and /in/a.txt.
				PssFTPCtrl.LocalFile = localPath + @"\" + FileNameToCopy;
				PssFTPCtrl.RemoteFile = remotePath + "/" + FileNameToCopy;

				// Becomes clsResource.GetText({"378", file name, remotePath, ""}); only the first
				// two parameters are passed on.
				ActivateUpdateProgressCallbackDelegate("378", new string[] {FileNameToCopy, remotePath, ""});
				FtpTransferModes transferMode = FtpTransferModes.tmBinary;
				PssFTPCtrl.TransferMode = transferMode;
				PssFTPCtrl.Upload();

				// Blocks the calling thread, polling with clsUtils.Sleep(100) until OnEndTransfer
				// sets the flag.
				while(!bFileTransfered) 
				{
					clsUtils.Sleep(100);
				}

				// After completion, shows key 379 and pauses with clsUtils.Sleep(1000) before
				// returning.
				ActivateUpdateProgressCallbackDelegate("379");
				clsUtils.Sleep(1000);
			} 
			catch (Exception ex) 
			{
				// Clears the progress text and attempts to log off, ignoring close errors so that
				// the transfer failure is the exception rethrown.
				ActivateUpdateProgressCallbackDelegate("");

				try 
				{
					ActivateUpdateProgressCallbackDelegate("");
					CloseConnection();
				} 
				catch (Exception) 
				{
				}

				ActivateUpdateProgressCallbackDelegate("");
				
				clsLogger.log("Error occurred at clsAPMFTPHandler, TransferFiles function.", clsLogger.LogLevels.Warning, ex);
				throw new clsI3Exception("FTP handler failed transferring files.", ex);
			}	

		}

		///	<summary>	:	Close the FTP connection
		///	</summary>
		public void CloseConnection()
		{
			try 
			{
				PssFTPCtrl.Logoff();
			} 
			catch (Exception ex) 
			{
				clsLogger.log("Error occurred at clsAPMFTPHandler, CloseConnection function.", clsLogger.LogLevels.Warning, ex);
				throw new clsI3Exception("Could not close FTP connection.", ex);
			}
		}

		///	<summary>	:	Query remote FTP directory
		///	</summary>
		///    <param name="remotePath"></param>
		public void QueryDirectory(string remotePath)
		{
			// Entries arrive through OnDirList during the listing; the call returns once
			// OnEndTransfer sets the flag.
			bFileTransfered = false;
			PssFTPCtrl.RemotePath = remotePath;
			PssFTPCtrl.ListDirectoryLong();
			while(!bFileTransfered)
			{
				clsUtils.Sleep(100);
			}
		}

		///	<summary>	:	Update the UpdateProgressCallback delegate
		///	</summary>
		///    <param name="sResource"></param>
		private void ActivateUpdateProgressCallbackDelegate(string sResource)
		{
			if(ProgressCallback != null)
			{
				string sMessage = GetTextFromResourceFile(sResource);
				ProgressCallback(sMessage);
			}
		}

		///	<summary>	:	Get applicative text from Resource File
		///	</summary>
		///    <param name="sResource"></param>
		///    <returns></returns>
		private string GetTextFromResourceFile(string sResource)
		{
			string sText="";

			// An empty key skips the lookup and returns an empty string, which callers use to
			// clear the progress text.
			if(sResource != "")
			{
				sText = clsResource.GetRes(sResource);
			}

			return sText;

		}

		///	<summary>	:	Get applicative text from Resource File
		///	</summary>
		///    <param name="sResource"></param>
		///    <returns></returns>
		private string GetTextFromResourceFile(string sResource, string[] param)
		{
			string sText="";

			if(sResource != "")
			{
				// Builds {key, param[0], param[1], ""}, so param must hold at least two elements.
				sText = clsResource.GetText(new String[]{sResource,param[0] ,param[1],""});
			}

			return sText;
		}
		///	<summary>	:	Update the UpdateProgressCallback delegate
		///	</summary>
		///    <param name="sResource"></param>
		private void ActivateUpdateProgressCallbackDelegate(string sResource, string[] param)
		{
			if(ProgressCallback != null)
			{
				string sMessage = GetTextFromResourceFile(sResource, param);
				ProgressCallback(sMessage);
			}
		}
	}
}
