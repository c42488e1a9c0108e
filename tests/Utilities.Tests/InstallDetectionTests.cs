/*
 * Runs installer tools in-process through Program.Run and checks their console output, their exit
 * codes and the machine state they touch. The OS and IIS checks read the environment, with IIS
 * detection pointed at a fake windir tree. The registry tests really write and remove values under
 * HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER, so they need a user allowed to do so.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Utilities.Tests
{
    public class InstallDetectionTests
    {
        [Fact]
        public void DetectOs_PrintsValidityAndPasses()
        {
            string output;
            int rc = Program.Run("welsadex_detect_os", "Alvovio.APM.I4DotNet.Collector.Install.DetectOS", Path.GetTempPath(), out output, "-print");
            Assert.Equal(0, rc);
            // Environment.OSVersion.Version is concatenated through its ToString, the same form
            // the tool is expected to print.
            Assert.Contains("OS Version number is " + Environment.OSVersion.Version, output);
            Assert.Contains("OS Validity Check : True", output);
        }

        [Fact]
        public void DetectIis_ReportsNoneThenIis5FromTheWindirTree()
        {
            string windir = Path.Combine(Program.NewI3Root(), "windows");
            string inetsrv = Path.Combine(windir, "system32", "inetsrv");
            Directory.CreateDirectory(inetsrv);
            // Points windir at the fake tree so detection looks only at files created here; the
            // variable stays set in this process afterwards.
            Environment.SetEnvironmentVariable("windir", windir);
            string output;
            // With an empty inetsrv folder the tool reports no installation; its exit code is not
            // checked.
            Program.Run("welsadex_detect_iis", "Alvovio.APM.I4DotNet.Collector.Install.CollectorDetectIIS", windir, out output, "srv1");
            Assert.Contains("No IIS Installation found", output);

            // An empty inetinfo.exe is enough, since detection depends only on the file being
            // present; the srv1 argument appears in each printed key.
            File.WriteAllText(Path.Combine(inetsrv, "inetinfo.exe"), "");
            Program.Run("welsadex_detect_iis", "Alvovio.APM.I4DotNet.Collector.Install.CollectorDetectIIS", windir, out output, "srv1");
            Assert.Contains("+/instances/DN/srv1/IIS5/application-name IIS5", output);
            Assert.Contains("+/instances/DN/srv1/IIS5/process-name aspnet_wp.exe", output);
        }

        [Fact]
        public void InjdnSetI3Reg_InstallsAndRemovesThePrecisePath()
        {
            string root = Program.NewI3Root();
            string output;
            // The value written is the folder the tool ran in, which is the new root passed as the
            // working folder.
            Assert.Equal(0, Program.Run("welsadex_injdn_set_i3_reg", "Alvovio.APM.I4DotNet.Collector.Install.SetRegistry", root, out output, "-install"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Precise"))
                Assert.Equal(root, key.GetValue("Net_Precise_Path"));

            Assert.Equal(0, Program.Run("welsadex_injdn_set_i3_reg", "Alvovio.APM.I4DotNet.Collector.Install.SetRegistry", root, out output, "-remove"));
            // -remove deletes only the value: the key must still open for GetValue to return null.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Precise"))
                Assert.Null(key.GetValue("Net_Precise_Path"));

            // Any unknown option makes Main return -1.
            Assert.Equal(-1, Program.Run("welsadex_injdn_set_i3_reg", "Alvovio.APM.I4DotNet.Collector.Install.SetRegistry", root, out output, "-bogus"));
        }

        [Fact]
        public void RegistryHandler_WritesAndReadsTheEntriesOfItsFile()
        {
            string root = Program.NewI3Root();
            string file = Path.Combine(root, "entries.xml");
            File.WriteAllText(file, "<registry>"
                + "<entry root=\"HKEY_CURRENT_USER\" path=\"SOFTWARE\\UtilTest\" name=\"Count\" type=\"DWORD\" value=\"42\"/>"
                + "<entry root=\"HKEY_CURRENT_USER\" path=\"SOFTWARE\\UtilTest\" name=\"Text\" type=\"String\" value=\"a b\"/>"
                + "</registry>");
            string output;
            // The DWORD entry's text "42" comes back from the registry as the integer 42, and the
            // String entry comes back as its text.
            Assert.Equal(0, Program.Run("welsadex_registry_handler", "Alvovio.APM.I4DotNet.Collector.Install.Welsadex_Registry_Handler", root, out output, "-write", "-file", file));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\UtilTest"))
            {
                Assert.Equal(42, key.GetValue("Count"));
                Assert.Equal("a b", key.GetValue("Text"));
            }
            Assert.Equal(0, Program.Run("welsadex_registry_handler", "Alvovio.APM.I4DotNet.Collector.Install.Welsadex_Registry_Handler", root, out output, "-read", "-file", file));
            // -read prints one line per entry as root::path::name followed by the value data.
            Assert.Contains(@"HKEY_CURRENT_USER::SOFTWARE\UtilTest::Text value data is: a b", output);

            // The shipped registry.xml validates against registry.xsd; a file that breaks the schema stops the run.
            Assert.Equal(0, Program.Run("welsadex_registry_handler", "Alvovio.APM.I4DotNet.Collector.Install.Welsadex_Registry_Handler", root, out output, "-read"));
            // An unknown root name with no value attribute breaks the schema, so Main returns
            // non-zero.
            File.WriteAllText(file, "<registry><entry root=\"HKEY_NOWHERE\" path=\"x\" name=\"y\" type=\"String\"/></registry>");
            Assert.NotEqual(0, Program.Run("welsadex_registry_handler", "Alvovio.APM.I4DotNet.Collector.Install.Welsadex_Registry_Handler", root, out output, "-read", "-file", file));
        }
    }
}
