/*
 * Builds the native configuration block that Logger hands to psin_log_load_logger. init first has
 * the native library fill the struct with its defaults, then writes the names and codes over them,
 * and the setters change single flags afterwards. getStruct hands out a copy of the struct, so
 * setters must be called before a Logger is constructed from this object to have any effect on
 * that Logger.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
  public sealed class LoggerConfig
  {
    /// <summary>
    /// Value-type struct owned by this object; every setter writes into it in place, and nothing
    /// reaches native code until getStruct copies it out.
    /// </summary>
    psin_log_logger_conf_type m_struct = new psin_log_logger_conf_type();

    //logger ctor
    public LoggerConfig
    (
        string loggerConfigName ,
        string productCode ,
        string installationCode 
    )
    {
        // Passes null for server, technology and instance, so the local server name flag is set
        // and the other two keep the reset defaults.
        init(loggerConfigName,
            productCode,
            installationCode,
            null, null, null);
    }

    //logger ctor
    public LoggerConfig
    (
        string loggerConfigName ,
        string productCode ,
        string installationCode ,
        string serverName ,
        string technologyCode ,
        string instanceName 
    )
    {
        init(loggerConfigName,
            productCode,
            installationCode,
            serverName,
            technologyCode,
            instanceName);
    }

    //init
    void init
    (
        string loggerConfigName,
        string productCode,
        string installationCode,
        string serverName,
        string technologyCode,
        string instanceName
    )
    {
        // Runs before the assignments below, so the library defaults fill every field first and
        // only the given values replace them.
        psin_log_reset_logger_conf(ref m_struct);

        m_struct.szLoggerName = loggerConfigName;
        m_struct.szProductCode = productCode;
        m_struct.szInstallationCode = installationCode;
        
        //if server name is null - keep default
        if (serverName != null)
        {
            m_struct.szServerName = serverName;
        }
        else 
        {
            //0 or 1
            m_struct.iUseLocalServerName = 1;
        }
        
        //if technology code is null - keep default
        if (technologyCode != null)
        {
            m_struct.szTechnologyCode = technologyCode;
        }

        //if instance name is null - keep default
        if (instanceName != null)
        {
            m_struct.szInstanceName = instanceName;
        }
    }

    //reset
    [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void psin_log_reset_logger_conf
    (
        ref psin_log_logger_conf_type hConfig
    );

    //set use sub folders
    public void setUseSubFolders(Boolean use)
    {
        // Convert.ToInt32 maps true to 1 and false to 0, the flag form the native struct uses.
        m_struct.iUseSubFolders = Convert.ToInt32(use);
    }
    //set print thread id
    public void setPrintThreadId(Boolean print)
    {
        m_struct.iIsMultiThreaded = Convert.ToInt32(print); ;
    }
    //set alternative name
    public void setAltrnativeName(string name)
    {
        m_struct.szAlternativeName = name;
    }

    //set no loading handlers
    public void setNoLoadHandlers(Boolean noload)
    {
        m_struct.iNoHandlersLoading = Convert.ToInt32(noload);
    }

    public void setFileAlwaysOpenOnDebugFromLevel(Level level)
    {
        m_struct.iFilesAlwaysOpenOnDebug = 1;
        // The flag is set to 1 unconditionally and the level id is stored beside it, e.g.
        // Level.FINE gives 40.
        m_struct.iFilesAlwaysOpenOnDebugFromLevel = level.getLevelId();
    }

    public psin_log_logger_conf_type getStruct()
    {
        // Returns a copy because the struct is a value type; changes made to the copy, including
        // by native calls taking it by ref, do not flow back into m_struct.
        return m_struct;
    }

    public struct psin_log_logger_conf_type
    {
        /// <summary>
        /// 64-bit fields; LoggerDllFunctions declares the same two slots as int pairs.
        /// </summary>
        public long pFilterFunction;
        public long pFilterReleaseFunction;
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

        /// <summary>
        /// Each string is marshaled into a fixed inline character buffer of SizeConst characters,
        /// so longer values are cut to fit; the product and technology codes get only 3.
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
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szServerName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string szAlternativeName;
    }
  }
}
