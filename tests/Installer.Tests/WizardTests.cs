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
    /// The wizard base's rules, through the framework installer started from a CD path: Next and Back follow
    /// the steps' NextStep and PreviousStep, the step shown sets the left bar's current entry and the buttons.
    /// </summary>
    public class WizardTests
    {
        [Fact]
        public void NextAndBackFollowTheStepChain()
        {
            Installer installer = new Installer();
            APM_BaseWizard wizard = installer.StartWizard(installer.CdRoot);
            try
            {
                Button next = (Button)Installer.On(wizard, () => wizard.Controls["btnNext"]);
                Button back = (Button)Installer.On(wizard, () => wizard.Controls["btnBack"]);

                // Accepting the licence enables Next, which moves to the framework server step.
                Assert.True(Installer.On(wizard, () =>
                {
                    ((PreciseRadio)StartTests.CurrentStep(wizard).Controls.Find("RadioBtnAccept", true)[0]).Checked = true;
                    return wizard.NextEnabled;
                }));
                Installer.On(wizard, () => { next.PerformClick(); return true; });
                Assert.IsType<StepFramework>(Installer.On(wizard, () => StartTests.CurrentStep(wizard)));
                Assert.True(Installer.On(wizard, () => wizard.BackEnabled));
                Assert.True(Installer.On(wizard, () => wizard.NextEnabled));
                Assert.Equal(new List<string> { clsResource.GetRes("4516") }, Installer.On(wizard, () => StartTests.LeftBar(wizard, true)));

                // Back returns to the first step, which keeps the accepted licence.
                Installer.On(wizard, () => { back.PerformClick(); return true; });
                Assert.IsType<StepWelcomeLicense>(Installer.On(wizard, () => StartTests.CurrentStep(wizard)));
                Assert.False(Installer.On(wizard, () => wizard.BackEnabled));
                Assert.True(Installer.On(wizard, () => wizard.NextEnabled));
                Assert.Equal(new List<string> { clsResource.GetRes("4513") }, Installer.On(wizard, () => StartTests.LeftBar(wizard, true)));
            }
            finally
            {
                installer.Close(wizard);
            }
        }
    }
}
