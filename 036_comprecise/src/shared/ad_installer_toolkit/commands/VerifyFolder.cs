/*
 * Checks an installation folder on a remote host and measures its free space. A shell or batch
 * script is written to a local temp file, copied to the session's temp directory and run there.
 * The script creates the folder, writes and prints a marker word, prints the free space, then
 * deletes the marker file. AnalyzeResponse requires the marker and then parses free space in an
 * OS-specific way, in bytes. Verify compares that against a required size and reports failures to
 * the user. GetFreeSpaceMb returns megabytes. buildXmlResponse reduces the output to true or
 * false.
 */
using System;
using System.Text.RegularExpressions;
using com.precise.shared.logger;

using System.Xml;
using com.precise.shared.message;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace com.precise.shared.ad_installer_toolkit.commands
{
	/// <summary>
	/// verify folder in server
	/// </summary>
	public class VerifyFolder : AbstractCmd
	{
		/// <summary>
		/// Message key shown when free space is below the required size. The message receives
		/// "free" and "required" parameters.
		/// </summary>
		public const string ERROR_DISK_SPACE = "FWInstallationFolderMessage2";

		/// <summary>
		/// Marker word that must appear in the script output. It proves the folder could be created
		/// and written.
		/// </summary>
		private const string EXPECTED_RESPONSE = "verified";
		private const string VERIFY_FOLDER_FILE_NAME = "verify-folder.txt";
		private const string INSTALLATION_DIR = "${INSTALLATION_FOLDER}";
		/// <summary>
		/// The shell joins ver""ified into verified. Each branch replaces a number of leading df
		/// fields with "FREE:" (three fields, or two on AIX) and cuts the line after the next
		/// field, leaving one FREE: value in kilobytes.
		/// </summary>
		private const string VERIFY_FOLDER_COMMAND_UNIX = @"
mkdir -p ${INSTALLATION_FOLDER} >/dev/null 2>&1
echo ver""""ified >${INSTALLATION_FOLDER}/verify-folder.txt
cat ${INSTALLATION_FOLDER}/verify-folder.txt
CHECK_FOLDER=${INSTALLATION_FOLDER}
OSNAME=`uname -s`
if [ ""$OSNAME"" = ""HP-UX"" ] ; then
	bdf $CHECK_FOLDER|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'
elif [ ""$OSNAME"" = ""AIX"" ] ; then
	df -k $CHECK_FOLDER|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'
else
	df -k $CHECK_FOLDER|tail -1|sed 's/[^ ]*[ ]*[^ ]*[ ]*[^ ]*[ ]*/FREE:/'|sed 's/ .*//'
fi
rm -f ${INSTALLATION_FOLDER}/verify-folder.txt >/dev/null 2>&1
";
		/// <summary>
		/// cmd drops the caret, so the file holds verified. The dir listing ends with the
		/// free-bytes summary line that GetFreeSpaceWindows parses.
		/// </summary>
		private const string VERIFY_FOLDER_COMMAND_WIN = @"
mkdir ""${INSTALLATION_FOLDER}"" 2>NUL
echo ver^ified >""${INSTALLATION_FOLDER}\verify-folder.txt""
type ""${INSTALLATION_FOLDER}\verify-folder.txt""
if exist ""${INSTALLATION_FOLDER}"" dir ""${INSTALLATION_FOLDER}"" 2>NUL
del ""${INSTALLATION_FOLDER}\verify-folder.txt"" 2>NUL
";


		public VerifyFolder(AbstractSession session) : base(session)
		{
		}

		protected override string _execute()
		{
			clsLogger.log("Command: executing command 'Verify Folder' on server " + m_session.Hostname,
				clsLogger.LogLevels.Finer);

			string result = "";

			if (m_session.OsType == OSType.Unix)
			{
				string osCreatorScript = createShellFile();
				string tmp = m_session.TempDir;
				// The local path is split into folder and file name, because copyFiles takes them
				// separately.
				string scriptDir = Path.GetDirectoryName(osCreatorScript);
				osCreatorScript = Path.GetFileName(osCreatorScript);
				m_session.copyFiles(osCreatorScript, scriptDir, tmp);

				// The copied script is made executable before it runs. Windows runs the .bat
				// directly without this step.
				m_session.execute("chmod 777 " + tmp + "/" + osCreatorScript, "");
				result = m_session.execute(tmp + "/" + osCreatorScript, "");
			}
			else
			{
				string osCreatorScript = createBatchFile();
				string tmp = m_session.TempDir;
				string scriptDir = Path.GetDirectoryName(osCreatorScript);
				osCreatorScript = Path.GetFileName(osCreatorScript);
				m_session.copyFiles(osCreatorScript, scriptDir, tmp);

				result = m_session.execute(tmp + "\\" + osCreatorScript, "");
			}

			return result;
		}

		private string createShellFile()
		{
			// GetTempFileName creates a unique empty file. The ".sh" suffix names a new path,
			// which FileMode.Append then creates.
			string shellFile = Path.GetTempFileName() + ".sh";
			
			FileStream fs = new FileStream(shellFile, System.IO.FileMode.Append);

			string firstLine = "#!/bin/sh";
			writeLine(fs, firstLine);
			writeLine(fs, VERIFY_FOLDER_COMMAND_UNIX);
			fs.Flush();
			fs.Close();

			return shellFile;
		}

		private string createBatchFile()
		{
			string batchFile = Path.GetTempFileName() + ".bat";

			FileStream fs = new FileStream(batchFile, System.IO.FileMode.Append);


			string firstLine = "@echo off";
			writeLine(fs, firstLine);
			writeLine(fs, VERIFY_FOLDER_COMMAND_WIN);
			fs.Flush();
			fs.Close();

			return batchFile;
		}


		private void writeLine(FileStream fs, string line)
		{
			// Each line passes through parseParams and ends with a single "\n", on both Unix and
			// Windows. ASCII encoding writes one byte per character, so the buffer length equals
			// the string length.
			line = parseParams(line) + "\n";
			byte[] buff = new byte[line.Length];
			Encoding.ASCII.GetBytes(line, 0, line.Length, buff, 0);
			fs.Write(buff, 0, buff.Length);
		}

		protected override XmlDocument buildXmlResponse(string rawResponse)
		{
			string res;

			if (rawResponse.Contains(EXPECTED_RESPONSE))
			{
				res = "true";
			}
			else
			{
				res = "false";
			}

			XmlResponse xmlResponse = new XmlResponse();
            xmlResponse.addDetectedResult("verify", res);
			
			return xmlResponse.ResponseXml;
		}

        /// <summary>
        /// Returns false both when free space is too small (error shown by CheckResponse) and when
        /// running or parsing fails (FWInstallationFolderMessage1 shown here). Only a true result
        /// means the folder is usable.
        /// </summary>
        public bool Verify(Form Owner, long requiredSpace)
		{
			try
			{
				string result = _execute();

                return CheckResponse(Owner, result, requiredSpace);
			}
			catch (Exception e)
			{
				clsLogger.log("verify folder failed", clsLogger.LogLevels.Warning, e);
				clsMessage.ShowError("FWInstallationFolderMessage1", Owner);
				return false;
			}
		}

        /// <summary>
        /// Unlike Verify, this does not catch exceptions, so script or parse failures reach the
        /// caller. Integer division truncates. For example, 12,345,678 bytes becomes 11 MB.
        /// </summary>
        public long GetFreeSpaceMb(Form Owner)
        {
            string result = _execute();

            long freeSpace = AnalyzeResponse(Owner, result);

            long freeSpaceMb = (freeSpace / 1024) / 1024;

            return freeSpaceMb;
        }

        private long GetFreeSpaceUnix(Form Owner, string result)
	    {
            // LastIndexOf picks the final FREE: token. The value must have at least one character
            // after the five-character token. For example, "verified FREE:2048" gives "2048",
            // which becomes 2,097,152 bytes.
            int freeTokenStart = result.LastIndexOf("FREE:");

            if (freeTokenStart < 0 || (freeTokenStart + 5 >= result.Length))
            {
                throw new Exception("failed parsing free space size (" + result);
            }

            string freeSpace = result.Substring(freeTokenStart + 5).Trim();

            long freeSpaceValue = Convert.ToInt64(freeSpace);

            // df -k reports kilobytes, so this converts to bytes, matching the Windows path.
            freeSpaceValue = freeSpaceValue * 1024;
            
            return freeSpaceValue;

	    }


        private long GetFreeSpaceWindows(Form Owner, string result)
        {
            string suffix = " bytes free";
            // The last " bytes free" occurrence marks the end of dir's summary number.
            int suffixStart = result.LastIndexOf(suffix);
            
            if (suffixStart == -1)
            {
				// If the phrase is absent, the position just after the last digit in the output is
				// used instead. With no digit at all the index stays -1 and parsing fails.
				MatchCollection mc = new Regex(@"\d").Matches(result);
				
				if(mc.Count > 0)
				{
					suffixStart = mc[mc.Count - 1].Index + 1;
				}
				
				if (suffixStart == -1)
				{
					throw new Exception("missing suffix(" + suffix + ") in script output " + result);
				}
            }


			// The number is the last space-separated token before the suffix. For example, "2
			// Dir(s)  12,345,678 bytes free" gives "12,345,678".
			string freeSpace = result.Substring(0, suffixStart);
			suffixStart = freeSpace.LastIndexOf(" ");
			
			if (suffixStart == -1)
			{
				throw new Exception("missing space in script output " + result);
			}

			freeSpace = freeSpace.Substring(suffixStart + 1);
            // Removes every non-digit, such as grouping separators. For example, "12,345,678"
            // becomes 12345678. An empty result makes Convert.ToInt64 throw.
            freeSpace = new Regex(@"\D").Replace(freeSpace, "");
			
			long freeSpaceValue = Convert.ToInt64(freeSpace);

			return freeSpaceValue;
        }

        private long GetFreeSpace(Form Owner, string result)
        {
            if (m_session.OsType == OSType.Unix)
            {
                return GetFreeSpaceUnix(Owner, result);
            }
            else
                return GetFreeSpaceWindows(Owner, result);

        }

        private bool CheckResponse(Form Owner, string result, long requiredSpace)
		{
            long freeSpace = AnalyzeResponse(Owner, result);

			// Both values are compared directly as byte counts, so requiredSpace must be in bytes.
			// Equal values pass.
			if(freeSpace < requiredSpace)
			{
				clsLogger.log("verify folder failed - no enough space", clsLogger.LogLevels.Warning);
				UiMessage uiMessage = new UiMessage(ERROR_DISK_SPACE);
				uiMessage.SetParameter("free", UiByteSize.getText(freeSpace));
                uiMessage.SetParameter("required", UiByteSize.getText(requiredSpace));
				clsMessage.ShowError(uiMessage, Owner);
				return false;
			}
			else
			    return true;
		}


        private long AnalyzeResponse(Form Owner, string result)
        {
            // Without the marker the folder was not written, so any free-space figure would be
            // meaningless. Throwing here reaches Verify's catch or GetFreeSpaceMb's caller.
            if (!result.Contains(EXPECTED_RESPONSE))
            {
                throw new Exception("missing expected result(verified) in script output " + result);
            }

            long freeSpace = GetFreeSpace(Owner, result);

            return freeSpace;
        }
	}
}
