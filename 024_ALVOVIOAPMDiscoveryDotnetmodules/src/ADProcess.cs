/*
 * Collects the loaded modules of one or more processes and writes each process as XML. The
 * constructor resolves the process by id and reads its account name. It then gathers module paths,
 * from Process.Modules on 32-bit machines and from the external helper's XML otherwise. Each path
 * goes through createADModule, which applies the exclusion regex and keeps only files that load as
 * assemblies. writeToXML emits the main executable's module first, then the rest in path order,
 * then the user name.
 */
using System;
using System.Collections;
using System.Xml;
using System.Diagnostics;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32.Security;
using System.Text.RegularExpressions;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class ADProcess
	{
		/// <summary>
		/// Static cache of helper output per process name, so several processes sharing an image
		/// name run the helper once per program run.
		/// </summary>
		private static Hashtable m_dllXMLListForImageName64Bit=new Hashtable();

		private Process m_process=null;
		private SortedList m_modules=null;
		private string m_user;
		private Regex m_modulesToExcludeRegEx=null;

		private ADProcess(int id,bool includeClassesInfo,ArrayList modulesToExclude) 
		{
			try
			{
				try	{	m_process=Process.GetProcessById(id);}
				catch(ArgumentException) {throw new ApplicationException("Process "+id+" not found");}

				m_user=getUserForProcess();

				m_modules=new SortedList();

				// Left null for an empty exclusion list, which createADModule treats as excluding
				// nothing.
				if(modulesToExclude.Count>0)
					m_modulesToExcludeRegEx=Utils.generateModulesToExcludeRegEx(modulesToExclude);
				
				if(Utils.getProcessorBitsNumber()==Consts.PROCESSOR_32_BIT)
				{
					foreach(ProcessModule module in m_process.Modules)
						createADModule(module.ModuleName,module.FileName,includeClassesInfo);
				}
				else
				{
					ArrayList moduleListForProcess=new ArrayList();

					// Both branches parse the cached document for this pid; only the first
					// sighting of a process name runs the helper.
					if(m_dllXMLListForImageName64Bit[m_process.ProcessName]==null)
					{
						m_dllXMLListForImageName64Bit.Add(m_process.ProcessName,ADModule.getModulesFileNamesByImageName(m_process.ProcessName));
						moduleListForProcess=Utils.extractModuleNodesFromXmlDocumentByProcessID(
							(XmlDocument)m_dllXMLListForImageName64Bit[m_process.ProcessName],id);
					}
					else
						moduleListForProcess=Utils.extractModuleNodesFromXmlDocumentByProcessID(
							(XmlDocument)m_dllXMLListForImageName64Bit[m_process.ProcessName],id); 								

					foreach(string fileName in moduleListForProcess)
						createADModule(System.IO.Path.GetFileName(fileName),fileName,includeClassesInfo);
				}				
			}
			catch(ApplicationException appEx)
			{
				throw appEx;
			}
			catch(Exception e)
			{
				// Any failure during discovery aborts construction; an ApplicationException keeps
				// its message, and other exceptions are wrapped with the pid.
				throw new ApplicationException("Error loading information on process: "+id+" Error Details: "+e.Message);
			}
		}	

		public static ADProcess getProcess(int id, bool addNamespacesClasses, ArrayList moduleListToExclude)
		{
			return new ADProcess(id,addNamespacesClasses,moduleListToExclude);
		}

		public static ADProcess[] getProcesses(string imageName, bool includeClassesInfo, ArrayList moduleListToExclude)
		{
			Process[] processes=Process.GetProcessesByName(imageName);
			
			int processesSize=processes.Length;
			ADProcess[] result = new ADProcess[processesSize];

			if(processesSize==0)
				throw new ApplicationException("Process "+imageName+" not found");
			else
			{
				// If any one matching process fails to load, the whole call throws; otherwise the
				// results are ordered by ascending pid.
				for(int i=0;i<processesSize;i++)
					result[i] = new ADProcess(processes[i].Id,includeClassesInfo,moduleListToExclude);
			}
			Array.Sort (result,new ProcessComparer());

			return result;
		}

		private string getUserForProcess()
		{
			string result="";

			try
			{
				// Requests query plus query-source access first and retries with query access
				// alone; if neither token opens, the user stays empty.
				AccessToken token=AccessTokenProcess.TryOpenToken(m_process.Id,TokenAccessType.TOKEN_QUERY|TokenAccessType.TOKEN_QUERY_SOURCE);
				if(token==null)
					token=AccessTokenProcess.TryOpenToken(m_process.Id,TokenAccessType.TOKEN_QUERY);
			
				if(token!=null)
					result=token.User.CanonicalName;
			}
			catch(Exception)
			{
				throw new ApplicationException("Could not access Win32Security.dll");
			}

			return result;
		}

		public void writeToXML(XmlWriter writer)
		{
			writer.WriteStartElement("process");
			writer.WriteAttributeString("pid",m_process.Id.ToString());
			writer.WriteAttributeString(Consts.XML_NAME_ATTRIBUTE,m_process.ProcessName);

			// The modules element is omitted entirely when no module survived filtering and
			// loading.
			if(m_modules.Count>0)
				writeModulesToFile(writer);
		
			writer.WriteElementString("user", m_user);

			writer.WriteEndElement();
		}

		private void writeImageFirst(XmlWriter writer)
		{
			try
			{
				ADModule adModule=(ADModule)m_modules[m_process.MainModule.FileName];
				if(adModule!=null)
				{
					adModule.writeToXml(writer);
					// Removing the main module keeps the loop in writeModulesToFile from writing
					// it a second time.
					m_modules.Remove(m_process.MainModule.FileName);
				}
			}
			catch(NotSupportedException)
			{
				throw new ApplicationException("Could not find the process name in the list of modules: "+ m_process.ProcessName);
			}
		}

		private void createADModule(string moduleName,string moduleFileName ,bool includeClassesInfo)
		{
			bool addModule=true;

			// Matches against the lowercased module name; ParamsHandler lowercases the patterns
			// too, so exclusion ignores case.
			if(m_modulesToExcludeRegEx!=null && m_modulesToExcludeRegEx.IsMatch(moduleName.ToLower()))
				addModule=false;
				
			if (addModule)
			{
				ADModule module=ADModule.createADModule(moduleName,moduleFileName,includeClassesInfo);
				// Modules are keyed by full path; SortedList.Add throws on a repeated path, which
				// the constructor's catch turns into an ApplicationException.
				if(module!=null)
					m_modules.Add(moduleFileName,module);
			}
		}


		private void writeModulesToFile(XmlWriter writer)
		{
			writer.WriteStartElement(Consts.XML_ELEMENT_NAME_MODULES);
			writeImageFirst(writer);
		
			foreach(ADModule module in m_modules.Values)
				module.writeToXml(writer);

			writer.WriteEndElement();
		}

		public int ProcessID
		{
			get{ return m_process.Id;}
		}
	}
}
