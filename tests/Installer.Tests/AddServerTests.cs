using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.AppTierInstallerManager;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    public class AddServerTests
    {
        [Fact]
        public void ReachOs()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, true, "-env", "Env1"))
            {
                MethodInfo main = typeof(clsAppTierInstaller).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                Thread thread = new Thread(() => main.Invoke(null, new object[] { new[] { "debug", "install", "localhost", servers.GuiPort.ToString(), "x", "", "en", "false" } }));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                Form dialog = WaitFor(() => Find("dlgNewInstanceDefinition"));
                System.IO.File.AppendAllText("/tmp/me/trace", "1\n");
                PreciseCombo technology = (PreciseCombo)Installer.On(dialog, () => dialog.Controls.Find("cmbTechnology", true)[0]);
                System.IO.File.AppendAllText("/tmp/me/trace", "2\n");
                WaitFor(() => Installer.On(dialog, () => technology.Items.Count > 0) ? dialog : null);
                System.IO.File.AppendAllText("/tmp/me/trace", "3\n");
                Installer.On(dialog, () => { technology.SelectedIndex = IndexOf(technology, "OS"); return true; });
                System.IO.File.AppendAllText("/tmp/me/trace", "4\n");
                PreciseCombo environment = (PreciseCombo)Installer.On(dialog, () => dialog.Controls.Find("cmbEnvironment", true)[0]);
                System.IO.File.AppendAllText("/tmp/me/trace", "5\n");
                WaitFor(() => Installer.On(dialog, () => environment.Items.Count > 0) ? dialog : null);
                System.IO.File.AppendAllText("/tmp/me/trace", "6\n");
                Installer.On(dialog, () => { environment.SelectedIndex = 0; return true; });
                System.IO.File.AppendAllText("/tmp/me/trace", "7\n");
                PreciseCombo tier = (PreciseCombo)Installer.On(dialog, () => dialog.Controls.Find("cmbApptier", true)[0]);
                System.IO.File.AppendAllText("/tmp/me/trace", "8\n");
                Thread.Sleep(1000);
                Installer.On(dialog, () => { tier.Text = "Tier1"; return true; });
                System.IO.File.AppendAllText("/tmp/me/trace", "9\n");
                Installer.On(dialog, () => { ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick(); return true; });
                System.IO.File.AppendAllText("/tmp/me/trace", "10\n");
                APM_BaseWizard wizard = WaitFor(() => APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated && Installer.On(APM_BaseWizard.m_instance, () => APM_BaseWizard.m_instance.Controls["panelStep"].Controls.Count > 0 && APM_BaseWizard.m_instance.Controls["panelStep"].Controls[0].Name == "StepOSProperties") ? APM_BaseWizard.m_instance : null);
                System.IO.File.AppendAllText("/tmp/me/trace", "11\n");
                Thread.Sleep(15000);
                lock (servers.Requests) System.IO.File.AppendAllText("/tmp/me/trace", string.Join("\n", servers.Requests));
            }
        }

        internal static int IndexOf(PreciseCombo combo, string value)
        {
            int i = 0;
            foreach (object item in combo.Items) { if (combo.getItemValue(item) == value) return i; i++; }
            return -1;
        }

        internal static Form Find(string name)
        {
            foreach (Form f in Application.OpenForms) if (f.Name == name || f.GetType().Name == name) return f;
            return null;
        }

        internal static T WaitFor<T>(Func<T> f, int seconds = 60) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try { T t = f(); if (t != null) return t; } catch (InvalidOperationException) { }
                Thread.Sleep(200);
            }
            throw new TimeoutException();
        }
    }
}
