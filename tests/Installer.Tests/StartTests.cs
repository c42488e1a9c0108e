using System.Collections.Generic;
using System.Windows.Forms;
using com.precise.framework;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The program's starts: a CD path opens the framework installer's first screen; no argument and a bad
    /// -APMInstall% line end through their own error paths.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void CdPathOpensTheWelcomeLicenseScreen()
        {
            Installer installer = new Installer();
            APM_BaseWizard wizard = installer.StartWizard(installer.CdRoot);
            try
            {
                Assert.IsType<StepWelcomeLicense>(Installer.On(wizard, () => CurrentStep(wizard)));
                // Nothing before the first step, and no Next until the licence is accepted.
                Assert.False(Installer.On(wizard, () => wizard.BackEnabled));
                Assert.False(Installer.On(wizard, () => wizard.NextEnabled));
                // The CD left bar, its first entry current.
                List<string> expected = new List<string>();
                foreach (string key in new[] { "4513", "4516", "4517", "4519", "4520", "4501", "4521", "4522", "4503", "4525", "4504" })
                {
                    expected.Add(clsResource.GetRes(key));
                }
                Assert.Equal(expected, Installer.On(wizard, () => LeftBar(wizard, false)));
                Assert.Equal(new List<string> { clsResource.GetRes("4513") }, Installer.On(wizard, () => LeftBar(wizard, true)));
            }
            finally
            {
                installer.Close(wizard);
            }
        }

        [Fact]
        public void NoArgumentEndsAsTheCdFilesDoNotExist()
        {
            Installer installer = new Installer();
            Assert.Equal(255, installer.Run(""));
            Assert.Contains("Application will close because the CD files do not exist", installer.Log());
        }

        [Fact]
        public void ShortApmInstallLineEndsThroughTheManagersErrorPath()
        {
            Installer installer = new Installer();
            // The mode alone: host, port and the rest are missing.
            Assert.Equal(1, installer.Run("-APMInstall%install"));
            Assert.Contains("error in Apptier manager", installer.Log());
        }

        internal static Control CurrentStep(APM_BaseWizard wizard)
        {
            return wizard.Controls["panelStep"].Controls[0];
        }

        /// <summary>The left bar's entries as shown, or only the current (bold) one.</summary>
        internal static List<string> LeftBar(APM_BaseWizard wizard, bool currentOnly)
        {
            List<string> texts = new List<string>();
            foreach (Control row in wizard.Controls["panelLeftBar"].Controls)
            {
                PreciseLabel label = (PreciseLabel)row.Controls[0];
                if (!currentOnly || label.FontType == PreciseLabel.LabelType.BOLD)
                {
                    texts.Add(label.Text);
                }
            }
            return texts;
        }
    }
}
