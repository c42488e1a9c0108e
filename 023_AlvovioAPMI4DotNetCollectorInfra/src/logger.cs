/*
 * Owns one native logger handle for its lifetime: the constructor loads it from a LoggerConfig,
 * the finalizer frees it, and every other method passes it to a native call. The logging methods
 * build a LogRecord from the level, resource id and message, plus the source file and line where
 * given. They copy out its struct and hand it to psin_log_write_record together with up to four
 * string or int arguments. Each method that uses the handle calls GC.KeepAlive(this) after the
 * native call, so the finalizer cannot free the handle while that call is running. Level queries
 * go to the native side each time rather than being cached.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class Logger
    {
        //prototype - load
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr psin_log_load_logger
        (
            ref LoggerConfig.psin_log_logger_conf_type hConfig
        );

        //free
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_free_logger
        (
            IntPtr hLogger
        );

        //set level
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_set_logger_level
        (
            IntPtr hLogger,
            int iLevel
        );

        //add handler
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_add_handler_to_logger
        (
            IntPtr hLogger,
            LoggerFileHandlerConfig.psin_log_handler_conf_type hConf
        );

        //get level
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int psin_log_get_logger_level
        (
            IntPtr hLogger
        );

        //log - nothing
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            IntPtr va_list
        );

        //log - 1 string
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            string arg1
        );

        //log - 2 strings
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            string arg1,
            string arg2
        );

        //log - number
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            int arg1
        );

        //log - 2 numbers
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            int arg1,
            int arg2
        );
        //log - text and number
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            string arg1,
            int arg2
        );
        
        //log - number and text
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            int arg1,
            string arg2
        );

        //log - from 3 to 4 strings
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            string arg1,
            string arg2,
            string arg3
        );

        /// <summary>
        /// Four-string variant; C# picks among these overloads by the count and types of the
        /// arguments, and each maps to the same native entry point with the values passed as extra
        /// arguments after the record.
        /// </summary>
        [DllImport("psin_log_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void psin_log_write_record
        (
            IntPtr hLogger,
            ref LogRecord.psin_log_record_type hRecord,
            string arg1,
            string arg2,
            string arg3,
            string arg4
        );

        /// <summary>
        /// Native handle from psin_log_load_logger; it is assigned only in the constructor, and the
        /// finalizer is the only place it is released.
        /// </summary>
        IntPtr m_loggerHandle;

        //ctor
        public Logger
        (
            LoggerConfig config
        )
        {
            // getStruct returns a copy, so the native load works on this local and cannot change
            // the LoggerConfig's own struct; later setter calls on config do not affect this
            // logger.
            LoggerConfig.psin_log_logger_conf_type conf = config.getStruct();
            m_loggerHandle = psin_log_load_logger(ref conf);
        }

        //add file handler
        public void addFileHandler
        (
           LoggerFileHandlerConfig conf
        )
        {
            // Hands the handler configuration struct by value, so later changes to conf reach this
            // logger only through another call.
            psin_log_add_handler_to_logger(m_loggerHandle, conf.getStruct());
            // Keeps this object reachable until the native call returns; otherwise the finalizer
            // could run during the call and free m_loggerHandle under it.
            GC.KeepAlive(this);
        }

        //set level
        public void setLevel(Level level)
        {
            // Sends the numeric id, e.g. Level.WARNING as 70.
            psin_log_set_logger_level(m_loggerHandle, level.getLevelId());
            GC.KeepAlive(this);
        }

        //get level
        public Level getLevel()
        {
            int iLevelId = psin_log_get_logger_level(m_loggerHandle);
            GC.KeepAlive(this);
            // Wraps the raw id in a new Level rather than returning one of the static instances,
            // so compare by getLevelId or isLogging, not by reference.
            return new Level(iLevelId);
        }

        //is logging
        public Boolean isLogged(Level level)
        {
            // Asks the native library for the current level on every call.
            Level loggerLevel = getLevel();
            // True when the logger's level id is at or below the queried one: a logger at INFO
            // (60) reports WARNING (70) as logged and FINE (40) as not.
            if (loggerLevel.isLogging(level))
            {
                return true;
            }
            return false;
        }

        //dtor
        ~Logger()
        {
            // Runs on the finalizer thread once the Logger is unreachable; the GC.KeepAlive calls
            // in the other methods delay that point until their native calls have returned.
            psin_log_free_logger(m_loggerHandle);
        }

        //just log
        public void log(
          LogRecord recordToLog
            )
        {
            LogRecord.psin_log_record_type rec = recordToLog.getStruct();
            // Passes IntPtr.Zero as the third argument; the message carries no extra values.
            psin_log_write_record(m_loggerHandle, ref rec, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        public void fine(
            string dbgMsg
            )
        {
            // Shortcut for a FINE (40) record built with the two-argument LogRecord constructor,
            // so no resource id or source position is passed.
            LogRecord.psin_log_record_type record = new LogRecord(Level.FINE, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        public void finer(
            string dbgMsg
            )
        {
            // Same as fine but at FINER (30).
            LogRecord.psin_log_record_type record = new LogRecord(Level.FINER, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        public void finest(
            string dbgMsg
            )
        {
            // Same as fine but at FINEST (20), the lowest named level above ALL.
            LogRecord.psin_log_record_type record = new LogRecord(Level.FINEST, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        public void log(
            Level level,
            Int32 resourceId,
            string dbgMsg
            )
        {
            // Builds the record from level, resource id and message; this overload sets no source
            // position.
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        //log - text
        public void log
        (
            string sourceFileName,
            int lineNumber,
            Level level,
            Int32 resourceId,
            string dbgMsg
        )
        {
            // setSource is applied before getStruct so the source file and line are in the struct
            // that is written.
            LogRecord record = new LogRecord(level, resourceId, dbgMsg);
            record.setSource(sourceFileName, lineNumber);
            LogRecord.psin_log_record_type rec = record.getStruct();    
            psin_log_write_record(m_loggerHandle, ref rec, IntPtr.Zero);
            GC.KeepAlive(this);
        }

        //log - 1 string
        public void log
        (
            string sourceFileName,
            int lineNumber,
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1
        )
        {
            LogRecord record = new LogRecord(level, resourceId, dbgMsg);
            record.setSource(sourceFileName, lineNumber);
            LogRecord.psin_log_record_type rec = record.getStruct();    
            // The string argument is passed right after the record for the native formatter to
            // consume.
            psin_log_write_record(m_loggerHandle, ref rec, arg1);
            GC.KeepAlive(this);
        }

        //log - 2 strings
        public void log
        (
            string sourceFileName,
            int lineNumber,
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            string arg2
        )
        {
            LogRecord record = new LogRecord(level, resourceId, dbgMsg);
            record.setSource(sourceFileName, lineNumber);
            LogRecord.psin_log_record_type rec = record.getStruct();    
            // arg1 and arg2 follow the record in that order; swapping them changes which value the
            // native side reads first.
            psin_log_write_record(m_loggerHandle, ref rec, arg1, arg2);
            GC.KeepAlive(this);
        }

        //log - 3 strings
        public void log
        (
            string sourceFileName,
            int lineNumber,
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            string arg2,
            string arg3
        )
        {
            LogRecord record = new LogRecord(level, resourceId, dbgMsg);
            record.setSource(sourceFileName, lineNumber);
            LogRecord.psin_log_record_type rec = record.getStruct();
            // Three-string form with source position; it resolves to the native overload declared
            // with three strings.
            psin_log_write_record(m_loggerHandle, ref rec, arg1, arg2, arg3);
            GC.KeepAlive(this);
        }

        //log - 4 strings
        public void log
        (
            string sourceFileName,
            int lineNumber,
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            string arg2,
            string arg3,
            string arg4
        )
        {
            LogRecord record = new LogRecord(level, resourceId, dbgMsg);
            record.setSource(sourceFileName, lineNumber);
            LogRecord.psin_log_record_type rec = record.getStruct();
            // Four strings is the most any overload here passes; more values would need another
            // extern declaration above.
            psin_log_write_record(m_loggerHandle, ref rec, arg1, arg2, arg3, arg4);
            GC.KeepAlive(this);
        }

        //log - 1 string
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1
        )
        {
            // Same as the source-position form but without calling setSource.
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, arg1);
            GC.KeepAlive(this);
        }
        //log - 2 strings
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1, 
            string arg2
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2);
            GC.KeepAlive(this);
        }

        //log - 3 strings
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            string arg2,
            string arg3
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2, arg3);
            GC.KeepAlive(this);
        }

        //log - 4 strings
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            string arg2,
            string arg3,
            string arg4
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2, arg3, arg4);
            GC.KeepAlive(this);
        }

        //log - 1 int
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            Int32 arg1
        )
        {
            // Int32 arguments select the int overloads, so the native side receives 32-bit
            // integers, not strings.
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            psin_log_write_record(m_loggerHandle, ref record, arg1);
            GC.KeepAlive(this);
        }
        //log - 2 ints
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            Int32 arg1,
            Int32 arg2
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            // Both ints follow the record in order.
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2);
            GC.KeepAlive(this);
        }

        //log - text and number
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            string arg1,
            Int32 arg2
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            // The string-then-int argument order picks this native declaration; the next method
            // uses int-then-string.
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2);
            GC.KeepAlive(this);
        }
        //log - number and text
        public void log
        (
            Level level,
            Int32 resourceId,
            string dbgMsg,
            Int32 arg1,
            string arg2
        )
        {
            LogRecord.psin_log_record_type record = new LogRecord(level, resourceId, dbgMsg).getStruct();
            // Int first, string second; a call site that swaps the types lands on the method above
            // instead.
            psin_log_write_record(m_loggerHandle, ref record, arg1, arg2);
            GC.KeepAlive(this);
        }
    }
}
