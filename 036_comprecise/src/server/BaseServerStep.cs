/*
 * Defines the shared base page for the server wizard steps: an interior step with a fixed 465×580
 * size whose background is loaded through ImageManager under the WIZARD_SERVER_STEP_IMAGE key.
 */
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.encryption;
using Microsoft.Win32;

namespace com.precise.server
{
    public class BaseServerStep : APM_BaseInteriorStep
    {
        public const string WIZARD_SERVER_STEP_IMAGE = "Wizard_Server_Step";

        /// <summary>
        /// The parameterless constructor sets no size or background; only the wizard constructor
        /// below applies them.
        /// </summary>
        protected BaseServerStep()
        {
        }
        public BaseServerStep(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            Size = new Size(465, 580);
            BackgroundImage = ImageManager.GetImage(WIZARD_SERVER_STEP_IMAGE);
        }
    }
}
