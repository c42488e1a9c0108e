using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    internal sealed class LogWrapper{
        /// <summary>
        /// Indexed by (int)LOG_LEVEL, so the order of these labels must match the order of the
        /// LOG_LEVEL members.
        /// </summary>
        private static readonly string[] logLevelLabel = new string[]{"ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"};

        /// <summary>
        /// Values double as indexes into logLevelLabel; adding or reordering a member means
        /// changing that array too.
        /// </summary>
        internal enum LOG_LEVEL { ERROR, WARNING, INFO, CONFIG, FINE, FINER, FINEST };

        /// <summary>
        /// LOG_CONSOLE is handled in WriteToLog but no constructor here selects it.
        /// </summary>
        private enum LOG_TYPE { LOG_NONE, LOG_CONSOLE, LOG_SIMPLE, LOG_I3};
        private static readonly string FILE_PATH_SEP = "\\";
        private static readonly string logsDir = "logs";

        private static string LogsDir{
            get { return LogWrapper.logsDir; }
        }

        /// <summary>
        /// Stays empty unless the file-based constructor is used.
        /// </summary>
        private string logFileName = "";
        internal string LogFileName{
            get { return this.logFileName; }
        }

        private string logFileMutexName = "";
        internal string LogFileMutexName{
            get { return this.logFileMutexName; }
        }

        private bool enabled = true;
        internal bool Enabled {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        /// <summary>
        /// Writes nothing: WriteToLog returns without output for LOG_NONE.
        /// </summary>
        internal LogWrapper() {
            this.logType = LOG_TYPE.LOG_NONE;
        }

        internal LogWrapper(Logger newI3Logger){
            this.logType = LOG_TYPE.LOG_I3;
            this.i3Logger = newI3Logger;
        }

        /// <summary>
        /// The log file goes under the logs folder relative to the current directory, so that
        /// folder must exist; the mutex name is shared with any process writing the same file.
        /// </summary>
        internal LogWrapper(string newLogFileName, string newMutexName){
            this.logType = LOG_TYPE.LOG_SIMPLE;
            this.logFileName = LogsDir + FILE_PATH_SEP + newLogFileName;
            this.logFileMutexName = newMutexName;
        }

        private LOG_TYPE logType;

        private Logger i3Logger;

        /// <summary>
        /// skipFrames counts stack frames above this method; the public overloads pass 1, so the
        /// reported source is their caller. Calling this directly from another depth needs a
        /// different count. Only argc values 1 to 4 pass extra arguments; any other value logs str
        /// alone.
        /// </summary>
        private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId, string str, int argc, string arg1, string arg2, string arg3, string arg4){
            // Disabling drops every message for every log type, including errors.
            if (!enabled)
                return;
            switch (logType){
                case LOG_TYPE.LOG_NONE: {
                    break;
                }
                case LOG_TYPE.LOG_CONSOLE: {
                    Console.Out.WriteLine("{0} {1} {2}-{3}: {4}", DateTime.Now,
                        Process.GetCurrentProcess().MainModule.ModuleName,
                        logLevelLabel[(int)logLevel], resourceId, str);
                    break;
                }
                case LOG_TYPE.LOG_I3: {
                    // Unmatched levels fall back to INFO.
                    Level i3Level = Level.INFO;
                    switch (logLevel){
                        case LOG_LEVEL.ERROR: {
                            i3Level = Level.SEVERE;
                            break;
                        }
                        case LOG_LEVEL.WARNING: {
                            i3Level = Level.WARNING;
                            break;
                        }
                        case LOG_LEVEL.CONFIG: {
                            i3Level = Level.CONFIG;
                            break;
                        }
                        case LOG_LEVEL.INFO: {
                            i3Level = Level.INFO;
                            break;
                        }
                        case LOG_LEVEL.FINE: {
                            i3Level = Level.FINE;
                            break;
                        }
                        case LOG_LEVEL.FINER: {
                            i3Level = Level.FINER;
                            break;
                        }
                        case LOG_LEVEL.FINEST: {
                            i3Level = Level.FINEST;
                            break;
                        }
                    }
                    

                    // Get information about the calling method.
                    System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(skipFrames + 1, true);
                    String fileName = frame.GetFileName();
                    System.Reflection.MethodBase method = frame.GetMethod();
                    // GetMethod can return null when frame information is unavailable, so the
                    // class and method are only added when present.
                    if (method != null)
                    {
                        fileName = fileName + " [" + method.DeclaringType.FullName  + ":" + method + "]";
                    }

                    // Choose the Logger overload by argument count so unused empty strings are not
                    // passed on.
                    switch (argc){
                        case 1: {
                            this.i3Logger.log(fileName, frame.GetFileLineNumber(), i3Level, resourceId, str, arg1);
                            break;
                        }
                        case 2: {
                            this.i3Logger.log(fileName, frame.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2);
                            break;
                        }
                        case 3: {
                            this.i3Logger.log(fileName, frame.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3);
                            break;
                        }
                        case 4: {
                            this.i3Logger.log(fileName, frame.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3, arg4);
                            break;
                        }
                        default: {
                            this.i3Logger.log(fileName, frame.GetFileLineNumber(), i3Level, resourceId, str);
                            break;
                        }
                    }
                    break;
                }
                case LOG_TYPE.LOG_SIMPLE: {
                    // Initial ownership is not requested; the
                    // WaitOne below decides whether writing may proceed.
                    Mutex logFileMutex = new Mutex(false, this.logFileMutexName);
                    try{
                        StreamWriter logFile = null;
                        bool logMutexAquired = false;
                        try{
                            // Waits at most 2 seconds; on timeout the message goes to stderr
                            // instead of the file.
                            logMutexAquired = logFileMutex.WaitOne(new TimeSpan(0, 0, 2), false);
                            if (!logMutexAquired){
                                Console.Error.WriteLine("Could not aquire file {0}, msg={1}, process name={2}",
                                    this.logFileName, str, Process.GetCurrentProcess().ProcessName);
                            }
                            else{
                                // Opened in append mode, so entries from several processes gather
                                // in one file.
                                logFile = new StreamWriter(this.logFileName, true);
                                logFile.WriteLine("========================================");
                                logFile.WriteLine("Time\t:{0}", DateTime.Now);
                                logFile.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);
                                System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(skipFrames + 1, true);
                                System.Reflection.MethodBase method = frame.GetMethod();
                                if (method != null){
                                    logFile.WriteLine("Class\t:{0}", method.DeclaringType.FullName);
                                    logFile.WriteLine("Method\t:{0}", method);
                                }
                                logFile.WriteLine("Src\t:{0}", frame.GetFileName() + ":" + frame.GetFileLineNumber());

                                // The label comes from logLevelLabel, e.g. WARNING with resourceId
                                // 0 gives "WARNING-0".
                                logFile.WriteLine("{0}-{1}\t:{2}", logLevelLabel[(int)logLevel], resourceId, str);
                                logFile.WriteLine("");
                                logFile.Flush();
                            }
                        }
                        catch (Exception exp){
                            // Any I/O failure is reported to stderr and not rethrown, so logging
                            // never stops the caller.
                            Console.Error.WriteLine("Can not write to log: {0}: {1}", this.logFileName, exp.ToString());
                        }
                        finally{
                            if (logFileMutex != null){
                                // ReleaseMutex throws unless this thread owns the mutex, so
                                // release only after a successful wait.
                                if (logMutexAquired){
                                    logFileMutex.ReleaseMutex();
                                }
                            }
                            if (logFile != null){
                                logFile.Close();
                            }
                        }
                    }
                    finally{
                        if (logFileMutex != null){
                            logFileMutex.Close();
                        }
                    }
                    break;
                }
            }
        }
  
        internal void WriteToLog(LOG_LEVEL logLevel, string str, string nextLineStr){
            // Joins the two strings with a newline into one message with resource id 0.
            this.WriteToLog(1, logLevel, 0, str + "\n" + nextLineStr, 0, "", "", "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, string str){
            this.WriteToLog(1, logLevel, 0, str, 0, "", "", "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str){
            this.WriteToLog(1, logLevel, resourceId, str, 0, "", "", "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1){
            this.WriteToLog(1, logLevel, resourceId, str, 1, arg1, "", "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2){
            this.WriteToLog(1, logLevel, resourceId, str, 2, arg1, arg2, "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3){
            this.WriteToLog(1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3, string arg4){
            this.WriteToLog(1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
        }
    }
}
