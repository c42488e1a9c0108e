using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class Common
    {
        /// <summary>
        /// Inline fixed buffer of 200 ANSI chars that the native decrypt fills with the clear text;
        /// the marshaler reads it back up to the first null, so at most 199 characters come back.
        /// </summary>
        private struct char200struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            public string str;
        }

        /// <summary>
        /// Same inline buffer scheme with 2048 chars, used for the native error text.
        /// </summary>
        private struct char2048struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public string str;
        }

        /// <summary>
        /// Field order and the inline 2048-char string must match the native parameter layout,
        /// since the struct is passed by reference.
        /// </summary>
        private struct psin_common_parms_type
        {
            public int iDoDebug;
            public IntPtr hLogger;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public string szChangeToFolder;
            public int iBinaryMode;
        }

        [DllImport("welsadex_common.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void welsadex_common_set_i3_root_folder(string rootFolder);

        [DllImport("welsadex_common.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern void welsadex_common_reset_parms(ref psin_common_parms_type phParms);

        [DllImportAttribute("welsadex_common.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int welsadex_common_decrypt
        (
            ref psin_common_parms_type phParms,
            string szEncryptedText,
            ref char200struct ppClearText,
            ref char2048struct ErrorMessage
        );

        public Common()
        {}

        /// <summary>
        /// Sets the native root folder, fills a parameter block, has the native library reset it,
        /// and then decrypts; the return code is passed through unchanged.
        /// </summary>
        public static int WelsadexCommonDecrypt(string I3RootFolder, string encryptedText, ref string dycryptedText, ref string errorMessage)
        {
            welsadex_common_set_i3_root_folder(I3RootFolder);
            char200struct cleartext;
            cleartext.str = "";
            char2048struct errorstr;
            errorstr.str = "";
            psin_common_parms_type parms;
            parms.hLogger = IntPtr.Zero;
            parms.iBinaryMode = 0;
            parms.iDoDebug = 0;
            parms.szChangeToFolder = "";

            // The reset runs before the decrypt call, and the logger handle is zeroed again
            // afterwards so that no logger handle is passed, whatever the reset wrote.
            welsadex_common_reset_parms(ref parms);
            parms.hLogger = IntPtr.Zero;
            int returncode = welsadex_common_decrypt(ref parms, encryptedText, ref cleartext, ref errorstr);
            // Both outputs are copied whatever the return code is.
            dycryptedText = cleartext.str;
            errorMessage = errorstr.str;
            return returncode;
        }
    }
}
