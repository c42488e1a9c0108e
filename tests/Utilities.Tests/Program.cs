/*
 * Helpers shared by the utility tests: NewI3Root copies the repo's config into a fresh temp tree,
 * RunExe starts a built tool as a mono process, and Run calls a tool's Main in this process. Run
 * swaps the process-wide console writers and working folder for the duration of the call, which is
 * why test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Utilities.Tests
{
    /// <summary>Runs a program's own Main on a temporary copy of the repo's I3 root tree.</summary>
    internal static class Program
    {
        internal static readonly string RepoI3Root =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "i3root"));

        internal static string NewI3Root()
        {
            // A new GUID-named folder per call, holding only the copied config and an empty logs
            // folder.
            string root = Path.Combine(Path.GetTempPath(), "i3root-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(RepoI3Root, "products", "dotnet", "config"), Path.Combine(root, "products", "dotnet", "config"));
            Directory.CreateDirectory(Path.Combine(root, "logs"));
            return root;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>Starts a built program under Mono, as its callers do, one process a run; returns exit code and output.</summary>
        internal static int RunExe(string exe, string cwd, out string output, params string[] args)
        {
            // Each argument is wrapped in double quotes and joined with spaces; the exe path is
            // resolved against the test binaries' folder.
            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));
            psi.WorkingDirectory = cwd;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
            {
                // Standard output is read to the end before waiting, so the child cannot stall on
                // a full pipe; standard error is not captured.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>Calls Main of the named type in the named assembly from the given folder; returns exit code and output.</summary>
        internal static int Run(string assembly, string type, string cwd, out string output, params string[] args)
        {
            // GetType with true throws when the type is missing; Main is found whether it is
            // public or not.
            MethodInfo main = Assembly.Load(assembly).GetType(type, true)
                .GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            string oldCwd = Environment.CurrentDirectory;
            StringWriter sw = new StringWriter();
            // Output and error go to one writer, so the captured text keeps their order.
            Console.SetOut(sw);
            Console.SetError(sw);
            try
            {
                Environment.CurrentDirectory = cwd;
                // The args array is the single argument of Main; a void Main returns null and
                // counts as exit code 0.
                object rc = main.Invoke(null, new object[] { args });
                return rc is int ? (int)rc : 0;
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
                Environment.CurrentDirectory = oldCwd;
                // Set in finally so output holds what was written even when Main throws.
                output = sw.ToString();
            }
        }
    }
}
