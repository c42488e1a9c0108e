/*
 * Runs an installation check for the .NET collector: it runs helper executables from the install
 * directory and reads their exit codes, checks the COM in-process server registration of i4np.dll
 * against the copy in the bin directory, validates the configuration XML files and queries the
 * collector status. Each failed check sets one shared fail flag and appends a coded message, plus
 * any +PARAM lines, to one result string, so every later check still runs after an earlier one
 * fails. At the end, standard output gets either +SUCCESS or +FAIL followed by the collected text,
 * and the same text is logged. All logging goes through a static LogWrapper that SetLogWrapper can
 * replace before DoIvp runs.
 */
using System;
using System.Security;
using System.Runtime.Remoting;
using System.Collections;
using Microsoft.Win32;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Control
{
	/// <summary> Performs IVP. </summary>
	/// <version> 6.0.1.1</version>
	internal sealed class CollectorIvp 
	{
		private static readonly ArrayList dirsToDelete = new ArrayList();

		private static readonly string binDir= System.IO.Path.Combine("products", "dotnet", "bin");
		private static readonly string installDir= @"products\dotnet\install";
		/// <summary>
		/// Used only as text inside the 24405, 24406 and 24407 messages; the registry is actually
		/// read by walking Registry.ClassesRoot one subkey at a time.
		/// </summary>
		private static readonly string i4npRegKey ="KEY_CLASSES_ROOT\\CLSID\\{9AB84088-18E8-42F0-8F8D-E022AE3C4517}\\InprocServer32\\(Default)";
		private static readonly string i4npDll = "i4np.dll";

		private static LogWrapper logWrapper =  new LogWrapper();
		
		/// <summary>
		/// Replaces the writer used by every later log call in this class, with no locking.
		/// </summary>
		internal static void SetLogWrapper( LogWrapper newLogWrapper )
		{
			logWrapper = newLogWrapper;
		}
		
		/// <summary> Performs IVP.</summary>
		internal static void DoIvp()
		{
			// Starts as null; C# string concatenation treats null as empty, so the first failure
			// leaves result holding just that message.
			string result=null;
			int rc;
			bool fail = false;
			bool serviceExist = false;
			string errorMsg;

			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "DoIvp: Started");

			try 
			{
				ActivityCollectorXml.Load();
				DateTime timeOfRun = DateTime.Now;
				
				// PD.NET 6.5.27.0
				string dotNetFramework = installDir + @"\welsadex_detect_framework.exe";
				string reqNetVersion = ""; 
				rc = CollectorLib.RunProc(dotNetFramework, reqNetVersion,
								false, false, false, null, 5000);	
				// For the framework detector, exit code 0 means no framework was found, which is
				// the opposite of the OS and injector checks, where 0 means the check passed.
				if( rc == 0)
				{
					fail = true;
					result = result + "+24400: No .NET Framework is installed.\n";
				}
				else
				{
					// Any nonzero exit code that is not one of the listed WELSADEX_FC values
					// counts as a wrong version and adds 24401.
					switch(rc)
					{
						case WELSADEX_FC.VER_1_1_X:
						case WELSADEX_FC.VER_2_0_X:
						case WELSADEX_FC.VER_3_0_X:
						case WELSADEX_FC.VER_3_5_X:
						case WELSADEX_FC.VER_4_0_X:
						case WELSADEX_FC.VER_4_5_X:
						case WELSADEX_FC.VER_4_5_1:
							break;
						default:
							fail = true;
							result = result + "+24401: Wrong version of .NET Framework is installed.\n";
							break;
					}
				}
							
				string osDetect= installDir + @"\welsadex_detect_os.exe";
				rc = CollectorLib.RunProc(osDetect, "",
								false, false, false, null, 5000);	
				if( rc != 0)
				{
					fail = true;
					result = result + "+24402: Wrong OS version is installed.\n";
				}
				
				// PD.NET 6.5.23.0
				//injector.exe -status check
				rc = CollectorLib.RunProc(installDir + @"\welsadex_injector.exe", "-status",
								false, false, false, null, 5000);	
				// A nonzero status result adds 24403, followed by +PARAM lines that supply the
				// %SERVER_NAME%, %FILE1% and %FILE2% placeholders used in the message.
				if( rc != 0)
				{
					fail = true;
					result = result + "+24403:A previous #DNCOL# was not removed completely.~The #DNCOL# instrumentation will not work till this problem has been solved.~To remove and re-install the .NET agent:~~1. On the %SERVER_NAME% server with the #DNCOL#, open the DOS Command prompt.~2. cd &lt;i3 root&gt;.~3. Run %FILE1%.~4. Run %FILE2%.~5. Reboot the %SERVER_NAME% server.\n";
					result = result + "+PARAM SERVER_NAME="+CollectorControl.LocalHostName+"\n";
					result = result + @"+PARAM FILE1=products\dotnet\install\welsadex_injector.exe –remove " + "\n";
					result = result + @"+PARAM FILE2=products\dotnet\install\welsadex_injector.exe –install " + "\n";
				}

				String PROCESSOR_ARCHITECTURE = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
				
				// Equals is case-sensitive, so the x64 check runs only when the value is exactly
				// "AMD64"; a 32-bit process on 64-bit Windows sees "x86" here and skips it.
				if (PROCESSOR_ARCHITECTURE != null && PROCESSOR_ARCHITECTURE.Equals("AMD64"))
				{
					//injector_x64.exe -status check
					rc = CollectorLib.RunProc(installDir + @"\welsadex_injector_x64.exe", "-status",
									false, false, false, null, 5000);	
					if( rc != 0)
					{
						fail = true;
						result = result + "+24403:A previous #DNCOL# was not removed completely.~The #DNCOL# instrumentation will not work till this problem has been solved.~To remove and re-install the .NET agent:~~1. On the %SERVER_NAME% server with the #DNCOL#, open the DOS Command prompt.~2. cd &lt;i3 root&gt;.~3. Run %FILE1%.~4. Run %FILE2%.~5. Reboot the %SERVER_NAME% server.\n";
						result = result + "+PARAM SERVER_NAME="+CollectorControl.LocalHostName+"\n";
						result = result + @"+PARAM FILE1=products\dotnet\install\welsadex_injector_x64.exe –remove " + "\n";
						result = result + @"+PARAM FILE2=products\dotnet\install\welsadex_injector_x64.exe –install " + "\n";
					}
				}
				
				//Client server
				RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID");
				// Each level is opened only if the one above it exists, so a missing CLSID, GUID
				// or InprocServer32 key leaves key null and produces 24407.
				if (key!=null) key = key.OpenSubKey("{9AB84088-18E8-42F0-8F8D-E022AE3C4517}");
				if (key!=null) key = key.OpenSubKey("InprocServer32");
				if (key!=null) 
				{
					// The path is normalised to backslashes and opened as registered; the substring test
					// is on a lower-case copy made with a fixed culture, so it does not depend on the locale.
					string text = key.GetValue("").ToString().Trim().Replace("/","\\");
					if(text.ToLower(new System.Globalization.CultureInfo("en-US",false)).IndexOf("i4np.dll") < 0 )
					{
						fail = true;
						result = result + "+24406: Could not find i4np.dll at " + i4npRegKey + "\n";
					}
					else
					{
						// A nonzero return from CompareFiles, between the registered path and
						// bin\i4np.dll, is reported as 24405.
						rc = CollectorLib.CompareFiles( text, System.IO.Path.Combine(binDir, i4npDll));
						if(rc != 0)
						{
							fail = true;
							result = result + "+24405: i4np.dll is not registered or not pointing to the correct place at " + i4npRegKey + "\n";
						}
					}
				} 
				else
				{
					fail = true;
					result = result + "+24407: Cannot open "+i4npRegKey+"\n";
				}
				if (PROCESSOR_ARCHITECTURE != null && PROCESSOR_ARCHITECTURE.Equals("AMD64"))
				{
					String i4np64Path="";
					
					// Because of the short-circuit, the empty-string test runs only when the
					// lookup returned true; a false return and an empty path both lead to 24407.
					if(CollectorLib.GetI4np64PathNativelyFromRegistry(out i4np64Path) && (!i4np64Path.Equals("")) )
					{							
						i4np64Path = i4np64Path.Trim().Replace("/","\\");
						if(i4np64Path.ToLower(new System.Globalization.CultureInfo("en-US",false)).IndexOf("i4np_x64.dll") < 0 )
						{
							fail = true;
							result = result + "+24406: Could not find i4np_x64.dll at " + i4npRegKey + "\n";
						}
						else
						{
							rc = CollectorLib.CompareFiles( i4np64Path, System.IO.Path.Combine(binDir, i4npDll));
							if(rc != 0)
							{
								fail = true;
								result = result + "+24405: i4np.dll is not registered or not pointing to the correct place at " + i4npRegKey + "\n";
							}
						}
					} 
					else
					{
						fail = true;
						result = result + "+24407: Cannot open "+i4npRegKey+"\n";
					}
				}

				//instance file check
				errorMsg = "";
				// errorMsg is set to empty once, before this call, and is then passed by ref to
				// every later Validate call, so each XMLERROR parameter holds whatever text the
				// failing call left in it.
				rc = InstancesXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE="+InstancesXml.InstancesFileName+"\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}

				//instrumentation rules check
				rc = InstrumentationXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE="+InstrumentationXml.InstrFileName+"\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}
				else
				{	
					InstrumentationXml.Load();		// call this function here since Validate doesn't call Load
					
					//checking whether instrumentation xml has instance names not defined in instances xml
					InstancesXml.Load();	// we need to call Load to load instances xml file
					// InstancesHash is keyed by trimmed instance name and keeps the first of any
					// duplicates. If instances.xml does not exist, Load returns early and leaves
					// the hash as it was.
					rc = InstrumentationXml.CheckInstanceNames( InstancesXml.InstancesHash, ref errorMsg);
					if(rc != 0)
					{
						fail = true;
						result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
						result = result + "+PARAM FILE="+InstrumentationXml.InstrFileName+"\n";
						result = result + "+PARAM XMLERROR="+errorMsg+"\n";
					}
					else
					{
						// Take a timestamped backup of Instrumentation.xml (in utils); may slow the console down
						try
						{
							// A failed backup is only logged. It does not set fail, so it cannot
							// turn a passing check into +FAIL.
							InstrumentationXml.TimeStampedBackup();
						}
						catch(Exception exception)
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "CollectorIvp: Exception in backup of Instrumentation.xml: "+exception.ToString());
						}
					}
				}
				
				// PD.NET 6.5.23.3
				//activityCollector check
				rc = ActivityCollectorXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE="+ActivityCollectorXml.ActivityCollectorXmlFileName+"\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}

				//perfCounters check
				rc = PerfCountersXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE="+PerfCountersXml.PerfCountersXmlFileName+"\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}
				
				// Static counters check
				rc = StaticCountersXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE=" + StaticCountersXml.StaticCountersXmlFileName + "\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}

				// DefaultInstrConfig check
				rc = DefaultInstrConfigXml.Validate(ref errorMsg);
				if(rc != 0)
				{
					fail = true;
					result = result + "+24411: Validation of %FILE% failed, %XMLERROR%\n";
					result = result + "+PARAM FILE=" + DefaultInstrConfigXml.DefaultInstrConfigXmlFileName + "\n";
					result = result + "+PARAM XMLERROR="+errorMsg+"\n";
				}
				
				// Spot check of communication final tier
				CollectorControl.COLLECTOR_STATUS collectorStatus = CollectorControl.GetStatus( false );
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
					"DoIvp: status=" + collectorStatus);
				// FAILED and UNKNOWN both add 24420, and STOPPED adds 24422; any other status adds
				// nothing. One status matches at most one of these two tests.
				if (collectorStatus == CollectorControl.COLLECTOR_STATUS.FAILED
                    ||
                    collectorStatus == CollectorControl.COLLECTOR_STATUS.UNKNOWN)
				{
					fail = true;
					result = result + "+24420:#DNCOL#'s status is Stoped. Restart the agent via #AM#\n";
				}
				if (collectorStatus == CollectorControl.COLLECTOR_STATUS.STOPPED)
				{
					fail = true;
					result = result + "+24422:#DNCOL# is unreachable from the .NET instances. Start the agent via #AM#\n";
				}

				// +SUCCESS is printed only when no check above set fail.
				if (fail == false)
				{
					Console.Out.WriteLine("+SUCCESS");
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
						"CollectorIvp: SUCCESS.\n" 
						);
				}
				else
				{
					if (!serviceExist)
					{
						Console.Out.WriteLine("+FAIL");
					}
					// Every entry in result already ends in a newline, and WriteLine adds one
					// more, so a failure report ends with a blank line.
					Console.Out.WriteLine(result);
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
						"CollectorIvp: FAIL.\n" 
						+ result
						);					
				}
			}
			catch (Exception exception) 
			{
				throw exception;
			}
			// This is reached only on normal completion, because the catch above rethrows any
			// exception.
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 
				"DoIvp: Ended");
		}
		
		// Connect to the collector to make sure it's alive
		private static bool CollectorConnect( string host, int port ) 
		{
			try 
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 
					"CollectorConnect: Getting proxy object" );
				ICollectorServerExtension o = 
					(ICollectorServerExtension)Activator.GetObject( 
						typeof(ICollectorServerExtension),
						string.Format("tcp://{0}:{1}/Collector", host, port));
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 
					"CollectorConnect: listing clients" );
				o.ListClients();
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 
					"CollectorConnect: got connected!" );
			} 
			catch( Exception ) 
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 
					"CollectorConnect: unable to connect" );
				return false;
			}
			
			return true;
		}
	}	// end class
}	// end of namespace
