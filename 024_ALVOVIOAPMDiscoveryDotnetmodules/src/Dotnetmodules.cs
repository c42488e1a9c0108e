/*
 * Parses the arguments, builds ADProcess objects for a pid or an image name, and prints them as
 * one XML document on standard output. Failures also go to standard output, as an error document
 * in place of the processes document.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class Dotnetmodules
	{
		public static void Main(string[] args)
		{
			if(args.Length==0)
			{
				printHelp();
				return;
			}
			try
			{	
				ParamsHandler paramHandler=new ParamsHandler(args);
				
				ArrayList processArray=new ArrayList();

				// A pid takes precedence over an image name when both switches are given.
				if(paramHandler.DisplayHelp)
					printHelp();
				else if(paramHandler.ProcessID >= 0)
					processArray.Add(ADProcess.getProcess(paramHandler.ProcessID, paramHandler.IncludeClasses, paramHandler.getModulesNamesToFilter()));
				else if(!paramHandler.ImageName.Equals(""))
				{
					ADProcess[] processes=ADProcess.getProcesses(paramHandler.ImageName, paramHandler.IncludeClasses, paramHandler.getModulesNamesToFilter());
					if (processes.Length > 0)
						processArray.AddRange(processes);
				}
				printProcessesXML(processArray, Console.Out);
			}
			catch(ApplicationException e)
			{
				printError(Consts.ERROR_INTERNAL,e.Message,Console.Out);
			}
			catch(Exception e)
			{
				printError(Consts.ERROR_EXTERNAL,"Unexpected error occured. \nError Description: "+e.Message,Console.Out);
			}	
		}

		private static void printProcessesXML(ArrayList processes,TextWriter outStream)
		{
			// The whole document is built in memory and written only at the end, so an exception
			// while writing any process leaves no partial output before Main prints the error
			// document.
			StringWriter strWriter=new StringWriter();
			XmlTextWriter writer=new XmlTextWriter(strWriter);
			writer.Formatting=Formatting.Indented;

			// With no processes, as after /?, nothing is printed.
			if(processes.Count > 0)
			{
				writer.WriteStartElement(Consts.XML_OUTPUT_ROOT_ELEMENT_PROCESSES);
			
				foreach (ADProcess process in processes)
					process.writeToXML(writer);
			
				writer.WriteEndElement();

				writer.Flush();
				writer.Close();
				outStream.WriteLine(strWriter);
			}
		}

	
		private static void printHelp()
		{
			Console.Out.WriteLine("DotnetModules v"+ Consts.VERSION + " Copyright (C) Alvovio.\n");
			Console.Out.WriteLine("Lists the .NET process’ DLLs.");
			Console.Out.WriteLine("DotnetModules displays additional information " +
				"on each assembly (DLL) including namespaces and classes defined " + 
				"in that assembly.\n");
			Console.Out.WriteLine(ParamsHandler.getUsage());
		}

		private static void printError(int msgCode,string errorMsg,TextWriter outStream)
		{
			// Produces an error element with errCode and errMsg children; any failure while
			// writing it is swallowed, so reporting an error never throws.
			StringWriter strWriter=new StringWriter();
			XmlTextWriter writer=new XmlTextWriter(strWriter);
			writer.Formatting=Formatting.Indented;

			try
			{
				writer.WriteStartElement(Consts.XML_OUTPUT_ROOT_ELEMENT_ERROR);

				writer.WriteElementString(Consts.XML_ELEMENT_NAME_ERROR_CODE,msgCode.ToString());
				writer.WriteElementString(Consts.XML_ELEMENT_NAME_ERROR_MESSAGE,errorMsg);

				writer.WriteEndElement();

				writer.Flush();
				writer.Close();
			
				outStream.WriteLine(strWriter);
			}
			catch(Exception) {}
		}
	}

}
