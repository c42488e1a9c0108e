/*
 * Reads the instances XML file under a configurable root into three lookup tables: by instance
 * name, by path plus executable, and by executable alone. It also edits that loaded document to
 * add or remove instance elements, writes it back, and checks a file against the schema. Init sets
 * the root before any path is built, and Load must succeed before AddInstance, DeleteInstance or
 * Save, because those use the document Load creates. Edits change only the XmlDocument, so the
 * tables reflect the file as of the last Load, and a change reaches disk only when Save runs. All
 * fields are static and shared by every caller.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	internal sealed class InstancesXml
	{

		#region instanceData structure

		/// <summary>
		/// One parsed instance entry. Load fills one value per valid element and stores it in the
		/// tables as a boxed value, so changing a copy taken out of a table does not change the
		/// stored entry.
		/// </summary>
		internal struct instanceData
		{
			internal string name;
			internal int id;
			internal string exeName;
			internal string type;
			internal string path;
			internal string trigger;
			internal bool enabled;
			internal string availProcess;
			internal string perfName;
			internal string parameter;

			public override string ToString()
			{
				return "Name=" + name + ", id=" + id + ", exeName=" + exeName + ", type=" +  type + ", path=" + 
						path + ", trigger=" + trigger + ", enabled=" + enabled + " availProcess=" + availProcess + 
						" perfName=" +perfName;
			}
	
			internal instanceData(string name, int id, string exeName, string type, string path, string trigger, 
									bool enabled,string availProcess, string perfName, string parameter)
			{
				this.name = name;
				this.id = id;
				this.exeName = exeName;
				this.type = type;
				this.path = path;
				this.trigger = trigger;
				this.enabled = enabled;
				this.availProcess = availProcess;
				this.perfName = perfName;
				this.parameter = parameter;
			}
		} // end of instanceData structure

		#endregion

		#region variable

		/// <summary>
		/// Empty strings, a zero id and enabled false, usable where an instanceData value is needed
		/// but no entry exists.
		/// </summary>
		internal static readonly instanceData emptyInstanceData = new instanceData("", 0, "", "", "", "", false, "", "", "");

		private static readonly string typeWeb = "web";
		private static readonly string typeGeneral = "general";
		private static readonly string typeSqlServer = "sql-server";
		/// <summary>
		/// The paths below are relative; GetInstancesFilePath and Validate prefix them with the
		/// root set by Init.
		/// </summary>
		private static readonly string configFilePath = @"products\dotnet\config";
		private static readonly string w3wpExe = "w3wp.exe";
		private static readonly string utilsTemplatesFilePath = @"products\dotnet\utils\templates";
		private static readonly string instancesFileName = configFilePath + @"\instances.xml";
		private static readonly string instancesTemplateFileName = utilsTemplatesFilePath + @"\instances.template.xml";
		private static readonly string instancesSchemaFileName = configFilePath + @"\instances.xsd";
		private static readonly string instancesRestoredFileName = configFilePath + @"\instances.restored.xml";

		// hash of instances <String name, instanceData data>
		private static readonly Hashtable instancesHash = new Hashtable();

		// hash of instances <String procrss,instanceData data>
		private static readonly Hashtable processesHash = new Hashtable();

		// hash for all <String exeName, instanceData data>
		private static readonly Hashtable exeNameHash = new Hashtable();

		/// <summary>
		/// Passing false means Save writes UTF-8 without a byte order mark.
		/// </summary>
		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

		// document
		private static XmlDocument instancesXmlDoc = null;

		// root element 
		private static XmlElement instancesXmlRootElement  = null;

		// XmlNodeList with all childs if the root element
		private static XmlNodeList instancesXmlNodeList = null;

		/// <summary>
		/// Starts true and is ANDed with each valid entry's negated enabled flag in Load, so it
		/// stays true only if every valid entry is disabled; a file with no valid entries also
		/// leaves it true.
		/// </summary>
		private static bool allInstancesDisabled = true;
		/// <summary>
		/// Set only in Load and never reset there, so once true it stays true for the life of the
		/// process.
		/// </summary>
		private static bool iis6Installed = false;

		/// <summary>
		/// The default "." makes every file path relative to the current directory until Init
		/// replaces it.
		/// </summary>
		private static string I3Root = ".";

		#endregion

		#region property

		internal static string TYPE_WEB
		{
			get
			{
				return typeWeb;
			}
		}

		internal static string TYPE_GENERAL
		{
			get
			{
				return typeGeneral;
			}
		}

		internal static string TYPE_SQL_SERVER
		{
			get
			{
				return typeSqlServer;
			}
		}

		internal static string ConfigFilePath
		{
			get
			{
				return configFilePath;
			}
		}

		internal static string UtilsTemplateFilePath
		{
			get
			{
				return utilsTemplatesFilePath;
			}
		}

		internal static string InstancesFileName
		{
			get
			{
				return instancesFileName;
			}
		}

		internal static string InstancesTemplateFileName
		{
			get
			{
				return instancesTemplateFileName;
			}
		}

		internal static string InstancesSchemaFileName
		{
			get
			{
				return instancesSchemaFileName;
			}
		}

		internal static string InstancesRestoredFileName
		{
			get
			{
				return instancesRestoredFileName;
			}
		}
		
		/// <summary>
		/// These return the live tables, not copies, so a caller that changes one changes what
		/// every other reader sees.
		/// </summary>
		internal static Hashtable InstancesHash
		{
			get
			{
				return instancesHash;
			}
		}	

		internal static Hashtable ProcessesHash
		{
			get
			{
				return processesHash;
			}
		}	

		internal static Hashtable ExeNameHash
		{
			get
			{
				return exeNameHash;
			}
		}	

		internal static XmlDocument InstancesXmlDoc
		{
			get
			{
				return instancesXmlDoc;
			}
		}

		internal static XmlNodeList InstancesXmlNodeList
		{
			get
			{
				return instancesXmlNodeList;
			}
		}

		internal static bool AllInstancesDisabled
		{
			get
			{
				return allInstancesDisabled;
			}
		}

		internal static bool IIS6Installed
		{
			get
			{
				return iis6Installed;
			}
		}

		#endregion

		internal InstancesXml()
		{
		}

		/// <summary>
		/// Initializes I3Root parameter
		/// </summary>
 		internal static void Init(string newI3root)
		{
			lock(I3Root)
			{
				I3Root = newI3root;
			}
		}

		/// <summary>
		/// Return the path + name of the instances.xml. taking into account the availability of I3Root
		/// </summary>
		private static string GetInstancesFilePath()
		{
			// Example: root C:\i3 gives C:\i3\products\dotnet\config\instances.xml; a root that
			// already ends in a backslash yields a doubled separator.
			return I3Root + "\\" + instancesFileName;
		}

		/// <summary>
		/// Parses the Instances.xml file
		/// </summary>
		internal static void Load()
		{
			try
			{
				string instFilePath = GetInstancesFilePath();
				// A missing file only writes a message and returns, so the document, node list and
				// tables keep whatever an earlier Load left in them.
				if (! File.Exists(instFilePath))
				{
					Console.Error.WriteLine("File " + instFilePath + " does not exists");
					return;
				}

				instancesXmlDoc = new XmlDocument();
				// Keeping whitespace preserves the file's original layout in the document that
				// Save writes back.
				instancesXmlDoc.PreserveWhitespace = true;
				instancesXmlDoc.Load(instFilePath);

				// get the root element.
				instancesXmlRootElement = instancesXmlDoc.DocumentElement;

				// get all childs of root element
				instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");

				instanceData instData;
				instData.name = "";
				instData.id = 0;
				instData.exeName = "";
				instData.type = "";

				// The tables and the disabled flag are reset only after the file has parsed, so a
				// reload replaces the entries instead of adding to them.
				instancesHash.Clear();
				processesHash.Clear();
				exeNameHash.Clear();
				allInstancesDisabled = true;
				
				// The optional fields are reset at the top of each pass because the one struct is
				// reused; without this, an entry lacking path or trigger would inherit the
				// previous entry's value. Defaults are trigger "profiling", enabled true and empty
				// strings otherwise.
				foreach (XmlNode singleInstanceXmlNode in instancesXmlNodeList)
				{
					instData.path= "";
					instData.trigger = "profiling";
					instData.enabled = true;
					instData.availProcess = "";
					instData.perfName = "";
					instData.parameter = "";

					// Elements that lack any of name, id or process are reported and skipped.
					if ( (singleInstanceXmlNode.Attributes["name"] != null) && 
						(singleInstanceXmlNode.Attributes["id"] != null) && 
						(singleInstanceXmlNode.Attributes["process"] != null) )
					{
						instData.name = Convert.ToString(singleInstanceXmlNode.Attributes["name"].Value).Trim();
						// A non-numeric id throws here. The catch below logs and rethrows it,
						// leaving the tables with only the entries read before it.
						instData.id = Convert.ToInt32(singleInstanceXmlNode.Attributes["id"].Value);
						instData.exeName = Convert.ToString(singleInstanceXmlNode.Attributes["process"].Value).Trim();

						if (singleInstanceXmlNode.Attributes["path"] != null)
						{
							instData.path = Convert.ToString(singleInstanceXmlNode.Attributes["path"].Value).Trim();
							// A non-empty path gets a trailing backslash so the process key joins
							// cleanly: path C:\web plus process w3wp.exe gives the key
							// C:\web\w3wp.exe. An empty path leaves the key as the bare executable
							// name.
							if ((!instData.path.Equals("")) && (! instData.path.EndsWith(@"\")))
							{
								instData.path += @"\";
							}
						}

						if (singleInstanceXmlNode.Attributes["trigger"] != null)
						{
							instData.trigger = Convert.ToString(singleInstanceXmlNode.Attributes["trigger"].Value).Trim();
						}

						if (singleInstanceXmlNode.Attributes["avail-process"] != null)
						{
							instData.availProcess = Convert.ToString(singleInstanceXmlNode.Attributes["avail-process"].Value).Trim();
						}

						if (singleInstanceXmlNode.Attributes["perf-instance-name"] != null)
						{
							instData.perfName = Convert.ToString(singleInstanceXmlNode.Attributes["perf-instance-name"].Value).Trim();
						}

						if (singleInstanceXmlNode.Attributes["parameter"] != null)
						{
							instData.parameter = Convert.ToString(singleInstanceXmlNode.Attributes["parameter"].Value).Trim();
						}

						// An entry that lacks a type attribute gets an empty type.
						instData.type = GetAttributeValue(singleInstanceXmlNode, "type").Trim();
			
						if (singleInstanceXmlNode.Attributes["enabled"] != null)
						{
							string enabled = Convert.ToString(singleInstanceXmlNode.Attributes["enabled"].Value).Trim();
							// Only the exact, case-sensitive text "false" disables an entry;
							// "False", "0" or "no" leave it enabled.
							instData.enabled = ! enabled.Equals("false"); 
						}

						allInstancesDisabled = allInstancesDisabled && (! instData.enabled);
						
						// A duplicate name is reported and not stored, but it still counts toward
						// allInstancesDisabled. It can also still fill the process and executable
						// tables if their keys are new.
						if (instancesHash.ContainsKey(instData.name))
						{
							Console.Error.WriteLine("Duplicate entry " + instData.name + " found in " + GetInstancesFilePath() + ", ignoring this line");
						}
						else
						{
							instancesHash.Add(instData.name,instData);
						}

						// The first entry wins for each path-plus-executable key and, below, for
						// each executable name; later entries with the same key are dropped
						// without a message.
						if (! processesHash.ContainsKey(instData.path + instData.exeName))
						{
							processesHash.Add(instData.path + instData.exeName,instData);
						}

						if (! exeNameHash.ContainsKey(instData.exeName))
						{
							exeNameHash.Add(instData.exeName,instData);
							// This is checked only for the entry that first adds w3wp.exe. If an
							// earlier non-web entry claimed w3wp.exe, a later web entry does not
							// set the flag.
							if ( instData.exeName.Equals(w3wpExe) && instData.type.Equals (TYPE_WEB) )
							{
								iis6Installed = true;
							}
						}
					}
					else
					{
						Console.Error.WriteLine("Illegal entry " + singleInstanceXmlNode.InnerText + ", ignoring this line");
					}
				}
			}
			catch (System.Exception e)
			{
				Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + e.ToString());
				// Rethrowing after logging lets callers see the original exception.
				throw;
			}
		}

		/// <summary>
		/// Save the Instances.xml file.
		/// </summary>
		internal static void Save()
		{
			string instFilePath = GetInstancesFilePath();
			try
			{
				// GetAttributes throws if the file is absent, so Save needs an existing file.
				FileAttributes attrs = File.GetAttributes (instFilePath);

				if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// The read-only bit is known to be set here, so XOR clears it and leaves the
					// other attributes as they were.
					attrs = attrs ^ FileAttributes.ReadOnly;
					File.SetAttributes (instFilePath, attrs); 
				}

				// Indented output overwrites the file in place.
				XmlTextWriter writer = new XmlTextWriter(instFilePath, utf8);
				writer.Formatting = Formatting.Indented;
				instancesXmlDoc.CreateXmlDeclaration ("1.0", null, null);
				instancesXmlDoc.Save(writer);
				writer.Close();
			}
			catch (System.Exception e)
			{
				Console.Error.WriteLine("error while saving " + instFilePath + " : " + e.ToString());
				throw;
			}
		}

		/** 
		 * Searches the instance node, extract the 'attrName' attribute. If failed - return empty string
		 * @param new instance node
		 * @param attrName - neme of accessed attribute
		 */
		internal static string GetAttributeValue (XmlNode instance, string attrName)
		{
			XmlAttribute attrNode;

			// A missing attribute gives "", so callers can compare or Trim the result without a
			// null check.
			attrNode = instance.Attributes [attrName];
			if (attrNode == null)
			{
				return "";
			}
 
			return attrNode.Value;
		}
 
		/**
		 * Checks if the instance is valid and parameter value is empty
		 * @param instance type
		 * @param gloabl param
		 * @param new instance parameter
		 */
		internal static bool IsValidParameter (string type, string parameter, string instParameter)
		{
			// Returns true only for type "web" when both parameters are non-empty and differ
			// ignoring case. For example, ("web","siteA","siteB") is true, ("web","siteA","SITEA")
			// is false and ("general","a","b") is false. AddInstance treats true as meaning the
			// two entries can coexist.
			bool result = true;

			if (type != "web")
				result = false;
			else if (instParameter == "" || parameter == "" || instParameter.ToLower () == parameter.ToLower ())
				result = false;

			return result;
		}

		internal static void AddInstance(string instanceName, string instanceId, string processName, string path,
											string instanceType, bool enabled)
		{
			// Delegates with an empty parameter, so no parameter attribute is written.
			AddInstance (instanceName, instanceId, processName, path, instanceType, "", enabled);
		}
 
		/*
		 * Adds the new instance to the Config Structure
		 * @param instance name
		 * @param instance id
		 * @param process name
		 * @param path string
		 * @param type
		 * @param parameter string
		 */
		internal static void AddInstance(string instanceName, string instanceId, string processName, string path,
											string instanceType, string parameter, bool enabled)
		{
			// Replaces any element with the same name and otherwise appends a new one. The
			// conflict check below runs only against elements with other names, and the tables are
			// not updated until the next Load.
			string node_name;
			string node_exe;
			string node_path;
			string node_param;

			// Iterates the current instance nodes, read again here so that nodes added or removed
			// since Load are seen. The name attribute is read without a null check.
			instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
			foreach (XmlNode singleInstanceXmlNode in instancesXmlNodeList)
			{
				node_name = Convert.ToString (singleInstanceXmlNode.Attributes["name"].Value).Trim();

				if (node_name.Equals (instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild (singleInstanceXmlNode);
				}
				else
				{
					node_exe = GetAttributeValue (singleInstanceXmlNode, "process");
					node_path = GetAttributeValue (singleInstanceXmlNode, "path");
					node_param = GetAttributeValue (singleInstanceXmlNode, "parameter");
					// A conflict arises when path and process match ignoring case and
					// IsValidParameter is false. For a non-web type, any such match conflicts. For
					// web, two entries coexist only when both have different non-empty parameters.
					// An empty path on both sides also matches, since a missing attribute reads as
					// "".
					if (node_path.ToLower () == path.ToLower () && (IsValidParameter (instanceType, parameter, node_param) == false) && node_exe.ToLower () == processName.ToLower ())
					{
						// Any same-name element removed earlier in this loop stays removed when
						// this throws.
						throw new System.Exception ("The instance with path: '" + node_path + "' parameter: '" + node_param + "' and process name: '" + node_exe + "' and type: '" + instanceType + "' elready exists. It means you have already defined an instance that monitors all IIS sights");
					}
				}
			}

			//add new instance
            XmlElement newInstance = instancesXmlDoc.CreateElement("instance");
            newInstance.SetAttribute("name", instanceName);
            newInstance.SetAttribute("id", instanceId);
            newInstance.SetAttribute("process", processName);
            // Path and parameter are written only when non-empty. Load reads a missing attribute
            // as empty, so omitting them reads back as the same values.
            if (!path.Equals("")) newInstance.SetAttribute("path", path);
            newInstance.SetAttribute("type", instanceType);

		    if (!parameter.Equals("")) newInstance.SetAttribute("parameter", parameter);
            // Lowercase "false" is the exact text that Load's comparison treats as disabled.
            newInstance.SetAttribute("enabled", enabled ? "true" : "false");

			instancesXmlDoc.DocumentElement.AppendChild(newInstance);
		}

		/*
		 * Deletes the instance from the Config Structure
		 * @param instance name
		 */
		internal static void DeleteInstance(string instanceName)
		{
			string node_name;

			// Every element whose trimmed name matches is removed, not just the first; an unknown
			// name leaves the document unchanged.
			instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
			foreach (XmlNode singleInstanceXmlNode in instancesXmlNodeList)
			{
				node_name = Convert.ToString (singleInstanceXmlNode.Attributes["name"].Value).Trim();

				if (node_name.Equals (instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild (singleInstanceXmlNode);
				}
			}
		}

		/// <summary>
		/// Validates instances.xml file using the schma
		/// </summary>
		internal static int Validate (string instFileName, ref string errorMsg)
		{
			// The schema path is built from the root, while the caller chooses the file to check.
			// The return code from CollectorLib.Validate is passed back unchanged.
			return CollectorLib.Validate(instFileName, I3Root + "\\" + instancesSchemaFileName, ref errorMsg);
		}

		/// <summary>
		/// Validates instances.xml file using the schma
		/// </summary>
		internal static int Validate(ref string errorMsg)
		{
			// Checks the file on disk, not the in-memory document, so unsaved edits are not
			// validated.
			return Validate(GetInstancesFilePath(), ref errorMsg);
		}

	} // end of InstancesXml 
}
