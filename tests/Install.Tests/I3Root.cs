/*
 * Sets up a throwaway install tree for install tests. The constructor copies the repository's
 * i3root and stubs/windir into one temp folder, marks every .exe there executable and fills
 * Environment with the variables programs run with. Write, Instances and FocalPoint place files
 * under the root. Registry, RegistryValue and RegistryKeyExists work on values.xml files in the
 * folder layout that the Mono registry store uses under LocalMachine. Run starts a program under
 * mono with that environment, feeds it stdin, and returns its exit code along with all of its
 * stdout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Install.Tests
{
    /// <summary>
    /// A temporary copy of the repo's I3 root tree, with its own Windows folder (a copy of stubs/windir), Mono
    /// registry store, event log store and HOME; its programs run as their README commands start them.
    /// </summary>
    internal sealed class I3Root
    {
        /// <summary>
        /// Five levels up from the test binary folder is the repository, which holds both i3root
        /// and stubs/windir.
        /// </summary>
        internal static readonly string Repo =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));

        internal readonly string Root;
        internal readonly string Windir;
        internal readonly Dictionary<string, string> Environment = new Dictionary<string, string>();
        private readonly string registry;

        internal I3Root()
        {
            // The root, windows, registry, eventlog and home folders are all siblings under one
            // GUID-named temp folder.
            string temp = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
            Root = Path.Combine(temp, "i3root");
            Windir = Path.Combine(temp, "windows");
            registry = Path.Combine(temp, "registry");
            Copy(Path.Combine(Repo, "i3root"), Root);
            Copy(Path.Combine(Repo, "stubs", "windir"), Windir);
            // find runs while Environment is still empty, so it sees only this process's own
            // variables. It is waited for so that every copied .exe is executable before any Run.
            Start("find", "\"" + temp + "\" -name *.exe -exec chmod +x {} +", null).WaitForExit();
            Environment["MONO_IOMAP"] = "all";
            // Both paths point at the copied bin folder, so programs load their assemblies and
            // native libraries from this tree.
            Environment["MONO_PATH"] = PathOf("products/dotnet/bin");
            Environment["LD_LIBRARY_PATH"] = PathOf("products/dotnet/bin");
            // Mono's Registry class keeps its keys under this folder, which is what lets the
            // Registry helpers below write and read values as plain files.
            Environment["MONO_REGISTRY_PATH"] = registry;
            // With the "local:" type, event log entries are stored as files under the given
            // folder.
            Environment["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(temp, "eventlog");
            Environment["I3_DOTNET_ROOT_FOLDER"] = Root;
            Environment["I3_FP_PORT"] = "2000";
            Environment["I3_LOCAL_HOST_NAME"] = "myhost";
            Environment["windir"] = Windir;
            Environment["HOME"] = Path.Combine(temp, "home"); // the collector service's file (~/.mono/services)
            // The copied system32 comes first on PATH, so its programs are found before the
            // system's own.
            Environment["PATH"] = Path.Combine(Windir, "system32") + ":" + System.Environment.GetEnvironmentVariable("PATH");
        }

        /// <summary>A path under the root, given with '/'.</summary>
        internal string PathOf(string relative)
        {
            return Path.Combine(Root, relative);
        }

        internal string Read(string relative)
        {
            return File.ReadAllText(PathOf(relative));
        }

        internal void Write(string relative, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(relative)));
            File.WriteAllText(PathOf(relative), text);
        }

        /// <summary>Writes instances.xml with the given &lt;instance&gt; elements.</summary>
        internal void Instances(string instances)
        {
            Write("products/dotnet/config/instances.xml", "<instances>" + instances + "</instances>");
        }

        /// <summary>The Focal Point's data, answered by the psin_http_requestor stand-in.</summary>
        internal void FocalPoint(string registryTree, string warehouse)
        {
            Write("infra/fp_store.xml", "<fp-store><registry>" + registryTree + "</registry><warehouse>" + warehouse + "</warehouse></fp-store>");
        }

        /// <summary>Sets a value in the Mono registry store (HKEY_LOCAL_MACHINE) of this root.</summary>
        internal void Registry(string key, string name, string value)
        {
            // The key is lower-cased and its backslashes become folders: SOFTWARE\X becomes
            // LocalMachine/software/x. The file is overwritten, so each call leaves only this one
            // value in that key.
            string folder = Path.Combine(registry, "LocalMachine", key.ToLowerInvariant().Replace('\\', '/'));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "values.xml"),
                "<values><value name=\"" + name + "\" type=\"string\">" + value + "</value></values>");
        }

        internal string RegistryValue(string key, string name)
        {
            string file = Path.Combine(registry, "LocalMachine", key.ToLowerInvariant().Replace('\\', '/'), "values.xml");
            if (!File.Exists(file))
            {
                return null;
            }
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(file);
            System.Xml.XmlNode value = doc.SelectSingleNode("/values/value[@name='" + name + "']");
            // This returns null both when the key has no values.xml and when the name is absent
            // from it.
            return value == null ? null : value.InnerText;
        }

        internal bool RegistryKeyExists(string key)
        {
            return Directory.Exists(Path.Combine(registry, "LocalMachine", key.ToLowerInvariant().Replace('\\', '/')));
        }

        /// <summary>Runs "mono program args" from the root with the given stdin; returns the exit code.</summary>
        internal int Run(string program, string stdin, out string output, params string[] args)
        {
            string line = "\"" + PathOf(program) + "\"";
            foreach (string arg in args)
            {
                line += " \"" + arg + "\"";
            }
            using (Process p = Start("mono", line, stdin))
            {
                // Reading stdout to its end before WaitForExit keeps a full pipe from stalling the
                // child.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        private Process Start(string file, string arguments, string stdin)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            // Root is always set before the constructor runs find, so in practice the working
            // directory is the root.
            info.WorkingDirectory = Root ?? Path.GetTempPath();
            info.RedirectStandardOutput = true;
            info.RedirectStandardInput = true;
            foreach (KeyValuePair<string, string> variable in Environment)
            {
                info.EnvironmentVariables[variable.Key] = variable.Value;
            }
            Process p = Process.Start(info);
            p.StandardInput.Write(stdin ?? "");
            // Closing stdin lets a program that reads input see end of stream instead of waiting.
            p.StandardInput.Close();
            return p;
        }

        private static void Copy(string from, string to)
        {
            // The copy recurses through every subfolder; File.Copy does not overwrite, which is
            // why the target is always a new temp folder.
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
            {
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            }
            foreach (string d in Directory.GetDirectories(from))
            {
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
            }
        }
    }
}
