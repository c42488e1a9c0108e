/*
 * Sets up a single-step Oracle wizard on the shared app-tier wizard base. The constructor passes
 * the title and first step to the base and subscribes to LoadSteps, and the handler registers one
 * OracleStep.
 */
using System;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.oracle
{
    public class OracleWizard : BaseAppTierWizard
    {
        public OracleWizard(clsProgressRequest progressReq, String SessionID, String InstanceID, String srcFilesPath, String[] args):
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "40", STEP_ORACLE, "Oracle")
        {
            // Steps are added only when the base raises LoadSteps, so FirstStepName must match the
            // name given to AddStep.
            LoadSteps += new EventHandler(OracleWizard_LoadSteps);
            FirstStepName = STEP_ORACLE;
            LeftBarAddStandard();
        }

        void OracleWizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep(STEP_ORACLE, new OracleStep(this));
        }
    }
}
