/*
 * Sets process-wide state of the native logging library: agent identity, multi-threaded mode and
 * the root folder. setI3RootFolder first appends two bin folders under the root to the process
 * PATH through a Win32 ANSI call, then passes the root to the library. LoggerHelper holds the
 * kernel32 imports, one of which setPath uses.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class LoggerHelper
    {
        /// <summary>
        /// SetLastError = true keeps the Win32 error code for Marshal.GetLastWin32Error; the return
        /// value is nonzero on success.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static public extern int SetEnvironmentVariableA
        (
           string lpName,
           string lpValue
         );

        [DllImport("kernel32.dll", SetLastError = true)]
        static public extern IntPtr GetModuleHandle
        (
           string lpModuleName
         );

        [DllImport("kernel32.dll", SetLastError = true)]
        static public extern IntPtr GetProcAddress
        (
          IntPtr hModule,
          string lpProcName
         );
     }

    public sealed class ProcessSettings
    {
        //reset
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_reset_agent_properties
        (
            ref psin_log_agent_properies_type hProperties
        );

        //set
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_set_agent_properties
        (
            ref psin_log_agent_properies_type hProperties
        );

        //set root
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_set_root_folder
        (
            string folder
        );

        //use semaphores
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_use_semaphores();

        //refresh
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_refresh_loggers();

        public struct psin_log_agent_properies_type
        {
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
        /// Resets a fresh struct through the library, writes the five values over the defaults,
        /// then publishes it; fileName goes into szLoggerName. Values longer than the SizeConst
        /// buffers are cut to fit, such as a product code longer than its 3-character slot.
        /// </summary>
        public static void setProcessAgent
        (
            string fileName,
            string productCode,
            string installationCode,
            string technologyCode,
            string instanceName
        )
        {
            psin_log_agent_properies_type agent = new psin_log_agent_properies_type();

            psin_log_reset_agent_properties(ref agent);

            agent.szLoggerName = fileName;
            agent.szProductCode = productCode;
            agent.szInstallationCode = installationCode;
            agent.szTechnologyCode = technologyCode;
            agent.szInstanceName = instanceName;
            psin_log_set_agent_properties(ref agent);
        }


        public static void setAsMultiThreadedApplication()
        {
            // Only forwards to psin_log_use_semaphores, which takes no arguments and returns
            // nothing.
            psin_log_use_semaphores();
        }

        public static void setI3RootFolder
        (
            string folder
        )
        {
            // PATH is extended first; because P/Invoke loads psin_log_x64.dll at its first call,
            // the added folders are on the search path if that load has not happened yet.
            setPath(folder);
            psin_log_set_root_folder(folder);
        }

        static private void setPath(
            string folder
            )
        {
            // If PATH is unset this returns null, and the concatenation below treats it as empty,
            // giving a value that starts with a semicolon.
            string sPath = System.Environment.GetEnvironmentVariable("PATH");

            string sBinFolder = folder + @"\infra\bin";
            sPath = sPath + ";" + sBinFolder;
            sBinFolder = folder + @"\products\dotnet\bin";
            // For root C:\R the result is the old PATH plus
            // ;C:\R\infra\bin;C:\R\products\dotnet\bin.
            sPath = sPath + ";" + sBinFolder;

            int binFolderIndex = sPath.ToLower().IndexOf(sBinFolder.ToLower());

            if (binFolderIndex == -1)
            {
                return;
            }
            // Writes through kernel32 so the change lands in this process's environment block;
            // other processes are not affected.
            LoggerHelper.SetEnvironmentVariableA("PATH", sPath);
        }
    }
}
