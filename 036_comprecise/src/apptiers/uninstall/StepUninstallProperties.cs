/*
 * Runs the uninstall step where the user chooses whether historical data stays displayed, for
 * either a cluster or a single instance. When the step is shown, it asks the server for the
 * current choice and whether that choice may be changed. The shared GetUninstallCallback then sets
 * the radio buttons and their enabled state from the reply. On Next, the choice is sent back as
 * "true" or "false", and the wizard advances only after PreSetupCallback sees an OK reply. The
 * cluster flag chosen at construction decides the request names, the service and the resource
 * texts on every path.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.uninstall
{
	public class StepUninstallProperties : BaseApptierStep
	{
		#region const

		public const string STEP_NAME = "StepUninstallProperties";

        /// <summary>
        /// This is the parameter name sent on Next. On the instance path, it is also named as a
        /// required field when the step loads, and it matches the element read back in
        /// GetUninstallCallback.
        /// </summary>
        private const string PARAMETER_SHOW_HISTORICAL_DATA = "show-historical-data";

        #endregion

        #region Private Members

        private PreciseLabel lblHistoricalDataDesc;

        private PreciseRadio RadioBtnEnableHistoricalDataDisplay;
        private PreciseRadio RadioBtnDisableHistoricalDataDisplay;

        /// <summary>
        /// This flag is set once in the constructor, and the constructor, ShowingStep and OnNext
        /// all branch on it.
        /// </summary>
        private bool m_isCluster;

        private System.ComponentModel.IContainer components = null;

        #endregion


        #region Public Methods
        public StepUninstallProperties(bool isCluster, APM_BaseWizard myWizard)
			: base(myWizard)
		{
            m_isCluster =isCluster;
            // This call is required by the Windows Form Designer.
            InitializeComponent();
			NextStep = "StepSummary";

            // The step-specific texts are assigned after this call, so their GetRes values replace
            // whatever it set on these three controls.
            clsResource.TranslateControls(Controls);

            if (m_isCluster)
            {
                lblHistoricalDataDesc.Text = clsResource.GetRes("HistoricalDataDescCluster");
                RadioBtnEnableHistoricalDataDisplay.Text = clsResource.GetRes("EnableHistoricalDataDisplayCluster");
                RadioBtnDisableHistoricalDataDisplay.Text = clsResource.GetRes("DisableHistoricalDataDisplayCluster");
                StepTitle = clsResource.GetRes(BaseStepSummary.RESOURCE_UNINSTALL_CLUSTER);
            }
            else
            {
                lblHistoricalDataDesc.Text = clsResource.GetRes("HistoricalDataDesc");
                RadioBtnEnableHistoricalDataDisplay.Text = clsResource.GetRes("EnableHistoricalDataDisplay");
                RadioBtnDisableHistoricalDataDisplay.Text = clsResource.GetRes("DisableHistoricalDataDisplay");
                StepTitle = clsResource.GetRes(BaseStepSummary.RESOURCE_UNINSTALL_INSTANCE);
            }
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Private

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHistoricalDataDesc = new PreciseLabel();
            this.RadioBtnEnableHistoricalDataDisplay = new PreciseRadio();
            this.RadioBtnDisableHistoricalDataDisplay = new PreciseRadio();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(18, 416);
            // 
            // lblHistoricalDataDesc
            // 
            this.lblHistoricalDataDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblHistoricalDataDesc.DoGotFocus = false;
            this.lblHistoricalDataDesc.DrawBorder = false;
            this.lblHistoricalDataDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblHistoricalDataDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblHistoricalDataDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblHistoricalDataDesc.Location = new System.Drawing.Point(19, 19);
            this.lblHistoricalDataDesc.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.lblHistoricalDataDesc.Name = "lblHistoricalDataDesc";
            this.lblHistoricalDataDesc.ShowFocus = true;
            this.lblHistoricalDataDesc.Size = new System.Drawing.Size(606, 15);
            this.lblHistoricalDataDesc.TabIndex = 23;
            this.lblHistoricalDataDesc.TabStop = false;
            this.lblHistoricalDataDesc.Text = "description";
            //
            // RadioBtnEnableHistoricalDataDisplay
            //
            this.RadioBtnEnableHistoricalDataDisplay.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnEnableHistoricalDataDisplay.Location = new System.Drawing.Point(19, 44);
            this.RadioBtnEnableHistoricalDataDisplay.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnEnableHistoricalDataDisplay.Name = "RadioBtnEnableHistoricalDataDisplay";
            this.RadioBtnEnableHistoricalDataDisplay.Size = new System.Drawing.Size(606, 20);
            this.RadioBtnEnableHistoricalDataDisplay.TabIndex = 22;
            this.RadioBtnEnableHistoricalDataDisplay.Text = "enable text";
            //
            // RadioBtnDisableHistoricalDataDisplay
            //
            this.RadioBtnDisableHistoricalDataDisplay.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnDisableHistoricalDataDisplay.Location = new System.Drawing.Point(19, 69);
            this.RadioBtnDisableHistoricalDataDisplay.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnDisableHistoricalDataDisplay.Name = "RadioBtnDisableHistoricalDataDisplay";
            this.RadioBtnDisableHistoricalDataDisplay.Size = new System.Drawing.Size(606, 20);
            this.RadioBtnDisableHistoricalDataDisplay.TabIndex = 21;
            this.RadioBtnDisableHistoricalDataDisplay.Text = "disable text";
            //
            // StepUninstallProperties
            //
            this.Controls.Add(this.lblHistoricalDataDesc);
            this.Controls.Add(this.RadioBtnEnableHistoricalDataDisplay);
            this.Controls.Add(this.RadioBtnDisableHistoricalDataDisplay);
            this.Name = STEP_NAME;

            this.StepDescription = "~108";
            this.ShowingStep += new ShowStepEventHandler(this.StepUninstallProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.RadioBtnDisableHistoricalDataDisplay, 0);
            this.Controls.SetChildIndex(this.RadioBtnEnableHistoricalDataDisplay, 0);
            this.Controls.SetChildIndex(this.lblHistoricalDataDesc, 0);
            this.ResumeLayout(false);
        }
        #endregion

		#region Event Handlers
        private void StepUninstallProperties_ShowingStep(object sender, ShowStepEventArgs e)
		{
			//overhead to verify if step reached by next button and prepare parameters to call its service
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // Pointing the summary's PreviousStep here makes Back on the summary return to this
            // step, pairing with NextStep set in the constructor.
            Wizard.GetStep("StepSummary").PreviousStep = STEP_NAME;

            // When ReloadStep is false, no request is sent, so the radios keep their current
            // state, including any change the user made earlier.
            if (!ReloadStep) return;

            if (m_isCluster)
            {
                Request request = new Request("cluster-uninstall-get-historical-data");
                request.AddParameter("cluster-id", Wizard.EntityId);

                DisplayCommunicationInProgress(true);
                // The cluster service id is set on a clone rather than on Wizard.ProgressRequest
                // itself, which the instance path uses as is.
                clsProgressRequest prog = Wizard.ProgressRequest.Clone();
                prog.setServiceId("in-cluster-simple");
                prog.SendProgressRequest(request.GetData(), true, GetUninstallCallback, Wizard.SessionID, "",Wizard);

            }
            else
            {
                SetupRequest request = new SetupRequest("apptier-uninstall-show-historical-data");

                request.AddParameter("instance-id", Wizard.EntityId);
                request.AddParameterSetupMode(SetupRequest.SetupMode.UNINSTALL);
                request.AddRequiredField(PARAMETER_SHOW_HISTORICAL_DATA);

                DisplayCommunicationInProgress(true);

                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetUninstallCallback, Wizard.SessionID, "", Wizard);

            }
        }

		private void GetUninstallCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState ret = clsProgressRequest.CheckResponse(strResponse);
			// On any reply other than RESPONSE_OK, the controls are left as they were and nothing
			// more happens here.
			if (ret != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;

			//******************************
			// get params
			//******************************
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(strResponse);

			// show historical
			XmlNode showHistorical = xmlDoc.SelectSingleNode("//show-historical-data/selected/rowset/row/show-historical-data");
			// If the node is missing, neither radio is touched, so they keep the state they had.
			if (showHistorical != null)
			{
				// bool.Parse accepts only "true" or "false" in any letter case and throws on other
				// text. For example, "False" checks Disable and unchecks Enable.
				bool var = bool.Parse(showHistorical.InnerText);
				RadioBtnEnableHistoricalDataDisplay.Checked = var;
				RadioBtnDisableHistoricalDataDisplay.Checked = !var;
			}

			// is enabled
			XmlNode enabledHistorical = xmlDoc.SelectSingleNode("//show-historical-data/enabled");
			if (enabledHistorical != null)
			{
				// One flag enables or disables both radios and the description label together, so
				// the user cannot change the choice when the server reports false.
				bool var = bool.Parse(enabledHistorical.InnerText);
				RadioBtnEnableHistoricalDataDisplay.Enabled = var;
				RadioBtnDisableHistoricalDataDisplay.Enabled = var;
				lblHistoricalDataDesc.Enabled = var;
			}
		}

        /// <summary>
		/// MyNext evaluate user information, perform necesary actions and then call its base class MyNext method.
		/// </summary>
		public override void OnNext()
		{
            // This override does not call base.OnNext directly, so the wizard moves on only from
            // PreSetupCallback after the server replies.
            if (m_isCluster)
            {
                Request request = new Request("cluster-uninstall-set-historical-data");
                request.AddParameter(PARAMETER_SHOW_HISTORICAL_DATA, this.isShowHistoricalData());
               
                DisplayCommunicationInProgress(true);
                      clsProgressRequest prog = Wizard.ProgressRequest.Clone();
                      prog.setServiceId("in-cluster-simple");
                      prog.SendProgressRequest(request.GetData(), true, this.PreSetupCallback, Wizard.SessionID, "", Wizard);
            }
            else
            {
                SetupRequest request =
                    new SetupRequest("apptier-uninstall-pre-setup");
                request.AddParameter(PARAMETER_SHOW_HISTORICAL_DATA, this.isShowHistoricalData());

                DisplayCommunicationInProgress(true);

                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, this.PreSetupCallback, Wizard.SessionID, "", Wizard);
            }
		}

		private void PreSetupCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState ret = clsProgressRequest.CheckResponse(strResponse);
			// On a failed reply, the wizard stays on this step and the user can press Next again.
			if (ret == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				base.OnNext();
			}
		}

		/// <summary>
		/// Any state where Enable is not checked, including neither radio being checked, yields
		/// "false".
		/// </summary>
		private string isShowHistoricalData()
		{
			if (RadioBtnEnableHistoricalDataDisplay.Checked)
				return "true";
			else
				return "false";
		}

       
        #endregion
		#endregion
	}
}
