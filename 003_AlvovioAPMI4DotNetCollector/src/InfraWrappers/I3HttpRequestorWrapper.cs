/*
 * Fetches site data from a native HTTP requestor library. I3GetSiteData first passes the root
 * folder to the library. It then hands fixed-size ANSI buffers and a port by reference to
 * GetSiteData, and copies what the native side wrote into its out parameters. The two structs give
 * those buffers an inline size of 200 and 2048 characters.
 */
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Summary description for I3HttpRequestorWrapper.
	/// </summary>
	public sealed class I3HttpRequestorWrapper
	{
		[DllImport("psin_http_requestor_functions_vc6.dll" , EntryPoint="psin_http_set_i3_root_folder",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		private static extern int psin_http_set_i3_root_folder(string rootFolder);

		
		[DllImport("psin_http_requestor_functions_vc6.dll" , EntryPoint="GetSiteData",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		private static extern int GetSiteData(ref char200struct I3FPAddress,
			ref int I3FPPort ,
			ref char200struct localHostName,
			ref char2048struct ErrorMessage);

		public static void I3GetSiteData(string I3RootFolder ,
			out string I3FPAddress , 
			out int I3FPPort , 
			out string localHostName , 
			out string errorMessage)
		{
			// The root folder is set before GetSiteData is called; both native int results are
			// discarded, so a failure shows only through the returned strings and port.
			psin_http_set_i3_root_folder(I3RootFolder);
			
			int port = 0;

			char200struct addStr , hostNameStr;
			char2048struct errorMessageStr;

			addStr.str = hostNameStr.str = errorMessageStr.str = "";

			GetSiteData(ref addStr , ref port , ref hostNameStr , ref errorMessageStr);
			I3FPPort = port;
			I3FPAddress = addStr.str;
			localHostName = hostNameStr.str;
			errorMessage = errorMessageStr.str;
		}
        
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct char200struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=200)]
		public string str;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct char2048struct
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=2048)]
		public string str;
	}

}
