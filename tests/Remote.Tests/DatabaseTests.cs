/*
 * Tests SQL Server and Oracle discovery and checks through each session kind that
 * UnixTarget.Targets yields. The constructor writes one settings document to the three user
 * folders that the detectors read, and Dispose removes the files. xUnit builds a new instance for
 * each test, so every test starts with fresh settings files. Each test ends with cleanServer, so a
 * pooled session and its server files do not carry over into the next target or test.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using com.precise.shared.ad_installer_toolkit;
using Xunit;

namespace Remote.Tests
{
    /// <summary>SQL Server and Oracle discovery through each session kind, from the databases the settings file describes.</summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Holds three SQL Server instances and one Oracle SID. SQLTEST is a Standard Edition
        /// instance with one database. OLDSQL and NEWSQL differ only in their version strings.
        /// Under ORCL, system has DBA privileges, scott has none, and there are a temporary and a
        /// permanent tablespace.
        /// </summary>
        private const string Databases = "<databases>"
            + "<sql-server instance='SQLTEST' user='sa' password='p%w' edition='Standard Edition' collation='Latin1_General_CI_AS' data-path='C:\\data'"
            + " version='Microsoft SQL Server 2008 R2 (RTM) - 10.50.1600.1 (X64)'><database name='sales' case-sensitive='false'/></sql-server>"
            + "<sql-server instance='OLDSQL' user='sa' password='pw' version='Microsoft SQL Server  2000 - 8.00.2039 (Intel X86)'/>"
            + "<sql-server instance='NEWSQL' user='sa' password='pw' version='Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64)'/>"
            + "<oracle sid='ORCL' home='C:\\oracle\\db_1'>"
            + "<user name='system' password='manager' privileges='DBA' default-tablespace='SYSTEM' temp-tablespace='TEMP'/>"
            + "<user name='scott' password='tiger' default-tablespace='USERS' temp-tablespace='TEMP'/>"
            + "<tablespace name='TEMP' contents='TEMPORARY' file='C:\\oradata\\temp01.dbf'/>"
            + "<tablespace name='USERS' contents='PERMANENT' file='C:\\oradata\\users01.dbf'/></oracle></databases>";

        // This machine's user (this machine as the target, and SQL Server seen from a Unix session), the Unix target's and the Windows host's.
        private readonly string[] settings = { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "apm-databases.xml"),
            Path.Combine(UnixTarget.Home, "apm-databases.xml"), "/home/" + UnixTarget.WindowsUser + "/apm-databases.xml" };

        /// <summary>
        /// Switches to the installer folder first, then writes the same settings to all three
        /// paths.
        /// </summary>
        public DatabaseTests()
        {
            UnixTarget.StartInInstallerFolder();
            foreach (string file in settings)
                File.WriteAllText(file, Databases);
        }

        public void Dispose()
        {
            foreach (string file in settings)
                File.Delete(file);
        }

        /// <summary>
        /// Reads the numeric result code of a response. It throws if the response has no error/code
        /// node.
        /// </summary>
        private static string Code(XmlDocument response)
        {
            return response.SelectSingleNode("//error/code").InnerText;
        }

        [Fact]
        public void SqlServerIsDiscoveredAndCheckedThroughEachSessionKind()
        {
            // Each target is a tuple of session kind, host, user and password.
            foreach (var target in UnixTarget.Targets)
            {
                OSType kind = target.Item1;
                string host = target.Item2, user = target.Item3, password = target.Item4;
                XmlDocument instances = ADInstallerServices.discoverSQLInstances(host, kind, user, password);
                Assert.Equal("SQLTEST", instances.SelectSingleNode("//row/instance-name").InnerText.Trim());
                // The SQL login passed here must match the sa password in the settings for details
                // to be returned.
                XmlDocument details = ADInstallerServices.discoverSQLInstanceDetails(host, kind, user, password, "SQLTEST", "sa", "p%w");
                Assert.Equal("sales", details.SelectSingleNode("//row/database").InnerText.Trim());
                Assert.Equal("Latin1_General_CI_AS", details.SelectSingleNode("//row/collation").InnerText.Trim());
                // SQLTEST's edition is Standard Edition, so the response must carry the
                // not-Enterprise notice.
                Assert.NotNull(details.SelectSingleNode("//notify-not-Enterprise"));
                // Verified returns the whole response when there is no verify node, so a failed
                // assertion shows what came back.
                Assert.Equal("true", WindowsTargetTests.Verified(ADInstallerServices.verifySqlLogin(host, kind, user, password, "SQLTEST", "sales", "sa", "p%w")));
                // A wrong SQL password gives a response without a verify node, not a verify node
                // holding false.
                Assert.Null(ADInstallerServices.verifySqlLogin(host, kind, user, password, "SQLTEST", "sales", "sa", "wrong").SelectSingleNode("//verify"));
                XmlDocument version = ADInstallerServices.verifySqlVersion(host, kind, user, password, "SQLTEST", "sales", "sa", "p%w");
                // Code 0 accepts the 2008 R2 version string, which is echoed back as found.
                Assert.Equal("0", Code(version));
                Assert.StartsWith("Microsoft SQL Server 2008 R2", version.SelectSingleNode("//row/version").InnerText);
                ADInstallerServices.cleanServer(host, kind, user, password);
            }
        }

        [Fact]
        public void SqlVersionsOutsideTheSupportedListAreRefused()
        {
            // 2000 is listed as not supported, 2019 in neither list of SQLVersions.xml.
            Assert.Equal("3", Code(ADInstallerServices.verifySqlVersion(UnixTarget.ThisMachine, OSType.Local, "", "", "OLDSQL", "master", "sa", "pw")));
            // The two refusals carry different codes. This code must be checked for NEWSQL, whose
            // version is listed nowhere.
            Assert.Equal("12345", Code(ADInstallerServices.verifySqlVersion(UnixTarget.ThisMachine, OSType.Local, "", "", "NEWSQL", "master", "sa", "pw")));
            ADInstallerServices.cleanServer(UnixTarget.ThisMachine, OSType.Local, "", "");
        }

        [Fact]
        public void OracleInstancesAndDetailsAreDiscoveredThroughEachSessionKind()
        {
            // On a Unix target the package goes there by SFTP, is unzipped and run in the shell.
            foreach (var target in UnixTarget.Targets)
            {
                OSType kind = target.Item1;
                string host = target.Item2, user = target.Item3, password = target.Item4;
                XmlDocument instances = ADInstallerServices.discoverOracleInstances(host, kind, user, password);
                Assert.Equal("ORCL", instances.SelectSingleNode("//row/sid").InnerText.Trim());
                Assert.Equal("C:\\oracle\\db_1", instances.SelectSingleNode("//row/homeDir").InnerText.Trim());
                XmlDocument details = ADInstallerServices.discoverOracleInstanceDetails(host, kind, user, password, "C:\\oracle\\db_1", "ORCL", "1521", "system", "manager");
                Assert.Equal("0", Code(details));
                // The users come back upper-cased and in settings order, so this join is exact.
                Assert.Equal("SYSTEM,SCOTT", string.Join(",", details.SelectNodes("//user/detected/rowset/row/user").Cast<XmlNode>().Select(n => n.InnerText)));
                // Only the tablespace whose contents are TEMPORARY is reported as the temporary
                // one.
                Assert.Equal("TEMP", details.SelectSingleNode("//temp-tablespace/detected/rowset/row/temp-tablespace").InnerText);
                // The file location is the folder of the tablespace files, without the file names.
                Assert.Equal("C:\\oradata", details.SelectSingleNode("//file-location/detected/rowset/row/file-location").InnerText);
                // The refusals of each detector: Win.exe (that of a local session) and the Unix scripts.
                if (kind != OSType.Windows)
                {
                    // The wrong password for system is refused with the detector's error
                    // description, not an empty result.
                    XmlDocument refused = ADInstallerServices.discoverOracleInstanceDetails(host, kind, user, password, "C:\\oracle\\db_1", "ORCL", "1521", "system", "wrong");
                    Assert.Contains("Invalid username/password", refused.SelectSingleNode("//error/description").InnerText);
                    // scott's login succeeds but has no privileges attribute, so the refusal is
                    // for lacking DBA.
                    XmlDocument noDba = ADInstallerServices.discoverOracleInstanceDetails(host, kind, user, password, "C:\\oracle\\db_1", "ORCL", "1521", "scott", "tiger");
                    Assert.Contains("no DBA", noDba.SelectSingleNode("//error/description").InnerText);
                }
                ADInstallerServices.cleanServer(host, kind, user, password);
            }
        }

        [Fact]
        public void OracleDetailsWithAnEmptyPasswordAreRefused()
        {
            // An empty password is refused like a wrong one, not passed through as a missing
            // argument.
            XmlDocument refused = ADInstallerServices.discoverOracleInstanceDetails(UnixTarget.ThisMachine, OSType.Local, "", "", "C:\\oracle\\db_1", "ORCL", "1521", "system", "");
            Assert.Contains("Invalid username/password", refused.SelectSingleNode("//error/description").InnerText);
            ADInstallerServices.cleanServer(UnixTarget.ThisMachine, OSType.Local, "", "");
        }

        [Fact]
        public void TwoSessionsOfOneLoginGoBackToThePool()
        {
            // Two commands for one host and login at a time take a session each; both are handed back.
            AbstractSession first = SessionPool.getSession(UnixTarget.ThisMachine, OSType.Local, "", "");
            // The second request comes while the first session is still out, so it has to get a
            // session of its own.
            AbstractSession second = SessionPool.getSession(UnixTarget.ThisMachine, OSType.Local, "", "");
            first.closeSession();
            second.closeSession();
            // Once both sessions are returned, the next request for the same login gets the first
            // session back.
            Assert.Same(first, SessionPool.getSession(UnixTarget.ThisMachine, OSType.Local, "", ""));
            // The session is returned again so cleanServer finds it idle.
            first.closeSession();
            ADInstallerServices.cleanServer(UnixTarget.ThisMachine, OSType.Local, "", "");
        }
    }
}
