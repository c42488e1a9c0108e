/*
 * Sends log records to one of several outputs chosen by the constructor: nothing, the console, an
 * appended text file under the logs folder, or a Logger instance. The public WriteToLog overloads
 * differ only in how many arguments they forward to one private method, which switches on the
 * mode. That method reads the caller's stack frame for location details. In file mode, appends
 * from different processes are serialised with a named mutex. Enabled can silence any instance at
 * run time.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
	/// <summary>
	/// Summary description for LogWrapper.
	/// Separates in client code the way log messages are being issued -
	/// via I3 logger, simple log file, or not at all
	/// </summary>
internal sealed class LogWrapper
{

	/// <summary>
	/// The order of these members must match logLevelLabel, because a level is turned into its
	/// label by casting it to an index.
	/// </summary>
	internal enum LOG_LEVEL
	{
		ERROR,
		WARNING,
		INFO,
		CONFIG,
		FINE,
		FINER,
		FINEST
	}

	private static readonly string[] logLevelLabel = new string[]{"ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"};

	private string logFileName = "";
	/// <summary>
	/// Name of the system-wide mutex guarding the log file; processes that use the same name share
	/// one lock.
	/// </summary>
	private string logFileMutexName = "";

	private static readonly string FILE_PATH_SEP = @"\";

	/// <summary>
	/// Relative folder, so the file path resolves against the current directory of the process.
	/// </summary>
	private static readonly string logsDir = "logs";
	private static string LogsDir
	{
		get{return logsDir;}
	}

	internal string LogFileName
	{
		get {return logFileName;}
	}

	internal string LogFileMutexName
	{
		get {return logFileMutexName;}
	}

	private enum LOG_TYPE
	{
		LOG_NONE,
		LOG_CONSOLE,
		LOG_SIMPLE,
		LOG_I3
	}

	private Logger i3Logger;
	/// <summary>
	/// Fixed by the constructor that was called; the constructors shown set LOG_NONE, LOG_I3 or
	/// LOG_SIMPLE.
	/// </summary>
	private LOG_TYPE logType;

	private bool enabled = true;
	internal bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	internal LogWrapper()
	{
		logType = LOG_TYPE.LOG_NONE;
	}

	internal LogWrapper(Logger newI3Logger)
	{
		logType = LOG_TYPE.LOG_I3;
		i3Logger = newI3Logger;
	}


	internal LogWrapper(string newLogFileName, string newMutexName)
	{
		logType = LOG_TYPE.LOG_SIMPLE;
		// E.g. "trace.trc" becomes "logs\trace.trc".
		logFileName = LogsDir + FILE_PATH_SEP + newLogFileName;
		logFileMutexName = newMutexName;
	}

	/// <summary>
	/// skipFrames counts the frames between this method and the code whose location is reported.
	/// The public overloads pass 1, and the extra +1 below skips this method itself, so frame 2 is
	/// the overload's caller. argc says how many of arg1 to arg4 are passed on to the Logger; any
	/// other value passes none.
	/// </summary>
	private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId, string str, int argc, String arg1, String arg2, String arg3, String arg4)
	{
		if (Enabled)
		{
			switch (logType)
			{
				case LOG_TYPE.LOG_NONE:
					return;
				case LOG_TYPE.LOG_CONSOLE:
					System.Console.Out.WriteLine("{0} {1} {2}-{3}: {4}",  System.DateTime.Now , Process.GetCurrentProcess().MainModule.ModuleName, logLevelLabel[(int)logLevel], resourceId, str);
					break;
				case LOG_TYPE.LOG_I3:
					//map logLevel to I3-Logger's logging level
					Level i3Level = Level.INFO;
					// Levels are mapped one to one, except ERROR, which becomes SEVERE; INFO is
					// the default if no case matches.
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
			
					//find pkg and method name
					StackFrame sf = new StackFrame(skipFrames + 1, true);
					// The file name and line number come from debug symbols and may be null or 0
					// without them.
					String pkgName = sf.GetFileName();
					MethodBase mi = sf.GetMethod();
					if (mi != null)
						pkgName += " [" + mi.DeclaringType.FullName +
							":" + mi.ToString() + "]";
					
					//invoke i3-Logger
					switch (argc)
					{
						// Picks the Logger overload matching the argument count, so unused empty
						// arguments are not passed on.
						case 1: i3Logger.log(pkgName, sf.GetFileLineNumber(), i3Level, resourceId, str, arg1);
							break;
						case 2: i3Logger.log(pkgName, sf.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2);
							break;
						case 3: i3Logger.log(pkgName, sf.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3);
							break;
						case 4: i3Logger.log(pkgName, sf.GetFileLineNumber(), i3Level, resourceId, str, arg1, arg2, arg3, arg4);
							break;
						default: i3Logger.log(pkgName, sf.GetFileLineNumber(), i3Level,resourceId, str);
							break;
					}
					break;

				case LOG_TYPE.LOG_SIMPLE:
					// create a global mutex to ensure only 1 process access this file at a time
					Mutex LogFileLock = new Mutex(false, LogFileMutexName);
					// The outer finally closes the mutex handle even if waiting or writing throws.
					try
					{
						StreamWriter logFile = null;
						bool gotMutex = false;
						try
						{
							// Waits at most 2 seconds; on timeout the message goes to standard
							// error instead of being lost silently.
							gotMutex = LogFileLock.WaitOne(new System.TimeSpan(0,0,2), false);	//wait at most 2 sec
							if (! gotMutex)
							{
								// can not write to log, write to console instead
								System.Console.Error.WriteLine("Could not aquire file {0}, msg={1}, process name={2}", logFileName, str, Process.GetCurrentProcess().ProcessName);
							}
							else
							{
								// Opened in append mode and closed after each record, so the lock
								// is held only while one record is written.
								logFile = new StreamWriter(logFileName, true);
								logFile.WriteLine("========================================");
								logFile.WriteLine("Time\t:{0}", System.DateTime.Now);
								logFile.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);

								StackFrame frame = new StackFrame(skipFrames + 1, true);
								MethodBase method = frame.GetMethod();
								if (method != null)
								{
									logFile.WriteLine("Class\t:{0}", method.DeclaringType.FullName);
									logFile.WriteLine("Method\t:{0}", method);
								}
								logFile.WriteLine("Src\t:{0}", frame.GetFileName()+":"+frame.GetFileLineNumber());
								// Label from logLevelLabel, then the resource id (0 for overloads
								// without one), then the message text.
								logFile.WriteLine("{0}-{1}\t:{2}", logLevelLabel[(int)logLevel], resourceId, str);
								logFile.WriteLine("");

								logFile.Flush();
							}
						}
						catch(Exception e)
						{
							// Errors while writing are reported on standard error and not thrown
							// to the caller.
							System.Console.Error.WriteLine("Can not write to log: {0}: {1}", logFileName, e.ToString());
						}
						finally
						{
							// release mutex & close file
							if (LogFileLock != null)
								if (gotMutex)
									LogFileLock.ReleaseMutex();
							// ReleaseMutex runs only when WaitOne succeeded, because releasing an
							// unowned mutex throws.
							if (logFile != null)
								logFile.Close();
						}
					}
					finally
					{
						if (LogFileLock != null)
							LogFileLock.Close();
					}
					break;
			}
		}
	}


	/// <summary>
	/// Joins the two strings with a newline into one record; VerifyAssembly uses this to log a
	/// stack trace under a message.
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

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId,String str, String arg1)
	{
		// The argument count tells the private method which Logger overload to call; unused slots
		// are filled with empty strings.
		WriteToLog(1, logLevel, resourceId, str, 1, arg1, "", "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId,String str, String arg1, String arg2)
	{
		WriteToLog(1, logLevel, resourceId, str, 2, arg1, arg2, "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId,String str, String arg1, String arg2, String arg3)
	{
		WriteToLog(1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId,String str, String arg1, String arg2, String arg3, String arg4)
	{
		WriteToLog(1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
	}

}
}
