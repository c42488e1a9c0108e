/*
 * Builds one native file-handler configuration. The constructor lets the native library reset the
 * struct, then stores the file path, the numeric level of the given Level and a formatter function
 * pointer looked up by export name. The setters adjust the size limit and the open mode, and
 * getStruct returns the struct for passing on.
 */
using System;
using System.Runtime.InteropServices;


namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Summary description for LoggerFileHandlerConfig.
	/// </summary>
	public sealed class LoggerFileHandlerConfig
	{
		/// <summary>
		/// Each value is an exported function name, looked up with GetProcAddress in the
		/// constructor, so it must match the export spelling exactly.
		/// </summary>
		public const string FORMATTER_FREE_TEXT = "psin_log_formatter_free_text";
		public const string FORMATTER_DATE_FREE_TEXT = "psin_log_formatter_date_free_text";
		public const string FORMATTER_DATE_EVENT = "psin_log_formatter_event";
		public const string FORMATTER_TRACE = "psin_log_formatter_trace";
		public const string FORMATTER_LOG = "psin_log_formatter_log";

		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_reset_handler_conf",
			 CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_reset_handler_conf(ref psin_log_handler_conf_type hConf);

		[ DllImport("psin_log_vc6.dll" , EntryPoint="xxx" ,
			 CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]

		public static extern int xxx();


		public struct psin_log_handler_conf_type
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=2048)]
			public string szFileName;	// the file name ( full path )
			public Int32  iFromLevel;	// what to write from this file ( level )
			public Int32  iMaxSize;		// the maximum size (in MB) for the file
			public Int32  iAlwaysOpen;	// always keep the file open or not
			public IntPtr pHandlerFormatter;	// the formater to use
		};



		//------ fields -------

		psin_log_handler_conf_type m_struct = new psin_log_handler_conf_type();


		public LoggerFileHandlerConfig(string fileName , Level fromLevel , 
			string formatterName )

		{
			// Resetting first means the fields not assigned here, such as iMaxSize and iAlwaysOpen
			// until their setters run, hold what the native reset wrote.
			psin_log_reset_handler_conf(ref m_struct);
			
			m_struct.szFileName = fileName;
			m_struct.iFromLevel = fromLevel.getLevelId();

			IntPtr modulePtr = LoggerHelper.GetModuleHandle("psin_log.dll") ;
			IntPtr funcPtr = LoggerHelper.GetProcAddress(modulePtr , formatterName) ;
		
			m_struct.pHandlerFormatter = funcPtr;

		}
		
		

		public void setMaxSize(int size)
		{
			m_struct.iMaxSize = size ;
		}

		public void setAlwaysOpen(bool open)
		{
			// Convert.ToInt32 maps true to 1 and false to 0.
			m_struct.iAlwaysOpen = Convert.ToInt32(open);
		}

		public psin_log_handler_conf_type getStruct()
		{
			// The struct is returned by value, so a setter called afterwards changes only this
			// object, not a copy already returned.
			return m_struct;
		}





	}
}
