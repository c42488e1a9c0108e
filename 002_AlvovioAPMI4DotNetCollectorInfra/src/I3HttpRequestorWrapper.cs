using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class I3HttpRequestorWrapper
    {
        private const string HTTP_REQUESTOR_DLL = "psin_http_requestor_functions_vc6.dll";

        [DllImport(HTTP_REQUESTOR_DLL, CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi)]
        private static extern int psin_http_set_i3_root_folder(string rootFolder);

        [DllImport(HTTP_REQUESTOR_DLL, CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi)]
        private static extern int GetSiteData(ref char200struct I3FPAddress, ref int I3FPPort, ref char200struct localHostName, ref char2048struct ErrorMessage);

        /// <summary>
        /// Both native return codes are discarded; callers learn of failure only through
        /// errorMessage, and address, host name and port keep their empty or zero defaults.
        /// </summary>
        public static void I3GetSiteData(string I3RootFolder, out string I3FPAddress, out int I3FPPort, out string localHostName, out string errorMessage)
        {
            // Set the I3 root folder of the collector before calling GetSiteData
            psin_http_set_i3_root_folder(I3RootFolder);

            int port = 0;
            // Each field is set to an empty string so the marshaller has a value to copy into the
            // fixed-size buffer.
            char200struct address = new char200struct();
            address.str = "";
            char200struct hostName = new char200struct();
            hostName.str = "";
            char2048struct errStruct = new char2048struct();
            errStruct.str = "";

            // set the I3 FP address, port and local hostname using GetSiteData
            GetSiteData(ref address, ref port, ref hostName, ref errStruct);

            // return the values to the calling function
            I3FPPort = port;
            I3FPAddress = address.str;
            localHostName = hostName.str;
            errorMessage = errStruct.str;

        }
    }

    /// <summary>
    /// ByValTStr with Ansi lays out 200 bytes inline, one of them reserved for the terminator, so
    /// longer native text comes back truncated.
    /// </summary>
    public struct char200struct
    {
        // structure with a 200 char string
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
        public string str;
    }

    // structure with a 2048 char string
    public struct char2048struct
    {
        /// <summary>
        /// The error buffer is 2048 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string str;
    }

}
