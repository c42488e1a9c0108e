/*
 * Keeps process-wide static state for the performance counters configuration: a root folder and
 * log wrapper replaced by Init, and the XML document that Load reads. Load and Validate both
 * resolve the relative paths against that root folder, so Init must run first unless the current
 * directory at type initialization is wanted. Validate passes the full XML and schema paths to
 * CollectorLib.Validate and returns its code, with any message coming back through errorMsg.
 */
using System;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.IO;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	sealed class PerfCountersXml
	{

		private static readonly UTF8Encoding utf8 = new UTF8Encoding (false);
		/// <summary>
		/// Relative paths; Load and Validate resolve them against I3RootFolder.
		/// </summary>
		private static readonly string configFilePath = @"products\dotnet\config";
		private static readonly string perfCountersXmlFileName = configFilePath + @"\PerfCounters.xml";
		private static readonly string perfCollectorSchemaFileName = configFilePath + @"\PerfCounters.xsd";



		private static string I3RootFolder = Directory.GetCurrentDirectory ();
		private static LogWrapper logWrapper = new LogWrapper ();

		/// <summary>
		/// Null until Load first runs, so PerfCountersXmlDoc returns null before then.
		/// </summary>
		private static XmlDocument perfCountersXmlDoc = null;

		internal static string PerfCountersXmlFileName
		{
			get { return perfCountersXmlFileName; }
		}

		internal static string PerfCountersXsdFileName
		{
			get { return perfCollectorSchemaFileName; }
		}

		internal static XmlDocument PerfCountersXmlDoc
		{
			get { return perfCountersXmlDoc; }
		}

		internal PerfCountersXml ()
		{
		}
		
		internal static void Init (string newI3Root, LogWrapper newLogWrapper)
		{
			// The lock is taken on the current string object, which the assignment below replaces,
			// so two callers can end up holding locks on different objects.
			lock (I3RootFolder)
			{
				I3RootFolder = newI3Root;
				logWrapper  = newLogWrapper;
			}
		}

		private static void Parse ()
		{
			XmlElement root = perfCountersXmlDoc.DocumentElement;
		}

		internal static void Load ()
		{
			try 
			{
				// Replaced before loading, so a failed load leaves an empty document here, not the
				// previous one.
				perfCountersXmlDoc = new XmlDocument ();
				perfCountersXmlDoc.Load (Path.Combine (I3RootFolder, perfCountersXmlFileName));
				logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Load: Reading " + perfCountersXmlFileName);
				Parse ();
			}
			catch (Exception e)
			{
				// Any failure, such as a missing file or malformed XML, is rethrown with the file
				// name and the original as inner exception.
				throw new Exception ("error while reading " + perfCountersXmlFileName + " : " + e.ToString (), e);
			}
		}

		internal static int Validate (ref string errorMsg)
		{
			int retCode = CollectorLib.Validate (Path.Combine (I3RootFolder, perfCountersXmlFileName), Path.Combine (I3RootFolder, perfCollectorSchemaFileName), ref errorMsg);
			return retCode;
		}
	}
}
