/*
 * Walks the Add-Server wizard through its manual Unix path against servers started by Servers,
 * with an agent at this host on a free port, and ends with the install. Control changes go through
 * Installer.On, clicks that raise a message box go through Post and then AnswerBox, and Next moves
 * on to the named step, using helpers shared with AddServerTests. The test checks the files the
 * manual path saves before the install runs.
 */
using System.IO;
using System.Net;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>The Add-Server wizard's manual Unix path, in a class of its own (one installer Main per test host).</summary>
    public class AddServerManualUnixTests
    {
        [Fact]
        public void AddServerManualUnixRunsToFinish()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName().ToLowerInvariant();
            // A free port for the agent, which must end up in the saved setup.xml.
            int agentPort = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort, "-env", "Env1"))
            {
                APM_BaseWizard os;
                APM_BaseWizard wizard = AddServerTests.OpenAddServer(servers, "UNIX", out os);
                AddServerTests.ToMethodStep(wizard, host, "dlgAdvancedUnix", agentPort, "StepServerUnix");
                Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
                AddServerTests.Next(wizard, "StepAgentUnix");
                // The flavour the server offers names the agent saved beside setup.xml.
                PreciseCombo flavors = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboFlavor");
                Installer.On(wizard, () => flavors.SelectedIndex = AddServerTests.IndexOf(flavors, "Linux"));
                string folder = Path.Combine(installer.Temp, "agent");
                Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = folder);
                // Saving writes setup.xml and the agent for the chosen flavour into the folder,
                // and the box that follows must be answered before the files are checked.
                AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "I3BtnSaveFiles").PerformClick());
                AddServerTests.AnswerBox(wizard);
                Assert.Contains("<port>" + agentPort + "</port>", File.ReadAllText(Path.Combine(folder, "setup.xml")));
                // The saved agent is a byte-for-byte copy of psin_ba_Linux from the CD root's
                // distribution folder.
                Assert.Equal(File.ReadAllBytes(Path.Combine(installer.CdRoot, "I3", "distribution", "psin_ba_Linux")), File.ReadAllBytes(Path.Combine(folder, "psin_ba_Linux")));
                AddServerTests.Next(wizard, "StepSummary");
                AddServerTests.Install(servers, os, wizard, host);
            }
        }
    }
}
