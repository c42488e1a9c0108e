/*
 * Declares a standalone set of entry points into psin_log_x64.dll together with the structs they
 * exchange. The calls cover process-wide settings for the root folder, semaphores and agent
 * properties, logger load and free, record reset and formatted record writing. The structs are
 * passed by reference, so the native reset calls can fill them in place before fields are set. The
 * handle returned by psin_log_load_logger is the first argument of psin_log_write_record and
 * psin_log_free_logger. The level constants carry the same numbers as the Level class.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class LoggerDllFunctions
    {
        /// <summary>
        /// Levels rise in steps of 10 from ALL (10) to SEVERE (80); these are the ids
        /// Level.getLevelId returns for the matching Level fields, so the two sets must stay in
        /// step.
        /// </summary>
        static public int PSIN_LOG_LEVEL_ALL = 10;
        static public int PSIN_LOG_LEVEL_FINEST = 20;
        static public int PSIN_LOG_LEVEL_FINER = 30;
        static public int PSIN_LOG_LEVEL_FINE = 40;
        static public int PSIN_LOG_LEVEL_CONFIG = 50;
        static public int PSIN_LOG_LEVEL_INFO = 60;
        static public int PSIN_LOG_LEVEL_WARNING = 70;
        static public int PSIN_LOG_LEVEL_SEVERE = 80;

        /// <summary>
        /// Agent identity passed to psin_log_set_agent_properties; same field layout as
        /// ProcessSettings.psin_log_agent_properies_type, and the first five string fields of the
        /// logger configuration struct use the same sizes.
        /// </summary>
        public struct psin_log_agent_properies_type
        {
            /// <summary>
            /// Fixed inline buffers of SizeConst characters; a longer string is cut to fit, so the
            /// 3-character product and technology codes and the 6-character installation code leave
            /// little room.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szLoggerName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string szProductCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string szInstallationCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string szTechnologyCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szInstanceName;
        }

        /// <summary>
        /// Takes the folder as a marshaled string; ProcessSettings.setI3RootFolder makes the same
        /// call after extending PATH.
        /// </summary>
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_set_root_folder
        (
            string folder
        );

        //use semaphores
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_use_semaphores();

        /// <summary>
        /// With the int pairs, iUseSubFolders starts at byte 16 here, just as it does after the two
        /// long fields in LoggerConfig's version.
        /// </summary>
        public struct psin_log_logger_conf_type
        {
            /// <summary>
            /// Declared as int here, each followed by a private int so the pair fills the 64-bit
            /// native pointer; the matching struct in LoggerConfig declares these two as long.
            /// </summary>
            public int pFilterFunction;
            private int pFilterFunctionHigh;
            public int pFilterReleaseFunction;
            private int pFilterReleaseFunctionHigh;
            /// <summary>
            /// The i-prefixed fields are set to 0 or 1 by LoggerConfig, except
            /// iFilesAlwaysOpenOnDebugFromLevel, which holds a level id such as 40.
            /// </summary>
            public int iUseSubFolders;
            public int iNoServerSubFolder;
            public int iUseLocalServerName;
            public int iNoKillRefreshMechanism;
            public int iCachedConfiguration;
            public int iNoHandlersLoading;
            public int iIsMultiThreaded;
            public int iDisableCommonTime;
            public int iNeverCommunication;
            public int iFilesAlwaysOpenOnDebug;
            public int iFilesAlwaysOpenOnDebugFromLevel;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szLoggerName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string szProductCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string szInstallationCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string szTechnologyCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szInstanceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szServerName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string szAlternativeName;
        }

        /// <summary>
        /// Takes the struct by reference so the library can write its defaults into the caller's
        /// copy.
        /// </summary>
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_logger_conf
        (
            ref psin_log_logger_conf_type hConfig
        );

        /// <summary>
        /// Returns an opaque native handle; a handle obtained here is released through
        /// psin_log_free_logger.
        /// </summary>
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr psin_log_load_logger
        (
            ref psin_log_logger_conf_type hConfig
        );


        /// <summary>
        /// Sequential layout keeps fields in declared order; the string fields are marshaled as
        /// pointers to native string copies made by the marshaler.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
            public struct psin_log_record_type
            {
                public string pszSourceFile;
                public string pszText;
                public string pszReportedProductCode;
                public string pszReportedInstallationCode;
                public string pszReportedTechCode;
                public string pszReportedInstanceName;
                public string pszReportedServerName;
                public string pszTraceData;
                /// <summary>
                /// Each int plus its private High int fills one 64-bit pointer slot, the same
                /// pairing as in the configuration struct.
                /// </summary>
                public int ppResourceParameters;
                private int ppResourceParametersHigh;
                public int phResourceParameters;
                private int phResourceParametersHigh;
                public int iTimeGMTSeconds;
                public int iTimeGMTMilliseconds;
                public int iTimeI3CommonSeconds;
                public int iTimeI3CommonMilliseconds;
                public int iSourceLine;
                public int iResourceId;
                public int iSystemError;
                /// <summary>
                /// The four shorts take 8 bytes together, so iLevel follows at a 4-byte aligned
                /// offset with no padding.
                /// </summary>
                public short iSecondTimeAppearance;
                public short iResourceParametersAmount;
                public short iDisableFilter;
                public short iFilterByResourceId;
                public int iLevel;
                public int iSystemErrorType;
                /// <summary>
                /// Kept private, so managed code never reads or sets them; they only reserve the
                /// two trailing pointer slots.
                /// </summary>
                private IntPtr pszExtractedResourceMessageText;
                private IntPtr pszUnExtractedResourceMessageText;
            }

          /// <summary>
          /// Resets a record in place through the reference before its fields are filled.
          /// </summary>
          [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
          public static extern void psin_log_reset_record
            (
            ref psin_log_record_type hRecord
            );

        //free
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_free_logger
        (
            IntPtr hLogger
        );


        //!!reset
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_agent_properties
        (
            ref psin_log_agent_properies_type hProperties
        );

        //!!set
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_set_agent_properties
        (
            ref psin_log_agent_properies_type hProperties
        );

        //!!log - nothing
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list
        );

        //!!log - 1 string
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            string arg1
        );

        //!!log - 2 strings
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            string arg1,
            string arg2
        );

        //!!log - number
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            int arg1
        );

        //!!log - 2 numbers
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            int arg1,
            int arg2
        );

        //!!log - text and number
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            string arg1,
            int arg2
        );

        //!!log - number and text
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref psin_log_record_type hRecord,
            IntPtr va_list,
            int arg1,
            string arg2
        );


    }
}
