using System;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using System.Xml;
using com.precise.shared.encryption;

namespace com.precise.shared.apptierBase
{
    /// <summary>
    /// provides more configuration options to the advanced tab
    /// </summary>
    public class InterpointTab
    {
        /// <summary>
        /// the tab page holding the controls
        /// </summary>
        private PreciseTabPage m_tab;

        /// <summary>
        /// checkbox to verify that interpoint is installed
        /// </summary>
        private PreciseCheckbox m_check;

        /// <summary>
        /// to set the address of the application server 
        /// </summary>
        private PreciseTextBox m_appServer;

        /// <summary>
        /// to set the SAP system the app server will connect with
        /// </summary>
        private PreciseTextBox m_sapSystem;

        /// <summary>
        /// the system number of the SAP system to connect to
        /// </summary>
        private PreciseTextBox m_systemNumber;

        /// <summary>
        /// the username that the app server will use to log into SAP
        /// </summary>
        private PreciseTextBox m_user;

        /// <summary>
        /// the password that corresponds to the username
        /// </summary>
        private PreciseTextBox m_password;

        /// <summary>
        /// the client number associated with the SAP Application Server
        /// </summary>
        private PreciseTextBox m_client;

        /// <summary>
        /// the validation stuff we"ll want to do for this tab
        /// </summary>
        private PreciseValidation m_validation;

        /// <summary>
        /// Label names do not match the rows they sit on: lblInterpointInstance labels the SAP
        /// system, lblInterpointApp the application server, lblInterpointProperties the system
        /// number, and lblInterpointSystem the client.
        /// </summary>
        private PreciseLabel lblInterpointSystem;
        private PreciseLabel lblInterpointUser;
        private PreciseLabel lblInterpointPass;
        private PreciseLabel lblInterpointProperties;
        private PreciseLabel lblInterpointApp;
        private com.precise.shared.BaseControls.PreciseLabel lblInterpointInstance;

