/*
 * Checks that the finish step's browser shortcut depends on a browser path registered under App
 * Paths. With the key removed, CreateIEShortCut returns false. With the key set, it writes a
 * desktop launcher that runs the registered browser on the given URL. The key and the launcher are
 * removed afterwards.
 */
using System;
using System.IO;
using com.precise.shared.utils;
using Microsoft.Win32;
using Xunit;

namespace Remote.Tests
{
    /// <summary>The finish step's browser shortcuts, on this machine (Mono's registry, a .desktop launcher for the .lnk).</summary>
    public class ShortcutTests
    {
        /// <summary>
        /// CreateIEShortCut reads the browser's path from this key's default value.
        /// </summary>
        private const string BrowserKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE";

        [Fact]
        public void BrowserShortcutIsMadeOnlyWhereABrowserIsRegistered()
        {
            // A GUID name keeps the launcher from clashing with any file already on the desktop.
            string name = "Precise_" + Guid.NewGuid().ToString("N") + ".lnk";
            string link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name);
            // Passing false means no exception is thrown when the key is already absent.
            Registry.LocalMachine.DeleteSubKeyTree(BrowserKey, false);
            Assert.False(clsUtils.CreateIEShortCut(@"\", name, null, "http://fw:20790", "Start Precise", Environment.SpecialFolder.DesktopDirectory));
            // The empty value name sets the key's default value, which holds the browser path.
            using (RegistryKey browser = Registry.LocalMachine.CreateSubKey(BrowserKey))
                browser.SetValue("", "/usr/bin/browser");
            try
            {
                Assert.True(clsUtils.CreateIEShortCut(@"\", name, "/i3/apmI3.exe", "http://fw:20790/admin", "Start AdminPoint", Environment.SpecialFolder.DesktopDirectory));
                string entry = File.ReadAllText(link);
                // The launcher quotes the browser path and follows it with the URL as its
                // argument.
                Assert.Contains("Exec=\"/usr/bin/browser\" http://fw:20790/admin", entry);
                // The description argument becomes the launcher's Comment line.
                Assert.Contains("Comment=Start AdminPoint", entry);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(BrowserKey, false);
                File.Delete(link);
            }
        }
    }
}
