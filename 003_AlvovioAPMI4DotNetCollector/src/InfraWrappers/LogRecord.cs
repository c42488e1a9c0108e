/*
 * Builds one native psin_log record. Each constructor resets the struct through the native reset
 * call, then fills in the level id, resource id and message text. The setters add source location,
 * trace data and the resource-id filter flag, and getStruct hands a copy of the struct to Logger,
 * which passes it to the native write call.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class LogRecord
    {
        /// <summary>
        /// Held by value, so a setter changes only this field. A copy already returned by getStruct
        /// does not see later changes.
        /// </summary>
        private psin_log_record_type m_struct = new psin_log_record_type();

        /// <summary>
        /// The struct is passed by reference so native code can write into the managed struct. init
        /// calls this first, so the fields it sets afterwards keep the values it gives them.
        /// </summary>
        [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_reset_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_record(ref psin_log_record_type hRecord);

        /// <summary>
        /// Field order follows the C declarations in the trailing comments, because a C# struct
        /// defaults to sequential layout and marshals its fields in declaration order. Reordering,
        /// adding or dropping a field shifts every later member as the native side reads it. String
        /// fields marshal as char pointers.
        /// </summary>
        public struct psin_log_record_type
        {
            // one of 'external dll' members

            IntPtr pszExtractedResourceMessageText;
            /*
                    char *pszExtractedResourceMessageText;
            */

            IntPtr pszUnExtractedResourceMessageText;
            /*
                    char *pszUnExtractedResourceMessageText;
            */

            // common members

            public String pszSourceFile;		// source file name
            /*
                    char *pszSourceFile;
            */

            public String pszText;	            // debug message
            /*
                    char *pszText;
            */

            public String pszReportedProductCode;
            /*
                    char *pszReportedProductCode;
            */

            public String pszReportedInstallationCode;
            /*
                    char *pszReportedInstallationCode;
            */

            public String pszReportedTechCode;
            /*
                    char *pszReportedTechCode;
            */

            // for CSDOC
            public String pszReportedInstanceName;
            /*
                    char *pszInstanceName;
            */

            public String pszReportedServerName;
            /*
                    char *pszServerName;
            */

            public String pszTraceData;
            /*
                    char *pszTraceData;
            */

            public int ppResourceParameters;
            /*
                    char **ppResourceParameters;
            */

            public int phResourceParameters;
            /*
                    uint32_t *phResourceParameters;
            */

            public int iTimeGMTSeconds;
            /*
                    time_t iTimeGMTSeconds;
            */

            public int iTimeGMTMilliseconds;
            /*
                    time_t iTimeGMTMilliseconds;
            */

            // for CSDOC 
            public int iTimeI3CommonSeconds;
            /*
                    time_t iTimeI3CommonSeconds;
            */

            // for CSDOC 
            public int iTimeI3CommonMilliseconds;
            /*
                    time_t iTimeI3CommonMilliseconds;
            */

            public int iSourceLine;
            /*
                    psin_log_line_t iSourceLine;
            */

            public int iResourceId;
            /*
                    psin_log_resource_id_t iResourceId;
            */

            public int iSystemError;
            /*
                    psin_log_error_t iSystemError;
            */

            public Int16 iSecondTimeAppearance;
            /*
                    psin_log_bool_t iSecondTimeAppearance;
            */

            public Int16 iResourceParametersAmount;
            /*
                    psin_log_int_t iResourceParametersAmount;
            */

            public Int16 iDisableFilter;
            /*
                    psin_log_bool_t iDisableFilter;
            */

            public Int16 iFilterByResourceId;
            /*
                    psin_log_bool_t iFilterByResourceId;
            */

            public int iLevel;
            /*
                    psin_log_level_t iLevel;
            */

            public int iSystemErrorType;
            /*
                    psin_log_system_error_t iSystemErrorType;
            */        }
        
        /// <summary>
        /// When no resource is given, resource id 0 is used.
        /// </summary>
        public LogRecord(Level level, String debugMsg)
        {
            init(level, 0, debugMsg);
        }

        public LogRecord(Level level, int resource, String debugMsg)
        {
            init(level, resource, debugMsg);
        }

        /// <summary>
        /// The reset runs before any assignment. The level id comes from Level.getLevelId, so
        /// WARNING gives 70. Source file, source line and trace data keep whatever the reset left
        /// until the setters are called.
        /// </summary>
        private void init(Level level, int resource, String debugMsg)
        {
            LogRecord.psin_log_reset_record(ref m_struct);

            m_struct.iLevel = level.getLevelId();
            m_struct.iResourceId = resource;
            m_struct.pszText = debugMsg;
        }

        /// <summary>
        /// Returns a copy of the struct because it is a value type. Logger stores the copy in a
        /// local so it can pass it by ref to the native write call.
        /// </summary>
        public LogRecord.psin_log_record_type getStruct()
        {
            return m_struct;
        }

        /// <summary>
        /// This must be called before getStruct, since an earlier copy does not carry the file and
        /// line.
        /// </summary>
        public void setSource(string file, int line)
        {
            m_struct.pszSourceFile = file;
            m_struct.iSourceLine = line;
        }

        public void setTraceDate(string data)
        {
            m_struct.pszTraceData = data;
        }

        /// <summary>
        /// Convert.ToInt16 maps true to 1 and false to 0 for the 16-bit flag field.
        /// </summary>
        public void setFilterByResourceId(bool specialFilter)
        {
            m_struct.iFilterByResourceId = Convert.ToInt16(specialFilter);
        }
    }
}
