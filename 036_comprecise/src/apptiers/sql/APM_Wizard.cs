/*
 * Wizard for the SQL Server tier with a single step. The constructor names StepSQLServerProperties
 * as the first step and adds the standard left bar. The step itself is created in the handler that
 * runs when the base raises LoadSteps.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.apptierBase;
using com.precise.apptiers.sql;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.sql
{
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args) :
             base(progressReq, SessionID, InstanceID, srcFilesPath, args, "94", "StepSQLServerProperties", "SQLServer")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepSQLServerProperties";
            LeftBarAddStandard();
        }

        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepSQLServerProperties", new StepSQLServerProperties(this));
        }
    }
}
