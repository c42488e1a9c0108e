/*
 * Checks an SQL database login by running a script and turns the script's text output into an XML
 * response. _execute fills the argument template through parseParams and copies the Sql package.
 * On Unix sessions it runs the script locally from the returned temporary directory; otherwise it
 * runs it through the session. getResponse then parses the raw output.
 */
using System;
using com.precise.shared.ad_installer_toolkit.commands;
using System.Xml;

namespace com.precise.shared.ad_installer_toolkit.commands
{
	/**
	 * Command executes session command vrey sql login 
	 */
	class VerifySqlLoginCmd : AbstractCmd
	{
		
		private const String DETECT_COMMAND = "sq_login.bat";
		private const String DETECT_COMMAND_ARGUMENT = "${INSTANCE NAME} ${DB USER} ${DB PASSWORD} '${DB NAME}'";
		
		public VerifySqlLoginCmd(AbstractSession session) : base(session) { }

		
		protected override String _execute()
		{
			com.precise.shared.logger.clsLogger.log("Command: executing command \"Verifying Sql Login\" on server " + m_session.Hostname, com.precise.shared.logger.clsLogger.LogLevels.Finer);
		
			String rawResponse = "";
			
			String cmdArgs = parseParams(DETECT_COMMAND_ARGUMENT);
			
			if (m_session.OsType == OSType.Unix)
			{
				String tmpDir = m_session.copyPackageLocal(DBType.Sql);
				rawResponse = Util.runShellCommand(tmpDir, DETECT_COMMAND, cmdArgs);
			}
			else
			{
				m_session.copyPackage(DBType.Sql);
				rawResponse = m_session.execute(DETECT_COMMAND, cmdArgs);
			}
			
			return rawResponse;
		}

		
		protected override XmlDocument buildXmlResponse(String rawResponse)
		{
			return getResponse(rawResponse);
		}
		
		/// <summary>
		/// The output is split on ";$$$$" and only the first block is used, with its fields split
		/// on ';'. For example, "OK;$$$$" yields verify result "OK", and "ERROR;bad login;$$$$"
		/// yields error 3 with "bad login". No blocks yields a general exception error.
		/// </summary>
		public static XmlDocument getResponse(String rawResponse)
		{
			XmlResponse response = new XmlResponse();
			
			String [] blocks  = rawResponse.Split(new String[] {";$$$$"}, StringSplitOptions.RemoveEmptyEntries);
			String[] param;
			
			if(blocks.Length == 0)
			{
				response.setError((int)ReportConstants.ERROR_CODES.GENERAL_EXCEPTION, "Detector script has failed. An unknown output was discovered: \"\"");
			}
			else
			{
				String block = blocks[0];
				param = block.Split(new Char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
				
				if (param[0].Equals("ERROR"))
				{
					response.setError(3, "Internal detector fault: " + param[1]);
				}
				else
				{
					response.addDetectedResult("verify", param[0]);
				}
			}
			
			return response.ResponseXml;
		}
	}
}
