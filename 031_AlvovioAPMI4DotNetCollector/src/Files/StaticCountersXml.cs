/*
 * Loads, saves and schema-checks the static counters XML file under a root folder that Init can
 * replace, keeping the loaded document in one shared static field. Load must run before Save,
 * because Save writes that document back.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;

using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	internal sealed class StaticCountersXml
	{
		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
		
		private static readonly string configFilePath = @"products\dotnet\config";
		private static readonly string staticCountersXmlFileName = configFilePath + "\\StaticCounters.xml";
		private static readonly string staticCountersSchemaFileName = configFilePath + "\\StaticCounters.xsd";

		/// <summary>
		/// Read once when the type initializes, so without Init the paths resolve against the
		/// directory that was current at that moment.
		/// </summary>
		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();
		private static LogWrapper logWrapper = new LogWrapper();

		private static XmlDocument staticCountersXmlDoc = null;
		
		internal static string StaticCountersXmlFileName
		{
			get
			{
				return staticCountersXmlFileName;
			}
		}

		internal static string StaticCountersSchemaFileName
		{
			get
			{
				return staticCountersSchemaFileName;
			}
		}

		internal static XmlDocument StaticCountersXmlDoc
		{
			get
			{
				return staticCountersXmlDoc;
			}
		}

		internal StaticCountersXml()
		{
		}

		/// <summary>
		/// Initializes the class
		/// </summary>
		internal static void Init(string newI3Root, LogWrapper newLogWrapper)
		{
			// Replaces both the root and the logger; later Load, Save and Validate calls use the
			// new values.
			lock (I3RootFolder)
			{
				I3RootFolder = newI3Root;
				logWrapper = newLogWrapper;
			}
		}

		static void Parse()
		{
			XmlElement rootElement = staticCountersXmlDoc.DocumentElement;
		}

		/// <summary>
		/// Loads the StaticCounters.xml file
		/// </summary>
		internal static void Load()
		{
			try
			{
				staticCountersXmlDoc = new XmlDocument();
				// Any failure here, including a missing file, is rethrown as a new exception that
				// names the file and carries the original as its inner exception; the log line is
				// written only after a successful read.
				staticCountersXmlDoc.Load(StaticCountersXml.I3RootFolder + "\\" + staticCountersXmlFileName);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Load: Reading " + staticCountersXmlFileName); 
				Parse();

			}
			catch (System.Exception e)
			{
				throw new System.Exception("error while reading " + staticCountersXmlFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Saves the StaticCounters.xml file
		/// </summary>
		internal static void Save()
		{
			try
			{
				// A read-only flag is cleared first, by XOR since it is known to be set, so the
				// writer can overwrite the file; GetAttributes throws if the file is absent.
				FileAttributes attrs = File.GetAttributes (I3RootFolder + "\\" + staticCountersXmlFileName);

				if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					attrs = attrs ^ FileAttributes.ReadOnly;
					File.SetAttributes (I3RootFolder + "\\" + staticCountersXmlFileName, attrs); 
				}

				// Writes indented UTF-8 without a byte order mark.
				XmlTextWriter writer = new XmlTextWriter(I3RootFolder + "\\" + staticCountersXmlFileName, utf8);
				writer.Formatting = Formatting.Indented;
				staticCountersXmlDoc.CreateXmlDeclaration ("1.0", null, null);
				staticCountersXmlDoc.Save (writer);
				writer.Close();
			}
			catch (System.Exception e)
			{
				throw new System.Exception("error while saving " + staticCountersXmlFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Validates StaticCounters.xml file using the schma
		/// </summary>
		internal static int Validate(ref string errorMsg)
		{
			// Validates the file on disk, not the loaded document.
			return CollectorLib.Validate(I3RootFolder + "\\" + staticCountersXmlFileName, I3RootFolder + "\\" + staticCountersSchemaFileName, ref errorMsg);
		}
	}
}
