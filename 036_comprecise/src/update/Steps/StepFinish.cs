/*
 * Last page of the update wizard: it shows localized completion text, disables Back and Next, and
 * marks itself as the last window. When activated it only enables itself and returns true.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using System.Xml.XPath;
using com.precise.shared.progressRequest;
using com.precise.shared.message;
using com.precise.shared;
using com.precise.shared.resource;


namespace com.precise.update.Steps
{
    /// <summary>
    /// Last step of the update wizard
    /// </summary>
	public partial class StepFinish : AbstractUpdateStep
    {
        public StepFinish(PreciseMainForm main)
            : base(main, "UPDATE_10039")
        {
            InitializeComponent();
            setTitleResource("UPDATE_10040");
            setExplanationResource("UPDATE_10041");

            //Localization
            lblFinish.Text = clsResource.GetRes("UPDATE_10084");
            lblFinishDetails.Text = clsResource.GetRes("UPDATE_10085");

            // With both buttons disabled, only cancel remains available on this page.
            setButtonBackEnabled(false);
            setButtonNextEnabled(false);
            setLastWindow();
        }

        public override bool ActivateStep()
        {
            // Activation re-enables the page and starts no request.
            this.Enabled = true;
            return true;
        }

        #region base class overrides: base wizard step looks for the back and next button. since we have only cancel in this step, lets remove these 2 EventHandlers
        /// <summary>
        /// Back and Next are disabled in the constructor, so these overrides throw if the base
        /// wizard ever calls them.
        /// </summary>
        protected override void btnBack_Click(object sender, EventArgs e)
        {
            throw new Exception("no back");
        }

        protected override void btnNext_Click(object sender, EventArgs e)
        {
            throw new Exception("no next");
        }
        #endregion
    }
}
