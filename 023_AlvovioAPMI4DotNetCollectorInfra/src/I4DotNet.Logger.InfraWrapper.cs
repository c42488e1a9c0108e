using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    /// <summary>
    /// Defines different properties for the component to be used in the log.
    /// </summary>
    public sealed class LoggerProcessSettings
    {
        /// <summary>
        /// Insert a value or replaces an existing value in an environment variable.
        /// </summary>
        /// <param name="lpName">The string that contains the address of the variable to set.</param>
        /// <param name="lpValue">New value for the variable.</param>
        /// <returns>If the function succeeds, return nonzero.</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern Int32 SetEnvironmentVariableA(String lpName, String lpValue);
       

        /// <summary>
        /// Properties of the PC-Link agent. Remember to call when the application starts.
        /// </summary>
        /// <param name="fileName">The file name of logger. Applications must choose a logger identifier that doesn't interfere with any other product of the suite. It is recommended to include the suite's name in the identifier, followed by the product's name.</param>
        /// <param name="productCode">The product code of the provider. Normally, This is the same as logger identifier.</param>
        /// <param name="installationCode">The symbolic name of this agent (ex.: PcLinkRepositoryAgent).</param>
        /// <param name="technologyCode">This identifies our agent's implementation technology (ex. ".Net").</param>
        /// <param name="instanceName">The Symbolic name of this concrete instance of the agent (generally the machine name).</param>
        public static void setProcessAgent(String fileName, String productCode, String installationCode, String technologyCode, String instanceName)
        {
            // The struct is reset by the native library before any field is set, so every field
            // not assigned here keeps the library's own default instead of a managed zero.
            LoggerDllFunctions.psin_log_agent_properies_type properties = new LoggerDllFunctions.psin_log_agent_properies_type();
            LoggerDllFunctions.psin_log_reset_agent_properties(ref properties);
            properties.szLoggerName = fileName;
            properties.szProductCode = productCode;
            properties.szInstallationCode = installationCode;
            properties.szTechnologyCode = technologyCode;
            properties.szInstanceName = instanceName;
            // Only the five identity strings are overwritten; the rest of the struct is passed
            // back exactly as the reset left it.
            LoggerDllFunctions.psin_log_set_agent_properties(ref properties);
        }

        /// <summary>
        /// For a multithreaded process, this should be called before initializing any log handler. When this is set, logger is able to succesfull manage multithreaded writes.
        /// </summary>
        public static void setAsMultiThreadedApplication()
        {
            // Per the summary, this must run before any log handler is initialized, so handlers
            // created earlier are not covered by it.
            LoggerDllFunctions.psin_log_use_semaphores();
        }

        /// <summary>
        /// Set the root directory of I4 distribution directory structure (the location of PCLink root folder). There is no need to call if PCLINK_ROOT environment variable was defined.
        /// </summary>
        /// <param name="folder"></param>
        public static void setI3RootFolder(String folder)
        {
            // PATH is extended before the first call into the native library. P/Invoke loads a DLL
            // on its first use, so the folders must already be on the search path when
            // psin_log_set_root_folder is called.
            setPath(folder);
            LoggerDllFunctions.psin_log_set_root_folder(folder);
        }

        /// <summary>
        /// Append the locator of psin_log library to PATH environment variable to can resolve the location of the DLL in case of the root folder was set after the PATH environment variable resolution.
        /// </summary>
        /// <param name="folder"></param>
        private static void setPath(String folder)
        {
            String path = Environment.GetEnvironmentVariable("PATH");
            // Both folders are appended to the end of PATH. For folder "C:\I4" the value grows by
            // ";C:\I4\infra\bin;C:\I4\products\dotnet\bin". The folder is used as given, with no
            // separator check, so a trailing backslash gives a doubled one.
            String logBinFolder = folder + "\\infra\\bin";
            path = path + ";" + logBinFolder;
            logBinFolder = folder + "\\products\\dotnet\\bin";
            path = path + ";" + logBinFolder;
            if (path.ToLower().IndexOf(logBinFolder.ToLower()) == -1) return;
            // This changes PATH only for this process, which is the environment the native loader
            // searches. The value is passed as an ANSI string.
            SetEnvironmentVariableA("PATH", path);
        }
    }

    /// <summary>
    /// Configuration properties of the file handler (the common information logging mechanism).
    /// </summary>
    public sealed class LoggerFileHandlerConfig
    {
        /// <summary>
        /// Text log format with clean free text.
        /// </summary>
        public const String FORMATTER_FREE_TEXT = "psin_log_formatter_free_text";
        /// <summary>
        /// Text log format with free text with time and level preceding message.
        /// </summary>
        public const String FORMATTER_DATE_FREE_TEXT = "psin_log_formatter_date_free_text";
        /// <summary>
        /// Text log format with event data in one line.
        /// </summary>
        public const String FORMATTER_DATE_EVENT = "psin_log_formatter_event";       
        /// <summary>
        /// Text log format with trace data in one line.
        /// </summary>
        public const String FORMATTER_TRACE = "psin_log_formatter_trace";
        /// <summary>
        /// Text log format with log data in one line.
        /// </summary>
        public const String FORMATTER_LOG = "psin_log_formatter_log";
        /// <summary>
        /// set the psin_log_handler_conf_type vars with local values
        /// </summary>
        /// <param name="hConf"></param>
        [DllImport("psin_log_x64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_handler_conf(ref psin_log_handler_conf_type hConf);

        /// <summary>
        /// TEST
        /// </summary>
        /// <returns></returns>
        [DllImport("psin_log_x64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int xxx();

        /// <summary>
        /// Native file handler configuration.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct psin_log_handler_conf_type
        { 
                        /// <summary>
                        /// The file name is stored inline as a fixed 2048-character buffer. This
                        /// size and the field order must match the native struct, and longer names
                        /// are cut off when marshalled.
                        /// </summary>
                        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
                        public string szFileName;
                        /// <summary>
                        /// <para>filter by log-level </para>
                        /// </summary>
                        public int iFromLevel;
                        /// <summary>
                        /// <para>Max size of the file in bytes to necessary rolling file</para>
                        /// </summary>
                        public int iMaxSize;
                /// <summary>
        /// keeps the log-file open. flush after each record
        /// </summary>
                public int iAlwaysOpen;
                /// <summary>
                /// Holds the address of the native formatter function chosen by name in the
                /// constructor. It is copied to native code as a raw pointer.
                /// </summary>
                public IntPtr pHandlerFormatter;
        }

        /// <summary>
        /// Internal configuration struct
        /// </summary>
        private psin_log_handler_conf_type m_struct = new psin_log_handler_conf_type();
        /// <summary>
        /// Creates the file handler configuration with its file name, minimum level and formatter.
        /// </summary>
        public LoggerFileHandlerConfig(String fileName, Level fromLevel, String formatterName)
		{
            // The struct is reset natively before the managed values are set, so iMaxSize and
            // iAlwaysOpen keep the library defaults until setMaxSize or setAlwaysOpen is called.
            psin_log_reset_handler_conf(ref m_struct);
            m_struct.szFileName = fileName;
            // The level is stored as its numeric id. Records below this level are filtered out by
            // the handler.
            m_struct.iFromLevel = fromLevel.getLevelId();
            IntPtr hModule = LoggerHelper.GetModuleHandle("psin_log.dll");
            // formatterName is looked up as an exported symbol name, so it should be one of the
            // FORMATTER_ constants above. The result is stored without a check.
            IntPtr fileHandlerFormatter = LoggerHelper.GetProcAddress(hModule, formatterName);
            m_struct.pHandlerFormatter = fileHandlerFormatter;
        }
        /// <summary>
        /// Set the maximum size of the log file and enables the rolling capability.
        /// </summary>
        /// <param name="size">Maximium file size in bytes.</param>
        public void setMaxSize(int size)
        {
            // The value is stored as given, with no range check. Its meaning for zero or negative
            // sizes is left to the native library.
            m_struct.iMaxSize = size;
        }

        /// <summary>
        /// Specifies that the file is always opened until the very last log is done. This is recommended for applications that dies by signal (ex. unix-like OS).
        /// </summary>
        /// <param name="open">true if we need all time the log file is opened</param>
        public void setAlwaysOpen(Boolean open)
        {
            // true is stored as 1 and false as 0, the integer boolean form the native struct
            // expects.
            m_struct.iAlwaysOpen = Convert.ToInt32(open);
        }

        /// <summary>
        /// Convert user configuration to native structure. Use this to be passed to psin_log initalize method.
        /// </summary>
        /// <returns>The current structure fulfilled.</returns>
        public psin_log_handler_conf_type getStruct()
        {
            // The struct is returned by value, so a setter called after this has no effect on a
            // copy that was already taken. Call getStruct again after changing settings.
            return m_struct;
        }
    }

    /// <summary>
    /// The representation of a log record.
    /// </summary>
    public sealed class LogRecord
    {
        /// <summary>
        /// Sets the psin_log_record_type vars with local values.
        /// </summary>
        /// <param name="hRecord">the referenced record.</param>
        [DllImport("psin_log_x64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_record(ref psin_log_record_type hRecord);
       
        /// <summary>
        /// Sequential layout: the field order, types and MarshalAs sizes must match the native
        /// record exactly. Reordering or resizing any field shifts every field after it. The two
        /// IntPtr fields at the start are private but still take part in the layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct psin_log_record_type
        { 
            /// <summary>
            /// Pointer to the final message (resource (into)msgBinaryFilter(resource)),PtrExtractedMessageText(resource)), 
            /// </summary>
            IntPtr pszExtractedResourceMessageText;

            /// <summary>
            /// Pointer to the final message
            /// </summary>
            IntPtr pszUnExtractedResourceMessageText;

            /// <summary>
            /// Source file of the record
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszSourceFile;

            /// <summary>
            /// Source messages (debug message)
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszText;

            /// <summary>
            /// If filled, this value overlaps the aplication agent info code of the product
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszReportedProductCode;

            /// <summary>
            /// If filled, this value overlaps the aplication agent info installation code
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszReportedInstallationCode;

            /// <summary>
            /// If filled, this value overlaps the aplication agent info technology code
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszReportedTechCode;

            /// <summary>
            /// If filled, this value overlaps the aplication agent info Instance name
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszReportedInstanceName;

            /// <summary>
            /// If filled, this value overlaps the aplication agent info server name
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszReportedServerName;

            /// <summary>
            /// If filled, this values is a auxiliar for traces info like thread or query ID, as example
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pszTraceData;

            /// <summary>
            /// Pointer to the parameters of the resource message (used internally by logger)
            /// </summary>
            [MarshalAs(UnmanagedType.I8)]
            public Int64 ppResourceParameters;

            /// <summary>
            /// Pointer to the parameters of the resource message (used internally by logger)
            /// </summary>
            [MarshalAs(UnmanagedType.I8)]
            public Int64 phResourceParameters;

            /// <summary>
            /// the time of this log record filled in GMT
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iTimeGMTSeconds;
            /// <summary>
            /// This is the millisecond part that goes with iTimeGMTSeconds.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iTimeGMTMilliseconds;

            /// <summary>
            /// Seconds of the i4 day linux based
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iTimeI3CommonSeconds;

            /// <summary>
            /// Miliseconds of the i4 day linux based
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iTimeI3CommonMilliseconds;

            /// <summary>
            /// Line of source-file of log
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iSourceLine;

            /// <summary>
            /// The resource id of the log
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iResourceId;

            /// <summary>
            /// System error id, system error or network error
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iSystemError;

            /// <summary>
            /// Total Seconds from 1970
            /// </summary>
            [MarshalAs(UnmanagedType.I2)]
            public Int16 iSecondTimeAppearance;

            /// <summary>
            /// number of parameters (used internally by logger)
            /// </summary>
            [MarshalAs(UnmanagedType.I2)]
            public Int16 iResourceParametersAmount;

            /// <summary>
            /// used internally by logger
            /// </summary>
            [MarshalAs(UnmanagedType.I2)]
            public Int16 iDisableFilter;

            /// <summary>
            /// used internally by logger
            /// </summary>
            [MarshalAs(UnmanagedType.I2)]
            public Int16 iFilterByResourceId;

            /// <summary>
            /// Log level
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iLevel;

            /// <summary>
            /// System error type, system error or network error
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public Int32 iSystemErrorType;
        }

        /// <summary>
        /// Internal record info.
        /// </summary>
        private psin_log_record_type m_struct = new psin_log_record_type();

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="debugMsg">The message source of log record.</param>
        /// <param name="level">The log level of this record. </param>
        public LogRecord(Level level, String debugMsg) 
        {
            // Records made without a resource id use 0 as the resource id.
            init(level, 0, debugMsg); }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="debugMsg">The message source of log record.</param>
        /// <param name="level">The log level of this record. </param>
        /// <param name="resource">The resource id of corresponding log (maped in a binary file).</param>
        public LogRecord(Level level, int resource, String debugMsg)
        {
            init(level, resource, debugMsg);
        }

        /// <summary>
        /// Set default properties
        /// </summary>
		private void init(Level level, int resource, String debugMsg)
		{
            // The record is reset natively first, so the time, filter and parameter fields keep
            // the library defaults. Only the level, resource id and text are set here.
            psin_log_reset_record(ref m_struct);
            m_struct.iLevel = level.getLevelId();
            m_struct.iResourceId = resource;
            m_struct.pszText = debugMsg;
		}

        /// <summary>
        /// Exports the current log record instance.
        /// </summary>
        /// <returns>Log record representation</returns>
		public psin_log_record_type getStruct()
		{
            // A copy is returned by value. Setters called afterwards do not change a struct that
            // was already exported.
            return m_struct;
		}

        /// <summary>
        /// Set the source where the log has occurred.
        /// </summary>
        /// <param name="file">The source file (normally __FILE__ macro).</param>
        /// <param name="line">The line of source (normally __LINE__ macro).</param>
		public void setSource(String file, int line)
		{
            // The file name is marshalled as an ANSI LPStr when the struct is passed to native
            // code. Characters outside the ANSI code page may not be kept.
            m_struct.pszSourceFile = file;
            m_struct.iSourceLine = line;
		}

        /// <summary>
        /// Set the data to log.
        /// </summary>
        /// <param name="data">The data to log.</param>
		public void setTraceDate(String data)
		{
            // This fills pszTraceData, the auxiliary trace field, and not the message text.
            m_struct.pszTraceData = data;
		}

        /// <summary>
        /// Set that the identifier of the message log.
        /// </summary>
        /// <param name="specialFilter">TRUE if the identifier of the message log is used for filteirng.</param>
		public void setFilterByResourceId(Boolean specialFilter)
		{
            // Stored as the Int16 values 1 for true and 0 for false, matching the I2 field in the
            // native layout.
            m_struct.iFilterByResourceId = Convert.ToInt16(specialFilter);
		}
    }
}
