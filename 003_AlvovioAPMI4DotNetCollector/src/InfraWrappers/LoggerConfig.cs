using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Wrapps the logger config structure and message sini dll.
	/// </summary>
	public sealed class LoggerConfig
	{
		/// <summary>
		/// Value-type copy of the native config; getStruct hands out a copy, so later setter calls
		/// do not change a copy already returned.
		/// </summary>
		private psin_log_logger_conf_type m_struct = new psin_log_logger_conf_type();

		/// <summary>
		/// Field order, types and fixed string sizes must match the native structure exactly, or
		/// the native library reads shifted fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Ansi)]
			public struct psin_log_logger_conf_type 
		{
			// Filters
			public Int32 pFilterFunction;
			public Int32 pFilterReleaseFunction;
			
			// Auxiliary flags
			public Int32 iUseSubFolders;
			public Int32 iNoServerSubFolder;
			public Int32 iUseLocalServerName;
			public Int32 iNoKillRefreshMechanism;
			public Int32 iCachedConfiguration;
			public Int32 iNoHandlersLoading;
			public Int32 iIsMultiThreaded;
			public Int32 iDisableCommonTime;													
			public Int32 iNeverCommunication;
			public Int32 iFilesAlwaysOpenOnDebug;		// Open file for every write. for debug purpose only!
			public Int32 iFilesAlwaysOpenOnDebugFromLevel;	// opened from this level and higher.
			
			// Strings
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=1024)]
				public string szLoggerName;
			/// <summary>
			/// ByValTStr with SizeConst 3 holds at most two characters plus the terminator; longer
			/// codes are cut short when marshalled.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=3)]
				public string szProductCode;
			/// <summary>
			/// Six bytes, so at most five characters survive marshalling.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=6)]
				public string szInstallationCode;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=3)]
				public string szTechnologyCode;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=1024)]
				public string szInstanceName;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=1024)]
				public string szServerName;
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=1024)]
				public string szAlternativeName;
		};

		/// <summary>
		/// Resets a given structure.
		/// </summary>
		/// <param name="hConfig">Structure</param>
		[DllImport("psin_log_vc6.dll",
			CharSet=CharSet.Ansi,CallingConvention=CallingConvention.Cdecl)]
			public static extern void psin_log_reset_logger_conf(ref psin_log_logger_conf_type hConfig);                  
		
		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="loggerConfigName">the logger's name</param>
		/// <param name="productCode">the product code</param>
		/// <param name="installationCode">the installation code (e.g. I3)</param>
		public LoggerConfig(string loggerConfigName, string productCode, string installationCode)
		{
			init(loggerConfigName, productCode, installationCode, null, null, null);
		}

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="loggerConfigName">the logger's name</param>
		/// <param name="productCode">the product code</param>
		/// <param name="installationCode">the installation code (e.g. I3)</param>
		/// <param name="serverName">the server name</param>
		/// <param name="technologyCode">the technology code (e.g. APP)</param>
		/// <param name="instanceName">the instance name</param>
		public LoggerConfig(string loggerConfigName, string productCode, 
			string installationCode, string serverName, string technologyCode, string instanceName)
		{
			init(loggerConfigName, productCode, installationCode, serverName, technologyCode, instanceName);
		}

		/// <summary>
		/// Initialized this object. 
		/// </summary>
		/// <param name="loggerConfigName">the logger's name</param>
		/// <param name="productCode">the product code</param>
		/// <param name="installationCode">the installation code (e.g. I3)</param>
		/// <param name="serverName">the server name</param>
		/// <param name="technologyCode">the technology code (e.g. APP)</param>
		/// <param name="instanceName">the instance name</param>
		private void init(string loggerConfigName, string productCode, 
			string installationCode, string serverName, string technologyCode, string instanceName)
		{
			// Reset first so every field not set below keeps the native library's default rather
			// than a zeroed managed value.
			psin_log_reset_logger_conf(ref m_struct);
			
			m_struct.szLoggerName = loggerConfigName;
			m_struct.szProductCode = productCode;
			m_struct.szInstallationCode = installationCode;

			// With no server name the native side is told to use the local machine name instead.
			if (serverName != null)
			{
				m_struct.szServerName = serverName;				
			}
			else
			{
				m_struct.iUseLocalServerName = 1;
			}

			// Null technology code or instance name leaves the value the reset produced.
			if (technologyCode != null)
			{
				m_struct.szTechnologyCode = technologyCode;
			}

			if (instanceName != null)
			{
				m_struct.szInstanceName = instanceName;
			}		
		}

		/// <summary>
		/// Determines whether the configuration is to use
		/// subfolders (e.g product name).
		/// <param name="use">Determines whether the configuration is to use subfolders.</param>
		/// </summary>
		public void setUseSubFolders(bool use)
		{
			// Convert.ToInt32 maps true to 1 and false to 0, the values the native flag fields
			// take.
			m_struct.iUseSubFolders = Convert.ToInt32(use);
		}

		/// <summary>
		/// Determines whether to print the theard ID or the tag.
		/// </summary>
		/// <param name="print">true to print the thread id, false for the tag.</param>
		public void setPrintThreadId(bool print)
		{
			// The thread-id choice is stored in the iIsMultiThreaded flag.
			m_struct.iIsMultiThreaded = Convert.ToInt32(print);
		}
		
		/// <summary>
		/// Sets an alternitive log name. This is the one which will appear
		/// in the log File.
		/// </summary>
		/// <param name="name">The alternitive log name.</param>
		public void setAltrnativeName(string name)
		{
			m_struct.szAlternativeName = name;
		}

		/// <summary>
		/// Determines whether to load the logger level from the configuration file.
		/// </summary>
		/// <param name="noload">true if not to load.</param>
		public void setNoLoadHandlers(bool noload)
		{
			m_struct.iNoHandlersLoading = Convert.ToInt32(noload);
		}

		/// <summary>
		/// Allows openning all the files for writing for a given level and higher.
		/// </summary>
		/// <param name="level">Minimal level to be allow to write to file.</param>
		public void setFileAlwaysOpenOnDebugFromLevel(Level level)
		{
			// Setting a level also switches on the always-open mode; there is no way here to turn
			// it back off.
			m_struct.iFilesAlwaysOpenOnDebug = 1;
			m_struct.iFilesAlwaysOpenOnDebugFromLevel = level.getLevelId();
		}

		/// <summary>
		/// Returns the structure represented by this object.
		/// </summary>
		/// <returns>The structure represented by this object.</returns>
		public psin_log_logger_conf_type getStruct()
		{
			return m_struct;
		}
	}
}
