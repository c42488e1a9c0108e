/*
 * Routes log messages to one sink chosen at construction: nothing, standard output, an external
 * Logger, or a text file shared between processes through a named mutex. Every public WriteToLog
 * overload packs its arguments into one private method, which checks Enabled and then formats for
 * that sink. Only the external Logger receives the extra string arguments. The Logger and file
 * sinks report the source file, line and method from the stack frame two levels above the private
 * method.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
	/// <summary>
	/// Common I4J and I4DOTNET logger wrapper class
	/// </summary>
	internal sealed class  LogWrapper
	{
		// Do not change this, protocol must match level definition in I3LoggerWrapper
		internal enum  LOG_LEVEL
		{
            /// <summary>
            /// The numeric values index logLevelLabel, so the enum and the array must stay in the
            /// same order.
            /// </summary>
            ERROR = 0, WARNING = 1, INFO = 2, CONFIG = 3, FINE = 4, FINER = 5, FINEST = 6
		}
		private enum  LOG_TYPE
		{
			LOG_NONE = 0, LOG_CONSOLE = 1, LOG_SIMPLE = 2, LOG_I3 = 3
		}
		// Change with caution (used as array index)
		private static readonly String[] logLevelLabel = new String[]{"ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"};
		
		// These paths have to be relative to Inframon root
		private static readonly String FILE_PATH_SEP = @"\";
        private static readonly String logsDir = @"logs";
        private static String LogsDir { get { return logsDir; } }

        private String logFileName = "";
        internal String LogFileName { get { return logFileName; } }

        private String logFileMutexName = "";
        internal String LogFileMutexName { get { return logFileMutexName; } }

        private Logger i3Logger;

        private LOG_TYPE logType;

        private bool enabled = true;
		internal bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		
		
		/// <summary>
		/// No logging
		/// </summary>
		internal LogWrapper()
		{
			// Every write is dropped in this mode, so a holder that defaults to this instance logs
			// nothing until it is given another one.
			logType = LOG_TYPE.LOG_NONE;
		}

        /// <summary>
        /// Use I3 java for logging
        /// </summary>
        /// <param name="newI3Logger"></param>
        internal LogWrapper(Logger newI3Logger)
        {
            logType = LOG_TYPE.LOG_I3;
            i3Logger = newI3Logger;
        }

		/// <summary>
		/// Use file and mutex for logging
		/// </summary>
		/// <param name="newLogFileName"></param>
		/// <param name="newMutexName"></param>
		internal LogWrapper(String newLogFileName, String newMutexName)
		{
            logType = LOG_TYPE.LOG_SIMPLE;
            // The resulting path, such as logs\agent.log for agent.log, is relative, so
            // StreamWriter resolves it against the process's current directory.
            logFileName = LogsDir + FILE_PATH_SEP + newLogFileName;
			// Processes that use the same mutex name serialize their writes, which matters when
			// they share the log file.
			logFileMutexName = newMutexName;
		}
		
	    /// <summary>
	    /// Internal logging method
	    /// </summary>
	    private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId, String str, int argc, String arg1, String arg2, String arg3, String arg4)
		{
			// skipFrames counts from the public overload that called this method; it picks the
			// frame whose file, line and method are reported.
			if (!enabled)
				return ;
			
            switch (logType)
            {
                case LOG_TYPE.LOG_NONE:
                    break;

                case LOG_TYPE.LOG_CONSOLE:
                    // This sink prints only the label, the resource id and the message; any extra
                    // arguments are dropped.
                    Console.Out.WriteLine("{0} {1} {2}-{3}: {4}", DateTime.Now, Process.GetCurrentProcess().MainModule.ModuleName, logLevelLabel[(int)logLevel], resourceId, str);
                    break;

                case LOG_TYPE.LOG_I3:
                    // INFO is the fallback, though every LOG_LEVEL value has its own case below.
                    Level i3Level = Level.INFO;
                    switch (logLevel)
                    {
                        case LOG_LEVEL.ERROR:
                            i3Level = Level.SEVERE;
                            break;

                        case LOG_LEVEL.WARNING:
                            i3Level = Level.WARNING;
                            break;

                        case LOG_LEVEL.CONFIG:
                            i3Level = Level.CONFIG;
                            break;

                        case LOG_LEVEL.INFO:
                            i3Level = Level.INFO;
                            break;

                        case LOG_LEVEL.FINE:
                            i3Level = Level.FINE;
                            break;

                        case LOG_LEVEL.FINER:
                            i3Level = Level.FINER;
                            break;

                        case LOG_LEVEL.FINEST:
                            i3Level = Level.FINEST;
                            break;
                    }
                    // Frame 0 is this method and frame 1 is the public overload, so with
                    // skipFrames 1, frame 2 is the code that called the overload, for example Load
                    // in RemoteClrConfigXml.
                    StackFrame methodInfo = new StackFrame(skipFrames + 1, true);
                    // Without symbol files GetFileName returns null and the line number is 0;
                    // concatenating null then yields just the bracketed part.
                    String fileName = methodInfo.GetFileName();
                    MethodBase mb = methodInfo.GetMethod();
                    if (mb != null)
                    {
                        // Ignore Line#, method#
                        fileName = fileName + " [" + mb.DeclaringType.FullName + ":" + mb + "]";
                    }
                    // argc picks the Logger.log overload; 0 or any value outside 1 to 4 sends the
                    // message without arguments, and unused argument slots arrive as empty
                    // strings.
                    switch (argc)
                    {
                        case 1:
                            i3Logger.log(fileName, methodInfo.GetFileLineNumber(), i3Level, resourceId, str, arg1);
                            break;

                        case 2:
                            i3Logger.log(fileName, methodInfo.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2);
                            break;

                        case 3:
                            i3Logger.log(fileName, methodInfo.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3);
                            break;

                        case 4:
                            i3Logger.log(fileName, methodInfo.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3, arg4);
                            break;

                        default:
                            i3Logger.log(fileName, methodInfo.GetFileLineNumber(), i3Level, resourceId, str);
                            break;
                    }
                    break;

                case LOG_TYPE.LOG_SIMPLE:
		            // A named mutex is opened or created on each call so that writers in other
		            // processes using the same name wait for each other.
		            using (Mutex writeEvent = new Mutex(false, logFileMutexName))
		            {
			            StreamWriter logFile = null;
			            bool writeEventHandle = false;
			            try
			            {
				            // Waits at most two seconds. On timeout the message goes to standard
				            // error and is lost from the file, and the finally block skips
				            // ReleaseMutex because the mutex is not owned.
				            writeEventHandle = writeEvent.WaitOne(new TimeSpan(0, 0, 2), false);
				            if (! writeEventHandle)
				            {
                                Console.Error.WriteLine("Could not aquire file {0}, msg={1}, process name={2}", logFileName, str, Process.GetCurrentProcess().ProcessName);
				                return ;
				            }
                                
				            // true appends to an existing file or creates a new one.
				            logFile = new StreamWriter(logFileName, true);
				            logFile.WriteLine("========================================");
                            logFile.WriteLine("Time\t:{0}", DateTime.Now);
                            logFile.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);

                            // methodInfo and mb are declared in the LOG_I3 section; switch
                            // sections share one scope, so they are reused here and must be
                            // assigned before use.
                            methodInfo = new StackFrame(skipFrames + 1, true);
                            mb = methodInfo.GetMethod();
				            if (mb != null)
                            {
					            logFile.WriteLine("Class\t:{0}", mb.DeclaringType.FullName);
				                logFile.WriteLine("Method\t:{0}", mb.ToString());
				            }
				            logFile.WriteLine("Src\t:{0}", methodInfo.GetFileName() + ":" + methodInfo.GetFileLineNumber());
				            // Extra arguments are not written in this mode, only the message.
				            logFile.WriteLine("{0}-{1}\t:{2}", logLevelLabel[(int) logLevel], resourceId, str);
				            logFile.WriteLine("");
				            logFile.Flush();
			            }
			            catch (System.Exception e)
			            {
				            // Failures to open or write the file are reported on standard error,
				            // and the message is dropped.
				            System.Console.Error.WriteLine("Can not write to log: {0}: {1}", logFileName, e.ToString());
			            }
			            finally
			            {
				            if (writeEvent != null)
				            {
					            // ReleaseMutex is called only when WaitOne succeeded, since
					            // releasing a mutex the thread does not own throws.
					            if (writeEventHandle)
					            {
						            writeEvent.ReleaseMutex();
					            }
				            }
				            if (logFile != null)
				            {
					            // Closing the writer frees the file handle so that other writers
					            // can open it.
					            logFile.Close();
				            }
			            }
		            }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The two parts are joined with a line feed and sent with resource id 0.
        /// </summary>
        internal void WriteToLog(LOG_LEVEL logLevel, String str, String nextLineStr)
        {
            WriteToLog(1, logLevel, 0, str + "\n" + nextLineStr, 0, "", "", "", "");
        }

        internal void WriteToLog(LOG_LEVEL logLevel, String str)
		{
			WriteToLog(1, logLevel, 0, str, 0, "", "", "", "");   
        }

	    internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, String str)
		{
			WriteToLog(1, logLevel, resourceId, str, 0, "", "", "", "");
        }

	    /// <summary>
	    /// Each overload passes skipFrames 1 and the number of arguments it was given, and pads the
	    /// unused slots with empty strings.
	    /// </summary>
	    internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, String str, String arg1)
		{
			WriteToLog(1, logLevel, resourceId, str, 1, arg1, "", "", "");
        }

	    internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, String str, String arg1, String arg2)
		{
			WriteToLog(1, logLevel, resourceId, str, 2, arg1, arg2, "", "");
        }

	    internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, String str, String arg1, String arg2, String arg3)
		{
			WriteToLog(1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
        }

	    internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, String str, String arg1, String arg2, String arg3, String arg4)
		{
			WriteToLog(1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
	    }
        
    }
}
