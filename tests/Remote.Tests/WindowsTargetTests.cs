/*
 * Tests Windows-style targets: cppiWrapper runs remote commands on this machine and on the
 * Windows-style user over SSH. The other tests run the installer services through every session
 * kind. ExecuteRemoteCmd returns 0 only when it cannot log on. Otherwise it returns non-zero and
 * puts the command's output and errors into responseText and responseError. SessionPool keeps one
 * session for each host, user and password until cleanServer closes it and removes its temporary
 * folder.
 */
using System.IO;
using System.Xml;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.ad_installer_toolkit.commands;
using com.precise.shared.cppi;
using Xunit;

namespace Remote.Tests
{
    /// <summary>Windows-style targets (this machine, and the Windows-style user over SSH): remote commands through cppi, local
    /// ones through cmd; and the session kinds side by side.</summary>
    public class WindowsTargetTests
    {
        public WindowsTargetTests()
        {
            // Every test starts from the installer folder, where the session code looks for its
            // packages.
            UnixTarget.StartInInstallerFolder();
        }

        /// <summary>
        /// Builds the prefix that every cppi command starts with, trailing space included. For
        /// example, host h, user u and password p give \\h -u:"u" -p:"p" followed by a space.
        /// </summary>
        private static string Credentials(string host, string user, string password)
        {
            return "\\\\" + host + " -u:\"" + user + "\" -p:\"" + password + "\" ";
        }

        [Fact]
        public void CppiRunsACommandInTheWorkingFolder()
        {
            string folder = UnixTarget.NewFolder();
            File.WriteAllText(Path.Combine(folder, "here.txt"), "x");
            cppiWrapper cppi = new cppiWrapper();
            // The -wd option sets the working folder, so a plain dir lists the marker file written
            // there.
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(Credentials(UnixTarget.ThisMachine, UnixTarget.User, UnixTarget.Password) + "-wd:\"" + folder + "\" \"dir\""));
            Assert.Contains("here.txt", cppi.responseText);
            Assert.Equal("", cppi.responseError);
        }

