/*
 * Lets the user pick the web server type and the collector server machine for a web application
 * tier. When the step is shown with ReloadStep set, it either requests the instance being edited
 * or, on install, requests the list of available types. Each type change sends "apptier-set-type",
 * and its response refills the server combo and the add button. On Next, the valid selections are
 * stored on the APM_Wizard and sent as "apptier-set-server", and the reply can name the step to
 * show next. Every request turns the communication indicator on, and its callback turns it off and
 * acts only on RESPONSE_OK.
 */
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.web
{//----------------------------------------------------
  // StepWebProperties
  //----------------------------------------------------
    public class StepWebProperties : BaseApptierStep
    {
        /// <summary>
        /// Key under which this step is registered with the wizard.
        /// </summary>
        public const string STEP_NAME = "StepWebProperties";
        public const string WEB_TYPE_WEBLOGIC = "WebLogic";
        public const string WEB_TYPE_APACHE = "Apache";
        public const string WEB_TYPE_IPLANET = "iPlanet";
        public const string WEB_TYPE_WEBSPHERE = "WebSphere";
        public const string WEB_TYPE_TOMCAT = "Tomcat";
        public const string WEB_TYPE_SUNONE = "Sun ONE";
        public const string WEB_TYPE_SAP_WAS_J2EE = "SAP WAS J2EE";
        public const string WEB_TYPE_OTHER_J2EE = "Other J2EE";

        //---------------------------------------------------------
        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepWebProperties));
            this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbType = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2623 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
            this.LblTextDesc.Text = "~29300";
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(300, 81);
            this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(238, 18);
            this.cmbServers.TabIndex = 2;
            this.cmbServers.Value = "";
            // 
            // cmbType
            // 
            this.cmbType.BackColor = System.Drawing.Color.Transparent;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Location = new System.Drawing.Point(300, 56);
            this.cmbType.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbType.Name = "cmbType";
            this.cmbType.SelectedIndex = -1;
            this.cmbType.Size = new System.Drawing.Size(325, 18);
            this.cmbType.TabIndex = 1;
            this.cmbType.Value = "";
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.Location = new System.Drawing.Point(19, 56);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(276, 14);
            this.lbl2622.TabIndex = 18;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~2923";
            // 
            // lbl2623
            // 
            this.lbl2623.BackColor = System.Drawing.Color.Transparent;
            this.lbl2623.DoGotFocus = false;
            this.lbl2623.DrawBorder = false;
            this.lbl2623.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2623.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2623.Location = new System.Drawing.Point(19, 81);
            this.lbl2623.Name = "lbl2623";
            this.lbl2623.ShowFocus = true;
            this.lbl2623.Size = new System.Drawing.Size(276, 14);
            this.lbl2623.TabIndex = 22;
            this.lbl2623.TabStop = false;
            this.lbl2623.Text = "~2922";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 81);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // StepWebProperties
            // 
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmbServers);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.lbl2623);
            this.Controls.Add(this.lbl2622);
            this.Name = "StepWebProperties";
            this.StepDescription = "~WWProp";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepWebProperties_ShowingStep);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.lbl2623, 0);
            this.Controls.SetChildIndex(this.cmbType, 0);
            this.Controls.SetChildIndex(this.cmbServers, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private PreciseCombo cmbServers;
        private PreciseCombo cmbType;
        private PreciseLabel lbl2622;
        private PreciseLabel lbl2623;
        private PreciseButton btnAdd;

        /// <summary>
        /// Holds both combos so that IsScreenValid can check them together before Next.
        /// </summary>
        PreciseValidation m_validation;
        /// <summary>
        /// Sent as "is-cluster" in the install-mode request for the list of types.
        /// </summary>
        bool m_isCluster;

        public StepWebProperties(bool isCluster, com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard) : base(myWizard)
	    {
            m_isCluster = isCluster;
            
            // Required for Windows Form Designer support

            InitializeComponent();

            // Ties each combo to its field name in the setup requests built with AddParameter and
            // AddRequiredField, and to the response nodes used by Fill.
            cmbServers.SetupName = "collector-server-machine-name";
            cmbType.SetupName = "web-type";

            clsResource.TranslateControls(Controls);

            //init xvalidation
            m_validation= new PreciseValidation();
            // Both combos are registered with the validator, so Validate covers the type and the
            // server together.
            m_validation.SetControl(cmbServers);
            m_validation.SetControl(cmbType);
        }

        private void StepWebProperties_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            
            // Next defaults to the instance properties step. SetServerCallBackFunc may replace it
            // with a step id returned by the server.
            NextStep = StepWebInstanceProperties.STEP_NAME;

            // The requests below run only on the first showing after ReloadStep is set. When
            // ReloadStep is false, showing the step again sends nothing and keeps the current
            // selections.
            if (ReloadStep)
            {
                ReloadStep = false;

                // The server list comes from the selected type, so it is emptied before the type
                // data is fetched again.
                cmbServers.Clear();

                // Edit
                if (Wizard.isEdit())
                {
                    // Edit mode asks for the existing instance by Wizard.EntityId. Its response
                    // fills only the type combo.
                    SendEditRequest();
                }
                	
                //Install
				else
				{
					// On install, the server combo and the add button are disabled while the list
					// of types is requested.
					Wizard.EnableControls(false, cmbServers, btnAdd);

					// get combos
					GetCombosResponse();
				}	
            }
        }

        public override void OnNext()
        {
            // If validation fails, no request is sent and the wizard stays on this step.
            if (IsScreenValid())
            {
                ((APM_Wizard)Wizard).m_serverName = this.cmbServers.Value;
                ((APM_Wizard)Wizard).m_webType    = this.cmbType.Value;

                SetupRequest request = new SetupRequest("apptier-set-server");
                request.AddParameter(cmbServers);
                
                // Asks the server to return web-dialog-resource-id, which SetServerCallBackFunc
                // uses to choose the next step.
                request.AddRequiredField("web-dialog-resource-id");

                DisplayCommunicationInProgress(true);
                // The result arrives in SetServerCallBackFunc. The step does not advance until
                // then.
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetServerCallBackFunc), Wizard.SessionID, "", Wizard);
            }
        }

        private bool IsScreenValid()
		{
			return m_validation.Validate();
		}

        private void SetServerCallBackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            if (State == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strResponse);

                // If the node is missing, NextStep keeps the instance properties step set in
                // ShowingStep. For example, a row whose web-dialog-resource-id text is X routes
                // the wizard to the step registered as X.
                if (doc.SelectSingleNode("//web-dialog-resource-id/selected/rowset/row/web-dialog-resource-id") != null)
                {
                    NextStep = doc.SelectSingleNode("//web-dialog-resource-id/selected/rowset/row/web-dialog-resource-id").InnerText;
                }

                // The chosen step is marked to reload its data. The summary step's PreviousStep is
                // pointed at it, so Back from the summary returns to the step that was actually
                // used.
                Wizard.GetStep(NextStep).ReloadStep = true;
                Wizard.GetStep(BaseStepSummary.STEP_NAME).PreviousStep = NextStep;

                // The wizard advances only here, after a good response. A failed response leaves
                // it on this step.
                base.OnNext();
            }
        }

        private void GetCombosResponse()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-types");
            request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            // Install mode plus the cluster flag determine which types the server offers.
            // FillTypeCombo loads them into cmbType.
            request.AddParameter("is-cluster", m_isCluster);

            request.AddRequiredField(cmbType);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillTypeCombo), Wizard.SessionID, "", Wizard);
        }
        //==============================================================
        private void SendEditRequest()
        {
            this.DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-edit");
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddParameter("instance-id", Wizard.EntityId);

            // Only the type field is requested here, so in edit mode the server list is filled
            // later through the type request.
            request.AddRequiredField(cmbType); 

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(EditCallbackFunc), Wizard.SessionID, "", Wizard);
        }
        //--------------------------------------------------------------
        private void EditCallbackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            if (State == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbType);
            }
        }
        //==============================================================
        private void FillTypeCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            if (State == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbType);
            }
        }

        private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each change of type sends apptier-set-type, so the server list always matches the
            // selected type.
            SendSetTypeRequest();
        }
        //------------------------------------------------------------------------------------
        private void SendSetTypeRequest()
        {
            SetupRequest request = new SetupRequest("apptier-set-type");
            request.AddParameter(this.cmbType);

            // Asks for the server list that belongs to the type just sent.
            request.AddRequiredField(this.cmbServers);

            this.DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetTypeCallback), Wizard.SessionID, "", Wizard);
        }

        private void SetTypeCallback(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState State = clsProgressRequest.CheckResponse(strResponse);
            if (State == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strResponse);

                clsBaseApptierWizard.Fill(doc, cmbServers);
                // The add button is filled from the same response under the server field's name.
                clsBaseApptierWizard.Fill(doc, this.btnAdd, cmbServers.SetupName);
            }
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // The add-server wizard receives cmbServers. If it returns OK with a type already
            // selected, the set-type request is sent again to reload the server list, and an empty
            // type text skips that request.
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);
            if (res == DialogResult.OK)
            {
                if (cmbType.Text != "")
                {
                    SendSetTypeRequest();
                }
            }
        }


    } //end of class StepWebProperties
}
