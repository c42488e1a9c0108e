using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The siebel, sap, tuxedo, mq, sdk, oracle, oa, sybase replication and other apptier wizards, each opened from
    /// its debug command line on an instance set up on the GUI server stand-in: the values typed reach the server,
    /// whose summary shows them; each properties step's rules keep the wizard on the step.
    /// </summary>
    public class ApptierMoreTests
    {
        [Fact]
        public void SiebelRunsOnADatabaseInstanceSetUpAndNeedsItsUser()
        {
            Run(run =>
            {
                run.Setup("OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1");
                return Edit(run, "SB", "StepSiebelProperties", "collector-server-machine-name", "localhost", "instance-name", "ENT1",
                    "siebel-database-instance-name", "ORA1", "siebel-path", "/opt/siebel", "siebel-user", "sadmin");
            }, (run, wizard) =>
            {
                Type(wizard, "txtGateway", "gw-siebel");
                Type(wizard, "txtPassword", "pw");
                // The user is required: Next keeps the step and sends nothing.
                Type(wizard, "txtUsername", "");
                Click(wizard, "btnNext");
                Thread.Sleep(1000);
                Assert.Same(Installer.On(wizard, () => wizard.GetStep("StepSiebelProperties")), Installer.On(wizard, () => StartTests.CurrentStep(wizard)));
                Assert.False(run.Servers.Received("apptier-verify-instance"));
                Type(wizard, "txtUsername", "sadmin");
                Next(wizard, "StepSummary");
                Summary(wizard, "siebel-gateway-server", "gw-siebel");
                Summary(wizard, "siebel-database-instance-name", "ORA1");
            });
        }

        [Fact]
        public void SapLogonGroupConnectionAndItsAdvancedClients()
        {
            Run(run => Edit(run, "SP", "StepSapProperties", "instance-name", "SAP1", "sap-system", "S01", "default-app-server", "localhost", "db-system-number", "00",
                "sap-user", "sapu", "client-id", "100", "sap-connection-type", "application-server"), (run, wizard) =>
            {
                Type(wizard, "txtPassword", "pw");
                Select(wizard, "cmbConnectionType", "logon-group");
                Assert.True(Installer.On(wizard, () => Find(wizard, "cmbLogonGroup").Enabled));
                Type(wizard, "cmbLogonGroup", "PUBLIC");
                Advanced(wizard, "btnAdvance", "btnOk");
                Assert.True(run.Servers.Received("apptier-set-advanced"));
                Next(wizard, "StepSummary");
                Summary(wizard, "sap-connection-type", "logon-group");
                Summary(wizard, "sap-logon-group", "PUBLIC");
            });
        }

        [Fact]
        public void TuxedoTakesTheTypedConfigurationAndItsNetworkDialog()
        {
            Run(run => Edit(run, "TU", "StepTuxedoProperties", "collector-server-machine-name", "localhost", "instance-name", "TUX1",
                "tuxedo-directory", "/opt/tux", "tuxedo-config-file", "/opt/tux/ubb"), (run, wizard) =>
            {
                Type(wizard, "txtConfig", "/opt/tux/ubb2");
                Advanced(wizard, "btnAdvance", "btnOk");
                Assert.True(run.Servers.Received("apptier-set-network"));
                Next(wizard, "StepSummary");
                Summary(wizard, "tuxedo-config-file", "/opt/tux/ubb2");
            });
        }

        [Fact]
        public void MqQueueManagerBringsItsPathsAndTheAdvancedCancelIsSent()
        {
            Run(run => Edit(run, "MQ", "StepMQProperties", "collector-server-machine-name", "localhost", "instance-name", "MQ1",
                "mq-queue-manager-name", "QM1", "mq-home-directory", "/opt/mqm", "mq-library", "/opt/mqm/lib"), (run, wizard) =>
            {
                Assert.Equal("/opt/mqm/lib", Installer.On(wizard, () => Find(wizard, "txtLib").Text));
                Type(wizard, "txtHome", "/var/mqm");
                Advanced(wizard, "btnAdvance", "btnCancel");
                Apptier.Wait(() => run.Servers.Requests.Count(l => l.EndsWith(" apptier-advanced-open")) == 2);
                Next(wizard, "StepSummary");
                Summary(wizard, "mq-home-directory", "/var/mqm");
            });
        }

        [Fact]
        public void SdkFileAndArmTechnologiesOpenTheirOwnStep()
        {
            Run(run =>
            {
                Session(run, "add-technology", "technology-name", "Sdk1", "technology-code", "S1", "agent-type", "arm");
                return Edit(run, "S1", "StepSDKArmProperties", "instance-server-machine-name", "localhost", "instance-name", "SDK1", "sdk-library-path", "/opt/sdk");
            }, (run, wizard) =>
            {
                Type(wizard, "txtCollectionPath", "/opt/sdk2");
                Next(wizard, "StepSummary");
                Summary(wizard, "sdk-library-path", "/opt/sdk2");
            });
        }

        [Fact]
        public void OracleNewUserGoesThroughTheSchemaStepOnceConfirmed()
        {
            Run(run => Edit(run, "OR", "StepOracleProperties", "collector-server-machine-name", "localhost", "instance-name", "ORA1",
                "oracle-home", "/u01/ora", "oracle-port", "1521", "oracle-dba-user", "system"), (run, wizard) =>
            {
                Type(wizard, "txtPassword", "pw");
                Next(wizard, "StepOraclei3User");
                Installer.On(wizard, () => ((RadioButton)Find(wizard, "rbNewUser")).Checked = true);
                Type(wizard, "txtUserName", "i3mon");
                Type(wizard, "txtPassword", "p1");
                // A confirmation that differs keeps the step, with nothing sent.
                Type(wizard, "txtConfirmPwd", "p2");
                Click(wizard, "btnNext");
                CloseMessage();
                Assert.Same(Installer.On(wizard, () => wizard.GetStep("StepOraclei3User")), Installer.On(wizard, () => StartTests.CurrentStep(wizard)));
                Assert.False(run.Servers.Received("apptier-set-i3-user"));
                Type(wizard, "txtConfirmPwd", "p1");
                Next(wizard, "StepOracleSchema");
                Next(wizard, "StepSummary");
                Summary(wizard, "oracle-i3-user", "i3mon");
            });
        }

        [Fact]
        public void OaFormsServletGoesToTheFormsListenerStep()
        {
            Run(run =>
            {
                run.Setup("OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1");
                return Edit(run, "OA", "StepOAProperties", "collector-server-machine-name", "localhost", "instance-server-machine-name", "localhost",
                    "instance-name", "OA1", "oracle-instance-name", "ORA1", "install-insight", "true", "oa-form-mode", "forms_servlet");
            }, (run, wizard) =>
            {
                Next(wizard, "StepOAFormsListener");
                Next(wizard, "StepSummary");
                Assert.True(run.Servers.Received("apptier-set-servlet-details"));
                Summary(wizard, "oa-form-mode", "forms_servlet");
            });
        }

        [Fact]
        public void OaFormsListenerGoesToTheNetworkStep()
        {
            Run(run =>
            {
                run.Setup("OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1");
                return Edit(run, "OA", "StepOAProperties", "collector-server-machine-name", "localhost", "instance-server-machine-name", "localhost",
                    "instance-name", "OA1", "oracle-instance-name", "ORA1", "install-insight", "true", "oa-form-mode", "forms_servlet");
            }, (run, wizard) =>
            {
                Select(wizard, "cmbListenerMode", "listener");
                Next(wizard, "StepOANetwork");
                Next(wizard, "StepSummary");
                Assert.True(run.Servers.Received("apptier-set-network"));
                Summary(wizard, "oa-form-mode", "listener");
            });
        }

        [Fact]
        public void ReplicationServerOnAUnixServerAsksForTheOsUserThenTheAse()
        {
            Run(run => Edit(run, "RS", "StepSybaseReplicationProperties", "collector-server-machine-name", "localhost", "instance-server-machine-name", "rshost",
                "sybase-replication-server-instance-name", "RS1", "sybase-replication-server-port", "2500", "sybase-replication-server-i3-user", "sa",
                "sybase-replication-server-sql-ini-path", "/opt/sybase"), (run, wizard) =>
            {
                Type(wizard, "txtPassword", "pw");
                Next(wizard, "BaseStepOsAuthentication");
                Type(wizard, "txtUser", "sybase");
                Type(wizard, "txtPassword", "ospw");
                Next(wizard, "StepSybaseReplicationASE");
                Type(wizard, "txtASEHost", "asehost");
                Type(wizard, "txtASEInstance", "ASE1");
                Type(wizard, "txtPort", "5000");
                Type(wizard, "txtUser", "sa");
                Type(wizard, "txtPassword", "asepw");
                Type(wizard, "txtRSSDDatabase", "RS1_RSSD");
                Next(wizard, "StepSummary");
                Summary(wizard, "sybase-replication-server-rssd-database", "RS1_RSSD");
            });
        }

        [Fact]
        public void ReplicationServerOnAWindowsServerGoesStraightToTheAse()
        {
            Run(run =>
            {
                Session(run, "setup", "setup-process", "server", "handle-server-machine-name", "127.0.0.1", "server-machine-port-127.0.0.1", run.Servers.AgentPort.ToString(),
                    "server-machine-flavor-127.0.0.1", "Windows");
                return Edit(run, "RS", "StepSybaseReplicationProperties", "collector-server-machine-name", "127.0.0.1", "instance-server-machine-name", "rshost",
                    "sybase-replication-server-instance-name", "RS1", "sybase-replication-server-port", "2500", "sybase-replication-server-i3-user", "sa",
                    "sybase-replication-server-sql-ini-path", "/opt/sybase");
            }, (run, wizard) =>
            {
                Type(wizard, "txtPassword", "pw");
                Next(wizard, "StepSybaseReplicationASE");
            });
        }

        [Fact]
        public void OtherStaticPortsNeedARangeInOrder()
        {
            Run(run => Edit(run, "OT", "StepOtherProperties", "instance-server-machine-name", "localhost", "instance-name", "OT1",
                "other-monitor-method", "local", "other-monitor-ports", "static"), (run, wizard) =>
            {
                Next(wizard, "StepOtherPorts");
                // No range: Next keeps the step; a range whose end is below its start is refused.
                Click(wizard, "btnNext");
                CloseMessage();
                Type(wizard, "txtFromPort", "90");
                Type(wizard, "txtToPort", "80");
                Click(wizard, "btnAdd");
                CloseMessage();
                Assert.False(run.Servers.Received("apptier-validate-ports"));
                Type(wizard, "txtFromPort", "80");
                Type(wizard, "txtToPort", "90");
                Click(wizard, "btnAdd");
                Next(wizard, "StepSummary");
                Summary(wizard, "other-static-ports", "<parameter from=\"80\" to=\"90\" />");
            });
        }

        [Fact]
        public void OtherDynamicPortsTakeTheProgramsTyped()
        {
            Run(run => Edit(run, "OT", "StepOtherProperties", "instance-server-machine-name", "localhost", "instance-name", "OT1",
                "other-monitor-method", "local", "other-monitor-ports", "static"), (run, wizard) =>
            {
                Installer.On(wizard, () => ((RadioButton)Find(wizard, "optDynamic")).Checked = true);
                Next(wizard, "StepOtherDynamicPorts");
                Type(wizard, "txtInclude", "java");
                Click(wizard, "btnAddInclude");
                Next(wizard, "StepSummary");
                Summary(wizard, "other-monitor-ports", "dynamic");
            });
        }

        [Fact]
        public void OtherRemoteMonitorPicksAnAddedServer()
        {
            Run(run => Edit(run, "OT", "StepOtherProperties", "instance-server-machine-name", "localhost", "instance-name", "OT1",
                "other-monitor-method", "local", "other-monitor-ports", "static"), (run, wizard) =>
            {
                Installer.On(wizard, () => ((RadioButton)Find(wizard, "optRemote")).Checked = true);
                Next(wizard, "StepOtherPorts");
                Type(wizard, "txtFromPort", "80");
                Type(wizard, "txtToPort", "80");
                Click(wizard, "btnAdd");
                Next(wizard, "StepOtherMonitor");
                Installer.On(wizard, () => ((ListView)Find(wizard, "lstDetected")).Items[0].Selected = true);
                Click(wizard, "btnAdd");
                Next(wizard, "StepSummary");
                Summary(wizard, "other-remote-servers", "<parameter remote-server=\"localhost\" />");
            });
        }

        // ---- helpers ----------------------------------------------------------------------------------------

        /// <summary>The stand-in with a server added; the wizard opened by open is driven, then closed.</summary>
        private static void Run(Func<Apptier, APM_BaseWizard> open, Action<Apptier, APM_BaseWizard> drive)
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = open(run);
                try
                {
                    drive(run, wizard);
                }
                finally
                {
                    run.Close(wizard);
                }
            }
        }

        /// <summary>A setup handler request in the stand-in helper's own session.</summary>
        private static void Session(Apptier run, string id, params string[] nameValues)
        {
            typeof(Apptier).GetMethod("Session", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run, new object[] { id, nameValues });
        }

        /// <summary>Opens the step's advanced dialog and closes it with the button (btnOk or btnCancel).</summary>
        private static void Advanced(APM_BaseWizard wizard, string open, string close)
        {
            Click(wizard, open);
            Form dialog = Apptier.Wait(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != null && f.Visible && f.GetType().Name.Contains("Advance")));
            Apptier.Wait(() => Installer.On(dialog, () => dialog.Controls.Find("AdvancedTab", true).Length > 0 || dialog.Controls.Count > 0));
            Installer.On(dialog, () => { ((Button)dialog.Controls.Find(close, true)[0]).PerformClick(); return true; });
            Apptier.Wait(() => Installer.On(wizard, () => !dialog.Visible && !Busy(wizard)));
        }

        /// <summary>Sets up an instance with the values, then opens its wizard in edit mode at the step named.</summary>
        private static APM_BaseWizard Edit(Apptier run, string technology, string step, params string[] nameValues)
        {
            string id = run.Setup(technology, nameValues);
            APM_BaseWizard wizard = run.Start("edit", technology, id);
            Apptier.Wait(() => Installer.On(wizard, () => StartTests.CurrentStep(wizard) == wizard.GetStep(step) && !Busy(wizard)));
            return wizard;
        }

        private static Control Find(APM_BaseWizard wizard, string name)
        {
            return Installer.On(wizard, () => StartTests.CurrentStep(wizard).Controls.Find(name, true)[0]);
        }

        private static void Type(APM_BaseWizard wizard, string box, string text)
        {
            Apptier.Wait(() => Installer.On(wizard, () => !Busy(wizard)));
            Installer.On(wizard, () => Find(wizard, box).Text = text);
        }

        private static void Select(APM_BaseWizard wizard, string combo, string value)
        {
            PreciseCombo box = (PreciseCombo)Find(wizard, combo);
            Apptier.Wait(() => Installer.On(wizard, () => !Busy(wizard) && box.Items.IndexOf(value) >= 0));
            Installer.On(wizard, () => { clsBaseApptierWizard.SelectComboByValue(box, value); return true; });
        }

        private static void Click(APM_BaseWizard wizard, string button)
        {
            Apptier.Wait(() => Installer.On(wizard, () => !Busy(wizard)));
            Installer.On(wizard, () => { ((Button)Find(wizard, button)).PerformClick(); return true; });
        }

        /// <summary>Next, then waits for the step named.</summary>
        private static void Next(APM_BaseWizard wizard, string step)
        {
            Apptier.Wait(() => Installer.On(wizard, () => !Busy(wizard) && wizard.NextEnabled));
            Installer.On(wizard, () => { ((Button)wizard.Controls["btnNext"]).PerformClick(); return true; });
            Apptier.Wait(() => Installer.On(wizard, () => StartTests.CurrentStep(wizard) == wizard.GetStep(step) && !Busy(wizard)));
        }

        /// <summary>Closes the message the wizard shows (a rule that failed).</summary>
        private static void CloseMessage()
        {
            Form message = Apptier.Wait(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "frmMessage" && f.Visible));
            Installer.On(message, () => { message.Close(); return true; });
        }

        /// <summary>Waits until the summary step shows the server's summary with the value of the field.</summary>
        private static void Summary(APM_BaseWizard wizard, string name, string value)
        {
            Apptier.Wait(() => Installer.On(wizard, () => Find(wizard, "i3Summary1").Text.Contains(name + "\t" + value)));
        }

        /// <summary>True while the step shown waits for an answer.</summary>
        private static bool Busy(APM_BaseWizard wizard)
        {
            return (int)typeof(APM_BaseStep).GetField("m_requests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StartTests.CurrentStep(wizard)) > 0;
        }
    }
}
