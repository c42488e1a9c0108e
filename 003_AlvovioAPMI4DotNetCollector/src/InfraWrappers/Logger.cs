/*
 * Wraps one native psin_log logger handle. The constructor loads the handle from a LoggerConfig
 * struct, and file handlers and a level are then attached through it. Each log method builds a
 * LogRecord, copies its struct and passes it, with up to four format arguments, to the native
 * write export. Several psin_log_write_record bindings share that one cdecl export, and each fixes
 * its own argument list for the variadic native call. The finalizer frees the handle, and
 * GC.KeepAlive after each native call keeps the Logger reachable until the call returns, so
 * finalization cannot free the handle during the call.
 */
using System;
using System.Runtime.InteropServices;
#pragma warning disable 1591 // missing xml doc comment


namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Owns the native handle in m_loggerHandle. The instance methods that call native code pass
	/// the handle and then call GC.KeepAlive(this).
	/// </summary>
	public sealed class Logger
 {

    /// <summary>
    /// The config struct goes by reference, and the returned IntPtr is the handle every later call
    /// in this class takes.
    /// </summary>
    [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_load_logger", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern IntPtr psin_log_load_logger(ref LoggerConfig.psin_log_logger_conf_type hConfig);
   /*
       psin_log_logger_t psin_log_load_logger(const psin_log_logger_conf_t hConfig);
   */

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_free_logger", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_free_logger(IntPtr hLogger);
   /*
       void psin_log_free_logger(psin_log_logger_t hLogger);
   */

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_set_logger_level", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_set_logger_level(IntPtr hLogger, int iLevel);
   /*
       void psin_log_set_logger_level(psin_log_logger_t hLogger, psin_log_level_t iLevel);
   */

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_add_handler_to_logger", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_add_handler_to_logger( IntPtr hLogger, LoggerFileHandlerConfig.psin_log_handler_conf_type hConf);
   /*
       void psin_log_add_handler_to_logger(psin_log_logger_t hLogger, const psin_log_file_handler_conf_t hConf);
   */

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_get_logger_level", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern int psin_log_get_logger_level(IntPtr hLogger);
   /*
       psin_log_level_t psin_log_get_logger_level(psin_log_logger_t hLogger);
   */

   //void psin_log_write_record(const psin_log_logger_t hLogger, const psin_log_record_t hRecord, ...);

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, IntPtr va_list);

   /// <summary>
   /// This binding and the ones after it, like the va_list binding just above, name the same export
   /// and differ only in their trailing arguments. Because cdecl has the caller push and clean up
   /// the arguments, each binding can pass a different count and type after the record.
   /// </summary>
   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, 
                                                     string arg1);

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, 
                                                     string arg1, string arg2);

   /// <summary>
   /// The int overloads pass each argument as a 32-bit value after the record.
   /// </summary>
   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, 
                                                     int arg1);

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, 
                                                     int arg1, int arg2);

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger, 
                                                     ref LogRecord.psin_log_record_type hRecord, 
                                                     string arg1, int arg2);

   /// <summary>
   /// The (int, string) and (string, int) bindings are distinct signatures, so C# overload
   /// resolution keeps the arguments in the order the caller wrote them.
   /// </summary>
   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger,
                                                     ref LogRecord.psin_log_record_type hRecord,
                                                     int arg1, string arg2);

   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger,
                                                     ref LogRecord.psin_log_record_type hRecord,
                                                     string arg1, string arg2, string arg3);

   /// <summary>
   /// Four string arguments is the largest list bound here, and no wrapper takes more.
   /// </summary>
   [DllImport("psin_log_vc6.dll", EntryPoint = "psin_log_write_record", CharSet = CharSet.Ansi, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
   public static extern void psin_log_write_record(IntPtr hLogger,
                                                     ref LogRecord.psin_log_record_type hRecord,
                                                     string arg1, string arg2, string arg3, string arg4);

	/// <summary>
	/// Set once in the constructor and handed to the free call only in the finalizer.
	/// </summary>
	private  IntPtr m_loggerHandle;

   /// <summary>
   /// getStruct returns a copy, which is held in a local because a ref argument needs a variable.
   /// </summary>
   public  Logger (LoggerConfig config)
   {
       LoggerConfig.psin_log_logger_conf_type hLoggerConfig = config.getStruct();

       m_loggerHandle = psin_log_load_logger(ref hLoggerConfig);
   }

   /// <summary>
   /// Unlike loading, the handler config struct is passed by value.
   /// </summary>
   public void addFileHandler(LoggerFileHandlerConfig conf)
   {
       psin_log_add_handler_to_logger(m_loggerHandle, conf.getStruct());
       // Without this call the Logger could become unreachable once m_loggerHandle has been read.
       // The finalizer could then free the handle while the native call is still using it.
       GC.KeepAlive(this);
   }

   /// <summary>
   /// Sends only the numeric id, such as 60 for INFO.
   /// </summary>
   public void setLevel(Level level)
   {
       psin_log_set_logger_level(m_loggerHandle, level.getLevelId());
       GC.KeepAlive(this);
   }

   /// <summary>
   /// Reads the level from native code and wraps it in a new Level on each call, so callers must
   /// compare ids rather than instances.
   /// </summary>
   public Level getLevel()
   {
       int level = psin_log_get_logger_level(m_loggerHandle);
       GC.KeepAlive(this);
       Level newLevel = new Level(level);
       return newLevel;
   }

   /// <summary>
   /// Re-reads the native level on each call. With the logger at INFO (60), isLogged(WARNING) is
   /// true because 60 &lt;= 70, and isLogged(FINE) is false because 60 &gt; 40.
   /// </summary>
   public bool isLogged(Level level)
   {
       Level curLevel = this.getLevel();
       if (curLevel.isLogging(level))
       {
           return true;
       }
       return false;
   }

   /// <summary>
   /// Runs on the finalizer thread. The class has no other way to release the native logger, so the
   /// handle lives until the object is collected.
   /// </summary>
   ~Logger()
   {
       psin_log_free_logger(m_loggerHandle);
   }

   /// <summary>
   /// The IntPtr.Zero slot fills the va_list parameter; the overloads with format arguments pass
   /// them right after the record.
   /// </summary>
   public void log(LogRecord recordToLog)
   {
       // The record's struct is copied into a local here, so changes made to recordToLog after
       // this point do not reach this write.
       LogRecord.psin_log_record_type logRecordStruct = recordToLog.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// fine, finer and finest build a record at their own level with resource id 0 and no source
   /// location. They do not call isLogged themselves.
   /// </summary>
   public void fine(String dbgMsg)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(Level.FINE, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   public void finer(String dbgMsg)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(Level.FINER, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   public void finest(String dbgMsg)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(Level.FINEST, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// No format arguments are given, so the IntPtr.Zero binding is used.
   /// </summary>
   public void log(Level level, int resourceId, String dbgMsg)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// setSource has to run before getStruct, since the struct copy taken afterwards is what gets
   /// written and later setSource calls would not reach it.
   /// </summary>
   public void log(string sourceFileName, int lineNumber, Level level, int resourceId, String dbgMsg)
   {
       LogRecord logRecord = new LogRecord(level, resourceId, dbgMsg);
       logRecord.setSource(sourceFileName, lineNumber);
       LogRecord.psin_log_record_type logRecordStruct = logRecord.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, IntPtr.Zero);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// arg1 is marshalled as an ANSI string and pushed after the record.
   /// </summary>
   public void log(string sourceFileName, int lineNumber, Level level, int resourceId, String dbgMsg, string arg1)
   {
       LogRecord logRecord = new LogRecord(level, resourceId, dbgMsg);
       logRecord.setSource(sourceFileName, lineNumber);
       LogRecord.psin_log_record_type logRecordStruct = logRecord.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1);
       GC.KeepAlive(this);
   }

   public void log(string sourceFileName, int lineNumber, Level level, int resourceId, String dbgMsg, string arg1, string arg2)
   {
       LogRecord logRecord = new LogRecord(level, resourceId, dbgMsg);
       logRecord.setSource(sourceFileName, lineNumber);
       LogRecord.psin_log_record_type logRecordStruct = logRecord.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2);
       GC.KeepAlive(this);
   }

   public void log(string sourceFileName, int lineNumber, Level level, int resourceId, String dbgMsg, string arg1, string arg2, string arg3)
   {
       LogRecord logRecord = new LogRecord(level, resourceId, dbgMsg);
       logRecord.setSource(sourceFileName, lineNumber);
       LogRecord.psin_log_record_type logRecordStruct = logRecord.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2, arg3);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// The four-string form with source location uses the widest binding.
   /// </summary>
   public void log(string sourceFileName, int lineNumber, Level level, int resourceId, String dbgMsg, string arg1, string arg2, string arg3, string arg4)
   {
       LogRecord logRecord = new LogRecord(level, resourceId, dbgMsg);
       logRecord.setSource(sourceFileName, lineNumber);
       LogRecord.psin_log_record_type logRecordStruct = logRecord.getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2, arg3, arg4);
       GC.KeepAlive(this);
   }

   /// <summary>
   /// These overloads without source location leave the source file and line as the reset set them.
   /// </summary>
   public void log(Level level, int resourceId, String dbgMsg , string arg1)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1);
       GC.KeepAlive(this);
   }

   public void log(Level level, int resourceId, String dbgMsg, string arg1, string arg2)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2);
       GC.KeepAlive(this);
   }

   public void log(Level level, int resourceId, String dbgMsg, string arg1, string arg2, string arg3)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2, arg3);
       GC.KeepAlive(this);
   }

   public void log(Level level, int resourceId, String dbgMsg, string arg1, string arg2, string arg3, string arg4)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2, arg3, arg4);
       GC.KeepAlive(this);
   }

   // int is treated like a psin_log_int_t
   public void log(Level level, int resourceId, String dbgMsg , int arg1)
   {
       // The int overload binding is chosen, so arg1 travels as a plain 32-bit value.
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1);
       GC.KeepAlive(this);
   }

   // int is treated like a psin_log_int_t
   public void log(Level level, int resourceId, String dbgMsg , int arg1, int arg2)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2);
       GC.KeepAlive(this);
   }

   // int is treated like a psin_log_int_t
   public void log(Level level, int resourceId, String dbgMsg , string arg1, int arg2)
   {
       // The string-then-int binding is chosen, so native code receives a char pointer and then an
       // int, in that order.
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2);
       GC.KeepAlive(this);
   }

   // int is treated like a psin_log_int_t
   public void log(Level level, int resourceId, String dbgMsg , int arg1, string arg2)
   {
       LogRecord.psin_log_record_type logRecordStruct = new LogRecord(level, resourceId, dbgMsg).getStruct();
       psin_log_write_record(m_loggerHandle, ref logRecordStruct, arg1, arg2);
       GC.KeepAlive(this);
   }


}
}
