using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;


namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    /// <summary>
    /// This is a library Class, containing static methods / parameters of common usage across all i4 .NET Collectors, e.g.:
    /// RunProcess
    /// File / Directory functions
    /// Registry access
    /// </summary>
    sealed class CollectorLib
    {
        internal CollectorLib()
        {
        }
      
        internal static readonly char FILE_PATH_SEP = '\\';

        /// <summary>
        /// In milliseconds. Used by the RunProc overloads that take no timeout.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30000; // 30 second

        //Notes: Function Prototype
        //BOOL GetDiskFreeSpaceEx(
        //    LPCTSTR lpDirectoryName,
        //    PULARGE_INTEGER lpFreeBytesAvailableToCaller,
        //    PULARGE_INTEGER lpTotalNumberOfBytes,
        //    PULARGE_INTEGER lpTotalNumberOfFreeBytes
        //);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern long GetDiskFreeSpaceEx(string lpDirectoryName,
           ref long lpFreeBytesAvailableToCaller,
           ref long lpTotalNumberOfBytes,
           ref long lpTotalNumberOfFreeBytes);


        /// <summary>
        /// The native side fills a fixed 200-character ANSI buffer, so longer names come back cut
        /// to fit.
        /// </summary>
        [DllImport("welsadex_c_utils.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool getProcessFullName([MarshalAs(UnmanagedType.I4)] int pid, ref char200struct pName);


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct char200struct
        {
            /// <summary>
            /// ByValTStr with SizeConst places the buffer inline in the struct rather than passing
            /// a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            internal string str;
        }

        [DllImport("welsadex_c_utils.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool getI4np64PathFromRegistry(ref char1024struct pName);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAsAttribute(UnmanagedType.Bool)]
        static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct char1024struct
        {
            /// <summary>
            /// Same inline layout as char200struct, sized at 1024 characters for a registry path.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            internal string str;
        }

        // Circumevent of standard CollectorException which only handles constructor with
        // exception code and exception message
        internal sealed class CollectorException : Exception
        {
            private string errorMsg = "";
            private int errorCode;
            private string savedStackTrace;

            // New Constructor for CollectorException
            internal CollectorException(string newErrMsg)
            {
                this.errorMsg = newErrMsg;
                // base.StackTrace is null until the exception has been thrown, so this usually
                // stores null.
                this.savedStackTrace = base.StackTrace;
            }

            internal CollectorException(string newErrMsg, Exception orgException)
            {
                this.errorMsg = newErrMsg;
                // Keeps the stack trace of the wrapped exception, not one of its own.
                this.savedStackTrace = orgException.StackTrace;
            }

            internal CollectorException(string newErrMsg, int newErrorCode)
            {
                this.errorCode = newErrorCode;
                this.errorMsg = newErrMsg;
                this.savedStackTrace = base.StackTrace;
            }

            internal string ErrorMsg
            {
                get
                {
                    return this.errorMsg;
                }
            }
            internal int ErrorCode
            {
                get
                {
                    return this.errorCode;
                }
            }

            internal string SavedStackTrace
            {
                get { return this.savedStackTrace; }
            }
        }

        private static readonly char PARAMS_DELIMITER = ' ';

        /// <summary>
        /// Shared by all callers. Every entry becomes an environment variable of each process that
        /// RunProc starts.
        /// </summary>
        private static readonly Hashtable inputParams = new Hashtable(5);

        private static LogWrapper logWrapper = new LogWrapper();

        internal static Hashtable InputParams
        {
            get
            {
                return CollectorLib.inputParams;
            }
        }

        private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();

        /// <summary>
        /// Overwritten by each RunProc call that redirects the matching stream. Otherwise it keeps
        /// the previous call's text.
        /// </summary>
        private static String stdoutResult = "";
        private static String stderrResult = "";

        internal static String StdoutResult
        {
            get { return stdoutResult; }
        }

        internal static String StderrResult
        {
            get { return stderrResult; }
        }

        private static TimeSpan processDuration = new TimeSpan(0);

        internal static TimeSpan ProcessDuration
        {
            get { return CollectorLib.processDuration; }
        }

        private static void Init()
        {
            return;
        }

        internal static void Init(LogWrapper newLogWrapper)
        {
            lock (logWrapper)
            {
                logWrapper = newLogWrapper;
                Init();
            }
        }

        /// <summary>
        /// Replaces the root folder that RunProc uses as the working directory and adds to Path,
        /// along with the log wrapper.
        /// </summary>
        internal static void Init(string newDir, LogWrapper newLogWrapper)
        {
            lock (I3RootFolder)
            {
                I3RootFolder = newDir;
                logWrapper = newLogWrapper;
                Init();
            }
        }


        /// <summary>
        /// Read standard input and save the variables into Hashtable for later reference (CollectorLib.InputParams)
        /// by the subsequence RunProc(), such that these variable would be made as "environment" var to all sub-procs
        /// Each line should hold a name and a value separated by a space
        /// Repeated names get their values joined with ","
        /// Input is read until EOF
        /// </summary>
        internal static void ReadAllInput()
        {
            String inpLine = null;
            StreamReader inp = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
            do
            {
                inpLine = inp.ReadLine();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "inpLine=<" + inpLine + ">");
                if (inpLine != null && !inpLine.Equals(""))
                {
                    // Splits at the first space and trims both sides. For example, "A  x y" stores
                    // A="x y". A line without a space, and an empty line, are skipped.
                    int tokenPos = inpLine.IndexOf(PARAMS_DELIMITER);
                    if (tokenPos >= 0)
                    {
                        String varName = inpLine.Substring(0, tokenPos).Trim();
                        String varValue = inpLine.Substring(tokenPos).Trim();
                        String varValues;
                        if (inputParams.ContainsKey(varName))
                        {
                            varValues = (String)inputParams[varName];
                            inputParams.Remove(varName);
                            // A repeated name accumulates its values: "A 1" then "A 2" leaves
                            // A="1,2".
                            varValues = varValues + "," + varValue;
                            inputParams.Add(varName, varValues);
                        }
                        else
                        {
                            inputParams.Add(varName, varValue);
                        }
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                            "<" + varName + ">=<" + varValue + ">");
                    }
                }
            } while (inpLine != null);
        }

        /// <summary>
        /// get value of one parameter
        /// </summary>
        /// <param name="varName"> Variable name of the input string</param>
        /// <returns> value of the variable ; empty string if not found</returns>
        internal static string GetInput(string varName)
        {
            if (inputParams.ContainsKey(varName))
            {
                return (string)inputParams[varName];
            }
            // Returns the same empty string for a missing name as for an empty value.
            return "";
        }

        /// <summary>
        /// Run sub-process
        /// </summary>
        /// <param name="procName"> process name, including path, e.g. c:foo.exe</param>
        /// <param name="procArg"> command line arguments</param>
        /// <param name="useShell"> run process with Windows Shell</param>
        /// <param name="pipeStdout"> save the stdout to a global variable on return of sub-process spawn</param>
        /// <param name="timeout"> timeout in ms</param>
        /// <returns> the exit code from sub-process</returns>
        internal static int RunProc(String procName, String procArg,
                                     bool useShell, bool pipeStdout, bool pipeStderr,
                                     String pipeStdIn, int timeout)
        {
            // Starts a process, optionally feeds one stdin line, captures its output streams,
            // waits, and returns the exit code. The output text and the duration are left in
            // static fields for the caller to read.
            Process newProc = new Process();
            newProc.StartInfo.UseShellExecute = useShell;
            // Mono/Linux splits the arguments like a shell, where an unquoted '\' escapes the next character:
            // doubled, each '\' reaches the process as it does on Windows.
            newProc.StartInfo.Arguments = Path.DirectorySeparatorChar == '/' ? procArg.Replace("\\", "\\\\") : procArg;

            // Set environment variable for execution
            foreach (Object o in inputParams.Keys)
            {
                string varName = (string)o;
                string varValue = (string)inputParams[varName];
                // An input parameter overrides an inherited variable of the same name.
                if (newProc.StartInfo.EnvironmentVariables.ContainsKey(varName))
                {
                    newProc.StartInfo.EnvironmentVariables[varName] = varValue;
                }
                else
                {
                    newProc.StartInfo.EnvironmentVariables.Add(varName, varValue);
                }
            }

            // set working directory to CollectorHome
            newProc.StartInfo.WorkingDirectory = I3RootFolder;
            newProc.StartInfo.RedirectStandardOutput = pipeStdout;
            newProc.StartInfo.RedirectStandardError = pipeStderr;
            if (pipeStdIn != null)
            {
                newProc.StartInfo.RedirectStandardInput = true;
            }
            // Process.Start does not map '\' separators on Mono/Linux, even with MONO_IOMAP.
            newProc.StartInfo.FileName = Path.DirectorySeparatorChar == '/' ? procName.Replace('\\', '/') : procName;
            // Mono starts a program given by a relative path only when the file is executable; by its full path it runs any .exe.
            if (Path.DirectorySeparatorChar == '/' && File.Exists(newProc.StartInfo.FileName))
                newProc.StartInfo.FileName = Path.GetFullPath(newProc.StartInfo.FileName);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Executing " +
                newProc.StartInfo.FileName + " " + procArg);
            string path = newProc.StartInfo.EnvironmentVariables["Path"];
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Original Path=" + path);
            path = path + @";" + I3RootFolder + @"\products\dotnet\bin";
            newProc.StartInfo.EnvironmentVariables.Remove("Path");
            newProc.StartInfo.EnvironmentVariables.Add("Path", path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "After changing path to: " + path);
            // Timing starts before Start, so process startup counts toward ProcessDuration.
            DateTime starttime = System.DateTime.Now;
            newProc.Start();
            if (pipeStdIn != null)
            {
                StreamWriter inp = newProc.StandardInput;
                inp.WriteLine(pipeStdIn);
                inp.Flush();
                // Closing stdin after the single line lets the child see end of input.
                inp.Close();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Sending input stream to " + procName + ":", pipeStdIn);
            }
            string errText = null;
            Thread errThread = null;
            if (pipeStderr)
            {
                // Stderr is drained on its own thread while stdout is read, so neither pipe can
                // fill up and block the child.
                errThread = new Thread(delegate() { errText = newProc.StandardError.ReadToEnd(); });
                errThread.Start();
            }
            if (pipeStdout)
            {
                // ReadToEnd blocks until the child closes the stream, so the timeout below only
                // covers the time after output has been fully read.
                stdoutResult = newProc.StandardOutput.ReadToEnd();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Output Stream returned from " + procName + ":", stdoutResult);

            }
            if (pipeStderr)
            {
                errThread.Join();
                stderrResult = errText;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Error Stream returned from " + procName + ":", stderrResult);

            }
            if (timeout > 0)
            {
                // A child still running when the timeout elapses is killed.
                if (!newProc.WaitForExit(timeout))
                {
                    newProc.Kill();
                    newProc.WaitForExit();
                }
            }
            else
            {
                newProc.WaitForExit();
            }

            DateTime endtime = System.DateTime.Now;
            // Wall-clock time, including the time spent reading output.
            processDuration = endtime - starttime;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, procName + " exit code=" + newProc.ExitCode);
            return newProc.ExitCode;
        }

        internal static int RunProc(String procName, String procArg,
                                    bool useShell, bool pipeStdout, bool pipeStderr,
                                    String pipeStdIn)
        {
            return RunProc(procName, procArg, useShell, pipeStdout, pipeStderr, pipeStdIn, DEFAULT_TIMEOUT);
        }

        internal static int RunProc(String procName, String procArg,
                                     bool useShell, bool pipeStdout, String pipeStdIn)
        {
            return RunProc(procName, procArg, useShell, pipeStdout, false, pipeStdIn);
        }

        internal static int RunProc(String procName, String procArg,
                                     bool useShell, bool pipeStdout)
        {
            return RunProc(procName, procArg, useShell, pipeStdout, false, null);
        }

        internal static void SeparatePath(String process, ref String name, ref String path)
        {
            // A separator at index 0 counts as no path. For example, "c:\a\b.exe" gives path
            // "c:\a" and name "b.exe", while "\b.exe" gives name "\b.exe" and an empty path.
            int pathLen = process.LastIndexOf(FILE_PATH_SEP);
            if (pathLen > 0)
            {
                path = process.Substring(0, pathLen);
                name = process.Substring(pathLen + 1);
            }
            else
            {
                name = process;
                path = "";
            }
        }

        internal static String GetExePath()
        {
            Process currentProc = Process.GetCurrentProcess();
            String processName = currentProc.MainModule.FileName;
            String name = "";
            String path = "";
            SeparatePath(processName, ref name, ref path);
            return path;
        }


        //Notes: Function Prototype
        //BOOL GetDiskFreeSpaceEx(
        //    LPCTSTR lpDirectoryName,                 // directory name (root directory is used for a directory name)
        //    PULARGE_INTEGER lpFreeBytesAvailableToCaller,    // bytes available to caller (NULL is OK for output parameter)
        //    PULARGE_INTEGER lpTotalNumberOfBytes,            // bytes on disk
        //    PULARGE_INTEGER lpTotalNumberOfFreeBytes         // free bytes on disk (NULL is OK for output parameter)
        //);
        internal static long GetFreeDiskSpace(String folderName)
        {
            long availableFreeSpace = -1;
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(folderName);
                long freeBytesAvailableToCaller = 0;
                long totalNumberOfBytes = 0;
                long totalNumberOfFreeBytes = 0;
                // Uses the root of the folder's drive, not the folder itself.
                GetDiskFreeSpaceEx(dirInfo.Root.Name, ref freeBytesAvailableToCaller,
                    ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
                // Converted to MiB by two integer divisions. For example, 5368709120 bytes gives
                // 5120. Returns -1 only when an exception is thrown.
                availableFreeSpace = totalNumberOfFreeBytes / 1024 / 1024;
                return availableFreeSpace;
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to check free diskspace, ex=" + ex.ToString());
                return -1;
            }
        }


        /// <summary>
        /// Compare two files, byte by byte. If all the same, return 0
        /// </summary>
        /// <param name="filename1">file 1</param>
        /// <param name="filename2">file 2</param>
        /// <returns>
        /// -1 if any file doesn't exist;
        ///  2 if difference are found in content;
        ///  0 otherwise
        /// </returns>
        internal static int CompareFiles(String filename1, String filename2)
        {
            if (!File.Exists(filename1))
            {
                return -1;
            }
            if (!File.Exists(filename2))
            {
                return -1;
            }

            // Files of different lengths are reported as different without reading them.
            if (new FileInfo(filename1).Length !=
                new FileInfo(filename2).Length)
            {
                return 2;
            }

            // open the two files.
            using (FileStream stream1 = new FileStream(filename1, FileMode.Open, FileAccess.Read))
            using (FileStream stream2 = new FileStream(filename2, FileMode.Open, FileAccess.Read))
            {
                // read the initial block
                byte[] b1 = new byte[32 * 1024];
                byte[] b2 = new byte[32 * 1024];
                int rd1 = 0;
                int rd2 = 0;
                int indexA = 0;
                int indexB = 0;

                // compare the files block by block.
                for (; ; )
                {
                    // Each buffer is refilled only once its bytes are used up, and the two index
                    // counters track positions separately. Reads may return different counts, such
                    // as 32768 from one file and 1000 from the other.
                    if (rd1 == 0)
                    {
                        indexA = 0;
                        rd1 = stream1.Read(b1, 0, b1.Length);
                    }
                    if (rd2 == 0)
                    {
                        indexB = 0;
                        rd2 = stream2.Read(b2, 0, b2.Length);
                    }

                    // At EOF on both?
                    if (rd1 == 0 && rd2 == 0)
                    {
                        return 0; // files are all the same.
                    }

                    // At EOF on one stream and not the other?  Not the same.
                    if (rd1 == 0 || rd2 == 0)
                    {
                        return 2;
                    }

                    // Compares only the bytes both buffers still hold. The remainder waits for the
                    // next pass.
                    int rdMin = Math.Min(rd1, rd2);
                    for (int i = 0; i < rdMin; i++)
                    {
                        if (b1[indexA] != b2[indexB])
                        {
                            return 2;
                        }
                        indexA++;
                        indexB++;
                    }
                    rd1 -= rdMin;
                    rd2 -= rdMin;
                }
            }
        }

        /// <summary>
        /// Get Private Memory Usage.
        /// </summary>
        /// <param name="processName"> process name without the extension '.exe'</param>
        /// <returns>
        /// -1 if any error
        ///  0 if process does not exist or any other problem,
        /// otherwise the size of private memory size in MB
        /// </returns>
        internal static int GetMemoryUsageOfProcess(String processName)
        {
            int result = 0;
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                foreach (Process p in processes)
                {
                    // Divide by 1000000 for number in MB
                    result = p.PrivateMemorySize / 1000000;
                }

            }
            catch (Exception)
            {
                result = -1;
            }
            return result;

        }

        /// <summary>
        /// Get CPU Usage Percentage
        /// </summary>
        /// <param name="processName"> process name without the extension '.exe'</param>
        /// <param name="cpuSampleCount"> cpu Sample count, 1..5, 1 means 1 sec sample, 2 means every 2 sec sample, .. etc.</param>
        /// <returns>
        /// -1 if any error
        /// 0 if process does not exist
        /// otherwise is the CPU usage in percentage, e.g. 90 means 90% 
        /// </returns>
        internal static int GetCPU_UsageOfProcess(String processName, int cpuSampleCount)
        {
            int result = 0;
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: processName= " + processName +
                                                " processes.Length= " + processes.Length);
                foreach (Process p in processes)
                {
                    TimeSpan s1 = p.TotalProcessorTime;
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s1 = " +
                                            s1.TotalMilliseconds);
                    int cpu = 100;
                    // Each sample spans about one second. Processor milliseconds divided by 10
                    // give a percentage of one core; for example, 450 ms gives 45. The lowest
                    // sample is kept, and starting at 100 caps the result at 100. With several
                    // processes of the same name, the last one wins.
                    for (int i = 1; i <= cpuSampleCount; i++)
                    {
                        Thread.Sleep(new TimeSpan(0, 0, 1));
                        p.Refresh();
                        TimeSpan s2 = p.TotalProcessorTime;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s2 = " +
                                            s2.TotalMilliseconds);
                        TimeSpan cpuUsage = s2 - s1;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: cpuUsage = " +
                                            cpuUsage.TotalMilliseconds);
                        // Get minimum CPU usage in certain sampling time
                        cpu = Math.Min(cpu, (int)(cpuUsage.TotalMilliseconds / 10));
                        s1 = s2;
                    }
                    result = cpu;

                }

            }
            catch (Exception)
            {
                result = -1;
            }
            return result;
        }
        
        /// <summary>
        /// Find filenames (not the complete path) under one path. Optionally, recursively search all subdirectories
        /// </summary>
        /// <param name="filesList">returned list of filenames found under one directory tree structure</param>
        /// <param name="searchPath"> The path to start search files (may not the root of directory structure to search)</param>
        /// <param name="fileNameFilter"> The file name filter in wildcard notation to be used, e.g. *.txt</param>
        /// <param name="recuresive"> true if search has to be recursive in subdirectories, false otherwise</param>
        /// <param name="includeDir"> true if include the directory path, false otherwise</param>
        internal static void FindFiles(ArrayList filesList, String searchPath, String fileNameFilter, bool recuresive, bool includeDir)
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                "FindFiles: Started, searchPath=" + searchPath + ", recuresive=" + recuresive);
            try
            {
                DirectoryInfo dir = new DirectoryInfo(searchPath);
                if (dir == null)
                {
                    return;
                }
                FileInfo[] files = dir.GetFiles(fileNameFilter);
                foreach (FileInfo f in files)
                {
                    // With includeDir, the entry is prefixed by the search path plus a backslash.
                    // The recursive calls extend that path one folder at a time.
                    filesList.Add((includeDir ? searchPath + @"\" : "") + f.Name);
                }
                if (recuresive)
                {
                    FileSystemInfo[] dirs = dir.GetDirectories();
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                        "Number of sub directories: " + dirs.Length);

                    foreach (FileSystemInfo f in dirs)
                    {
                        DirectoryInfo s = (DirectoryInfo)f;
                        FindFiles(filesList, searchPath + @"\" + s.Name, fileNameFilter, recuresive, includeDir);
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure under one folder ends only that branch of the search. Names already
                // added stay in the list.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
                    "Failed to read directories structure " + searchPath + ", ex=" + ex.Message);
                return;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Ended");
        }


        /// <summary>
        /// Validates a XML file using its internal DTD or a specified Schema
        /// </summary>
        /// <param name="xmlFileName"> the xml file name, with complete path</param>
        /// <param name="schemaFileName">The schema file name, with complete path, null if no schema file
        /// is specified</param>
        /// <param name="errorMsg"> error message if sny exceptions had been caught</param>
        /// <returns> 1 if schema error
        ///           2 if XML error
        ///           3 if file not found
        ///           0 otherwise
        /// </returns>
        internal static int Validate(String xmlFileName, String schemaFileName, ref String errorMsg)
        {
            int returnCode = 0;
            errorMsg = "";
            try
            {
                // initialize the reader settings with the schema
                XmlReaderSettings settings = new XmlReaderSettings();
                // A null namespace takes the target namespace from the schema file. A null
                // schemaFileName is not guarded here.
                settings.Schemas.Add(null, schemaFileName);
                settings.ValidationType = ValidationType.Schema;

                // read the file and catch any exceptions; a schema error throws
                // XmlSchemaValidationException, an XmlSchemaException
                using (XmlReader xvr = XmlReader.Create(xmlFileName, settings))
                {
                    do { } while (xvr.Read());
                }
            }
            catch (XmlSchemaException xse)
            {
                errorMsg = xse.Message;
                returnCode = 1; // Schema Exception
            }
            catch (XmlException xe)
            {
                errorMsg = xe.Message;
                returnCode = 2; // Xml Exception
            }
            catch (FileNotFoundException fe)
            {
                errorMsg = fe.Message;
                returnCode = 3; // File not found
            }

            return returnCode;
        }


        internal static bool GetProcessFullName(int pid, out String processName)
        {
            char200struct name;
            name.str = "";
            bool b = getProcessFullName(pid, ref name);
            processName = name.str;
            return b;
        }

        internal static bool GetI4np64PathNativelyFromRegistry(out String i4npPath)
        {
            char1024struct pathStruct;
            pathStruct.str = "";
            bool b = getI4np64PathFromRegistry(ref pathStruct);
            i4npPath = pathStruct.str;
            return b;
        }

        internal static String GetXmlString(String str)
        {
            return
            @str.Replace("&", "&amp;") // must be replaced at first to avoid duplicate escape
            .Replace("<", "&lt;")
            .Replace(">", "&gt;")
            .Replace("\"", "&quot;")
            .Replace("'", "&#39;");

        }

        /// <summary>
        /// Set the Windows Path to cater for any registry update by HTTPd
        /// </summary>
        /// <param name="homeDir"></param>
        internal static void SetPath(String homeDir)
        {
            String path = Environment.GetEnvironmentVariable("Path");
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Original Path=" + path);

            // Prepended so that the bin folder is searched before existing entries. The change
            // affects this process and any child started afterwards, not the system setting.
            path =
                homeDir + @"\products\dotnet\bin;" +
                path;
            // The status is only logged. A failed update leaves the earlier Path in place.
            Boolean status = SetEnvironmentVariable("Path", path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "status: " + status + " for dynamic change of Path to: " + path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "After changing path to: " + path);
            return;
        }
    }
}
