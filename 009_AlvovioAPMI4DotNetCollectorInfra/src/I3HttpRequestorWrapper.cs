/*
 * Wraps a native HTTP requestor library to fetch site settings. The helper first gives the native
 * side a root folder, then calls GetSiteData with fixed-size text buffers and copies what comes
 * back into plain out parameters.
 */
using System.Runtime.InteropServices;



namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class I3HttpRequestorWrapper
    {
        [DllImport("psin_http_requestor_functions_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern int psin_http_set_i3_root_folder(string rootFolder);

        [DllImport("psin_http_requestor_functions_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        static extern int GetSiteData(ref char200struct I3FPAddress, ref int I3FPPort, ref char200struct localHostName, ref char2048struct ErrorMessage);

        /* CLR: Helper function */
        public static void I3GetSiteData(string I3RootFolder, out string I3FPAddress, out int I3FPPort, out string localHostName, out string errorMessage)
        {
            psin_http_set_i3_root_folder(I3RootFolder);
            
            int port_tmp = 0;
            // The native signature takes buffer structs rather than strings, so these temporaries
            // collect the results before they are unpacked.
            char200struct str_tmp_1 = new char200struct();
            char200struct str_tmp_2 = new char200struct();
            char2048struct err_tmp = new char2048struct();
            str_tmp_1.str = str_tmp_2.str = err_tmp.str = "";

            GetSiteData(ref str_tmp_1, ref port_tmp, ref str_tmp_2, ref err_tmp);

            I3FPPort = port_tmp;
            I3FPAddress = str_tmp_1.str;
            localHostName = str_tmp_2.str;
            errorMessage = err_tmp.str;
        }
    }
    
    /* CLR: Begin: Struct type */
    public struct char200struct
    {
        /// <summary>
        /// ByValTStr embeds a fixed array in the struct, and the 200 includes the terminating null,
        /// so at most 199 characters survive and longer text is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
        public string str;
    };
    /* CLR: End */

    /* CLR: Begin: Struct type */
    public struct char2048struct
    {
        /// <summary>
        /// The same rule gives the error text at most 2047 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string str;
    };
    /* CLR: End */
}
