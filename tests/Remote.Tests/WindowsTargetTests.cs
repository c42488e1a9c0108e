using System.IO;
using System.Xml;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.cppi;
using com.precise.shared.utils;
using Xunit;

namespace Remote.Tests
{
    /// <summary>This machine as the Windows-style target: remote commands through cppi, local ones through cmd.</summary>
    public class WindowsTargetTests
    {
        public WindowsTargetTests()
        {
            // The installer runs its tools (cppi.exe, cmd.exe, the detector packages) from the folder it starts in, its own.
            string folder = Path.GetDirectoryName(typeof(WindowsTargetTests).Assembly.Location);
            while (!Directory.Exists(Path.Combine(folder, "036_comprecise")))
                folder = Path.GetDirectoryName(folder);
            Directory.SetCurrentDirectory(Path.Combine(folder, "036_comprecise", "bin"));
            clsUtils.STARTUP_WORKING_DIR = Directory.GetCurrentDirectory();
        }

        private static string Credentials(string password)
        {
            return "\\\\" + UnixTarget.Host + " -u:\"" + UnixTarget.User + "\" -p:\"" + password + "\" ";
        }

        [Fact]
        public void CppiRunsACommandInTheWorkingFolder()
        {
            string folder = UnixTarget.NewFolder();
            File.WriteAllText(Path.Combine(folder, "here.txt"), "x");
            cppiWrapper cppi = new cppiWrapper();
            Assert.NotEqual(0, cppi.ExecuteRemoteCmd(Credentials(UnixTarget.Password) + "-wd:\"" + folder + "\" \"dir\""));
            Assert.Contains("here.txt", cppi.responseText);
            Assert.Equal("", cppi.responseError);
        }

        [Fact]
        public void CppiRefusesAWrongPassword()
        {
            cppiWrapper cppi = new cppiWrapper();
            Assert.Equal(0, cppi.ExecuteRemoteCmd(Credentials("wrong-password") + "\"echo Heartbeat\""));
            Assert.Contains("Logon failure", cppi.responseError);
        }

        private static string Verified(XmlDocument response)
        {
            XmlNode verify = response.SelectSingleNode("//verify");
            return verify == null ? response.OuterXml : verify.InnerText.Trim();
        }

        [Fact]
        public void CredentialsAndFoldersAreVerifiedThroughEachSessionKind()
        {
            string folder = UnixTarget.NewFolder();
            foreach (OSType kind in new[] { OSType.Windows, OSType.Unix, OSType.Local })
            {
                string user = kind == OSType.Local ? "" : UnixTarget.User;
                string password = kind == OSType.Local ? "" : UnixTarget.Password;
                Assert.Equal("true", Verified(ADInstallerServices.verifyServerCredentials(UnixTarget.Host, kind, user, password)));
                Assert.Equal("true", Verified(ADInstallerServices.verifyFolderExist(UnixTarget.Host, kind, user, password, folder)));
                Assert.Equal("false", Verified(ADInstallerServices.verifyFolderExist(UnixTarget.Host, kind, user, password, folder + "/missing")));
                ADInstallerServices.cleanServer(UnixTarget.Host, kind, user, password);
            }
        }

        [Fact]
        public void WrongPasswordGivesAnErrorResponse()
        {
            foreach (OSType kind in new[] { OSType.Windows, OSType.Unix })
            {
                XmlDocument response = ADInstallerServices.verifyServerCredentials(UnixTarget.Host, kind, UnixTarget.User, "wrong-password");
                Assert.Null(response.SelectSingleNode("//verify"));
                Assert.Contains("-1", response.OuterXml);
            }
        }

        [Fact]
        public void DatabasesAreDiscoveredOnTheTarget()
        {
            string settings = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "apm-databases.xml");
            File.WriteAllText(settings, "<databases><sql-server instance='SQLTEST' user='sa' password='p%w' edition='Standard Edition'"
                + " collation='Latin1_General_CI_AS' data-path='C:\\data'><database name='sales' case-sensitive='false'/></sql-server>"
                + "<oracle sid=\"ORCL\" home=\"C:\\oracle\\db_1\"/></databases>");
            try
            {
                foreach (OSType kind in new[] { OSType.Windows, OSType.Local })
                {
                    string user = kind == OSType.Local ? "" : UnixTarget.User;
                    string password = kind == OSType.Local ? "" : UnixTarget.Password;
                    XmlDocument instances = ADInstallerServices.discoverSQLInstances(UnixTarget.Host, kind, user, password);
                    Assert.Equal("SQLTEST", instances.SelectSingleNode("//row/instance-name").InnerText.Trim());
                    XmlDocument details = ADInstallerServices.discoverSQLInstanceDetails(UnixTarget.Host, kind, user, password, "SQLTEST", "sa", "p%w");
                    Assert.Equal("sales", details.SelectSingleNode("//row/database").InnerText.Trim());
                    Assert.Equal("Latin1_General_CI_AS", details.SelectSingleNode("//row/collation").InnerText.Trim());
                    Assert.NotNull(details.SelectSingleNode("//notify-not-Enterprise"));
                    Assert.Equal("true", Verified(ADInstallerServices.verifySqlLogin(UnixTarget.Host, kind, user, password, "SQLTEST", "sales", "sa", "p%w")));
                    Assert.Null(ADInstallerServices.verifySqlLogin(UnixTarget.Host, kind, user, password, "SQLTEST", "sales", "sa", "wrong").SelectSingleNode("//verify"));
                    Assert.Equal("ORCL", ADInstallerServices.discoverOracleInstances(UnixTarget.Host, kind, user, password).SelectSingleNode("//row/sid").InnerText.Trim());
                    ADInstallerServices.cleanServer(UnixTarget.Host, kind, user, password);
                }
                // A Unix target: the package goes there by SFTP, is unzipped and run in the shell.
                File.Copy(settings, Path.Combine(UnixTarget.Home, "apm-databases.xml"), true);
                XmlDocument oracle = ADInstallerServices.discoverOracleInstances(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
                Assert.Equal("ORCL", oracle.SelectSingleNode("//row/sid").InnerText.Trim());
                Assert.Equal("C:\\oracle\\db_1", oracle.SelectSingleNode("//row/homeDir").InnerText.Trim());
                ADInstallerServices.cleanServer(UnixTarget.Host, OSType.Unix, UnixTarget.User, UnixTarget.Password);
            }
            finally
            {
                File.Delete(settings);
                File.Delete(Path.Combine(UnixTarget.Home, "apm-databases.xml"));
            }
        }
    }
}
