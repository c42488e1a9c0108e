/*
 * Static helpers that read, write and delete a single registry value or subkey under a
 * caller-supplied key, without throwing to the caller. Each method opens or creates the subkey and
 * does one operation. On the success path it closes both the subkey and the passed-in key.
 * Failures come back as a message in the out string strRegError, together with a null or false
 * result, and any exception is caught into that same string. Callers check strRegError, or the
 * bool result, after each call.
 */
using System;
using Microsoft.Win32;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
    public sealed class RegistryWrapper
    {
		
		/// <summary>
		/// Opens the subkey read-only and returns the raw value object. It returns null with
		/// strRegError set when the subkey cannot be opened, when the value is absent or when an
		/// exception occurs.
		/// </summary>
		public static object GetValue(RegistryKey hiveKey, string strSubKey, string strValue, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
			object ret = null;
			strRegError = null;

            try
            {
				hiveKeyCur = hiveKey.OpenSubKey(strSubKey);
				if (hiveKeyCur == null)
				{
					strRegError = "Cannot open the specified sub-key: "+strSubKey;
					return null;
				}
				ret = hiveKeyCur.GetValue(strValue);
				// RegistryKey.GetValue gives null for a value name that does not exist under the
				// subkey, so null here means "missing".
				if (ret == null)
				{
					strRegError = "Cannot open the specified value from: " + strSubKey;
					return null;
				}
				hiveKeyCur.Close();
				hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return null;
            }
	
			return ret;
		}
		
        /// <summary>
        /// Works like GetValue, but the result is cast to byte[]. The cast runs after the try
        /// block, so a value that is not binary raises InvalidCastException to the caller and does
        /// not set strRegError.
        /// </summary>
        public static byte[] GetBinaryValue(RegistryKey hiveKey, string strSubKey, string binValue, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
			object ret = null;
			strRegError = null;
            try
            {
				hiveKeyCur = hiveKey.OpenSubKey(strSubKey);
                if (hiveKeyCur == null)
                {
					strRegError = "Cannot open the specified sub-key";
                    return null;
                }
                ret = hiveKeyCur.GetValue(binValue);
                if (ret == null)
                {
					strRegError = "Cannot open the specified value";
					return null;
                }
				hiveKeyCur.Close();
				hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return null;
            }
			
			strRegError = null;
			return (byte[])ret;
		}

        /// <summary>
        /// CreateSubKey opens the subkey writable and creates any missing keys along the path, so
        /// the value is written even on a fresh machine. Passing a string stores a registry string
        /// value.
        /// </summary>
        public static bool SetStringValue(RegistryKey hiveKey, string strSubKey, string strValue, string strData, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
            try
            {
                hiveKeyCur = hiveKey.CreateSubKey(strSubKey);			
				if (hiveKeyCur == null)
				{
				    strRegError = "Cannot create/open the specified sub-key";
				    return false;
				}
				hiveKeyCur.SetValue(strValue, strData);
                hiveKeyCur.Close();
                hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return false;
            }

			strRegError = null;
			return true;
		}

        /// <summary>
        /// Passing an int to SetValue stores a DWORD; for example, dwData 42 is stored as DWORD
        /// 0x2A.
        /// </summary>
        public static bool SetDWORDValue(RegistryKey hiveKey, string strSubKey, string strValue, int dwData, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
            try
            {
                hiveKeyCur = hiveKey.CreateSubKey(strSubKey);			
				if (hiveKeyCur == null)
				{
				    strRegError = "Cannot create/open the specified sub-key";
				    return false;
				}
				hiveKeyCur.SetValue(strValue, dwData);
                hiveKeyCur.Close();
                hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return false;
            }

			strRegError = null;
			return true;
		}

        /// <summary>
        /// This overload hands SetValue a string, so the stored value has the string kind, not
        /// DWORD. Success is visible only through strRegError being null.
        /// </summary>
        public static void SetDWORDValue(RegistryKey hiveKey, string strSubKey, string strValue, string strData, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
            try
            {
                hiveKeyCur = hiveKey.CreateSubKey(strSubKey);			
				if (hiveKeyCur == null)
				{
				    strRegError = "Cannot create/open the specified sub-key";
				    return;
				}
				hiveKeyCur.SetValue(strValue, strData);
                hiveKeyCur.Close();
                hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return;
            }

			strRegError = null;
			return;
		}

		/// <summary>
		/// Removes the subkey and all of its descendants. A subkey that does not exist makes
		/// DeleteSubKeyTree throw, and that exception's message becomes strRegError.
		/// </summary>
		public static void DeleteSubKeyTree(RegistryKey hiveKey, string strSubKey, out string strRegError)
		{
			strRegError = null;
            try
            {
                hiveKey.DeleteSubKeyTree(strSubKey);
                hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return;
            }

			strRegError = null;
			return;
		}


        public static void DeleteValue(RegistryKey hiveKey, string strSubKey, string strValue, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
			strRegError = null;
            try
            {
				// The second argument opens the key writable, which DeleteValue requires. A
				// missing value name throws and ends up in strRegError.
				hiveKeyCur = hiveKey.OpenSubKey(strSubKey, true);
                if (hiveKeyCur == null)
                {
					strRegError = "Cannot open the specified sub-key";
                    return;
                }
				hiveKeyCur.DeleteValue(strValue);
                hiveKeyCur.Close();
                hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return;
            }

			strRegError = null;	
			return;

		}

		/// <summary>
		/// Reads the value and returns its runtime CLR type, for example Int32 for a DWORD, String
		/// for a registry string and Byte[] for binary data.
		/// </summary>
		public static System.Type GetValueType(RegistryKey hiveKey, string strSubKey, string strValue, out string strRegError)
		{
			RegistryKey hiveKeyCur = null;
			object ret = null;
			strRegError = null;
            try
            {
				hiveKeyCur = hiveKey.OpenSubKey(strSubKey);
                if (hiveKeyCur == null)
                {
                    strRegError = "Cannot open the specified sub-key";
                    return null;
                }
                ret = hiveKeyCur.GetValue(strValue);
                if (ret == null)
                {
					strRegError = "Cannot retrieve the type of the specified value";
					return null;
                }
				hiveKeyCur.Close();
				hiveKey.Close();
            }
            catch(Exception exc)
            {
                strRegError  = exc.Message;
				return null;
            }

			strRegError = null;
			return ret.GetType();
		}

    }
}
