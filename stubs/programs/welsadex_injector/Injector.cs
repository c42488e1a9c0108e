// Stand-in for welsadex_injector.exe (and welsadex_injector_x64.exe, the same program), which installs the native
// injection library injdn.dll into the Windows system folder and names it in the AppInit_DLLs registry value:
//   -install  copies injdn.dll (next to this program) to %windir%\system32 and adds it to AppInit_DLLs;
//   -remove   takes it out of AppInit_DLLs and deletes %windir%\system32\injdn.dll;
//   -status   exit code 2 when %windir%\system32\injdn.dll differs from this program's copy, else 0.
// Exit code 1 on a failure (no windir, no registry key, unknown option).
using System;
using System.IO;
using Microsoft.Win32;

namespace Infra.StandIns
{
    public static class Injector
    {
        private const string INJDN_DLL = "injdn.dll";
        private const string WINDOWS_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows";
        private const string APPINIT_DLLS = "AppInit_DLLs";

        public static int Main(string[] args)
        {
            try
            {
                string windir = Environment.GetEnvironmentVariable("windir");
                if (windir == null || args.Length != 1)
                {
                    Console.Error.WriteLine("Usage: welsadex_injector.exe -install | -remove | -status (with windir set)");
                    return 1;
                }
                string ours = Path.Combine(Path.GetDirectoryName(typeof(Injector).Assembly.Location), INJDN_DLL);
                string system = Path.Combine(Path.Combine(windir, "system32"), INJDN_DLL);
                switch (args[0])
                {
                    case "-install":
                        File.Copy(ours, system, true);
                        SetAppInitDlls(true);
                        Console.Out.WriteLine(INJDN_DLL + " installed in " + system);
                        return 0;
                    case "-remove":
                        SetAppInitDlls(false);
                        File.Delete(system);
                        Console.Out.WriteLine(INJDN_DLL + " removed from " + system);
                        return 0;
                    case "-status":
                        bool different = File.Exists(system) && !Same(ours, system);
                        Console.Out.WriteLine(different ? "A different " + INJDN_DLL + " is in " + system : INJDN_DLL + " is up to date");
                        return different ? 2 : 0;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[0]);
                        return 1;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static bool Same(string a, string b)
        {
            byte[] x = File.ReadAllBytes(a);
            byte[] y = File.ReadAllBytes(b);
            if (x.Length != y.Length)
            {
                return false;
            }
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static void SetAppInitDlls(bool add)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(WINDOWS_KEY))
            {
                string value = ((string)key.GetValue(APPINIT_DLLS, "")).Replace(INJDN_DLL, "").Trim();
                if (add)
                {
                    value = (value + " " + INJDN_DLL).Trim();
                }
                key.SetValue(APPINIT_DLLS, value);
            }
        }
    }
}
