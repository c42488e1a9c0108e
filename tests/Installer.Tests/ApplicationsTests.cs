using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using com.precise.applications;
using com.precise.applications.dialogs;
using com.precise.applications.steps;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The applications form (application-install / application-edit) against the server stand-in: a new
    /// application through its steps (choose, customize the tier map, a tier's step opening the apptier
    /// wizard). Each run is a child process (FormRun), as every close ends the program.
    /// </summary>
    public class ApplicationsTests
    {
        [Fact]
        public void CreateAnApplicationThroughItsSteps()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                Assert.Equal("DN,OR DN", FormRun.Run(installer, "CreateApplication", "debug", "application-install", "localhost", servers.GuiPort.ToString(), "en", "false"));
                XmlDocument app = FormRun.Ask(servers, "in-applications-simple", "get-environment", "environment-name", "A1");
                Assert.Equal(new[] { "DN", "OR" }, app.SelectNodes("//apptier/@name").Cast<XmlNode>().Select(n => n.Value));
                Assert.True(servers.Received("in-setup-progress start-installer"));
            }
        }
        /// <summary>The location dialog's address rules: four parts of 0-255, the first 1 to the limit; ranges compare as numbers.</summary>
        [Fact]
        public void LocationAddressesAreCheckedAndComparedAsNumbers()
        {
            Assert.True(IPUtils.isValidIp("10.0.0.1", 223));
            Assert.False(IPUtils.isValidIp("224.0.0.1", 223));
            Assert.False(IPUtils.isValidIp("0.1.2.3", 223));
            Assert.False(IPUtils.isValidIp("10.0.0.256", 223));
            Assert.False(IPUtils.isValidIp("10.0.0", 223));
            Assert.False(IPUtils.isValidIp("10.0.0.+1", 223));
            Assert.Equal(16777218L, IPUtils.convertIpToLong("1.0.0.2"));
            Assert.True(IPUtils.convertIpToLong("10.0.0.9") < IPUtils.convertIpToLong("10.0.1.0"));
        }
    }

    public static partial class FormRun
    {
        /// <summary>Name A1, type New, tiers DN and OR added on the map, then the DN tier's Add opens its wizard.</summary>
        private static void CreateApplication()
        {
            ApplicationsForm form = Find<ApplicationsForm>(f => f.Enabled && Current(f) is StepChooseApplication && Field<PreciseCombo>(Current(f), "cmbProxyAlias").Items.Count > 0);
            On(form, () => { Field<PreciseTextBox>(Current(form), "txtApplicationName").Text = "A1"; });
            Next(form);
            Wait(() => On(form, () => form.Enabled && Current(form) is StepCustomize && Field<PreciseImageButtonCombo>(Current(form), "m_btnAdd").Controls.OfType<ListBox>().First().Items.Count > 0), "the customize step");
            foreach (string technology in new[] { "DN", "OR" })
            {
                On(form, () =>
                {
                    ListBox list = Field<PreciseImageButtonCombo>(Current(form), "m_btnAdd").Controls.OfType<ListBox>().First();
                    list.SelectedItem = technology;
                });
                Wait(() => On(form, () => Current(form).Enabled && ((System.Collections.ICollection)Field<object>(Field<object>(Current(form), "m_pnlDrag"), "m_items")).Count == (technology == "DN" ? 1 : 2)), "the tier " + technology);
            }
            Next(form);
            Wait(() => On(form, () => form.Enabled && Current(form) is StepInstallApplication), "the first tier's step");
            StepInstallApplication tier = On(form, () => (StepInstallApplication)Current(form));
            Wait(() => On(form, () => form.Enabled && Field<PreciseButtonCombo>(tier, "m_btnAddAdopt").Visible), "the tier's buttons");
            Console.Write(On(form, () => string.Join(",", ((System.Collections.ArrayList)Field<object>(form, "m_stepsDetails")).Cast<object>()
                .Where(d => Field<object>(d, "Step") is StepInstallApplication).Select(d => ((StepInstallApplication)Field<object>(d, "Step")).getApptierName()))) + " " + tier.getApptierName());
            APM_BaseWizard before = APM_BaseWizard.m_instance;
            On(form, () => { Field<ListBox>(Field<PreciseButtonCombo>(tier, "m_btnAddAdopt"), "m_list").SelectedIndex = 0; });
            Wait(() => APM_BaseWizard.m_instance != before && APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated, "the apptier wizard");
            CloseWizard();
            Wait(() => On(form, () => form.Enabled), "the tier's step again");
            On(form, () => form.Close());
        }

        /// <summary>Closes the apptier wizard a tier's button opened, once it shows its first step.</summary>
        private static void CloseWizard()
        {
            APM_BaseWizard wizard = APM_BaseWizard.m_instance;
            Wait(() => On(wizard, () => wizard.Visible && wizard.Controls["panelStep"].Controls.Count > 0), "the wizard's step");
            // The first step's own requests answer before the wizard goes.
            System.Threading.Thread.Sleep(2000);
            On(wizard, () => { wizard.setIsMainWizard(false); wizard.Close(); });
        }

        private static PreciseStep Current(PreciseMainForm form)
        {
            return form.Controls.Find("pnlStep", true)[0].Controls.OfType<PreciseStep>().FirstOrDefault(s => s.Visible);
        }

        private static void Next(PreciseMainForm form)
        {
            Wait(() => On(form, () => form.Enabled && Current(form).Controls["btnNext"].Enabled), "Next " + On(form, () => form.Enabled + " " + Current(form) + " " + Current(form).Enabled + " " + Field<int>(form, "m_requestsAmount") + " " + Current(form).Controls["btnNext"].Enabled));
            On(form, () => ((Button)Current(form).Controls["btnNext"]).PerformClick());
        }
    }
}
