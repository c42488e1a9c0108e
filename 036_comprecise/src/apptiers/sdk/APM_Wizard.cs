/*
 * Sets up the SDK application-tier wizard, choosing its opening step from the type code in
 * args[0]: "arm" opens the ARM properties step, "file" opens the non-ARM properties step, and any
 * other value throws. The constructor passes that step name to the base and records the instance
 * ID. When at least three args are given, it also stores the tech code and display text. Both
 * steps are registered only once the base raises LoadSteps.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared;
using com.precise.shared.progressRequest;

using Microsoft.Win32;
namespace com.precise.apptiers.sdk
{
	public class APM_Wizard : BaseAppTierWizard
	{
     
        /// <summary>
        /// Type codes matched against args[0] by getFirstDialog; the comparison is case-sensitive,
        /// so "ARM" is rejected.
        /// </summary>
        public const string SDK_ARMED_TYPE = "arm";
        public const string SDK_FILE_TYPE = "file";
       

        #region instance Members
        public string strSDKTechCode = "";
        public string strSDKTechCodeDisplay = "";
        public string strSDKInstanceID = "";
        #endregion
        public   APM_Wizard(clsProgressRequest progressReq,
                                        string SessionID,
                                        string InstanceID,
                                        string srcFilesPath,string[] args) 
                    :base(   progressReq,
                            SessionID,
                            InstanceID,
                            srcFilesPath, args, "SDKTitle", getFirstDialog(args),"SDK")
        {
            // Only args[1] and args[2] are read here; the type in args[0] was already read by getFirstDialog.
            if (args.Length > 2)
            {
                strSDKTechCode = args[1]; //the techcode sent from the APM
                strSDKTechCodeDisplay = args[2];
            }
            strSDKInstanceID = InstanceID;
            FirstStepName = getFirstDialog(args);
            // Steps are built in the LoadSteps handler; each step receives this wizard and can
            // read the SDK fields above.
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            LeftBarAddStandard();
        }

        void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep("StepSDKArmProperties",new StepSDKArmProperties(this));
            AddStep("StepSDKNoArmProperties", new StepSDKNoArmProperties(this));
            
        }

        /// <summary>
        /// Runs inside the base-constructor call, so an empty args array or an unknown type fails
        /// before any wizard state is set.
        /// </summary>
        public static string getFirstDialog(string[] args)
        {
            if (args[0] == SDK_ARMED_TYPE)
            {
                return "StepSDKArmProperties";
            }
            else if (args[0] == SDK_FILE_TYPE)
            {
                return "StepSDKNoArmProperties";
            }
            else
            {
                throw new Exception("invalid sdk type " + args[0]);
            }                  
        }        
	}
}
