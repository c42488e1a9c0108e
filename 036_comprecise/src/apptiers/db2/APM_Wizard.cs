/*
 * Wizard for the DB2 application tier made of the single step StepDB2Properties. The constructor
 * hands the request context to BaseAppTierWizard, subscribes to LoadSteps, and names that step as
 * the first one.
 */
#region Using directives

using System;
using System.Windows.Forms ;

using com.precise.shared.i3WizardFramework ;
using com.precise.shared.resource ;
using com.precise.shared.logger ;
using com.precise.shared.utils ;
using com.precise.shared.encryption ;
using com.precise.shared.progressRequest;



#endregion
namespace com.precise.apptiers.db2
{
    public class APM_Wizard : com.precise.shared.apptierBase.BaseAppTierWizard
    {

        #region Constructor
        // -----------------------------------------------------------------------------------------------------
        // --- Constructor ---
        // -----------------------------------------------------------------------------------------------------
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args) :
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "118", "StepDB2Properties", "DB2")
        {
            // Steps are added in the LoadSteps handler rather than in the constructor, so they
            // exist only once the base raises that event.
            LoadSteps += new EventHandler(this.APM_Wizard_LoadSteps);

            // Uses the same name as the AddStep call in the LoadSteps handler, so the starting
            // step resolves to the registered page.
            FirstStepName = "StepDB2Properties";
            LeftBarAddStandard();
        }




        #endregion

        #region Creation Methods
        // -----------------------------------------------------------------------
        // --- Creation Methods ---
        // -----------------------------------------------------------------------


        private void APM_Wizard_LoadSteps(object sender, System.EventArgs e)
        {

            AddStep("StepDB2Properties", new StepDB2Properties(this));


        }


        #endregion
    }
}
