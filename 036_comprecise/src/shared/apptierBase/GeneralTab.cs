/*
 * Builds and drives the General tab page of an app-tier advanced dialog. The tab holds a
 * focal-server combo with an add-server button, an alerts checkbox, and a recovered-instance
 * checkbox with an id combo. The mode decides its scope: NONE keeps the tab off the dialog,
 * WITHOUT_FOCAL hides the focal controls and leaves them out of requests, and ALL includes them.
 * Values come in through Fill from setup XML. They go out either as parameter elements appended to
 * a request string or through a SetupRequest, and UpdateGetRequest names the fields the server
 * must return. Adding a server runs a wizard and then refills the focal combo from a server
 * response.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using System.Xml;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.apptierBase
{
    public class GeneralTab
    {
        /// <summary>
        /// These setup field keys serve as the controls' SetupName, as parameter names and as
        /// required fields, so one string links all three uses.
        /// </summary>
        private const String FOCAL_SERVER_MACHINE_NAME = "focal-server-machine-name";
        private const String ALERTS_INTEGRATION = "install-alerts-customized";

        private const String RECOVERED_INSTANCE_CHECKBOX = "recovered-instance-id-enabled";
        private const String RECOVERED_INSTANCE = "recovered-instance-id";

        PreciseTabPage m_tab;
        PreciseButton m_btnAddServer;
        PreciseCombo m_cmbFocalServer;
        PreciseCheckbox m_chkAlerts;
        PreciseLabel m_lblFocalDesc, m_lblFocalShort; //static labels
        PreciseLabel m_lblRecoveredInstance;
        PreciseCheckbox m_chkRecoveredEnabled;
        PreciseCombo m_cmbRecoveredId;

        public enum GeneralTabMode { NONE, ALL, WITHOUT_FOCAL };
        private GeneralTabMode m_mode;
        clsBaseApptierAdvancedDialog m_form;
        clsBaseApptierWizard m_baseApptierWizard;
        private String m_sessionId;


        /// <summary>
        /// Initialize must run before the SetupName assignments because it is what creates the
        /// controls.
        /// </summary>
        public GeneralTab(GeneralTabMode mode, clsBaseApptierAdvancedDialog form, clsBaseApptierWizard baseApptierWizard, String sessionId)
        {
            m_mode = mode;
            m_form = form;
            m_baseApptierWizard = baseApptierWizard;
            m_sessionId = sessionId;
            Initialize();
            m_chkAlerts.SetupName = ALERTS_INTEGRATION;

            m_chkRecoveredEnabled.SetupName = RECOVERED_INSTANCE_CHECKBOX;
            m_cmbRecoveredId.SetupName = RECOVERED_INSTANCE;
            m_cmbRecoveredId.UseDisplayExtention = true;

            m_cmbFocalServer.SetupName = FOCAL_SERVER_MACHINE_NAME;
        }

        /// <summary>
        /// In NONE mode the tab is never shown, although its controls are still built.
        /// </summary>
        public void Add(PreciseTabControl AdvancedTab)
        {
            if (m_mode == GeneralTabMode.NONE)
                return;

            AdvancedTab.TabPages.Add(m_tab);
            AdvancedTab.SelectedTab = m_tab;

        }

        /// <summary>
        /// Creates every control and places it in tab coordinates, and order gives each input
        /// control the next tab index.
        /// </summary>
        void Initialize()
        {
            m_cmbFocalServer = new PreciseCombo();
            m_btnAddServer = new PreciseButton();
            m_tab = new PreciseTabPage();
            m_chkAlerts = new PreciseCheckbox();
            m_lblFocalDesc = new PreciseLabel();
            m_lblFocalShort = new PreciseLabel();
            m_chkRecoveredEnabled = new PreciseCheckbox();
            m_lblRecoveredInstance = new PreciseLabel();
            m_cmbRecoveredId = new PreciseCombo();

            // In WITHOUT_FOCAL mode the focal controls are still created and added to the tab, but
            // kept hidden, so the rest of the class can touch them without null checks.
            bool focalInRender = true;
            if (m_mode == GeneralTabMode.WITHOUT_FOCAL)
            {
                focalInRender = false;
            }


            //
            //m_tab
            //
            m_tab.Name = "tabFocalPoint";
            m_tab.Padding = new System.Windows.Forms.Padding(3);
            m_tab.Size = new System.Drawing.Size(463, 357);
            m_tab.Text = "~109";
            int lblHeight = 14;
            int order = 1;
            int offest = 19;
            int comboColumnStart = 200;
            int smallOffset = 7;

            // With a width of 463 and a margin of 19, description labels are 425 wide. Labels
            // beside a combo are 200 - 19 - 7 = 174 wide, so they end just before the combo
            // column.
            int labelWidth = m_tab.Width - 2 * offest;
            int comboLabelWidth = comboColumnStart - offest - smallOffset;

            m_lblFocalDesc.Location = new System.Drawing.Point(offest, offest);
            m_lblFocalDesc.Size = new System.Drawing.Size(labelWidth, 3 * lblHeight);
            m_lblFocalDesc.Text = "~AdvancedDialogFocalPointTabDesc";
            m_lblFocalDesc.Visible = focalInRender;
            m_lblFocalDesc.FontType = PreciseLabel.LabelType.SMALL_BLUE;
                       
            m_lblFocalShort.Location = new System.Drawing.Point(offest, 85);
            m_lblFocalShort.Size = new System.Drawing.Size(comboLabelWidth, lblHeight);
            m_lblFocalShort.Text = "~AdvancedDialogFocalPointDesc";
            m_lblFocalShort.Visible = focalInRender;

            // The button's height is taken from the label's Y, which is 85. Its X is 463 - 19 - 36
            // = 408, so it sits against the right margin on the label's row.
            m_btnAddServer.Size = new System.Drawing.Size(36, m_lblFocalShort.Location.Y);
            m_btnAddServer.Location = new System.Drawing.Point(m_tab.Width - offest - m_btnAddServer.Width, m_lblFocalShort.Location.Y);
            m_btnAddServer.TabIndex = order++;
            m_btnAddServer.Text = "~AddServer";
            m_btnAddServer.Click += new System.EventHandler(AddServer_Click);
            m_btnAddServer.Visible = focalInRender;

            // The combo starts at the shared column x = 200, on the same row as its label.
            m_cmbFocalServer.Location = new System.Drawing.Point(comboColumnStart, m_lblFocalShort.Location.Y);
            m_cmbFocalServer.Size = new System.Drawing.Size(156, 60);
            m_cmbFocalServer.Name = "m_cmbFocalServer";
            m_cmbFocalServer.Visible = true;
            m_cmbFocalServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbFocalServer.Value = "";
            m_cmbFocalServer.ValueMember = null;
            m_cmbFocalServer.TabIndex = order++;
            m_cmbFocalServer.Visible = focalInRender;

            //chkAlerts
            if (focalInRender)
            {
                m_chkAlerts.Location = new System.Drawing.Point(offest, Locator.Down(m_cmbFocalServer, 50).Y);
            }
            else
            {
                m_chkAlerts.Location = new System.Drawing.Point(offest, offest);
            }
            m_chkAlerts.Name = "m_chkAlerts";
            m_chkAlerts.Text = "~1324";
            m_chkAlerts.Size = new System.Drawing.Size(52, 18);
            m_chkAlerts.TabIndex = order++;
            
            //recovered instance
            //m_chkRecoveredEnabled
            m_chkRecoveredEnabled.Location = Locator.Down(m_chkAlerts, smallOffset);
            m_chkRecoveredEnabled.Name = "m_chkRecoveredEnabled";
            m_chkRecoveredEnabled.Text = "~1325";
            m_chkRecoveredEnabled.Size = new System.Drawing.Size(52, 18);
            m_chkRecoveredEnabled.TabIndex = order++;
            //m_lblRecoveredInstance
            m_lblRecoveredInstance.Location = new System.Drawing.Point(2*offest, Locator.Down(m_chkRecoveredEnabled, smallOffset).Y);
            m_lblRecoveredInstance.Name = "m_lblRecoveredInstance";
            m_lblRecoveredInstance.Size = new System.Drawing.Size(comboLabelWidth - offest, lblHeight);
            m_lblRecoveredInstance.Text = "~1326";
            //m_cmbRecoveredId
            m_cmbRecoveredId.Location = new System.Drawing.Point(comboColumnStart, m_lblRecoveredInstance.Location.Y);
            m_cmbRecoveredId.Size = new System.Drawing.Size(246, 81);
            m_cmbRecoveredId.Name = "m_cmbRecoverdId";
            m_cmbRecoveredId.Visible = true;
            m_cmbRecoveredId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbRecoveredId.Value = "";
            m_cmbRecoveredId.ValueMember = null;
            m_cmbRecoveredId.TabIndex = order++;

            // The handler keeps the label and combo enabled state in step with the checkbox when
            // the user toggles it.
            m_chkRecoveredEnabled.CheckStateChanged += new EventHandler(m_chkRecoveredEnabled_CheckStateChanged);
            //
            //Added items
            //
            m_tab.Controls.Add(m_btnAddServer);
            m_tab.Controls.Add(m_chkAlerts);
            m_tab.Controls.Add(m_lblFocalDesc);
            m_tab.Controls.Add(m_lblFocalShort);
            m_tab.Controls.Add(m_cmbFocalServer);
            m_tab.Controls.Add(m_chkRecoveredEnabled);
            m_tab.Controls.Add(m_lblRecoveredInstance);
            m_tab.Controls.Add(m_cmbRecoveredId);
        }

        void m_chkRecoveredEnabled_CheckStateChanged(object sender, EventArgs e)
        {
            recoveredLogic();
        }

        void recoveredLogic()
        {
            // The id label and combo are enabled only while the recovered checkbox is checked.
            m_cmbRecoveredId.Enabled = m_lblRecoveredInstance.Enabled = m_chkRecoveredEnabled.Checked;
        }

        public void Fill(XmlDocument xml)
        {            
            // The recovered checkbox and combo are filled before recoveredLogic runs, so the
            // enabled state matches the loaded value even if no check-change event fired. The
            // focal controls are read only in ALL mode.
            clsBaseApptierWizard.Fill(xml, m_chkAlerts);

            clsBaseApptierWizard.Fill(xml, m_chkRecoveredEnabled);
            clsBaseApptierWizard.Fill(xml, m_cmbRecoveredId);
            recoveredLogic();

            if (m_mode == GeneralTabMode.ALL)
            {
                clsBaseApptierWizard.Fill(xml, m_cmbFocalServer);
                clsBaseApptierWizard.Fill(xml, m_btnAddServer, m_cmbFocalServer.SetupName);
            }
        }

        public String UpdateRequest(String request)
        {
            XmlDocument requestXml = new XmlDocument();
            requestXml.LoadXml(request);

            XmlNode parameters = requestXml.SelectSingleNode("//parameters");
            // Each checkbox's "True"/"False" text is passed through clsUtils.lower before it is
            // sent.
            AddParameter(requestXml, parameters, ALERTS_INTEGRATION, clsUtils.lower(m_chkAlerts.Checked.ToString()));

            AddParameter(requestXml, parameters, RECOVERED_INSTANCE_CHECKBOX, clsUtils.lower(m_chkRecoveredEnabled.Checked.ToString()));
            // The id is sent only while the feature is checked; the checkbox state is always sent.
            if (m_chkRecoveredEnabled.Checked)
            {
                AddParameter(requestXml, parameters, RECOVERED_INSTANCE, m_cmbRecoveredId.Value);
            }

            if (m_mode == GeneralTabMode.ALL)
            {
                // The focal value is the combo's Text, not a value member.
                AddParameter(requestXml, parameters, FOCAL_SERVER_MACHINE_NAME, m_cmbFocalServer.Text);
            }
            String retXml = requestXml.OuterXml;

            return retXml;
        }

        private void AddParameter(XmlDocument xml, XmlNode parameters, String name, String value)
        {
            XmlNode parameter = xml.CreateElement("parameter");
            AddAttribute(xml, parameter, "name", name);
            AddAttribute(xml, parameter, "value", value);
            parameters.AppendChild(parameter);
        }

        private void AddAttribute(XmlDocument xml, XmlNode root, String name, String value)
        {
            XmlAttribute attr = xml.CreateAttribute(name);
            attr.Value = value;
            root.Attributes.Append(attr);
        }

        /// <summary>
        /// Empty means no item is selected (index -1), whatever the combo's text.
        /// </summary>
        public bool isFocalServerEmpty()
        {
            if (m_cmbFocalServer.SelectedIndex == -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets the owning dialog react whenever the focal selection changes.
        /// </summary>
        public void addFocalChangedEvent(EventHandler handler)
        {
            m_cmbFocalServer.SelectedIndexChanged += handler;
        }

        private void AddServer_Click(object sender, EventArgs e)
        {
            // The server is requested only when the wizard returns OK. The progress display is
            // turned on here and turned off in fillFocalServerMachine.
            DialogResult result = BaseAppTierWizard.addServerWizardWrapper(m_baseApptierWizard, null, m_cmbFocalServer);
            if (result == DialogResult.OK)
            {
                m_form.DisplayCommunicationInProgress(true);

                String req =
                    "<requests>" +
                        "<request id='apptier-advanced' type='gui-setup-handler'>" +
                            "<parameters/>" +
                            "<required-response-elements>" +
                                "<focal-server-machine-name/>" +
                            "</required-response-elements>" +
                        "</request>" +
                    "</requests>";
                // The request asks only for focal-server-machine-name, and its response goes to
                // fillFocalServerMachine.
                m_baseApptierWizard.ProgressRequest.SendProgressRequest(req, true, new clsRequest.clsRequest.RequestCallback(fillFocalServerMachine), m_sessionId, "", m_form);
            }
        }

        private void fillFocalServerMachine(String strResponse)
        {
            // The progress display is cleared first, so it goes away even when the response is
            // rejected. A non-OK response leaves the combo as it was.
            m_form.DisplayCommunicationInProgress(false);

            // If the response is not OK - exit.
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument response = new XmlDocument();
            response.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(response, m_cmbFocalServer);
        }

        /// <summary>
        /// Applies the same mode and checkbox rules as UpdateRequest, but through a SetupRequest.
        /// </summary>
        public void UpdateSetRequest(SetupRequest request)
        {
            request.AddParameter(m_chkAlerts);
            request.AddParameter(m_chkRecoveredEnabled);
            if (m_chkRecoveredEnabled.Checked)
            {
                request.AddParameter(m_cmbRecoveredId);
            }

            if (m_mode == GeneralTabMode.ALL)
            {
                request.AddParameter(m_cmbFocalServer);
            }
        }

        public void UpdateGetRequest(SetupRequest request) { UpdateGetRequest(request, m_mode); }

        /// <summary>
        /// Static, so a get request can be built without a tab instance. The recovered id is always
        /// requested, even though it is only sent back while enabled.
        /// </summary>
        public static void UpdateGetRequest(SetupRequest request, GeneralTabMode mode)
        {
            request.SetPopup(SetupRequest.PopupType.OPEN);
            request.AddRequiredField(ALERTS_INTEGRATION);
            request.AddRequiredField(RECOVERED_INSTANCE_CHECKBOX);
            request.AddRequiredField(RECOVERED_INSTANCE);

            if (mode == GeneralTabMode.ALL)
            {
                request.AddRequiredField(FOCAL_SERVER_MACHINE_NAME);
            }
        }

        /// <summary>
        /// Disabling the checkbox also unchecks it, so requests built afterwards report it as
        /// false.
        /// </summary>
        public void setAlertsCustomizeEnable(bool isEnabled)
        {
            m_chkAlerts.Enabled = isEnabled;
            if (!isEnabled)
            {
                m_chkAlerts.Checked = false;
            }
        }
    }
}
