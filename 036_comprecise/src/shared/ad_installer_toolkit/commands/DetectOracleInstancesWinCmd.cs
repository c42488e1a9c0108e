/*
 * Detects Oracle instances on a Windows host by copying the Oracle package, running
 * or_instances.bat and turning each output line of the form sid,homeDir into one detected result
 * in the XML response.
 */
using System;
using System.Collections;
using System.Xml;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.ad_installer_toolkit.commands
{
	internal class DetectOracleInstancesWinCmd : AbstractCmd
	{
		private const string DETECT_COMMAND = "or_instances.bat";
		private const string DETECT_COMMAND_ARGUMENT = "";
		private const string SID_ELEMENT = "sid";
		private const string HOME_DIR_ELEMENT = "homeDir";

		public DetectOracleInstancesWinCmd(AbstractSession session): base (session)
		{

		}

		protected override string _execute()
		{
			clsLogger.log("Command: executing command \"Detect Oracle Instances (Win)\" on server " + m_session.Hostname,clsLogger.LogLevels.Finer);
			string rawResponse = "";
			m_session.copyPackage(DBType.Oracle);
			rawResponse = m_session.execute(DETECT_COMMAND, DETECT_COMMAND_ARGUMENT);
			return rawResponse;
		}

		protected override XmlDocument buildXmlResponse(string rawResponse)
		{
			XmlResponse xmlResponse = new XmlResponse();

			// each record has a structure like:
			// sid,homeDir
			string[] lines = rawResponse.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			// Lines are not merged by sid, so a repeated sid yields repeated results.
			foreach (string line in lines)
			{
				string cleanPath = line.Trim('\n', ' ', '\r', '\t');
				// For example, "ORCL,/ora/home\r" trims to the fields ORCL and /ora/home; any
				// fields after the second are ignored.
				string[] strings = cleanPath.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				// Processing stops at the first line with fewer than two fields and returns an
				// error response. A line holding only whitespace, such as a lone carriage return,
				// counts as such a line.
				if (strings.Length < 2)
				{
					clsLogger.log("A wrong match was returned for Detect Oracle Instances (Windoes).", clsLogger.LogLevels.Warning);
					xmlResponse.setError((int)ReportConstants.ERROR_CODES.GENERAL_EXCEPTION, "Detector script has failed. An unknown output was discovered: " + cleanPath);
					return xmlResponse.ResponseXml;
				}
				ArrayList parameters = new ArrayList(2);
				Pair<string, string> sid = new Pair<string, string>(SID_ELEMENT, strings[0]);
				Pair<string, string> homeDir = new Pair<string, string>(HOME_DIR_ELEMENT, strings[1]);
				parameters.Add(sid);
				parameters.Add(homeDir);
				xmlResponse.addDetectedResult(SID_ELEMENT, parameters);
			}

			return xmlResponse.ResponseXml;
		}
	}
}
