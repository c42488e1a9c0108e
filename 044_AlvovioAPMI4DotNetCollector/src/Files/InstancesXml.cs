using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary> Instances XML files manipulation functions </summary>
	/// <version> 2.0 </version>
	internal sealed class InstancesXml
	{

		internal static string TYPE_WEB { get { return typeWeb; } }
		internal static string TYPE_GENERAL { get { return typeGeneral; } }
		internal static string TYPE_SQL_SERVER { get { return typeSqlServer; } }
		internal static string ConfigFilePath { get { return configFilePath; } }
		internal static string UtilsTemplateFilePath { get { return utilsTemplatesFilePath; } }
		internal static string InstancesFileName { get { return instancesFileName; } }
		internal static string InstancesTemplateFileName { get { return instancesTemplateFileName; } }
		internal static string InstancesSchemaFileName { get { return instancesSchemaFileName; } }
		internal static string InstancesRestoredFileName { get { return instancesRestoredFileName; } }
		
		internal static Hashtable InstancesHash { get { return instancesHash; } }
		internal static Hashtable ProcessesHash { get { return processesHash; } }
		internal static Hashtable ExeNameHash { get { return exeNameHash; } }
		internal static XmlDocument InstancesXmlDoc { get { return instancesXmlDoc; } }
		internal static XmlNodeList InstancesXmlNodeList { get { return instancesXmlNodeList; } }
		internal static bool AllInstancesDisabled { get { return allInstancesDisabled; } }
		internal static bool IIS6Installed { get { return iis6Installed; } }


		/// <summary>
		/// Shared all-blank instance with id 0 and enabled false, usable as a "not found" value by
		/// callers.
		/// </summary>
		internal static readonly instanceData emptyInstanceData = new instanceData("", 0, "", "", "", "", false, "", "", "");
		
		/// <summary>
		/// One parsed instance element: name, id and process are required in Load, the rest fall
		/// back to defaults when absent.
		/// </summary>
		internal struct instanceData
		{
			internal string name;
			internal int id;
			internal string exeName;
			internal string type;

			//optional atributes
			//path
			//trigger
			//enabled
			//avail-process
			//perf-instance-name
			//parameter
			internal string path;
			internal string trigger;
			internal bool enabled;
			internal string availProcess;
			internal string perfName;
			internal string parameter;

			/// <summary>
			/// The parameter field is left out of this text.
			/// </summary>
			public override string ToString()
			{
				return "Name=" + name + ", id=" + id + ", exeName=" + exeName + ", type=" + type + ", path=" + path +
					", trigger=" + trigger + ", enabled=" + enabled +
					" availProcess=" + availProcess + " perfName=" + perfName;
			}
			
			internal instanceData(string name, int id, string exeName, string type,
				string path, string trigger, bool enabled, string availProcess, string perfName,
				string parameter)
			{
				this.name = name ;
				this.id = id ;
				this.exeName = exeName ;
				this.type = type;
				this.path = path;
				this.trigger = trigger;
				this.enabled = enabled;
				this.availProcess = availProcess;
				this.perfName = perfName;
				this.parameter = parameter;
			}
		}	// instance_data structure
			
		private static readonly string typeWeb	 		 		= "web";
		private static readonly string typeGeneral 		 		= "general";
		private static readonly string typeSqlServer 	 		= "sql-server";



		private static readonly string configFilePath			= @"products\dotnet\config";
		private static readonly string w3wpExe					= "w3wp.exe";
		private static readonly string utilsTemplatesFilePath	= @"products\dotnet\utils\templates";
		private static readonly string instancesFileName 		= configFilePath + @"\instances.xml";
		private static readonly string instancesTemplateFileName= utilsTemplatesFilePath + @"\instances.template.xml";
		private static readonly string instancesSchemaFileName	= configFilePath + @"\instances.xsd";
		private static readonly string instancesRestoredFileName= configFilePath + @"\instances.restored.xml";

		/// <summary>
		/// Keyed by trimmed instance name; on duplicate names the first element in file order wins.
		/// </summary>
		private static readonly Hashtable instancesHash 		= new Hashtable();  // instances hash (instance name to instanceData hash)
		/// <summary>
		/// Keyed by path plus exeName, where a non-empty path always ends in a backslash, e.g.
		/// "C:\app\" + "x.exe" gives "C:\app\x.exe". The first instance seen for a key wins.
		/// </summary>
		private static readonly Hashtable processesHash = new Hashtable();  // processes+path hash (app full path [path+exeName] to instanceData hash)
		/// <summary>
		/// Keyed by exeName alone, so several instances sharing one process collapse to the first
		/// one loaded.
		/// </summary>
		private static readonly Hashtable exeNameHash		= new Hashtable();  // processes+path hash (exeName to instanceData hash)
		private static readonly UTF8Encoding utf8 				= new UTF8Encoding(false);
		
		private static XmlDocument instancesXmlDoc		 		= null;
		private static XmlElement instancesXmlRootElement 	 	= null;
		private static XmlNodeList instancesXmlNodeList 	 	= null;

		/// <summary>
		/// Stays true when the file holds no valid instance, as well as when every instance has
		/// enabled="false".
		/// </summary>
		private static  bool allInstancesDisabled 			    = true;
		/// <summary>
		/// Set only by Load and never reset to false, so it sticks once a web instance running
		/// w3wp.exe has been seen.
		/// </summary>
		private static  bool iis6Installed 						= false;
		
		private static string I3Root							= ".";

		internal InstancesXml() {}

		/// <summary>
		/// All file paths in this class are resolved against this root; until Init runs they are
		/// relative to ".".
		/// </summary>
		internal static void Init(string newI3root)
		{
			// The lock is taken on the current string, so a call made after the root has changed
			// locks a different object than an earlier call.
			lock(I3Root) 
			{
				I3Root = newI3root;
			}
		}

		// get instances.xml absolute path
		private static string GetInstancesFilePath()
		{	
			return I3Root + @"\" + instancesFileName;
		}
		
		/// <summary> Loads instances data from the xml file into instanceHash </summary>
		/// <exception cref="ApplicationException">
		/// 		 when things got ugly 
		/// </exception>
		internal static void Load()
		{
			try
			{
				string instancesFileName = GetInstancesFilePath();

				if (File.Exists(instancesFileName) == false)
				{
					Console.Error.WriteLine("File " + instancesFileName + " does not exists");
					return;
				}

				instancesXmlDoc 				= new XmlDocument();
				// Whitespace is preserved so that Save writes back the user's layout, apart from
				// the nodes that were edited.
				instancesXmlDoc.PreserveWhitespace		= true;
				// No resolver is set, so external DTDs and entities are not fetched while the file
				// is parsed.
				instancesXmlDoc.XmlResolver		= null;
	    
				instancesXmlDoc.Load(instancesFileName);
				instancesXmlRootElement	= instancesXmlDoc.DocumentElement;
				instancesXmlNodeList 			= instancesXmlRootElement.SelectNodes("child::*");
			
				instanceData instanceData;
				instanceData.name =  "";
				instanceData.id = 0;
				instanceData.exeName = "";
				instanceData.type = "";
			
				// The hashes are cleared so that a reload replaces the earlier contents rather
				// than merging with them.
				instancesHash.Clear();
				processesHash.Clear();
				exeNameHash.Clear();
				allInstancesDisabled 	= true; // Assumption that there are not instances to monitor
				
				// if atts are missing a runtime null exception will be thrown!
				foreach(XmlNode instanceNode in instancesXmlNodeList)
				{
					// Optional fields are reset for every node because the struct is reused across
					// iterations. Without the reset, a value from the previous element would carry
					// over.
					instanceData.path = "";
					instanceData.trigger = "profiling";
					instanceData.enabled = true;
					instanceData.availProcess = "";
					instanceData.perfName = "";
					instanceData.parameter = "";
					
					if ((instanceNode.Attributes[ "name"]!=null) &&
						(instanceNode.Attributes["id"]!=null) &&
						(instanceNode.Attributes["process"]!=null))
					{
						instanceData.name =  Convert.ToString(instanceNode.Attributes["name"].Value).Trim();
						// A non-numeric id throws here; the outer catch logs it and aborts the
						// whole load.
						instanceData.id = Convert.ToInt32(instanceNode.Attributes["id"].Value);
						instanceData.exeName = Convert.ToString(instanceNode.Attributes["process"].Value).Trim();

						// all other attributes are optional : type, path, trigger, enabled
						if (instanceNode.Attributes["path"]!=null) 
						{
							instanceData.path = Convert.ToString(instanceNode.Attributes["path"].Value).Trim();
							// The trailing backslash makes path + exeName form a full file path
							// for processesHash.
							if ((! instanceData.path.Equals(""))  && (!instanceData.path.EndsWith(@"\")))
							{
								instanceData.path =  instanceData.path + @"\";
							}
						}

						if (instanceNode.Attributes["trigger"]!=null) 
						{
							instanceData.trigger = Convert.ToString(instanceNode.Attributes["trigger"].Value).Trim();
						}

						if (instanceNode.Attributes["avail-process"]!=null) 
						{
							instanceData.availProcess = Convert.ToString(instanceNode.Attributes["avail-process"].Value).Trim();
						}

						if (instanceNode.Attributes["perf-instance-name"]!=null) 
						{
							instanceData.perfName = Convert.ToString(instanceNode.Attributes["perf-instance-name"].Value).Trim();
						}

						if (instanceNode.Attributes["parameter"]!=null) 
						{
							instanceData.parameter = Convert.ToString(instanceNode.Attributes["parameter"].Value).Trim();
						}

						// An instance element that lacks a type attribute gets an empty type.
						instanceData.type = GetAttributeValue(instanceNode, "type").Trim();
						
						if (instanceNode.Attributes["enabled"]!=null) 
						{
							string enabled = Convert.ToString(instanceNode.Attributes["enabled"].Value).Trim();
							// Only the exact lowercase "false" disables an instance; "False", "0"
							// or a typo leaves it enabled.
							instanceData.enabled = (! enabled.Equals("false"));	// ENABLED by default (if not defined or mistyped)
						}

						// Any enabled instance clears the flag for good, and disabled entries
						// cannot set it again.
						allInstancesDisabled = allInstancesDisabled && ! instanceData.enabled ;
						
						//Duplicate entry check
						if(instancesHash.ContainsKey(instanceData.name))
						{
							//duplicate detected, no need to rewrite here to avoid duplicates
							Console.Error.WriteLine("Duplicate entry " + instanceData.name + " found in " + GetInstancesFilePath()+", ignoring this line");
						}
						else
						{
							instancesHash.Add(instanceData.name, instanceData);
						}
						// Duplicate-named entries still reach this point, so they can supply the
						// process entry when their path and exe are new.
						if(!processesHash.ContainsKey(instanceData.path + instanceData.exeName))
						{
							processesHash.Add(instanceData.path + instanceData.exeName, instanceData);
						}
						if(!exeNameHash.ContainsKey(instanceData.exeName))
						{
							exeNameHash.Add(instanceData.exeName, instanceData);
							if(instanceData.exeName.Equals(w3wpExe) && instanceData.type.Equals(typeWeb))
							{
								iis6Installed=true;
							}
						}
						
					}
					else
					{
						Console.Error.WriteLine("Illegal entry " + instanceNode.InnerText + ", ignoring this line");
					}
				}
			}
			catch (Exception exception)
			{
				Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + exception.ToString());
				throw;
			}
		}
		
		
		/// <summary> Saves current instance data presented in instanceHash into the instances xml file</summary>
		/// <exception cref="ApplicationException">
		/// 		 when damn things got ugly 
		/// </exception>
		internal static void Save()
		{
			string instancesFileName =  GetInstancesFilePath();

			try
			{
				FileAttributes attrs = File.GetAttributes(instancesFileName);
				// A read-only file has that flag cleared before it is overwritten, and the flag is
				// not restored afterwards.
				if ((attrs & FileAttributes.ReadOnly) ==  FileAttributes.ReadOnly)
				{
					attrs ^= FileAttributes.ReadOnly;
					File.SetAttributes(instancesFileName, attrs);
				}
				
				XmlTextWriter writer 	= new XmlTextWriter(instancesFileName, utf8);
				writer.Formatting 		= Formatting.Indented;
				
				// The declaration node that is created is never inserted into the document.
				instancesXmlDoc.CreateXmlDeclaration("1.0", null, null);
				instancesXmlDoc.Save(writer);

				// If Save throws, the writer is not closed and the file handle stays open until
				// finalization.
				writer.Close();
			}
			catch (Exception exception)
			{
				Console.Error.WriteLine("error while saving " + instancesFileName + " : " + exception.ToString());
				throw;
			}

			}	// Save

		internal static string GetAttributeValue(XmlNode instance, string attrName)
		{
			XmlAttribute attribute = instance.Attributes[attrName];

			if(attribute == null)
			{
				return "";
			}

			return attribute.Value;
		}

		// This function is right when instance type = 'web'
		internal static bool IsValidParameter(string type, string parameter, string instParameter)
		{	
			bool rc = true;
			if(type != "web") //instanceData.type
			{
				rc = false;
			}
			else if((instParameter == "") || (parameter == "") || (instParameter.ToLower() == parameter.ToLower()))
			{
				rc = false;
			}
			return rc;
		}

		/// <summary>Adds new instance of the product to instance xml file or updates existing one</summary>
		/// <param name="instanceName"> instance name </param>
		/// <param name="instanceId"> instance id </param>
		/// <param name="processName"> product's process name </param>
		/// <param name="instanceType"> product's instance type (web, general, sql..) </param>
		/// <exception cref="ApplicationException">
		/// 		 when damned things got ugly 
		/// </exception>
		internal static void AddInstance(string instanceName, string instanceId, string processName, string path, string instanceType, bool enabled)
		{
			AddInstance(instanceName, instanceId, processName, path, instanceType, "", enabled);
		}

		/// <summary>
		/// AddInstance checks a copy of the current child elements, including entries added since
		/// the last Load; DeleteInstance reads the node list again before it iterates it.
		/// </summary>
		internal static void AddInstance(string instanceName, string instanceId, string processName, string path, string instanceType, string parameter,  bool enabled)
		{	
			// delete existing instance
			ArrayList currentInstances = new ArrayList();
			foreach (XmlNode node in instancesXmlDoc.DocumentElement.SelectNodes("child::*"))
			{
				currentInstances.Add(node);
			}
			foreach (XmlNode instance in currentInstances)
			{
				// An element without a name attribute throws a NullReferenceException here.
				string name = Convert.ToString(instance.Attributes["name"].Value).Trim();
				if(name.Equals(instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild(instance);
				}
				else
				{
					string currProcessName	= GetAttributeValue(instance, "process");
					string currPath			= GetAttributeValue(instance, "path");
					string currParameter    = GetAttributeValue(instance, "parameter");

					// A clash is path and process equal ignoring case, unless the web-parameter
					// rule tells them apart. Any other type clashes on path and process alone.
					if(currPath.ToLower() == path.ToLower() && 
						!IsValidParameter(instanceType, parameter, currParameter) &&
						currProcessName.ToLower() == processName.ToLower())
					{
						throw new Exception
							("The instance with path: '" + 
							currPath + 
							"' parameter: '" + 
							currParameter + 
							"' and process name: '" + 
							currProcessName + 
							"' and type: '" + 
							instanceType + 
							"' elready exists. It means you have already defined an " +
							"instance that monitors all IIS sights");
					}
				}
			}
			
			XmlElement newInstance = instancesXmlDoc.CreateElement("instance");
			newInstance.SetAttribute("name", instanceName);
			newInstance.SetAttribute("id", instanceId);
			newInstance.SetAttribute("process", processName);
			if(!path.Equals(""))
			{
				newInstance.SetAttribute("path", path);
			}
			newInstance.SetAttribute("type", instanceType);
			if(!parameter.Equals(""))
			{
				newInstance.SetAttribute("parameter", parameter);
			}
			// enabled is always written, so a saved instance never relies on the
			// enabled-by-default rule in Load.
			newInstance.SetAttribute("enabled", enabled ? "true" :"false");
			instancesXmlDoc.DocumentElement.AppendChild(newInstance);
		}

		/// <summary> Deletes an instance of the product from instance xml file</summary>
		/// <param name="instanceName"> instance name </param>
		/// <exception cref="ApplicationException">
		/// 		 when things got ugly 
		/// </exception>
		internal static void DeleteInstance(String instanceName)
		{
			// Every element with a matching name is removed, including duplicates. Nothing is
			// removed from the hashes until the next Load.
			instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
			foreach (XmlNode instance in instancesXmlNodeList)
			{
				string name = Convert.ToString(instance.Attributes["name"].Value).Trim();
				if(name.Equals(instanceName))
				{
					instancesXmlDoc.DocumentElement.RemoveChild(instance);
				}
			}
		}

		/// <summary>Validates given instance xml file against schema</summary>
		/// <param name="instFileName"> instance file name </param>
		/// <param name="errorMsg"> </param>
		/// <returns> integer return code </returns>   
		/// <exception cref="ApplicationException">
		/// 		 when things got ugly 
		/// </exception>
		internal static int Validate(string instFileName, ref string errorMsg)
		{
			// The schema is resolved under the current root no matter which file is being
			// validated.
			return CollectorLib.Validate(instFileName, I3Root + @"\" + instancesSchemaFileName, ref errorMsg);
		}
		
		/// <summary>Validates current instance file against schema</summary>
		/// <param name="errorMsg"> </param>
		/// <returns> integer return code </returns>   
		/// <exception cref="ApplicationException">
		/// 		 when things got ugly 
		/// </exception>
		internal static int Validate(ref string errorMsg)
		{
			// Validation runs on the file on disk, so unsaved edits are not checked.
			return Validate(GetInstancesFilePath(), ref errorMsg);
		}
	}
}// end of namespace
