/*
 * Gathers static helpers for a Windows collector process: parsing name/value lines from standard
 * input, launching child processes, comparing files, sampling process memory and CPU, listing
 * files, validating XML against a schema and calling native routines. ReadAllInput fills the
 * shared inputParams table, which GetInput reads and RunProc copies into each child's environment,
 * so input should be read before processes are launched. Init may replace the shared logger and
 * the root folder that RunProc uses as its working directory and Path addition. Each RunProc call
 * overwrites the static stdout, stderr and duration results, so concurrent calls share them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using Alvovio.APM.I4DotNet.Collector.Aggregator;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using System.Xml.Schema;
using System.Xml;


namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    internal sealed class CollectorLib
    {
        // Create new Exception class to be thrown by CollectorLib
        internal sealed class CollectorException : Exception
        {
            int errorCode;
            string errorMsg = "";
            string savedStackTrace;
            internal string ErrorMsg
            {
                get { return errorMsg; }
            }
            internal int ErrorCode
            {
                get { return errorCode; }
            }
            internal string SavedStackTrace
            {
                get { return savedStackTrace; }
            }
            internal CollectorException(string newErrMsg)
            {
                errorMsg = newErrMsg;
                savedStackTrace = StackTrace;
            }
            /// <summary>
            /// Keeps the wrapped exception's stack trace instead of this one's; orgException is
            /// dereferenced directly, so passing null throws NullReferenceException.
            /// </summary>
            internal CollectorException(string newErrMsg, Exception orgException)
            {
                errorMsg = newErrMsg;
                savedStackTrace = orgException.StackTrace;
            }
            internal CollectorException(string newErrMsg, int newErrorCode)
            {
                errorCode = newErrorCode;
                errorMsg = newErrMsg;
                savedStackTrace = StackTrace;
            }
        }


        /// <summary>
        /// Marshals str as an inline, fixed buffer of 1024 characters so the native routine can
        /// write a null-terminated string into it; on return the text up to the terminator is
        /// copied back into str.
        /// </summary>
        internal struct char1024struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            internal string str;
        }

        /// <summary>
        /// Same inline-buffer marshalling as char1024struct, sized at 200 characters for the
        /// process-name call.
        /// </summary>
        internal struct char200struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            internal string str;
        }

        /// <summary>
        /// Paths are split and joined with the Windows separator only; SeparatePath and FindFiles
        /// rely on it.
        /// </summary>
        internal static readonly char FILE_PATH_SEP = '\\';
        /// <summary>
        /// Only the first space on an input line separates the name from the value; later spaces
        /// stay in the value.
        /// </summary>
        private static readonly char PARAMS_DELIMITER = ' ';
        /// <summary>
        /// Filled by ReadAllInput and read by GetInput, by RunProc and by anyone using InputParams,
        /// which hands out this same table.
        /// </summary>
        private static readonly Hashtable inputParams = new Hashtable(5);
        private static LogWrapper logWrapper = new LogWrapper();
        /// <summary>
        /// Captured once when the class is initialized and replaced only by Init. RunProc uses it
        /// as the child's working directory and joins "products" to it without adding a separator,
        /// so a root of C:\I3\ gives C:\I3\products\dotnet\bin.
        /// </summary>
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// These are the results of the last RunProc call. Each output string is assigned only when
        /// that call piped the matching stream, so an unpiped call leaves the previous text in
        /// place.
        /// </summary>
        private static string stdoutResult = "";
        private static string stderrResult = "";
        private static TimeSpan processDuration = new TimeSpan(0);
        /// <summary>
        /// Milliseconds; the six-argument RunProc overload passes it, and a child still running
        /// after it elapses is killed.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30000;  // wait 30 seconds default
        //Import GetDiskFreeSpaceEx from the Kernel32 DLL
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern long GetDiskFreeSpaceEx(string lpDirectoryName, ref long lpFreeBytesAvailableToCaller, ref long lpTotalNumberOfBytes, ref long lpTotalNumberOfFreeBytes);


        /// <summary>
        /// Changes the environment block of this process, which SetPath uses so that later native
        /// library lookups see the new Path.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet =  CharSet.Auto)]
        static extern bool SetEnvironmentVariable(string lpName, string lpValue);



        /// <summary>
        /// Native export called by GetProcessFullName with a 200-character buffer filled in place
        /// through the ref struct.
        /// </summary>
        [DllImport("welsadex_c_utils.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool getProcessFullName(int pid, ref char200struct pName);


        /// <summary>
        /// Native export called by GetI4np64PathNativelyFromRegistry with a 1024-character buffer
        /// filled through the ref struct.
        /// </summary>
        [DllImport("welsadex_c_utils.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool getI4np64PathFromRegistry(ref char1024struct pName);


        /// <summary>
        /// Returns the live shared table, not a copy, so changes made through it are seen by
        /// GetInput and RunProc.
        /// </summary>
        internal static Hashtable InputParams
        {
            get { return inputParams; }
        }

        internal static string StdoutResult
        {
            get { return stdoutResult; }
        }

        internal static string StderrResult
        {
            get { return stderrResult; }
        }

        internal static TimeSpan ProcessDuration
        {
            get { return processDuration; }
        }

        internal CollectorLib()
        {
        }

        static private void Init()
        {
            // placeholder for initialization code
        }

        /// <summary>
        /// Replaces the logger used by every helper in this class.
        /// </summary>
        internal static void Init(LogWrapper newLogWrapper)
        {
            lock (logWrapper)
            {
                logWrapper = newLogWrapper;
                Init();
            }
        }

        /// <summary>
        /// Also resets the root folder that RunProc uses for the working directory and the Path
        /// addition, along with the logger.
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

        // reads all input from the SystemConsole and store the results into
        // the special "Hashtable inputParams" which is then accessed using
        // the GetInput command
        internal static void ReadAllInput()
        {
            // Blocks reading standard input until end of stream. For the input lines HOST a, HOST
            // b and PORT 80, the table ends with HOST = "a,b" and PORT = "80"; lines with no space
            // are skipped.
            String inpLine = null;
            StreamReader input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);

            do
            {
                inpLine = input.ReadLine();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "inpLine=<" + inpLine + ">");
                // Read the next line, however stop when you find a line that is null or blank(in that case ignore)
                if (inpLine != null)
                {
                    if (!inpLine.Equals(""))
                    {
                        // find a delimiter on the line
                        int i = inpLine.IndexOf(PARAMS_DELIMITER); 
                        // A line without any space has no value and is ignored; a line starting
                        // with a space yields an empty name.
                        if (i >= 0)
                        {
                            // found a delimiter on the line
                            // Get the variable name by reading everything up until the first delimiter
                            string varName = inpLine.Substring(0, i).Trim();
                            // Get the value by reading from after the first delimiter to the end of the current line
                            string varVal = inpLine.Substring(i).Trim();
                            string oldVarval;

                            // A repeated name keeps all its values, joined by commas in arrival
                            // order. The entry is removed and re-added because Add throws on an
                            // existing key.
                            if (InputParams.ContainsKey(varName))
                            {
                                // append the two varVal's together with a comma in between
                                oldVarval = (string)InputParams[varName];
                                InputParams.Remove(varName);
                                oldVarval = oldVarval + "," + varVal;
                                InputParams.Add(varName, oldVarval);
                            }
                            else
                            {
                                // enter the variable name and value into the Hashtable for later retrieval
                                InputParams.Add(varName, varVal);
                            }
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "<" + varName + ">=<" + varVal + ">");
                        }
                    }
                }
            } while (inpLine != null);

        }


        /// <summary>
        /// Returns an empty string for an unknown name, so a missing parameter and one read with an
        /// empty value, such as a line "X ", look the same.
        /// </summary>
        internal static string GetInput(string varName)
        {
            if (InputParams.ContainsKey(varName))
            {
                // continue to next step
                return (string)InputParams[varName];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Allows to run an executable or a shell script (.bat in Windows and .sh in Unix). The script receives as environment variables all parameters read from standard input
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="procArg"></param>
        /// <param name="useShell"></param>
        /// <param name="pipeStdout"></param>
        /// <param name="pipeStderr"></param>
        /// <param name="pipeStdIn"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout, bool pipeStderr, string pipeStdIn, int timeout)
        {
            // Starts the child from a copy of this process's environment, overridden by every
            // input parameter. It then blocks until the child ends or is killed and returns its
            // exit code.
            Process proc = new Process();
            proc.StartInfo.UseShellExecute = useShell;
            proc.StartInfo.Arguments = procArg;

            // copy the environment variables from the input to
            // be passed to the script/program executed

            foreach (Object key in InputParams.Keys)
            {
                string tKey = (string)key;
                string tValue = (string)InputParams[tKey];
                // Add throws when the key already exists, so a name that is already an inherited
                // variable is overwritten instead.
                if (proc.StartInfo.EnvironmentVariables.ContainsKey(tKey))
                {
                    proc.StartInfo.EnvironmentVariables[tKey] = tValue;
                }
                else
                {
                    proc.StartInfo.EnvironmentVariables.Add(tKey, tValue);
                }
            }
            proc.StartInfo.WorkingDirectory = I3RootFolder;
            proc.StartInfo.RedirectStandardOutput = pipeStdout;
            proc.StartInfo.RedirectStandardError = pipeStderr;
            if (pipeStdIn != null)
            {
                // set the redirect input flag before we start the process
                proc.StartInfo.RedirectStandardInput = true;
            }
            proc.StartInfo.FileName = procName;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Executing " + proc.StartInfo.FileName + " " + procArg);
            // The bin folder is appended after the existing Path, which may already have been
            // replaced by an input parameter, so the existing entries are searched first.
            String path = proc.StartInfo.EnvironmentVariables["Path"];
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Original Path=" + path);
            path = path + ";" + I3RootFolder + "products" + FILE_PATH_SEP + "dotnet" + FILE_PATH_SEP + "bin";
            // Remove then Add replaces the value, since Add would throw on the existing key.
            proc.StartInfo.EnvironmentVariables.Remove("Path");
            proc.StartInfo.EnvironmentVariables.Add("Path", path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "After changing path to: " + path);
            // Measured in wall-clock time from just before Start, so ProcessDuration includes
            // writing the input and reading the output streams.
            DateTime startTime = DateTime.Now;
            proc.Start();
            {
                // Closing the writer signals end of input, so a child that reads standard input to
                // its end can finish.
                if (pipeStdIn != null)
                {
                    // Get the input stream
                    StreamWriter inputStream = proc.StandardInput;
                    inputStream.WriteLine(pipeStdIn);
                    inputStream.Flush();
                    inputStream.Close();
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Sending input stream to " + procName + ":", pipeStdIn);
                }

                string errText = null;
                Thread errThread = null;
                // Draining both pipes at once keeps the child from blocking on a full stderr pipe
                // while this thread waits on stdout.
                if (pipeStderr)
                {
                    errThread = new Thread(() => { errText = proc.StandardError.ReadToEnd(); });
                    errThread.Start();
                }
                if (pipeStdout)
                {
                    // Stderr is read on its own thread, so both pipes are drained together.
                    stdoutResult = proc.StandardOutput.ReadToEnd();
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Output Stream returned from " + procName + ":", stdoutResult);
                }
                if (pipeStderr)
                {
                    // Join waits for the stderr reader, so errText holds its final value when it
                    // is copied.
                    errThread.Join();
                    stderrResult = errText;
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Error Stream returned from " + procName + ":", stderrResult);
                }
                // A positive timeout bounds the wait; zero or negative waits without limit. A child
                // still running when the timeout elapses is killed.
                if (timeout > 0)
                {
                    if (!proc.WaitForExit(timeout))
                    {
                        // Kill ends the child, and the untimed wait that follows makes sure it has
                        // exited before ExitCode is read, which throws for a process still
                        // running.
                        proc.Kill();
                        proc.WaitForExit();
                    }
                }
                else
                {
                    proc.WaitForExit();
                }
                DateTime endTime = DateTime.Now;
                processDuration = endTime - startTime;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, procName + " exit code=" + proc.ExitCode);
                return proc.ExitCode;
            }
        }

        /// <summary>
        /// Allows to run an executable or a shell script (.bat in Windows and .sh in Unix). The script receives as environment variables all parameters read from standard input
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="procArg"></param>
        /// <param name="useShell"></param>
        /// <param name="pipeStdout"></param>
        /// <param name="pipeStderr"></param>
        /// <param name="pipeStdIn"></param>
        /// <returns></returns>
        internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout, bool pipeStderr, string pipeStdIn)
        {
            // Applies the 30-second DEFAULT_TIMEOUT.
            return RunProc(procName, procArg, useShell, pipeStdout, pipeStderr, pipeStdIn, DEFAULT_TIMEOUT);
        }

        internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout, string pipeStdIn)
        {
            // Stderr is not captured, so StderrResult keeps its earlier value.
            return RunProc(procName, procArg, useShell, pipeStdout, false, pipeStdIn);
        }

        internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout)
        {
            // A null stdin string means standard input is not redirected.
            return RunProc(procName, procArg, useShell, pipeStdout, false, null);
        }

        /// <summary>
        /// Splits at the last backslash: C:\dir\app.exe gives path C:\dir and name app.exe. A
        /// separator at position 0, or none at all, leaves the whole string as name and path empty.
        /// </summary>
        internal static void SeparatePath(string process, ref string name, ref string path)
        {

            int index = process.LastIndexOf(FILE_PATH_SEP);
            if (index > 0)
            {
                path = process.Substring(0, index);
                name = process.Substring(index + 1);
            }
            else
            {
                name = process;
                path = "";
            }

        }

        /// <summary>
        /// Returns the folder of this process's main module without a trailing separator, via
        /// SeparatePath.
        /// </summary>
        internal static string GetExePath()
        {
            Process proc = Process.GetCurrentProcess();
            string fileName = proc.MainModule.FileName;
            string name = "";
            string path = "";

            SeparatePath(fileName, ref name, ref path);

            return path;
        }


        /// <summary>
        /// Queries the drive root of folderName and reports the volume's total free bytes in MiB,
        /// rather than the bytes available to the caller: 5,368,709,120 free bytes gives 5120. An
        /// invalid folder name throws inside the try and returns -1.
        /// </summary>
        internal static long GetFreeDiskSpace(string folderName)
        {
            long freeBytes = -1L;
            try { 
                DirectoryInfo folderInfo = new DirectoryInfo(folderName);
                long lpFreeBytesAvailableToCaller = 0L;
                long lpTotalNumberOfBytes = 0L;
                long lpTotalNumberOfFreeBytes = 0L;
                GetDiskFreeSpaceEx(folderInfo.Root.Name, ref lpFreeBytesAvailableToCaller, ref lpTotalNumberOfBytes, ref lpTotalNumberOfFreeBytes);
                freeBytes = lpTotalNumberOfFreeBytes / 1024L / 1024L;
                return freeBytes;
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to check free diskspace, ex="+ ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 if either file is missing, 2 if they differ in length or content, and 0 if
        /// they are identical. Lengths are checked first, so files of different size are never
        /// read.
        /// </summary>
        internal static int CompareFiles(string filename1, string filename2)
        {
            if (File.Exists(filename1) == false)
            {
                return -1;
            }
            if (File.Exists(filename2) == false)
            {
                return -1;
            }
            FileInfo fileInfo1 = new FileInfo(filename1);
            FileInfo fileInfo2 = new FileInfo(filename2);
            if (fileInfo1.Length != fileInfo2.Length)
            {
                return 2;
            }
            using (FileStream file1 = new FileStream(filename1, FileMode.Open, FileAccess.Read))
            using (FileStream file2 = new FileStream(filename2, FileMode.Open, FileAccess.Read))
            {

            byte[] buffer1 = new byte[32768];
            byte[] buffer2 = new byte[32768];

            int bytesInBuffer1 = 0;
            int bytesInBuffer2 = 0;
            int bufferPosOfNextByte1 = 0;
            int bufferPosOfNextByte2 = 0;

            while (true)
            {
                // A buffer is refilled only after all its bytes have been compared. If file1
                // returns 32768 bytes and file2 returns 10000, the first 10000 are compared,
                // buffer1 keeps 22768 bytes from position 10000, and only buffer2 is refilled
                // next.
                if (bytesInBuffer1 == 0)
                {
                    bufferPosOfNextByte1 = 0;
                    bytesInBuffer1 = file1.Read(buffer1, 0, 32768);
                }
                if (bytesInBuffer2 == 0)
                {
                    bufferPosOfNextByte2 = 0;
                    bytesInBuffer2 = file2.Read(buffer2, 0, 32768);
                }
                // Both streams ended together with no mismatch, so the files are equal.
                if (bytesInBuffer1 == 0 && bytesInBuffer2 == 0)
                {
                    return 0;
                }
                // One stream ended before the other, which the length check rules out unless a
                // file changed while it was being read.
                if (bytesInBuffer1 == 0 || bytesInBuffer2 == 0)
                {
                    return 2;
                }
                int min = Math.Min(bytesInBuffer1, bytesInBuffer2);
                for (int byteNum = 0; byteNum < min; byteNum++)
                {
                    if (buffer1[bufferPosOfNextByte1] != buffer2[bufferPosOfNextByte2])
                    {
                        return 2;
                    }
                    bufferPosOfNextByte1++;
                    bufferPosOfNextByte2++;
                }

                bytesInBuffer1 -= min;
                bytesInBuffer2 -= min;
            }
            }
        }

        /*
         * This method returns the memory usage in Megabytes for a given process.
         */
        internal static int GetMemoryUsageOfProcess(string processName)
        {
            // Returns private memory in units of 1,000,000 bytes, so 250,000,000 bytes gives 250.
            // With several processes of that name, only the last one's value is kept; with none it
            // returns 0, and an exception from the OS gives -1.
            int memoryUsage = 0;
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);

                foreach (Process process in processes)
                {
                    memoryUsage = process.PrivateMemorySize / 1000000;
                }
            }
            catch (Exception)    //This catches Exceptions thrown by the OS
            {
                memoryUsage = -1;
            }
            return memoryUsage;
        }

        /*
         * This method returns the percent of CPU used by a given process
         */
        internal static int GetCPU_UsageOfProcess(string processName, int cpuSampleCount)
        {
            // Samples each matching process once a second for cpuSampleCount seconds and keeps the
            // lowest sample. The CPU time gained in one second, in milliseconds divided by 10, is
            // a percent of one core: 450 ms gives 45. Because the minimum starts at 100, results
            // never exceed 100, and a count of 0 or less returns 100. Only the last process's
            // result is kept, and the call blocks for cpuSampleCount seconds per process.
            int ret_CpuUsage = 0;
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: processName= " + processName + " processes.Length= " + processes.Length);

                foreach (Process process in processes)
                {
                    TimeSpan startCpuUsage = process.TotalProcessorTime;
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s1 = " + startCpuUsage.TotalMilliseconds);

                    int minCpuUsage = 100;
                    for (int i = 1; i <= cpuSampleCount; i++)
                    {
                        Thread.Sleep(new TimeSpan(0, 0, 1));
                        process.Refresh();
                        TimeSpan cpuUsage = process.TotalProcessorTime;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: s2 = " + cpuUsage.TotalMilliseconds);
                        TimeSpan endCpuUsage = cpuUsage - startCpuUsage;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetCPU_UsageOfProcess: cpuUsage = " + endCpuUsage.TotalMilliseconds);
                        minCpuUsage = Math.Min(minCpuUsage, (int)(endCpuUsage.TotalMilliseconds / 10));
                        startCpuUsage = cpuUsage;
                    }
                    ret_CpuUsage = minCpuUsage;
                }
            }
            catch (Exception)    //This catches Exceptions thrown by the OS
            {
                ret_CpuUsage = -1;
            }
            return ret_CpuUsage;
        }


        // searchPath MUST NOT end with '\' (the backslash character)
        internal static void FindFiles(ArrayList filesList, string searchPath,
            string fileNameFilter, bool recuresive, bool includeDir)
        {

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Started, searchPath=" + searchPath +
             ", recuresive=" + recuresive);
            // A missing folder makes GetFiles or GetDirectories throw; the catch logs it and
            // returns. Because each recursive call has its own try, one unreadable subfolder does
            // not stop its siblings.
            try
            {
                DirectoryInfo currentDir = new DirectoryInfo(searchPath);
                if (currentDir == null)
                {
                    return;// file/folder doesn't exist
                }
                FileInfo[] files = currentDir.GetFiles(fileNameFilter);

                foreach (FileInfo foundFile in files)
                {
                    // With includeDir, the entry is searchPath, a backslash and the file name,
                    // which is why searchPath must not end with a backslash; otherwise only the
                    // bare name is added.
                    filesList.Add((includeDir ? searchPath + FILE_PATH_SEP : "") + foundFile.Name);
                }
                if (recuresive)
                { // now go through sub dirs:
                    // Subfolders are always descended regardless of fileNameFilter, which applies
                    // only to file names.
                    FileSystemInfo[] dirEntityList = currentDir.GetDirectories();

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Number of sub directories: " + dirEntityList.Length);
                    foreach (FileSystemInfo dirEntry in dirEntityList)
                    {
                        DirectoryInfo subDir = (DirectoryInfo)dirEntry;
                        FindFiles(filesList, searchPath + FILE_PATH_SEP + subDir.Name, fileNameFilter, recuresive, includeDir);
                    }
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Failed to read directories structure " + searchPath + ", ex=" + ex.Message);
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Ended");
        }

        /**
        * Validate against a schema.
        *
        * @param xmlFileName XML file name
        * @param schemaFileName Schema file name
        * @return 0 on success, 1 If the xml file doesn't conform with the schema, 2 if xml file is malformed,
        * or 3 if one of specified files doesn't exist.
        */

        internal static int Validate(String xmlFileName, String schemaFileName, ref String errorMsg)
        {
            // Setting XmlResolver to null on both readers keeps external resources referenced from
            // the XML from being resolved. Without a ValidationEventHandler, the first schema
            // violation is thrown as XmlSchemaException and mapped to 1. A problem in the schema
            // file itself can also surface here as 1 or 2. Other exception types reach the caller.
            int retVal = 0;
            errorMsg = "";
            XmlTextReader reader = null;
            try
            {
                XmlSchemaCollection myschema = new XmlSchemaCollection();
                myschema.Add(null, schemaFileName);
                reader = new XmlTextReader(xmlFileName);
                reader.XmlResolver = null;
                XmlValidatingReader rvalidate = new XmlValidatingReader(reader);
                rvalidate.XmlResolver = null;
                rvalidate.Schemas.Add(myschema);
                rvalidate.ValidationType = ValidationType.Schema;
                // Reading every node drives validation of the whole document.
                while (rvalidate.Read()) { }
            }
            catch (XmlSchemaException e)
            {
                errorMsg = e.Message;
                retVal = 1;
            }
            catch (XmlException e)
            {
                errorMsg = e.Message;
                retVal = 2;
            }
            catch (FileNotFoundException e)
            {
                errorMsg = e.Message;
                retVal = 3;
            }
            finally
            {
                // Closing the underlying text reader releases the XML file on every path.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return retVal;
        }


        /**
        * Gets the executable full name by process id.
        *
        * @param pid  the process id
        * @return The process full name.
        */
        internal static bool GetProcessFullName(int pid, out string processName)
        {
            // The buffer starts as an empty string before the native call fills it; processName
            // receives whatever text came back, even when rc is false.
            char200struct str;
            str.str = "";
            bool rc = getProcessFullName(pid, ref str);
            processName = str.str;
            return rc;
        }


        // check the I4NP for .NET location in the Registry

        internal static bool GetI4np64PathNativelyFromRegistry(out string i4npPath)
        {
            // Same pattern, with a 1024-character buffer for the path read by the native helper.
            char1024struct str;
            str.str = "";
            bool rc = getI4np64PathFromRegistry(ref str);
            i4npPath = str.str;
            return rc;
        }

        // return the string with xml reserved characters encoded
        internal static string GetXmlString(string str)
        {
            // Ampersands are replaced first; otherwise the & in the entities added by later
            // replacements would be escaped again, turning < into &amp;lt;. For a<b&c the result
            // is a&lt;b&amp;c.
            return str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }



        /* Purpose:  Add the I3NP64 dll path the system path * to workaround the issue if welsadex_c_utils.dll cannot be found * in exception.log */
        internal static void SetPath(string homeDir)
        {
            // Prepends the bin folder under homeDir, so it is searched before the existing
            // entries, unlike RunProc, which appends. The change goes through kernel32 into this
            // process's environment, and a false return is logged but not otherwise handled.
            string path = Environment.GetEnvironmentVariable("Path");
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Original Path=" + path);
            path = homeDir + "\\products\\dotnet\\bin" + ";" + path;

            bool bOk = SetEnvironmentVariable("Path", path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "status: " + bOk + " for dynamic change of Path to: " + path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "After changing path to: " + path);
        }
        
        
    }  // end of CollectorLib class
}
