/*
 * Holds StaticCounters.xml from the product config folder as a shared static XmlDocument. Init
 * sets the root folder and logger, Load reads the file into the document, Save writes that
 * document back, and Validate checks the file against StaticCounters.xsd through CollectorLib.
 * Save uses whatever Load last produced, so Load must run first.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;
namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// .NET STS conf file wrapper. 
	/// </summary>
	internal sealed class StaticCountersXml
	{
		/// <summary>
		/// The false argument means no byte-order mark is written, so Save produces UTF-8 without
		/// the three-byte prefix.
		/// </summary>
		private static readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);
		private static readonly string configFilePath = "products\\dotnet\\config";
		private static readonly string staticCountersXmlFileName = configFilePath + "\\" + "StaticCounters.xml";
		private static readonly string staticCountersSchemaFileName = configFilePath + "\\" + "StaticCounters.xsd";
		
		/// <summary>
		/// Working directory until Init replaces it; every file path is this root, a backslash and
		/// one of the relative names above.
		/// </summary>
		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory( );
		private static LogWrapper  logWrapper = new LogWrapper();
		private static XmlDocument staticCountersXmlDoc =  null;

		internal static string StaticCountersXmlFileName { get{ return (staticCountersXmlFileName); } }
		internal static string StaticCountersSchemaFileName { get{ return (staticCountersSchemaFileName); } }
		internal static XmlDocument StaticCountersXmlDoc { get{ return (staticCountersXmlDoc); } }

		/// <summary>
		/// Constructor.
		/// </summary>
		internal StaticCountersXml()
		{
			
		}

		/// <summary>
		/// StaticCountersXml initializer.
		/// </summary>
		/// <param name="newI3Root">Indepth root forlder.</param>
		/// <param name="newLogWrapper">Log.</param>
		internal static void Init(String newI3Root, LogWrapper newLogWrapper)
		{
			lock(I3RootFolder)
			{
				I3RootFolder = newI3Root;
				logWrapper = newLogWrapper;
			}
			return;
		}

		private static void Parse()
		{
				return;
		}

		/// <summary>
		/// Load StaticCounters.xml.
		/// </summary>
		internal static void Load()
		{
			try
			{
				staticCountersXmlDoc = new XmlDocument();
				// A null resolver keeps Load from fetching external DTDs or entities that the file
				// references.
				staticCountersXmlDoc.XmlResolver = null;
				staticCountersXmlDoc.Load(I3RootFolder + "\\" + staticCountersXmlFileName);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Load: Reading " + staticCountersXmlFileName);
				Parse();
			}
			catch(Exception e)
			{
				// Every failure, including a missing file or malformed XML, surfaces as a plain
				// Exception that carries the original as InnerException and in its message.
				throw new Exception("error while reading " + staticCountersXmlFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Save current StatucCountersXmlDoc to StaticCounters.xml.
		/// </summary>
		internal static void Save()
		{
			try
			{
				FileAttributes attributes = System.IO.File.GetAttributes(I3RootFolder + "\\" + staticCountersXmlFileName);
				if( (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly )
				{
					// The ReadOnly bit is known to be set here, so XOR clears it while keeping the
					// other attributes; otherwise the writer could not open the file.
					attributes = attributes ^ FileAttributes.ReadOnly;
					System.IO.File.SetAttributes(I3RootFolder + "\\" + staticCountersXmlFileName, attributes);
				}

				// If Load never ran, the document is null and Save throws the wrapped exception.
				XmlTextWriter  writer  = new XmlTextWriter(I3RootFolder + "\\" + staticCountersXmlFileName, utf8); 
				writer.Formatting = Formatting.Indented;
				staticCountersXmlDoc.CreateXmlDeclaration("1.0",null,null);
				staticCountersXmlDoc.Save(writer);
				writer.Close();
			}
			catch(Exception e)
			{
				throw new Exception("error while saving " + staticCountersXmlFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Returns whatever CollectorLib.Validate returns for the file and its schema, with any
		/// message placed in errorMsg.
		/// </summary>
		internal static int Validate(ref string errorMsg)
		{
			return CollectorLib.Validate(I3RootFolder + "\\" + staticCountersXmlFileName, I3RootFolder + "\\" + staticCountersSchemaFileName, ref errorMsg);	
		}
	} /* end of class StaticCountersXml */
} /* end of namespace */