        [Fact]
        public void CppiCopiesAndRunsOnARemoteWindowsHost()
        {
            // Over SSH to the Windows-style user, whose cmd takes C:\Temp as /Temp.
            string name = "c" + System.Guid.NewGuid().ToString("N").Substring(0, 8), folder = "C:\\Temp\\" + name;
            string local = Path.Combine(Path.GetTempPath(), name + ".txt");
            File.WriteAllText(local, "x");
            string host = Credentials(UnixTarget.Host, UnixTarget.WindowsUser, UnixTarget.Password);
            cppiWrapper cppi = new cppiWrapper();
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(host + "md " + folder));
            // -cp copies the local file into the working folder.
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(host + "-wd:" + folder + " -cp \"" + local + "\""));
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(host + "-wd:\"" + folder + "\" \"dir\""));
            Assert.Contains(name + ".txt", cppi.responseText);
            // A failing command still returns non-zero; the failure shows only in responseError.
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(host + "-wd:\"" + folder + "\" \"type missing.txt\""));
            Assert.NotEqual("", cppi.responseError);
            // The folder is removed with rd /S /Q; its path is single-quoted inside the quoted
            // command.
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(host + "\"rd /S /Q '" + folder + "'\""));
            Assert.False(Directory.Exists("/Temp/" + name));
        }

        [Fact]
        public void CppiRefusesAWrongPassword()
        {
            cppiWrapper cppi = new cppiWrapper();
            // A rejected logon is the only case that returns 0. For this machine, the error names
            // the logon failure.
            Assert.Equal(0, cppi.ExecuteRemoteCmd(Credentials(UnixTarget.ThisMachine, UnixTarget.User, "wrong-password") + "\"echo Heartbeat\""));
            Assert.Contains("Logon failure", cppi.responseError);
            Assert.Equal(0, cppi.ExecuteRemoteCmd(Credentials(UnixTarget.Host, UnixTarget.WindowsUser, "wrong-password") + "\"echo Heartbeat\""));
            // Over SSH, the exact wording of the error is not fixed, only that there is one.
            Assert.NotEqual("", cppi.responseError);
        }

        /// <summary>
        /// Returns the trimmed text of the verify node, or else the whole response, so a failed
        /// assertion shows what came back.
        /// </summary>
        internal static string Verified(XmlDocument response)
        {
            XmlNode verify = response.SelectSingleNode("//verify");
            return verify == null ? response.OuterXml : verify.InnerText.Trim();
        }

        [Fact]
        public void CredentialsAndFoldersAreVerifiedThroughEachSessionKind()
        {
            string folder = UnixTarget.NewFolder();
            foreach (var target in UnixTarget.Targets)
            {
                Assert.Equal("true", Verified(ADInstallerServices.verifyServerCredentials(target.Item2, target.Item1, target.Item3, target.Item4)));
                Assert.Equal("true", Verified(ADInstallerServices.verifyFolderExist(target.Item2, target.Item1, target.Item3, target.Item4, folder)));
                // A missing folder still yields a verify node, holding false rather than an error.
                Assert.Equal("false", Verified(ADInstallerServices.verifyFolderExist(target.Item2, target.Item1, target.Item3, target.Item4, folder + "/missing")));
                ADInstallerServices.cleanServer(target.Item2, target.Item1, target.Item3, target.Item4);
            }
        }

        [Fact]
        public void OsIsDetectedThroughEachSessionKind()
        {
            // The detector comes in the SQL package: Win.exe unpacks it on this machine, Unix.zip goes to the Unix target.
            DetectOsCmd local = new DetectOsCmd(SessionPool.getSession(UnixTarget.ThisMachine, OSType.Local, "", ""));
            // The local detector reports the platform name this process sees.
            Assert.Equal(System.Environment.OSVersion.Platform.ToString(), local.GetOs(null).Trim());
            AbstractSession unix = SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
            Assert.Equal("Linux", new DetectOsCmd(unix).GetOs(null).Trim());
            unix.closeSession();
            // A session that cannot log on yields an execute response containing -1, not an
            // exception.
            Assert.Contains("-1", new DetectOsCmd(SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, "wrong-password")).execute().OuterXml);
            ADInstallerServices.cleanServer(UnixTarget.ThisMachine, OSType.Local, "", "");
            ADInstallerServices.cleanServer(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
        }

        [Fact]
        public void PooledSessionIsReusedUntilTheServerIsCleaned()
        {
            // A Unix session keeps its shell and its temporary folder on the target between commands.
            AbstractSession session = SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
            // The session runs commands directly and trims nothing itself.
            Assert.Equal("apmtest", session.execute("whoami", "").Trim());
            string temp = session.TempDir;
            Assert.True(Directory.Exists(temp));
            session.closeSession();
            // A returned session is handed out again for the same host, user and password.
            Assert.Same(session, SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password));
            // The password is part of the pool key, so a different password gets a session of its
            // own.
            Assert.NotSame(session, SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, "other-password"));
            session.closeSession();
            ADInstallerServices.cleanServer(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
            // cleanServer closes the pooled session and deletes its temporary folder on the
            // target.
            Assert.False(session.IsOpen);
            Assert.False(Directory.Exists(temp));
            // After cleaning, the pool builds a new session instead of reusing the closed one.
            Assert.NotSame(session, SessionPool.getSession(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password));
        }

        [Fact]
        public void WrongPasswordGivesAnErrorResponse()
        {
            foreach (var target in UnixTarget.Targets)
            {
                // The local kind is skipped because it logs on with no user or password, so there
                // is nothing to get wrong.
                if (target.Item1 == OSType.Local)
                    continue;
                XmlDocument response = ADInstallerServices.verifyServerCredentials(target.Item2, target.Item1, target.Item3, "wrong-password");
                Assert.Null(response.SelectSingleNode("//verify"));
                // A failed logon is reported with -1 in the response.
                Assert.Contains("-1", response.OuterXml);
            }
        }
    }
}
