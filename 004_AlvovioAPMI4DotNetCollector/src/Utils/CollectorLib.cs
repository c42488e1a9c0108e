/*
 * Gathers the helpers the collector calls. ReadAllInput parses "key value" lines from standard
 * input into a shared table, GetInput reads them back, and RunProc starts child processes with
 * those pairs as environment variables, keeping their output, error text and run time in static
 * fields. Other methods inspect files and processes (byte comparison, recursive search, memory and
 * CPU sampling, free disk space), validate XML against a schema, escape XML text and call native
 * Windows and helper DLL functions. Every method is static and logs through one shared LogWrapper,
 * which Init can replace.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.Schema;

namespace Alvovio.APM.I4DotNet.Collector.Utils {

//============================================================================
// Class CollectorLib provide several methods for general use in each collector
// plus a CollectorException.
// It needs also a LogWrapper, which will soon be a general part of the DotNet
//-----------------------------------------------
        internal sealed class CollectorLib {
                /// <summary>
                /// In milliseconds, so the shorter RunProc overloads wait 30 seconds for the child
                /// to exit after its output has been read.
                /// </summary>
                const int DEFAULT_TIMEOUT = 30000;

                /// <summary>
                /// The separator SeparatePath splits on, and so GetExePath too; paths elsewhere in
                /// this class are built with a literal backslash.
                /// </summary>
                internal static readonly char FILE_PATH_SEP = '\\';
                /// <summary>
                /// ReadAllInput splits each line at the first occurrence of this space.
                /// </summary>
                static readonly char PARAMS_DELIMITER = ' ';

            /// <summary>
            /// ByValTStr with SizeConst embeds a fixed 200-character string buffer in the struct,
            /// which the native getProcessFullName fills in place; longer names cannot be returned.
            /// </summary>
            internal struct char200struct {
                    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
                    internal string str;
            }; // struct char200struct

            /// <summary>
            /// The same fixed-buffer layout with 1024 characters, for the path returned by
            /// getI4np64PathFromRegistry.
            /// </summary>
            internal struct char1024struct {
                    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
                    internal string str;
            }; // struct 1024byte char struct

                /// <summary>
                /// Filled by ReadAllInput, read by GetInput, and copied into every child
                /// environment by RunProc; 5 is only the initial capacity.
                /// </summary>
                static readonly Hashtable  inputParams   = new Hashtable(5);

                static LogWrapper logWrapper = new LogWrapper();
                /// <summary>
                /// The working directory for child processes and the base of the bin folder that
                /// RunProc appends to their Path. It is fixed when the type loads unless
                /// Init(string, LogWrapper) replaces it.
                /// </summary>
                static string I3RootFolder = Directory.GetCurrentDirectory();

                /// <summary>
                /// Each result is overwritten only when RunProc pipes the matching stream, so after
                /// a call that does not pipe it, the value from the last piped call remains.
                /// processDuration is wall-clock time from start to exit.
                /// </summary>
                static string stdoutResult       = "";
                static string stderrResult       = "";
                static TimeSpan processDuration     =  new TimeSpan(0);

                internal static Hashtable InputParams { get { return inputParams; } }
                internal static string StdoutResult   { get { return stdoutResult; } }
                internal static string StderrResult   { get { return stderrResult; } }
                internal static TimeSpan ProcessDuration {get { return processDuration; } }

                internal CollectorLib() {
                }


//-----------------------------------------------
                static void Init() {
                }

                /// <summary>
                /// Replaces the logger that every later log call in this class uses.
                /// </summary>
                internal static void Init(LogWrapper newLogWrapper) {
                        lock(logWrapper) {
                                logWrapper = newLogWrapper;
                                Init();
                        }
                }


//-----------------------------------------------
                internal static void Init(string newDir, LogWrapper newLogWrapper) {
                        // The lock is taken on the old folder string, then both the folder and the
                        // logger are replaced.
                        lock(I3RootFolder) {
                                I3RootFolder = newDir;
                                logWrapper = newLogWrapper;
                                Init();
                        }
                }


//-----------------------------------------------
                internal sealed class CollectorException : Exception {
                        /// <summary>
                        /// Keeps its text in ErrorMsg rather than in the base Message, and
                        /// ErrorCode stays 0 unless the third constructor is used.
                        /// </summary>
                        string errorMsg = "";
                        int errorCode;
                        string savedStackTrace;
                        internal string ErrorMsg { get { return errorMsg; } }
                        internal int    ErrorCode { get { return errorCode; } }
                        internal string SavedStackTrace { get { return savedStackTrace; } }

                        internal CollectorException(string newErrMsg) {
                                errorMsg = newErrMsg;
                                savedStackTrace = StackTrace;
                        }

                        /// <summary>
                        /// Keeps the wrapped exception's stack trace, so SavedStackTrace shows
                        /// where the original failure was thrown.
                        /// </summary>
                        internal CollectorException(string newErrMsg, Exception orgException) {
                                errorMsg = newErrMsg;
                                savedStackTrace = orgException.StackTrace;
                        }

                        internal CollectorException(string newErrMsg, int newErrorCode) {
                                errorCode = newErrorCode;
                                errorMsg = newErrMsg;
                                savedStackTrace = StackTrace;
                        }
                }


//-----------------------------------------------
                internal static void ReadAllInput() {
                        // Blocks until standard input ends. Each "key value" line is split at the
                        // first space and both parts are trimmed; empty lines and lines with no
                        // space are skipped. A repeated key joins its values with commas: "db a"
                        // then "db b" gives db = "a,b".
                        string inpLine = null;
                        StreamReader inpStream = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
                        do {
                                inpLine = inpStream.ReadLine();
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "inpLine=<"+ inpLine + ">");
                                if (inpLine != null && !inpLine.Equals("")) {
                                        int delimIdx = inpLine.IndexOf(PARAMS_DELIMITER);
                                        if (delimIdx >= 0) {
                                                string key   = inpLine.Substring(0,delimIdx).Trim();
                                                // The substring starts at the delimiter itself; Trim
                                                // drops it and any further leading spaces, so "port
                                                // 80" yields "80".
                                                string value = inpLine.Substring(delimIdx).Trim();
                                                if (inputParams.ContainsKey(key)) {
                                                        string tmpValue = (string)inputParams[key];
                                                        // Hashtable.Add throws on an existing key, so the
                                                        // old entry is removed before the joined value is
                                                        // added.
                                                        inputParams.Remove(key);
                                                        tmpValue = tmpValue + "," + value;
                                                        inputParams.Add(key,tmpValue);
                                                } else {
                                                        inputParams.Add(key,value);
                                                }
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "<"+key+">=<"+value+">");
                                        }
                                }
                        } while (inpLine != null);
                }


//-----------------------------------------------
                internal static string GetInput(string varName) {
                        // Returns "" for a key that was never read, the same as for a key whose
                        // line had an empty value, such as "key ".
                        if (inputParams.ContainsKey(varName)) {
                                return (string)inputParams[varName];
                        }
                        return "";
                }

//-----------------------------------------------
                internal static int RunProc(string procName, string procArg, bool useShell,
                                            bool pipeStdout, bool pipeStderr, string pipeStdIn, int timeout)
                {
                        // Starts procName with procArg and returns its exit code. Every input pair
                        // overrides or adds an environment variable of the child, and piped stdout
                        // and stderr land in StdoutResult and StderrResult. Start, input, output
                        // reading and the timed wait run in that order on the calling thread.
                        Process proc = new Process();
                        proc.StartInfo.UseShellExecute = useShell;
                        proc.StartInfo.Arguments = procArg;
                        foreach (string key in inputParams.Keys) {
                                string value = (string)inputParams[key];
                                if (proc.StartInfo.EnvironmentVariables.ContainsKey(key)) {
                                        proc.StartInfo.EnvironmentVariables[key] = value;
                                } else {
                                        proc.StartInfo.EnvironmentVariables.Add(key,value);
                                }
                        }
                        // The child runs in I3RootFolder, whatever the current directory of this
                        // process is.
                        proc.StartInfo.WorkingDirectory = I3RootFolder;
                        proc.StartInfo.RedirectStandardOutput = pipeStdout;
                        proc.StartInfo.RedirectStandardError = pipeStderr;
                        if (pipeStdIn != null) {
                                // Redirected only when text is given; a null pipeStdIn leaves the
                                // child reading the parent's standard input.
                                proc.StartInfo.RedirectStandardInput = true;
                        }
                        proc.StartInfo.FileName = procName;

                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"Executing " + proc.StartInfo.FileName+" "+ procArg);

                        string pathEnv = proc.StartInfo.EnvironmentVariables["Path"];
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"Original Path="+pathEnv);
			// The bin folder is added last, after the inherited entries, and only to this child's
			// environment; SetPath below prepends it for this process instead.
			pathEnv = pathEnv + ";" + I3RootFolder + "products\\dotnet\\bin";
			proc.StartInfo.EnvironmentVariables.Remove("Path");
			proc.StartInfo.EnvironmentVariables.Add("Path",pathEnv);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"After changing path to: " + pathEnv);

                        // Timing starts before Start, so ProcessDuration includes the launch, the
                        // output reading and the wait.
                        DateTime startTime = DateTime.Now;
                        proc.Start();
                        string errText = "";
                        Thread errThread = null;
                        if (pipeStderr) {
                                // The delegate writes errText, which is read only after Join, so
                                // the text is complete when it is copied into stderrResult.
                                errThread = new Thread(delegate() { errText = proc.StandardError.ReadToEnd(); });
                                errThread.Start();
                        }
                        if (pipeStdIn != null) {
                                StreamWriter inputStream = proc.StandardInput;
                                inputStream.WriteLine(pipeStdIn);
                                inputStream.Flush();
                                // Closing the stream signals end of input, so a child that reads
                                // until end of input can finish; the text is sent as one line
                                // followed by a line terminator.
                                inputStream.Close();
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Sending input stream to " + procName + ":", pipeStdIn);
                        }
                        if (pipeStdout) {
                                // Standard output is read to its end while standard error is
                                // drained on a separate thread, so neither pipe can fill up.
                                stdoutResult = proc.StandardOutput.ReadToEnd();
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Output Stream returned from " + procName + ":", stdoutResult);
                        }
                        if (pipeStderr) {
                                errThread.Join();
                                stderrResult = errText;
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Error Stream returned from " + procName + ":", stderrResult);
                        }
                        // A timeout of zero or less waits forever. The timeout only starts after
                        // the output has been read to end; a process still running after the wait
                        // is killed.
                        if (timeout > 0) {
                                if (!proc.WaitForExit(timeout)) {
                                        // After Kill, the untimed wait lets the process end so
                                        // that ExitCode can be read.
                                        proc.Kill();
                                        proc.WaitForExit();
                                }
                        } else {
                                proc.WaitForExit();
                        }
                        DateTime endTime = DateTime.Now;
                        processDuration = endTime - startTime;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, procName + " exit code=" + proc.ExitCode);
                        return proc.ExitCode;
                } // RunProc


//-----------------------------------------------
                internal static int RunProc(string procName, string procArg, bool useShell,
                                            bool pipeStdout, bool pipeStderr, string pipeStdIn)
                {
                        // Uses DEFAULT_TIMEOUT, 30000 ms.
                        return RunProc(procName, procArg, useShell, pipeStdout, pipeStderr, pipeStdIn, DEFAULT_TIMEOUT);
                }


//-----------------------------------------------
                internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout, string pipeStdIn) {
                        // Standard error is not piped, so StderrResult keeps its previous value.
                        return RunProc(procName, procArg, useShell, pipeStdout, false, pipeStdIn);
                }


//-----------------------------------------------
                internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout) {
                        // Neither standard error nor standard input is redirected.
                        return RunProc(procName, procArg, useShell, pipeStdout, false, null);
                }

//-----------------------------------------------
                internal static void SeparatePath(string process, ref string name, ref string path) {
                        // Splits at the last backslash: "C:\bin\app.exe" gives path "C:\bin" and
                        // name "app.exe". With no backslash, or one only at index 0, the whole
                        // string becomes the name and path is "".
                        int sepIdx = process.LastIndexOf(FILE_PATH_SEP);
                        if (sepIdx > 0) {
                                path = process.Substring(0,sepIdx);
                                name = process.Substring(sepIdx+1);
                        } else {
                                name = process;
                                path = "";
                        }
                }

//-----------------------------------------------
                internal static string GetExePath() {
                        Process proc = Process.GetCurrentProcess();
                        // The full path of the running process's main module; only its folder part
                        // is returned, without a trailing backslash.
                        string fullName = proc.MainModule.FileName;
                        string exeName = "";
                        string exePath = "";
                        SeparatePath(fullName,ref exeName, ref exePath);
                        return exePath;
                }


//-----------------------------------------------
                [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
                static extern Int64 GetDiskFreeSpaceEx(
                    string lpDirectoryName,
                    ref Int64 lpFreeBytesAvailableToCaller,
                    ref Int64 lpTotalNumberOfBytes,
                    ref Int64 lpTotalNumberOfFreeBytes);

               [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
               static extern bool SetEnvironmentVariable(string lpName, string lpValue);


//-----------------------------------------------
                internal static long GetFreeDiskSpace(string folderName) {
                        long totalFree = -1;
                        try {
                                DirectoryInfo dirinfo = new DirectoryInfo(folderName);
                                Int64 freeBytesAvi = 0, totalBytes = 0, TotalFreeBytes = 0;
                                // Queries the volume root of folderName, e.g. "C:\" for
                                // "C:\data\logs", so any folder on the same volume gives the same
                                // answer.
                                GetDiskFreeSpaceEx( dirinfo.Root.Name, ref freeBytesAvi, ref totalBytes, ref TotalFreeBytes );
                                // Takes the total free bytes on the volume and divides by 1024
                                // twice to get MiB: 5,368,709,120 bytes becomes 5120.
                                totalFree = TotalFreeBytes / 1024 / 1024;
                                return totalFree;
                        } catch(Exception ex) {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to check free diskspace, ex=" + ex.ToString());
                                // A result of -1 means the check threw, e.g. for a malformed
                                // folder name.
                                return -1;
                        }
                }


//-----------------------------------------------
                internal static int CompareFiles(string filename1, string filename2) {
                        // Returns -1 if either file is missing, 2 if the lengths or any byte
                        // differ, and 0 if both files match byte for byte.
                        if (!File.Exists(filename1)) {
                                return -1;
                        }
                        if (!File.Exists(filename2)) {
                                return -1;
                        }
                        // Files of different lengths cannot match, so this shortcut avoids reading
                        // either file.
                        if ((new FileInfo(filename1)).Length != (new FileInfo(filename2)).Length) {
                                return 2;
                        }
                        using (FileStream stream1 = new FileStream(filename1, FileMode.Open, FileAccess.Read))
                        using (FileStream stream2 = new FileStream(filename2, FileMode.Open, FileAccess.Read)) {
                        const int BUFSIZE=32768;
                        byte[] buff1 = new byte[BUFSIZE];
                        byte[] buff2 = new byte[BUFSIZE];
                        int cnt1=0,cnt2=0,idx1=0,idx2=0;
                        // Each stream keeps its own count and index because Read may return fewer
                        // bytes than asked. If stream1 gives 32768 bytes and stream2 gives 10000,
                        // the loop compares 10000, leaves cnt1 at 22768 with idx1 at 10000, and
                        // next refills only buff2.
                        while (true) {
                                if (cnt1==0) {
                                        idx1=0;
                                        cnt1=stream1.Read(buff1,0,BUFSIZE);
                                }
                                if (cnt2==0) {
                                        idx2=0;
                                        cnt2=stream2.Read(buff2,0,BUFSIZE);
                                }
                                if (cnt1==0 && cnt2==0){
                                        return 0;
                                } else if (cnt1==0 || cnt2==0) {
                                        return 2; // unexpected
                                }
                                int minCnt = Math.Min(cnt1,cnt2);
                                for (int i=0; i<minCnt; i++) {
                                        if (buff1[idx1]!=buff2[idx2]) {
                                                return 2;
                                        }
                                        idx1++;
                                        idx2++;
                                }
                                cnt1-=minCnt;
                                cnt2-=minCnt;
                        }
                        }
                }


//-----------------------------------------------
                internal static int GetMemoryUsageOfProcess(string processName) {
                        int memoryUsage = 0;
                        try {
                                Process[] processes = Process.GetProcessesByName(processName);
                                foreach (Process process in processes) {
                                        // PrivateMemorySize in bytes is divided by 1,000,000, so
                                        // 250,000,000 bytes gives 250. With several processes of
                                        // that name, the last one's value is returned; no match
                                        // gives 0, and any exception gives -1.
                                        memoryUsage = process.PrivateMemorySize / 1000000;
                                }
                        } catch(Exception) {
                                memoryUsage = -1;
                        }
                        return memoryUsage;
                }


//-----------------------------------------------
                internal static int GetCPU_UsageOfProcess(string processName, int cpuSampleCount) {
                        int cpuUsage = 0;
                        try {
                                Process[] processes = Process.GetProcessesByName(processName);
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: processName= " + processName+ " processes.Length= " + processes.Length);
                                foreach (Process process in processes) {
                                        TimeSpan s1 = process.TotalProcessorTime;
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s1 = " + s1.TotalMilliseconds);
                                        int lowestCpuUsage = 100;
                                        // Takes cpuSampleCount one-second samples per process.
                                        // Processor time in ms over one second, divided by 10,
                                        // gives the percent of one processor: 450 ms gives 45. The
                                        // lowest sample is kept, starting from 100, so the result
                                        // never exceeds 100 and is 100 when cpuSampleCount is 0 or
                                        // less.
                                        for (int i=1; i<=cpuSampleCount; i++) {
                                                Thread.Sleep( new TimeSpan( 0, 0, 1 ) );
                                                // Refresh clears the cached process data so that
                                                // TotalProcessorTime returns a new value.
                                                process.Refresh();
                                                TimeSpan s2 = process.TotalProcessorTime;
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s2 = " + s2.TotalMilliseconds);
                                                TimeSpan usage = s2 - s1;
                                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: cpuUsage = " + usage.TotalMilliseconds);
                                                lowestCpuUsage = Math.Min(lowestCpuUsage,(int)(usage.TotalMilliseconds/10));
                                                s1=s2;
                                        }
                                        // Overwritten for each process, so with several matches
                                        // the last one's value is returned; the call takes about
                                        // processes × cpuSampleCount seconds.
                                        cpuUsage = lowestCpuUsage;
                                }
                        } catch(Exception) {
                                cpuUsage = -1;
                        }
                        return cpuUsage;
                }


//-----------------------------------------------
                internal static void FindFiles(ArrayList filesList, string searchPath, string fileNameFilter, bool recuresive, bool includeDir) {

                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Started, searchPath="+ searchPath + ", recuresive=" + recuresive);
                        try {
                                DirectoryInfo dirInfo = new DirectoryInfo(searchPath);
                                if (dirInfo == null) {
                                        return;
                                }
                                FileInfo[] dirFiles = dirInfo.GetFiles(fileNameFilter);
                                foreach (FileInfo dirFile in dirFiles) {
                                        // Names are added in directory order. When includeDir is
                                        // set, each is prefixed with searchPath and a backslash;
                                        // otherwise only the bare file name is added, even for
                                        // files in subfolders.
                                        filesList.Add((includeDir ? searchPath + "\\" : "") + dirFile.Name);
                                }
                                if (recuresive) {
                                        FileSystemInfo[] subDirs = dirInfo.GetDirectories();
                                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Number of sub directories: " + subDirs.Length);

                                        foreach (FileSystemInfo subDirInfo in subDirs) {
                                                DirectoryInfo subDir = (DirectoryInfo)subDirInfo;
                                                // Subfolder paths are built by joining strings, so
                                                // nested prefixes read like searchPath\sub\file.
                                                FindFiles(filesList, searchPath + "\\" + subDir.Name, fileNameFilter, recuresive, includeDir);
                                        }
                                }
                        } catch(Exception ex) {
                                // An exception, such as a denied folder, ends the search of that
                                // folder and its remaining subfolders. Entries already added to
                                // filesList stay, and the caller's loop goes on with the next
                                // sibling.
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Failed to read directories structure " + searchPath + ", ex="+ex.Message);
                        }
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Ended");
                }


//-----------------------------------------------
static internal int Validate(string xmlFileName, string schemaFileName, ref string errorMsg)
{
        // Returns 0 when the whole file reads without error. It returns 1 for an
        // XmlSchemaException (a schema that cannot load, or a document that breaks it), 2 for
        // malformed XML and 3 for a missing file, with the message in errorMsg; other exceptions
        // reach the caller.
        int returnCode = 0;
                //errorMsg === output parameter
                errorMsg = "";

                try
                {
                        // The schema file
                        XmlSchemaCollection schemaCollection = new XmlSchemaCollection();
                        // A null namespace takes the target namespace from the schema file.
                        schemaCollection.Add(null,schemaFileName);

                        XmlTextReader xmlTextReader = new XmlTextReader(xmlFileName);
                        XmlValidatingReader xmlValidatingReader = new XmlValidatingReader(xmlTextReader);
                        try {
                        // A null resolver keeps the reader from fetching external resources that
                        // the document names.
                        xmlValidatingReader.XmlResolver = null;
                        xmlValidatingReader.Schemas.Add(schemaCollection);
                        // With no validation event handler, the first validity error is thrown as
                        // an XmlSchemaException while the empty loop below reads the document to
                        // its end.
                        xmlValidatingReader.ValidationType = ValidationType.Schema;
                        while (xmlValidatingReader.Read());
                        } finally {
                                // The readers are closed in finally, so the file is released even
                                // when validation throws.
                                xmlValidatingReader.Close();
                                xmlTextReader.Close();
                        }
                }
                catch(XmlSchemaException ex)
                {errorMsg=ex.Message;returnCode=1;}
                catch(XmlException ex)
                {errorMsg=ex.Message;returnCode=2;}
                catch(FileNotFoundException ex)
                {errorMsg=ex.Message;returnCode=3;}

                return returnCode;
        }
        //---------------------------------------------------------------------------------------------------


[DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
static extern bool getProcessFullName(int pid, ref char200struct pName);
[DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
static extern bool getI4np64PathFromRegistry(ref char1024struct pName);

//-----------------------------------------------
	internal static bool GetProcessFullName(int pid, out string processName) {
		char200struct buff;
		buff.str = "";
		// The native call fills the fixed 200-character buffer; its bool result is passed back,
		// and processName holds whatever text is in the buffer.
		bool retVal = getProcessFullName(pid, ref buff);
                processName = buff.str;
                return retVal;
	}


//-----------------------------------------------
	internal static bool GetI4np64PathNativelyFromRegistry(out string i4npPath) {
		char1024struct buff;
		buff.str = "";
		// The same pattern, with the 1024-character buffer for the path read from the registry.
		bool retVal = getI4np64PathFromRegistry(ref buff);
                i4npPath = buff.str;
                return retVal;
	}

//-----------------------------------------------
	internal static string GetXmlString(string str) {
		// The ampersand is replaced first so that the entities added by the later replacements are
		// not escaped again: a<b & 'c' becomes a&lt;b &amp; &#39;c&#39;. A null str throws.
		return str.Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;").Replace("\"","&quot;").Replace("'","&#39;");
	}


//-----------------------------------------------
	internal static void SetPath(string homeDir) {
	        string pathEnv = System.Environment.GetEnvironmentVariable("Path");
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,"Original Path="+pathEnv);
		// Prepends homeDir\products\dotnet\bin so it is searched before the inherited entries. The
		// Win32 call changes this process's own environment, which later children inherit, whereas
		// RunProc's change touches only one child.
		pathEnv = homeDir + "\\products\\dotnet\\bin;" + pathEnv;
		bool retCode = SetEnvironmentVariable("Path", pathEnv);
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,"status: "+retCode+
			" for dynamic change of Path to: " + pathEnv);
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "After changing path to: " + pathEnv);
	}

        } // class CollectorLib

} // namespace Alvovio.APM.I4DotNet.Collector.Utils
