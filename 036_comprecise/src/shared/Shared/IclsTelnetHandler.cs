using System;

namespace com.precise.shared.Shared
{
	/// <summary>
	/// Processing telnet commands.
	/// </summary>
	public interface IclsTelnetHandler
	{
		/// <summary>
		/// Closinng connnection.
		/// </summary>
		void CloseConnection();
		/// <summary>
		///  Opening connnection
		/// </summary>
		/// <returns>Success / Failur</returns>
		bool OpenConnection(int timeOut);
		/// <summary>
		/// Getting the response property
		/// </summary>
		String Response
		{
			// Last output from the session.
			get;
		}

		/// <summary>
		/// Sets the writeToLog value.
		/// </summary>
		bool writeToLog {set;}

		/// <summary>
		/// Proessing the command.
		/// </summary>
		/// <param name="strDataTosend">Command</param>
		/// <returns>Answer.</returns>
		String RunCommand(String strDataTosend);
	}
}
