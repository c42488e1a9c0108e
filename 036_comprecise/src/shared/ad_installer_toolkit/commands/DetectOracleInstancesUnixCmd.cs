/*
 * Detects Oracle instances on a Unix host. It copies the Oracle package to the session, runs
 * or_instances.sh and turns the text output into an XML response of sid and homeDir pairs.
 * _execute produces the raw text that buildXmlResponse then parses. Sids are gathered in a
 * hashtable first, so repeated records for one sid merge into a single result.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Xml;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.ad_installer_toolkit.commands
{
	internal class DetectOracleInstancesUnixCmd : AbstractCmd
	{
		private const string DETECT_COMMAND = "./or_instances.sh";
		private const string DETECT_COMMAND_ARGUMENT = "";
		private const string SID_ELEMENT = "sid";
		private const string HOME_DIR_ELEMENT = "homeDir";

		public DetectOracleInstancesUnixCmd(AbstractSession session): base (session)
		{
		}

		protected override string _execute()
		{
			clsLogger.log("Command: executing command \"Detect Oracle Instances (Oracle)\" on server " + m_session.Hostname,clsLogger.LogLevels.Finer);
			string rawResponse ="";
			m_session.copyPackage(DBType.Oracle);
			rawResponse = m_session.execute(DETECT_COMMAND, DETECT_COMMAND_ARGUMENT);
			return rawResponse;
		}

		// holds the <sid, oracle_home> records
		private Hashtable m_discoveredSids = new Hashtable();

		protected override XmlDocument buildXmlResponse(string rawResponse)
		{
			XmlResponse xmlResponse = new XmlResponse();
			
			// we take the last "++" sequence since both stdout and stderr is in the response
			string[] split = rawResponse.Split(new string[] { "++" }, StringSplitOptions.RemoveEmptyEntries);
			// An empty response leaves no pieces, so rawResponse stays unchanged; text without ++
			// comes back as a single piece.
			if (split.Length > 0)
				rawResponse = split[split.Length - 1];

			// we have rows with information like: "BEGIN oracle ...oracle/OA_HOME/bin/.oracle do...	(note the dots)
			// the enclosing pattern is "++"
			// each record, has a structure like:
			// sid, oracle_home
			string[] records = rawResponse.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);			
			foreach (string record in records)
			{
				if (record == " " || record == "SUCCESS")
					continue;
				
				// Greedy matching captures the path segment just before the last slash-delimited
				// segment that is followed by a space and more text; for example, "x
				// /a/ORCL/oracle run" yields ORCL.
				Match sidPattern = Regex.Match(record, @".*/([^/]+)/[^/]+ .+$");
				if (sidPattern.Groups.Count <= 1)
				{
					clsLogger.log("A wrong match was returned for Detect Oracle Instances (Unix).", clsLogger.LogLevels.Warning);
					xmlResponse.setError((int)ReportConstants.ERROR_CODES.GENERAL_EXCEPTION, "Detector script has failed. An unknown output was discovered: " + record);
					return xmlResponse.ResponseXml;
				}
				string sidName = sidPattern.Groups[1].Value;
				if (!m_discoveredSids.Contains(sidName))
				{
					m_discoveredSids[sidName] = "";
				}

				// has home dir?
				if (Regex.IsMatch(record, @".*homeDir.*"))
				{	
					// Takes everything after the last "homeDir " up to the end of the record as
					// the directory.
					Match homeDirPattern = Regex.Match(record, @".*homeDir (.*)$");
					if (homeDirPattern.Groups.Count > 1)
					{
						string homeDir = homeDirPattern.Groups[1].Value;
						m_discoveredSids[sidName] = homeDir;
					}
				}             				
			}

			// add results to the list
			foreach (object sid in m_discoveredSids.Keys)
			{
				string sidName = (string)sid;
				ArrayList parameters = new ArrayList(2);
				Pair<string, string> sidPair = new Pair<string, string>(SID_ELEMENT, sidName);
				Pair<string, string> homeDir = new Pair<string, string>(HOME_DIR_ELEMENT, (string)m_discoveredSids[sidName]);
				parameters.Add(sidPair);
				parameters.Add(homeDir);

				xmlResponse.addDetectedResult(SID_ELEMENT, parameters);
			}
			return xmlResponse.ResponseXml;
		}
	}
}
