using System;

namespace com.precise.shared.Shared
{
	/// <summary>
	/// The IclsFTPHandler interface.
	/// To be implemented by a FTP utility class for uploading and downloading
	/// files to remote server.
	/// </summary>
	public interface IclsFTPHandler
	{
		/// <summary>
		/// Close connection to the FTP server.
		/// </summary>
		void CloseConnection();

		/// <summary>
		/// Open connection to FTP server for uploading downloading files.
		/// </summary>
		bool OpenConnection();

		/// <summary>
		/// Class for uploading / downloading a file from a source to a destination.
		/// </summary>
		/// <param name="FileNameToCopy">The file to download / upload</param>
		/// <param name="localPath">The pathe at the local machine</param>
		/// <param name="remotePath">The path at the remote machine.</param>
		void TransferFiles(String FileNameToCopy, String localPath, String remotePath);

		/// <summary>
		/// Reads the content of a directory from the remote server
		/// </summary>
		/// <param name="remotePath">path of the remote directory</param>
		void QueryDirectory(String remotePath);
	}
}
