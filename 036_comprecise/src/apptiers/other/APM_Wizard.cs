/*
 * Sets up the "Other" variant of the app-tier installation wizard. The constructor passes fixed
 * values to BaseAppTierWizard, with null in the slot where the Oracle wizard passes a step name.
 * It subscribes a handler that registers four steps when LoadSteps is raised, starts at
 * StepOtherProperties and fills the left bar with two extra entries for ports and monitoring.
 * getStepReturnFromErrorOrBack reads the install type chosen on the properties step to decide
 * which step the wizard returns to.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.apptiers.web;

//==========================================================================================================
namespace com.precise.apptiers.other
{
    public class APM_Wizard : shared.apptierBase.BaseAppTierWizard
    {
        /// <summary>
        /// Left-bar identifiers this wizard adds for its ports and monitoring entries, placed after
        /// properties in LeftBarAddNotStandard.
        /// </summary>
        public const string LEFT_BAR_STEP_PORTS = "4507";
        public const string LEFT_BAR_STEP_MONITORING = "4523";
        
        public APM_Wizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args):
            base(progressReq, SessionID, InstanceID, srcFilesPath, args, "OTTitle",null, "Other")
        {
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = "StepOtherProperties";
            LeftBarAddNotStandard();
        }

        #region LeftBarAddNotStandard
        private void LeftBarAddNotStandard()
        {

            LeftBarStepAdd(LEFT_BAR_STEP_RECOMMEND, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_PROPERTIES, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_PORTS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_MONITORING, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_SUMMARY, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_INSTALL, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            LeftBarStepAdd(LEFT_BAR_STEP_FINISH, false, false);
        }
        #endregion LeftBarAddNotStandard

        //######################################################################################################
        #region APM_Wizard_LoadSteps
        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            // The keys are also the names returned by getStepReturnFromErrorOrBack, so renaming a
            // step means changing both places.
            AddStep("StepOtherProperties", new StepOtherProperties(this));
            AddStep("StepOtherPorts", new StepOtherPorts(this));
            AddStep("StepOtherMonitor", new StepOtherMonitor(this));
            AddStep("StepOtherDynamicPorts", new StepOtherDynamicPorts(this));
        }
        #endregion APM_Wizard_LoadSteps


        #region getStepReturnFromErrorOrBack
        /// <summary>
        /// Picks the return step from the install type held by the properties step. "remote" gives
        /// StepOtherMonitor, "dynamic" gives StepOtherDynamicPorts and "static" gives
        /// StepOtherPorts. Any other value, a null type or a missing properties step falls back to
        /// StepOtherProperties. Matching is exact and case-sensitive, so "Static" also falls back.
        /// </summary>
        public override string getStepReturnFromErrorOrBack()
        {
            // GetStep can give null here, which is checked before the install type is read.
            StepOtherProperties step = (StepOtherProperties)GetStep("StepOtherProperties");
            if (step != null)
            {
                switch (step.strInstallType)
                {
                    case "remote":
                        {
                            return "StepOtherMonitor";                        
                        }
                    case "dynamic":
                        {
                            return "StepOtherDynamicPorts";                        
                        }
                    case "static":
                        {
                            return "StepOtherPorts";                        
                        }
                }
            }

            return "StepOtherProperties";
        }

        #endregion getStepReturnFromErrorOrBack

    }
}
