/*
 * Turns the raw argument array into switches and values, throwing ApplicationException with usage
 * text on bad input. The constructor walks the arguments once and dispatches each token that
 * contains a slash. Each switch reads its value from the next token; the loop later skips that
 * token because it has no slash. getModulesNamesToFilter then turns the list from /fi or /f into
 * lowercase, anchored regular expressions for ADProcess.
 */
using System;
using System.Collections;
using System.Xml;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class ParamsHandler
	{
		private bool m_includeClasses=false;
		private bool m_displayHelp=false;

		private int m_processID=-1;
		private string m_imageName="";
		private string m_filterByFile="";
		private ArrayList m_filterByList=new ArrayList();

		public ParamsHandler(string[] args)
		{
			int length=args.Length;
			int i=0;

			try
			{
				if(args[0]==Consts.SWITCH_HELP)
					m_displayHelp=true;
				else
				{
					for(i=0;i<length;i++)
					{
						// Tokens without a slash are passed over, which skips switch values and
						// /fi entries; a repeated /pid or /im overwrites the earlier value.
						if(args[i].IndexOf(@"/")>=0)
						{
							switch(args[i])
							{
								case Consts.SWITCH_PID:
									handlePidSwitch(args[i+1]);
									break;
								case Consts.SWITCH_IMAGE_NAME:
									handleImageNameSwitch(args[i+1]);
									break;
								case Consts.SWITCH_INCLUDE_CLASSES:
									m_includeClasses=true;
									break;
								case Consts.SWITCH_FILTER_BY_FILE_NAME:
									handleFilterByFileNameSwitch(args[i+1]);
									break;
								case Consts.SWITCH_FILTER_BY_LIST:
									handleFilterByModuleSwitch(args,i+1);
									break;
								default:
									throw new ApplicationException("Invalid switch\n"+getUsage());
							}	
						}	
					}

					validateProcessParam();
				}			
			}
			catch(IndexOutOfRangeException)
			{
				// Reached when a switch has no value after it, e.g. args holding only /im reads
				// args[1]; i still points at the switch, so the message names it.
				throw new ApplicationException("Invalid arguments to "+args[i]+" switch\n"+getUsage());
			}
		}

		private void validateProcessParam()
		{

			// Throws only when neither a pid nor an image name was given.
			if(m_processID < 0 && m_imageName.Equals("") && !m_displayHelp)
				throw new ApplicationException("No process provided");
		}

		private void handleImageNameSwitch(string imageName)
		{
			validateNotEmpty(Consts.SWITCH_NAME_IMAGE_NAME,imageName);
			imageName = imageName.ToLower();
			// Lowercases the name and cuts from the last .exe, e.g. Notepad.EXE gives index 7 and
			// becomes notepad; a name that is just .exe (index 0) is kept.
			int idxOfExe = imageName.LastIndexOf(Consts.EXE_POSTFIX);
			
			if(idxOfExe > 0)
				imageName = imageName.Substring(0,idxOfExe);

			m_imageName=imageName;
		}

		private void handlePidSwitch(string pid)
		{
			validateNotEmpty(Consts.SWITCH_NAME_PROCESS_ID,pid);

			try
			{
				m_processID=Int32.Parse(pid);
			}
			catch(Exception)
			{
				throw new ApplicationException("Process ID argument is not a valid number");
			}
		}

		private void handleFilterByFileNameSwitch(string fileName)
		{
			validateNotEmpty(Consts.SWITCH_NAME_FILE_NAME,fileName);
			Utils.validateFileExists(fileName);
			m_filterByFile=fileName;
		}

		private void handleFilterByModuleSwitch(string[] args,int startModuleSearchIdx)
		{
			int endModuleNameIdx = Utils.locateIndex(args,startModuleSearchIdx,args.Length-1,"/");
			// The list ends before the next token containing a slash, or at the last argument. For
			// /fi a*.dll b.dll /c with start 1, index 3 is found and entries 1 and 2 are added. A
			// /fi that comes last, or is followed directly by a switch, yields an empty list and
			// throws.
			endModuleNameIdx = endModuleNameIdx > 0 ? endModuleNameIdx-1 : args.Length-1;

			for(int i=startModuleSearchIdx;i<=endModuleNameIdx;i++)
				m_filterByList.Add(args[i]);
			

			if(m_filterByList.Count==0)
				throw new ApplicationException("Module List cannot be an empty list");
		}

		private static void validateNotEmpty(string paramName,string paramValue)
		{
			if(paramValue!=null)
			{
				// Rejecting values that contain a slash stops the next switch from being taken as
				// a value, e.g. /pid /c fails as Process ID not valid.
				if(paramValue.Equals("") || paramValue.IndexOf(@"/")>=0)
					throw new ApplicationException(paramName+" not valid");
			}
			else
				throw new ApplicationException(paramName+" not valid");
		}

		public ArrayList getModulesNamesToFilter()
		{
			ArrayList result=new ArrayList();

			// A /fi list wins over a /f file; result then refers to m_filterByList itself, so the
			// conversion below rewrites the stored list.
			if(m_filterByList.Count>0)
				result=m_filterByList;
			else if(!m_filterByFile.Equals(""))
			{
				XmlDocument xmlDoc=null;

				try
				{
					xmlDoc=Utils.getXMLDoc(m_filterByFile);
					result=Utils.extractModuleNodesFromXmlDocument(xmlDoc);
				}
				catch(ApplicationException e)
				{
					throw e;
				}
				catch(Exception e)
				{
					throw new ApplicationException("Could not read from xml file: "+
						m_filterByFile +".\nError:" +e.Message);
				}
			}

			for(int i=0;i<result.Count;i++)
				result[i]=Utils.convertWildcardToRegularExpressions(((string)result[i]).ToLower());

			return result;
		}

		public static string getUsage()
		{
			return "Usage: \n" +
				"dotNETmodules[.exe] [/pid processID] [/im imageName] " +
				"[/fi modules to filter out] [/f file with modules to filter out] " +
				"[/c include namespaces and classes information]";
		}

		public int ProcessID
		{
			get{ return m_processID;}
		}
		 
		public string ImageName
		{
			get{ return m_imageName;}
		}

		public bool IncludeClasses
		{
			get{ return m_includeClasses;}
		}

		public bool DisplayHelp
		{
			get{ return m_displayHelp;}
		}
	}
}
