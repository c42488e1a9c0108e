using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Alvovio.APM.I4DotNet.Collector.Security
{
	/// <summary>
	/// Runs the calling thread as another account: ChangeUser logs the account on and impersonates
	/// it, RestoreUser goes back to the process account.
	/// </summary>
	internal sealed class Impersonation
	{
		private const int LOGON32_LOGON_INTERACTIVE = 2;
		private const int LOGON32_PROVIDER_DEFAULT = 0;

		private static WindowsImpersonationContext impersonationContext = null;

		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
			int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern bool CloseHandle(IntPtr handle);

		internal static void ChangeUser(string user, string password, string domain)
		{
			IntPtr token = IntPtr.Zero;
			if (!LogonUser(user, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token))
			{
				throw new Exception("LogonUser failed for " + domain + "\\" + user + ", error=" + Marshal.GetLastWin32Error());
			}
			try
			{
				impersonationContext = new WindowsIdentity(token).Impersonate();
			}
			finally
			{
				CloseHandle(token);
			}
		}

		internal static void RestoreUser()
		{
			if (impersonationContext != null)
			{
				impersonationContext.Undo();
				impersonationContext = null;
			}
		}
	}
}
