/*
 * Locates the performance counter definition file and its schema under a root folder, reports
 * whether the file changed since it was last seen, loads it into a shared XmlDocument and
 * validates it against the schema. All state is static, so every caller shares one root folder,
 * one log writer, one remembered write time and one loaded document. Init sets the root and
 * logger; until it runs, the root is the process's current directory. VerifyFile decides whether
 * Load is worth calling, and Validate checks the same file against its schema.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Alvovio.APM.I4DotNet.Collector.Utils ;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// Handles retrieval, reading and validation of the PerfCounters.XML file.
	/// </summary>
	internal sealed class PerfCountersXml
	{
		internal static string PerfCountersXmlFileName
		{
			get { return perfCountersXmlFileName ; }
		}
		
		internal static DateTime PerfFileLastWriteTime
		{
			get { return perfFileLastWriteTime; }
		}
		
		internal static string PerfCountersXsdFileName 
		{
			get { return perfCollectorSchemaFileName ; }
		}
		
		internal static XmlDocument PerfCountersXmlDoc 
		{
			get { return perfCountersXmlDoc; }
		}

		private static readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);
		private static readonly string configFilePath = 
			"products\\dotnet\\config";  //for ProactiveI2
		private static readonly string perfCountersXmlFileName =
			configFilePath + "\\PerfCounters.xml";  //for ProactiveI2
		/// <summary>
		/// Starts at the smallest DateTime so the first VerifyFile on an existing file reports a
		/// change.
		/// </summary>
		private static DateTime perfFileLastWriteTime = DateTime.MinValue;
		private static readonly string perfCollectorSchemaFileName =
			configFilePath + "\\PerfCounters.xsd";  //for ProactiveI2
			
		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();


		private static LogWrapper logWrapper = new LogWrapper();
		private static XmlDocument perfCountersXmlDoc= null ;

		internal PerfCountersXml()
		{
		}
		
		internal static void Init(string newI3Root, LogWrapper newLogWrapper)
		{
			// The root folder and the log writer are replaced together inside this block.
			lock (I3RootFolder)
			{
				I3RootFolder = newI3Root;
				logWrapper = newLogWrapper ;
			}
		}

		private static void Parse()
		{
			XmlElement rootElement = perfCountersXmlDoc.DocumentElement;
		}
	
		internal static bool VerifyFile()
		{	
			// The full path is the root plus the relative config path, e.g. root R gives
			// R\products\dotnet\config\PerfCounters.xml.
			string xmlFileName = I3RootFolder + "\\" + perfCountersXmlFileName ;
		
			FileInfo fileInfo = new FileInfo (xmlFileName);
			
			if (!fileInfo.Exists) 
			{
				// the file does not exist. Logical Error. Throw exception.
				throw new FileNotFoundException (xmlFileName + " does not exist");
			}
			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.FINER, ">>> perfNewWriteTime: " + fileInfo.LastWriteTime);
			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.FINER, ">>> perfFileLastWriteTime: " + perfFileLastWriteTime);
			//Check if there is change in file since last load
			if (fileInfo.LastWriteTime > perfFileLastWriteTime) 
			{
				//version is updated by user // need to reload. So update the timestamp
				perfFileLastWriteTime = fileInfo.LastWriteTime ;
				// The stored time moves forward here, before any Load, so if the following Load
				// fails the file is not reported as changed again until its write time moves once
				// more.
				return true;
			}
			return false;
		}

		internal static void Load()
		{
			string xmlFileName = I3RootFolder + "\\" + perfCountersXmlFileName ;

			try
			{
				perfCountersXmlDoc = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities.
				perfCountersXmlDoc.XmlResolver = null;

				perfCountersXmlDoc.Load (xmlFileName);
				logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Load: Reading " +xmlFileName);
				Parse () ;
			}
			catch (Exception e)
			{
				// Any load or parse failure is rethrown as a plain Exception naming the file, with
				// the original as inner exception; perfCountersXmlDoc already points at the new
				// document by then.
				throw new Exception ("error while reading " + xmlFileName + 
					" : " + e.ToString(), e);
			}
		}

		internal static int Validate(ref string errorMsg)
		{
			int result = 0 ;
			string xmlFileName = I3RootFolder + "\\" + perfCountersXmlFileName ;
			string xsdFilename = I3RootFolder + "\\" + perfCollectorSchemaFileName ;

			result = CollectorLib.Validate(xmlFileName, xsdFilename, ref errorMsg);		
			
			return result ;
		}
	}
}
