/*
 * Declares managed entry points into the native logging library and the structs it exchanges. A
 * caller resets a configuration struct with psin_log_reset_logger_conf, fills its fields, passes
 * it to psin_log_load_logger to get an opaque logger handle, writes records through that handle
 * and releases it with psin_log_free_logger. The psin_log_write_record overloads all bind one
 * Cdecl export and differ only in the trailing format arguments they push. Struct layouts must
 * match the native ones field for field, since they are passed by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Summary description for LoggerDllFunctions.
	/// </summary>
	public sealed class LoggerDllFunctions
	{
		// these variables mimics the ones in psin_log_handlers.h file
		public static int PSIN_LOG_LEVEL_ALL	= 10;
		/// <summary>
		/// Levels rise in steps of 10, from 10 for ALL to 80 for SEVERE; they are static fields
		/// rather than constants, so their values are read at run time.
		/// </summary>
		public static int PSIN_LOG_LEVEL_FINEST	= 20;
		public static int PSIN_LOG_LEVEL_FINER	= 30;
		public static int PSIN_LOG_LEVEL_FINE	= 40;
		public static int PSIN_LOG_LEVEL_CONFIG	= 50;
		public static int PSIN_LOG_LEVEL_INFO	= 60;
		public static int PSIN_LOG_LEVEL_WARNING= 70;
		public static int PSIN_LOG_LEVEL_SEVERE	= 80;		


		//----------------------------------------------------------
		// dll functions calls
		//----------------------------------------------------------
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_set_root_folder" ,
			 CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_set_root_folder(string folder);

		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_use_semaphores" ,
			 CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_use_semaphores();


		/// <summary>
		/// Called on a fresh struct before any field is assigned, so fields the caller leaves alone
		/// keep the values the native reset wrote.
		/// </summary>
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_reset_logger_conf" ,
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_reset_logger_conf( ref psin_log_logger_conf_type hConfig );

		/// <summary>
		/// The returned IntPtr is the handle later passed to psin_log_write_record and finally to
		/// psin_log_free_logger; the managed side never reads through it.
		/// </summary>
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_load_logger",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern IntPtr psin_log_load_logger( ref psin_log_logger_conf_type hConfig );


		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_reset_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_reset_record( ref psin_log_record_type hRecord );


		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_free_logger",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_free_logger ( IntPtr hLogger );	


		/// <summary>
		/// Used with psin_log_set_agent_properties as a reset, fill, then set sequence, as in
		/// LoggerProcessSettings.setProcessAgent.
		/// </summary>
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_reset_agent_properties",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_reset_agent_properties ( ref psin_log_agent_properies_type hProperties );

		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_set_agent_properties",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_set_agent_properties ( ref psin_log_agent_properies_type hProperties );


		/// <summary>
		/// Cdecl lets the caller clean the stack, which is what allows one variadic native export
		/// to take a varying argument count; this overload passes nothing after va_list.
		/// </summary>
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list);

		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, string arg1);


		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, string arg1 , string arg2);


		/// <summary>
		/// Integers go out as 32-bit values; the overloads that mix string and int fix both the
		/// types and their order, so a call must pick the overload whose parameters match the
		/// values being passed.
		/// </summary>
		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, int arg1);

		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, int arg1, int arg2);


		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, string arg1 , int arg2);


		[ DllImport("psin_log_vc6.dll" , EntryPoint="psin_log_write_record",
			CharSet=CharSet.Ansi , CallingConvention=CallingConvention.Cdecl) ]
		public static extern void psin_log_write_record ( IntPtr hLogger , ref psin_log_record_type hRecord, IntPtr va_list, int arg1 , string arg2);



		//----------------------------------------------------------
		// structs mimic dll structs
		//----------------------------------------------------------
		public struct psin_log_logger_conf_type
		{
			/// <summary>
			/// Function pointers are held as 32-bit ints, so this layout lines up with the native
			/// struct only where native pointers are 32 bits wide.
			/// </summary>
			public int pFilterFunction;
			public int pFilterReleaseFunction;
			
			public int iUseSubFolders;
			public int iNoServerSubFolder;
			public int iUseLocalServerName;
			public int iNoKillRefreshMechanism;
			public int iCachedConfiguration;
			public int iNoHandlersLoading;
			public int iIsMultiThreaded;
			public int iDisableCommonTime;
			public int iNeverCommunication;
			public int iFilesAlwaysOpenOnDebug;
			public int iFilesAlwaysOpenOnDebugFromLevel;

			/// <summary>
			/// ByValTStr embeds the string inline as a fixed array of SizeConst characters, one of
			/// which holds the terminator, so the logger name keeps at most 1023 characters and
			/// longer values are cut.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szLoggerName;

			/// <summary>
			/// A SizeConst of 3 leaves room for 2 characters; the installation code below keeps 5
			/// and the technology code 2.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
			public string szProductCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=6)]
			public string szInstallationCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
			public string szTechnologyCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szInstanceName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szServerName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szAlternativeName;

		}

		//------------------------------------
		public struct psin_log_agent_properies_type
		{
			/// <summary>
			/// These five fields repeat, in the same order and sizes, the name and code fields of
			/// the logger configuration struct.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szLoggerName;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
			public string szProductCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=6)]
			public string szInstallationCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
			public string szTechnologyCode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024)]
			public string szInstanceName;
		}

		//------------------------------------
		public struct  psin_log_record_type				
		{
			
			/// <summary>
			/// Private and never assigned from managed code, so they pass zero unless
			/// psin_log_reset_record writes into them.
			/// </summary>
			private IntPtr	pszExtractedResourceMessageText;		
			private IntPtr	pszUnExtractedResourceMessageText;	
			/// <summary>
			/// Unlike the configuration structs, these strings carry no ByValTStr attribute, so
			/// they marshal as pointers to ANSI strings rather than inline arrays.
			/// </summary>
			public string					pszSourceFile;				
			public string					pszText;		

			// logger returns this if not set
			public string					pszReportedProductCode;			
			public string					pszReportedInstallationCode;		
			public string					pszReportedTechCode;				
			public string					pszReportedInstanceName;			
			public string					pszReportedServerName;				

			public string					pszTraceData;	

			public Int32					ppResourceParameters;	
			public Int32					phResourceParameters;	

			public Int32						iTimeGMTSeconds;					
			public Int32						iTimeGMTMilliseconds;				
			public Int32						iTimeI3CommonSeconds;				
			public Int32						iTimeI3CommonMilliseconds;			
			public Int32						iSourceLine;							
			public Int32						iResourceId;							
			public Int32						iSystemError;							
			/// <summary>
			/// The four Int16 fields fill 8 bytes under sequential layout, so iLevel after them
			/// starts on a 4-byte boundary with no padding.
			/// </summary>
			public Int16						iSecondTimeAppearance;				
			public Int16						iResourceParametersAmount;			
			public Int16						iDisableFilter;						
			public Int16						iFilterByResourceId;					
			public Int32						iLevel;
			public Int32						iSystemErrorType;
									
		};


	}
}
