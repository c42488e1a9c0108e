/*
 * Wraps the native psin_hash.dll library through P/Invoke. The constructor opens a native handle
 * with CHV_init and publishes the new object in the static consistentHash field; the finalizer
 * releases the handle with CHV_close. GetSQLHash and GetHashValue both call into the library under
 * one static lock shared by every instance, so native hash calls never overlap within the process.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Alvovio.APM.I4DotNet.Collector.Files;


namespace Alvovio.APM.I4DotNet.Collector.Utils
{
	public sealed class ConsistentHash
	{
		// Holds the hash handle
		private IntPtr	  m_hashHandle = (IntPtr) 0;
		private static object lockhash = new object();
		/// <summary>
		/// 65001 is the Windows code page number for UTF-8, the kind of value the codePage
		/// parameter of CHV_getCollapsedHashValueWithEncoding takes.
		/// </summary>
		private static int  CP_UTF8 = 65001;
		public static ConsistentHash consistentHash;


		public ConsistentHash()
		{
			// Each new instance replaces the static reference, so consistentHash always points at
			// the most recently constructed object.
			consistentHash = this;
			m_hashHandle = CHV_init();
		}

		[DllImport("psin_hash.dll",    
		 EntryPoint="CHV_getCollapsedHashValue",
		 CharSet=CharSet.Unicode,
		 CallingConvention=CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		public static extern long CHV_getCollapsedHashValue(IntPtr hdl, char[] wszBuffer);

		[DllImport("psin_hash.dll",
		 EntryPoint="CHV_init",
		 CharSet=CharSet.Unicode,
		 CallingConvention=CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		public static extern IntPtr CHV_init();

		[DllImport("psin_hash.dll",
		 EntryPoint="CHV_close",
		 CharSet=CharSet.Unicode,
		 CallingConvention=CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		public static extern void CHV_close(IntPtr hashWorkBuffer);
        
		[DllImport("psin_hash.dll",
		 EntryPoint="CHV_getCollapsedHashValueWithEncoding",
		 CallingConvention=CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		public static extern long CHV_getCollapsedHashValueWithEncoding(IntPtr hdl, int codePage, byte[] wszBuffer);

		[DllImport("psin_hash.dll",
		 EntryPoint="CHV_getHashValue",
		 CharSet=CharSet.Unicode,
		 CallingConvention=CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		public static extern long CHV_getHashValue(string str);

		public long GetSQLHash(string sql)
		{
			long returnValue;

			// ADD lock
			lock(lockhash)
			{
				// The text is passed as a NUL-terminated char array, which CharSet.Unicode
				// marshals as UTF-16. Exceptions are not caught here; SQLStatements.AddStatement
				// catches them and falls back.
				returnValue = CHV_getCollapsedHashValue(m_hashHandle, (sql + '\0').ToCharArray());
			}
			return(returnValue);
		}

		public long GetHashValue(string str)
		{
			long returnValue = 0;
			// Every :: becomes a dot, so A::B is hashed as A.B.
			str = str.Replace("::", ".");
			UnicodeEncoding unicodeEnc = new UnicodeEncoding();

			// The appended NUL survives the UTF-16 round trip, so the string handed to the native
			// call ends in an explicit terminator.
			byte[] bytesStr = unicodeEnc.GetBytes(str + '\x0');
			var unicodeString = unicodeEnc.GetString(bytesStr);
			try
			{
				// ADD lock
				lock(lockhash)
				{
					returnValue = CHV_getHashValue(unicodeString);
				}
			}
			catch (Exception e)
			{
				// On failure the error is written to the console and 0 is returned.
				Console.WriteLine("faild when running CHV_getHashValue mathode - unicodeString:" + unicodeString + " " + e.Message + " " + e.StackTrace);
			}

			return(returnValue);
		}

		~ConsistentHash()
		{
			// Runs on the finalizer thread once the object is collected, releasing the handle that
			// CHV_init returned.
			CHV_close(m_hashHandle);
		}
	}
}
