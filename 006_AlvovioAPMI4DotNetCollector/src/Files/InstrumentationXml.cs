using System;
using System.IO;
using System.Xml;

using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{

  /// <summary>Functionality to access instrumentation.xml file.</summary>
  internal sealed class InstrumentationXml
  {
    private static readonly string configFilePath = "products\\dotnet\\config";
    private static readonly string utilsTemplatesFilePath = "products\\dotnet\\utils\\templates";
    private static readonly string configBackupFilePath = "products\\dotnet\\config\\backup";
    private static readonly string instrumentationXml = "instrumentation.xml";

    /// <summary>instrumentation.xml file that is currently in use.</summary>
    private static string instrFileName = configFilePath + "\\" + instrumentationXml;

    /// <summary>instrumentation.xml template file, use it when add a new instance.</summary>
    private static string instrTemplateFileName = utilsTemplatesFilePath + "\\instrumentation.template.xml";

    /// <summary>instrumentation.xml backup file</summary>
    private static readonly string instrBackFileName = configFilePath + "\\instrumentation.xml.bak";

    /// <summary>instrumentation.xsd, currently in use schema</summary>
    private static readonly string instrSchemaFileName = configFilePath + "\\instrumentation.xsd";

		private static readonly string dummyInstanceName = "dummy";

    /// <summary>The XML DOM instance that represents the instrumentation.xml.</summary>
    private static XmlDocument instrumentationXmlDoc = null;
    /// <summary>The XML DOM node of instrumentation.xml root element.</summary>
    private static XmlElement instrXmlRootElement = null;
    /// <summary>The XML DOM node of instrumentation.xml root element's first child: "instances".</summary>
    private static XmlNode instancesNode = null;
    /// <summary>Used to encode given string to get the initial UTF-8 values.</summary>
    private static readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);


    /// <summary>gets the file path for config files: products\dotnet\config</summary>
    internal static string ConfigFilePath
    {
        get { return configFilePath; }
    }

    /// <summary>gets the file path for template files: products\dotnet\utils\templates</summary>
    internal static string UtilsTemplateFilePath
    {
        get { return utilsTemplatesFilePath; }
    }

    /// <summary>gets the backup file path: products\dotnet\config\backup</summary>
    internal static string BackupFilePath
    {
        get { return configBackupFilePath; }
    }

    /// <summary>gets the file name  of instrumentation.xml</summary>
    internal static string InstrFileName
    {
        get { return instrFileName; }
        set { instrFileName = value; }
    }

    /// <summary>gets the file name  of instrumentation template file</summary>
    internal static string InstrTemplateFileName
    {
        get { return instrTemplateFileName; }
    }

    /// <summary>gets the file name  of instrumentation backup file</summary>
    internal static string InstrBackFileName
    {
        get { return instrBackFileName; }
    }

    /// <summary>gets the file name  of instrumentation schema file</summary>
    internal static string InstrSchemaFileName
    {
        get { return instrSchemaFileName; }
    }

    /// <summary>gets the XML DOM of instrumentation.xml</summary>
    internal static XmlDocument InstrumentationXmlDoc
    {
        get { return instrumentationXmlDoc; }
    }

    /// <summary>gets the XML DOM node of instrumentation instances node</summary>
    internal static XmlNode InstancesNode
    {
        get { return instancesNode; }
    }

    /// <summary>Set a default constructor</summary>
    internal InstrumentationXml()
    {
    }

    /// <summary>
    /// Reads instrumentation.xml.
    /// </summary>
    /// <returns>The Instrumentation xml's root element.</returns>
    /// <exception cref="Exception">In case any error in loading of instrumentation.xml.</exception>
    internal static XmlElement Load()
    {
      try
      {
        // A fresh document on every call replaces whatever earlier Load or Restore cached in the
        // static fields.
        instrumentationXmlDoc = new XmlDocument();
        instrumentationXmlDoc.Load(instrFileName);
        instrXmlRootElement = instrumentationXmlDoc.DocumentElement;
        // Null if the root has no "instances" child; AddInstance, DeleteInstance and
        // CheckInstanceNames then fail on it.
        instancesNode = instrXmlRootElement.SelectSingleNode("instances");
        return instrXmlRootElement;
      }
      catch (Exception e)
      {
        throw new Exception("error while reading " + instrFileName + " : " + e.ToString(), e);
      }
    }

    /// <summary>
    /// Saving of instrumentation.xml.
    /// </summary>
    /// <exception cref="Exception">In case any error in backup of instrumentation.xml.</exception>
    internal static void Backup()
    {
      try
      {
        //  clear the read-only flag of an existing backup file

        if (File.Exists(instrBackFileName))
        {
          // A read-only backup would make the XmlTextWriter below throw, so the flag is cleared
          // first.
          FileAttributes fileAtr = File.GetAttributes(instrBackFileName);
          if ((fileAtr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          {
            // XOR clears only the ReadOnly bit here because the check above shows it is set; other
            // attributes stay as they are.
            fileAtr ^= FileAttributes.ReadOnly;
            File.SetAttributes(instrBackFileName, fileAtr);
          }
        }


        // utf8 is built without a byte order mark, so the saved file starts directly with the XML
        // text.
        XmlTextWriter xtw = new XmlTextWriter(instrBackFileName, utf8);
        xtw.Formatting = Formatting.Indented;
        instrumentationXmlDoc.CreateXmlDeclaration("1.0", null, null);
        // The document is saved from memory, so the backup holds the DOM as loaded by Load; call
        // Load before Backup or instrumentationXmlDoc is null.
        instrumentationXmlDoc.Save(xtw);
        xtw.Close();
      }
      catch (Exception e)
      {
        throw new Exception("error while saving " + instrBackFileName + " : " + e.ToString(), e);
      }
    }

    /// <summary>
    /// Time Stamped copy of instrumentation.xml file. The file uses the last write
    /// date of the current instrumentation.xml with the filename in the 
    /// format: backup_yyyy-MM-dd-HH-mm-ss.instrumentation.xml
    /// </summary>
    /// <exception cref="Exception">In case any error in backup of instrumentation.xml.</exception>
    internal static void TimeStampedBackup()
    {
      // Lets the error message report a file name even when the failure happens before the target
      // path is built.
      string targetFile = "undefined";
      try
      {
        DateTime fileDate;

        // Check if our backup directory exists, else create it.
        if( !Directory.Exists(BackupFilePath) )
        {
          Directory.CreateDirectory(BackupFilePath);
        }

        // Save a copy of instrumentation.xml to the backup directory
        fileDate = File.GetLastWriteTime(instrFileName);
        // The name carries the current file's last write time to the second, so repeated runs
        // against an unchanged instrumentation.xml map to one name, e.g.
        // backup_2015-03-09-14-05-07.instrumentation.xml.
        targetFile = BackupFilePath + "\\backup_" + fileDate.ToString("yyyy-MM-dd-HH-mm-ss") + "." + instrumentationXml;
        //If we have an existing backup for the same 'last write time', don't back it up.
        if( !File.Exists( targetFile ) )
        {
          XmlTextWriter xtw = new XmlTextWriter(targetFile, utf8);
          xtw.Formatting = Formatting.Indented;
          instrumentationXmlDoc.CreateXmlDeclaration("1.0", null, null);
          instrumentationXmlDoc.Save(xtw);
          xtw.Close();
        }
      }
      catch (Exception e)
      {
        throw new Exception("error while saving " + targetFile + " : " + e.ToString(), e);
      }
    }

    /// <summary>
    /// Loads the backup file back to instrumentation xml, used in case PostInstall.exe crashed.
    /// </summary>
    /// <exception cref="Exception">In case any error in backup of instrumentation.xml.</exception>
    internal static void Restore()
    {
      try
      {
        // With no backup on disk, nothing happens and the in-memory document stays as it was.
        if (File.Exists(instrBackFileName))
        {
          // The backup overwrites the live file, then Load refreshes the cached document, root and
          // instances node so they match it.
          File.Copy(instrBackFileName, instrFileName, true);
          Load();
        }
      }
      catch (Exception e)
      {
        throw new Exception("error while restoring from " + instrBackFileName + " : " + e.ToString(), e);
      }
    }


    internal static void Save()
    {
      try
      {
        // File.GetAttributes throws if instrumentation.xml is missing; the catch wraps that with
        // the file name.
        FileAttributes fileAtr = File.GetAttributes(instrFileName);
        if ((fileAtr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
          fileAtr ^= FileAttributes.ReadOnly;
          File.SetAttributes(instrFileName, fileAtr);
        }
        // The live file is rewritten in place from the cached DOM, so Load must have run in this
        // process first.
        XmlTextWriter xtw = new XmlTextWriter(instrFileName, utf8);
        xtw.Formatting = Formatting.Indented;
        instrumentationXmlDoc.CreateXmlDeclaration("1.0", null, null);
        instrumentationXmlDoc.Save(xtw);
        xtw.Close();
      }
      catch (Exception e)
      {
        throw new Exception("error while saving " + instrFileName + " : " + e.ToString(), e);
      }
    }

    /// <summary>
    /// Creates an instance node with specified name and type. Use instrumentation.template.xml for creating
    /// the node for instrumentation.xml.
    /// </summary>
    /// <param name="instanceName">The name of the instance to create the instance node for.</param>
    /// <param name="processName">The process name.</param>
    /// <param name="instanceType">The type of instance: general/web/SQLServer.2005</param>
    /// <returns>The XML DOM element </returns>
    /// <exception cref="Exception">In case any error in accessing template file.</exception>
    internal static XmlElement AddInstance(string instanceName, string processName, string instanceType)
    {
		// Removes any entry with the same name, plus the template "dummy" entry, so the instance
		// is never listed twice after the append below.
		foreach(XmlNode node in instancesNode.SelectNodes("child::*"))
		{
			// Every child of "instances" must carry a name attribute, or this throws a
			// NullReferenceException.
			String nodeName = Convert.ToString(node.Attributes["name"].Value).Trim();
			if (nodeName.Equals(instanceName) || nodeName.Equals(dummyInstanceName))
			{
				instancesNode.RemoveChild(node);
			}
		}
      XmlNode newInstanceNode = null;
      try
      {
        XmlDocument instrTempDoc = new XmlDocument();
        instrTempDoc.Load(instrTemplateFileName);
        XmlElement instrTempXmlRootElement = instrTempDoc.DocumentElement;
        XmlNode instrTempInstancesNode = instrTempXmlRootElement.SelectSingleNode("instances");
        XmlNode instrTempInstanceNode = instrTempInstancesNode.SelectSingleNode("instance");
        // ImportNode with deep true copies the whole template instance into this document; a node
        // owned by the template document could not be appended here.
        newInstanceNode = instrumentationXmlDoc.ImportNode(instrTempInstanceNode, true);
      }
      catch (Exception e)
      {
        throw new Exception("error while reading " + instrTemplateFileName + " : " + e.ToString(), e);
      }

      XmlElement instanceElement = (XmlElement)newInstanceNode;
      instanceElement.SetAttribute("name", instanceName);

      // Only general instances list the process executable as a dll; SQL Server instances get the
      // TrackerSQL tracker; any other type gets the web class rules.
      if (instanceType.Equals(InstancesXml.TYPE_GENERAL))
      {
        XmlElement dllElement = instrumentationXmlDoc.CreateElement("dll");
        dllElement.SetAttribute("name", processName);
        XmlNode dllsNode = instanceElement.SelectSingleNode("dlls");
        dllsNode.AppendChild(dllElement);
      }
      else if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
      {
        instanceElement.SetAttribute("tracker", "TrackerSQL");
      }
      else
      {
        // Assumes the template instance has instrument/classes; a template without them throws
        // here, outside the try block.
        XmlNode instrumentNode = instanceElement.SelectSingleNode("instrument");
        XmlNode classesNode = instrumentNode.SelectSingleNode("classes");
        XmlDocument pageClassDoc = new XmlDocument();
        // Instruments every method called on System.Web.UI.Page and each call to get_IsPostBack.
        pageClassDoc.LoadXml(
          "<root><class><name>System.Web.UI.Page</name><called-method><methods><method><name>*</name></method></methods></called-method><all-calls-to-method><methods><method type=\"Other\"><name>get_IsPostBack</name></method></methods></all-calls-to-method></class></root>");
        XmlNode pageClassNode = pageClassDoc.DocumentElement.FirstChild;
        XmlElement pageClassElement = (XmlElement)instrumentationXmlDoc.ImportNode(pageClassNode, true);
        classesNode.AppendChild(pageClassElement);
        XmlDocument webServiceClassDoc = new XmlDocument();
        // Instruments every method called on System.Web.Services.WebService.
        webServiceClassDoc.LoadXml(
          "<root><class><name>System.Web.Services.WebService</name><called-method><methods><method><name>*</name></method></methods></called-method></class></root>");
        XmlNode webServiceClassNode = webServiceClassDoc.DocumentElement.FirstChild;
        XmlElement webServiceClassElement = (XmlElement)instrumentationXmlDoc.ImportNode(webServiceClassNode, true);
        classesNode.AppendChild(webServiceClassElement);
        XmlDocument startPagesClassDoc = new XmlDocument();
        // Matches Page_Load on any class, as the class name is the wildcard.
        startPagesClassDoc.LoadXml(
          "<root><class><name>*</name><called-method><methods><method type=\"Other\"><name>Page_Load</name></method></methods></called-method></class></root>");
        XmlNode startPagesClassNode = startPagesClassDoc.DocumentElement.FirstChild;
        XmlElement startPagesClassElement = (XmlElement)instrumentationXmlDoc.ImportNode(startPagesClassNode, true);
        classesNode.AppendChild(startPagesClassElement);
      }
      // Appended last, after all type-specific changes, so the new instance is always the last
      // child of "instances".
      instancesNode.AppendChild(newInstanceNode);
      return instanceElement;
    }

    internal static void DeleteInstance(string instanceName)
    {
		// Every entry with a matching trimmed name is removed; an unknown name leaves the file
		// unchanged.
		foreach(XmlNode node in instancesNode.SelectNodes("child::*"))
		{
			String nodeName = Convert.ToString(node.Attributes["name"].Value).Trim();
			if (nodeName.Equals(instanceName))
			{
				instancesNode.RemoveChild(node);
			}
		}
    }

    /// <summary>
    /// Validates the instrumentation.xml against its schema.
    /// </summary>
    /// <param name="errorMsg">out: will contains error message if any</param>
    /// <returns>0-SUCCESS, -1-FAIL</returns>
    internal static int Validate(ref string errorMsg)
    {
      // Checks the file on disk, so call Save first for in-memory changes to be validated.
      return CollectorLib.Validate(instrFileName, instrSchemaFileName, ref errorMsg);
    }

    /// <summary>
    /// Checks if all names of the instances (in instrumentation.xml) are defined in instances.xml.
    /// </summary>
    /// <param name="instancesHashtable">The set of instances names defined in instances.xml.</param>
    /// <param name="errorMsg">out: set to the name of the invalid instance name if such</param>
    /// <returns>0-SUCCESS, -1-FAIL</returns>
    internal static int CheckInstanceNames(System.Collections.Hashtable instancesHashtable, ref string errorMsg)
    {
      int result = 0;
		String nodeName;

		// Every instance is checked, so errorMsg names only the last undefined instance found.
		foreach(XmlNode node in instancesNode.SelectNodes("child::*"))
		{
			nodeName = Convert.ToString(node.Attributes["name"].Value).Trim();
      if (!instancesHashtable.ContainsKey(nodeName))
      {
        errorMsg = "Instance " + nodeName + " is not defined in instances.xml";
        result = -1;
      }
    }
      return result;
    }
  }
}
