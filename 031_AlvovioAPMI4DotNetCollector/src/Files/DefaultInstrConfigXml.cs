/*
 * Holds the relative paths of the default instrumentation XML file and its schema. It validates
 * the file against that schema through CollectorLib.Validate, under a root folder that Init can
 * replace.
 */
using System;
using Alvovio.APM.I4DotNet.Collector.Utils;
namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// DefaultInstrConfig.xml (default instrumentation settings) file wrapper.
	/// </summary>
	internal sealed class DefaultInstrConfigXml
	{
		/// <summary>
		/// Both paths are relative to the root folder and joined with backslashes.
		/// </summary>
		private static readonly string configFilePath = "products\\dotnet\\config";
		private static readonly string defaultInstrConfigXmlFileName = configFilePath + "\\" + "DefaultInstrConfig.xml";
		private static readonly string defaultInstrConfigSchemaFileName = configFilePath + "\\" + "DefaultInstrConfig.xsd";

		/// <summary>
		/// The root defaults to the process's current directory when the class is first used; Init
		/// replaces it, so call Init before Validate when the root differs.
		/// </summary>
		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory( );
		private static LogWrapper  logWrapper = new LogWrapper();

		internal static string DefaultInstrConfigXmlFileName { get{ return (defaultInstrConfigXmlFileName); } }

		/// <summary>
		/// DefaultInstrConfigXml initializer.
		/// </summary>
		/// <param name="newI3Root">Indepth root forlder.</param>
		/// <param name="newLogWrapper">Log.</param>
		internal static void Init(String newI3Root, LogWrapper newLogWrapper)
		{
			I3RootFolder = newI3Root;
			logWrapper = newLogWrapper;
		}

		internal static int Validate(ref string errorMsg)
		{
			// Full paths are the root, a backslash, and the relative path; e.g. root R gives
			// R\products\dotnet\config\DefaultInstrConfig.xml. Any message comes back through
			// errorMsg.
			return CollectorLib.Validate(I3RootFolder + "\\" + defaultInstrConfigXmlFileName, I3RootFolder + "\\" + defaultInstrConfigSchemaFileName, ref errorMsg);
		}
	} /* end of class DefaultInstrConfigXml */
} /* end of namespace */
