/*
 * Wraps one .NET assembly found in a process as a module entry and writes it as XML.
 * createADModule loads the assembly from a file path. It returns null instead of throwing when the
 * file cannot be loaded, so native DLLs drop out of the result. When class info is requested, the
 * constructor fills m_namespaces from the assembly's types, and writeToXml later emits those
 * entries in key order. getModulesFileNamesByImageName is a separate static path: it runs an
 * external helper and returns its standard output parsed as an XmlDocument.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Reflection;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class ADModule
	{
		private string m_fileName;
		private Assembly m_assembly;
		private bool m_isFromGAC;
		private bool m_includeClassesInfo;
		/// <summary>
		/// Keyed by namespace name; SortedList keeps the keys ordered, so namespaces are written
		/// sorted.
		/// </summary>
		private SortedList m_namespaces =new SortedList();

		private ADModule(string fileName,Assembly assembly,bool includeClassesInfo)
		{
			m_fileName=fileName;
			m_assembly=assembly;
			m_isFromGAC=m_assembly.GlobalAssemblyCache;
			m_includeClassesInfo=includeClassesInfo;

			if(m_includeClassesInfo)
				loadClassesInfo();
		}		

		public static ADModule createADModule(string moduleName,string fileName,bool includeClassesInfo)
		{
			ADModule result=null;
			try
			{
				Assembly assembly;
				// Reads the assembly identity from file metadata; a file without .NET metadata
				// throws BadImageFormatException here, and the catch below swallows it.
				AssemblyName assemblyName=AssemblyName.GetAssemblyName(fileName);
			
				assembly=Assembly.Load(assemblyName);
				result=new ADModule(fileName,assembly,includeClassesInfo);

			}
			catch(BadImageFormatException) {}
			catch (System.ArgumentException) {}
			catch (System.Exception) {}
			
			return result;
		}

		private void loadClassesInfo()
		{
			foreach(Type type in m_assembly.GetTypes())
			{
				if(type.IsClass && !type.IsEnum && !type.IsInterface)
				{
					// Types with no namespace are grouped under the empty-string key, e.g. a
					// top-level class Foo lands in the namespace entry named "".
					string typeNamespace="";
					if(type.Namespace!=null)
						typeNamespace=type.Namespace;

					ADNamespace ns=(ADNamespace)m_namespaces[typeNamespace];
					if(ns==null)
					{
						ns=new ADNamespace(typeNamespace);
						m_namespaces.Add(typeNamespace,ns);
					}

					// Nested types are recorded by their simple Name, so two types sharing a Name
					// in one namespace are listed once.
					if(!ns.Classes.Contains(type.Name))
						ns.Classes.Add(type.Name);
				}
			}
		}	

		public void writeToXml(XmlWriter writer)
		{
			try
			{
				writer.WriteStartElement(Consts.XML_ELEMENT_NAME_MODULE);
				// Only the file name is written, without its folder.
				writer.WriteAttributeString(Consts.XML_NAME_ATTRIBUTE,
					System.IO.Path.GetFileName(m_fileName));

				writer.WriteElementString(Consts.XML_ELEMENT_NAME_VERSION, 
					FileVersionInfo.GetVersionInfo(m_fileName).FileVersion);

				writer.WriteElementString(Consts.XML_ELEMENT_NAME_LOCATION,
					m_assembly.Location);
				writer.WriteElementString(Consts.XML_ELEMENT_NAME_IS_FROM_GAC,
					m_isFromGAC.ToString().ToLower() );

				if(m_includeClassesInfo)
				{
					writer.WriteStartElement(Consts.XML_ELEMENT_NAME_NAMESPACES);
					foreach(ADNamespace aNameSpace in m_namespaces.Values)
						aNameSpace.writeToXml(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			catch(ApplicationException appEx)
			{
				throw appEx;
			}
			catch (System.Exception) 
			{
				// An ApplicationException passes through unchanged; any other failure, such as
				// reading version info from a missing file, becomes an ApplicationException naming
				// the assembly.
				throw new ApplicationException("Could not write module information: "+ m_assembly.FullName);
			}
		}

		public static XmlDocument getModulesFileNamesByImageName(string imageName)
		{
			Utils.validateFileExists(Consts.LIST_DLLS_COMMAND_NAME);

			string cmdLine=Consts.LIST_DLLS_COMMAND_NAME;
			
			string[] commandArgs={imageName};

			TextReader resultOutStream=Utils.executeCommand(cmdLine,commandArgs);

			XmlDocument xmlDoc=new XmlDocument();
			xmlDoc.XmlResolver=null;
			xmlDoc.Load(resultOutStream);

			return xmlDoc;
		}

		public Assembly Assembly
		{
			get { return m_assembly;}
			set { m_assembly=value;}
		}

		public SortedList NameSpaces
		{
			get { return m_namespaces;}
			set { m_namespaces=value;}
		}
	}
}
