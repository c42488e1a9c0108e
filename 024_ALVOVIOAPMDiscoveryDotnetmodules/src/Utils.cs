/*
 * Static helpers for parsing and discovery: finding arguments, loading XML, turning wildcard
 * filters into one exclusion regex, detecting processor width, running an external command for its
 * output, and pulling module names from filter or helper XML.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Text;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class Utils
	{
		/// <summary>
		/// Returns the first index in the inclusive range startIdx..endIdx whose element contains
		/// the substring; an empty range or no hit returns -1.
		/// </summary>
		public static int locateIndex(String[] arr, int startIdx, int endIdx, string strToLocate)
		{
			for(int i=startIdx;i<=endIdx;i++)
			{
				if(arr[i].IndexOf(strToLocate)>=0)
				{
					return i;
				}
			}

			return -1;
		}

		public static XmlDocument getXMLDoc(string fileName)
		{
			XmlDocument doc=null;
			// A null name returns null without reading anything; load failures become an
			// ApplicationException.
			if(fileName!=null)
			{
				try
				{
					doc=new XmlDocument();
					// With no resolver, DTDs and external entities named in the file are not
					// fetched.
					doc.XmlResolver=null;
					doc.Load(fileName);
				}
				catch(System.Exception)
				{
					throw new ApplicationException("Could not read xml file: "+fileName);
				}
			}

			return doc;
		}

		public static string convertWildcardToRegularExpressions(string stringToConvert)
		{
			// Anchors the whole name and expands each * to .*, e.g. system*.dll becomes
			// \Asystem.*.dll\Z; other characters, the dot included, are copied unescaped and keep
			// their regex meaning.
			StringBuilder regexMask=new StringBuilder(@"\A");

			foreach (char currChar in stringToConvert.ToCharArray())
			{
				if (currChar == '*')
					regexMask.Append(".*");
				else
					regexMask.Append(currChar);
			}
			regexMask.Append(@"\Z");
			return regexMask.ToString();
		}

		public static void validateFileExists(string fileName)
		{
			if(!File.Exists(fileName))
				throw new ApplicationException("File "+fileName+" not found");
		}

		public static int getProcessorBitsNumber()
		{
			int result=-1;

			// Any value containing 64, such as AMD64, counts as 64-bit; every other value counts
			// as 32-bit.
			if(Environment.GetEnvironmentVariable(Consts.PROCESSOR_ENVIRONMENT_VARIABLE).IndexOf(Consts.PROCESSOR_64_BIT.ToString())>=0)
				result=Consts.PROCESSOR_64_BIT;
				else result=Consts.PROCESSOR_32_BIT;		
			
			return result;
		}
		
		public static Regex generateModulesToExcludeRegEx(ArrayList modulesToExclude)
		{
			string[] regExPatterns=new string[modulesToExclude.Count];
			Array.Copy(modulesToExclude.ToArray(),regExPatterns,regExPatterns.Length);

			// Each pattern is already anchored, so the joined regex matches a name that fully
			// matches any one pattern; (?!) never matches, which covers an empty list.
			return new Regex(regExPatterns.Length==0 ? @"(?!)" : String.Join("|",regExPatterns));
		}

		public static TextReader executeCommand(string commandLine, string[] commandArgs)
		{
			Process myProcess=new Process();
			StreamReader resultOutStream=null;

			string[] quotedArgs = new string[commandArgs.Length];
			for (int i = 0; i < commandArgs.Length; i++)
				quotedArgs[i] = "\"" + (commandArgs[i] ?? "").Replace("\"", "") + "\"";
			string cmdArgs = String.Join(" ", quotedArgs);
			
			try
			{
				ProcessStartInfo processStartInfo = new ProcessStartInfo(commandLine.Trim(), cmdArgs);
				processStartInfo.UseShellExecute = false;
				processStartInfo.RedirectStandardOutput = true;
				processStartInfo.RedirectStandardError = false;
				processStartInfo.CreateNoWindow = true;
				
				myProcess.StartInfo = processStartInfo;
				myProcess.Start();
				
				resultOutStream=myProcess.StandardOutput;
				myProcess.Close();
			}
			catch (Exception)
			{
				throw new ApplicationException ("File "+commandLine+" Not Found");
			}

			return resultOutStream;
		}

		public static ArrayList extractModuleNodesFromXmlDocument(XmlDocument xmlDoc)
		{
			ArrayList result=new ArrayList();
			XmlNodeList valueNodes=xmlDoc.GetElementsByTagName(Consts.XML_ELEMENT_NAME_MODULE);

			if(valueNodes!=null)
				result=extractValuesFromNodes(valueNodes);
			
			return result;
		}

		private static ArrayList extractValuesFromNodes(XmlNodeList valueNodes)
		{
			ArrayList result=new ArrayList();

			foreach(XmlNode node in valueNodes)
			{
				if(node.InnerText!=null)
					result.Add(node.InnerText);
			}

			return result;
		}

		public static ArrayList extractModuleNodesFromXmlDocumentByProcessID(XmlDocument xmlDoc, int processID)
		{
			ArrayList result=null;

			// A negative pid returns every module element in the document. Otherwise the first
			// process element whose id attribute text equals the decimal pid supplies its
			// children's text, and the result is null when no element matches.
			if(processID>=0)
			{
				XmlNodeList processNodes=xmlDoc.GetElementsByTagName("process");
				XmlNodeList modulesForProcess=null;

				foreach(XmlNode node in processNodes)
				{
					if(node.Attributes["id"].InnerXml==processID.ToString())
					{
						modulesForProcess=node.ChildNodes;
						break;
					}

				}

				if(modulesForProcess!=null)
				{
					result = extractValuesFromNodes(modulesForProcess);
				}
			}
			else
				result=extractModuleNodesFromXmlDocument(xmlDoc);
			
			return result;
		}
	}
}