        /// <summary>
        /// builds the tab and its controls
        /// </summary>
        /// <param name="interpointInstalled">the setup name of the installed checkbox</param>
        /// <param name="interpointSystemName">the setup name of the SAP system</param>
        /// <param name="interpointAppServer">the setup name of the application server</param>
        /// <param name="interpointSystemNumber">the setup name of the system number</param>
        /// <param name="interpointUser">the setup name of the username</param>
        /// <param name="interpointPassword">the setup name of the password</param>
        /// <param name="interpointClient">the setup name of the system client</param>
        public InterpointTab(string interpointInstalled,
                             string interpointSystemName, string interpointAppServer,
                             string interpointSystemNumber, string interpointUser,
                             string interpointPassword, string interpointClient)
        {
            /****** setup the tab ******/
            m_tab = new PreciseTabPage();

            /****** create the controls ******/
            m_appServer = new PreciseTextBox();
            m_sapSystem = new PreciseTextBox();
            m_systemNumber = new PreciseTextBox();
            m_user = new PreciseTextBox();
            m_password = new PreciseTextBox();
            m_client = new PreciseTextBox();
            m_check = new PreciseCheckbox();

            /****** setup the setup names ******/
            m_check.SetupName = interpointInstalled;
            m_sapSystem.SetupName = interpointSystemName;
            m_appServer.SetupName = interpointAppServer;
            m_systemNumber.SetupName = interpointSystemNumber;
            m_user.SetupName = interpointUser;
            m_password.SetupName = interpointPassword;
            // Only the password is flagged IsPassword; further down its text is also masked with
            // '*'.
            m_password.IsPassword = true;
            m_client.SetupName = interpointClient;

            /****** setup some details ******/
            this.lblInterpointSystem = new PreciseLabel();
            this.lblInterpointUser = new PreciseLabel();
            this.lblInterpointPass = new PreciseLabel();

            this.lblInterpointProperties = new PreciseLabel();
            this.lblInterpointApp = new PreciseLabel();
            this.lblInterpointInstance = new com.precise.shared.BaseControls.PreciseLabel();

            m_tab.SuspendLayout();
            // Layout values: labels start at x=19 and are inputX=219 wide, every input is 246
            // wide, and mid is the spacing argument passed to every Locator.Down call.
            int startX = 19;
            int inputX = 219;
            int width = 246;
            int mid = 7;

            /****** add to the tab ******/
            m_tab.Controls.Add(m_appServer);
            m_tab.Controls.Add(m_sapSystem);
            m_tab.Controls.Add(m_systemNumber);
            m_tab.Controls.Add(m_user);
            m_tab.Controls.Add(m_password);
            m_tab.Controls.Add(m_client);
            m_tab.Controls.Add(lblInterpointSystem);
            m_tab.Controls.Add(lblInterpointUser);
            m_tab.Controls.Add(lblInterpointPass);
            m_tab.Controls.Add(lblInterpointProperties);
            m_tab.Controls.Add(lblInterpointApp);
            m_tab.Controls.Add(lblInterpointInstance);
            m_tab.Controls.Add(m_check);

            /****** layout the location ******/
            m_tab.Name = "tabInterpoint";
            m_tab.Size = new System.Drawing.Size(463, 357);
            m_tab.Text = "~DBErp";

            /****** layout the control ******/
            m_check.Location = new System.Drawing.Point(startX, 70);
            m_check.Name = "InterpointSapInterPoint";
            m_check.Text = "~2683";
            m_check.Size = new System.Drawing.Size(52, 18);
            m_check.TabIndex = 0;
            // After every change of Checked, this handler brings the six inputs' Enabled state in
            // line with the box.
            m_check.CheckedChanged += new System.EventHandler(checkChanged);

            /****** layout the control ******/
            m_sapSystem.Enabled = false;
            // The inputs form a chain. Each is placed with Locator.Down from the one before it,
            // starting at the checkbox, so moving or reordering one shifts every input below it.
            // All of them start disabled, which matches an unticked box.
            m_sapSystem.Location = new System.Drawing.Point(200, Locator.Down(m_check, mid).Y);
            m_sapSystem.Name = "InterpointSAPSystem";
            // The SAP system is at most three characters and is upper-cased as typed, so "abc" is
            // stored as "ABC".
            m_sapSystem.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            m_sapSystem.MaxLength = 3;
            m_sapSystem.Size = new System.Drawing.Size(width, 20);
            m_sapSystem.TabIndex = 1;

            m_appServer.Enabled = false;
            m_appServer.Location = Locator.Down(m_sapSystem, mid);
            m_appServer.Name = "InterpointAppServer";
            m_appServer.Size = new System.Drawing.Size(width, 20);
            m_appServer.TabIndex = 2;

            /****** layout the control ******/
            m_systemNumber.Enabled = false;
            m_systemNumber.Location = Locator.Down(m_appServer, mid);
            m_systemNumber.Name = "InterpointSystemNumber";
            m_systemNumber.Size = new System.Drawing.Size(width, 20);
            m_systemNumber.TabIndex = 3;
            // The mask accepts an empty value or one or two digits ("0" to "99"). MaxLength 2
            // matches the mask's upper bound.
            m_systemNumber.SetMaskRegularExpression("^[0-9]{0,2}$");
            m_systemNumber.MaxLength = 2;
            
            /****** layout the control ******/
            m_user.Enabled = false;
            m_user.Location = Locator.Down(m_systemNumber, mid);
            m_user.Name = "InterpointUsername";
            m_user.Size = new System.Drawing.Size(width, 20);
            m_user.TabIndex = 4;
            
            /****** layout the control ******/
            m_password.Enabled = false;
            m_password.Location = Locator.Down(m_user, mid);
            m_password.Name = "InterpointPassword";
            m_password.PasswordChar = '*';
            m_password.Size = new System.Drawing.Size(width, 20);
            m_password.TabIndex = 5;
            
            /****** layout the control ******/
            m_client.Enabled = false;
            m_client.Location = Locator.Down(m_password, mid);
            m_client.Name = "InterpointSystemClient";
            m_client.Size = new System.Drawing.Size(width, 20);
            m_client.TabIndex = 6;
            // The same rule with three digits: an empty value or "0" to "999".
            m_client.SetMaskRegularExpression("^[0-9]{0,3}$");
            m_client.MaxLength = 3;

            /****** layout the instance properties ******/
            lblInterpointInstance.BackColor = System.Drawing.Color.Transparent;
            // Each label copies the Y of its input, so the inputs must already be placed. A label
            // laid out before its input would read a stale location.
            lblInterpointInstance.Location = new System.Drawing.Point(startX, m_sapSystem.Location.Y);
            lblInterpointInstance.Name = "lblInterpointInstance";
            lblInterpointInstance.Size = new System.Drawing.Size(inputX, 14);
            // Label tab indexes (59 to 64) sit above the inputs' 0 to 6, so tabbing visits the
            // checkbox and the inputs first.
            lblInterpointInstance.TabIndex = 59;
            lblInterpointInstance.Text = "~2934_InstacePropertiesSAPABAP";

            /****** layout the message to the user ******/
            lblInterpointApp.BackColor = System.Drawing.Color.Transparent;
            lblInterpointApp.Location = new System.Drawing.Point(startX, m_appServer.Location.Y);
            lblInterpointApp.Name = "lblInterpointApp";
            lblInterpointApp.Size = new System.Drawing.Size(inputX, 16);
            lblInterpointApp.TabIndex = 60;
            lblInterpointApp.Text = "~SAPWithApplicationServer";

            /****** layout the message to the user ******/
            lblInterpointProperties.BackColor = System.Drawing.Color.Transparent;
            lblInterpointProperties.Location = new System.Drawing.Point(startX, m_systemNumber.Location.Y);
            lblInterpointProperties.Name = "lblInterpointProperties";
            lblInterpointProperties.Size = new System.Drawing.Size(inputX, 14);
            lblInterpointProperties.TabIndex = 61;
            lblInterpointProperties.Text = "~2937_InstacePropertiesSAPABAPSystemNumber";

            /****** layout the message to the user ******/
            lblInterpointUser.BackColor = System.Drawing.Color.Transparent;
            lblInterpointUser.Location = new System.Drawing.Point(startX, m_user.Location.Y);
            lblInterpointUser.Name = "lblInterpointUser";
            lblInterpointUser.Size = new System.Drawing.Size(inputX, 14);
            lblInterpointUser.TabIndex = 63;
            lblInterpointUser.Text = "~2937_InstacePropertiesSAPABAPUserName";

            /****** layout the message to the user ******/
            lblInterpointPass.BackColor = System.Drawing.Color.Transparent;
            lblInterpointPass.Location = new System.Drawing.Point(startX, m_password.Location.Y);
            lblInterpointPass.Name = "lblInterpointPass";
            lblInterpointPass.Size = new System.Drawing.Size(inputX, 14);
            lblInterpointPass.TabIndex = 62;
            lblInterpointPass.Text = "~2937_InstacePropertiesSAPABAPPassword";

            /****** layout the message to the user ******/
            lblInterpointSystem.BackColor = System.Drawing.Color.Transparent;
            lblInterpointSystem.Location = new System.Drawing.Point(startX, m_client.Location.Y);
            lblInterpointSystem.Name = "lblInterpointSystem";
            lblInterpointSystem.Size = new System.Drawing.Size(inputX, 14);
            lblInterpointSystem.TabIndex = 64;
            lblInterpointSystem.Text = "~2937_InstacePropertiesSAPABAPSAPSystemClient";
        }

