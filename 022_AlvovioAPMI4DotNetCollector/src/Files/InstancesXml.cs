/*
 * Keeps the instances.xml configuration in memory as static state: the parsed XmlDocument, its
 * list of instance elements, and three lookup tables built from it. Init sets the root directory
 * on which every file path is built. Load reads the file below that root, fills tables keyed by
 * instance name, by path plus process name and by process name, and sets the all-disabled and w3wp
 * web flags. AddInstance and DeleteInstance change only the in-memory document; nothing reaches
 * disk until Save, and the tables are not rebuilt until Load runs again. Validate checks a file on
 * disk against instances.xsd in the config folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Diagnostics;
using Alvovio.APM.I4DotNet.Collector.Utils;


namespace Alvovio.APM.I4DotNet.Collector.Files
{
	internal sealed class InstancesXml
	{
		/// <summary>
		/// All strings are empty, id is 0 and enabled is false, which differs from the per-node
		/// defaults in Load (trigger profiling, enabled true).
		/// </summary>
		internal static readonly InstancesXml.instanceData emptyInstanceData = new InstancesXml.instanceData("",0,"","","","",false,"","","");

		private static readonly String typeWeb = "web";
		internal static String TYPE_WEB
		{
			get
			{
				return typeWeb;
			}
		}

		private static readonly String typeGeneral = "general";
		internal static String TYPE_GENERAL
		{
			get
			{
				return typeGeneral;
			}
		}

		private static readonly String typeSqlServer = "sql-server";
		internal static String TYPE_SQL_SERVER
		{
			get
			{
				return typeSqlServer;
			}
		}

		private static readonly String configFilePath = "products\\dotnet\\config";
		internal static String ConfigFilePath
		{
			get
			{
				return configFilePath;
			}
		}

		private static readonly String w3wpExe = "w3wp.exe";
		private static readonly String utilsTemplatesFilePath = "products\\dotnet\\utils\\templates";
		internal static String UtilsTemplateFilePath
		{
			get
			{
				return utilsTemplatesFilePath;
			}
		}

		/// <summary>
		/// Relative to I3Root. GetInstancesFilePath joins the two with the platform separator, so a
		/// root of C:\i3 gives C:\i3\products\dotnet\config\instances.xml.
		/// </summary>
		private static readonly String instancesFileName = configFilePath + "\\instances.xml";
		internal static String InstancesFileName
		{
			get
			{
				return instancesFileName;
			}
		}

		private static readonly String instancesTemplateFileName = utilsTemplatesFilePath + "\\instances.template.xml";
		internal static String InstancesTemplateFileName
		{
			get
			{
				return instancesTemplateFileName;
			}
		}


		private static readonly String instancesSchemaFileName = configFilePath + "\\instances.xsd";
		internal static String InstancesSchemaFileName
		{
			get
			{
				return instancesSchemaFileName;
			}
		}

		private static readonly String instancesRestoredFileName = configFilePath + "\\instances.restored.xml";
		internal static String InstancesRestoredFileName
		{
			get
			{
				return instancesRestoredFileName;
			}
		}

		/// <summary>
		/// Keyed by the trimmed instance name; the first element with a given name wins.
		/// </summary>
		private static readonly Hashtable instancesHash = new Hashtable();
		internal static Hashtable InstancesHash
		{
			get
			{
				return instancesHash;
			}
		}

		/// <summary>
		/// Keyed by the path, which carries a trailing backslash, joined directly to the process
		/// name, as in C:\app\w3wp.exe; the first entry wins.
		/// </summary>
		private static readonly Hashtable processesHash = new Hashtable();
		internal static Hashtable ProcessesHash
		{
			get
			{
				return processesHash;
			}
		}

		/// <summary>
		/// Keyed by the process name alone; the first entry wins.
		/// </summary>
		private static readonly Hashtable exeNameHash = new Hashtable();
		internal static Hashtable ExeNameHash
		{
			get
			{
				return exeNameHash;
			}
		}

		/// <summary>
		/// UTF8Encoding(false) writes no byte-order mark.
		/// </summary>
		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

		private static XmlDocument instancesXmlDoc = null;
		internal static XmlDocument InstancesXmlDoc
		{
			get
			{
				return instancesXmlDoc;
			}
		}

		private static XmlElement instancesXmlRootElement = null;
		private static XmlNodeList instancesXmlNodeList = null;
		internal static XmlNodeList InstancesXmlNodeList
		{
			get
			{
				return instancesXmlNodeList;
			}
		}

		/// <summary>
		/// Starts true and stays true when the file holds no valid entries.
		/// </summary>
		private static bool allInstancesDisabled = true;
		internal static bool AllInstancesDisabled
		{
			get
			{
				return allInstancesDisabled;
			}
		}

		/// <summary>
		/// Load sets this only when the first entry for w3wp.exe has type web, and Load never sets
		/// it back to false.
		/// </summary>
		private static bool iis6Installed = false;
		internal static bool IIS6Installed
		{
			get
			{
				return iis6Installed;
			}
		}

		/// <summary>
		/// Resolves against the current directory until Init replaces it.
		/// </summary>
		private static String I3Root = ".";

		///<summary>Information about an iXact instance</summary>
		internal struct instanceData
		{
			internal String name;
			internal int    id;
			internal String exeName;
			internal String type;
			internal String path;
			internal String trigger;
			internal bool   enabled;
			internal String availProcess;
			internal String perfName;
			internal String parameter;

			public override string ToString()
			{
				return "Name="+name+
					", id="+id+
					", exeName="+exeName+
					", type="+type+
					", path="+path+
					", trigger="+trigger+
					", enabled="+enabled+
					" availProcess="+availProcess+
					" perfName="+perfName;
			}

			internal instanceData(String name, int id, String exeName, String type, String path, String trigger, 
				bool enabled, String availProcess, String perfName, String parameter)
			{
				this.name = name;
				this.id   = id;
				this.exeName = exeName;
				this.type = type;
				this.path = path;
				this.trigger = trigger;
				this.enabled = enabled;
				this.availProcess = availProcess;
				this.perfName = perfName;
				this.parameter = parameter;
			}
		}

		internal InstancesXml()
		{
		}

		///<summary>Sets the current path to I3ROOT</summary>
		internal static void Init(String newI3root)
		{
			lock(I3Root)
			{
				// Must run before Load, Save or Validate so that their paths resolve under the
				// intended root.
				I3Root = newI3root;
			}
		}

		///<summary>Gets the fully qualified path of the file instances.xml</summary>
		private static String GetInstancesFilePath()
		{
			return I3Root + Path.DirectorySeparatorChar + InstancesFileName;
		}

		///<summary>Re-reads the instance nodes from the document into the cached list</summary>
		private static void RefreshInstancesNodeList()
		{
			// Selecting again picks up elements added or removed since Load.
			instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");
			// Reading Count evaluates the whole list now, so removals while iterating do not change it.
			int evaluated = instancesXmlNodeList.Count;
		}

		///<summary>Loads the file instances.xml to memory</summary>
		internal static void Load()
		{
			try
			{
				String instancesFilePath = GetInstancesFilePath();
				// A missing file returns early without clearing the tables or the document, so the
				// earlier contents stay in place.
				if (!File.Exists(instancesFilePath))
				{
					Console.Error.WriteLine("File " + instancesFilePath +" does not exists");
					return;
				}

				instancesXmlDoc = new XmlDocument();
				instancesXmlDoc.PreserveWhitespace = true; // Saves prety print
				instancesXmlDoc.Load(instancesFilePath);

				instancesXmlRootElement = instancesXmlDoc.DocumentElement;
				instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");

				instanceData newInstance;

				// The tables are emptied only after the new document has loaded, so a parse error
				// leaves the previous tables intact.
				instancesHash.Clear();
				processesHash.Clear();
				exeNameHash.Clear();

				allInstancesDisabled = true;

				foreach(XmlNode node in instancesXmlNodeList)
				{
					// newInstance is a struct reused for every node, so each field is reset here;
					// each Hashtable.Add boxes a copy, which keeps the stored entries independent.
					newInstance.name = "";
					newInstance.id = 0;
					newInstance.exeName = "";
					newInstance.type = "";
					newInstance.path = "";
					newInstance.trigger = "profiling";
					newInstance.enabled = true;
					newInstance.availProcess = "";
					newInstance.perfName = "";
					newInstance.parameter = "";

					// iterate thru all instance nodes

					if (node.Attributes["name"] != null &&
						node.Attributes["id"] != null &&
						node.Attributes["process"] != null)
					{
						newInstance.name = Convert.ToString(node.Attributes["name"].Value).Trim();

						// A non-numeric id throws FormatException; the outer catch logs and
						// rethrows it with the tables only partly filled.
						newInstance.id = Convert.ToInt32(node.Attributes["id"].Value);

						newInstance.exeName = Convert.ToString(node.Attributes["process"].Value).Trim();
						if (node.Attributes["path"] != null)
						{
							newInstance.path = Convert.ToString(node.Attributes["path"].Value).Trim();
							// A non-empty path gains a trailing backslash, so C:\app becomes
							// C:\app\ and path plus exeName forms a full file path.
							if (!newInstance.path.Equals("") && !newInstance.path.EndsWith("\\"))
								newInstance.path += "\\";
						}
						if (node.Attributes["trigger"] != null)
						{
							newInstance.trigger = Convert.ToString(node.Attributes["trigger"].Value).Trim();
						}
						if (node.Attributes["avail-process"] != null)
						{
							newInstance.availProcess = Convert.ToString(node.Attributes["avail-process"].Value).Trim();
						}
						if (node.Attributes["perf-instance-name"] != null)
						{
							newInstance.perfName = Convert.ToString(node.Attributes["perf-instance-name"].Value).Trim();
						}
						if (node.Attributes["parameter"] != null)
						{
							newInstance.parameter = Convert.ToString(node.Attributes["parameter"].Value).Trim();
						}

						if (node.Attributes["type"] != null)
						{
							newInstance.type = Convert.ToString(node.Attributes["type"].Value).Trim();
						}

						if (node.Attributes["enabled"] != null)
						{
							String e = Convert.ToString(node.Attributes["enabled"].Value).Trim();
							// Only the exact, case-sensitive text false disables an entry; False
							// or 0 leave it enabled.
							newInstance.enabled = !e.Equals("false");
						}

						// If new instance disabled too, we don't change the flag
						allInstancesDisabled = allInstancesDisabled && !newInstance.enabled;

						// A duplicate name is kept out of instancesHash, but it has already
						// counted toward allInstancesDisabled and can still enter the other two
						// tables.
						if (instancesHash.ContainsKey(newInstance.name))
						{
							Console.Error.WriteLine("Duplicate entry "+newInstance.name+" found in "+
								GetInstancesFilePath()+", ignoring this line");
						}
						else    
							instancesHash.Add(newInstance.name, newInstance);

						// Repetition of Instance Name is not allowed. Path + Process name is used as key in Instance creation.
						// Hence repetion of path + Process name is not allowed.
						if (!processesHash.ContainsKey(newInstance.path + newInstance.exeName))
						{
							processesHash.Add(newInstance.path + newInstance.exeName, newInstance);
						}
						if (!exeNameHash.ContainsKey(newInstance.exeName))
						{
							exeNameHash.Add(newInstance.exeName, newInstance);
							// Checked only when a process name is first added, so the flag depends
							// on the earliest w3wp.exe entry.
							if (newInstance.exeName.Equals(w3wpExe) && newInstance.type.Equals(TYPE_WEB))
								iis6Installed = true;
						}
					}
					else
						Console.Error.WriteLine("Illegal entry "+node.InnerText+", ignoring this line");
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + e.ToString());
				// Errors are written to stderr and then rethrown to the caller.
				throw;
			}
		}

		
		///<summary>Saves the instances.xml to disk. Before that, it makes the file writable (if it is <br>
		///readonly) without saving the readonly attribute permenetly.</summary>
		internal static void Save()
		{
			String filePath = GetInstancesFilePath();

			try
			{
				// Remove readonly attribute if exists
				FileAttributes fa = File.GetAttributes(filePath);
				// XOR clears the bit because it was just tested as set, and other attributes are
				// kept. A missing file makes GetAttributes throw, which is logged and rethrown.
				if ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					fa ^= FileAttributes.ReadOnly;
					File.SetAttributes(filePath, fa);
				}

				XmlTextWriter temp= new XmlTextWriter(filePath, utf8);
				temp.Formatting = Formatting.Indented;
				instancesXmlDoc.CreateXmlDeclaration("1.0",null,null);
				instancesXmlDoc.Save(temp);
				temp.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("error while saving "+filePath+" : " + e.ToString());
				throw;
			}
		}
		
		internal static string GetAttributeValue(System.Xml.XmlNode instance, String attrName)
		{
			System.Xml.XmlAttribute attr = instance.Attributes[attrName];
			if (attr == null)
			{
				// A missing attribute reads as an empty string, so callers can compare the result
				// without null checks.
				return "";
			}
			return attr.Value;
		}

		// Validate that parameter does not overlap other IIS Instance's parameter.
		// Either the current param, or the instance param has to be empty
		internal static Boolean IsValidParameter(String type, String parameter, String instParameter)
		{
			Boolean valid = true;
			// Returns true only for type web with both parameters non-empty and different ignoring
			// case. For example, web with site1 and site2 gives true, while web with site1 and an
			// empty value, or any non-web type, gives false.
			if (type != typeWeb)
				valid = false;
			else
			{
				if ((instParameter.Equals("")) || (parameter.Equals("")) || (instParameter.ToLower().Equals(parameter.ToLower())))
					valid = false;
			}
			return valid;
		}

		///<summary>Adss an instance to instances.xml</summary>
		internal static void AddInstance(String instanceName, String instanceId,
			String processName, String path, String instanceType, bool enabled)
		{
			AddInstance(instanceName, instanceId, processName, path, instanceType, "", enabled);
		}

		///<summary>Adss an instance to instances.xml</summary>
		internal static void AddInstance(String instanceName, String instanceId,
			String processName, String path, String instanceType, String parameter, bool enabled)
		{
			// Selecting again lets the loop see elements appended by earlier calls, and the fixed
			// list is not disturbed by removals inside the loop.
			RefreshInstancesNodeList();
			// first validate you are not overlaping with other IIS Instances
			foreach (XmlNode node in instancesXmlNodeList)
			{
				// Every instance element must carry a name attribute, because its value is read
				// with no null check.
				String inst_name = Convert.ToString(node.Attributes["name"].Value).Trim();
				if (inst_name.Equals(instanceName))
				{
					// An element with the same name is removed so that the new one replaces it.
					// The removal happens in memory before later nodes are checked, so a throw
					// further on leaves that element removed.
					instancesXmlDoc.DocumentElement.RemoveChild(node);
				}
				else
				{
					String inst_process = GetAttributeValue(node, "process");
					String inst_path = GetAttributeValue(node, "path");
					String inst_parameter = GetAttributeValue(node, "parameter");
					// The same path and process, compared ignoring case, are allowed only when
					// IsValidParameter holds for the new type. Adding w3wp.exe as type web with
					// parameter site2 beside an existing site1 passes, while an empty parameter
					// throws.
					if (inst_path.ToLower() == path.ToLower() &&
						!IsValidParameter(instanceType, parameter, inst_parameter) &&
						inst_process.ToLower() == processName.ToLower())
					{
						throw new Exception("The instance with path: '" + inst_path + "' parameter: '" + inst_parameter + "' and process name: '" + inst_process + "' and type: '" + instanceType + "' elready exists. It means you have already defined an instance that monitors all IIS sights");
					}
				}
			}

			// Empty path and parameter are left out as attributes, which Load reads back as empty
			// strings; the new element goes at the end of the root.
			XmlElement instanceNode = instancesXmlDoc.CreateElement("instance");
			instanceNode.SetAttribute("name", instanceName);
			instanceNode.SetAttribute("id", instanceId);
			instanceNode.SetAttribute("process", processName);
			if(!path.Equals(""))
				instanceNode.SetAttribute("path", path);
			instanceNode.SetAttribute("type", instanceType);
			if(!parameter.Equals(""))
				instanceNode.SetAttribute("parameter", parameter);
			instanceNode.SetAttribute("enabled", (enabled?"true":"false"));
			instancesXmlDoc.DocumentElement.AppendChild(instanceNode);
		}

		///<summary>Deletes an instance </summary>
		internal static void DeleteInstance(String instanceName)
		{
			RefreshInstancesNodeList();
			foreach(XmlNode node in instancesXmlNodeList)	// remove all 
			{
				// Names are compared after trimming and case-sensitively, and every matching
				// element is removed, not only the first.
				String inst_name = Convert.ToString(node.Attributes["name"].Value).Trim();

				if (inst_name.Equals(instanceName))
					instancesXmlDoc.DocumentElement.RemoveChild(node);
			}
		}

		///<summary>Validated the given instances file with instances.xsd </summary>
		internal static int Validate(String instFileName, ref	 String errorMsg)
		{
			// The schema path is built from I3Root in the same way as the instances file path.
			return CollectorLib.Validate(instFileName, I3Root + Path.DirectorySeparatorChar + InstancesSchemaFileName, ref errorMsg);
		}
		
		///<summary>Validates instances.xml with instances.xsd before saving it </summary>
		internal static int Validate(ref String errorMsg)
		{
			// Checks the file on disk, so edits made by AddInstance or DeleteInstance are covered
			// only after Save.
			return InstancesXml.Validate(GetInstancesFilePath(), ref errorMsg);
		}
	}
}
