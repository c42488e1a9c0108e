/*
 * Each test drives the applications form in a child process started by FormRun.Run and compares
 * the report that the matching FormRun method writes to the console. The Servers object answers
 * the form's requests and records them. Before a run, tests seed applications, tiers and instances
 * through FormRun.Ask and FormRun.Setup. After it, they read the server's state back and check
 * which requests arrived with Received. The FormRun methods find the form with Find and reach its
 * controls through On and the private-field reader Field. They poll with Wait, which is given each
 * condition and a description of what it waits for. Buttons that open modal dialogs are clicked
 * through BeginInvoke, so the driving code stays free to find and work the dialog.
 */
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
    /// wizard) and its map saved as a template, and an existing one edited (its map, its tier's instances edited,
    /// uninstalled, adopted, moved and disconnected through the wizards, SLA and locations). Each run is a child
    /// process (FormRun), as every close ends the program.
    /// </summary>
    public class ApplicationsTests
    {
        /// <summary>
        /// The expected "DN,OR DN" is CreateApplication's report: the tier names of every install
        /// step joined by commas, then the name of the step first shown. The server then holds A1
        /// with both tiers, and opening the apptier wizard shows up as a start-installer request.
        /// </summary>
        [Fact]
        public void CreateAnApplicationThroughItsSteps()
        {
            Installer installer = new Installer();
            // The servers are disposed when the using block ends, so no test reuses another's
            // servers.
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                // The arguments after the method name form the child's command line: debug, the
                // form's command, the host, the servers' GUI port, the language and false. The
                // returned string is whatever the method wrote.
                Assert.Equal("DN,OR DN", FormRun.Run(installer, "CreateApplication", "debug", "application-install", "localhost", servers.GuiPort.ToString(), "en", "false"));
                // Ask sends one request (service, action, then name/value pairs) and returns the
                // reply as XML.
                XmlDocument app = FormRun.Ask(servers, "in-applications-simple", "get-environment", "environment-name", "A1");
                // The tiers come back in the order they were added on the map.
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
                // Same request as NewApplication. The application is created here directly because
                // its tiers need different technologies.
                string id = FormRun.Ask(servers, "in-applications-simple", "create-environment", "application-id", "-1", "application-type", "New", "application-name", "A2",
                    "must-be-empty", "true", "delete-and-create", "true", "proxy-alias", "localhost").SelectSingleNode("//application/@application-id").Value;
                // Each tier is named after its technology, so SQ is a tier of technology SQ, which
                // NewApplication could not add.
                foreach (string technology in new[] { "DN", "SQ" })
                {
                    FormRun.Ask(servers, "in-applications-simple", "custom-add-apptier", "environment-name", "A2", "technology-code", technology, "apptier-name", technology);
                }
                // Gives tier DN of A2 the instance APP1 on host1, which becomes the one row the
                // edit run waits for.
                FormRun.Setup(servers, "DN", "A2", "DN", "instance-name", "APP1", "collector-server-machine-name", "host1");
                Assert.Equal("DN,SQ host1/APP1 dotnet uninstall L1:10.0.0.1-10.0.0.9",
                    FormRun.Run(installer, "EditApplication", "debug", "application-edit", "localhost", servers.GuiPort.ToString(), id, "en", "false"));
                // The uninstall wizard's first step sends this request during CloseWizard's pause.
                Assert.True(servers.Received("in-setup-progress apptier-uninstall"));
            }
        }

        /// <summary>
        /// The SLA step: an instance's availability set, then an SLA definition of the tier's technology added
        /// (refused while it has no name, then while it has no rule), edited and deleted.
        /// </summary>
        [Fact]
        public void SlaDefinitionsAndAvailabilityAreSetThroughTheSlaStep()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                string id = NewApplication(servers, "A3", "DN");
                FormRun.Setup(servers, "DN", "A3", "DN", "instance-name", "APP1", "collector-server-machine-name", "host1");
                // The report, traced: the SLA types ("AVAILABILITY,DN"), then the availability row
                // after editing ("APP1:99.5"), then True for the dialog left open on an empty
                // name, then the error box's title. Next come name, rules, yellow, red,
                // non-responding and proxy of the new SLA; then the edit dialog's name and its two
                // selected rules; then the red value after editing ("S1:6"); and 0 rows after
                // deleting.
                Assert.Equal("AVAILABILITY,DN APP1:99.5 | True APPLICATIONS_10052 | S1:APP1, X*:2:5:9:localhost | S1 2 | S1:6 | 0",
                    FormRun.Run(installer, "SlaApplication", "debug", "application-edit", "localhost", servers.GuiPort.ToString(), id, "en", "false"));
                // The availability entered in the dialog is read back from the server, not just
                // from the table.
                Assert.Equal("99.5", FormRun.Ask(servers, "in-applications-streaming", "get-slas-by-type", "environment-name", "A3", "SLA_NAME", "AVAILABILITY").SelectSingleNode("//row/SLA").InnerText);
                Assert.True(servers.Received("in-applications-simple delete-sla"));
            }
        }

        /// <summary>The SLA step shown a second time lists each SLA type once.</summary>
        [Fact]
        public void TheSlaStepShownAgainListsItsTypesOnce()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                // Each pass of SlaStepShownAgain adds the combo's values. A type listed twice
                // would show as a repeated entry within one pass.
                string id = NewApplication(servers, "A6", "DN");
                FormRun.Setup(servers, "DN", "A6", "DN", "instance-name", "APP1", "collector-server-machine-name", "host1");
                Assert.Equal("AVAILABILITY,DN AVAILABILITY,DN",
                    FormRun.Run(installer, "SlaStepShownAgain", "debug", "application-edit", "localhost", servers.GuiPort.ToString(), id, "en", "false"));
            }
        }

        /// <summary>
        /// A tier's instance actions: an instance of another application adopted into tier DN, moved to tier
        /// DN2 of the same application, then disconnected from it; the other application keeps it.
        /// </summary>
        [Fact]
        public void InstancesAreAdoptedMovedAndDisconnected()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                // A5 owns APP1 before A4 exists, so A4's adopt dialog has exactly one instance to
                // offer.
                NewApplication(servers, "A5", "DN");
                FormRun.Setup(servers, "DN", "A5", "DN", "instance-name", "APP1", "collector-server-machine-name", "host1");
                string id = NewApplication(servers, "A4", "DN", "DN2");
                // The report, traced: the adoptable row as name and its links ("APP1:A5/DN"), then
                // the adopted row ("host1/APP1"), then the Move target ("A4/DN2"). After that come
                // the rows of DN after the move and of DN2 on arrival ("0 1"), and DN2's rows
                // after disconnecting.
                Assert.Equal("APP1:A5/DN | host1/APP1 | A4/DN2 | 0 1 | 0",
                    FormRun.Run(installer, "TierActionsApplication", "debug", "application-edit", "localhost", servers.GuiPort.ToString(), id, "en", "false"));
                foreach (string tier in new[] { "DN", "DN2" })
                {
                    // Neither tier of A4 keeps the instance on the server after the disconnect.
                    Assert.Null(FormRun.Ask(servers, "in-applications-streaming", "get-instances", "environment-name", "A4", "apptier-name", tier).SelectSingleNode("//row"));
                }
                // The disconnect removes APP1 from A4 only; its first application still lists it.
                Assert.Equal("APP1", FormRun.Ask(servers, "in-applications-streaming", "get-instances", "environment-name", "A5", "apptier-name", "DN").SelectSingleNode("//row/INSTANCE_NAME").InnerText);
                Assert.True(servers.Received("in-applications-progress disconnect-instance"));
            }
        }

        /// <summary>The customized map saved as a template (refused without a name): the server offers it as an application type.</summary>
        [Fact]
        public void TheMapIsSavedAsATemplate()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                // True means the save dialog stayed open after OK with no name; DN is the map's
                // only tier after the save.
                Assert.Equal("True | DN", FormRun.Run(installer, "TemplateApplication", "debug", "application-install", "localhost", servers.GuiPort.ToString(), "en", "false"));
                // The saved template is listed among the application types under the name T1, with
                // the customized tier.
                XmlNode template = FormRun.Ask(servers, "in-applications-simple", "get-applications-types").SelectSingleNode("//application[@application-type='T1']");
                Assert.Equal("DN", template.SelectSingleNode("apptiers/apptier/@name").Value);
            }
        }

        /// <summary>A new application with tiers of technology DN (named as given); its id.</summary>
        private static string NewApplication(Servers servers, string name, params string[] tiers)
        {
            // The id is read from the create reply. The tiers are then added by the application's
            // name, and the id is what an edit run takes on its command line.
            string id = FormRun.Ask(servers, "in-applications-simple", "create-environment", "application-id", "-1", "application-type", "New", "application-name", name,
                "must-be-empty", "true", "delete-and-create", "true", "proxy-alias", "localhost").SelectSingleNode("//application/@application-id").Value;
            foreach (string tier in tiers)
            {
                FormRun.Ask(servers, "in-applications-simple", "custom-add-apptier", "environment-name", name, "technology-code", "DN", "apptier-name", tier);
            }
            return id;
        }

        /// <summary>The location dialog's address rules: four parts of 0-255, the first 1 to the limit; ranges compare as numbers.</summary>
        [Fact]
        public void LocationAddressesAreCheckedAndComparedAsNumbers()
        {
            // The first part 10 lies within 1 to the limit 223.
            Assert.True(IPUtils.isValidIp("10.0.0.1", 223));
            // The first part 224 is above the limit passed in.
            Assert.False(IPUtils.isValidIp("224.0.0.1", 223));
            // A first part of 0 is refused, though 0 is allowed in the other parts.
            Assert.False(IPUtils.isValidIp("0.1.2.3", 223));
            // 256 is out of range in any part.
            Assert.False(IPUtils.isValidIp("10.0.0.256", 223));
            // Three parts are refused; exactly four are needed.
            Assert.False(IPUtils.isValidIp("10.0.0", 223));
            // A signed part is refused even though its value, 1, would be in range.
            Assert.False(IPUtils.isValidIp("10.0.0.+1", 223));
            // Worked value: 1*16777216 + 0*65536 + 0*256 + 2 = 16777218, each part weighted by a
            // power of 256.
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
            // The edit form is recognised by its choose step showing A2, the name loaded for the
            // id given on the command line.
            ApplicationsForm form = Find<ApplicationsForm>(f => Current(f) is StepChooseApplication && Field<PreciseTextBox>(Current(f), "txtApplicationName").Text == "A2");
            // The map counts as drawn once the enabled choose step's map panel holds a control.
            Wait(() => On(form, () =>
            {
                PreciseStep step = Current(form);
                return step is StepChooseApplication && step.Enabled && step.Controls.Find("pnlApplication", true)[0].Controls.Count > 0;
            }), "the map");
            // The map's drag-and-drop items are read from its private list, and only the tier
            // items are kept. The names are sorted so the drawing order does not matter, giving
            // "DN,SQ".
            Console.Write(On(form, () => string.Join(",", ((System.Collections.IEnumerable)Field<object>(((com.precise.applications.map.ApptiersMap)Current(form).Controls.Find("pnlApplication", true)[0].Controls[0]).GetDragAndDrop(), "m_items"))
                .OfType<com.precise.applications.draw.ItemApptier>().Select(i => i.GetName()).OrderBy(n => n))));
            // Steps are addressed by their shown name: a tier's step by the tier's name, and other
            // steps by their resource text.
            On(form, () => form.MoveToStep("DN", true, true, false));
            // The tier's step is ready once it shows the one instance seeded by Setup.
            Wait(() => On(form, () => Current(form) is StepInstallApplication && Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the DN instance");
            StepInstallApplication tier = On(form, () => (StepInstallApplication)Current(form));
            PreciseTable table = Field<PreciseTable>(tier, "m_table");
            Console.Write(" " + On(form, () => table.GetCellValue(0, "INSTANCE_SERVER_NAME") + "/" + table.GetCellValue(0, "INSTANCE_NAME")));
            // Edit then uninstall: each pass opens a wizard for the selected row, reports it and
            // closes it.
            foreach (string button in new[] { "edit", "uninstall" })
            {
                // The previous wizard instance is kept so the wait below sees only a newly opened
                // one, not the one just closed.
                APM_BaseWizard before = APM_BaseWizard.m_instance;
                On(form, () => { table.ClearSelection(); table.Rows[0].Selected = true; });
                // Edit is a plain button. Uninstall is the first entry of the Delete button's
                // drop-down list, and choosing it acts at once.
                if (button == "edit") On(form, () => Field<PreciseButton>(tier, "m_btnEdit").PerformClick());
                else On(form, () => { Field<ListBox>(Field<PreciseButtonCombo>(tier, "m_btnDelete"), "m_list").SelectedIndex = 0; });
                Wait(() => APM_BaseWizard.m_instance != before && APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated, "the " + button + " wizard");
                // The last namespace part tells the wizards apart: "dotnet" for edit and
                // "uninstall" for uninstall.
                Console.Write(" " + APM_BaseWizard.m_instance.GetType().Namespace.Split('.').Last());
                CloseWizard();
                // The next button is used only once the form and step are enabled again after the
                // wizard.
                Wait(() => On(form, () => form.Enabled && Current(form).Enabled), "the tier's step again");
            }
            On(form, () => form.MoveToStep(com.precise.shared.resource.clsResource.GetRes(ApplicationsForm.STEP_LOCATIONS_APPLICATION_RESOURCE), true, true, false));
            Wait(() => On(form, () => Current(form) is StepLocations && Current(form).Enabled), "the locations step");
            // Add shows its dialog modally: clicked without waiting for it.
            PreciseButton add = On(form, () => Field<PreciseButton>(Current(form), "m_btnAdd"));
            form.BeginInvoke(new Action(() => add.PerformClick()));
            // The dialog is ready once its node combo has been filled.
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
            // One row means the location was accepted and the table reloaded.
            Wait(() => On(form, () => Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the new location");
            Console.Write(" " + On(form, () => Field<PreciseTable>(Current(form), "m_table").GetCellValue(0, "DEFINITION_NAME") + ":" + Field<PreciseTable>(Current(form), "m_table").GetCellValue(0, "RULES")));
            On(form, () => form.Close());
        }

        /// <summary>Name A1, type New, tiers DN and OR added on the map, then the DN tier's Add opens its wizard.</summary>
        private static void CreateApplication()
        {
            // The install form is ready once it is enabled and the proxy alias combo is filled.
            ApplicationsForm form = Find<ApplicationsForm>(f => f.Enabled && Current(f) is StepChooseApplication && Field<PreciseCombo>(Current(f), "cmbProxyAlias").Items.Count > 0);
            On(form, () => { Field<PreciseTextBox>(Current(form), "txtApplicationName").Text = "A1"; });
            Next(form);
            // The customize step is ready once its Add list offers technologies.
            Wait(() => On(form, () => form.Enabled && Current(form) is StepCustomize && Field<PreciseImageButtonCombo>(Current(form), "m_btnAdd").Controls.OfType<ListBox>().First().Items.Count > 0), "the customize step");
            foreach (string technology in new[] { "DN", "OR" })
            {
                On(form, () =>
                {
                    ListBox list = Field<PreciseImageButtonCombo>(Current(form), "m_btnAdd").Controls.OfType<ListBox>().First();
                    // Choosing a technology in the Add list adds a tier of it to the map; the tier
                    // takes the technology's code as its name.
                    list.SelectedItem = technology;
                });
                // The map's item count must reach 1 after DN and 2 after OR, so each add is seen
                // before the next.
                Wait(() => On(form, () => Current(form).Enabled && ((System.Collections.ICollection)Field<object>(Field<object>(Current(form), "m_pnlDrag"), "m_items")).Count == (technology == "DN" ? 1 : 2)), "the tier " + technology);
            }
            Next(form);
            // Next after customizing shows the first tier's install step.
            Wait(() => On(form, () => form.Enabled && Current(form) is StepInstallApplication), "the first tier's step");
            StepInstallApplication tier = On(form, () => (StepInstallApplication)Current(form));
            Wait(() => On(form, () => form.Enabled && Field<PreciseButtonCombo>(tier, "m_btnAddAdopt").Visible), "the tier's buttons");
            // The form shows whole (it does not shrink to its font under Mono): the steps' buttons lie inside it.
            Assert.True(On(form, () => new Control[] { tier.Controls["btnNext"], Field<PreciseButtonCombo>(tier, "m_btnAddAdopt") }
                .All(c => form.RectangleToScreen(form.ClientRectangle).Contains(c.RectangleToScreen(c.ClientRectangle)))));
            // The form's step details list every step. Only install steps are kept and their tier
            // names joined, then the current tier's name is added: "DN,OR DN".
            Console.Write(On(form, () => string.Join(",", ((System.Collections.ArrayList)Field<object>(form, "m_stepsDetails")).Cast<object>()
                .Where(d => Field<object>(d, "Step") is StepInstallApplication).Select(d => ((StepInstallApplication)Field<object>(d, "Step")).getApptierName()))) + " " + tier.getApptierName());
            APM_BaseWizard before = APM_BaseWizard.m_instance;
            // Index 0 of the Add/Adopt list opens the apptier wizard; index 1 opens the adopt
            // dialog, as TierActionsApplication uses.
            On(form, () => { Field<ListBox>(Field<PreciseButtonCombo>(tier, "m_btnAddAdopt"), "m_list").SelectedIndex = 0; });
            Wait(() => APM_BaseWizard.m_instance != before && APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated, "the apptier wizard");
            CloseWizard();
            Wait(() => On(form, () => form.Enabled), "the tier's step again");
            On(form, () => form.Close());
        }

        /// <summary>
        /// The SLA step: the instance's availability set to 99.5; an SLA of DN added (OK refused without a name,
        /// then with no rule: the error box), its rules one from the filtered list and one typed; edited; deleted.
        /// </summary>
        private static void SlaApplication()
        {
            // The edit form is taken once its first step is enabled.
            ApplicationsForm form = Find<ApplicationsForm>(f => Current(f) is StepChooseApplication && Current(f).Enabled);
            On(form, () => form.MoveToStep(com.precise.shared.resource.clsResource.GetRes(ApplicationsForm.STEP_SLA_APPLICATION_RESOURCE), true, true, false));
            // The step's table may not exist yet, hence the null check. One row is APP1's
            // availability.
            Wait(() => On(form, () => Current(form) is StepSla && Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table") != null
                && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the availability table");
            StepSla step = On(form, () => (StepSla)Current(form));
            PreciseCombo types = Field<PreciseCombo>(step, "m_combo");
            // The combo's values are joined as they are listed, e.g. "AVAILABILITY,DN".
            string report = On(form, () => string.Join(",", Enumerable.Range(0, types.Items.Count).Select(i => types.Items.getValueByIndex(i))));
            On(form, () => { SlaTable(step).ClearSelection(); SlaTable(step).Rows[0].Selected = true; });
            // The availability dialog needs no loading, so it counts as ready at once.
            Dialog<DialogAvailability>(form, step, "m_btnEdit", d => true, d =>
            {
                Field<PreciseTextBox>(d, "m_txtValue").Text = "99.5";
                Field<PreciseButton>(d, "btnOK").PerformClick();
            });
            // The table shows 99.5 only after the dialog's value has been stored and the table
            // reloaded.
            Wait(() => On(form, () => SlaTable(step).Rows.Count == 1 && SlaTable(step).GetCellValue(0, "SLA") == "99.5"), "the availability set");
            report += " " + On(form, () => SlaTable(step).GetCellValue(0, "INSTANCE_NAME") + ":" + SlaTable(step).GetCellValue(0, "SLA"));

            // Choosing DN switches the step from availability to DN's definitions, which shows
            // Add.
            On(form, () => types.SelectedIndex = types.Items.IndexOf("DN"));
            Wait(() => On(form, () => Field<PreciseButton>(step, "m_btnAdd").Visible && step.Enabled), "the DN definitions");
            // The SLA dialog is ready once its node combo is filled.
            DialogSla sla = Dialog<DialogSla>(form, step, "m_btnAdd", d => Field<PreciseCombo>(d, "cmbNode").Items.Count > 0, null);
            Wait(() => On(sla, () => Field<PreciseTextBox>(sla, "txtDefinitionName").Enabled), "the SLA dialog");
            // No name: refused without a word to the server; a name but no rule: the error box.
            On(sla, () => Field<PreciseButton>(sla, "btnOK").PerformClick());
            // Visible is still True: OK with an empty name left the dialog open.
            report += " | " + On(sla, () => sla.Visible);
            On(sla, () =>
            {
                Field<PreciseTextBox>(sla, "txtDefinitionName").Text = "S1";
                // Thresholds 2, 5 and 9 are reported back in the table as YELLOW, RED and
                // NON_RESPONDING.
                Field<PreciseTextBox>(sla, "txtYellow").Text = "2";
                Field<PreciseTextBox>(sla, "txtRed").Text = "5";
                Field<PreciseTextBox>(sla, "txtNonResponding").Text = "9";
            });
            // OK with a name but no rule raises a modal message box, so the click is queued rather
            // than made directly.
            sla.BeginInvoke(new Action(() => Field<PreciseButton>(sla, "btnOK").PerformClick()));
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            // The message box's title is reported, e.g. "APPLICATIONS_10052".
            report += " " + On(message, () => message.Text);
            // The box's Ok button is told apart from other buttons by its Tag.
            Click(message, c => c is Button && "Ok".Equals(c.Tag));
            PreciseTable available = Field<PreciseTable>(sla, "m_tableAvailable");
            // The filter lists instances of the tier's technology; A3 has only APP1.
            On(sla, () => Field<PreciseButton>(sla, "btnFilter").PerformClick());
            Wait(() => On(sla, () => available.Rows.Count == 1 && available.Enabled), "the instances of DN");
            On(sla, () =>
            {
                // APP1 is added from the list and "X*" as free text, so the rules column reads
                // "APP1, X*". The proxy column shows localhost, the alias the application was
                // created with.
                available.Rows[0].Selected = true;
                Field<PreciseButton>(sla, "btnAddFromList").PerformClick();
                Field<PreciseTextBox>(sla, "txtFreeText").Text = "X*";
                Field<PreciseButton>(sla, "btnAddFree").PerformClick();
                Field<PreciseButton>(sla, "btnOK").PerformClick();
            });
            Wait(() => On(form, () => step.Enabled && SlaTable(step).Rows.Count == 1), "the new SLA");
            report += " | " + On(form, () => string.Join(":", new[] { "DEFINITION_NAME", "RULES", "YELLOW", "RED", "NON_RESPONDING", "PROXY" }.Select(c => SlaTable(step).GetCellValue(0, c))));

            // Edit: the dialog shows the definition; red raised to 6.
            On(form, () => { SlaTable(step).ClearSelection(); SlaTable(step).Rows[0].Selected = true; });
            // The edit dialog is ready once the definition's name is loaded and editable. It then
            // shows S1 with its two selected rules.
            sla = Dialog<DialogSla>(form, step, "m_btnEdit", d => Field<PreciseTextBox>(d, "txtDefinitionName").Text == "S1" && Field<PreciseTextBox>(d, "txtDefinitionName").Enabled, null);
            report += " | " + On(sla, () => Field<PreciseTextBox>(sla, "txtDefinitionName").Text + " " + Field<PreciseTable>(sla, "m_tableSelected").Rows.Count);
            // Only red changes, from 5 to 6. The wait below checks the RED column so the reload is
            // seen.
            On(sla, () => { Field<PreciseTextBox>(sla, "txtRed").Text = "6"; Field<PreciseButton>(sla, "btnOK").PerformClick(); });
            Wait(() => On(form, () => step.Enabled && SlaTable(step).Rows.Count == 1 && SlaTable(step).GetCellValue(0, "RED") == "6"), "the edited SLA");
            report += " | " + On(form, () => SlaTable(step).GetCellValue(0, "DEFINITION_NAME") + ":" + SlaTable(step).GetCellValue(0, "RED"));

            // Delete, confirmed.
            On(form, () => { SlaTable(step).ClearSelection(); SlaTable(step).Rows[0].Selected = true; });
            PreciseButton delete = Field<PreciseButton>(step, "m_btnDelete");
            // Delete asks for confirmation in a modal message box, so the click is queued and the
            // box's Yes button is clicked.
            form.BeginInvoke(new Action(() => delete.PerformClick()));
            Click(Find<Form>(f => f.GetType().Name == "frmMessage"), c => c is Button && "Yes".Equals(c.Tag));
            Wait(() => On(form, () => step.Enabled && SlaTable(step).Rows.Count == 0), "the SLA deleted");
            // The final 0 is written as a literal, because the wait before it already proved the
            // table empty.
            Console.Write(report + " | 0");
            On(form, () => form.Close());
        }

        /// <summary>The SLA step shown, left for the locations step and shown again: its SLA types each time.</summary>
        private static void SlaStepShownAgain()
        {
            ApplicationsForm form = Find<ApplicationsForm>(f => Current(f) is StepChooseApplication && Current(f).Enabled);
            string report = "";
            // Two passes; between them the locations step is shown, so the SLA step is left and
            // shown again.
            for (int i = 0; i < 2; i++)
            {
                On(form, () => form.MoveToStep(com.precise.shared.resource.clsResource.GetRes(ApplicationsForm.STEP_SLA_APPLICATION_RESOURCE), true, true, false));
                Wait(() => On(form, () => Current(form) is StepSla && Current(form).Enabled && Field<PreciseTable>(Current(form), "m_table") != null
                    && Field<PreciseTable>(Current(form), "m_table").Rows.Count == 1), "the availability table");
                PreciseCombo types = On(form, () => Field<PreciseCombo>(Current(form), "m_combo"));
                // Each pass adds a space and the types, and Trim drops the leading space:
                // "AVAILABILITY,DN AVAILABILITY,DN".
                report += " " + On(form, () => string.Join(",", Enumerable.Range(0, types.Items.Count).Select(j => types.Items.getValueByIndex(j))));
                On(form, () => form.MoveToStep(com.precise.shared.resource.clsResource.GetRes(ApplicationsForm.STEP_LOCATIONS_APPLICATION_RESOURCE), true, true, false));
                Wait(() => On(form, () => Current(form) is StepLocations && Current(form).Enabled), "the locations step");
            }
            Console.Write(report.Trim());
            On(form, () => form.Close());
        }

        private static PreciseTable SlaTable(StepSla step)
        {
            // The table is looked up again on each call rather than kept.
            return Field<PreciseTable>(step, "m_table");
        }

        /// <summary>Clicks the step's button whose dialog shows modally (without waiting for it), then, once ready, acts in the dialog.</summary>
        private static T Dialog<T>(PreciseMainForm form, Control step, string button, Func<T, bool> ready, Action<T> act) where T : Form
        {
            // The button is read through On before the click is queued.
            PreciseButton b = On(form, () => Field<PreciseButton>(step, button));
            form.BeginInvoke(new Action(() => b.PerformClick()));
            // Find waits for a dialog of type T that satisfies ready. When act is null, the caller
            // gets the dialog untouched and works it itself.
            T dialog = Find<T>(ready);
            if (act != null) On(dialog, () => act(dialog));
            return dialog;
        }

        /// <summary>
        /// Tier DN: Add existing adopts APP1 (of A5), Move takes it to DN2 (the only tier offered), and in DN2
        /// Disconnect removes it from the application. Reports the adoptable row, the row adopted, the tier offered,
        /// the rows of DN and DN2 after the move, and of DN2 at the end.
        /// </summary>
        private static void TierActionsApplication()
        {
            ApplicationsForm form = Find<ApplicationsForm>(f => Current(f) is StepChooseApplication && Current(f).Enabled);
            // The current step and its table are looked up again on every use, because moves and
            // reloads change which step and rows are shown.
            Func<StepInstallApplication> tier = () => On(form, () => Current(form) as StepInstallApplication);
            Func<PreciseTable> rows = () => On(form, () => Field<PreciseTable>(Current(form), "m_table"));
            On(form, () => form.MoveToStep("DN", true, true, false));
            Wait(() => On(form, () => Current(form) is StepInstallApplication && Current(form).Enabled && Field<PreciseButtonCombo>(Current(form), "m_btnAddAdopt").Visible), "the DN tier");
            ListBox addAdopt = On(form, () => Field<ListBox>(Field<PreciseButtonCombo>(tier(), "m_btnAddAdopt"), "m_list"));
            // Index 1 of the Add/Adopt list opens the modal adopt dialog, so the choice is queued.
            form.BeginInvoke(new Action(() => addAdopt.SelectedIndex = 1));
            // The adopt dialog is ready once it lists one instance, APP1 of A5.
            DialogAdopt adopt = Find<DialogAdopt>(d => Field<PreciseTable>(d, "m_table").Rows.Count == 1);
            PreciseTable adoptable = Field<PreciseTable>(adopt, "m_table");
            // The row is reported as name and links, e.g. "APP1:A5/DN".
            string report = On(adopt, () => adoptable.GetCellValue(0, "INSTANCE_NAME") + ":" + adoptable.GetCellValue(0, "ENVIRONMENTS_LINKS"));
            // The row is ticked through its checked column before OK.
            On(adopt, () => { adoptable.SimulateClick(0, "checked"); Field<PreciseButton>(adopt, "btnOK").PerformClick(); });
            Wait(() => On(form, () => Current(form) is StepInstallApplication && Current(form).Enabled && rows() != null && rows().Rows.Count == 1), "the adopted instance");
            report += " | " + On(form, () => rows().GetCellValue(0, "INSTANCE_SERVER_NAME") + "/" + rows().GetCellValue(0, "INSTANCE_NAME"));

            On(form, () => { rows().ClearSelection(); rows().Rows[0].Selected = true; });
            // Move is used only once it is enabled for the selected row.
            Wait(() => On(form, () => Field<PreciseButton>(tier(), "m_btnMove").Enabled), "Move");
            DialogMove move = Dialog<DialogMove>(form, tier(), "m_btnMove", d => true, null);
            // The combo's text is the tier the instance would go to, "A4/DN2", the only other tier
            // of this application.
            report += " | " + On(move, () => Field<PreciseCombo>(move, "m_cmbThisApplication").Text);
            Click(move, "btnOK");
            // Once the move is done, DN is empty and reports 0.
            Wait(() => On(form, () => Current(form).Enabled && rows() != null && rows().Rows.Count == 0), "the moved instance gone");
            report += " | " + On(form, () => rows().Rows.Count);

            On(form, () => form.MoveToStep("DN2", true, true, false));
            // The step must be DN2's, not still DN's, and must show the moved instance.
            Wait(() => On(form, () => Current(form) is StepInstallApplication && ((StepInstallApplication)Current(form)).getApptierName() == "DN2" && Current(form).Enabled
                && rows() != null && rows().Rows.Count == 1), "the DN2 tier");
            report += " " + On(form, () => rows().Rows.Count);
            On(form, () => { rows().ClearSelection(); rows().Rows[0].Selected = true; });
            ListBox delete = On(form, () => Field<ListBox>(Field<PreciseButtonCombo>(tier(), "m_btnDelete"), "m_list"));
            // Disconnect is the second entry of Delete's list and must be present before it is
            // chosen.
            Wait(() => On(form, () => delete.Items.Count == 2 && delete.Items[1].ToString().StartsWith("Disconnect")), "Disconnect");
            // Choosing Disconnect acts at once; the row leaves DN2, and the report ends with 0.
            On(form, () => delete.SelectedIndex = 1);
            Wait(() => On(form, () => Current(form).Enabled && rows() != null && rows().Rows.Count == 0), "the disconnected instance gone");
            Console.Write(report + " | " + On(form, () => rows().Rows.Count));
            On(form, () => form.Close());
        }

        /// <summary>
        /// A new application A6 with a DN tier; Save as template refused without a name, then saved as T1: the
        /// map reloads. Reports whether the dialog stayed open on the empty name, and the map's tiers after.
        /// </summary>
        private static void TemplateApplication()
        {
            // The install form is ready once it is enabled and the proxy alias combo is filled.
            ApplicationsForm form = Find<ApplicationsForm>(f => f.Enabled && Current(f) is StepChooseApplication && Field<PreciseCombo>(Current(f), "cmbProxyAlias").Items.Count > 0);
            On(form, () => { Field<PreciseTextBox>(Current(form), "txtApplicationName").Text = "A6"; });
            Next(form);
            Wait(() => On(form, () => form.Enabled && Current(form) is StepCustomize && Field<PreciseImageButtonCombo>(Current(form), "m_btnAdd").Controls.OfType<ListBox>().First().Items.Count > 0), "the customize step");
            StepCustomize step = On(form, () => (StepCustomize)Current(form));
            // The map's item collection is taken once, and its count is polled below.
            System.Collections.ICollection items = Field<System.Collections.ICollection>(Field<object>(step, "m_pnlDrag"), "m_items");
            // Choosing DN in the Add list puts one DN tier on the map.
            On(form, () => { Field<PreciseImageButtonCombo>(step, "m_btnAdd").Controls.OfType<ListBox>().First().SelectedItem = "DN"; });
            Wait(() => On(form, () => step.Enabled && items.Count == 1), "the tier DN");
            // Save opens the template dialog modally; Dialog queues the click.
            DialogSaveTemplate save = Dialog<DialogSaveTemplate>(form, step, "m_btnSave", d => true, null);
            On(save, () => Field<PreciseButton>(save, "btnOK").PerformClick());
            // True here means the dialog stayed open after OK with the name empty.
            string report = On(save, () => save.Visible.ToString());
            On(save, () => { Field<PreciseTextBox>(save, "m_txtTemplateName").Text = "T1"; Field<PreciseButton>(save, "btnOK").PerformClick(); });
            // The map counts as reloaded once the dialog is gone, the step and form are enabled
            // again, and the map has its one tier.
            Wait(() => On(form, () => !save.Visible && step.Enabled && form.Enabled && Field<System.Collections.ICollection>(Field<object>(step, "m_pnlDrag"), "m_items").Count == 1), "the map again");
            Console.Write(report + " | " + On(form, () => string.Join(",", Field<System.Collections.IEnumerable>(Field<object>(step, "m_pnlDrag"), "m_items")
                .OfType<com.precise.applications.draw.ItemApptier>().Select(i => i.GetName()))));
            On(form, () => form.Close());
        }

        /// <summary>Closes the apptier wizard a tier's button opened, once it shows its first step.</summary>
        private static void CloseWizard()
        {
            // The wizard is the one the caller waited for.
            APM_BaseWizard wizard = APM_BaseWizard.m_instance;
            // The wizard is ready once it is visible and its step panel holds a step.
            Wait(() => On(wizard, () => wizard.Visible && wizard.Controls["panelStep"].Controls.Count > 0), "the wizard's step");
            // The first step's own requests answer before the wizard goes.
            System.Threading.Thread.Sleep(2000);
            // The callers keep using the form after this close, so the wizard is first marked as
            // not the main wizard.
            On(wizard, () => { wizard.setIsMainWizard(false); wizard.Close(); });
        }

        /// <summary>The step shown; none while the form rebuilds its steps (a reply handled on another thread can change them under the search).</summary>
        private static PreciseStep Current(PreciseMainForm form)
        {
            try
            {
                // Only a visible step counts. With none visible, FirstOrDefault gives null and a
                // caller's type test simply fails and polls again.
                return form.Controls.Find("pnlStep", true)[0].Controls.OfType<PreciseStep>().FirstOrDefault(s => s.Visible);
            }
            catch (InvalidOperationException)
            {
                // Enumerating the panel's controls while the form rebuilds them throws this; null
                // lets the caller's wait try again.
                return null;
            }
        }

        private static void Next(PreciseMainForm form)
        {
            // The description is built once, when the wait starts: form enabled, current step, its
            // enabled state, the pending request count and Next's state. It shows what held Next
            // back.
            Wait(() => On(form, () => form.Enabled && Current(form).Controls["btnNext"].Enabled), "Next " + On(form, () => form.Enabled + " " + Current(form) + " " + Current(form).Enabled + " " + Field<int>(form, "m_requestsAmount") + " " + Current(form).Controls["btnNext"].Enabled));
            // btnNext is found by name and cast to Button so it can be clicked.
            On(form, () => ((Button)Current(form).Controls["btnNext"]).PerformClick());
        }
    }
}
