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
    /// wizard), and an existing one edited (its map, its tier's instances edited and uninstalled through the
    /// wizards, SLA and locations). Each run is a child process (FormRun), as every close ends the program.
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
        [Fact]
        public void EditAnApplicationAndItsInstances()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                string id = FormRun.Ask(servers, "in-applications-simple", "create-environment", "application-id", "-1", "application-type", "New", "application-name", "A2",
                    "must-be-empty", "true", "delete-and-create", "true", "proxy-alias", "localhost").SelectSingleNode("//application/@application-id").Value;
                foreach (string technology in new[] { "DN", "SQ" })
                {
                    FormRun.Ask(servers, "in-applications-simple", "custom-add-apptier", "environment-name", "A2", "technology-code", technology, "apptier-name", technology);
                }
                FormRun.Setup(servers, "DN", "A2", "DN", "instance-name", "APP1", "collector-server-machine-name", "host1");
                Assert.Equal("DN,SQ host1/APP1 dotnet uninstall L1:10.0.0.1-10.0.0.9",
                    FormRun.Run(installer, "EditApplication", "debug", "application-edit", "localhost", servers.GuiPort.ToString(), id, "en", "false"));
                Assert.True(servers.Received("in-setup-progress apptier-uninstall"));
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
        /// <summary>
        /// An existing application: its map, its DN tier's instance edited and uninstalled through the apptier
        /// wizards, then a location added. Reports the map's tiers, the instance row and the locations table.
        /// </summary>
        private static void EditApplication()
        {
            ApplicationsForm form = Find<ApplicationsForm>(f => Current(f) is StepChooseApplication && Field<PreciseTextBox>(Current(f), "txtApplicationName").Text == "A2");
            Wait(() => On(form, () => Current(form).Enabled && Current(form).Controls.Find("pnlApplication", true)[0].Controls.Count > 0), "the map");
            Console.Write(On(form, () => string.Join(",", ((System.Collections.IEnumerable)Field<object>(((com.precise.applications.map.ApptiersMap)Current(form).Controls.Find("pnlApplication", true)[0].Controls[0]).GetDragAndDrop(), "m_items"))
                .OfType<com.precise.applications.draw.ItemApptier>().Select(i => i.GetName()).OrderBy(n => n))));
            On(form, () => form.MoveToStep("DN", true, true, false));
            Wait(() => On(form, () => Current(form) is StepInstallApplication && Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the DN instance");
            StepInstallApplication tier = On(form, () => (StepInstallApplication)Current(form));
            PreciseTable table = Field<PreciseTable>(tier, "m_table");
            Console.Write(" " + On(form, () => table.GetCellValue(0, "INSTANCE_SERVER_NAME") + "/" + table.GetCellValue(0, "INSTANCE_NAME")));
            foreach (string button in new[] { "edit", "uninstall" })
            {
                APM_BaseWizard before = APM_BaseWizard.m_instance;
                On(form, () => { table.ClearSelection(); table.Rows[0].Selected = true; });
                if (button == "edit") On(form, () => Field<PreciseButton>(tier, "m_btnEdit").PerformClick());
                else On(form, () => { Field<ListBox>(Field<PreciseButtonCombo>(tier, "m_btnDelete"), "m_list").SelectedIndex = 0; });
                Wait(() => APM_BaseWizard.m_instance != before && APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated, "the " + button + " wizard");
                Console.Write(" " + APM_BaseWizard.m_instance.GetType().Namespace.Split('.').Last());
                CloseWizard();
                Wait(() => On(form, () => form.Enabled && Current(form).Enabled), "the tier's step again");
            }
            On(form, () => form.MoveToStep(com.precise.shared.resource.clsResource.GetRes(ApplicationsForm.STEP_LOCATIONS_APPLICATION_RESOURCE), true, true, false));
            Wait(() => On(form, () => Current(form) is StepLocations && Current(form).Enabled), "the locations step");
            // Add shows its dialog modally: clicked without waiting for it.
            PreciseButton add = On(form, () => Field<PreciseButton>(Current(form), "m_btnAdd"));
            form.BeginInvoke(new Action(() => add.PerformClick()));
            Form dialog = Find<com.precise.applications.dialogs.DialogLocations>(d => Field<PreciseCombo>(d, "cmbNode").Items.Count > 0);
            On(dialog, () =>
            {
                Field<PreciseTextBox>(dialog, "txtDefinitionName").Text = "L1";
                Field<PreciseCombo>(dialog, "cmbNode").SelectedIndex = 0;
                Field<PreciseTextBox>(dialog, "txtFrom").Text = "10.0.0.1";
                Field<PreciseTextBox>(dialog, "txtTo").Text = "10.0.0.9";
                Field<PreciseButton>(dialog, "btnAddFree").PerformClick();
                Field<PreciseButton>(dialog, "btnOK").PerformClick();
            });
            Wait(() => On(form, () => Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the new location");
            Console.Write(" " + On(form, () => Field<PreciseTable>(Current(form), "m_table").GetCellValue(0, "DEFINITION_NAME") + ":" + Field<PreciseTable>(Current(form), "m_table").GetCellValue(0, "RULES")));
            On(form, () => form.Close());
        }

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
