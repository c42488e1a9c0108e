/*
 * Last wizard step of the cluster flow. Its constructor points NextStep at FinishStep. Each time
 * the step is shown it marks the left bar, asks the "in-cluster-simple" service for the cluster
 * name, and writes a resource text containing that name into labelText.
 */
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using System.Xml;

namespace com.precise.shared.apptierBase
{
    public class BaseStepClusterFinish : BaseApptierStep
    {
        #region Constants

        public const string STEP_NAME = "BaseStepClusterFinish";

        #endregion
        #region Private Vars
        private com.precise.shared.BaseControls.PreciseLabel labelText;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// 
        /// </summary>
        /// <param name="myWizard"></param>
        public BaseStepClusterFinish(APM_BaseWizard myWizard) :
            base(myWizard)
        {
            InitializeComponent();

            // Setup this step.
            //
            NextStep = FinishStep;
            // Step description, taken from the resource table.
            StepDescription = clsResource.GetRes("CLUSTER_10023");
        }

        private void BaseStepClusterFinish_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Marks this step as current in the wizard's left bar before the server call starts.
            Wizard.LeftBarStepSetCurrent("CLUSTER_10021");

            LoadClusterName();
        }

        private void LoadClusterName()
        {
            // The service id is set on a clone, not on Wizard.ProgressRequest itself.
            clsProgressRequest cloned = Wizard.ProgressRequest.Clone();
            cloned.setServiceId("in-cluster-simple");

            Request request = new Request("get-cluster-name");
            DisplayCommunicationInProgress(true);
            // The reply goes to LoadClusterNameCallback, which clears the progress display.
            cloned.SendProgressRequest(request.GetData(), true, LoadClusterNameCallback, Wizard.SessionID, null, Wizard);
        }

        private void LoadClusterNameCallback(string response)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(response);

            // On a failed reply the label keeps its earlier text, "finish text" at first.
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {                
                return;
            }
            XmlDocument response_document = new XmlDocument();
            response_document.XmlResolver = null;
            response_document.LoadXml(response);
            // "//" finds the first cluster-name element at any depth in the reply.
            string clusterName = response_document.SelectSingleNode("//cluster-name").InnerText;
            // Formats the CLUSTER_10017 resource text with the cluster name.
            labelText.Text = clsResource.GetText("CLUSTER_10017", clusterName);
        }


        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelText = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelText.BackColor = System.Drawing.Color.Transparent;
            this.labelText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelText.Location = new System.Drawing.Point(20, 75);
            this.labelText.Margin = new System.Windows.Forms.Padding(0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(531, 268);
            this.labelText.TabIndex = 4;
            this.labelText.Text = "finish text";
            this.Controls.Add(this.labelText);
            this.Name = STEP_NAME;
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.BaseStepClusterFinish_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.labelText, 0);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
