/*
 * Static file logger shared by the whole process. Each entry is first filtered by level. It is
 * then written under one lock to a file whose name gets a timestamp once per run. Every write
 * opens the file for append, writes a block of header lines and closes it again; if the file is
 * locked, the write is retried after a short wait and then redirected to a side file. The
 * exception overloads turn the exception chain into text before passing it to the plain log
 * method.
 */
#region Using directives

using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using com.precise.shared.utils;
using com.precise.shared.i3exception;
using com.precise.shared.resource ;

#endregion
namespace com.precise.shared.logger
{
	public static class clsLogger
	{

		#region Enums
		//------------------------------------------------------------------------
		//--- Enums ---
		//------------------------------------------------------------------------

		public enum LogLevels
		{
			/// <summary>
			/// Levels up to Config are single bits. Finer (48 = 32+16) also holds the Fine bit, and
			/// Finest (112 = 64+32+16) holds Finer's bits, which IsLevelSuitable relies on.
			/// </summary>
			Severe	= 1,			
			Warning = 2,			
			Info	= 4,			
			Config	= 8 ,			
			Fine	= 16 ,			
			Finer  	= 48	,
			Finest 	= 112	

		}
		#endregion


		#region Static Members
		//------------------------------------------------------------------------
		//--- Static Members ---
		//------------------------------------------------------------------------
		
		
		private static Object				m_lock ;
		private static StreamWriter			m_stream;
		private static clsLogConfigurationFile m_configuration ;
		private static String				m_fileName ;
		#endregion


		#region Static Constructor
		//------------------------------------------------------------------------
		//--- Static Constructor ---
		//------------------------------------------------------------------------

		static clsLogger()
		{
			m_lock = new Object() ;
			m_configuration = new clsLogConfigurationFile();
			String time = "_" + clsUtils.GetNiceTime();
			// The configured name must contain ".log". The underscore and time are inserted before
			// its first occurrence, so "setup.log" becomes "setup_<time>.log" for the rest of the
			// run.
			m_fileName = m_configuration.LogFileName.Insert(m_configuration.LogFileName.IndexOf(".log"), time) ;
		}
		#endregion


		#region Public Methods
		// -----------------------------------------------------------------------
		// --- Public Methods ---
		// -----------------------------------------------------------------------

		public static String GetLogFileName()
		{
			return m_fileName;
		
		}
		
		public static void log(String Text, LogLevels LineLevel, Exception ex)
		{
			String exceptionText = Text + "\n" + GetStackTrace(ex);

            if (ex.GetType().ToString() == "Alvovio.shared.clsI3Exception.clsI3Exception")
			{
				exceptionText += "\nExeption Number:   " + ((clsI3Exception)ex).Number;
			}
			
			log(exceptionText, LineLevel);
		}
		
		private static String GetStackTrace(Exception ex)
		{
			
			String stackTrace = ex.StackTrace;
			
			// StackTrace is empty for exceptions thrown by remote classes (thorugh RemoteObjectModule module)
			// so we fetch the callers stackTrace
			if (stackTrace == null || stackTrace.Equals(""))
			{
				stackTrace = Environment.StackTrace;;
			}
			
			// Each exception in the chain adds its message, then its trace, then recursively its
			// inner exception under an "Inner Exception" heading.
			stackTrace = ex.Message + "\n" + stackTrace;

			Exception innerException = ex.InnerException;
			if (innerException != null)
			{
				stackTrace += "\n\nInner Exception\n" +  GetStackTrace(innerException);
			}
			
			return stackTrace ; 
		}
		
		
		public static void fine(String Text)
		{
			log(Text, LogLevels.Fine);
		}
		
		public static void fine(Exception e, String Text)
		{
			log(Text, LogLevels.Fine, e);
		}
		
		
		public static void log(String Text, LogLevels LineLevel)
		{
			if (!IsLevelSuitable(LineLevel))
			{
				return ;
			}
			
			// The lock serialises writers across threads, because m_stream is a single static
			// field that is reopened for every entry.
			lock(m_lock)
			{
				
				AppendToLogFile();

				m_stream.WriteLine("");
				m_stream.WriteLine("========================================");
				m_stream.WriteLine("Time:             " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff G\\MTzzz")) ;
				
				// Skipping one frame drops log itself, so frame 0 is its direct caller. Entries
				// made through fine or the exception overload therefore name that clsLogger method
				// as the invoker.
				StackTrace stackTrace = new StackTrace(1);
                StackFrame stackFrame = stackTrace.GetFrame(0);
                String invokersName = stackFrame.GetMethod().DeclaringType.FullName + "." + stackFrame.GetMethod().Name;
                m_stream.WriteLine("Invoker:          " + invokersName);
				
				m_stream.WriteLine("Explanation:      " + Text);
				
				
				m_stream.WriteLine("Severity:         " + LineLevel);
	
				m_stream.Close();
			}

		}
		
		#endregion


		#region Private Methods
		// -----------------------------------------------------------------------
		// --- Private Methods ---
		// -----------------------------------------------------------------------

		private static Boolean IsLevelSuitable(LogLevels LineLevel)
		{
			if (LineLevel < LogLevels.Fine)
			{
				return true;
			}
			
			// The entry passes only if the configured mask already holds every bit of the line's
			// level. For example, with Finer (48) configured, Fine gives 48|16 = 48 and is
			// written, while Finest gives 112 and is dropped.
			if ((m_configuration.LogLevel | LineLevel) ==  m_configuration.LogLevel)
			{
				return true;
			}
			
			return false;
		}

		
		private static void AppendToLogFile()
		{			
			try
			{
				OpenLogStream("");
				m_stream.AutoFlush = true ;
				return;
			    		
			}
			catch(Exception ex)
			{
				try
				{
				// The match is on the exact type name, so a derived type such as
				// FileNotFoundException does not take the IOException branch.
				switch(ex.GetType().Name)
				{
					case "DirectoryNotFoundException":
						throw new clsI3Exception("Log file directory not found");
											
					case "IOException" : 
					
						// Twenty rounds of message pumping and 10 ms sleeps wait roughly 200 ms
						// before one more attempt.
						for (int i=0 ; i<20 ; i++)
						{
							Application.DoEvents();
							Thread.Sleep(10);
						}
					
						try
						{
							OpenLogStream("");
							return;
						}
						catch (Exception)
						{
							// Writes to the log file name with this suffix appended, so the entry
							// still lands somewhere while the main file stays locked.
							OpenLogStream("_locked_bypass.txt");
							// if it throws an exception, god should help us...
						}
					
						break;
				}
				
				}
				catch (Exception outer)
				{
					throw new clsI3Exception("Logger exception", outer);
				}
			}

		}




		private static void OpenLogStream(String suffix)
		{
			String fileName = m_fileName + suffix ;
			if (File.Exists(fileName))
			{
				// Setting the attributes to Normal clears a read-only flag, which would make
				// opening for append fail.
				File.SetAttributes(fileName, FileAttributes.Normal);
			}
			m_stream = new StreamWriter (fileName, true);
			// log files should always keep everything. its not the database you know...
			
		}



		#endregion

	}
}
