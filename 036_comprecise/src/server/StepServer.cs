/*
 * Collects a server machine name and OS flavor for installation, sends them to the setup backend,
 * and routes the wizard from the reply. Every request is asynchronous: each sender switches on the
 * busy indicator, and the matching callback switches it off, checks the reply, then acts. When the
 * page is shown it loads the flavor list; Next sends the server data; the reply decides whether
 * Next stays enabled and picks the summary, Unix or Windows page. The Advanced button asks for the
 * advanced fields, opens a Unix or Windows dialog, then refreshes the force-advanced state. The
 * static ServerName and the session fields taken on showing are shared by all of these calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.message;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.encryption; 

namespace com.precise.server
{
    public class StepServer : BaseServerStep
    {
        public const string STEP_NAME = "StepServer";
        /// <summary>
        /// Static, so every instance sees the same value; it is set from the text box and then used
        /// as the suffix of per-server field keys in later requests.
        /// </summary>
        public static string ServerName;
        /// <summary>
        /// Keeps the last server-add-method reply that came back OK; it is empty until then.
        /// </summary>
        public string detectedResponseSetServerData = "";

        private const String OS_FLAVOR = "os-flavor";
        private String strSessionID;
        private XmlDocument ddResponse;
        private clsProgressRequest progReq;
        private EncryptionMethodI3Internal i3Encryption;
        private clsMessage msg;
        private PreciseValidation m_validation;
        private String m_clusterId;
        private String m_defaultServerName;

        protected PreciseCombo I3ComboServerType;
        protected PreciseTextBox I3EditServerName;
        private PreciseLabel label2;
        private PreciseLabel label1;
        private PreciseLabel LblText;
        private PreciseButton BtnAdvanced;

        // Required designer variable.
        private IContainer components = null;

        public StepServer(String clusterId, String defaultServerName, APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Either value may be null; GetCombosResponse checks each one before using it.
            m_clusterId = clusterId;
            m_defaultServerName = defaultServerName;
            // required by Windows Form Designer
            InitializeComponent();
            // Binds the combo to the same "os-flavor" key that GetCombosResponse asks for as a
            // required field.
            I3ComboServerType.SetupName = OS_FLAVOR;
            I3ComboServerType.UseDisplayExtention = true;

            i3Encryption = new EncryptionMethodI3Internal();

            clsResource.TranslateControls(Controls);
            // The validator watches only the server name box; OnNext and the Advanced handler both
            // run it before sending anything.
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditServerName);
            // Allows one or more letters, digits, underscores, hyphens or dots, so "db-01.local"
            // passes and "db 01" does not.
            I3EditServerName.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$");

        }

        /// <summary>
        /// Handles the ShowingStep event registered in InitializeComponent.
        /// </summary>
        private void StepServer_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // The session ID and the progress requester are read only here, and every request
            // method uses them, so no request can be sent before the page has been shown once.
            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;

            // ReloadStep is cleared before fetching, so later showings skip the reload until
            // another step sets the flag again.
            if (ReloadStep)
            {
                ReloadStep = false;
                GetCombosResponse();
            }
        }

        public override void OnNext()
        {
            // Lowercasing comes first, so validation and the loopback check see the normalized
            // text; "LocalHost" becomes "localhost" and is rejected.
            I3EditServerName.Text = clsUtils.lower(I3EditServerName.Text);
            if (!m_validation.Validate())
            {
                return;
            }

            // Only these two exact strings are refused; other names that point to the same machine
            // pass.
            if (I3EditServerName.Text.Equals("localhost")
                || I3EditServerName.Text.Equals("127.0.0.1"))
            {
                msg = new clsMessage();
                ListView btnList = new ListView();
                String txtOk = clsResource.GetRes("OK");
                btnList.Items.Add(txtOk, "btnOK");
                msg.Show(clsResource.GetText("messageLocalhost"),
                                        clsResource.GetTRes("~AS59"),
                                        btnList,
                                        MessageBoxExIcon.Error,
                                        Wizard);
                return;
            }

            // OnNext does not advance here; the page changes only in SetServerDataCallBackFunc
            // after the backend replies.
            setFieldsValues();
        }

        /// <summary>
        /// Each field passes when it has text or when it is disabled; a disabled empty field
        /// therefore does not block the request.
        /// </summary>
        private Boolean CheckFields()
        {
            if ((I3EditServerName.Text != "" || !I3EditServerName.Enabled) &&
               (I3ComboServerType.Text != "" || !I3ComboServerType.Enabled))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike CheckFields, this returns true only when both fields have text, whether or not
        /// they are enabled.
        /// </summary>
        private Boolean checkEnableAdvanced()
        {
            Boolean retVal = false;
            if (I3EditServerName.Text != "" &&
               I3ComboServerType.Text != "")
            {
                retVal = true;
            }
            return retVal;
        }

        private void SetServerDataCallBackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            // ServerName is taken from the text box even when the reply is not OK, so it reflects
            // the name that was just sent.
            ServerName = I3EditServerName.Text;
            clsProgressRequest.ResponseState resState = clsProgressRequest.CheckResponse(strResponse);
            if (resState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            //save the Res in case the user goes to Port screen 
            //and then has to go back to this step.
            detectedResponseSetServerData = strResponse;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(detectedResponseSetServerData);
            // A throwaway button serves as the target for Fill on the force-advanced-<name> field;
            // its Enabled state after the fill decides whether Next stays enabled.
            PreciseButton allArr = new PreciseButton();
            String errorMessage = clsBaseApptierWizard.Fill(xmlDoc, allArr, "force-advanced-" + ServerName);
            Wizard.NextEnabled = allArr.Enabled;
            if (errorMessage != "")
            {
                msg = new clsMessage();
                ListView btnList = new ListView();
                String txtOk = clsResource.GetRes("OK");
                btnList.Items.Add(txtOk, "btnOK");

                msg.Show(errorMessage,
                                   clsResource.GetTRes("~AS59"),
                                   btnList,
                                   MessageBoxExIcon.Warning,
                                   Wizard);
            }
            // When Fill disabled the target, the user stays on this page after any warning has
            // been shown.
            if (!Wizard.NextEnabled)
            {
                return;
            }

            // A non-empty message while Next is still enabled sends the wizard to the summary page
            // instead of the OS-specific step.
            if (errorMessage != "")
            {
                NextStep = "StepSummary";
                // PreviousStep is set on the target so Back from the summary returns to this page.
                Wizard.GetStep("StepSummary").PreviousStep = this.Name;
                SetupRequest request = new SetupRequest("server-summary-already-installed");
                request.AddRequiredField("summary");
                DisplayCommunicationInProgress(true);
                // The summary request is sent while this page stays current; GetSummaryCallback
                // does the advancing.
                progReq.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(GetSummaryCallback), strSessionID, "", Wizard);
            }
            else
            {
                // Routing uses the combo's display text, case-insensitively: any flavor containing
                // "unix" goes to the Unix page and everything else to the Windows page.
                if ((clsUtils.lower(I3ComboServerType.Text).Contains("unix")))
                {
                    NextStep = "StepServerUnix";
                    // ReloadStep makes the target page reload its own data when it is next shown.
                    Wizard.GetStep("StepServerUnix").ReloadStep = true;

                    Wizard.GetStep(NextStep).PreviousStep = this.Name;
                }
                else
                {
                    NextStep = "StepServerWindows";
                    Wizard.GetStep("StepServerWindows").ReloadStep = true;
                    Wizard.GetStep(NextStep).PreviousStep = this.Name;
                }
                // Advances to whatever NextStep was just set to.
                base.OnNext();
            }
        }

        ///GetSummary call back function for an existed agent installation.
        ///Get Summary page through GetSummaryResponse interface variable
        ///and than move to next page.
        private void GetSummaryCallback(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resState = clsProgressRequest.CheckResponse(strResponse);
            if (resState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            ((StepSummary)Wizard.GetStep("StepSummary")).GetSummaryResponse = strResponse;
            base.OnNext();
        }

        private void setFieldsValues()
        {
            // When CheckFields fails, nothing is sent and no message is shown.
            if (!CheckFields())
            {
                return;
            }
            String servername = I3EditServerName.Text;
            SetupRequest req = new SetupRequest("server-add-method");
            req.AddParameter("handle-server-machine-name", servername);
            // Per-server keys carry the machine name as a suffix; for "db01" this is
            // "server-machine-flavor-db01", with the combo's Value rather than its text.
            req.AddParameter("server-machine-flavor-" + servername, I3ComboServerType.Value);
            req.AddRequiredField("server-machine-installation-folder-" + servername);
            req.AddRequiredField("force-advanced-" + servername);
            req.AddRequiredField("server-machine-secured-protocol-" + servername);
            req.AddRequiredField("os-type");

            // Unix flavors also ask for the install user and encrypted password fields.
            if ((clsUtils.lower(I3ComboServerType.Text).Contains("unix")))
            {
                req.AddRequiredField("server-machine-install-user-" + servername);
               req.AddRequiredField("server-machine-install-encrypted-password-" + servername);
                req.AddRequiredField("server-machine-install-user-"+servername);
            }

            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(SetServerDataCallBackFunc), strSessionID, "", Wizard);
        }

        private void GetCombosResponse()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("server-add-details");
            req.AddParameter("setup-process", "server");
            req.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            req.AddParameter("environment-name", clsBaseApptierWizard.m_environment);

            // The default name is written into the box on every reload, replacing whatever the
            // user had typed.
            if (m_defaultServerName != null)
            {
                I3EditServerName.Text = m_defaultServerName;
            }
            // A cluster ID is sent only when the constructor received one.
            if (m_clusterId != null)
            {
                req.AddParameter("cluster-id", m_clusterId);
            }
            
            req.AddRequiredField(OS_FLAVOR);
            progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(FillServersCombo), strSessionID, "", Wizard);
        }

        private void FillServersCombo(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resState = clsProgressRequest.CheckResponse(strResponse);
            if (resState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            ddResponse = new XmlDocument();
            ddResponse.XmlResolver = null;
            ddResponse.LoadXml(strResponse);
            // Fills the flavor combo from the reply; the focus then moves to the name box so the
            // user can type right away.
            clsBaseApptierWizard.Fill(ddResponse, I3ComboServerType);
            I3EditServerName.Focus();
        }

        private void BtnAdvanced_Click(object sender, System.EventArgs e)
        {
            // Here validation runs on the text as typed, and lowercasing comes after it, the
            // reverse of OnNext.
            if (!m_validation.Validate())
                return;

            I3EditServerName.Text = clsUtils.lower(I3EditServerName.Text);
            ServerName = I3EditServerName.Text;

            if (!CheckFields())
            {
                return;
            }

            SetupRequest req = new SetupRequest("server-get-advanced");
            // Marks this request as opening a popup; the CANCEL request in
            // OpenAdvanceDialogCallBackFunc is sent when that dialog is not confirmed.
            req.SetPopup(SetupRequest.PopupType.OPEN);
            req.AddParameter("handle-server-machine-name", ServerName);
            req.AddParameter("server-machine-flavor-" + ServerName, I3ComboServerType.Value);
            
            req.AddRequiredField("server-machine-port-" + ServerName);
            req.AddRequiredField("server-machine-use-communication-relay-" + ServerName);

            req.AddRequiredField("server-machine-secured-protocol-"+ ServerName);
            req.AddRequiredField("server-machine-bind-listener-address-" + ServerName);
            // The Windows service account fields are requested only when the flavor text contains
            // "windows"; other flavors get only the common port, relay, protocol and bind address
            // fields.
            if (clsUtils.lower(I3ComboServerType.Text).Contains("windows"))
            {
                req.AddRequiredField("server-machine-service-authentication-user-" + ServerName);
                req.AddRequiredField("server-machine-service-authentication-encrypted-password-" + ServerName);
                req.AddRequiredField("server-machine-service-authentication-domain-"+ServerName);
                req.AddRequiredField("server-machine-service-unique-id-" + ServerName);
            }
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc), strSessionID, "", Wizard);
        }

        private void OpenAdvanceDialogCallBackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resState = clsProgressRequest.CheckResponse(strResponse);
            if (resState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            DialogResult dialogResult;
            // Uses the same "unix" test as the routing in SetServerDataCallBackFunc to choose
            // between the two advanced dialogs.
            if (clsUtils.lower(I3ComboServerType.Text).Contains("unix"))
            {
               
                dlgAdvancedUnix theDialog = new dlgAdvancedUnix();
                // Each dialog gets the raw reply and the wizard, and is centered on the wizard
                // before it is shown modally.
                theDialog.strAdvancedResponse = strResponse;
                theDialog.Wizard = Wizard;
                theDialog.StartPosition = FormStartPosition.Manual;
                theDialog.Location = Locator.Center(Wizard, theDialog);
                theDialog.ShowDialog();
                // DialogResult is read before Dispose, because the result is needed after the
                // dialog is gone.
                dialogResult = theDialog.DialogResult;
                theDialog.Dispose();
            }
            else
            {
                
                dlgAdvancedWindows theDialog = new dlgAdvancedWindows();
                theDialog.strAdvancedResponse = strResponse;
                theDialog.Wizard = Wizard;
                theDialog.StartPosition = FormStartPosition.Manual;
                theDialog.Location = Locator.Center(Wizard, theDialog);
                theDialog.ShowDialog();
                dialogResult = theDialog.DialogResult;
                theDialog.Dispose();
            }

            // Any result other than OK, including closing the dialog, sends the cancel request,
            // whose callback only clears the busy indicator.
            if (dialogResult != DialogResult.OK)
            {
                SetupRequest req = new SetupRequest("server-get-advanced");
                req.SetPopup(SetupRequest.PopupType.CANCEL);
                DisplayCommunicationInProgress(true);
                progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), strSessionID, "", Wizard);
            }
            else
            {
                // After an OK the force-advanced flag is fetched again, because the advanced
                // settings may have changed it.
                SendGetForceAdvanced();
            }
        }

        private void SendGetForceAdvanced()
        {
            SetupRequest req = new SetupRequest("server-get-force-after-advanced");

            // Relies on ServerName having been set by the Advanced click that started this chain.
            req.AddRequiredField("force-advanced-" + ServerName);
            DisplayCommunicationInProgress(true);

            progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(GetAdvanceForceCallBackFunc), strSessionID, "", Wizard);
        }

        /// <summary>
        /// The reply is not examined; this callback only ends the busy state.
        /// </summary>
        private void SetAdvancedCallBackFunc(String strResponse)            
        {
            DisplayCommunicationInProgress(false);
        }

        private void GetAdvanceForceCallBackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resState = clsProgressRequest.CheckResponse(strResponse);
            if (resState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            String strGetValues = strResponse;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strGetValues);
            PreciseButton allArr = new PreciseButton();
            // Same Fill and Next handling as SetServerDataCallBackFunc, but the page is never
            // changed here; the user still presses Next.
            String errorMessage = clsBaseApptierWizard.Fill(xmlDoc, allArr, "force-advanced-" + ServerName);
            Wizard.NextEnabled = allArr.Enabled;
            if (errorMessage != "")
            {
                msg = new clsMessage();
                ListView btnList = new ListView();
                String txtOk = clsResource.GetRes("OK");
                btnList.Items.Add(txtOk, "btnOK");

                msg.Show(errorMessage,
                                   clsResource.GetTRes("~AS59"),
                                   btnList,
                                   MessageBoxExIcon.Warning,
                                   Wizard);
            }
        }

        private void I3EditServerName_TextChanged(object sender, System.EventArgs e)
        {

            // Any edit re-enables Next, undoing a disable left by an earlier force-advanced reply.
            Wizard.NextEnabled = true;
            I3EditServerName.Focus();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when called from Dispose rather than
            // from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default NextStep to the Windows page, which SetServerDataCallBackFunc later
        /// overwrites; it also registers the ShowingStep handler and brings each control to child
        /// index 0 in turn, so BtnAdvanced ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepServer));
            this.I3ComboServerType = new PreciseCombo();
            this.I3EditServerName = new PreciseTextBox();
            label2 = new PreciseLabel();
            label1 = new PreciseLabel();
            LblText = new PreciseLabel();
            BtnAdvanced = new PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(161, 527);
            this.LblTextDesc.Size = new System.Drawing.Size(425, 30);
            // 
            // I3ComboServerType
            // 
            this.I3ComboServerType.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboServerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.I3ComboServerType.Location = new System.Drawing.Point(200, 69);
            this.I3ComboServerType.Name = "I3ComboServerType";
            this.I3ComboServerType.SelectedIndex = -1;
            this.I3ComboServerType.Size = new System.Drawing.Size(246, 18);
            this.I3ComboServerType.TabIndex = 2;
            this.I3ComboServerType.Value = "";
            // 
            // I3EditServerName
            // 
            this.I3EditServerName.BackColor = System.Drawing.Color.White;
            this.I3EditServerName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditServerName.DoGotFocus = false;
            this.I3EditServerName.DrawBorder = true;
            this.I3EditServerName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditServerName.ForeColor = System.Drawing.Color.White;
            this.I3EditServerName.Location = new System.Drawing.Point(200, 44);
            this.I3EditServerName.MaxLength = 32767;
            this.I3EditServerName.Name = "I3EditServerName";
            this.I3EditServerName.PasswordChar = '\0';
            this.I3EditServerName.SelectionLength = 0;
            this.I3EditServerName.SelectionStart = 0;
            this.I3EditServerName.Size = new System.Drawing.Size(246, 18);
            this.I3EditServerName.TabIndex = 1;
            this.I3EditServerName.TextChanged += new System.EventHandler(I3EditServerName_TextChanged);
            // 
            // label2
            // 
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.EnableChangeColor = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.label2.Location = new System.Drawing.Point(19, 69);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(175, 17);
            this.label2.TabIndex = 10;
            this.label2.TabStop = false;
            this.label2.Text = "~AS49";
            // 
            // label1
            // 
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.label1.Location = new System.Drawing.Point(19, 44);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(175, 20);
            this.label1.TabIndex = 9;
            this.label1.TabStop = false;
            this.label1.Text = "~AS48";
            // 
            // LblText
            // 
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.EnableChangeColor = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.LblText.Location = new System.Drawing.Point(19, 19);
            this.LblText.Margin = new System.Windows.Forms.Padding(0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = true;
            this.LblText.Size = new System.Drawing.Size(427, 15);
            this.LblText.TabIndex = 8;
            this.LblText.TabStop = false;
            this.LblText.Text = "~AS47";
            // 
            // BtnAdvanced
            // 
            this.BtnAdvanced.AllowResize = false;
            this.BtnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.BtnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnAdvanced.BackgroundImage")));
            this.BtnAdvanced.FlatAppearance.BorderSize = 0;
            this.BtnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnAdvanced.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.BtnAdvanced.Location = new System.Drawing.Point(365, 141);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 3;
            this.BtnAdvanced.Text = "~117";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(BtnAdvanced_Click);

            // Controls
            // 

            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.I3ComboServerType);
            this.Controls.Add(this.I3EditServerName);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
           
            this.Controls.Add(LblText);

            this.Name = StepServer.STEP_NAME;
            NextStep = "StepServerWindows";
            StepDescription = "~ASSubTitle";
            StepTitle = "~ASInstall";
            ShowingStep += new ShowStepEventHandler(this.StepServer_ShowingStep);

            /* Re-order Controls */
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(LblText, 0);
            this.Controls.SetChildIndex(label1, 0);
            this.Controls.SetChildIndex(label2, 0);

            /* Re-order Controls */
            this.Controls.SetChildIndex(this.I3EditServerName, 0);
            this.Controls.SetChildIndex(this.I3ComboServerType, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);

            this.ResumeLayout(false);

        }
        #endregion
    }
}
