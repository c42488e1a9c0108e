/*
 * Wraps two native cdecl functions from psin_lm_vc6.dll in one static call. It passes a root
 * folder to the native library first, then hands it the product, installation, feature, server and
 * key strings, and returns the validity flag and message it reports back.
 */
using System.Runtime.InteropServices;


namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers {

	public sealed class I3LmWrapper {

		[ DllImport ( "psin_lm_vc6.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=false ) ]
		extern static int psin_lc_set_i3_root_folder ( [ MarshalAs( UnmanagedType.LPStr, SizeConst = 512) ] string rootFolder );
		[ DllImport ( "psin_lm_vc6.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError=false ) ]
		extern static int psin_lc ( [ MarshalAs( UnmanagedType.LPStr, SizeConst = 512 ) ] string szProductCode,
                                    [ MarshalAs( UnmanagedType.LPStr, SizeConst = 100 ) ] string szInstallationCode,
                                    [ MarshalAs( UnmanagedType.LPStr, SizeConst = 512 ) ] string szFeatureCode,
                                    [ MarshalAs( UnmanagedType.LPStr, SizeConst = 512 ) ] string szServerName,
                                    [ MarshalAs( UnmanagedType.LPStr, SizeConst = 100 ) ] string szUniqueKey,
                                    ref int isValid, ref  char2048struct errorMessage );

        public static void I3PsinLc ( string rootFolder, string szProductCode,  string szInstallationCode, string szFeatureCode,
           string szServerName, string szUniqueKey, out int isValid, out string errorMessage ) {
            // The root folder is set before each check, and its return code is not examined.
            psin_lc_set_i3_root_folder(rootFolder);
            // An out parameter must be assigned before it can be passed by ref, so the flag starts
            // at 0.
            isValid = 0;
            char2048struct msg = new char2048struct();
            msg.str = "";
            // The message struct is passed by ref so the native function can write into its
            // 2048-character buffer.
            psin_lc(szProductCode, szInstallationCode, szFeatureCode, szServerName,
                       szUniqueKey, ref isValid, ref msg);
            errorMessage = msg.str;
        }
    }
}
