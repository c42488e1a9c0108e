using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Wrapps stack dll module functions to enable setting
	///	environment variables and import needed API.
	/// </summary>
	public sealed class LoggerHelper
	{
		/// <summary>
		/// Emulates the behaviour of the setting environment 
		/// variable in unmanaged code.
		/// </summary>
		/// <param name="lpName">Environment variable.</param>
		/// <param name="lpValue">Value to be assigned, 
		/// null for unsetting.</param>
		/// <returns>For setting: 0 if error, for unsetting 0 if already unset.</returns>
		[DllImport("kernel32.dll",SetLastError=true)]
		public static extern int SetEnvironmentVariableA(string lpName,string lpValue);

		/// <summary>
		/// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error when a
		/// zero handle comes back.
		/// </summary>
		[DllImport("kernel32.dll",SetLastError=true)]
		public static extern IntPtr GetModuleHandle(string lpModuleName);
		
		/// <summary>
		/// The name is marshalled as a string; GetProcAddress returns zero when the export is not
		/// found.
		/// </summary>
		[DllImport("kernel32.dll",SetLastError=true)]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
	}
}
