/*
 * Wraps a native helper library so managed code can read installation and service-account settings
 * from it. Each public method first hands the root folder to the native side and then calls a
 * getter that fills fixed 200-character ANSI buffers. The results are then copied into managed
 * strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class I3ServiceHelperWrapper
    {
        #region I3Service Library Exports
        [DllImport("psin_service_helper_vc6.dll",
            EntryPoint = "psin_sh_set_root_folder",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        static extern int psin_sh_set_root_folder(string rootFolder);

        [DllImport("psin_service_helper_vc6.dll",
            EntryPoint = "psin_sh_get_installation_name",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        static extern int psin_sh_get_installation_name(ref char200struct szInstallId);

        [DllImport("psin_service_helper_vc6.dll",
            EntryPoint = "psin_sh_get_service_authentication",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        static extern int psin_sh_get_service_authentication
		(
			ref Int32			useLocalSystem,
			ref char200struct	szUser,
			ref char200struct	szPassword
		);
        #endregion

        public static void I3GetServiceAuthentication(string I3RootFolder, out Int32 useLocalSystem, out string szUser, out string szPassword)
        {
            // The root folder is passed again before every query, so each call carries its own
            // folder setting.
            psin_sh_set_root_folder(I3RootFolder);
            Int32 _useLocalSystem = 0;
            char200struct _szUser;
            // The field must be assigned before the struct can be passed by ref, because of C#
            // definite-assignment rules.
            _szUser.str = "";
            char200struct _szPassword;
            _szPassword.str = "";
            psin_sh_get_service_authentication(ref _useLocalSystem, ref _szUser, ref _szPassword);
            useLocalSystem = _useLocalSystem;
            szUser = _szUser.str;
            szPassword = _szPassword.str;
        }

        /// <summary>
        /// The incoming value of szInstallationName is never read; it is always overwritten.
        /// </summary>
        public static void I3GetInstallationName(string I3RootFolder, ref string szInstallationName)
        {
            psin_sh_set_root_folder(I3RootFolder);
            char200struct idStruct;
            idStruct.str = "";
            psin_sh_get_installation_name(ref idStruct);
            szInstallationName = idStruct.str;
        }
    }

    public struct char200struct
    {
        /// <summary>
        /// This marshals as an inline 200-character buffer; longer text is truncated to 199
        /// characters plus a terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=200)]
        public string str;
    }
}