        /// <summary>
        /// adds the tab to the tab control passed in
        /// </summary>
        /// <param name="AdvancedTab">the tab control to add </param>
        public void Add(PreciseTabControl AdvancedTab)
        {
            AdvancedTab.TabPages.Add(m_tab);
        }

        /// <summary>
        /// enables or disables the fields based on the checkbox
        /// </summary>
        public void InterpointTabLogic()
        {
            // Ticking enables all six inputs and unticking disables them. Values already typed
            // stay in place either way.
            if (m_check.Checked == true)
            {
                m_sapSystem.Enabled = true;
                m_appServer.Enabled = true;
                m_systemNumber.Enabled = true;
                m_user.Enabled = true;
                m_client.Enabled = true;
                m_password.Enabled = true;
            }
            else
            {
                m_sapSystem.Enabled = false;
                m_appServer.Enabled = false;
                m_systemNumber.Enabled = false;
                m_user.Enabled = false;
                m_client.Enabled = false;
                m_password.Enabled = false;
            }
        }

        /// <summary>
        /// called when the value of the checkbox changes
        /// </summary>
        /// <param name="sender">who sent the event</param>
        /// <param name="e">more information</param>
        protected void checkChanged(object sender, System.EventArgs e)
        {
            InterpointTabLogic();
        }

