/*
 * Runs the installer's standalone tools against a fresh I3Root in each test and checks their exit
 * codes, console text and trace logs, plus the files, registry values and GAC folders they leave
 * behind. The inputs are real assemblies: a framework 2.0 reference assembly from the Mono
 * install, the EmptyTracker build from the repository, and the installer's own executables, which
 * also serve as framework 4.5 and non-strong-named samples. Exit code 255 throughout is a -1 exit
 * code read as an unsigned byte. Windows locations such as system32 and the GAC are built under
 * i3.Windir, and registry state is set and read through i3.Registry and i3.RegistryValue.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Install.Tests
{
    /// <summary>The installer's checking, detecting, GAC, cleanup, restore and support programs.</summary>
    public class ToolTests
    {
        private const string InstrValidate = "products/dotnet/bin/welsadex_instr_validate.exe";
        private const string GacUtil = "products/dotnet/install/welsadex_gacutil.exe";
        private const string VerifyAssembly = "products/dotnet/install/VerifyAssembly.exe";
        /// <summary>
        /// AppInit_DLLs lives under WindowsKey; ServiceKey is the collector's service entry, which
        /// cleanup must delete.
        /// </summary>
        private const string WindowsKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows";
        private const string ServiceKey = @"System\CurrentControlSet\Services\welsadex_collector_v80_";

        /// <summary>
        /// A framework 2.0 assembly from Mono's 2.0-api folder, used wherever a real pre-4.0 module
        /// is needed.
        /// </summary>
        private static readonly string Fw20Module = "/usr/lib/mono/2.0-api/System.Xml.dll";

        [Fact]
        public void InstrValidate_StaticCheckRunsInstrOnTheModule()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/>");
            i3.Write("products/dotnet/config/instrumentation.xml", "<instrumentation><instances><instance name=\"APP1\"/></instances></instrumentation>");
            string output;
            // -k names the instance and -dll the module to check; the run succeeds because APP1 is
            // defined in both instances.xml and instrumentation.xml.
            Assert.Equal(0, i3.Run(InstrValidate, "", out output, "-k", "APP1", "-dll", Fw20Module, "-m"));
            Assert.Contains("Instrument succesfull for " + Fw20Module, output);
            // instr writes its own trace under logs and names the module there by its full
            // assembly name.
            Assert.Contains("Instrumented System.Xml, Version=2.0.0.0", i3.Read("logs/dotnet.collector.instr_validate.instr.trc"));

            // The instance must be defined, in instances.xml for the validator and in instrumentation.xml for instr.
            Assert.Equal(255, i3.Run(InstrValidate, "", out output, "-k", "NOPE", "-dll", Fw20Module, "-m")); // -1
            Assert.Contains("Invalid instance name", output);
            // APP2 is now in instances.xml but not in instrumentation.xml, so the validator
            // accepts the name and instr's own error text comes back after "Error message:".
            i3.Instances("<instance name=\"APP2\" id=\"2\" process=\"app2.exe\" type=\"general\"/>");
            i3.Run(InstrValidate, "", out output, "-k", "APP2", "-dll", Fw20Module, "-m");
            Assert.Contains("Failed to instrument " + Fw20Module + ".\nError message:\nInstance APP2 is not defined in instrumentation.xml", output);
        }

        /// <summary>-k is optional: without it instr checks the module for all instances.</summary>
        [Fact]
        public void InstrValidate_StaticCheckWithoutAnInstanceRunsInstrForAllInstances()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/>");
            string output;
            // No instrumentation.xml is written and no -k is passed, and the check still exits 0.
            Assert.Equal(0, i3.Run(InstrValidate, "", out output, "-dll", Fw20Module, "-m"));
            Assert.Contains("Instrument succesfull for " + Fw20Module, output);
        }

        [Fact]
        public void InstrValidate_DynamicCheckRunsTheDriverOfTheModulesFramework()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/>");
            string modules = i3.PathOf("modules");
            // The folder mixes a .NET module with a text file named native.dll, and only the .NET
            // module may be handed to the driver.
            Directory.CreateDirectory(modules);
            File.Copy(Fw20Module, Path.Combine(modules, "System.Xml.dll"));
            File.WriteAllText(Path.Combine(modules, "native.dll"), "not a .NET module");
            string output;
            // -f scans a whole folder instead of checking one -dll module.
            Assert.Equal(0, i3.Run(InstrValidate, "", out output, "-f", modules));
            // For each .NET module the validator copies the driver template for that module's
            // framework to support\dncol under the instance's process name, app1.exe, then runs it
            // with -k and the module's quoted full path; the byte comparison below shows the fw2.0
            // template was chosen.
            Assert.Contains("Executing products\\dotnet\\support\\dncol\\app1.exe -k APP1 -dll \"" + modules + "\\System.Xml.dll\"", output);
            Assert.DoesNotContain("native.dll", output);
            Assert.DoesNotContain("Failed to run template", output);
            Assert.Equal(File.ReadAllBytes(i3.PathOf("products/dotnet/bin/welsadex_instr_driver_fw2.0.template.exe")),
                File.ReadAllBytes(i3.PathOf("products/dotnet/support/dncol/app1.exe")));
        }

        [Fact]
        public void GacUtilAndInstrValidate_InstallIntoTheGacListAndValidateFromIt()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/>");
            i3.Write("products/dotnet/config/instrumentation.xml", "<instrumentation><instances><instance name=\"APP1\"/></instances></instrumentation>");
            // A strong-named Tracker.dll built from the repository's EmptyTracker project, which
            // the GAC accepts.
            string tracker = Path.Combine(I3Root.Repo, "013_AlvovioAPMI4DotNetCollectorInsta", "EmptyTracker", "bin", "Tracker.dll");
            string output;
            Assert.Equal(0, i3.Run(GacUtil, "", out output, "-i", tracker));
            Assert.Contains("Ended, returnCode=0", output);
            // VerifyAssembly.exe has no strong name, so the GAC install refuses it and the tool
            // exits with -1.
            Assert.Equal(255, i3.Run(GacUtil, "", out output, "-i", i3.PathOf(VerifyAssembly))); // -1: no strong name
            Assert.Contains("has no strong name", output);
            Assert.Equal(0, i3.Run(GacUtil, "", out output, "-l"));
            // -l prints one full assembly name per line, so the surrounding newlines make this a
            // whole-line match.
            Assert.Contains("\n" + System.Reflection.AssemblyName.GetAssemblyName(tracker).FullName + "\n", output);

            // With -gac, -dll takes a bare file name that is found under Windir\assembly\GAC_MSIL,
            // and a copy of the found file lands in support\dncol\gac-copy.
            Assert.Equal(0, i3.Run(InstrValidate, "", out output, "-k", "APP1", "-dll", "Tracker.dll", "-gac", "-m"));
            Assert.Contains(i3.Windir + "\\assembly\\GAC_MSIL\\Tracker\\", output);
            Assert.Contains("Instrument succesfull for Tracker.dll", output);
            Assert.True(File.Exists(i3.PathOf("products/dotnet/support/dncol/gac-copy/Tracker.dll")));
        }

        [Fact]
        public void CleanupInstall_RemovesServiceGacAndInjectionAndLeavesTheEmptyTracker()
        {
            I3Root i3 = new I3Root();
            i3.Registry(ServiceKey, "ImagePath", "welsadex_collector.exe");
            // injdn.dll shares AppInit_DLLs with another entry, so cleanup must drop only its own
            // name.
            i3.Registry(WindowsKey, "AppInit_DLLs", "other.dll injdn.dll");
            string system32 = Path.Combine(i3.Windir, "system32");
            File.WriteAllText(Path.Combine(system32, "injdn.dll"), "injdn");
            // A .bak.1 already exists, so the next free backup name is .bak.2.
            File.WriteAllText(Path.Combine(system32, "injdn.dll.bak.1"), "older injdn");
            // Old entries in both the GAC_MSIL and the GAC folders, in the versioned name__token
            // folder layout.
            Directory.CreateDirectory(Path.Combine(i3.Windir, "assembly", "GAC_MSIL", "I3CommonWrapper", "1.0.0.0__0123456789abcdef"));
            Directory.CreateDirectory(Path.Combine(i3.Windir, "assembly", "GAC", "Tracker", "1.0.0.0__0123456789abcdef"));
            string output;
            // The single newline is the program's only standard input.
            i3.Run("products/dotnet/install/welsadex_cleanupInstall.exe", "\n", out output);
            Assert.Contains("injdn.dll was renamed to injdn.dll.bak.2", output);
            Assert.Contains("welsadex_cleanup: Ended", output);
            Assert.False(i3.RegistryKeyExists(ServiceKey));
            Assert.Equal("other.dll", i3.RegistryValue(WindowsKey, "AppInit_DLLs").Trim());
            // system32 must end up holding exactly these two names, so injdn.dll has been renamed
            // and the earlier .bak.1 is gone as well.
            Assert.Equal(new[] { "injdn.dll.bak.2", "regsvr32" }, System.Array.ConvertAll(Directory.GetFiles(system32), Path.GetFileName).OrderBy(f => f));
            Assert.False(Directory.Exists(Path.Combine(i3.Windir, "assembly", "GAC_MSIL", "I3CommonWrapper")));
            Assert.False(Directory.Exists(Path.Combine(i3.Windir, "assembly", "GAC", "Tracker")));
            // The empty Tracker from the program's resources is what the GAC holds now.
            string[] trackers = Directory.GetFiles(Path.Combine(i3.Windir, "assembly", "GAC_MSIL", "Tracker"), "Tracker.dll", SearchOption.AllDirectories);
            Assert.Single(trackers);
            Assert.Equal("Tracker", System.Reflection.AssemblyName.GetAssemblyName(trackers[0]).Name);
            Assert.NotEmpty(System.Reflection.AssemblyName.GetAssemblyName(trackers[0]).GetPublicKeyToken());
        }

        [Fact]
        public void EventLog_ExportsTheErrorsAndWarningsOfALog()
        {
            I3Root i3 = new I3Root();
            // MONO_EVENTLOG_TYPE holds "local:" followed by the store folder, so the prefix is cut
            // off to get that folder.
            string store = i3.Environment["MONO_EVENTLOG_TYPE"].Substring("local:".Length);
            // Mono's local event log store: one folder per log, one file per entry.
            string log = Path.Combine(store, "Application");
            Directory.CreateDirectory(log);
            // Three entries, of which only the Error and the Warning may be exported, in index
            // order.
            Entry(log, 1, 7, EventLogEntryType.Error, "disk failed");
            Entry(log, 2, 8, EventLogEntryType.Information, "all fine");
            Entry(log, 3, 9, EventLogEntryType.Warning, "disk low");
            string output;
            // -o takes a name template whose [machine] and [log-name] are replaced, giving
            // ev_localhost_Application.log in support\dncol.
            Assert.Equal(0, i3.Run("products/dotnet/bin/welsadex_event_log.exe", "", out output, "-l", "Application", "-o", "ev_[machine]_[log-name].log"));
            string[] lines = File.ReadAllLines(i3.PathOf("products/dotnet/support/dncol/ev_localhost_Application.log"));
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Error\t", lines[0]);
            // Each exported line is tab-separated and ends with the source, the category in
            // parentheses, the event id and the message, matching the first Entry call.
            Assert.EndsWith("\tapp1\t(0)\t7\tdisk failed", lines[0]);
            Assert.StartsWith("Warning\t", lines[1]);

            // An unknown option ends the run with -1.
            Assert.Equal(255, i3.Run("products/dotnet/bin/welsadex_event_log.exe", "", out output, "-bogus")); // -1
        }

        private static void Entry(string log, int index, int eventId, EventLogEntryType type, string message)
        {
            File.WriteAllText(Path.Combine(log, index + ".log"), "InstanceID: " + eventId + "\nEntryType: " + (int)type
                + "\nSource: app1\nCategory: 0\nTimeGenerated: 20261213101010000\nReplacementStrings: 1\n" + message + "\0");
        }

        [Fact]
        public void VerifyAssembly_ChecksExeNamesAndTheFrameworkOfFullPaths()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/>");
            string output;
            // A bare exe name that an instance already uses passes with +OK and is only noted in
            // the install trace.
            Assert.Equal(0, i3.Run(VerifyAssembly, "process-name app1.exe\ntype regular\n", out output));
            Assert.Equal("+OK", output.Trim());
            Assert.Contains("Instance APP1 already defined for process app1.exe", i3.Read("logs/dotnet.collector.install.trc"));
            // A bare name that does not end in .exe gets exit code 3.
            Assert.Equal(3, i3.Run(VerifyAssembly, "process-name app1.dll\ntype regular\n", out output));

            // Full paths are opened and their framework is reported: the installer's own
            // PostInstall.exe is a 4.5 module.
            string fw45 = i3.Root + "\\products\\dotnet\\install\\PostInstall.exe";
            Assert.Equal(0, i3.Run(VerifyAssembly, "process-name " + fw45 + "\ntype regular\n", out output));
            Assert.Contains(fw45 + " is FW4.5 Module", output);
            // The 2.0 module's path is joined with a backslash, the Windows form the tool is
            // given.
            string fw20 = Path.GetDirectoryName(Fw20Module) + "\\System.Xml.dll";
            Assert.Equal(0, i3.Run(VerifyAssembly, "process-name " + fw20 + "\ntype regular\n", out output));
            Assert.Contains(fw20 + " is FW2.0 Module", output);
            // A file that is not an assembly at all returns 1, with the reason written only to the
            // trace.
            Assert.Equal(1, i3.Run(VerifyAssembly, "process-name " + i3.Root + "\\logs\\.gitkeep\ntype regular\n", out output));
            Assert.Contains("This is NOT a .NET file", i3.Read("logs/dotnet.collector.install.trc"));
        }

        [Fact]
        public void Restore_RebuildsTheInstancesFromTheRegistryAndTheWarehouse()
        {
            I3Root i3 = new I3Root();
            // Warehouse rows supply the instance ids, and rows for another server must be ignored.
            string warehouse = "<PW_DN_INSTANCES>"
                + "<row><INCE_SERVER>myhost</INCE_SERVER><INCE_NAME>APP1</INCE_NAME><INCE_ID>1</INCE_ID></row>"
                + "<row><INCE_SERVER>myhost</INCE_SERVER><INCE_NAME>WEB1</INCE_NAME><INCE_ID>2</INCE_ID></row>"
                + "<row><INCE_SERVER>otherhost</INCE_SERVER><INCE_NAME>APP9</INCE_NAME><INCE_ID>9</INCE_ID></row></PW_DN_INSTANCES>";
            // The instances tree gives each instance's process and type under DN and the server
            // name; restore pairs each instance with the warehouse row that has the same name to
            // get its id.
            i3.FocalPoint("<instances><DN><myhost>"
                + "<APP1><process-name>C:\\apps\\app1.exe</process-name><type>general</type></APP1>"
                + "<WEB1><process-name>w3wp.exe</process-name><type>web</type></WEB1></myhost></DN></instances>", warehouse);
            string output;
            // Restore takes no input, reads everything from the Focal Point and writes
            // instances.restored.xml.
            Assert.Equal(0, i3.Run("products/dotnet/utils/tools/welsadex_restore.exe", "", out output));
            string restored = i3.Read("products/dotnet/config/instances.restored.xml");
            // As in post-install, the full process path splits into process and path, and every
            // restored instance gets enabled="true".
            Assert.Contains("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" path=\"C:\\apps\" type=\"general\" enabled=\"true\" />", restored);
            Assert.Contains("<instance name=\"WEB1\" id=\"2\" process=\"w3wp.exe\" type=\"web\" enabled=\"true\" />", restored);
            Assert.DoesNotContain("APP9", restored);

            // An id that is not a number breaks instances.xsd.
            i3.FocalPoint("<instances><DN><myhost><APP1><process-name>app1.exe</process-name><type>general</type></APP1></myhost></DN></instances>",
                "<PW_DN_INSTANCES><row><INCE_SERVER>myhost</INCE_SERVER><INCE_NAME>APP1</INCE_NAME><INCE_ID>one</INCE_ID></row></PW_DN_INSTANCES>");
            Assert.Equal(255, i3.Run("products/dotnet/utils/tools/welsadex_restore.exe", "", out output)); // -1
        }

        [Fact]
        public void DetectHandler_DetectsOsIisCollectorAndSqlServer()
        {
            I3Root i3 = new I3Root();
            i3.FocalPoint("", "");
            // These registry entries map the SQL instance INST2 to MSSQL.2 and that key to its
            // SQLPath, from which the handler builds C:\SQL\MSSQL\Binn\sqlservr.exe.
            i3.Registry(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", "INST2", "MSSQL.2");
            i3.Registry(@"SOFTWARE\Microsoft\Microsoft SQL Server\MSSQL.2\Setup", "SQLPath", "C:\\SQL\\MSSQL");
            // An inetsrv folder alone is not enough: IIS is still reported as not found.
            Directory.CreateDirectory(Path.Combine(i3.Windir, "system32", "inetsrv"));
            string output;
            // Each argument after the program names a check; bogus is unknown, yet the run still
            // exits 0 and reports the bad argument through the +24001 message.
            Assert.Equal(0, i3.Run("products/dotnet/install/welsadex_detect_handler.exe", "server-name srv1\n", out output, "os", "IIS", "col", "sql", "bogus"));
            Assert.Contains("OS Validity Check : True", output);
            Assert.Contains("No IIS Installation found", output);
            // Detected values come back as +/instances/DN/<server>/<instance>/<key> value lines,
            // with the server taken from server-name srv1 and the instance named SQL1.
            Assert.Contains("+/instances/DN/srv1/SQL1/process-name C:\\SQL\\MSSQL\\Binn\\sqlservr.exe\n+SUCCESS", output);
            Assert.Contains("+/instances/DN/srv1/SQL1/type sql-server", output);
            Assert.Contains("+24001: General detection error: %REASON%.\n+PARAM REASON=Illegal arguments", output);
        }
    }
}
