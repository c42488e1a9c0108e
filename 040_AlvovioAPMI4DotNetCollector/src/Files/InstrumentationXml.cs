using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// Instrumentation XML file information provider
	/// </summary>
	internal sealed class InstrumentationXml
	{
		#region members

		// configuration files directory
		static readonly string configFilePath			= @"products\dotnet\config";
		/// <summary>
		/// Paths here are relative, so they resolve against the process working directory, not
		/// against the I3 root folder.
		/// </summary>
		internal static string ConfigFilePath			{ get { return configFilePath; } }

		// template files directory
		static readonly string utilsTemplatesFilePath	= @"products\dotnet\utils\templates";
		internal static string UtilsTemplateFilePath	{ get { return utilsTemplatesFilePath; } }

		// configuration backup files directory
		static readonly string configBackupFilePath		= @"products\dotnet\config\backup";
		internal static string BackupFilePath			{ get { return configBackupFilePath; } }
		
		// instrumentation.xml File Name
		static readonly string instrumentationXml		= @"instrumentation.xml";
			
		// instrumentation.xml Full File Path
		static string instrFileName						= configFilePath + @"\" + instrumentationXml;
		/// <summary>
		/// Settable so callers can point Load, Save, Validate and TimeStampedBackup at another
		/// file; the backup, schema and template paths stay fixed.
		/// </summary>
		internal static string InstrFileName			{ get { return instrFileName; } set { instrFileName = value; } }

		// instrumentation.xml Full Template File Path
		static string instrTemplateFileName				= utilsTemplatesFilePath + @"\instrumentation.template.xml";
		internal static string InstrTemplateFileName	{ get { return instrTemplateFileName; } }

		// instrumentation.xml.bak File Name
		static readonly string instrBackFileName		= configFilePath + @"\instrumentation.xml.bak";
		internal static string InstrBackFileName		{ get { return instrBackFileName; } }

		// instrumentation.xml Schema File Name
		static readonly string instrSchemaFileName		= configFilePath + @"\instrumentation.xsd";
		internal static string InstrSchemaFileName		{ get { return instrSchemaFileName; } }

		// dummy instance name
		static readonly string dummyInstanceName		= "dummy";

		// XML objects
		static XmlDocument instrumentationXmlDoc 		= null;
		internal static XmlDocument InstrumentationXmlDoc{ get { return instrumentationXmlDoc; } }

		/// <summary>
		/// Cached by Load; every other member reads these fields, so Load must run first or they
		/// throw on a null document or node.
		/// </summary>
		static XmlElement instrXmlRootElement			= null;
		static XmlNode instancesNode 					= null;
		internal static XmlNode InstancesNode			{ get { return instancesNode; } }

		// encoding UTF8 with no BOM
		static readonly UTF8Encoding utf8 				= new UTF8Encoding (false);
		#endregion

		/// <summary>
		/// Loads instrumentation.xml into the xmlDoc structure.
		/// </summary>
		/// <returns>Document object model representing the entire instrumentation.xml file.</returns>
		/// <exception cref="Exception">Indicates that an error has occured in the XML file. In this event, the XML file must be fixed</exception>
		internal static XmlElement Load()
		{
			// A missing file, malformed XML or a root with no "instances" child makes this throw;
			// the message embeds the full inner exception text.
			try
			{
				instrumentationXmlDoc = new XmlDocument ();
				instrumentationXmlDoc.Load (instrFileName);
				instrXmlRootElement = instrumentationXmlDoc.DocumentElement;
				// SelectSingleNode returns null when there is no "instances" child; that null is
				// kept and later instance operations throw on it.
				instancesNode = instrXmlRootElement.SelectSingleNode("instances");
				return instrXmlRootElement;
			}
			catch (Exception e)
			{
				throw new Exception("error while reading " + instrFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Backup instrumentation.xml.
		/// </summary>
		/// <exception cref="Exception">Indicates that an error has occured while writing the backup file</exception>
		internal static void Backup()
		{
			try
			{
				FileAttributes fa;
				// The writer cannot open a read-only file, so the flag is cleared first; it is not
				// set back after writing.
				if(File.Exists(instrBackFileName))
				{
					fa = File.GetAttributes(instrBackFileName);
					if((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						// XOR only clears the bit here because the check above proved it is set.
						fa ^= FileAttributes.ReadOnly;
						File.SetAttributes(instrBackFileName, fa);
					}
				}

				XmlTextWriter xtw = new XmlTextWriter(instrBackFileName, utf8);
				xtw.Formatting = Formatting.Indented;

				// The returned declaration is never inserted into the document, so this call
				// changes nothing in the output.
				instrumentationXmlDoc.CreateXmlDeclaration("1.0", null, null);
				instrumentationXmlDoc.Save(xtw);
				// The writer is closed only on success; if Save throws, the file handle stays open
				// until the writer is finalized.
				xtw.Close();
			}
			catch (Exception e)
			{
				throw new Exception("error while saving " + instrBackFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Timestamped backup of instrumentation.xml.
		/// </summary>
		/// <exception cref="Exception">Indicates that an error has occured while writing the backup file</exception>
		internal static void TimeStampedBackup()
		{
			// Placeholder so the error message still names something if the failure happens before
			// the file name is built.
			string timeStampedBackupFile = "undefined";

			try
			{
				if(!Directory.Exists(BackupFilePath))
				{
					Directory.CreateDirectory(BackupFilePath);
				}

				// write a timestamped backup file according to instrumentation.xml last write time
				DateTime lastWriteTS = File.GetLastWriteTime(instrFileName);
				// The name comes from the live file's last write time, for example
				// "backup_2024-03-05-14-07-09.instrumentation.xml", but the content written is the
				// in-memory document.
				timeStampedBackupFile = BackupFilePath + @"\backup_" + lastWriteTS.ToString("yyyy-MM-dd-HH-mm-ss") + "." + instrumentationXml;

				// At most one backup per last-write second; an existing file with that stamp is
				// never overwritten.
				if (!File.Exists(timeStampedBackupFile))
				{
					XmlTextWriter xtw = new XmlTextWriter(timeStampedBackupFile, utf8);
					xtw.Formatting = Formatting.Indented;

					instrumentationXmlDoc.CreateXmlDeclaration("1.0", null, null);
					instrumentationXmlDoc.Save(xtw);
					xtw.Close();			
				}
			}
			catch (Exception e)
			{
				throw new Exception("error while saving " + timeStampedBackupFile + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Restore instrumentation.xml from backup file.
		/// </summary>
		/// <exception cref="Exception">Indicates that an error has occured while restoring the XML file</exception>
		internal static void Restore()
		{
			try
			{			
				if (File.Exists(instrBackFileName))
				{
					// Overwrites the live file with the backup and reloads, so the cached
					// document, root and instances node all reflect the restored content.
					File.Copy(instrBackFileName, instrFileName, true);
					Load();
				}
			}
			catch (Exception e)
			{
				throw new Exception("error while restoring from " + instrBackFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Saves the document object model to instrumentation.xml.
		/// </summary>
		/// <exception cref="Exception">Indicates that an error has occured in the output file. In this event, the performance configuration procedure should be re-run</exception>
		internal static void Save()
		{
			try
			{
				// Unlike Backup, the file must already exist; GetAttributes throws when it does
				// not.
				FileAttributes fa = File.GetAttributes(instrFileName);
				if((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					fa ^= FileAttributes.ReadOnly;
					File.SetAttributes(instrFileName, fa);
				}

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
		/// Add an instance in instrumentation.xml and return it.
		/// </summary>
		/// <returns>The added node</returns>
		internal static XmlElement AddInstance(string instanceName, string processName, string instanceType)
		{
			// remove current instance if such exists, or dummy instance (if this is the first time instrumentation.xml is being updated after installation)
			foreach(XmlNode currInstanceNode in instancesNode.SelectNodes("child::*"))
			{
				// Every child element of "instances" must carry a "name" attribute, or
				// Attributes["name"] is null and this throws.
				string currInstanceName = Convert.ToString(currInstanceNode.Attributes["name"].Value).Trim();
				// Dropping "dummy" too means the placeholder instance disappears the first time
				// any real instance is added. SelectNodes returns a snapshot, so removing while
				// iterating is allowed.
				if(currInstanceName.Equals(instanceName) || currInstanceName.Equals(dummyInstanceName))
				{
					// Existing entries are removed before the template is read, so a template
					// failure below leaves the document without the old instance.
					instancesNode.RemoveChild(currInstanceNode);
				}
			}
		
			XmlElement currInstanceElement = null;		

			try
			{
				XmlDocument instrTemplateDoc = new XmlDocument ();
				instrTemplateDoc.Load (instrTemplateFileName);
				XmlElement instrTemplateRootElement = instrTemplateDoc.DocumentElement;
				XmlNode instancesTemplateNode = instrTemplateRootElement.SelectSingleNode("instances");
				XmlNode instanceTemplateNode = instancesTemplateNode.SelectSingleNode("instance");
				// ImportNode is required because a node from the template document cannot be
				// appended to another document directly. The template must contain
				// instances/instance.
				currInstanceElement = (XmlElement)instrumentationXmlDoc.ImportNode(instanceTemplateNode, true);
			}
			catch (Exception e)
			{
				throw new Exception("error while reading " + instrTemplateFileName + " : " + e.ToString(), e);
			}
		
			//set instance name
			currInstanceElement.SetAttribute("name",instanceName);
			
			//prepare instance definition
			if(instanceType.Equals(InstancesXml.TYPE_GENERAL))
			{
				XmlElement dllProcessElement = instrumentationXmlDoc.CreateElement("dll");
				dllProcessElement.SetAttribute("name",processName);
				// Assumes the template instance has a "dlls" child; without one, dlls is null and
				// AppendChild throws.
				XmlNode dlls = currInstanceElement.SelectSingleNode("dlls");
				dlls.AppendChild(dllProcessElement);
			}
			else if(instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
			{
				currInstanceElement.SetAttribute("tracker","TrackerSQL");
			}
			else 
			{
				// The fallback branch covers every other type and assumes the template has
				// instrument/classes.
				XmlNode instrument = currInstanceElement.SelectSingleNode("instrument");
				XmlNode classes = instrument.SelectSingleNode("classes");

				// Page_Load
				XmlDocument pageLoadTemplateDoc = new XmlDocument ();
				pageLoadTemplateDoc.LoadXml ("<root><class><name>System.Web.UI.Page</name><called-method><methods><method><name>*</name></method></methods></called-method><all-calls-to-method><methods><method type=\"Other\"><name>get_IsPostBack</name></method></methods></all-calls-to-method></class></root>");
				XmlElement pageLoadTemplateRootElement = pageLoadTemplateDoc.DocumentElement;
				XmlNode pageLoadTemplateNode = pageLoadTemplateDoc.DocumentElement.FirstChild;
				// Only the single class child of the wrapper root is imported; the root exists
				// just so the fragment parses as a document.
				XmlElement pageLoadNewElement = (XmlElement)instrumentationXmlDoc.ImportNode(pageLoadTemplateNode, true);
				classes.AppendChild(pageLoadNewElement);

				// Process service calls
				XmlDocument webServiceTemplateDoc = new XmlDocument ();
				webServiceTemplateDoc.LoadXml ("<root><class><name>System.Web.Services.WebService</name><called-method><methods><method><name>*</name></method></methods></called-method></class></root>");
				XmlElement webServiceTemplateRootElement = webServiceTemplateDoc.DocumentElement;
				XmlNode webServiceTemplateNode = webServiceTemplateDoc.DocumentElement.FirstChild;
				XmlElement webServicesNewElement = (XmlElement)instrumentationXmlDoc.ImportNode(webServiceTemplateNode, true);
				classes.AppendChild(webServicesNewElement);

				// Page_Load of any class
				XmlDocument appOnStartTemplateDoc = new XmlDocument ();
				appOnStartTemplateDoc.LoadXml ("<root><class><name>*</name><called-method><methods><method type=\"Other\"><name>Page_Load</name></method></methods></called-method></class></root>");
				XmlElement appOnStartTemplateRootElement = appOnStartTemplateDoc.DocumentElement;
				XmlNode appOnStartTemplateNode = appOnStartTemplateDoc.DocumentElement.FirstChild;
				XmlElement appOnStartNewElement = (XmlElement)instrumentationXmlDoc.ImportNode(appOnStartTemplateNode, true);
				classes.AppendChild(appOnStartNewElement);
			}
		
			// The new instance always goes last, whatever position the replaced one held.
			instancesNode.AppendChild(currInstanceElement);
		
			return currInstanceElement;
		}

 
		/// <summary>
		/// Delete a specific instance from instrumentation.xml
		/// </summary>
		internal static void DeleteInstance(string instanceName)
		{
			// Removes every child with a matching trimmed name, so duplicates are all removed; no
			// match leaves the document unchanged.
			foreach(XmlNode currInstanceNode in instancesNode.SelectNodes("child::*"))
			{
				string currInstanceName = Convert.ToString(currInstanceNode.Attributes["name"].Value).Trim();
				if(currInstanceName.Equals(instanceName))
				{
					instancesNode.RemoveChild(currInstanceNode);
				}
			}
		}

		/// <summary>
		/// Validates instrumentation.xml against instrumentation.xsd
		/// </summary>
		internal static int Validate(ref string errorMsg)
		{
			return Utils.CollectorLib.Validate(instrFileName, instrSchemaFileName, ref errorMsg);
		}

		/// <summary>
		/// Check that all instrumentation.xml instances exist in instances.xml file 
		/// </summary>
		internal static int CheckInstanceNames(Hashtable instancesHashtable, ref string errorMsg)
		{
			// On several undefined names, errorMsg holds only the last one found; the result is 0
			// when all names are found, otherwise -1.
			int retVal = 0;

			foreach(XmlNode currInstanceNode in instancesNode.SelectNodes("child::*"))
			{
				string currInstanceName = Convert.ToString(currInstanceNode.Attributes["name"].Value).Trim();
				// The comparison uses the trimmed attribute value, so the table keys must be
				// trimmed names with the same case.
				if(!instancesHashtable.ContainsKey(currInstanceName))
				{
					errorMsg = "Instance " + currInstanceName + " is not defined in instances.xml";
					retVal = -1; 
				}
			}

			return retVal;

		}	
	}
}
