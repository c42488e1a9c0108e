using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Alvovio.APM.I4DotNet.Collector.Files
{

	using LogWrapper = Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper;

	/// <summary>
	/// This class represents the instrumenter.xml file. This provides static functions to load from and save it to the disk.
	/// </summary>
	/// 
	internal sealed class InstrumenterXml
	{

	  /// <summary>
	  /// This is the config folder path, relative to the root folder
	  /// </summary>
	  private static readonly string configFilePath = "products\\dotnet\\config";
	  /// <summary>
	  /// This is the instrumenter file name;
	  /// </summary>
	  private static readonly string instrFileName = configFilePath + "\\instrumenter.xml";

	  /// <summary>
	  /// used to ensure the XML is saved as uft-8
	  /// </summary>
	  private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

	  /// <summary>
	  /// This is the XML document reference to the instrumenter XML file
	  /// </summary>
	  private static XmlDocument instrumenterXml = null;
	  /// <summary>
	  /// This is the root folder path
	  /// </summary>
	  private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();

	  /// <summary>
	  /// This is a Logger class instance shared by static data members of this class.
	  /// </summary>
	  private static LogWrapper logWrapper = new LogWrapper();

	  private static string agentName = "";

	  /// <summary>
	  /// Port of the external instrumenter
	  /// </summary>
	  private static int port = 20756;
	  /// <summary>
	  /// Time limit of the external instrumenter
	  /// </summary>
	  private static int timelimit = 0;
	  /// <summary>
	  /// Set when the instrumenter file was read successfully
	  /// </summary>
	  private static bool fileExists = false;

	  internal InstrumenterXml()
	  {
	  }

	  /// <summary>
	  /// Replaces the root folder, logger and agent name used by every later Load,
	  /// ReadInstrumenterConfig and Save call, so call it before those.
	  /// </summary>
	  internal static void Init(string newI3Root, LogWrapper newLogWrapper, string newAgentName)
	  {
		lock (I3RootFolder)
		{
		  I3RootFolder = newI3Root;
		  logWrapper = newLogWrapper;
		  agentName = newAgentName;
		}
	  }

	  internal static XmlDocument getDoc()
	  {
		return instrumenterXml;
	  }

	  /// <summary>
	  /// This function loads instrumentr XML
	  /// </summary>
	  internal static void Load()
	  {
		try
		{
		  instrumenterXml = new XmlDocument();
		  // Unlike ReadInstrumenterConfig, this does not check that the file exists. Any failure
		  // is rethrown with the file name and the inner exception attached.
		  instrumenterXml.Load(I3RootFolder + "\\" + instrFileName);
		}
		catch (Exception e)
		{
		  throw new Exception("error while reading " + instrFileName + " : " + Convert.ToString(e), e);
		}
	  }

	  /// <summary>
	  /// this function parses the instrumenter XML and populates the static data members.
	  /// </summary>
	  internal static void ReadInstrumenterConfig()
	  {
		FileInfo instrumenterFileInfo = new FileInfo(I3RootFolder + "\\" + instrFileName);
		// A missing file is not an error: port, timelimit and fileExists keep their current values
		// and instrumenterXml is left as it was.
		if (!instrumenterFileInfo.Exists)
		{
		  logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "ReadInstrumenterConfig: Not using instrumenter config: " + I3RootFolder + "\\" + instrFileName + " does not exist");
		  return;
		}

		try
		{
		  logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "ReadInstrumenterConfig: Reading " + I3RootFolder + "\\" + instrFileName);
		  instrumenterXml = new XmlDocument();
		  instrumenterXml.Load(I3RootFolder + "\\" + instrFileName);

		  XmlElement documentElement = instrumenterXml.DocumentElement;
		  // The XPath is relative to the root element, so only a direct child named external-instr
		  // is found.
		  XmlNode externalInstNode = documentElement.SelectSingleNode("external-instr");
		  if (externalInstNode != null)
		  {
			XmlNode portValue = externalInstNode.Attributes["port"];
			if (portValue != null)
			{
			  // Convert.ToInt32 throws on a non-numeric value. The catch below then keeps the
			  // defaults, but a port parsed before a bad timelimit stays applied.
			  port = Convert.ToInt32(portValue.Value);
			}
			XmlNode exiLimitNode = externalInstNode.Attributes["timelimit"];
			if (exiLimitNode != null)
			{
			  timelimit = Convert.ToInt32(exiLimitNode.Value);
			}
		  }
		  // Set only after the whole parse succeeded, so a malformed file leaves FileExists false.
		  fileExists = true;
		}
		catch (Exception e)
		{
		  logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Instrumenter config: Exception in parsing " + I3RootFolder + "\\" + instrFileName + ", ex=" + Convert.ToString(e.StackTrace));
		  // The agent name goes in as the single argument for the %s placeholder. Only the host
		  // logger path uses such arguments.
		  logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Indepth/.NET agent %s cannot read instrumenter.xml, using defaults", agentName);
		}

		// Logged on every path past the existence check, including after a parse failure, so it
		// shows the value actually in effect.
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Instrumenter config:  port=" + port);
	  }

	  internal static int Port
	  {
		  get
		  {
			return port;
		  }
	  }

	  internal static int Timelimit
	  {
		  get
		  {
			return timelimit;
		  }
	  }

	  /// <summary>
	  /// Save the document to the file.
	  /// </summary>
	  internal static void Save()
	  {
		try
		{
		  //if read only attribute is there then remove it otherwide we cail write
		  FileAttributes attributes = File.GetAttributes(I3RootFolder + "\\" + instrFileName);
		  if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
		  {
			// XOR clears the flag here because the check above proved it is set.
			attributes = attributes ^ FileAttributes.ReadOnly;
			File.SetAttributes(I3RootFolder + "\\" + instrFileName, attributes);
		  }
		  // The utf8 encoder omits the byte order mark, so the file is written as plain UTF-8
		  // without a BOM.
		  XmlTextWriter writer = new XmlTextWriter(I3RootFolder + "\\" + instrFileName, utf8);
		  writer.Formatting = Formatting.Indented;
		  instrumenterXml.CreateXmlDeclaration("1.0", null, null);
		  // Requires a document loaded by Load or ReadInstrumenterConfig. A null document fails
		  // here and is rethrown as the wrapped exception.
		  instrumenterXml.Save(writer);
		  writer.Close();
		}
		catch (Exception e)
		{
		  throw new Exception("error while saving " + instrFileName + " : " + Convert.ToString(e), e);
		}
	  }

	  internal static bool FileExists
	  {
		  get
		  {
			return fileExists;
		  }
	  }
	}

}
