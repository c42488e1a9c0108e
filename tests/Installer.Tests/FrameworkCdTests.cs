using System.IO;
using System.Net;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The framework installer started from a CD root against the GUI server stand-in with a basic agent: the
    /// SQL Server PMDB path, with a manual Windows install, to its finish screen.
    /// </summary>
    public class FrameworkCdTests
    {
        [Fact]
        public void CdSqlServerPathRunsToFinish()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, true))
            {
                APM_BaseWizard wizard = installer.StartWizard(installer.CdRoot);
                try
                {
                    Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnAccept").Checked = true);
                    AddServerTests.Next(wizard, "StepFramework");
                    PreciseCombo os = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServerType");
                    Installer.On(wizard, () => os.SelectedIndex = AddServerTests.IndexOf(os, "Windows"));
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = Dns.GetHostName());
                    AddServerTests.Next(wizard, "StepFrameworkWindows");
                    Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
                    AddServerTests.Next(wizard, "StepPWSelection");
                    Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnSql").Checked = true);
                    AddServerTests.Next(wizard, "StepSql");
                    Installer.On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboInstance").Text = "SQL1");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditUser").Text = "sa");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "pass");
                    Installer.On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboDatabase").Text = "pmdb");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "txtDataPath").Text = @"C:\data");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "txtLogPath").Text = @"C:\log");
                    AddServerTests.Next(wizard, "StepSummary");
                    AddServerTests.Next(wizard, "StepProgress");
                    AddServerTests.WaitStep(wizard, "StepAgentWindows");
                }
                finally
                {
                    File.WriteAllText("/tmp/fcd/step", AddServerTests.CurrentStep(wizard) + " " + (AddServerTests.OpenForm("frmMessage") != null) + Installer.On(wizard, () => {
                        Control st = wizard.Controls["panelStep"].Controls[0];
                        object v = st.GetType().GetField("m_validation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(st);
                        string r = "";
                        foreach (string n in new[] { "I3ComboInstance", "I3EditUser", "I3EditPass", "I3ComboDatabase", "txtDataPath", "txtLogPath" }) r += " " + n + "=" + AddServerTests.Find<Control>(wizard, n).Text + (string)v.GetType().GetMethod("Validate", new[] { typeof(Control) }).Invoke(v, new object[] { AddServerTests.Find<Control>(wizard, n) }).ToString();
                        return r + " valid=" + v.GetType().GetMethod("Validate", new System.Type[0]).Invoke(v, null) + " next=" + AddServerTests.Find<Control>(wizard, "btnNext").Enabled;
                    }));
                    installer.Close(wizard);
                }
            }
        }
    }
}
