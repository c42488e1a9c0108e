/*
 * Runs the collector's logger, its licence check and two of its programs in-process against
 * temporary I3 roots, then checks what they write to the root's log files. NewI3Root builds each
 * root from the repository's config and a settings text. Run calls a program's Main with that root
 * as both the working directory and an environment value. Test parallelization is turned off for
 * the assembly because Run changes the current directory, the console writers and an environment
 * variable for the whole process.
 */
using System;
using System.IO;
using System.Reflection;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Native.Tests
{
    /// <summary>The jobs that reach the native stand-ins (stubs/native), on a temporary I3 root.</summary>
    public class NativeStandInTests
    {
        /// <summary>
        /// The repository's i3root folder, five levels up from the test output folder.
        /// </summary>
        private static readonly string RepoI3Root =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "i3root"));

        /// <summary>A temporary I3 root with the repo's config and the given infra/etc/i3.settings lines.</summary>
        private static string NewI3Root(string settings)
        {
            // A fresh folder per call, named with a GUID without hyphens, so tests never share
            // logs; only the top-level files of the config folder are copied.
            string root = Path.Combine(Path.GetTempPath(), "i3root-" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(RepoI3Root, "products", "dotnet", "config");
            Directory.CreateDirectory(Path.Combine(root, "products", "dotnet", "config"));
            foreach (string f in Directory.GetFiles(config))
                File.Copy(f, Path.Combine(root, "products", "dotnet", "config", Path.GetFileName(f)));
            Directory.CreateDirectory(Path.Combine(root, "logs"));
            Directory.CreateDirectory(Path.Combine(root, "infra", "etc"));
            File.WriteAllText(Path.Combine(root, "infra", "etc", "i3.settings"), settings);
            return root;
        }

        /// <summary>Calls the program's Main from the I3 root, as its start command does; returns its exit code.</summary>
        private static int Run(string assembly, string type, string root, params string[] args)
        {
            // Main may be public or non-public; GetType with true throws when the type is missing,
            // and the cast below requires Main to return int.
            MethodInfo main = Assembly.Load(assembly).GetType(type, true)
                .GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            string oldCwd = Environment.CurrentDirectory;
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            // The root is given through I3_DOTNET_ROOT_FOLDER as well as the current directory.
            // Console output is discarded while Main runs, and the directory and writers are
            // restored even if Main throws, in which case Invoke wraps the exception in a
            // TargetInvocationException.
            Environment.SetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER", root);
            Console.SetOut(TextWriter.Null);
            Console.SetError(TextWriter.Null);
            try
            {
                Environment.CurrentDirectory = root;
                return (int)main.Invoke(null, new object[] { args });
            }
            finally
            {
                Environment.CurrentDirectory = oldCwd;
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
            }
        }

        [Fact]
        public void Logger_WritesTheRecordsItsLevelLetsThroughUnderTheI3Root()
        {
            // The level for com.test.native is WARNING, so the SEVERE record is written with its
            // id and with %s and %d filled in, while the INFO record is dropped and isLogged(INFO)
            // is false. The log file's name comes from the process name given to setProcessAgent.
            string root = NewI3Root("I3_LOG_LEVEL.com.test.native WARNING\n");
            ProcessSettings.setI3RootFolder(root);
            ProcessSettings.setProcessAgent("dotnet.test.native", "DN", "DNCOL", "DN", "");
            Logger logger = new Logger(new LoggerConfig("com.test.native", "DN", "DNCOL"));

            logger.log(Level.SEVERE, 7, "agent %s failed %d times", "x", 3);
            logger.log(Level.INFO, 8, "below the level");

            string text = File.ReadAllText(Path.Combine(root, "logs", "dotnet.test.native.log"));
            Assert.Contains("SEVERE com.test.native 7", text);
            Assert.Contains("agent x failed 3 times", text);
            Assert.DoesNotContain("below the level", text);
            Assert.False(logger.isLogged(Level.INFO));
        }

        [Fact]
        public void LicenceCheck_IsRefused()
        {
            int isValid;
            string errorMessage;
            // The licence check on a fresh root must set isValid to 0 and return a non-empty
            // message.
            I3LmWrapper.I3PsinLc(NewI3Root(""), "DN", "DNCOL", "DNCOL", Environment.MachineName, "key", out isValid, out errorMessage);
            Assert.Equal(0, isValid);
            Assert.NotEqual("", errorMessage);
        }

        [Fact]
        public void Control_StartsAndReachesItsOperation()
        {
            // The installation name inst1 from the settings must appear in the service name that
            // the status operation logs.
            string root = NewI3Root("I3_LOG_LEVEL FINE\nI3_INSTALLATION_NAME inst1\nI3_FP_PORT 20000\n");
            Run("welsadex_dncol_control", "Alvovio.APM.I4DotNet.Collector.Control.CollectorControl", root, "-t", "DNCOL", "-o", "status");
            string log = File.ReadAllText(Path.Combine(root, "logs", "dotnet.collector.dncol_control.log"));
            Assert.Contains("have configured I3 log, I3 root folder is " + root, log);
            Assert.Contains("GetStatus: stsEngineServiceName=welsadex_sts_8.7_inst1", log);
        }

        [Fact]
        public void Guard_StartsAndMeasuresTheCollectors()
        {
            string root = NewI3Root("I3_LOG_LEVEL FINE\n");
            // With -sleep 0 and -runonce, the guard measures only once and must exit with 0.
            Assert.Equal(0, Run("garrivel", "Alvovio.APM.I4DotNet.Collector.Guard.CollectorGuard", root, "-sleep", "0", "-runonce"));
            string log = File.ReadAllText(Path.Combine(root, "logs", "dotnet.collector.dncol_guard.log"));
            Assert.Contains("Main: getNumOfCPUs=" + Environment.ProcessorCount, log);
            Assert.Contains("Main: pData= ", log);
            Assert.Contains("Main: running only once!", log);
        }
    }
}
