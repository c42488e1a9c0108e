using com.precise.shared.i3WizardFramework;

namespace com.precise.apptiers.oracle
{
    /// <summary>
    /// The Oracle instance properties step under the name OracleWizard gives its one step.
    /// </summary>
    public class OracleStep : StepOracleProperties
    {
        public OracleStep(APM_BaseWizard myWizard) : base(myWizard)
        {
        }
    }
}
