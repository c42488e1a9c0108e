using System;
using System.IO;          // File
using System.Xml;         // Xml...
using System.Data.SqlClient;
using System.Text;        // Encoding
using System.Collections; // Array
using System.Reflection;  // Assembly

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// Loads the instance configuration file into static state shared by the whole process: the
	/// parsed document, its child node list and three lookup tables. All members are static; the
	/// constructor creates nothing.
	/// </summary>
	internal sealed class InstancesXml
	{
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
				return "Name=" + name + ", id=" + id + ", exeName=" + exeName +
				  ", type=" + type + ", path=" + path + ", trigger=" + trigger +
				  ", enabled=" + enabled + " availProcess=" + availProcess + 
				  " perfName=" + perfName;
			}

			// This is only used as an init for default entry with empty
			internal instanceData(string name, int id, string exeName, string type,
				 string path, string trigger, bool enabled, string availProcess,
				 string perfName, string parameter)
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
		}

		/// <summary>
		/// Placeholder value whose string fields are all empty, id is 0 and enabled is false.
		/// </summary>
		internal static readonly instanceData emptyInstanceData = new instanceData
              ("", 0, "", "", "", "", false, "", "", "");
		
		private static readonly string typeWeb = "web";
		internal static string TYPE_WEB 
		{
			get { return typeWeb; }
		}
		private static readonly string typeGeneral = "general";
		internal static string TYPE_GENERAL 
		{
			get { return typeGeneral; }
		}
		
		private static readonly string typeSqlServer = "sql-server"; 
		internal static string TYPE_SQL_SERVER 
		{
			get { return typeSqlServer; }
		}
		
		private static readonly string configFilePath = @"products\dotnet\config";
		internal static string ConfigFilePath
		{
			get { return configFilePath; }
		}

		/// <summary>
		/// Relative root used until Init supplies the product root; every file path below is
		/// resolved against it.
		/// </summary>
		private static string I3Root = ".";
		
		private static readonly string w3wpExe = "w3wp.exe";

		private static readonly string utilsTemplatesFilePath = @"products\dotnet\utils\templates";
		internal static string UtilsTemplateFilePath
		{
			get { return utilsTemplatesFilePath; }
		}
		
		/// <summary>
		/// Resolves to products\dotnet\config\instances.xml under the root.
		/// </summary>
		private static readonly string instancesFileName = configFilePath + @"\instances.xml";
		internal static string InstancesFileName 
		{
			get { return instancesFileName; }
		}
		private static readonly string instancesTemplateFileName = utilsTemplatesFilePath + @"\instances.template.xml";
		internal static string InstancesTemplateFileName 
		{
			get { return instancesTemplateFileName; }
		}

		private static readonly string instancesSchemaFileName = configFilePath + @"\instances.xsd";
		internal static string InstancesSchemaFileName 
		{
			get { return instancesSchemaFileName; }
		}

		private static readonly string instancesRestoredFileName = configFilePath + @"\instances.restored.xml";
		internal static string InstancesRestoredFileName 
		{
			get { return instancesRestoredFileName; }
		}

		/// <summary>
		/// Keyed by instance name. The first entry with a given name is kept and later duplicates
		/// are reported and skipped.
		/// </summary>
		private static readonly Hashtable instancesHash = new Hashtable();
		internal static Hashtable InstancesHash 
		{
			get { return instancesHash; }
		}
		/// <summary>
		/// Keyed by path plus process name, e.g. "C:\app\" + "w3wp.exe" gives "C:\app\w3wp.exe".
		/// The first instance seen for that key is kept.
		/// </summary>
		private static readonly Hashtable processesHash = new Hashtable();
		internal static Hashtable ProcessesHash 
		{
			get { return processesHash; }
		}
		/// <summary>
		/// Keyed by process name alone; the first instance seen for each process is kept.
		/// </summary>
		private static readonly Hashtable exeNameHash = new Hashtable();
		internal static Hashtable ExeNameHash
		{
			get { return exeNameHash; }
		}

		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
		
		private static XmlDocument instancesXmlDoc = null;
		private static XmlElement instancesXmlRootElement = null;
		private static XmlNodeList instancesXmlNodeList = null;
		internal static XmlDocument InstancesXmlDoc 
		{
			get { return instancesXmlDoc; }
		}
		internal static XmlNodeList InstancesXmlNodeList 
		{
			get { return instancesXmlNodeList; }
		}

		/// <summary>
		/// Stays true only while every accepted entry has enabled set to false, so an empty file or
		/// a file with no accepted entries leaves it true.
		/// </summary>
		private static bool allInstancesDisabled = true;
		internal static bool AllInstancesDisabled 
		{
			get { return allInstancesDisabled; }
		}
		//this flag indicates wether the iis6 is installed or not
		private static bool iis6Installed = false;
		internal static bool IIS6Installed {
			get { return iis6Installed; }
		}
		internal InstancesXml()
		{
		}

		internal static void Init(string newI3root)
		{
			// The lock is taken on the string currently held in I3Root, and the assignment then
			// swaps that object out.
			lock (I3Root)
			{
				I3Root = newI3root;
			}
		}

		private static string GetInstancesFilePath()
		{
			return I3Root + @"\" + instancesFileName;
		}

		/// <summary>
		/// Load - Load and parse the instance.xml file
		/// </summary>
		
		internal static void Load()
		{
			try
			{
				string instancesFileName = GetInstancesFilePath();

				if (! File.Exists(instancesFileName))
				{
					Console.Error.WriteLine("File " + instancesFileName + " does not exists");
					return;
				}

				instancesXmlDoc = new XmlDocument();
				// Whitespace is kept so that Save writes the document back without reflowing it.
				instancesXmlDoc.PreserveWhitespace = true;
				instancesXmlDoc.Load(instancesFileName);

				instancesXmlRootElement = instancesXmlDoc.DocumentElement;
				instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");

				instanceData instance;
				// Name, id, exeName and type are set once here. Every other field is reset for
				// each element at the top of the loop, so values from one element never carry over
				// to the next.
				instance.name = "";
				instance.id = 0;
				instance.exeName = "";
				instance.type = "";
				instancesHash.Clear();
				processesHash.Clear();
				exeNameHash.Clear();
				allInstancesDisabled = true;

				foreach (XmlNode child in instancesXmlNodeList)
				{
					instance.path = "";
					instance.trigger = "profiling";
					instance.enabled = true;
					instance.availProcess = "";
					instance.perfName = "";
					instance.parameter = "";

					// An element needs name, id and process attributes; an element missing any of
					// them is reported and skipped.
					if ((child.Attributes["name"] != null) &&
						(child.Attributes["id"] != null) &&
						(child.Attributes["process"] != null))
					{
						instance.name = Convert.ToString(child.Attributes["name"].Value).Trim();
						// Throws on a non-numeric id, which aborts the whole load through the
						// catch below.
						instance.id = Convert.ToInt32(child.Attributes["id"].Value);
						instance.exeName =
						   Convert.ToString(child.Attributes["process"].Value).Trim();

						if (child.Attributes["path"] != null)
						{
							instance.path =
							   Convert.ToString(child.Attributes["path"].Value).Trim();
							// A non-empty path always ends with a backslash, so path + exeName
							// forms a full file name. For example "C:\app" becomes "C:\app\".
							if ( ! instance.path.Equals("") && 
								! instance.path.EndsWith(@"\"))
							{
								instance.path += "\\";
							}
						}

						if (child.Attributes["trigger"] != null)
						{
							instance.trigger =
							   Convert.ToString(child.Attributes["trigger"].Value).Trim();
						}

						if (child.Attributes["avail-process"] != null)
						{
							instance.availProcess =
							   Convert.ToString(child.Attributes["avail-process"].Value).Trim();
						}

						if (child.Attributes["perf-instance-name"]
								   != null)
						{
							instance.perfName =
							   Convert.ToString(child.Attributes["perf-instance-name"].Value).Trim();
						}
						if (child.Attributes["parameter"] != null) { 
							instance.parameter =
							   Convert.ToString(child.Attributes["parameter"].Value).Trim();
						}

						// An element without a type attribute gets an empty type.
						instance.type =
						   GetAttributeValue(child, "type").Trim();

						if (child.Attributes["enabled"] != null)
						{
							string enabledStr =
							   Convert.ToString(child.Attributes["enabled"].Value).Trim();
							// Any value other than the exact string "false" counts as enabled,
							// including "False".
							instance.enabled = ! enabledStr.Equals("false");
						}
						// A duplicate entry still counts toward this flag and still enters the
						// process tables below, even though it is kept out of instancesHash.
						allInstancesDisabled = allInstancesDisabled && ! instance.enabled;

						if (instancesHash.ContainsKey(instance.name))
						{
							Console.Error.WriteLine("Duplicate entry " + instance.name
							   + " found in " + GetInstancesFilePath() + ", ignoring this line");
						}
						else
						{
							instancesHash.Add(instance.name, instance);
						}

						if (! processesHash.ContainsKey(instance.path + instance.exeName))
						{
							processesHash.Add(instance.path + instance.exeName, instance);
						}

						if (! exeNameHash.ContainsKey(instance.exeName))
						{
							exeNameHash.Add(instance.exeName, instance);
							// The flag is set only when the first instance seen for w3wp.exe has
							// type "web".
							if (instance.exeName.Equals(w3wpExe)
								&& instance.type.Equals(TYPE_WEB))
							{
								iis6Installed = true;
							}
						}
					}
					else
					{
						Console.Error.WriteLine("Illegal entry " + child.InnerText + ", ignoring this line");
					}
				} // foreach(...)
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("error while reading " +
				  GetInstancesFilePath() + " : " + ex);
				throw;
			}
		} // Load()

		/// <summary>
		/// Save: Serialize the instances back into the configuration file.
		/// </summary>
		internal static void Save()
		{
			string instFileName = GetInstancesFilePath();

			try
			{
				// If the file is read only, clear the read only bit.
				FileAttributes attrs = File.GetAttributes(instFileName);
				if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// XOR clears the bit here because the check above guarantees it is set.
					attrs = attrs ^ FileAttributes.ReadOnly;
					File.SetAttributes(instFileName, attrs);
				}

				XmlTextWriter xtWriter = new XmlTextWriter(instFileName, utf8);
				xtWriter.Formatting = Formatting.Indented;
				instancesXmlDoc.CreateXmlDeclaration("1.0", null, null);
				instancesXmlDoc.Save(xtWriter);
				xtWriter.Close();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("error while saving " +
				  instFileName + " : " + ex);
				throw;
			}
		}

		/// <summary>
		/// Returns an empty string when the attribute is absent, so callers can compare values
		/// without null checks.
		/// </summary>
		internal static string GetAttributeValue(XmlNode instance, string attrName)
		{
			XmlAttribute attribute = instance.Attributes[attrName];
			if (attribute == null)
			{
				return "";
			}
			return attribute.Value;
		}
	

		/// <summary>
		/// Checks if the instance is valid
		/// When param is defined valid instance has different param 
		/// </summary>
		internal static bool IsValidParameter(string type, string parameter, string instParameter)
		{
			bool isValid = true;
			if (type != "web")
			{
				// don't check to other like general
				isValid = false;
			}
			else if (instParameter == "" || parameter == "" || instParameter.ToLower() == parameter.ToLower())
			{ //not valid one
				isValid = false;
			}
			return isValid;
		}

		/// <summary>
		/// Add the instance to this storex. This does not update the instances.xml file.
		/// The new instance data is added at the end of the store vector.
		/// </summary>
		internal static void AddInstance(string instanceName, string instanceId,
		   string processName, string path, string instanceType, bool enabled)
		{
			AddInstance(instanceName, instanceId, processName, path, instanceType,"", enabled);
		}
		/// <summary>
		/// Add the instance to this storex. This does not update the instances.xml file.
		/// The new instance data is added at the end of the store vector.
		/// </summary>
        // An existing instance with the same name is replaced.
        // If another instance already monitors the same path and process without a distinct parameter,
        // an exception is thrown
		internal static void AddInstance(string instanceName, string instanceId,
		   string processName, string path, string instanceType, string parameter, bool enabled)
		{
			// Walks the node list that Load, AddInstance and DeleteInstance read from the
			// document. Removals from the document do not change this list.
			foreach(XmlNode child in instancesXmlNodeList)
			{
				String aName= Convert.ToString(child.Attributes["name"].Value).Trim();
				if (aName.Equals(instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild(child);
				} 
				else 
				{
					String aProcess = GetAttributeValue(child,"process");
					String aPath = GetAttributeValue(child,"path");
					String aParameter = GetAttributeValue(child, "parameter");
					// Path, process name and parameter are compared case-insensitively. An absent
					// path matches an empty path.
					if ((aPath.ToLower()==path.ToLower()) && !IsValidParameter(instanceType,parameter, aParameter )&& (aProcess.ToLower()==processName.ToLower())) 
					{
						throw new Exception("The instance with path: '" + aPath + "' parameter: '" + aParameter +
							"' and process name: '" + aProcess + 
							"' and type: '"+instanceType+"' elready exists. It means you have already defined an instance that monitors all IIS sights");
					}
				}
			}
			{
				XmlElement newInstance = instancesXmlDoc.CreateElement("instance");
				newInstance.SetAttribute("name", instanceName);
				newInstance.SetAttribute("id", instanceId);
				newInstance.SetAttribute("process", processName);
				// Empty path and parameter values are left out, so a later Load reads them back as
				// empty strings.
				if (!path.Equals(""))
				{
					newInstance.SetAttribute("path", path);
				}
				newInstance.SetAttribute("type", instanceType);
				if (! parameter.Equals(""))
				{
					// The instance can have an optional parameter
					newInstance.SetAttribute("parameter", parameter);
				}
				newInstance.SetAttribute("enabled", enabled ? "true" : "false");
				instancesXmlDoc.DocumentElement.AppendChild(newInstance);
				instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
				// Reading Count loads the whole list now, so removals during a later walk do not cut it short.
				int nodeCount = instancesXmlNodeList.Count;
			}
		}

		/// <summary>
		///  Delete the instance(s) with the given name
		/// </summary>
		internal static void DeleteInstance(string instanceName)
		{
			foreach(XmlNode child in instancesXmlNodeList)
			{
				String aName= Convert.ToString(child.Attributes["name"].Value).Trim();
				if (aName.Equals(instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild(child);
				}
			}
			instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
		}


		/// <summary>
		/// Validation: Check that the file is valid against the schema file definition.
		/// </summary>
		/// <param name="instFileName"> A fully qualified name of the file to be tested
		/// </param>
		/// <param name="errorMsg"> Out parameter with error text if validation fails
		/// </param>
		internal static int Validate(string instFileName, ref string errorMsg)
		{
			return Collector.Utils.CollectorLib.Validate(instFileName, 
				I3Root + @"\" + instancesSchemaFileName, ref errorMsg);
		}

		/// <summary>
		/// Validation: Check the validity of instances.xml file against the schema
		/// </summary>
		/// <param name="errorMsg"> Out parameter with error text if validation fails
		/// </param>
		internal static int Validate(ref string errorMsg)
		{
			return Validate(GetInstancesFilePath(), ref errorMsg);
		}
	} // class InstancesXml
}
