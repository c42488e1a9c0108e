/*
 * Records the process's current working directory as a registry value under HKEY_LOCAL_MACHINE, or
 * deletes that value, depending on the single command-line switch. Main checks the argument and
 * hands off to Install or Remove. Those two share no state, and each reopens its keys from the
 * LocalMachine root. Both act on the SOFTWARE subkey and, when a Wow6432Node subkey exists, on its
 * 32-bit mirror as well.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
    class SetRegistry
    {
    static private readonly String usageMessage = "Usage: welsadex_injdn_set_i3_reg.exe <-install / -remove>";
		
	static int Main(string[] args)
	{
            // Exactly one argument is accepted; zero or several arguments print the usage text and
            // exit with -1.
            if(args.Length != 1)
            {
                Console.Out.WriteLine(usageMessage);
                return -1;
            }
            // Equals here is ordinal and case-sensitive, so "-Install" falls through to the
            // illegal-parameters message.
            if(args[0].Equals("-install"))
            {
                return Install();
            }
            if(args[0].Equals("-remove"))
            {
                return Remove();
            }
            Console.Out.WriteLine("Illegal parameters.");
            Console.Out.WriteLine(usageMessage);
            return -1;
	}
        
        private static int Install()
        {
            // The stored path is the working directory at launch, not the executable's folder, so
            // the tool must be started from the intended directory.
            string i3Path = Directory.GetCurrentDirectory();
         
            RegistryKey localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
            // CreateSubKey opens an existing subkey instead of failing, so rerunning install does
            // not break here.
            localKey.CreateSubKey("Precise");

            // The key is reopened writable from the root; the handle returned by CreateSubKey is
            // not used.
            localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Precise", true);
            // Both branches write the same value; the check only picks the console message, so an
            // existing path is overwritten.
            if (localKey.GetValue("Net_Precise_Path") == null)
            {
                localKey.SetValue("Net_Precise_Path", i3Path);
                Console.WriteLine("set I3Path:" + i3Path);
            }
            else
            {
                Console.WriteLine("registry 'Net_Precise_Path' is exist value:" + localKey.GetValue("Net_Precise_Path"));
                Console.WriteLine("Set for new value:" + i3Path);
                localKey.SetValue("Net_Precise_Path", i3Path);
            }
            // A non-null result means a 32-bit registry view exists, so the same value is mirrored
            // there for 32-bit processes.
            localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Wow6432Node", true);
            if (localKey != null)
            {
                // running on 64bit os
                localKey.CreateSubKey("Precise");
                localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Wow6432Node").OpenSubKey("Precise",true);
                if (localKey.GetValue("Net_Precise_Path") == null)
                {
                    localKey.SetValue("Net_Precise_Path", i3Path);
                    Console.WriteLine("set I3Path for 32 bit process:" + i3Path);
                }
                else
                {
                    Console.WriteLine("Registry for 32 bit (On os 64bit) 'Net_Precise_Path' is exist value:" + localKey.GetValue("Net_Precise_Path"));
                    Console.WriteLine("Set for new value:" + i3Path);
                    localKey.SetValue("Net_Precise_Path", i3Path);
                }
            }   
            
            return 0;
        }

        private static int Remove()
        {
            RegistryKey localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Precise", true);
            // A missing key or value is skipped silently, so remove can run repeatedly and still
            // return 0.
            if (localKey != null && localKey.GetValue("Net_Precise_Path") != null)
            {
                localKey.DeleteValue("Net_Precise_Path");
                Console.WriteLine("Delete registry value");
            }

            // Only the value is deleted; the subkeys created by install are left in place.
            if (Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Wow6432Node") != null)
            {
                // running on 64bit os
                localKey = Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Wow6432Node").OpenSubKey("Precise",true);
                if (localKey != null && localKey.GetValue("Net_Precise_Path") != null)
                {
                    localKey.DeleteValue("Net_Precise_Path");
                    Console.WriteLine("Delete registry value for 32 process (On os 64bit)");
                }
            }

            return 0;
        }
	}
}
