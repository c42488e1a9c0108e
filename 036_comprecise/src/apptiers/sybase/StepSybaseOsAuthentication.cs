using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;

namespace com.precise.apptiers.sybase
{
    /// <summary>
    /// Operating-system credentials step for the Sybase tier, shown after the properties step when
    /// the verify response says OS authentication is required.
    /// </summary>
    public class StepSybaseOsAuthentication : BaseStepOsAuthentication
    {
        public StepSybaseOsAuthentication(APM_BaseWizard myWizard)
            : base("StepSybaseProperties", "StepSummary", "syInstall", "3236", myWizard)
        {
        }

        public override string GetHelpIndex()
        {
            return "StepSybaseOsAuthentication";
        }
    }
}
