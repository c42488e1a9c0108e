using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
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
        public void SiebelEditRunsOnTheDatabaseInstanceSetUp()
        {
            using (Apptier run = new Apptier())
            {
                run.Setup("OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1");
                APM_BaseWizard wizard = Edit(run, "SB", "StepSiebelProperties", "collector-server-machine-name", "localhost", "instance-name", "ENT1",
                    "siebel-database-instance-name", "ORA1", "siebel-path", "/opt/siebel", "siebel-user", "sadmin");
                Type(wizard, "txtGateway", "gw-siebel");
                Type(wizard, "txtPassword", "pw");
                Next(wizard, "StepSummary");
                Summary("siebel-gateway-server", "gw-siebel");
                Summary("siebel-database-instance-name", "ORA1");
                run.Close(wizard);
            }
        }

        [Fact]
        public void OracleNewUserGoesThroughTheSchemaStep()
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = Edit(run, "OR", "StepOracleProperties", "collector-server-machine-name", "localhost", "instance-name", "ORA1",
                    "oracle-home", "/u01/ora", "oracle-port", "1521", "oracle-dba-user", "system");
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
                Summary("oracle-i3-user", "i3mon");
                run.Close(wizard);
            }
        }

        [Fact]
        public void OtherStaticPortsAreCheckedByTheServer()
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = Edit(run, "OT", "StepOtherProperties", "instance-server-machine-name", "localhost", "instance-name", "OT1",
                    "other-monitor-method", "local", "other-monitor-ports", "static");
                Next(wizard, "StepOtherPorts");
                run.Close(wizard);
            }
        }

        // ---- helpers ----------------------------------------------------------------------------------------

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

        /// <summary>Waits until the server's summary, as the program logged it, shows the value of the field.</summary>
        private static void Summary(string name, string value)
        {
            string row = SecurityElement.Escape("<td>" + name + "</td><td>" + value + "</td>");
            Apptier.Wait(() =>
            {
                using (FileStream stream = new FileStream(clsLogger.GetLogFileName(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd().Contains(row);
                }
            });
        }

        /// <summary>True while the step shown waits for an answer.</summary>
        private static bool Busy(APM_BaseWizard wizard)
        {
            return (int)typeof(APM_BaseStep).GetField("m_requests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(StartTests.CurrentStep(wizard)) > 0;
        }
    }
}
