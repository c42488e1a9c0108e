using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.update;
using com.precise.update.Dialogs;
using com.precise.update.Steps;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The patch update wizard (update mode) against the GUI server stand-in: updates of the CD and a loaded
    /// updates.zip, chosen, the servers picked, prepared, installed (the GUI server restarts) and finished; a failed
    /// server's details. Each run is a child process (FormRun) that the wizard's close ends.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void UpdatesAreLoadedChosenPreparedInstalledAndFinished()
        {
            Installer installer = new Installer();
            Zip(installer, "p1", "IN/p1.txt", Path.Combine(installer.CdRoot, "I3", "distribution", "p1.zip"));
            // A loaded updates.zip holds update packages; it lies on a CD of its own.
            string media = Path.Combine(installer.Temp, "media");
            Directory.CreateDirectory(Path.Combine(media, "I3", "distribution"));
            Zip(installer, "p2", "DN/p2.txt", Path.Combine(installer.Temp, "updates", "p2.zip"));
            Zip(installer, "updates", null, Path.Combine(media, "updates.zip"));
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                Assert.Equal("False p1 IN/p1.txt | p2 p1,p2 | localhost | RestartI3fp | StepFinish",
                    FormRun.Run(installer, "UpdateInstall", "debug", "update", "localhost", servers.GuiPort.ToString(), "en", "false", Path.Combine(media, "updates.zip")));
                Assert.True(servers.Received("in-update-progress install-update"));
                Assert.True(servers.Received("in-update-simple restart-complete"));
                Assert.True(servers.Received("in-update-progress __restart_recover"));
                Assert.True(servers.Received("in-setup-simple parallel-end"));
            }
        }

        [Fact]
        public void AFailedServerShowsItsDetails()
        {
            Installer installer = new Installer();
            File.WriteAllText(Path.Combine(installer.CdRoot, "I3", "distribution", "bad.zip"), "not a zip");
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                Assert.Equal("localhost FAILED invalid-zip bad.zip | True",
                    FormRun.Run(installer, "UpdateFailure", "debug", "update", "localhost", servers.GuiPort.ToString(), "en", "false"));
            }
        }

        [Fact]
        public void LoadingAnEmptyPathTellsThatThePathDoesNotExist()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                Assert.Equal("UPDATE_10020",
                    FormRun.Run(installer, "UpdateLoadEmptyPath", "debug", "update", "localhost", servers.GuiPort.ToString(), "en", "false"));
            }
        }

        /// <summary>Zips a temporary folder (holding the file given) into a zip file.</summary>
        private static void Zip(Installer installer, string folder, string file, string zip)
        {
            folder = Path.Combine(installer.Temp, folder);
            if (file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
                File.WriteAllText(Path.Combine(folder, file), file);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            Type zipFile = Type.GetType("System.IO.Compression.ZipFile, System.IO.Compression.FileSystem, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
            zipFile.GetMethod("CreateFromDirectory", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { folder, zip });
        }
    }

    public static partial class FormRun
    {
        private static PreciseStep Step(UpdateMainForm form)
        {
            return On(form, () => Field<PrecisePanel>(form, "pnlStep").Controls.OfType<PreciseStep>().FirstOrDefault());
        }

        private static T Step<T>(UpdateMainForm form, Func<T, bool> ready) where T : PreciseStep
        {
            T step = null;
            Wait(() => (step = Step(form) as T) != null && On(form, () => step.Enabled && ready(step)), typeof(T).Name);
            return step;
        }

        private static string Ids(PreciseTable table)
        {
            return string.Join(",", Enumerable.Range(0, table.RowCount).Select(i => table.GetCellValue(i, "update-id")));
        }

        /// <summary>Chooses all the updates offered, then the first server: the wizard goes on to prepare. Reports the chosen and the server.</summary>
        private static string ChooseAll(UpdateMainForm form, StepSelectUpdates updates)
        {
            PreciseTable available = Field<PreciseTable>(updates, "m_tableAvailable"), selected = Field<PreciseTable>(updates, "m_tableSelected");
            On(form, () => available.SelectAll());
            Click(form, "btnAddUpdate");
            Wait(() => On(form, () => available.RowCount == 0 && selected.RowCount > 0), "the updates chosen");
            string report = On(form, () => Ids(selected));
            Click(form, "btnNext");
            StepSelectServers servers = Step<StepSelectServers>(form, s => Field<PreciseTable>(s, "m_tableServers").RowCount > 0);
            report += " | " + On(form, () => Field<PreciseTable>(servers, "m_tableServers").GetCellValue(0, "name"));
            Click(form, "btnNext");
            return report;
        }

        private static void UpdateInstall()
        {
            UpdateMainForm form = Find<UpdateMainForm>(f => true);
            StepSelectUpdates updates = Step<StepSelectUpdates>(form, s => Field<PreciseTable>(s, "m_tableAvailable").RowCount == 1);
            PreciseTable available = Field<PreciseTable>(updates, "m_tableAvailable");
            // Next stays off while no update is chosen; the first update's files show as text (Mono has no browser engine).
            Wait(() => On(form, () => Field<TextBox>(updates, "m_textDetails") != null), "the update's details");
            string report = On(form, () => Field<Button>(updates, "btnNext").Enabled + " " + Ids(available) + " " + Field<TextBox>(updates, "m_textDetails").Text);
            // Load: the local updates.zip (the last argument) is uploaded; its updates are offered and marked.
            Press(form, "btnLoad");
            LoadUpdates load = Find<LoadUpdates>(f => true);
            On(load, () => Field<PreciseTextBox>(load, "txtPath").Text = ((string[])AppDomain.CurrentDomain.GetData("args")).Last());
            Click(load, "btnOK");
            Wait(() => On(form, () => available.RowCount == 2), "the loaded update");
            report += " | " + On(form, () => string.Join(",", available.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Cells[available.IndexOf("update-id")].Value)));
            report += " " + ChooseAll(form, updates);
            // Prepare, the action items (none: told so), install; the GUI server, updated, restarts (its dialog waits for it
            // and closes); the last step, whose close ends the wizard.
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            Click(message, c => c is Button && c.Tag != null);
            report += " | " + Find<RestartI3fp>(f => true).GetType().Name;
            Console.WriteLine(report + " | " + Step<StepFinish>(form, s => true).GetType().Name);
            Click(form, "btnCancel");
        }

        /// <summary>Load, OK with no path typed: the message that the path does not exist (its caption, the message's key).</summary>
        private static void UpdateLoadEmptyPath()
        {
            UpdateMainForm form = Find<UpdateMainForm>(f => true);
            Step<StepSelectUpdates>(form, s => true);
            Press(form, "btnLoad");
            LoadUpdates load = Find<LoadUpdates>(f => true);
            On(load, () => Field<PreciseTextBox>(load, "txtPath").Text = "");
            Press(load, "btnOK");
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            Console.WriteLine(On(message, () => message.Text));
            Click(message, c => c is Button && c.Tag != null);
            Click(load, "btnCancel");
            Click(form, "btnCancel");
        }

        private static void UpdateFailure()
        {
            UpdateMainForm form = Find<UpdateMainForm>(f => true);
            ChooseAll(form, Step<StepSelectUpdates>(form, s => Field<PreciseTable>(s, "m_tableAvailable").RowCount == 1));
            // The prepare step fails (the error box is closed): the server's row tells why, Back is on again; its
            // description opens the details.
            Click(Find<Form>(f => f.GetType().Name == "frmMessage"), c => c is Button && c.Tag != null);
            StepPrepare prepare = Step<StepPrepare>(form, s => Field<Button>(s, "btnBack").Enabled);
            PreciseTable progress = Field<PreciseTable>(prepare, "m_tableProgress");
            string report = On(form, () => progress.GetCellValue(0, "name") + " " + progress.GetCellValue(0, "status") + " " + progress.GetCellValue(0, "progress-description"));
            progress.BeginInvoke(new Action(() => progress.SimulateClick(0, "progress-description-click")));
            FailureDetails details = Find<FailureDetails>(f => true);
            Click(details, "btnOK");
            Console.WriteLine(report + " | " + On(form, () => details.IsDisposed || !details.Visible));
            Click(form, "btnCancel");
        }
    }
}
