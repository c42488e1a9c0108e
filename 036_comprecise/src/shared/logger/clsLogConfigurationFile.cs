using System;
using System.Configuration;
using System.IO;

namespace com.precise.shared.logger
{
	/// <summary>
	/// The logger's settings: the log file name and the level mask of the Fine levels. They are
	/// read from the program's configuration file (appSettings "LogFileName" and "LogLevel");
	/// without them the log is APMInstanceInstaller.log in the temporary folder at level Fine.
	/// </summary>
	public class clsLogConfigurationFile
	{
		private const string DEFAULT_LOG_FILE = "APMInstanceInstaller.log";

		private String m_logFileName;
		private clsLogger.LogLevels m_logLevel = clsLogger.LogLevels.Fine;

		public clsLogConfigurationFile()
		{
			m_logFileName = ConfigurationManager.AppSettings["LogFileName"];
			if (m_logFileName == null || m_logFileName.IndexOf(".log") < 0)
			{
				m_logFileName = Path.Combine(Path.GetTempPath(), DEFAULT_LOG_FILE);
			}

			String level = ConfigurationManager.AppSettings["LogLevel"];
			if (level != null && Enum.IsDefined(typeof(clsLogger.LogLevels), level))
			{
				m_logLevel = (clsLogger.LogLevels)Enum.Parse(typeof(clsLogger.LogLevels), level);
			}
		}

		public String LogFileName
		{
			get { return m_logFileName; }
		}

		public clsLogger.LogLevels LogLevel
		{
			get { return m_logLevel; }
		}
	}
}
