// Stand-in for the Windows command interpreter, cmd.exe, for the installer (036) on a machine that has none: its local
// sessions (LocalSession) and the cppi stand-in run "cmd.exe /q /c <command line>" with it.
//   cmd.exe [/q] /c <command line>
// It knows the commands the installer sends and the batch files it writes: echo (with ^ escapes), md/mkdir, rd/rmdir
// [/s /q], del, type, dir (with its closing "bytes free" line), cd [/d], if [not] exist <path> <command> [else <command>],
// <command> && <command> (the second when the first succeeded),
// (command) groups, @echo off, the redirections >, >> and 2>NUL, and a .bat/.cmd file run line by line (%* and %1-%9
// standing for its arguments). Any other
// command starts that program with its arguments, found by its path or on PATH. Windows paths are taken as this
// system's: a drive letter is dropped and backslashes become slashes (as MONO_IOMAP=all does for file opens).
// A command it cannot find prints cmd's "is not recognized" message to stderr. Exit code: that of the last command.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Infra.StandIns
{
    /// <summary>
    /// Only a slice of cmd.exe is imitated: one exit code is kept for the whole run, and any word
    /// it does not know falls through to Start, so cmd syntax it lacks ends in "is not recognized".
    /// </summary>
    public static class Cmd
    {
        private static int exitCode;

        public static int Main(string[] args)
        {
            // The command line after /c (given as one quoted word, or as words that are joined again).
            int c = Array.FindIndex(args, a => a.Equals("/c", StringComparison.OrdinalIgnoreCase));
            // Without /c this returns 0 at once, where cmd.exe would open an interactive prompt.
            if (c < 0)
                return 0;
            string command = string.Join(" ", args.Skip(c + 1).Select(a => a.IndexOf(' ') >= 0 && a.IndexOf('"') < 0 && args.Length > c + 2 ? "\"" + a + "\"" : a)).Trim();
            if (command.Length > 1 && command[0] == '"' && command[command.Length - 1] == '"')
                command = command.Substring(1, command.Length - 2);
            Run(command, Console.Out);
            return exitCode;
        }

        /// <summary>A Windows path as this system's path.</summary>
        private static string LocalPath(string path)
        {
            path = Unquote(path);
            if (Path.DirectorySeparatorChar != '/')
                return path;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
                path = path.Substring(2);
            return path.Replace('\\', '/');
        }

        private static string Unquote(string text)
        {
            text = text.Trim();
            if (text.StartsWith("'") && text.EndsWith("'") && text.Length > 1)
                return text.Substring(1, text.Length - 2);
            return text.Replace("\"", "");
        }

        /// <summary>Splits at the first top-level space: the first word and the rest.</summary>
        private static string[] FirstWord(string text)
        {
            text = text.TrimStart();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"')
                    quoted = !quoted;
                else if (!quoted && (text[i] == ' ' || text[i] == '\t'))
                    return new[] { text.Substring(0, i), text.Substring(i + 1).Trim() };
            }
            return new[] { text, "" };
        }

        /// <summary>A group "( ... )" at the start of text: its inside and what follows; null when there is none.</summary>
        private static string[] Group(string text)
        {
            text = text.TrimStart();
            if (!text.StartsWith("("))
                return null;
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"') quoted = !quoted;
                else if (!quoted && text[i] == '(') depth++;
                else if (!quoted && text[i] == ')' && --depth == 0)
                    return new[] { text.Substring(1, i - 1), text.Substring(i + 1).Trim() };
            }
            return new[] { text.Substring(1), "" };
        }

        /// <summary>Where "&amp;&amp;" stands outside quotes and groups in text; -1 where it doesn't.</summary>
        private static int AndIndex(string text)
        {
            bool quoted = false;
            int depth = 0;
            for (int i = 0; i + 1 < text.Length; i++)
            {
                if (text[i] == '"') quoted = !quoted;
                else if (!quoted && text[i] == '(') depth++;
                else if (!quoted && text[i] == ')') depth--;
                else if (!quoted && depth == 0 && text[i] == '&' && text[i + 1] == '&') return i;
            }
            return -1;
        }

        private static void Run(string command, TextWriter output)
        {
            command = command.Trim();
            if (command.StartsWith("@"))
                command = command.Substring(1).Trim();
            if (command.Length == 0)
                return;
            int and = AndIndex(command);
            if (and >= 0)
            {
                Run(command.Substring(0, and), output);
                if (exitCode == 0)
                    Run(command.Substring(and + 2), output);
                return;
            }
            string[] group = Group(command);
            if (group != null)
            {
                // Anything after the closing parenthesis is dropped, so "(echo a) > file" writes
                // nothing to the file, unlike cmd.exe, which applies the redirection to the whole
                // group.
                Run(group[0], output);
                return;
            }
            string[] word = FirstWord(command);
            string verb = word[0].ToLowerInvariant();
            if (verb == "if")
            {
                If(word[1], output);
                return;
            }
            // Redirections: "2>NUL" drops errors, "> file" and ">> file" send the output to a file.
            string text = word[1];
            bool quietErrors = false;
            int errors = text.IndexOf("2>", StringComparison.Ordinal);
            // Any "2>" target is discarded, not just NUL: "2>log.txt" silences errors instead of
            // writing them to log.txt as cmd.exe does.
            if (errors >= 0)
            {
                quietErrors = true;
                text = text.Substring(0, errors).TrimEnd() + " " + FirstWord(text.Substring(errors + 2))[1];
                text = text.Trim();
            }
            string target = null;
            bool append = false;
            int redirect = RedirectIndex(text);
            if (redirect >= 0)
            {
                append = redirect + 1 < text.Length && text[redirect + 1] == '>';
                target = LocalPath(text.Substring(redirect + (append ? 2 : 1)));
                text = text.Substring(0, redirect).TrimEnd();
            }
            StringWriter captured = target == null ? null : new StringWriter();
            TextWriter into = captured ?? output;
            TextWriter err = quietErrors ? TextWriter.Null : Console.Error;
            exitCode = 0;
            try
            {
                Builtin(verb, word[0], text, into, err);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                err.WriteLine(e.Message);
                exitCode = 1;
            }
            if (captured != null)
            {
                if (append)
                    File.AppendAllText(target, captured.ToString());
                else
                    File.WriteAllText(target, captured.ToString());
            }
        }

        private static int RedirectIndex(string text)
        {
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"') quoted = !quoted;
                else if (text[i] == '^') i++;
                else if (!quoted && text[i] == '>') return i;
            }
            return -1;
        }

        private static void Builtin(string verb, string program, string text, TextWriter output, TextWriter err)
        {
            switch (verb)
            {
                // A bare "echo" prints an empty line here, where cmd.exe prints its "ECHO is
                // on/off." state, and trailing spaces are trimmed, which cmd.exe keeps.
                case "echo":
                    if (text.Equals("off", StringComparison.OrdinalIgnoreCase) || text.Equals("on", StringComparison.OrdinalIgnoreCase))
                        return;
                    StringBuilder echoed = new StringBuilder();
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (text[i] == '^' && i + 1 < text.Length)
                            i++;
                        if (text[i] != '^')
                            echoed.Append(text[i]);
                    }
                    output.WriteLine(echoed.ToString().TrimEnd());
                    return;
                case "md":
                case "mkdir":
                    string folder = LocalPath(text);
                    if (Directory.Exists(folder))
                    {
                        err.WriteLine("A subdirectory or file " + text + " already exists.");
                        exitCode = 1;
                        return;
                    }
                    Directory.CreateDirectory(folder);
                    return;
                case "rd":
                case "rmdir":
                    bool tree = false;
                    string[] rd = FirstWord(text);
                    while (rd[0].StartsWith("/"))
                    {
                        tree |= rd[0].Equals("/s", StringComparison.OrdinalIgnoreCase);
                        rd = FirstWord(rd[1]);
                    }
                    Directory.Delete(LocalPath(rd[0] + (rd[1].Length > 0 ? " " + rd[1] : "")), tree);
                    return;
                case "del":
                    // There are no wildcards or switches: "del /q *.tmp" looks for a file of that
                    // exact name and reports it missing, while cmd.exe would delete the matching
                    // files.
                    string file = LocalPath(text);
                    if (!File.Exists(file))
                    {
                        err.WriteLine("Could Not Find " + text);
                        exitCode = 1;
                        return;
                    }
                    File.Delete(file);
                    return;
                case "type":
                    output.Write(File.ReadAllText(LocalPath(text)));
                    return;
                case "cd":
                case "chdir":
                    // "cd" with no path fails here with "cannot find the path", where cmd.exe
                    // prints the current folder.
                    string[] cd = FirstWord(text);
                    string to = LocalPath(cd[0].Equals("/d", StringComparison.OrdinalIgnoreCase) ? cd[1] : text);
                    if (!Directory.Exists(to))
                    {
                        err.WriteLine("The system cannot find the path specified.");
                        exitCode = 1;
                        return;
                    }
                    Directory.SetCurrentDirectory(to);
                    return;
                case "dir":
                    Dir(LocalPath(text.Length == 0 ? "." : text), output);
                    return;
            }
            string path = LocalPath(program);
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if ((extension == ".bat" || extension == ".cmd") && File.Exists(path))
            {
                // %* stands for all the arguments, %1 to %9 for each of them.
                List<string> values = new List<string>();
                for (string[] next = FirstWord(text); next[0].Length > 0; next = FirstWord(next[1]))
                    values.Add(next[0]);
                // Only %* and %1-%9 are replaced, so %0 and %VAR% environment variables stay as
                // written. Rem, set, goto and labels are not built in, so such lines go to Start
                // as programs.
                foreach (string batchLine in File.ReadAllLines(path))
                {
                    string expanded = batchLine.Replace("%*", text);
                    for (int i = 9; i >= 1; i--)
                        expanded = expanded.Replace("%" + i, i <= values.Count ? values[i - 1] : "");
                    Run(expanded, output);
                }
                return;
            }
            Start(path, program, text, output, err);
        }

        private static void If(string text, TextWriter output)
        {
            string[] word = FirstWord(text);
            bool not = word[0].Equals("not", StringComparison.OrdinalIgnoreCase);
            if (not)
                word = FirstWord(word[1]);
            // Only "exist" conditions are known; cmd.exe's "errorlevel", "defined" and string
            // comparisons get the syntax error here.
            if (!word[0].Equals("exist", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("The syntax of the command is incorrect.");
                exitCode = 1;
                return;
            }
            string[] subject = FirstWord(word[1]);
            string path = LocalPath(subject[0]);
            bool holds = (File.Exists(path) || Directory.Exists(path)) != not;
            string rest = subject[1];
            string[] then = Group(rest);
            string otherwise = null;
            if (then != null)
            {
                string[] next = FirstWord(then[1]);
                if (next[0].Equals("else", StringComparison.OrdinalIgnoreCase))
                    otherwise = next[1];
                rest = then[0];
            }
            if (holds)
                Run(rest, output);
            else if (otherwise != null)
                Run(otherwise, output);
        }

        private static void Dir(string path, TextWriter output)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            if (!folder.Exists)
            {
                Console.Error.WriteLine("File Not Found");
                exitCode = 1;
                return;
            }
            output.WriteLine(" Directory of " + folder.FullName);
            output.WriteLine();
            int files = 0, folders = 0;
            long bytes = 0;
            foreach (FileSystemInfo entry in folder.GetFileSystemInfos().OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase))
            {
                FileInfo file = entry as FileInfo;
                if (file != null) { files++; bytes += file.Length; }
                else folders++;
                output.WriteLine("{0:MM/dd/yyyy  hh:mm tt}    {1,-14} {2}", entry.LastWriteTime,
                    file != null ? file.Length.ToString("N0") : "<DIR>", entry.Name);
            }
            long free = new DriveInfo(Path.GetPathRoot(folder.FullName)).AvailableFreeSpace;
            foreach (DriveInfo drive in DriveInfo.GetDrives().OrderByDescending(d => d.Name.Length))
            {
                if (drive.IsReady && folder.FullName.StartsWith(drive.Name, StringComparison.Ordinal))
                {
                    free = drive.AvailableFreeSpace;
                    break;
                }
            }
            output.WriteLine("{0,16} File(s) {1,14} bytes", files, bytes.ToString("N0"));
            output.WriteLine("{0,16} Dir(s) {1,15} bytes free", folders, free.ToString("N0"));
        }

        private static void Start(string path, string program, string arguments, TextWriter output, TextWriter err)
        {
            string file = path;
            if (!File.Exists(file))
            {
                file = null;
                if (Path.GetFileName(path) == path)
                {
                    // Only the bare name and name.exe are tried on PATH, not the PATHEXT list
                    // cmd.exe uses. A .bat or .cmd found on PATH is started as a program instead
                    // of being run line by line.
                    foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
                    {
                        foreach (string name in new[] { path, path + ".exe" })
                        {
                            if (dir.Length > 0 && File.Exists(Path.Combine(dir, name)))
                            {
                                file = Path.Combine(dir, name);
                                break;
                            }
                        }
                        if (file != null)
                            break;
                    }
                }
            }
            if (file == null)
            {
                err.WriteLine("'" + Unquote(program) + "' is not recognized as an internal or external command,");
                err.WriteLine("operable program or batch file.");
                exitCode = 9009;
                return;
            }
            ProcessStartInfo start = new ProcessStartInfo(Path.GetFullPath(file), arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) err.WriteLine(e.Data); };
                process.BeginErrorReadLine();
                output.Write(process.StandardOutput.ReadToEnd());
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
        }
    }
}
