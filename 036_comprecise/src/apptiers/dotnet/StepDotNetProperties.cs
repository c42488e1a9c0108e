/*
 * Collects the settings for one .NET tier instance in a wizard step: the server, whether the
 * instance is a web instance picked from a detected list or a general process typed or browsed by
 * path, and an instance name. On first showing, the step either loads stored values (edit) or
 * fetches the server list with the other inputs disabled (add). Picking a server asks for detected
 * instances, and the radio buttons switch which input is active. Next and Advanced both send the
 * instance data first; only after an OK reply does Next advance the wizard or Advanced fetch and
 * open the advanced dialog. Every request goes through the shared progress request object, shows
 * the communication indicator, and hides it in its callback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.encryption;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;



namespace com.precise.apptiers.dotnet
{
    public partial class StepDotNetProperties : BaseApptierStep
    {
        #region Constants
        public const string STEP_NAME = "StepDotNetProperties";

        // Virtual fields names
        private const string VIRTUAL_FIELD_TYPE = "type";

        //Request Parameters
        private const string WEB = "web";
        /// <summary>
        /// WEB and GENERAL are the two values of the "type" field: one of them is sent with the
        /// instance data, and the same values are compared against //type/selected/rowset/row/type
        /// in responses.
        /// </summary>
        private const string GENERAL = "general";
        private const string INSTANCE_NAME = "instance-name";
        private const string PROCESS_NAME = "process-name";
        private const string APPLICATION_NAME = "application-name";
        private const string COLLECTOR_SERVER_MACHINE_NAME = "collector-server-machine-name";
        private const string GET_ADVANCED_REQUEST = "apptier-get-advanced";
        #endregion

        #region Private Properties
        /// <summary>
        /// Holds the advanced dialog's last selected tab so that reopening it returns to the same
        /// tab; it stays at -1 until the dialog has been closed once.
        /// </summary>
        private int iSelectedTab = -1;
        /// <summary>
        /// Taken from the wizard on the first showing of the step; every request below is sent
        /// through it, so none of them can run before the step has been shown.
        /// </summary>
        private clsProgressRequest progReq;
        private XmlDocument ddDetectedInstance;
        
        private EncryptionMethodI3Internal i3Encryption;
        private PreciseValidation m_validation;
        /// <summary>
        /// Starts true and becomes false in edit mode. When false, a server change starts no
        /// detection and the radio logic leaves the enabled state alone, so the server's reply
        /// decides what is editable.
        /// </summary>
        private bool bAdd = true;
        #endregion

        #region Constructor
        public StepDotNetProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Must run first, because the controls it creates are configured on the following
            // lines.
            InitializeComponent();

            // Set Socket data
            cmbAspDotNetInstance.SetupName = "detected-web-instances";
            txtNetInstance.SetupName = PROCESS_NAME;
            cmbServers.SetupName = COLLECTOR_SERVER_MACHINE_NAME;
            txtInstanceName.SetupName = INSTANCE_NAME;
            txtInstanceName.SetEmptyTextLabelDefault();

            i3Encryption = new EncryptionMethodI3Internal();

            // Fill this screen text labels
            clsResource.TranslateControls(Controls);

            // Monitor user input with Validation Monitoring Tool
            m_validation = new PreciseValidation();
            // Only these four inputs are checked when Next or Advanced is pressed; the radio
            // buttons are not registered.
            m_validation.SetControl(cmbServers);
            m_validation.SetControl(cmbAspDotNetInstance);
            m_validation.SetControl(txtInstanceName);
            m_validation.SetControl(txtNetInstance);
        }
        #endregion

        #region EventHandler Functions

        //Show Step
        private void StepDotNetProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // ReloadStep is cleared before any request goes out, so coming back to this step later
            // sends nothing and keeps what the user entered.
            if (ReloadStep)
            {

                ReloadStep = false;
                progReq = Wizard.ProgressRequest;
                
                if (Wizard.isEdit())
                {
                    bAdd = false;
                    SendEditRequest();
                }
                else
                {
                    // In add mode only the server combo and its add button stay usable; the server
                    // selection handler enables the radios and the name box once a server is
                    // picked.
                    Wizard.EnableControls(false, rbtnNet
                                               , rbtnAspInstance
                                               , cmbAspDotNetInstance
                                               , lblAspDotNetInstance
                                               , txtInstanceName
                                               , txtNetInstance
                                               , lblNetInstance
                                               , btnAdvance
                                               , btnBrowse);
                    SendServersRequest();
                }
            }
        }

        #region Send/CallBack Functions
        /// <summary>
        /// Asks for the stored values of the instance identified by Wizard.EntityId; the reply is
        /// handled by FillScreen.
        /// </summary>
        private void SendEditRequest()
        {
            DisplayCommunicationInProgress(true);

            SetupRequest rdRequest = new SetupRequest("apptier-edit");
            rdRequest.AddParameter("instance-id", Wizard.EntityId);
            rdRequest.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            rdRequest.AddRequiredField(cmbServers);
            rdRequest.AddRequiredField(txtInstanceName);
            rdRequest.AddRequiredField(cmbAspDotNetInstance);
            rdRequest.AddRequiredField(cmbAspDotNetInstance);
            rdRequest.AddRequiredField(PROCESS_NAME);
            rdRequest.AddRequiredField(VIRTUAL_FIELD_TYPE);
            progReq.SendProgressRequest(rdRequest.GetData(), true, FillScreen, Wizard.SessionID, "", Wizard);
        }


        /// <summary>
        /// The order here matters. Radios are set first, and their handlers change nothing because
        /// bAdd is false. Next, the server's enabled flag is applied to every control, then the
        /// server list and values are filled. The Advanced button is re-enabled last because a
        /// "false" flag would have disabled it too.
        /// </summary>
        private void FillScreen(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // On a failed reply the screen stays empty and the indicator is already hidden.
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK) return;

            XmlDocument ddData = new XmlDocument();
            ddData.LoadXml(strResponse);


            SelectInstance(ddData);
            
            XmlNode item = ddData.SelectSingleNode("//type/enabled");
            if (item != null && item.InnerText != null)
            {
                // Any text other than "true", for example "false" or "", disables every control on
                // the step. If the node is missing, the designer's enabled state is kept.
                SetControlsEnable(item.InnerText == "true");
            }
            
            FillServersCombo(ddData);
            SetData(ddData);
            
            clsBaseApptierWizard.Fill(ddData, txtInstanceName);

            btnAdvance.Enabled = true;
        }

        /// <summary>
        /// Fills both inputs, then clears the one that does not match the stored type. For example,
        /// type "web" keeps the combo's application and clears the process text box, while
        /// "general" clears the combo text.
        /// </summary>
        private void SetData(XmlDocument ddResponse)
        {
            XmlNode selectedType = ddResponse.SelectSingleNode("//type/selected/rowset/row/type");
            clsBaseApptierWizard.Fill(ddResponse, cmbAspDotNetInstance, cmbAspDotNetInstance.SetupName, APPLICATION_NAME, PROCESS_NAME);
            clsBaseApptierWizard.Fill(ddResponse, txtNetInstance);
            // The browse button follows whatever enabled state the text box has after filling and
            // after SetControlsEnable.
            btnBrowse.Enabled = txtNetInstance.Enabled;

            if (selectedType != null && selectedType.InnerText != null)
            {
                string type = selectedType.InnerText.ToString();
                if (type != null)
                    switch (type)
                    {
                        case WEB:
                            txtNetInstance.Text = "";
                            break;
                        case GENERAL:
                            cmbAspDotNetInstance.Text = "";
                            break;
                        default:
                            break;
                    }
            }
        }

        /// <summary>
        /// Set all controls enable or disable
        /// </summary>
        private void SetControlsEnable(bool blnEnable)
        {
            try
            {
                // Only direct children are visited; every control on this step is added directly,
                // so all of them are covered.
                foreach (Control ctrl in this.Controls)
                    ctrl.Enabled = blnEnable;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        #region Servers Combo

        /// <summary>
        /// Used on the first showing in add mode and again after a server is added successfully;
        /// the string overload of FillServersCombo parses the reply.
        /// </summary>
        private void SendServersRequest()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest rdRequest = new SetupRequest("apptier-get-servers");
            rdRequest.AddRequiredField(cmbServers);
            progReq.SendProgressRequest(rdRequest.GetData(), true, FillServersCombo, Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// The XmlDocument overload serves FillScreen, which has already parsed the edit reply;
        /// both overloads fill the combo and the add button the same way.
        /// </summary>
        private void FillServersCombo(XmlDocument xnServer)
        {
            
            clsBaseApptierWizard.Fill(xnServer, cmbServers);
            clsBaseApptierWizard.Fill(xnServer, btnAdd, cmbServers.SetupName);
        }

        private void FillServersCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK) return;

            XmlDocument ddData = new XmlDocument();
            ddData.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(ddData, cmbServers);
            clsBaseApptierWizard.Fill(ddData, btnAdd, cmbServers.SetupName);
        }



        #endregion
        /// <summary>
        /// In add mode each server selection enables the radios and the name box and starts
        /// instance detection. In both modes it enables the Advanced button.
        /// </summary>
        private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bAdd)
            {
                Wizard.EnableControls(true, rbtnNet, rbtnAspInstance, txtInstanceName);
                GetInstances();
            }
            btnAdvance.Enabled = true;
        }

        
        /// <summary>
        /// In add mode only, copies the instance-name child of the selected item's XML into the
        /// name box, so an edited instance keeps its stored name. A failure such as an item that is
        /// not a clsListItem is caught and logged at Fine level.
        /// </summary>
        private void SetInstanceNameText(Object item)
        {
            //Add case only for instance name
            try
            {
                if (bAdd && item != null)
                {
                    clsListItem currentItem = (clsListItem)item;
                    XmlNode node = currentItem.XmlItem;
                    if (node.SelectSingleNode(INSTANCE_NAME) != null)
                    {
                        txtInstanceName.Text = node.SelectSingleNode(INSTANCE_NAME).InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                clsLogger.log("Exception at StepDotNetProperties, SetInstanceNameText", clsLogger.LogLevels.Fine, e);
            }
        }

        /// <summary>
        /// Sends the chosen server and asks for the detected web instances and the type; the reply
        /// goes to FillInstanceCombo.
        /// </summary>
        private void GetInstances()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest rdRequest = new SetupRequest("apptier-set-server");
            rdRequest.AddParameter(cmbServers);
            rdRequest.AddRequiredField(cmbAspDotNetInstance);
            rdRequest.AddRequiredField(VIRTUAL_FIELD_TYPE);

            progReq.SendProgressRequest(rdRequest.GetData(), true, FillInstanceCombo, Wizard.SessionID, "", Wizard, DetectingInProgress);
        }

        private void FillInstanceCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // On a failed reply, the combo and the previously stored detection document are left
            // unchanged.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                ddDetectedInstance = new XmlDocument();
                ddDetectedInstance.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(ddDetectedInstance, cmbAspDotNetInstance, cmbAspDotNetInstance.SetupName, APPLICATION_NAME, PROCESS_NAME);
            
                // Setting a radio fires its CheckedChanged handler, which in add mode enables the
                // matching inputs.
                SelectInstance(ddDetectedInstance);
            }
        }
        /// <summary>
        /// Maps the selected type to a radio: "web" checks the web radio, while "general" or any
        /// other value checks the .NET radio. A missing node leaves both radios as they are.
        /// </summary>
        private void SelectInstance(XmlDocument ddDetectedInstance)
        {
            XmlNode selectedType = ddDetectedInstance.SelectSingleNode("//type/selected/rowset/row/type");
            if (selectedType != null && selectedType.InnerText != null)
            {
                string type = selectedType.InnerText.ToString();
                if (type != null)
                    switch (type)
                    {
                        case WEB:
                            rbtnAspInstance.Checked = true;
                            break;
                        case GENERAL:
                            rbtnNet.Checked = true;
                            break;
                        default:
                            rbtnNet.Checked = true;
                            break;
                    }
            }
        }
        #endregion

        #region Advanced

        /// <summary>
        /// Validation runs before anything is sent; passing false routes the reply to the handler
        /// that opens the advanced dialog.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (IsScreenValid())
            {
                SendApptierSetInstanceDataRequest(false);
            }
        }
        #endregion

        #region OnNext Event handler
        /// <summary>
        /// OnNext Event handler
        /// sends Backend socket request
        /// </summary>
        public override void OnNext()
        {
            // base.OnNext is called only from the callback after an OK reply, so invalid input or
            // rejected data keeps the wizard on this step.
            if (IsScreenValid())
            {
                SendApptierSetInstanceDataRequest(true);
            }
        }

        /// <summary>
        /// Builds the values from the active radio. With the web radio, the process name is the
        /// combo's Value, the application name is its Text and the type is "web". Otherwise the
        /// process name is the text box text, the application name is "" and the type is "general".
        /// For example, text "svc.exe" sends process-name "svc.exe", application-name "" and type
        /// "general".
        /// </summary>
        private void SendApptierSetInstanceDataRequest(Boolean bNext)
        {
            String strProcessName = "";
            String strApplName = "";
            String strType = "";
            if (rbtnAspInstance.Checked)
            {
                strProcessName = cmbAspDotNetInstance.Value;
                strApplName = cmbAspDotNetInstance.Text;
                strType = WEB;
            }
            else
            {
                strProcessName = txtNetInstance.Text;
                strType = GENERAL;
            }

            DisplayCommunicationInProgress(true);
            SetupRequest rdRequest = new SetupRequest("apptier-set-instance-data");
            rdRequest.AddParameter(txtInstanceName);
            rdRequest.AddParameter(PROCESS_NAME, strProcessName);
            rdRequest.AddParameter(APPLICATION_NAME, strApplName);
            rdRequest.AddParameter(VIRTUAL_FIELD_TYPE, strType);
            // The same request serves both buttons; only the callback differs.
            if (bNext)
            {
                progReq.SendProgressRequest(rdRequest.GetData(), true, SetInstanceDataCallBackNext, Wizard.SessionID, "", Wizard);
            }
            else
            {
                progReq.SendProgressRequest(rdRequest.GetData(), true, SetInstanceDataCallBackAdvanced, Wizard.SessionID, "", Wizard);
            }
        }
        private void SetInstanceDataCallBackNext(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                base.OnNext();
            }
        }

        /// <summary>
        /// Opens Advance Pop Up
        /// </summary>
        /// <param name="strResponse"></param>
        private void SetInstanceDataCallBackAdvanced(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // The advanced data is requested only after the instance data has been accepted,
                // so the dialog reflects the values just sent.
                SendGetAdvancedRequest();
            }
        }

        /// <summary>
        /// Open Advance pop up
        /// </summary>
        private void SendGetAdvancedRequest()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest rd = new SetupRequest(GET_ADVANCED_REQUEST);

            GeneralTab.UpdateGetRequest(rd, GeneralTab.GeneralTabMode.ALL);
            // Opens the popup on the server side; the CANCEL request in GetAdvancedCallBack is the
            // matching close when the dialog is not confirmed.
            rd.SetPopup(SetupRequest.PopupType.OPEN);
            rd.AddRequiredField("application-pool");
            progReq.SendProgressRequest(rd.GetData(), true, GetAdvancedCallBack, Wizard.SessionID, "", Wizard);
        }
        #endregion

        #region Advance CallBack
        /// <summary>
        /// Open Advance pop up
        /// </summary>
        /// <param name="strResponse"></param>
        private void GetAdvancedCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // The dialog is built from the reply. Its tab is restored from iSelectedTab, and
                // the IIS tab is removed unless the web radio is checked.
                frmAdvance frmadvance = new frmAdvance(Wizard.SessionID, progReq, Wizard, strResponse);
                frmadvance.AdvancedTab.SelectedIndex = iSelectedTab;

                if (!rbtnAspInstance.Checked)
                {
                    frmadvance.AdvancedTab.TabPages.Remove(frmadvance.tabIIS);
                }
                
                frmadvance.ShowDialog();
                DialogResult dres = frmadvance.DialogResult;
                // The result and tab are read after ShowDialog returns and before Dispose.
                iSelectedTab = frmadvance.AdvancedTab.SelectedIndex;
                frmadvance.Dispose();
                
                // Any result other than OK sends a cancel on the same request name; an OK result
                // sends nothing from here.
                if (dres != DialogResult.OK)
                {
                    //Send cancel request
                    DisplayCommunicationInProgress(true);
                    SetupRequest rdRequest = new SetupRequest(GET_ADVANCED_REQUEST);
                    rdRequest.SetPopup(SetupRequest.PopupType.CANCEL);
                    progReq.SendProgressRequest(rdRequest.GetData(), true, SetAdvancedCallBackFunc, Wizard.SessionID, "", Wizard);
                }
            }
        }

        private void SetAdvancedCallBackFunc(string strResponse)
        {
            // The reply to the cancel request is not inspected; only the indicator is hidden.
            DisplayCommunicationInProgress(false);

        }
        #endregion

        #region Controls Event
        /// <summary>
        /// Selecting a detected instance fills the instance name in add mode.
        /// </summary>
        private void cmbAspDotNetInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetInstanceNameText(cmbAspDotNetInstance.SelectedItem);
        }

        /// <summary>
        /// The name is copied only when this radio becomes checked; both radio handlers then
        /// refresh which inputs are enabled.
        /// </summary>
        private void rbtnAspInstance_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnAspInstance.Checked)
            {
                SetInstanceNameText(cmbAspDotNetInstance.SelectedItem);
            }
            SetRadioButtonsLogic();
        }
        #endregion

        #endregion

        #region Validatation
        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// In add mode, disables both input groups and then enables only the checked radio's group,
        /// which is the combo with its label or the text box with its label and browse button. In
        /// edit mode it does nothing.
        /// </summary>
        private void SetRadioButtonsLogic()
        {
            if (bAdd)
            {
                cmbAspDotNetInstance.Enabled = false;
                lblAspDotNetInstance.Enabled = false;
                txtNetInstance.Enabled = false;
                lblNetInstance.Enabled = false;
                btnBrowse.Enabled = false;

                if (rbtnAspInstance.Checked)
                {
                    cmbAspDotNetInstance.Enabled = true;
                    lblAspDotNetInstance.Enabled = true;
                }
                else
                {
                    txtNetInstance.Enabled = true;
                    lblNetInstance.Enabled = true;
                    btnBrowse.Enabled = true;
                }
            }
        }
        #endregion

        #region Event Handler
        private void rbtnNet_CheckedChanged(object sender, EventArgs e)
        {
            SetRadioButtonsLogic();
        }
        /// <summary>
        /// Opens the add-server wizard; the server list is refreshed only when it returns OK.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult res =  BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);
            if(res == DialogResult.OK)
                SendServersRequest();
        }

        /// <summary>
        /// Opens a remote file browser connected to the selected server through the proxy id,
        /// starting from the current process text. Whatever Result holds after the dialog closes is
        /// written back to the text box.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            com.precise.shared.I3BrowserDialog.BrowserDialog browser = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
            int proxyID = BaseAppTierWizard.getProxyId(progReq, Wizard.SessionID, Wizard);

            browser.ConnectToBA(proxyID, cmbServers.Text, progReq.StrOpenConnection, txtNetInstance.Text, true, "");
            browser.ShowDialog();
            txtNetInstance.Text = browser.Result;
        }        
        #endregion               
    }
}