        /// <summary>
        /// to do the validation we'll need on the screen
        /// </summary>
        /// <returns>if the controls are valid</returns>
        public bool Validate()
        {
            // A new PreciseValidation on each call means each check covers only the five controls
            // registered below. The password and the checkbox are not registered, so they are not
            // checked here.
            m_validation = new PreciseValidation();
            m_validation.SetControl(m_appServer);
            m_validation.SetControl(m_sapSystem);
            m_validation.SetControl(m_client);
            m_validation.SetControl(m_systemNumber);
            m_validation.SetControl(m_user);
            return m_validation.Validate();
        }

        /// <summary>
        /// adds a control to the apptab
        /// </summary>
        /// <param name="control">the control to add</param>
        public void Add(Control control)
        {
            // This adds a control to this tab page, whereas Add(PreciseTabControl) adds the page
            // itself to a tab control.
            m_tab.Controls.Add(control);
        }
 
        public PreciseCheckbox getCheck()
        {
            return m_check;
        }

        public PreciseTextBox getAppServer()
        {
            return m_appServer;
        }

        public PreciseTextBox getSAPSystem()
        {
            return m_sapSystem;
        }

        public PreciseTextBox getSystemNumber()
        {
            return m_systemNumber;
        }

        public PreciseTextBox getUsername()
        {
            return m_user;
        }

        public PreciseTextBox getPassword()
        {
            return m_password;
        }

        public PreciseTextBox getSystemClient()
        {
            return m_client;
        }

        /// <summary>
        /// updates a request with the tab's properties
        /// </summary>
        /// <param name="request">the request to add the parameters to</param>
        public void UpdateRequest(SetupRequest request)
        {
            // These are the same seven controls, in the same order, as in UpdateGetRequest and
            // Fill. A field added or removed must change in all three places.
            request.AddParameter(getCheck());
            request.AddParameter(getSAPSystem());
            request.AddParameter(getAppServer());
            request.AddParameter(getSystemNumber());
            request.AddParameter(getUsername());
            request.AddParameter(getPassword());
            request.AddParameter(getSystemClient());
        }

        /// <summary>
        /// updates a request with the tab's required fields
        /// </summary>
        /// <param name="request">the request to add the fields to</param>
        public void UpdateGetRequest(SetupRequest request)
        {
            request.AddRequiredField(getCheck());
            request.AddRequiredField(getSAPSystem());
            request.AddRequiredField(getAppServer());
            request.AddRequiredField(getSystemNumber());
            request.AddRequiredField(getUsername());
            request.AddRequiredField(getPassword());
            request.AddRequiredField(getSystemClient());
        }

        /// <summary>
        /// fills the controls from the response
        /// </summary>
        /// <param name="ddResponse">the response to fill from</param>
        public void Fill(XmlDocument ddResponse)
        {
            EncryptionMethodI3Internal encrypter = new EncryptionMethodI3Internal();

            clsBaseApptierWizard.Fill(ddResponse, getSAPSystem());
            clsBaseApptierWizard.Fill(ddResponse, getAppServer());
            clsBaseApptierWizard.Fill(ddResponse, getSystemNumber());
            clsBaseApptierWizard.Fill(ddResponse, getUsername());
            clsBaseApptierWizard.Fill(ddResponse, getPassword());
            clsBaseApptierWizard.Fill(ddResponse, getSystemClient());
            // The checkbox is filled after the text fields. If loading changes Checked,
            // checkChanged runs and sets Enabled on all six inputs from the loaded value.
            clsBaseApptierWizard.Fill(ddResponse, getCheck());
        }
    }
}
