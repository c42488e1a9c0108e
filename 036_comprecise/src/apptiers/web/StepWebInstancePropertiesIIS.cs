/*
 * Collects the properties of an IIS web instance through a chain of server requests in which each
 * callback fills the next control. When the step is shown with ReloadStep set, it clears its
 * inputs, sets their Enabled to false and asks the server for the web server versions, the
 * instance name and the IIS sites. Choosing a web server version fetches the applications.
 * Choosing an application fetches its versions. Choosing a site copies the instance name and an
 * instance number out of that item's XML. OnNext and the Advanced button both validate first and
 * then send the chosen values. On success, OnNext hands the whole response to the StepWebDomains
 * step before moving on. Every request turns the busy indicator on, and its callback turns it off.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;

using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.apptiers.web {
	/// <summary>
	/// Wizard step for the properties of an IIS web instance.
	/// </summary>
	public class StepWebInstancePropertiesIIS : BaseApptierStep {
        /// <summary>
        /// Used as this step's Name and written into the next step's PreviousStep after a
        /// successful Next, so going back from there returns here.
        /// </summary>
        public const string STEP_NAME = "StepWebInstancePropertiesIIS";
        /// <summary>
        /// Checks the five controls registered in the constructor; OnNext and the Advanced button
        /// both stop without sending anything when it fails.
        /// </summary>
        private com.precise.shared.BaseControls.PreciseValidation m_validation;

        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseLabel label2;
        private com.precise.shared.BaseControls.PreciseLabel label3;
        private com.precise.shared.BaseControls.PreciseLabel label4;
        private com.precise.shared.BaseControls.PreciseLabel label6;
        private com.precise.shared.BaseControls.PreciseCombo cmbWebSiteVersion;
        private com.precise.shared.BaseControls.PreciseCombo cmbIISWebSite;
        private com.precise.shared.BaseControls.PreciseCombo cmbApplication;
        private com.precise.shared.BaseControls.PreciseCombo cmbApplicationVersion;
        private com.precise.shared.BaseControls.PreciseLabel label5;
        private com.precise.shared.BaseControls.PreciseButton btnAdvanced;
        private com.precise.shared.BaseControls.PreciseTextBox txtInstanceName;

        /// <summary>
        /// Holds the web-iis-instance-number of the last chosen IIS site. It stays empty if no site
        /// was chosen or the item lacked that node, and it is sent as is by
        /// FillSetRequestParameters.
        /// </summary>
        private string strIISInstanceNumber="";

        /// <summary>
        /// Index of the advanced dialog tab that was open when the dialog last closed, so the
        /// dialog reopens on that tab; it starts at the first tab.
        /// </summary>
        private int iSelectedTab = 0;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public StepWebInstancePropertiesIIS(APM_BaseWizard myWizard) : base(myWizard) {
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // Setup property names
            cmbWebSiteVersion.SetupName = "web-server-version";
            // These setup names are the node names the requests use for the controls;
            // txtInstanceName's name is also looked up inside the chosen site's item XML.
            cmbApplication.SetupName = "web-application-used";
            cmbApplicationVersion.SetupName = "web-application-used-version";
            cmbIISWebSite.SetupName = "web-real-name";
            txtInstanceName.SetupName = "instance-identifier";        

            //Translate the language
            clsResource.TranslateControls(this.Controls);

            // Only controls registered here take part in IsScreenValid.
            m_validation = new com.precise.shared.BaseControls.PreciseValidation();
            m_validation.SetControl(txtInstanceName);
            m_validation.SetControl(cmbWebSiteVersion);
            m_validation.SetControl(cmbIISWebSite);
            m_validation.SetControl(cmbApplication);
            m_validation.SetControl(cmbApplicationVersion);

            txtInstanceName.SetEmptyTextLabelDefault();
		}

		// Resets the step and requests the IIS data when the step is shown for reload.
		private void StepWebIISProperties_ShowingStep(object sender, ShowStepEventArgs e) {
            // Marks the application entry as current in the wizard's left bar, whether or not the
            // step is reloaded.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_APPLICATION);
			Wizard.SessionID = Wizard.SessionID;
			Wizard.ProgressRequest = Wizard.ProgressRequest;
            // The reset runs only while ReloadStep is set, and the flag is cleared below, so
            // showing the step again keeps the user's choices.
            if( ReloadStep ) {
                txtInstanceName.Text = "";

                // Setting SelectedIndex to -1 raises the combos' SelectedIndexChanged handlers,
                // but their empty-Text checks stop them from sending requests during the reset.
                cmbWebSiteVersion.SelectedIndex =
                    cmbIISWebSite.SelectedIndex =
                    cmbApplication.SelectedIndex = 
                    cmbApplicationVersion.SelectedIndex = -1;

                cmbWebSiteVersion.Enabled =
                    cmbIISWebSite.Enabled =
                    cmbApplication.Enabled = 
                    cmbApplicationVersion.Enabled = false;

                ReloadStep = false;
                // Requests only the version list, the instance name and the site list; the
                // application and application version lists are filled later by the selection
                // handlers.
                SetupRequest request = new SetupRequest("apptier-get-iis-data");

                request.AddRequiredField(cmbWebSiteVersion);
                request.AddRequiredField(txtInstanceName);
                request.AddRequiredField(cmbIISWebSite);

                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(
                    request.GetData(), // request XML
                    true, // timeout is on
                    new clsRequest.RequestCallback(GetIISData_CBF),  // Callback function for my request
                    Wizard.SessionID, // the new session
                    "", // no initial popup
                    (Form) Wizard
                    ); 
            }
		}

        private void GetIISData_CBF(string strResponse) {
            // The indicator is turned off before the state check, so it also clears on an error or
            // timeout response.
            DisplayCommunicationInProgress(false);
            
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(
                strResponse
                );

            // On any other response state nothing is filled, and the combos stay cleared with no
            // selection.
            if( responseState == clsProgressRequest.ResponseState.RESPONSE_OK ) {
                XmlDocument response = new XmlDocument();
                response.LoadXml(strResponse);
                // Fill the web Site version
                clsBaseApptierWizard.Fill(response, cmbWebSiteVersion);

                clsBaseApptierWizard.Fill(response, txtInstanceName);

                clsBaseApptierWizard.Fill(response, cmbIISWebSite);
            }
        }

        /// <summary>
        /// The empty-Text check skips the -1 reset. The cast assumes every item in this combo is a
        /// clsListItem.
        /// </summary>
        private void cmbIISWebSite_SelectedIndexChanged(object sender, EventArgs e) {
            if( cmbIISWebSite.Text != "" ) {
                
                clsListItem selectedItem = (clsListItem)cmbIISWebSite.SelectedItem;

                // some fields of the selected item are set in the final property instance values.
                if( selectedItem.XmlItem.SelectSingleNode(
                    txtInstanceName.SetupName) != null ) {
                    // Replaces whatever the user typed with the site's own identifier each time a
                    // site with that node is chosen.
                    txtInstanceName.Text = selectedItem.XmlItem.SelectSingleNode(
                        txtInstanceName.SetupName).InnerText;
                }

                // If the chosen item has no instance number node, the number from an earlier site
                // stays in place.
                if( selectedItem.XmlItem.SelectSingleNode("web-iis-instance-number") != null ) {
                    strIISInstanceNumber = selectedItem.XmlItem.SelectSingleNode("web-iis-instance-number").InnerText;
                }
            }
        }

        private void cmbApplication_SelectedIndexChanged(object sender, EventArgs e) {
            // Second link of the chain: sends the chosen application and asks the server for its
            // versions.
            if( cmbApplication.Text != "" ) {

                SetupRequest request = new SetupRequest("apptier-set-application");

                request.AddParameter(cmbApplication);
                request.AddRequiredField(cmbApplicationVersion);

                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(
                    request.GetData(), // request XML
                    true, // timeout is on
                    new clsRequest.RequestCallback(SetWebApplicationCallback),  // Callback function for my request
                    Wizard.SessionID, // the new session
                    "", // no initial popup
                    (Form) Wizard
                    ); 

            }
        }
        
        private void SetWebApplicationCallback(string strResponse) {
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
			if (responseState == clsProgressRequest.ResponseState.RESPONSE_OK) {
				XmlDocument response = new XmlDocument();
				response.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(response,cmbApplicationVersion);
			}
        }

        private void cmbWebSiteVersion_SelectedIndexChanged(object sender, EventArgs e) {
            // First link of the chain: the chosen web server version is sent, and the answer fills
            // the application list, whose selection then fills the application versions.
            if( cmbWebSiteVersion.Text != "" ) {

                SetupRequest request = new SetupRequest("apptier-set-web-server-version");

                request.AddParameter(cmbWebSiteVersion);
                request.AddRequiredField(cmbApplication);

                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(
                    request.GetData(), // request XML
                    true, // timeout is on
                    new clsRequest.RequestCallback(SetWebServerVersionCallback),  // Callback function for my request
                    Wizard.SessionID, // the new session
                    "", // no initial popup
                    (Form) Wizard
                    ); 

            }
        }
		private void SetWebServerVersionCallback(string strResponse) {
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
			if (responseState == clsProgressRequest.ResponseState.RESPONSE_OK) {
				XmlDocument response = new XmlDocument();
				response.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(response,cmbApplication);
			}
		}
        /// <summary>
        /// Moving on is deferred. base.OnNext runs only in SetIIS_DATA_CBF after the server accepts
        /// the data, so a failed response leaves the wizard on this step.
        /// </summary>
        public override void OnNext() {
            if( !IsScreenValid() ) {
                return;
            }

            SetupRequest request = new SetupRequest("apptier-set-iis-data");
            FillSetRequestParameters(request);
            request.AddRequiredField("force-advanced");

            // The domains step needs the web ports and their descriptions, so they are requested here
            // and handed over to that step when the response arrives.
            request.AddRequiredField("web-ports");
            request.AddRequiredField("web-ports-description");

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(
                request.GetData(),                                  // request XML
                true,                                               // timeout is on
                new clsRequest.RequestCallback(SetIIS_DATA_CBF),    // Callback function for my request
                Wizard.SessionID,                                   // the new session
                "",                                                 // no initial popup
                (Form)Wizard
                );
        }

        private bool IsScreenValid() {
            return m_validation.Validate();
        }

        private void SetIIS_DATA_CBF(string strResponse) {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState == clsProgressRequest.ResponseState.RESPONSE_OK) {
                // Set the data regarding to Services ports and desciptions
                ((StepWebDomains)(Wizard.GetStep("StepWebDomains"))).strResponseDomainPorts = strResponse;
                // Records this step as the way back from the next step before the wizard moves to
                // it.
                Wizard.GetStep(NextStep).PreviousStep = STEP_NAME;
                base.OnNext();
            }
        }

        /// <summary>
        /// A function that is called whenever the step needs to set the received data to the server
        /// </summary>
        private void FillSetRequestParameters( SetupRequest request ) {
            // Shared by OnNext and the Advanced button, so both send the same four values. The web
            // server version and application are not added because their own selection requests
            // already sent them.
            request.AddParameter(cmbApplicationVersion);
            request.AddParameter(cmbIISWebSite);
            request.AddParameter("web-iis-instance-number", strIISInstanceNumber);
            request.AddParameter(txtInstanceName);
        }

        private void btnAdvanced_Click(object sender, System.EventArgs e) {
            if( !IsScreenValid() ) {
                return;
            }

            // The advanced request comes from dlgAdvanced and then gets the same instance values
            // as a Next request, so the dialog works on the current choices.
            SetupRequest request = dlgAdvanced.BuildGetAdvancedRequest( false );
            
            FillSetRequestParameters(request);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(
                request.GetData(), // request XML
                true, // timeout is on
                new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc),  // Callback function for my request
                Wizard.SessionID, // the new session
                "", // no initial popup
                (Form) Wizard
                ); 
        }

        private void OpenAdvanceDialogCallBackFunc(string strResponse) {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);

            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK) {
                return;
            }

            // Opened only after a good response, with that response handed to the dialog and the
            // remembered tab selected. ShowDialog blocks until the user closes it.
            dlgAdvanced advancedWin = new dlgAdvanced(Wizard, Wizard.SessionID, false);
            advancedWin.m_getAdvanceResponse = strResponse;
            advancedWin.AdvancedTab.SelectedIndex = iSelectedTab;
            advancedWin.ShowDialog();
            
            DialogResult retValue = advancedWin.DialogResult;
            // The tab index is read before Dispose so it is not taken from a disposed dialog.
            iSelectedTab = advancedWin.AdvancedTab.SelectedIndex;
            advancedWin.Dispose();
            
            // Any result other than OK sends a cancel request; after OK nothing more is sent from
            // here.
            if ( retValue != DialogResult.OK ) {
                SetupRequest request = new SetupRequest("apptier-get-advanced-cancel");
                request.SetPopup( SetupRequest.PopupType.CANCEL );               
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(
                    request.GetData(),                              // request XML
                    true,                                           // timeout is on
                    new clsRequest.RequestCallback(SetAdvancedCallBackFunc),     // Callback function for my request
                    Wizard.SessionID,                               // the new session
                    "",                                             // no initial popup
                    (Form) Wizard
                    ); 
            }
        }

        private void SetAdvancedCallBackFunc(string strResponse) {
            // Only clears the busy indicator; the response to the cancel request is not inspected.
            DisplayCommunicationInProgress(false);
        }

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Only the designer container is disposed here; the controls themselves go through
			// base.Dispose.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepWebInstancePropertiesIIS));
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbWebSiteVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbIISWebSite = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbApplication = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbApplicationVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(606, 16);
            this.LblTextDesc.Text = "~29301";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(19, 44);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(275, 13);
            this.label1.TabIndex = 2;
            this.label1.TabStop = false;
            this.label1.Text = "~2933_InstacePropertiesIIS";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.EnableChangeColor = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(19, 169);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(275, 14);
            this.label2.TabIndex = 3;
            this.label2.TabStop = false;
            this.label2.Text = "~2938_InstaceProperties";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(19, 119);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(275, 14);
            this.label3.TabIndex = 4;
            this.label3.TabStop = false;
            this.label3.Text = "~2937_InstaceProperties";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.EnableChangeColor = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(19, 94);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(275, 14);
            this.label4.TabIndex = 5;
            this.label4.TabStop = false;
            this.label4.Text = "~2936_InstaceProperties";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.EnableChangeColor = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label6.Location = new System.Drawing.Point(19, 69);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(275, 14);
            this.label6.TabIndex = 7;
            this.label6.TabStop = false;
            this.label6.Text = "~2934_InstacePropertiesIIS";
            // 
            // cmbWebSiteVersion
            // 
            this.cmbWebSiteVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbWebSiteVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWebSiteVersion.Location = new System.Drawing.Point(300, 44);
            this.cmbWebSiteVersion.Name = "cmbWebSiteVersion";
            this.cmbWebSiteVersion.SelectedIndex = -1;
            this.cmbWebSiteVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbWebSiteVersion.TabIndex = 1;
            this.cmbWebSiteVersion.Value = "";
            this.cmbWebSiteVersion.SelectedIndexChanged += new System.EventHandler(this.cmbWebSiteVersion_SelectedIndexChanged);
            // 
            // cmbIISWebSite
            // 
            this.cmbIISWebSite.BackColor = System.Drawing.Color.Transparent;
            this.cmbIISWebSite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIISWebSite.Location = new System.Drawing.Point(300, 69);
            this.cmbIISWebSite.Name = "cmbIISWebSite";
            this.cmbIISWebSite.SelectedIndex = -1;
            this.cmbIISWebSite.Size = new System.Drawing.Size(325, 18);
            this.cmbIISWebSite.TabIndex = 2;
            this.cmbIISWebSite.Value = "";
            this.cmbIISWebSite.SelectedIndexChanged += new System.EventHandler(this.cmbIISWebSite_SelectedIndexChanged);
            // 
            // cmbApplication
            // 
            this.cmbApplication.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplication.Location = new System.Drawing.Point(300, 94);
            this.cmbApplication.Name = "cmbApplication";
            this.cmbApplication.SelectedIndex = -1;
            this.cmbApplication.Size = new System.Drawing.Size(325, 18);
            this.cmbApplication.TabIndex = 3;
            this.cmbApplication.Value = "";
            this.cmbApplication.SelectedIndexChanged += new System.EventHandler(this.cmbApplication_SelectedIndexChanged);
            // 
            // cmbApplicationVersion
            // 
            this.cmbApplicationVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplicationVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplicationVersion.Location = new System.Drawing.Point(300, 119);
            this.cmbApplicationVersion.Name = "cmbApplicationVersion";
            this.cmbApplicationVersion.SelectedIndex = -1;
            this.cmbApplicationVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbApplicationVersion.TabIndex = 4;
            this.cmbApplicationVersion.Value = "";
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 169);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(325, 18);
            this.txtInstanceName.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.EnableChangeColor = false;
            this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.label5.Location = new System.Drawing.Point(19, 144);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(606, 15);
            this.label5.TabIndex = 14;
            this.label5.TabStop = false;
            this.label5.Text = "~2939_InstaceProperties";
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AllowResize = false;
            this.btnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvanced.BackgroundImage")));
            this.btnAdvanced.FlatAppearance.BorderSize = 0;
            this.btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
            this.btnAdvanced.Location = new System.Drawing.Point(544, 266);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.btnAdvanced.TabIndex = 7;
            this.btnAdvanced.Text = "~ADVANCED";
            this.btnAdvanced.UseVisualStyleBackColor = false;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // StepWebInstancePropertiesIIS
            // 
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbApplicationVersion);
            this.Controls.Add(this.cmbApplication);
            this.Controls.Add(this.cmbIISWebSite);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbWebSiteVersion);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = STEP_NAME;
            this.NextStep = "StepWebDomains";
            this.PreviousStep = "StepWebProperties";
            this.StepDescription = "~WWProp";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepWebIISProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.cmbWebSiteVersion, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.btnAdvanced, 0);
            this.Controls.SetChildIndex(this.cmbIISWebSite, 0);
            this.Controls.SetChildIndex(this.cmbApplication, 0);
            this.Controls.SetChildIndex(this.cmbApplicationVersion, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
