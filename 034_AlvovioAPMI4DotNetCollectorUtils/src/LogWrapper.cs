/*
 * Sends log messages to one of several sinks chosen by the constructor: nothing, the console, a
 * Logger, or a text file shared between processes through a named mutex. Every public WriteToLog
 * overload passes its message to one private WriteToLog. That method returns early when Enabled is
 * false, then switches on the sink type. The Logger and file sinks read a stack frame to report
 * the file, line, class and method of the code that logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
	internal sealed class LogWrapper
	{
		/// <summary>
		/// The aliases WARN, FATAL and INFO_HIGH share values with WARNING, ERROR and INFO, so they
		/// print the same label and map to the same Logger level; the seven distinct values 0 to 6
		/// are used as indexes.
		/// </summary>
		internal enum LOG_LEVEL
		{ ERROR = 0, WARNING, INFO, CONFIG, FINE, FINER, FINEST, WARN = WARNING, FATAL = ERROR, INFO_HIGH = INFO };
		enum LOG_TYPE { LOG_NONE=0, LOG_CONSOLE, LOG_SIMPLE, LOG_I3 };
		/// <summary>
		/// Indexed by (int)LOG_LEVEL, so the order must match the enum exactly; reordering either
		/// one mislabels messages.
		/// </summary>
		private static readonly string[] logLevelLabel = {"ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"};

		private LOG_TYPE logType;
		private string logFileName="";
		private string logFileMutexName="";
		private Logger i3Logger;
		/// <summary>
		/// The separator is a backslash, and logsDir is relative, so the file path resolves against
		/// the process's current directory.
		/// </summary>
		private static readonly string FILE_PATH_SEP = @"\";
		private static readonly string logsDir = "logs";
		/// <summary>
		/// Checked first in WriteToLog; false silences every sink without changing the sink type.
		/// </summary>
		private bool enabled = true;

		private static string LogsDir
		{
			get
			{
				return  logsDir;
			}
		}

		
		
		
		internal string LogFileName
		{
			get
			{
				return  logFileName;
			}
		}


		internal string LogFileMutexName
		{
			get
			{
				return  logFileMutexName;
			}
		}

		internal bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		//Default constructor: NO LOGS will be printed by this object
		internal LogWrapper()
		{
			logType = LOG_TYPE.LOG_NONE;
		}

		//Constructtor to use of logging into I3 logs directory
		internal LogWrapper(Logger newI3Logger)
		{
			logType = LOG_TYPE.LOG_I3;
			i3Logger = newI3Logger;
		}

		/// <summary>
		/// For example, "a.log" becomes "logs\a.log". The directory is not created here, so a
		/// missing logs folder makes each write fail into the catch that reports to stderr.
		/// </summary>
		internal LogWrapper(string newLogFileName, string newMutexName)
		{
			logType = LOG_TYPE.LOG_SIMPLE;
			logFileName = logsDir + FILE_PATH_SEP + newLogFileName;
			logFileMutexName = newMutexName;
		}

		/// <summary>
		/// argc tells how many of arg1..arg4 are meaningful; unused ones arrive as "". skipFrames
		/// counts stack frames up from the public overload that called this method when locating
		/// the source of the message, so 1 is the overload's caller.
		/// </summary>
		private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId, string str,int argc, string arg1, string arg2, string arg3, string arg4)
		{
			if(!enabled)
				return;

			switch(logType)
			{
				case LOG_TYPE.LOG_NONE:
					//Do Nothing!
					break;
				case LOG_TYPE.LOG_CONSOLE:
					// The console format prints only str; arg1 to arg4 are dropped.
					Console.Out.WriteLine("{0} {1} {2}-{3}: {4}", DateTime.Now, Process.GetCurrentProcess().MainModule.ModuleName, logLevelLabel[(int)logLevel], resourceId, str);
					break;
				case LOG_TYPE.LOG_I3:
				{	
					//Convert our log-level to Level object of I3...
					Level level=Level.INFO;			//A reasonable default
					switch (logLevel)
					{
						case LOG_LEVEL.ERROR:
							level = Level.SEVERE;
							break;
						case LOG_LEVEL.WARNING:
							level = Level.WARNING;
							break;
						case LOG_LEVEL.CONFIG:
							level = Level.CONFIG;
							break;
						case LOG_LEVEL.INFO:
							level = Level.INFO;
							break;
						case LOG_LEVEL.FINE:
							level = Level.FINE;
							break;
						case LOG_LEVEL.FINER:
							level = Level.FINER;
							break;
						case LOG_LEVEL.FINEST:
							level = Level.FINEST;
							break;
					}
					//Now, find out where the caller method is...
					StackFrame sf = new StackFrame(skipFrames + 1, true);
					// skipFrames + 1 also skips this private method, so with skipFrames 1 the
					// frame is the public overload's caller. The file name and line number come
					// from debug symbols; without them the line number is 0.
					string fileName = sf.GetFileName();
					System.Reflection.MethodBase mb = sf.GetMethod();
					if(mb!=null)
						fileName += " [" + mb.DeclaringType.FullName + ":" + mb.ToString() + "]";

					// argc selects how many args reach the Logger; any value outside 1 to 4,
					// including 0, takes the default branch and passes none.
					switch(argc)
					{
						default:
						{
							i3Logger.log(fileName, sf.GetFileLineNumber(), level, resourceId, str);
							break;
						}
						case 1:
						{
							i3Logger.log(fileName, sf.GetFileLineNumber(), level, resourceId, str, arg1);
							break;
						}
						case 2:
						{
							i3Logger.log(fileName, sf.GetFileLineNumber(), level, resourceId, str, arg1, arg2);
							break;
						}
						case 3:
						{
							i3Logger.log(fileName, sf.GetFileLineNumber(), level, resourceId, str, arg1, arg2, arg3);
							break;
						}
						case 4:
						{
							i3Logger.log(fileName, sf.GetFileLineNumber(), level, resourceId, str, arg1, arg2, arg3, arg4);
							break;
						}
					}
				
					break;
				}

				case LOG_TYPE.LOG_SIMPLE:
				{
					// A named mutex is shared by every process that uses the same name, which
					// serializes appends to the one file. It is opened for each message and is not
					// initially owned.
					Mutex m= new Mutex(false, logFileMutexName);
					try
					{
						StreamWriter sw = null;
						bool needToReleaseMutex = false;
						try
						{
							// Waits at most 2 seconds. On timeout the message goes to stderr and
							// break leaves the case, but both finally blocks still run, so the
							// mutex handle is closed.
							needToReleaseMutex = m.WaitOne(new TimeSpan(0, 0, 2), false);
							if(!needToReleaseMutex)
							{
								Console.Error.WriteLine("Could not aquire file {0}, msg={1}, process name={2}", logFileName, str, Process.GetCurrentProcess().ProcessName);
								break;
							}
							// The file is opened in append mode only after the lock is held, so
							// entries from different processes do not interleave.
							sw = new StreamWriter(logFileName, true);
							sw.WriteLine("========================================");
							sw.WriteLine("Time\t:{0}", DateTime.Now);
							sw.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);
							StackFrame sf = new StackFrame(skipFrames + 1, true);
							System.Reflection.MethodBase mb = sf.GetMethod();
							if(mb!=null)
							{
								sw.WriteLine("Class\t:{0}", mb.DeclaringType.FullName);
								sw.WriteLine("Method\t:{0}", mb);
							}
							sw.WriteLine("Src\t:{0}", sf.GetFileName() + ":" + sf.GetFileLineNumber());
							// Like the console sink, the file sink writes str without arg1 to
							// arg4.
							sw.WriteLine("{0}-{1}\t:{2}", logLevelLabel[(int)logLevel], resourceId, str);
							sw.WriteLine("");
							sw.Flush();
						}
						catch(Exception e)
						{
							Console.Error.WriteLine("Can not write to log: {0}: {1}", logFileName, e.ToString());
						}
						finally
						{
							// ReleaseMutex runs only when WaitOne succeeded, because releasing a
							// mutex the thread does not own throws.
							if (m != null)
								if(needToReleaseMutex)
									m.ReleaseMutex();
							
							if (sw != null)
								sw.Close();
						}
					}
					finally
					{
						if (m != null)
							m.Close();
					}
					
				
					break;
				}
			}
		}

		internal void WriteToLog(LOG_LEVEL logLevel, string str, string nextLineStr)
		{
			// The two strings are joined with a newline into one message at resource id 0.
			WriteToLog(/* skipFrames */ 1, logLevel, 0/* resourceId */, str + "\n" + nextLineStr, 0,"","","","");
		}
		
		internal void WriteToLog(LOG_LEVEL logLevel, string str)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, 0/* resourceId */, str, 0,"","","","");
		}
		
		internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, resourceId, str, 0,"","","","");
		}

		/// <summary>
		/// Each overload passes argc equal to the number of real args and fills the unused slots
		/// with "".
		/// </summary>
		internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, resourceId, str, 1, arg1,"","","");
		}
		
		internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, resourceId, str, 2, arg1, arg2,"","");
		}

		internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
		}

		internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3, string arg4)
		{
			WriteToLog(/* skipFrames */ 1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
		}
	}
}
