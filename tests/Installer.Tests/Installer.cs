using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.AppTierInstallerManager;
using com.precise.shared.i3WizardFramework;

namespace Installer.Tests
{
    /// <summary>
    /// Starts the installer as its README commands do: a temporary CD tree copied from the one beside the
    /// program, the program started as a process (for the starts that end it), or its Main run on an STA
    /// thread of the test (for the framework wizard, which is then driven on its own thread).
    /// </summary>
    internal sealed class Installer
    {
        internal static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory;

        internal readonly string Temp;
        internal readonly string CdRoot;

        internal Installer()
        {
            Temp = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N"));
            CdRoot = Path.Combine(Temp, "cd");
            Copy(Path.Combine(ProgramFolder, "I3"), Path.Combine(CdRoot, "I3"));
            Copy(Path.Combine(ProgramFolder, "i3"), Path.Combine(CdRoot, "i3"));
        }

        /// <summary>Runs "mono APMInstanceInstaller.exe args" with its log in the temp folder; returns the exit code.</summary>
        internal int Run(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "APMInstanceInstaller.exe " + arguments);
            info.WorkingDirectory = ProgramFolder;
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["TMPDIR"] = Temp;
            using (Process p = Process.Start(info))
            {
                if (!p.WaitForExit(120000))
                {
                    p.Kill();
                    throw new TimeoutException("the installer did not end: " + arguments);
                }
                return p.ExitCode;
            }
        }

        /// <summary>The program's log (APMInstanceInstaller_time.log in its temp folder).</summary>
        internal string Log()
        {
            string text = "";
            foreach (string file in Directory.GetFiles(Temp, "APMInstanceInstaller*.log"))
            {
                text += File.ReadAllText(file);
            }
            return text;
        }

        /// <summary>
        /// Runs the program's Main with the arguments on an STA thread and returns the wizard once its first
        /// step is shown; Close ends that run.
        /// </summary>
        internal APM_BaseWizard StartWizard(params string[] args)
        {
            APM_BaseWizard before = APM_BaseWizard.m_instance;
            MethodInfo main = typeof(clsAppTierInstaller).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Main's message loop ends when its splash is disposed, and the wizard waits for that; but the quit message of
            // a run after the first in this process goes to the first run's thread, so the test ends the loop itself.
            BindingFlags field = BindingFlags.NonPublic | BindingFlags.Static;
            ((ManualResetEvent)typeof(clsAppTierInstaller).GetField("m_mainLoopEnded", field).GetValue(null)).Reset();
            FieldInfo splash = typeof(clsAppTierInstaller).GetField("m_splash", field);
            splash.SetValue(null, null);
            Form first = null;
            bool quit = false;
            thread = new Thread(() => main.Invoke(null, new object[] { args }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            DateTime end = DateTime.Now.AddSeconds(120);
            while (DateTime.Now < end)
            {
                first = first ?? (Form)splash.GetValue(null);
                if (!quit && first != null && first.IsDisposed)
                {
                    Apptier.Quit(thread);
                    quit = true;
                }
                APM_BaseWizard wizard = APM_BaseWizard.m_instance;
                // The step title is written last when a step is shown (window messages can be handled
                // while the step's ShowingStep handlers run).
                if (wizard != null && wizard != before && wizard.IsHandleCreated
                    && On(wizard, () => wizard.Controls["lblStepTitle"].Text != ""))
                {
                    return wizard;
                }
                Thread.Sleep(200);
            }
            throw new TimeoutException("the wizard did not show its first step");
        }

        /// <summary>Closes the wizard as a wizard that is not the main one, so the test process goes on.</summary>
        /// Messages that a step still running shows after the wizard closed are closed too, until Main returns.
        internal void Close(APM_BaseWizard wizard)
        {
            for (int i = 0; i < 30 && thread.IsAlive; i++)
            {
                try
                {
                    On(wizard, () =>
                    {
                        foreach (Form form in Application.OpenForms.OfType<Form>().ToArray())
                            if (form != wizard && !form.InvokeRequired) form.Close();
                        wizard.setIsMainWizard(false);
                        wizard.Close();
                        return true;
                    });
                }
                catch (InvalidOperationException)
                {
                    // The wizard's window is gone: its thread is ending.
                }
                thread.Join(2000);
            }
            Assert(!thread.IsAlive, "Main did not return after the wizard closed");
        }

        /// <summary>Runs the function on the wizard's thread.</summary>
        internal static T On<T>(Control control, Func<T> function)
        {
            return (T)control.Invoke(function);
        }

        private Thread thread;

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new Exception(message);
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }
    }
}
