using System;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using Xunit;
using Xunit.Abstractions;

namespace Installer.Tests
{
    public class ApptierMoreTests
    {
        private readonly ITestOutputHelper output;
        public ApptierMoreTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Explore()
        {
            using (Apptier run = new Apptier())
            {
                string tech = Environment.GetEnvironmentVariable("TECH");
                string id = run.Setup(tech, "collector-server-machine-name", "localhost", "instance-name", "I1");
                APM_BaseWizard wizard = run.Start("edit", tech, id);
                try
                {
                    System.Threading.Thread.Sleep(4000);
                    output.WriteLine(Installer.On(wizard, () => Dump(StartTests.CurrentStep(wizard), "")));
                }
                finally
                {
                    lock (run.Servers.Requests) output.WriteLine(string.Join("\n", run.Servers.Requests));
                    run.Close(wizard);
                }
            }
        }

        private static string Dump(Control c, string indent)
        {
            string s = indent + c.GetType().Name + " " + c.Name + " [" + c.Text + "] v=" + c.Visible + " e=" + c.Enabled + "\n";
            foreach (Control child in c.Controls) s += Dump(child, indent + "  ");
            return s;
        }
    }
}
