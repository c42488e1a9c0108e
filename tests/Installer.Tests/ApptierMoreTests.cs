/*
 * Runs the apptier wizards end to end. Each xUnit test starts the servers and registers two agent
 * machines and an arm technology over HTTP. It sets up any prerequisite instances, then starts a
 * FormRun action in a child process that opens a wizard from the edit or the install command line.
 * The action drives the wizard's controls, prints what it saw and the summary the server sent,
 * then closes the wizard. The test asserts on that printout joined with every request the servers
 * recorded. Each Stand is one logged-in setup session. The More helpers wait for the shown step's
 * pending requests to drain before they touch a control.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The siebel, sap, tuxedo, mq, sdk, oracle, oa, sybase replication and other apptier wizards, each opened in a
    /// child process (FormRun) from its debug edit command line on an instance set up on the GUI server stand-in, or
    /// from its install command line through the new-instance dialog: the values typed reach the server, whose summary
    /// the wizard shows; each step's rules (required fields, port masks and ranges, password confirmation) keep the
    /// wizard on the step.
    /// </summary>
    public class ApptierMoreTests
    {
        [Fact]
        public void SiebelRunsOnADatabaseInstanceSetUpAndNeedsItsUser()
        {
            // The OR instance ORA1 is set up first so that siebel-database-instance-name can refer
            // to it. The edited SB instance is then set up with the remaining values, and its id
            // goes on the edit command line.
            string summary = Edit("MoreSiebel", "SB", new[] { "OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1" },
                "collector-server-machine-name", "localhost", "instance-name", "ENT1", "siebel-database-instance-name", "ORA1", "siebel-path", "/opt/siebel",
                "siebel-user", "sadmin");
            // MoreSiebel prints this after pressing Next with an empty user: "stayed" means no
            // request went out and StepSiebelProperties was still shown.
            Assert.Contains("user required: stayed", summary);
            // gw-siebel is typed only in the child process, so finding it in the server's summary
            // shows that the wizard's value reached the server.
            Assert.Contains("siebel-gateway-server\tgw-siebel", summary);
            Assert.Contains("siebel-database-instance-name\tORA1", summary);
        }

        [Fact]
        public void SapLogonGroupConnectionAndItsAdvancedDialog()
        {
            // The instance is set up with the application-server connection type. The action
            // switches to logon-group, which must enable cmbLogonGroup before PUBLIC is typed into
            // it.
            string summary = Edit("MoreSap", "SP", null, "instance-name", "SAP1", "sap-system", "S01", "default-app-server", "localhost", "db-system-number", "00",
                "sap-user", "sapu", "client-id", "100", "sap-connection-type", "application-server");
            Assert.Contains("logon group enabled: True", summary);
            // The action closes the advanced dialog with OK, so its set request appears among the
            // recorded requests.
            Assert.Contains("apptier-set-advanced", summary);
            Assert.Contains("sap-logon-group\tPUBLIC", summary);
        }

        [Fact]
        public void TuxedoTakesTheTypedConfigurationAndItsNetworkDialog()
        {
            string summary = Edit("MoreTuxedo", "TU", null, "collector-server-machine-name", "localhost", "instance-name", "TUX1", "tuxedo-directory", "/opt/tux",
                "tuxedo-config-file", "/opt/tux/ubb");
            // MoreTuxedo closes the advanced dialog with OK, and the set request the test looks
            // for here is apptier-set-network.
            Assert.Contains("apptier-set-network", summary);
            // The instance is set up with /opt/tux/ubb; the summary holds ubb2, the value typed
            // over it in the wizard.
            Assert.Contains("tuxedo-config-file\t/opt/tux/ubb2", summary);
        }

        [Fact]
        public void MqQueueManagerBringsItsPathsAndTheAdvancedCancelIsSent()
        {
            string summary = Edit("MoreMq", "MQ", null, "collector-server-machine-name", "localhost", "instance-name", "MQ1", "mq-queue-manager-name", "QM1",
                "mq-home-directory", "/opt/mqm", "mq-library", "/opt/mqm/lib");
            // The library printed is the one set up with the instance, read once txtLib was
            // filled.
            Assert.Contains("library: /opt/mqm/lib", summary);
            // /var/mqm is typed over the /opt/mqm that was set up; cancelling the advanced dialog
            // afterwards must leave it in place.
            Assert.Contains("mq-home-directory\t/var/mqm", summary);
        }

        [Fact]
        public void SdkArmTechnologyOpensItsOwnStep()
        {
            // Run registers S1 with agent-type arm. The summary holds /opt/sdk2, typed over the
            // /opt/sdk that was set up.
            string summary = Edit("MoreSdk", "S1", null, "instance-server-machine-name", "localhost", "instance-name", "SDK1", "sdk-library-path", "/opt/sdk");
            Assert.Contains("sdk-library-path\t/opt/sdk2", summary);
        }

        [Fact]
        public void ReplicationServerOnAWindowsServerGoesStraightToTheAse()
        {
            Assert.Contains("at the ASE step", Edit("MoreReplicationWindows", "RS", null, ReplicationValues("127.0.0.1")));
        }

        [Fact]
        public void OracleNewUserNeedsItsPasswordConfirmedAndShowsTheSchema()
        {
            string summary = Edit("MoreOracleNewUser", "OR", null, "collector-server-machine-name", "localhost", "instance-name", "ORA1", "oracle-home", "/u01/ora",
                "oracle-version", "11g", "oracle-port", "1521", "oracle-dba-user", "system", "oracle-connect-as", "SYSDBA");
            // MoreKeys types 6, 5, 5, 3, 6 and reads back 6553, so the fifth key was marked
            // handled and not appended. The newline pins the end of the text.
            Assert.Contains("port 65536 typed: 6553\n", summary);
            // The caption of the message shown on Next when the password a1 and the confirmation
            // a2 differ.
            Assert.Contains("confirmation: 762", summary);
            Assert.Contains("schema: CREATE USER PRECISE", summary);
            // 1522 is typed with MoreType after the keyed attempt, and it replaces the 1521 that
            // was set up.
            Assert.Contains("oracle-port\t1522", summary);
            Assert.Contains("oracle-i3-user\tPRECISE", summary);
        }

        [Fact]
        public void OracleExistingUserChosenBackFromTheSchemaGoesToTheSummary()
        {
            string summary = Edit("MoreOracleUserBack", "OR", null, "collector-server-machine-name", "localhost", "instance-name", "ORA1", "oracle-home", "/u01/ora",
                "oracle-version", "11g", "oracle-port", "1521", "oracle-dba-user", "system", "oracle-connect-as", "SYSDBA");
            // The new user typed first is dropped once the step goes back and the existing user
            // SYSTEM is chosen.
            Assert.Contains("oracle-i3-user\tSYSTEM", summary);
        }

        [Fact]
        public void OracleInstallWithAnExistingUserAndTheAdvancedTabs()
        {
            // The first Oracle instance: its SID, home, port, version and users are those the server detects (apm-databases.xml).
            string summary = Run("MoreOracleInstall", "OR", null, null, null,
                "<oracle sid='ORA1' home='/u01/ora' port='1521' version='11g'><user name='PRECISE'/><user name='SYSTEM'/></oracle>");
            Assert.Contains("home: /u01/ora", summary);
            // Of the two users in the XML, only the one matching the typed PRE is listed; the
            // newline shows that no other name follows.
            Assert.Contains("users: PRECISE\n", summary);
            Assert.Contains(" apptier-set-user-filter", summary);
            Assert.Contains("tabs: tabFocalPoint,tabInterpoint,tabSettings,tabStorage,tabSchema,tabRAC", summary);
            Assert.Contains("oracle-tablespaces-folder\t/tmp", summary);
            Assert.Contains("oracle-i3-user\tPRECISE", summary);
            // Counts the request lines in which apptier-get-advanced stands as a whole
            // space-separated word.
            Assert.Equal(3, summary.Split('\n').Count(l => l.Split(' ').Contains("apptier-get-advanced")));
        }

        [Fact]
        public void OaFormsServletRunsInAJvmSetUpHere()
        {
            string summary = Install("MoreOaServlet", "OA", new[] { "OR", "collector-server-machine-name", "127.0.0.1", "instance-name", "ORA1", "oracle-cluster-name", "RAC1" },
                new[] { "JE", "collector-server-machine-name", "localhost", "instance-name", "JVM1" });
            // MoreAdvanced prints the tab names because a check box is named. The trailing newline
            // pins that these two tabs are all of them.
            Assert.Contains("tabs: tabFocalPoint,tabRAC\n", summary);
            // One detected row: its text, the instance, then its second column, the server.
            Assert.Contains("rac: ORA1 127.0.0.1\n", summary);
            Assert.Contains("name=\"ORA1\" server=\"127.0.0.1\"", summary);
            // True because the action checked m_chkAlerts in the advanced dialog.
            Assert.Contains("install-alerts-customized\ttrue", summary);
            Assert.Contains("j2ee-instance-name\tJVM1", summary);
            Assert.Contains("oa-form-mode\tforms_servlet", summary);
            Assert.Contains("instance-name\tOA1", summary);
        }

        [Fact]
        public void OaFormsListenerNeedsANetworkPort()
        {
            // ORA1 is set up first so that oracle-instance-name can name it. The edited OA
            // instance starts in listener mode with no port.
            string summary = Edit("MoreOaListener", "OA", new[] { "OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1" },
                "collector-server-machine-name", "localhost", "instance-server-machine-name", "localhost", "oracle-instance-name", "ORA1", "install-insight", "true",
                "oa-form-mode", "listener", "oa-real-instance-name", "PROD", "instance-name", "OA1");
            // The caption of the message shown when Next is pressed on StepOANetwork before any
            // port was added.
            Assert.Contains("no port: 136", summary);
            // 9000 is the port typed and added after that message.
            Assert.Contains("port=\"9000\"", summary);
        }

        [Fact]
        public void OtherStaticPortsRangeMustGoUp()
        {
            // OT0 is set up before the install. The action selects it in the new wizard, then
            // types OT2 over its name.
            string summary = Install("MoreOtherStatic", "OT", new[] { "OT", "instance-server-machine-name", "localhost", "instance-name", "OT0", "other-apptier-type", "tcp",
                "other-protocol-type", "http", "other-monitor-method", "local", "other-monitor-ports", "static" });
            // The caption of the message shown when Add is pressed with a from port of 9100 above
            // a to port of 9000.
            Assert.Contains("9100-9000: 135", summary);
            Assert.Contains("from=\"9000\" to=\"9100\"", summary);
            Assert.Contains("install-alerts-customized\ttrue", summary);
            Assert.Contains("other-apptier-type\ttcp", summary);
        }

        [Fact]
        public void OtherDynamicPortsTakeTheProgramsTyped()
        {
            string summary = Edit("MoreOtherDynamic", "OT", null, "instance-server-machine-name", "localhost", "instance-name", "OT1", "other-apptier-type", "tcp",
                "other-protocol-type", "http", "other-monitor-method", "local", "other-monitor-ports", "static");
            // The caption shown on Next from StepOtherDynamicPorts before any program was added.
            Assert.Contains("no program: 137", summary);
            Assert.Contains("program=\"srv.exe\"", summary);
            // The instance is set up as static and ends as dynamic because the action chose
            // optDynamic.
            Assert.Contains("other-monitor-ports\tdynamic", summary);
        }

        [Fact]
        public void OtherRemoteMonitorChoosesItsServers()
        {
            string summary = Edit("MoreOtherRemote", "OT", null, "instance-server-machine-name", "localhost", "instance-name", "OT1", "other-apptier-type", "tcp",
                "other-protocol-type", "http", "other-monitor-method", "local", "other-monitor-ports", "static");
            // Next on StepOtherMonitor with no server chosen keeps the wizard on the step.
            Assert.Contains("none chosen: stayed", summary);
            Assert.Contains("remote-server=\"127.0.0.1\"", summary);
            // Set up as local, the method becomes remote because the action chose optRemote.
            Assert.Contains("other-monitor-method\tremote", summary);
        }

        [Fact]
        public void ReplicationServerOnAUnixServerAsksForItsOsUser()
        {
            // Only an OR instance is set up. The RS instance is made through the new-instance
            // dialog on the localhost agent, which Run registers with no flavor.
            string summary = Install("MoreReplicationUnix", "RS", new[] { "OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1" });
            // MoreKeys left the box empty after the key 0. The action prints it between single
            // quotes, which Run turns into the double quotes matched here.
            Assert.Contains("port 0 typed: \"\" stayed", summary);
            // txtDomain on the OS authentication step is disabled.
            Assert.Contains("domain: False", summary);
            Assert.Contains("os-user\tsybase", summary);
            Assert.Contains("sybase-replication-server-rssd-instance\tASE1", summary);
            Assert.Contains("sybase-replication-server-instance-name\tRS2", summary);
            Assert.Contains("install-alerts-customized\ttrue", summary);
        }

        private static string[] ReplicationValues(string server)
        {
            return new[]
            {
                "collector-server-machine-name", server, "instance-server-machine-name", "rshost", "sybase-replication-server-instance-name", "RS1",
                "sybase-replication-server-port", "2500", "sybase-replication-server-i3-user", "sa", "sybase-replication-server-sql-ini-path", "/opt/sybase"
            };
        }

        /// <summary>
        /// A stand-in with two agents of this machine added, localhost and 127.0.0.1 (a Windows server), an SDK technology S1
        /// (arm), the instance set up before (when given) and the instance edited; the action drives the wizard in a
        /// child process. Returns what the action printed, then the requests the stand-in received.
        /// </summary>
        private static string Edit(string action, string technology, string[] before, params string[] nameValues)
        {
            // A non-null nameValues makes Run use the edit command line, and databases stays null.
            return Run(action, technology, before, nameValues, null);
        }

        /// <summary>As Edit, but the wizard is opened by the install command line (its new-instance dialog), after the instances given are set up in App1/Tier1.</summary>
        private static string Install(string action, string technology, params string[][] before)
        {
            // For example, Install("MoreOaServlet", "OA", orValues, jeValues) sets up orValues as
            // before and jeValues through more, in that order. With no arrays, FirstOrDefault
            // gives null, nothing is set up, and the wizard opens from the install command line.
            return Run(action, technology, before.FirstOrDefault(), null, before.Skip(1).ToArray());
        }

        /// <summary>As Edit or Install (no values: the install command line); databases, when given, is what the servers' apm-databases.xml holds.</summary>
        private static string Run(string action, string technology, string[] before, string[] nameValues, string[][] more, string databases = null)
        {
            Installer installer = new Installer();
            // The XML is written into installer.Temp before the servers are created on the next
            // lines.
            if (databases != null) File.WriteAllText(Path.Combine(installer.Temp, "apm-databases.xml"), "<databases>" + databases + "</databases>");
            int windows = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, true, "-env", "App1", "-agent", "127.0.0.1:" + windows))
            {
                Stand stand = new Stand(servers);
                stand.Ask("setup", "setup-process", "server", "handle-server-machine-name", "localhost", "server-machine-port-localhost", servers.AgentPort.ToString());
                stand.Ask("setup", "setup-process", "server", "handle-server-machine-name", "127.0.0.1", "server-machine-port-127.0.0.1", windows.ToString(),
                    "server-machine-flavor-127.0.0.1", "Windows");
                // S1 is added as an arm technology; the SDK test edits an instance of it.
                stand.Ask("add-technology", "technology-name", "Sdk1", "technology-code", "S1", "agent-type", "arm");
                if (before != null)
                {
                    // before[0] is the technology code and the rest are its name-value pairs. The
                    // instance is set up in a session of its own.
                    new Stand(servers).Setup(before[0], before.Skip(1).ToArray());
                }
                // Each further instance gets a fresh Stand, so it has its own login and session,
                // and runs after before.
                foreach (string[] instance in more ?? new string[0][]) new Stand(servers).Setup(instance[0], instance.Skip(1).ToArray());
                // With nothing set up, Tier1 is made as a wizard's start makes a tier typed in the new-instance dialog.
                if (databases != null) new Stand(servers).Ask("start-installer", "setup-process", "apptier-" + technology, "setup-mode", "install", "environment-name", "App1", "apptier-name", "Tier1");
                // With no values the install command line is used. With values, the edited
                // instance is first set up in a fresh session, and the id Setup returns follows
                // the technology code on the edit command line.
                string output = nameValues == null
                    ? FormRun.Run(installer, action, "debug", "install", "localhost", servers.GuiPort.ToString(), "x", "", "en", "false")
                    : FormRun.Run(installer, action, "debug", "edit", "localhost", servers.GuiPort.ToString(), technology, new Stand(servers).Setup(technology, nameValues), "en", "false");
                // The summary's text shows the quotes of the values as single ones.
                lock (servers.Requests) return output.Replace("'", "\"") + "\n" + string.Join("\n", servers.Requests);
            }
        }

        /// <summary>Requests to the stand-in, as the installer sends them, in one setup session.</summary>
        private sealed class Stand
        {
            private readonly Servers m_servers;
            /// <summary>
            /// One cookie container per Stand carries the login's cookie to every later Post of
            /// this instance.
            /// </summary>
            private readonly CookieContainer m_cookies = new CookieContainer();
            /// <summary>
            /// The id from __session_start, sent with every Ask and every progress poll of this
            /// Stand.
            /// </summary>
            private readonly string m_session;

            internal Stand(Servers servers)
            {
                m_servers = servers;
                // The login goes first, so the session start that follows is posted with the
                // cookie it sets.
                Post("in-infra", "<root name='GUI'><request id='100'><user command='login'><username>admin</username><password>"
                    + new EncryptionMethodI3Internal().encrypt("admin") + "</password></user></request></root>");
                // The session id is read from the session-id element of the answer to
                // __session_start.
                m_session = Post("in-setup-progress", "<requests><request type='__session_start'/></requests>").SelectSingleNode("//session-id").InnerText;
            }

            /// <summary>An instance of the technology installed in App1/Tier1 with the values; returns its id (the summary of its session holds it).</summary>
            internal string Setup(string technology, params string[] nameValues)
            {
                // start-installer and setup share these setup-process and setup-mode parameters.
                string[] process = { "setup-process", "apptier-" + technology, "setup-mode", "install" };
                // start-installer names the environment App1 and the tier Tier1; only after it
                // does setup send the instance's values.
                Ask("start-installer", process.Concat(new[] { "environment-name", "App1", "apptier-name", "Tier1" }).ToArray());
                Ask("setup", process.Concat(nameValues).ToArray());
                // The single value makes the count odd, so Ask sends it as required elements. The
                // id is read from the first row of the summary's instance-id rowset.
                return Ask("apptier-get-summary", "<instance-id/>").SelectSingleNode("//instance-id/selected/rowset/row/instance-id").InnerText;
            }

            /// <summary>A setup handler request (the last value, when odd, its required elements), its progress followed to the end; it must not fail.</summary>
            internal XmlDocument Ask(string id, params string[] nameValues)
            {
                StringBuilder parameters = new StringBuilder();
                // For example, Ask("apptier-get-summary", "<instance-id/>") has one value, so
                // required is "<instance-id/>" and the loop adds no parameter. With an even count,
                // required is empty.
                string required = nameValues.Length % 2 == 1 ? nameValues[nameValues.Length - 1] : "";
                // The condition i + 1 < Length stops before an odd last value, so that value is
                // never sent as a parameter.
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                {
                    parameters.Append("<parameter name='" + nameValues[i] + "' value='" + nameValues[i + 1] + "'/>");
                }
                XmlDocument answer = Post("in-setup-progress", "<requests><request type='gui-setup-handler' id='" + id + "'><parameters>" + parameters
                    + "</parameters><required-response-elements>" + required + "</required-response-elements><session-id>" + m_session + "</session-id></request></requests>");
                // While the answer holds a progress element, __progress is polled in the same
                // session until an answer comes without one.
                while (answer.SelectSingleNode("//progress") != null)
                {
                    answer = Post("in-setup-progress", "<requests><request type='__progress'><session-id>" + m_session + "</session-id></request></requests>");
                }
                // Any error element fails the test, with the whole answer as the message.
                Assert.True(answer.SelectSingleNode("//error") == null, answer.OuterXml);
                return answer;
            }

            private XmlDocument Post(string target, string body)
            {
                // Every post goes to the GUI server's servlet on GuiPort.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://localhost:" + m_servers.GuiPort + GuiServer.Program.SERVLET);
                request.Method = "POST";
                request.CookieContainer = m_cookies;
                // The TARGET header chooses the handler: in-infra for the login, in-setup-progress
                // for everything else.
                request.Headers["TARGET"] = target;
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    XmlDocument doc = new XmlDocument();
                    // The answer is parsed as XML; LoadXml throws on anything else, which fails
                    // the test.
                    doc.LoadXml(reader.ReadToEnd());
                    return doc;
                }
            }
        }
    }

    /// <summary>The child process's actions of ApptierMoreTests: each drives its wizard to the summary, prints it and closes the wizard.</summary>
    public static partial class FormRun
    {
        private static void MoreSiebel()
        {
            // The edit command line opens on StepSiebelProperties. MoreWizard returns it once the
            // step's answers have come.
            APM_BaseWizard wizard = MoreWizard("StepSiebelProperties");
            MoreType(wizard, "txtGateway", "gw-siebel");
            MoreType(wizard, "txtPassword", "pw");
            // The user is required: Next keeps the step.
            MoreType(wizard, "txtUsername", "");
            Console.WriteLine("user required: " + MoreStays(wizard, "StepSiebelProperties"));
            MoreType(wizard, "txtUsername", "sadmin");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreSap()
        {
            APM_BaseWizard wizard = MoreWizard("StepSapProperties");
            MoreType(wizard, "txtPassword", "pw");
            MoreSelect(wizard, "cmbConnectionType", "logon-group");
            // The test expects True once logon-group is selected in cmbConnectionType.
            Console.WriteLine("logon group enabled: " + On(wizard, () => MoreControl(wizard, "cmbLogonGroup").Enabled));
            // cmbLogonGroup is a combo that takes typing, so MoreType also fills its inner text
            // box.
            MoreType(wizard, "cmbLogonGroup", "PUBLIC");
            MoreAdvanced(wizard, "btnOk");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreTuxedo()
        {
            APM_BaseWizard wizard = MoreWizard("StepTuxedoProperties");
            MoreType(wizard, "txtConfig", "/opt/tux/ubb2");
            MoreAdvanced(wizard, "btnOk");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreMq()
        {
            APM_BaseWizard wizard = MoreWizard("StepMQProperties");
            // The queue manager's row brings its library (its answer can follow the step's first ones).
            Wait(() => On(wizard, () => MoreControl(wizard, "txtLib").Text != ""), "the library");
            Console.WriteLine("library: " + On(wizard, () => MoreControl(wizard, "txtLib").Text));
            MoreType(wizard, "txtHome", "/var/mqm");
            // Cancel closes the advanced dialog; the home typed before it must survive.
            MoreAdvanced(wizard, "btnCancel");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreSdk()
        {
            APM_BaseWizard wizard = MoreWizard("StepSDKArmProperties");
            MoreType(wizard, "txtCollectionPath", "/opt/sdk2");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreReplicationWindows()
        {
            APM_BaseWizard wizard = MoreWizard("StepSybaseReplicationProperties");
            MoreType(wizard, "txtPassword", "pw");
            // The Windows-flavored collector leads here right after the properties step.
            MoreNext(wizard, "StepSybaseReplicationASE");
            Console.WriteLine("at the ASE step");
            // No summary is printed in this action: it ends by closing the wizard at the ASE step.
            On(wizard, () => wizard.Close());
        }

        private static void MoreOracleNewUser()
        {
            APM_BaseWizard wizard = MoreWizard("StepOracleProperties");
            MoreType(wizard, "txtPassword", "pw");
            // The port's mask takes no digit past 65535.
            Console.WriteLine("port 65536 typed: " + MoreKeys(wizard, "cmbPort", "65536"));
            // MoreType sets the text directly, so the mask that refused the keyed 65536 is not
            // involved.
            MoreType(wizard, "cmbPort", "1522");
            MoreNext(wizard, "StepOraclei3User");
            // Choosing the new-user radio button gives the step's user-name and confirmation boxes
            // meaning.
            On(wizard, () => ((RadioButton)MoreControl(wizard, "rbNewUser")).Checked = true);
            MoreType(wizard, "txtUserName", "PRECISE");
            MoreType(wizard, "txtPassword", "a1");
            MoreType(wizard, "txtConfirmPwd", "a2");
            // Passing the wizard itself makes MoreMessage press Next. The mismatched a1 and a2
            // bring up the message whose caption is printed.
            Console.WriteLine("confirmation: " + MoreMessage(wizard, wizard));
            MoreType(wizard, "txtConfirmPwd", "a1");
            // With matching passwords, Next leads to the schema step of the new user.
            MoreNext(wizard, "StepOracleSchema");
            Console.WriteLine("schema: " + On(wizard, () => MoreControl(wizard, "txtSchema").Text));
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOracleUserBack()
        {
            APM_BaseWizard wizard = MoreWizard("StepOracleProperties");
            MoreType(wizard, "txtPassword", "pw");
            MoreNext(wizard, "StepOraclei3User");
            On(wizard, () => ((RadioButton)MoreControl(wizard, "rbNewUser")).Checked = true);
            MoreType(wizard, "txtUserName", "PRECISE");
            MoreType(wizard, "txtPassword", "a1");
            MoreType(wizard, "txtConfirmPwd", "a1");
            MoreNext(wizard, "StepOracleSchema");
            // Back, and an existing user: no schema to create, so Next goes to the summary.
            On(wizard, () => wizard.MoveBack());
            // MoveBack is not awaited, so Wait polls until the user step is shown again.
            Wait(() => MoreAt(wizard, "StepOraclei3User"), "StepOraclei3User");
            On(wizard, () => ((RadioButton)MoreControl(wizard, "rbExistUser")).Checked = true);
            MoreType(wizard, "txtExistUser", "SYSTEM");
            MoreType(wizard, "txtExistPassword", "pw");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOracleInstall()
        {
            // The install command line first shows the new-instance dialog, and MoreTea fills it
            // for OR before the wizard appears.
            MoreTea("OR");
            APM_BaseWizard wizard = MoreWizard("StepOracleProperties");
            // MoreSelect waits for each combo's items before choosing. The server, then the SID,
            // are chosen in that order, and the home printed next is read after the SID.
            MoreSelect(wizard, "cmbServers", "localhost");
            MoreSelect(wizard, "cmbSID", "ORA1");
            Console.WriteLine("home: " + On(wizard, () => MoreControl(wizard, "txtHomeDir").Text));
            MoreSelect(wizard, "cmbPort", "1521");
            MoreType(wizard, "txtUser", "system");
            MoreType(wizard, "txtPassword", "pw");
            MoreNext(wizard, "StepOraclei3User");
            // Find User: the users of the instance that match the part typed; the one chosen fills the step.
            MoreType(wizard, "txtExistUser", "PRE");
            // The click is posted with BeginInvoke so that this thread goes on at once to look for
            // the dialog it opens.
            wizard.BeginInvoke(new Action(() => ((Button)MoreControl(wizard, "btnFindUser")).PerformClick()));
            Form find = Find<com.precise.apptiers.oracle.dlgFindUser>(f => true);
            ListView users = On(find, () => find.Controls.Find("listViewUsers", true).OfType<ListView>().First());
            // The users list fills after the dialog is shown, so its count is polled before it is
            // read.
            Wait(() => On(find, () => users.Items.Count > 0), "the users found");
            Console.WriteLine("users: " + On(find, () => string.Join(",", users.Items.Cast<ListViewItem>().Select(i => i.Text))));
            // The first user listed is selected, and OK puts it into the step.
            On(find, () => users.Items[0].Selected = true);
            Click(find, "btnOk");
            // The dialog counts as closed once it is disposed or hidden.
            Wait(() => On(wizard, () => find.IsDisposed || !find.Visible), "the find dialog to close");
            MoreType(wizard, "txtExistPassword", "pw");
            // The advanced dialog: each tab, a new tablespace in a folder browsed on the server, OK; then opened again and cancelled.
            MoreClick(wizard, "btnAdvance");
            // Only an enabled dlgAdvanced is taken.
            Form dialog = Find<Form>(f => f.GetType().Name == "dlgAdvanced" && f.Enabled);
            TabControl tabs = On(dialog, () => dialog.Controls.Find("AdvancedTab", true).OfType<TabControl>().First());
            On(dialog, () =>
            {
                foreach (string[] box in new[] { new[] { "cmbTablespace", "PERF" }, new[] { "cmbTmpTablespace", "PERFTEMP" } })
                {
                    // Each tablespace combo gets its name both as its own Text and in every text
                    // box inside it.
                    Control combo = dialog.Controls.Find(box[0], true)[0];
                    combo.Text = box[1];
                    foreach (TextBox inner in MoreInner(combo).OfType<TextBox>()) inner.Text = box[1];
                }
                Button browse = (Button)dialog.Controls.Find("btnBrowseTablespace", true)[0];
                // A button clicks only where it is shown: its tab first.
                for (Control tab = browse; tab != null; tab = tab.Parent) if (tab is TabPage) tabs.SelectedTab = (TabPage)tab;
                // The browse click is posted so that the browser dialog it opens can be looked for
                // from this thread.
                dialog.BeginInvoke(new Action(() => browse.PerformClick()));
            });
            Form browser = Find<Form>(f => f.GetType().Name == "BrowserDialog");
            TreeView tree = On(browser, () => browser.Controls.Find("i3NetworkBrowserControl1", true).OfType<TreeView>().First());
            // tmp is a child of the tree's first root node. Selecting it and pressing OK fills
            // txtDir, which the test expects as /tmp in the summary.
            On(browser, () => tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "tmp"));
            Click(browser, "btnOk");
            Wait(() => On(dialog, () => dialog.Controls.Find("txtDir", true)[0].Text != ""), "the folder browsed");
            // Each tab is selected in turn before its name is read, so every page is shown once
            // before OK.
            Console.WriteLine("tabs: " + On(dialog, () => string.Join(",", tabs.TabPages.Cast<TabPage>().Select(t => { tabs.SelectedTab = t; return tabs.SelectedTab.Name; }))));
            Click(dialog, "btnOk");
            // The wait also covers the wizard being busy, since closing with OK can send a request
            // from the step.
            Wait(() => On(wizard, () => dialog.IsDisposed || !dialog.Visible) && !MoreBusy(wizard), "the advanced dialog to close");
            // The advanced dialog is opened a second time and closed with Cancel.
            MoreAdvanced(wizard, "btnCancel");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOaServlet()
        {
            MoreTea("OA");
            APM_BaseWizard wizard = MoreWizard("StepOAProperties");
            MoreSelect(wizard, "cmbServer", "localhost");
            MoreSelect(wizard, "cmbSID", "ORA1");
            // chkInsight is checked, so the instance is set up with Insight.
            On(wizard, () => ((CheckBox)MoreControl(wizard, "chkInsight")).Checked = true);
            // forms_servlet is the mode that, further on, leads Next to StepOAFormsListener
            // instead of StepOANetwork.
            MoreSelect(wizard, "cmbListenerMode", "forms_servlet");
            MoreSelect(wizard, "cmbFormServer", "localhost");
            MoreType(wizard, "cmbInstances", "PROD");
            MoreType(wizard, "txtInstanceName", "OA1");
            // ORA1 is in a RAC: the advanced dialog's RAC tab offers the instances of its database; the one offered is chosen.
            MoreAdvanced(wizard, "btnOk", "m_chkAlerts", dialog =>
            {
                ListView detected = On(dialog, () => dialog.Controls.Find("lvDetected", true).OfType<ListView>().First());
                Console.WriteLine("rac: " + On(dialog, () => string.Join(",", detected.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text))));
                // The list's own TabPage is selected first, then the first detected instance,
                // before btnRACAdd adds it.
                On(dialog, () => { ((TabControl)detected.Parent.Parent).SelectedTab = (TabPage)detected.Parent; detected.Items[0].Selected = true; });
                Click(dialog, "btnRACAdd");
            });
            MoreNext(wizard, "StepOAFormsListener");
            // JVM1 is the JE instance set up through Run's more list.
            MoreSelect(wizard, "cmbJVM", "JVM1");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOaListener()
        {
            APM_BaseWizard wizard = MoreWizard("StepOAProperties");
            // The edited instance's values arrive after the step is shown. A filled cmbFormServer
            // with no request pending shows that they have come.
            Wait(() => !MoreBusy(wizard) && On(wizard, () => ((PreciseCombo)MoreControl(wizard, "cmbFormServer")).Text != ""), "the instance's values");
            MoreNext(wizard, "StepOANetwork");
            // Next on the network step with no port added yet brings up the message whose caption
            // is printed.
            Console.WriteLine("no port: " + MoreMessage(wizard, wizard));
            MoreType(wizard, "txtPort", "9000");
            MoreClick(wizard, "btnAdd");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOtherStatic()
        {
            MoreTea("OT");
            APM_BaseWizard wizard = MoreWizard("StepOtherProperties");
            // OT0, set up before the install, is selected first, and its name is then typed over
            // with OT2 for the new instance.
            MoreSelect(wizard, "cmbInstance", "OT0");
            MoreType(wizard, "cmbInstance", "OT2");
            MoreAdvanced(wizard, "btnOk", "m_chkAlerts");
            MoreNext(wizard, "StepOtherPorts");
            MoreType(wizard, "txtFromPort", "9100");
            MoreType(wizard, "txtToPort", "9000");
            // Here MoreMessage clicks btnAdd rather than Next, because the reversed range is
            // refused at Add.
            Console.WriteLine("9100-9000: " + MoreMessage(wizard, MoreControl(wizard, "btnAdd")));
            MoreType(wizard, "txtFromPort", "9000");
            MoreType(wizard, "txtToPort", "9100");
            // The range from 9000 to 9100 is added, and the test finds it as from and to.
            MoreClick(wizard, "btnAdd");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOtherDynamic()
        {
            APM_BaseWizard wizard = MoreWizard("StepOtherProperties");
            // The edited instance's values come in a second answer (load-instance-data), its server list in a third.
            Wait(() => !MoreBusy(wizard) && On(wizard, () => ((PreciseCombo)MoreControl(wizard, "cmbServer")).Text != ""), "the instance's values");
            On(wizard, () => ((RadioButton)MoreControl(wizard, "optDynamic")).Checked = true);
            MoreNext(wizard, "StepOtherDynamicPorts");
            Console.WriteLine("no program: " + MoreMessage(wizard, wizard));
            // Typed key by key, unlike MoreType, so the box's key handlers see the program name.
            MoreKeys(wizard, "txtInclude", "srv.exe");
            MoreClick(wizard, "btnAddInclude");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreOtherRemote()
        {
            APM_BaseWizard wizard = MoreWizard("StepOtherProperties");
            // The edited instance's values come in a second answer (load-instance-data), its server list in a third.
            Wait(() => !MoreBusy(wizard) && On(wizard, () => ((PreciseCombo)MoreControl(wizard, "cmbServer")).Text != ""), "the instance's values");
            On(wizard, () => ((RadioButton)MoreControl(wizard, "optRemote")).Checked = true);
            // Choosing optRemote can set off requests, so the step is settled before Next.
            MoreSettle(wizard);
            MoreNext(wizard, "StepOtherPorts");
            MoreType(wizard, "txtFromPort", "8080");
            // A single-port range, 8080 to 8080, is added so the ports step can be passed.
            MoreType(wizard, "txtToPort", "8080");
            MoreClick(wizard, "btnAdd");
            MoreNext(wizard, "StepOtherMonitor");
            Console.WriteLine("none chosen: " + MoreStays(wizard, "StepOtherMonitor"));
            On(wizard, () => ((ListView)MoreControl(wizard, "lstDetected")).Items.Cast<ListViewItem>().First(i => i.Text == "127.0.0.1").Selected = true);
            MoreClick(wizard, "btnAdd");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void MoreReplicationUnix()
        {
            MoreTea("RS");
            APM_BaseWizard wizard = MoreWizard("StepSybaseReplicationProperties");
            // localhost is the agent registered with no flavor.
            MoreSelect(wizard, "cmbServers", "localhost");
            MoreType(wizard, "txtRSHost", "rshost");
            MoreType(wizard, "txtRSInstance", "RS2");
            MoreType(wizard, "txtUser", "sa");
            MoreType(wizard, "txtPassword", "pw");
            MoreType(wizard, "txtSQLPath", "/opt/sybase/interfaces");
            // No port 0: the port stays empty, and a step without its port does not go on.
            Console.WriteLine("port 0 typed: '" + MoreKeys(wizard, "txtPort", "0") + "' " + MoreStays(wizard, "StepSybaseReplicationProperties"));
            MoreType(wizard, "txtPort", "2500");
            MoreAdvanced(wizard, "btnOk", "m_chkAlerts");
            // From the properties step of the localhost agent, the next step expected is
            // BaseStepOsAuthentication.
            MoreNext(wizard, "BaseStepOsAuthentication");
            // Printed for the test, which expects txtDomain to be disabled on this step.
            Console.WriteLine("domain: " + On(wizard, () => ((PreciseTextBox)MoreControl(wizard, "txtDomain")).Enabled));
            MoreType(wizard, "txtUser", "sybase");
            MoreType(wizard, "txtPassword", "pw");
            MoreNext(wizard, "StepSybaseReplicationASE");
            MoreType(wizard, "txtASEHost", "asehost");
            MoreType(wizard, "txtASEInstance", "ASE1");
            MoreType(wizard, "txtPort", "5000");
            // The RSSD database typed here goes with the ASE1 instance, and the test finds ASE1 in
            // the summary.
            MoreType(wizard, "txtRSSDDatabase", "RS2_RSSD");
            MoreType(wizard, "txtUser", "sa");
            MoreType(wizard, "txtPassword", "pw");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        /// <summary>The new-instance dialog of an install: the technology, in App1's tier Tier1.</summary>
        private static void MoreTea(string technology)
        {
            // The dialog is found by its type name and filled combo by combo before OK.
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", technology);
            Choose(tea, "cmbEnvironment", "App1");
            Choose(tea, "cmbApptier", "Tier1");
            Click(tea, "btnOk");
        }

        /// <summary>Types the keys one by one into the box (as the keyboard does: each key the box's KeyPress lets through); returns the text it shows.</summary>
        private static string MoreKeys(APM_BaseWizard wizard, string box, string keys)
        {
            // The step is settled first, so no answer arriving later can overwrite the keys.
            MoreSettle(wizard);
            return On(wizard, () =>
            {
                Control control = MoreControl(wizard, box);
                // The last text box inside the control takes the keys; a control with none must
                // itself be a TextBox.
                TextBox inner = MoreInner(control).OfType<TextBox>().LastOrDefault() ?? (TextBox)control;
                // Clearing through Text is not a key press, so no handler can refuse it.
                inner.Text = "";
                foreach (char key in keys)
                {
                    KeyPressEventArgs e = new KeyPressEventArgs(key);
                    // OnKeyPress is protected, so it is reached through reflection; a handler that
                    // sets Handled keeps the key out of the box.
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inner, new object[] { e });
                    if (!e.Handled) inner.AppendText(key.ToString());
                    // The key code is the uppercase character's code: '6' is 54, Keys.D6, and 's'
                    // becomes 'S', 83, Keys.S.
                    typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inner, new object[] { new KeyEventArgs((Keys)char.ToUpperInvariant(key)) });
                }
                return inner.Text;
            });
        }

        /// <summary>Next where the step's own rule keeps the wizard on it: "stayed" when no request went out and the step is still shown.</summary>
        private static string MoreStays(APM_BaseWizard wizard, string step)
        {
            MoreSettle(wizard);
            // The click is made directly, so any message it raised would block here; MoreMessage
            // is used where one is expected.
            On(wizard, () => ((Button)wizard.Controls["btnNext"]).PerformClick());
            // Read right after the click: a request sent, or another step shown, gives "went on".
            return !MoreBusy(wizard) && MoreAt(wizard, step) ? "stayed" : "went on";
        }

        /// <summary>Clicks the control (the wizard: its Next) where a rule shows a message; returns the message's caption, once closed.</summary>
        private static string MoreMessage(APM_BaseWizard wizard, Control button)
        {
            MoreSettle(wizard);
            // The wizard passed as the button stands for its Next button.
            button = button == wizard ? wizard.Controls["btnNext"] : button;
            // Posted with BeginInvoke so this thread can go on to find and close the message.
            wizard.BeginInvoke(new Action(() => ((Button)button).PerformClick()));
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            string caption = On(message, () => message.Text);
            // The message's button is the one whose Tag is "Ok".
            Click(message, c => c is Button && "Ok".Equals(c.Tag));
            Wait(() => On(wizard, () => message.IsDisposed || !message.Visible), "the message to close");
            return caption;
        }

        // ---- the wizard's steps ----

        /// <summary>
        /// The wizard, once it shows the step named and its answer has come, and the program's splash has closed (under
        /// Mono the program shows the wizard only once Main's message loop, the splash's, has ended).
        /// </summary>
        private static APM_BaseWizard MoreWizard(string step)
        {
            // Waits for a wizard that shows the step and has no request pending.
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => MoreAt(w, step) && !MoreBusy(w));
            Wait(() => !Forms().Any(f => f is com.precise.shared.clsSplashScreen.Splash), "the splash to close");
            MoreSettle(wizard);
            return wizard;
        }

        /// <summary>True when the wizard shows the step it holds under the name.</summary>
        private static bool MoreAt(APM_BaseWizard wizard, string step)
        {
            return On(wizard, () =>
            {
                Control panel = wizard.Controls["panelStep"];
                // The step shown is the first control in panelStep. It must be the very object
                // GetStep returns for the name, and an absent or empty panel gives false.
                return panel != null && panel.Controls.Count > 0 && wizard.GetStep(step) == panel.Controls[0];
            });
        }

        private static Control MoreControl(APM_BaseWizard wizard, string name)
        {
            // The shown step is searched first, recursively. Then the wizard's own children by
            // name, such as btnNext; null when neither holds the name.
            Control[] found = wizard.Controls["panelStep"].Controls[0].Controls.Find(name, true);
            return found.Length > 0 ? found[0] : wizard.Controls[name];
        }

        private static System.Collections.Generic.IEnumerable<Control> MoreInner(Control control)
        {
            // Depth first: each child is yielded before its own descendants.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control inner in MoreInner(child)) yield return inner;
            }
        }

        /// <summary>Waits until the step shown has had all its answers (a request can follow another's answer).</summary>
        private static void MoreSettle(APM_BaseWizard wizard)
        {
            do
            {
                // After each drain the code pauses 700 ms. A request sent in reply to an answer
                // within that pause makes the loop wait again, so a call always takes at least 700
                // ms.
                Wait(() => !MoreBusy(wizard), "the step's answer");
                Thread.Sleep(700);
            }
            while (MoreBusy(wizard));
        }

        /// <summary>True while the step shown waits for an answer.</summary>
        private static bool MoreBusy(APM_BaseWizard wizard)
        {
            // m_requests is a private int of APM_BaseStep, read by reflection from the shown step.
            // The step must derive from APM_BaseStep, or GetValue throws.
            return On(wizard, () => (int)typeof(APM_BaseStep).GetField("m_requests", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(wizard.Controls["panelStep"].Controls[0]) > 0);
        }

        private static void MoreType(APM_BaseWizard wizard, string box, string text)
        {
            MoreSettle(wizard);
            // A combo that takes typing holds its text in a text box of its own.
            On(wizard, () =>
            {
                Control control = MoreControl(wizard, box);
                // Setting Text raises no key events, so handlers that act on KeyPress are skipped;
                // MoreKeys is used where they matter.
                control.Text = text;
                if (control is PreciseCombo) foreach (TextBox inner in MoreInner(control).OfType<TextBox>()) inner.Text = text;
            });
        }

        private static void MoreSelect(APM_BaseWizard wizard, string combo, string value)
        {
            // Waits until the combo has items and no request is pending, since items can come in
            // an answer.
            Wait(() => !MoreBusy(wizard) && On(wizard, () => ((PreciseCombo)MoreControl(wizard, combo)).Items.Count > 0), combo);
            On(wizard, () => clsBaseApptierWizard.SelectComboByValue((PreciseCombo)MoreControl(wizard, combo), value));
            // A selection can send a request, and the step's answer is waited for before
            // returning.
            Wait(() => !MoreBusy(wizard), "the step's answer");
        }

        private static void MoreClick(APM_BaseWizard wizard, string button)
        {
            MoreSettle(wizard);
            On(wizard, () => ((Button)MoreControl(wizard, button)).PerformClick());
        }

        /// <summary>Next, then waits for the step named.</summary>
        private static void MoreNext(APM_BaseWizard wizard, string step)
        {
            MoreSettle(wizard);
            // Next must be enabled before it is clicked; a step that keeps it disabled times out
            // here.
            Wait(() => On(wizard, () => wizard.NextEnabled), "Next");
            On(wizard, () => ((Button)wizard.Controls["btnNext"]).PerformClick());
            Wait(() =>
            {
                // A message shown instead of the step tells why.
                Form message = Forms().FirstOrDefault(f => f != null && f.GetType().Name == "frmMessage" && f.Visible);
                // A visible message ends the wait at once, with its caption in the exception.
                if (message != null) throw new Exception(step + " not shown: " + message.Text);
                return MoreAt(wizard, step) && !MoreBusy(wizard);
            }, step + On(wizard, () => string.Concat(MoreInner(wizard).Where(c => c.GetType().Name == "ErrorWindow" && c.Visible)
                .Select(c => " invalid:" + c.Parent.Controls[Math.Max(0, c.Parent.Controls.GetChildIndex(c) - 1)].Name + "/" + c.Parent.Controls[Math.Min(c.Parent.Controls.Count - 1, c.Parent.Controls.GetChildIndex(c) + 1)].Name))));
            // The step reached can send further requests, so it is settled before returning.
            MoreSettle(wizard);
        }

        /// <summary>
        /// Opens the step's advanced dialog and closes it with the button (btnOk or btnCancel); with a check box named, first
        /// visits each tab (printing their names) and checks the box; then does what the dialog's own action does.
        /// </summary>
        private static void MoreAdvanced(APM_BaseWizard wizard, string button, string check = null, Action<Form> action = null)
        {
            MoreClick(wizard, "btnAdvance");
            // Looked for by its type: the program's splash, closing meanwhile, would never answer the question asked of a form.
            Form dialog = Find<com.precise.shared.apptierBase.clsBaseApptierAdvancedDialog>(f => f.Enabled);
            if (check != null)
            {
                // The tab control is found by its name, AdvancedTab, anywhere in the dialog.
                TabControl tabs = On(dialog, () => dialog.Controls.Find("AdvancedTab", true).OfType<TabControl>().First());
                Console.WriteLine("tabs: " + On(dialog, () => string.Join(",", tabs.TabPages.Cast<TabPage>().Select(t => { tabs.SelectedTab = t; return tabs.SelectedTab.Name; }))));
                // The named check box is checked after the tabs were visited.
                On(dialog, () => ((CheckBox)dialog.Controls.Find(check, true)[0]).Checked = true);
            }
            // The action runs before the closing button, so what it adds is part of the OK.
            if (action != null) action(dialog);
            Click(dialog, button);
            // The wait also covers the wizard's own requests, since closing the dialog can send
            // one from the step.
            Wait(() => On(wizard, () => dialog.IsDisposed || !dialog.Visible) && !MoreBusy(wizard), "the advanced dialog to close");
        }

        /// <summary>Prints the summary the server sent, then closes the wizard (which ends the program).</summary>
        private static void MoreSummary(APM_BaseWizard wizard)
        {
            // Joins the text of every txtSummary inside i3Summary1.
            Func<string> text = () => On(wizard, () => string.Concat(MoreControl(wizard, "i3Summary1").Controls.Find("txtSummary", true).Select(t => t.Text)));
            // The summary's text comes from the server, so it is polled until it is not empty.
            Wait(() => text() != "", "the summary");
            Console.WriteLine(text());
            // Closing the wizard is the action's last step, after the summary has been printed.
            On(wizard, () => wizard.Close());
        }
    }
}
