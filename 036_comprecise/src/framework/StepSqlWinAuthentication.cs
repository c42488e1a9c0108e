/*
 * Shows a wizard step where the user picks a SQL Server instance and database and enters Windows
 * credentials, discovering both lists through ADInstallerServices calls. Choosing a database
 * drives fillScreenByDatabase, which reads the last discovery response to decide whether the data
 * and log path boxes are editable. On validation the step checks field rules, then the login and
 * the server version, then an optional edition warning, and cancels the move on any failure.
 * ShowingStep loads values from InstallParameters and SaveDataStep writes them back. In manual
 * mode (isManual) no discovery or server check runs.
 */
using System;
using System.Xml;
using System.ComponentModel;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.logger;
using System.Windows.Forms;
using com.precise.shared.progressRequest;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.utils;


namespace com.precise.framework
{
    public partial class StepSqlWinAuthentication : APM_BaseInteriorStep
    {
        /// <summary>
        /// Public name of this step, available to code that looks steps up by name.
        /// </summary>
        public const string STEP_NAME = "StepSqlWinAuthentication";
        private const string NODE_INSTANCE = "instance-name";
        private const string NODE_DATABASE = "database";
        private const string NODE_SERVER = "server-name";
        /// <summary>
        /// Name of the child element in a database row whose text decides the case-sensitivity
        /// warning in fillScreenByDatabase.
        /// </summary>
        private const string NODE_ELEMENT = "case-sensitive";
        /// <summary>
        /// XPath to the flag in the database discovery response that enables the yes/no edition
        /// prompt during validation.
        /// </summary>
        private const string NOTIFY_NOT_ENTERPRISE = "//responses/response/notify-not-Enterprise/detected/rowset/row/notify-not-Enterprise";

        /// <summary>
        /// Last database discovery response. fillScreenByDatabase, FillComboDatabase and
        /// BtnAdvanced_Click all read it, so it goes stale once the instance changes until the next
        /// fetch. It starts as an empty document, so lookups made before any fetch find nothing.
        /// </summary>
        private XmlDocument ResponseDiscoverDatabase;
        private PreciseValidation m_validation;
        /// <summary>
        /// Database for which the case-sensitivity message was last shown, so that retyping the
        /// same name does not show it again. FillComboDatabase resets it after each refresh.
        /// </summary>
        private string m_previousDabase;
        /// <summary>
        /// Text of the edition flag from the last database fetch; only the value "true", compared
        /// in lowercase, triggers the prompt in ValidateStep.
        /// </summary>
        private string notifyNotEnterprise = ""; 

        public StepSqlWinAuthentication(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Controls must exist before they are masked, translated or registered, so this call
            // comes first.
            InitializeComponent();
            StepTitle = Wizard.Text;
            // Database names may contain only ASCII letters, digits, underscore, hyphen and dot;
            // for example "pw_db-1.a" is accepted and "pw db" is not.
            I3ComboDatabase.SetMaskRegularExpression("^[A-Za-z0-9_\\-\\.]+$");
            

            // Resource keys in control texts, such as "~SqlDB", are replaced here, after
            // InitializeComponent has created the controls.
            clsResource.TranslateControls(this.Controls);
            I3EditPass.PasswordChar = '*';
            ResponseDiscoverDatabase = new XmlDocument();

            // Every control registered below is checked by m_validation.Validate() in
            // ValidateStep.
            m_validation = new PreciseValidation();

            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditDomain);
            m_validation.SetControl(txtDataPath);
            m_validation.SetControl(txtLogPath);
            m_validation.SetControl(I3ComboInstance);
            m_validation.SetControl(I3ComboDatabase);

            // User names accept the same characters as database names plus "$" and "#".
            I3EditUser.SetMaskRegularExpression("^[A-Za-z0-9$#\\-_.]+$");
        }

        /// <summary>
        /// Reads the user box directly, so the value reflects what is typed now, not what was
        /// saved.
        /// </summary>
        public string AuthenticationUser
        {
            get
            {
                return I3EditUser.Text;
            }
        }

        public string AuthenticationPassword
        {
            get
            {
                return I3EditPass.Text;
            }
        }

        public string AuthenticationDomain
        {
            get
            {
                return I3EditDomain.Text;
            }
        }

        /// <summary>
        /// Databases belong to an instance, so a new instance clears the database selection.
        /// </summary>
        private void I3ComboInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            I3ComboDatabase.SelectedIndex = -1;
        }

        private void I3ComboDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            fillScreenByDatabase();

        }

        private void I3ComboDatabase_TextChanged(object sender, EventArgs e)
        {
            fillScreenByDatabase();
        }

        /// <summary>
        /// Sets the path boxes and messages for whatever is typed or selected in the database
        /// combo, using the rows of the last discovery response.
        /// </summary>
        private void fillScreenByDatabase()
        {
            string caseSensitive = "";

            //Searching the data in the ResponseDiscoverDatabase row that matchs de selected database
            string xpath = "//responses/response/database/detected/rowset/row"
                        + '[' + "database=" + FrmPwParameters.toXPathLiteral(I3ComboDatabase.Text) + "]";

            XmlNode row = ResponseDiscoverDatabase.SelectSingleNode(xpath);

            // Paths start editable, and the default data path fills only boxes that are still
            // blank.
            txtDataPath.Enabled = txtLogPath.Enabled = true;
            XmlNode dataPath = ResponseDiscoverDatabase.SelectSingleNode("//data-path");
            if (dataPath != null)
            {
                setDataPath(dataPath.InnerText);
            }
            // A matching row means an existing database. Its files already exist, so the path
            // boxes are locked and emptied, since setDataPath("") clears both.
            if (row != null)
            {
                txtDataPath.Enabled = txtLogPath.Enabled = false;
                setDataPath("");
                setContolsValidation();

                if (row.SelectSingleNode(NODE_ELEMENT) != null)
                {
                    caseSensitive = row.SelectSingleNode(NODE_ELEMENT).InnerText;

                    // The message shows only when the row reports "false" (any case) and the name
                    // differs from the last one warned about. Selecting "A", then "B", then "A"
                    // again shows it three times, but repeated edits on "A" show it once.
                    if (clsUtils.lower(caseSensitive).Equals("false") && !I3ComboDatabase.Text.Equals(m_previousDabase))
                    {
                        m_previousDabase = I3ComboDatabase.Text;
                        ((APM_Wizard)this.Wizard).ShowErrorMsg(clsResource.GetText("FWmessage20"));
                        I3ComboDatabase.Focus();
                    }
                }

            }
            else
            {
                // A name with no matching row is treated as a new database; dropping the selection
                // index makes getDatabaseForDetector fall back to "master" and opens the
                // new-database tab in the advanced dialog.
                I3ComboDatabase.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Writes path into each box only when the box is blank or path is empty. With the data box
        /// holding "D:\x" and path "C:\data", the box keeps "D:\x"; with path "" both boxes are
        /// cleared.
        /// </summary>
        private void setDataPath(string path)
        {
            if (this.txtDataPath.Text.Trim().Equals("") || path.Equals(""))
            {
                this.txtDataPath.Text = path;
            }
            if (this.txtLogPath.Text.Trim().Equals("") || path.Equals(""))
            {
                this.txtLogPath.Text = path;
            }
        }

        /// <summary>
        /// The native drop-down is closed first so the list can be refilled from the server;
        /// GetDatabase opens it again after filling.
        /// </summary>
        private void I3ComboDatabase_QueryPopUp(object sender, EventArgs e)
        {
            I3ComboDatabase.DroppedDown = false;
            GetDatabase();
        }

        /// <summary>
        /// Checks run cheapest first: local field rules, then the server login, then the server
        /// version, then the edition prompt. The first failure sets e.Cancel and stops the wizard
        /// from moving on.
        /// </summary>
        private void StepSqlWinAuthentication_ValidateStep(object sender, CancelEventArgs e)
        {
            setContolsValidation();

            if (!m_validation.Validate())
            {
                e.Cancel = true;
                return;
            }

            if (!isManual())
            {
                bool isValidCredencials = CallVerifySqlLogin(e);
                // Fails when the login was not confirmed while a listed database is selected, or
                // when CallVerifySqlLogin set Cancel from a nonzero error code. An unconfirmed
                // login against a new database name (index -1) with no error code is allowed
                // through.
                if (!isValidCredencials && I3ComboDatabase.SelectedIndex != -1 || e.Cancel)
                {
                    I3ComboDatabase.Focus();
                    string error = clsResource.GetText("FWmessage22");
                    ((APM_Wizard)this.Wizard).ShowErrorMsg(error);
                    e.Cancel = true;
                    return;

                }

                bool isValidVersion = CallVerifySqlVersion();
                if (!isValidVersion)
                {
                    e.Cancel = true;
                    return;
                }
            }


            // notifyNotEnterprise is set only by FillComboDatabase, so this prompt can appear only
            // after the database list has been fetched. Answering no keeps the user on the step.
            if (clsUtils.lower(notifyNotEnterprise).CompareTo("true") == 0)
            {
                I3ComboInstance.Focus();
                string notEnterprisemsg = clsResource.GetText("FWmessage21");
                bool yesIChoose = ((APM_Wizard)this.Wizard).ShowYesNoErrorMsg(notEnterprisemsg);
                if (!yesIChoose)
                {
                    e.Cancel = true;
                    return;
                }

            }


        }

        /// <summary>
        /// Always reports Windows; used only for instance discovery.
        /// </summary>
        private OSType getSessionType()
        {
            return OSType.Windows;
        }

        private void setContolsValidation()
        {
        }

        /// <summary>
        /// On every show, the left bar is marked and the Advanced button is enabled. Controls are
        /// reloaded from InstallParameters only while ReloadStep is set, so returning to the step
        /// keeps the user's edits.
        /// </summary>
        private void StepSqlWinAuthentication_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PMDB_PROPERTIES);
            BtnAdvanced.Visible = BtnAdvanced.Enabled = true;
            if (ReloadStep)
            {
                //Cleaning up combos elements
                I3ComboInstance.Items.Clear();
                I3ComboDatabase.Items.Clear();

                // Instances are discovered before their saved names are restored, so the saved
                // text lands in a filled combo.
                GetInstance();
                I3ComboInstance.Text = InstallParameters.InstanceName;
                I3ComboDatabase.Text = InstallParameters.PwSqlDatabase;
                I3EditUser.Text = InstallParameters.ServiceAuthenticationUser;
                I3EditPass.Text = InstallParameters.ServiceAuthenticationClearPassword;
                I3EditDomain.Text = InstallParameters.ServiceAuthenticationDomain;
                txtDataPath.Text = InstallParameters.PwSqlDataPath;
                txtLogPath.Text = InstallParameters.PwSqlLogPath;
                
                // The credential boxes are editable only when ServiceAuthenticationIsUsed is
                // false.
                bool IsServiceAuthentication = !InstallParameters.ServiceAuthenticationIsUsed;
                I3EditDomain.Enabled = IsServiceAuthentication;
                I3EditPass.Enabled = IsServiceAuthentication;
                I3EditUser.Enabled = IsServiceAuthentication;


                // Clearing both flags stops the next show from discarding what the user has
                // entered.
                FirstLoadStep = false;
                ReloadStep = false;
            }
            I3ComboInstance.Focus();
        }

        /// <summary>
        /// Copies every field back into InstallParameters; it is the counterpart of the reload
        /// block in ShowingStep.
        /// </summary>
        private void StepSql_SaveDataStep(object sender, EventArgs e)
        {
            InstallParameters.InstanceName = I3ComboInstance.Text;
            InstallParameters.PwSqlDatabase = I3ComboDatabase.Text;

            InstallParameters.ServiceAuthenticationUser = I3EditUser.Text;
            InstallParameters.ServiceAuthenticationClearPassword = I3EditPass.Text;
            InstallParameters.ServiceAuthenticationDomain = I3EditDomain.Text;

            InstallParameters.PwSqlDataPath = this.txtDataPath.Text;
            InstallParameters.PwSqlLogPath = this.txtLogPath.Text;

            // Makes the summary step's Back button return to this step rather than to another path
            // through the wizard.
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;
        }

        /// <summary>
        /// Fills the instance combo from the server named by FwServerName, framed by the
        /// in-progress display.
        /// </summary>
        private void FillComboInstance()
        {
            string serviceUsername = "";
            string servicePassword = "";
            string fwServerName = "";
            XmlDocument doc = new XmlDocument();

            DisplayCommunicationInProgress(true);
            if (!InstallParameters.InstallationCurrentCredentialsIsUsed)
            {
                serviceUsername = InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser;
                servicePassword = InstallParameters.InstallationPassword;
            }
            else
            {
                serviceUsername = null;
                servicePassword = null;
            }
            fwServerName = InstallParameters.FwServerName;

            try
            {
                com.precise.shared.logger.clsLogger.log("Calling function ADInstallerServices.discoverSQLInstances : " + fwServerName + " , " + serviceUsername, com.precise.shared.logger.clsLogger.LogLevels.Fine);
                // Lets the progress display paint before the blocking discovery call.
                Application.DoEvents();

                doc = ADInstallerServices.discoverSQLInstances(fwServerName, this.getSessionType(), serviceUsername, servicePassword);

                // A null response leaves the combo unchanged. A thrown exception is only logged,
                // so the user sees an empty or old instance list with no message.
                if (doc != null)
                {
                    ((APM_Wizard)this.Wizard).FillComboFW(doc, I3ComboInstance, "//responses/response/instance-name/detected/rowset/row", NODE_INSTANCE, "");
                }

            }
            catch (Exception ex)
            {
                com.precise.shared.logger.clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstances : " + fwServerName + " , " + serviceUsername + ": " + ex.Message, com.precise.shared.logger.clsLogger.LogLevels.Severe, ex);
            }

            DisplayCommunicationInProgress(false);
        }



        /// <summary>
        /// This method fills in the Database combo according to
        /// the user input in the others fields in this step.
        /// </summary>
        private void FillComboDatabase()
        {
            string userName = "";
            string password = "";
            string hostName = "";
            string instanceName = "";
            string dbUser = "";
            string dbPassword = "";
            // Cleared before the fetch so an edition flag from an earlier instance cannot carry
            // over if the new response lacks it.
            notifyNotEnterprise = "";

            DisplayCommunicationInProgress(true);

            // Credentials, host and instance come from the current screen fields, so the result
            // depends on what is typed now, not on saved parameters.
            InitializaParams(ref password, ref hostName, ref userName, ref instanceName, ref dbUser, ref dbPassword);
            
            try
            {
                com.precise.shared.logger.clsLogger.log("Calling function ADInstallerServices.discoverSQLInstanceDetails : " + userName + " , " + password + " , "
                                                + instanceName + " , " + dbUser, com.precise.shared.logger.clsLogger.LogLevels.Fine);
                Application.DoEvents();
                ResponseDiscoverDatabase = ADInstallerServices.discoverSQLInstanceDetails(userName, OSType.Local, password, hostName, instanceName, dbUser, dbPassword);

                if (ResponseDiscoverDatabase != null)
                {
                    // Any state other than RESPONSE_OK is turned into an exception so the catch
                    // block can clear the combo and show the message.
                    clsProgressRequest.ResponseState xmlState = clsProgressRequest.CheckResponse(ResponseDiscoverDatabase.InnerXml);
                    if (!(xmlState == clsProgressRequest.ResponseState.RESPONSE_OK))
                    {
                        throw new Exception(clsResource.GetText("FWmessage22"));
                    }

                    ((APM_Wizard)Wizard).FillComboFW(ResponseDiscoverDatabase, I3ComboDatabase, "//responses/response/database/detected/rowset/row", NODE_DATABASE, "");
                    // After a refresh the case-sensitivity message may appear again for any
                    // database.
                    m_previousDabase = "";
                    XmlNode notEnterprise = ResponseDiscoverDatabase.SelectSingleNode(NOTIFY_NOT_ENTERPRISE);
                    if (notEnterprise != null)
                    {
                        notifyNotEnterprise = notEnterprise.InnerText;
                    }
                }
                
            }
            catch (Exception ex)
            {
                com.precise.shared.logger.clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstanceDetails : " 
                                            + userName + " , " + password + " , " + instanceName + " , " + dbUser + ": " + ex.Message, com.precise.shared.logger.clsLogger.LogLevels.Severe, ex);
                // On failure the database list is emptied so no entry from a previous instance
                // stays selectable.
                I3ComboDatabase.Items.Clear();
                ((APM_Wizard)this.Wizard).ShowErrorMsg(ex.Message);
            }
            DisplayCommunicationInProgress(false);
        }

        /// <summary>
        /// This method fills the database combo and drops it down.
        /// </summary>
        private void GetDatabase()
        {
           
            // Discovery runs only in non-manual mode and only when an instance is entered;
            // otherwise the drop-down stays closed.
            if (!isManual())
            {
                if (I3ComboInstance.Text.Trim() != "")
                {
                    FillComboDatabase();
                    I3ComboDatabase.DroppedDown = true;
                }
                
            }
        }

        /// <summary>
        /// This method gets the instances of the database according to the
        /// information entered by the user.
        /// </summary>
        private void GetInstance()
        {
            // In manual mode the instance combo is left with whatever text it has, with no
            // discovery.
            if (!isManual())
            {
                FillComboInstance();
            }
        }

        /// <summary>
        /// This method checks if the login entered is a sysadmin.
        /// </summary>
        private bool CallVerifySqlLogin(CancelEventArgs eventArgs)
        {
            string userName = "";
            string password = "";
            string hostName = "";
            string instanceName = "";
            string dbUser = "";
            string dbPassword = "";

            XmlDocument responseVerifySql = new XmlDocument();
            bool result = false;

            DisplayCommunicationInProgress(true);

            InitializaParams(ref password, ref hostName, ref userName, ref instanceName, ref dbUser, ref dbPassword);
            // The check runs against the selected listed database, or against "master" when the
            // name is new.
            string database = getDatabaseForDetector();

            try
            {
                com.precise.shared.logger.clsLogger.log("Calling function ADInstallerServices.verifySqlLogin : " + userName + " , " + password + " , "
                            + instanceName + " , " + database + " , " + dbUser, com.precise.shared.logger.clsLogger.LogLevels.Fine);
                Application.DoEvents();
                responseVerifySql = ADInstallerServices.verifySqlLogin(userName, OSType.Local, password, hostName, instanceName, database, dbUser, dbPassword);

                result = false;
                if (responseVerifySql != null)
                {
                    XmlNode nodeVerify = responseVerifySql.SelectSingleNode("//responses/response/verify/detected/rowset/row//verify");
                    if (nodeVerify != null)
                    {
                        string sVerify = nodeVerify.InnerText;
                        if (clsUtils.lower(sVerify).Equals("true"))
                        {
                            result = true;
                        }
                    }

                    XmlNode nodeId = responseVerifySql.SelectSingleNode("//responses/response/error/code");
                    if(nodeId != null && !nodeId.InnerText.Equals("0"))
                    {
                        eventArgs.Cancel = true;
                    }
                }

            }
            catch (Exception ex)
            {
                com.precise.shared.logger.clsLogger.log("Failed in function ADInstallerServices.verifySqlLogin : " 
                        + userName + " , " + password + " , " + instanceName + " , " + database + " , " + dbUser + ": " + ex.Message, com.precise.shared.logger.clsLogger.LogLevels.Severe, ex);
                result = false;
            }

            DisplayCommunicationInProgress(false);
            return result;
        }

        /// <summary>
        /// Returns the combo text only when a listed item is selected; a typed new name gives
        /// "master".
        /// </summary>
        private string getDatabaseForDetector()
        {
            string database = "master";

            if (!(I3ComboDatabase.SelectedIndex == -1))
            {
                database = I3ComboDatabase.Text;
            }
            return database;
        }

        /// <summary>
        /// This method checks if the version of the SQL Server is supported.
        /// </summary>
        private bool CallVerifySqlVersion()
        {
            string userName = "";
            string password = "";
            string hostName = "";
            string instanceName = "";
            string dbUser = "";
            string dbPassword = "";

            XmlDocument responseVerifySqlVersion = new XmlDocument();
            bool result = false;
            string errorDesc = "";

            DisplayCommunicationInProgress(true);

            InitializaParams(ref password, ref hostName, ref userName, ref instanceName, ref dbUser, ref dbPassword);

            string database = getDatabaseForDetector();

            try
            {
                com.precise.shared.logger.clsLogger.log("Calling function ADInstallerServices.verifySqlVersion : " + userName + " , " + password + " , "
                            + instanceName + " , " + database + " , " + dbUser, com.precise.shared.logger.clsLogger.LogLevels.Fine);
                Application.DoEvents();
                responseVerifySqlVersion = ADInstallerServices.verifySqlVersion(userName, OSType.Local, password, hostName, instanceName, database, dbUser, dbPassword);

                result = false;
                
                if (responseVerifySqlVersion != null)
                {
                    XmlNode node_id = responseVerifySqlVersion.SelectSingleNode("//error/code");
                    if (node_id != null && node_id.InnerText != "0")
                    {
                        XmlNode node_desc = responseVerifySqlVersion.SelectSingleNode("//error/description");
                        if (node_desc != null)
                        {
                            errorDesc = node_desc.InnerText;
                        }
                        if (node_id.InnerText == "12345")
                        {
                            bool yesIChoose = ((APM_Wizard)this.Wizard).ShowYesNoErrorMsg(errorDesc);
                            result = yesIChoose;
                            
                        }
                        else
                        {
                            ((APM_Wizard)this.Wizard).ShowErrorMsg(errorDesc);
                        }                       
                    }
                    else
                    {
                        result = true;
                    }

                }

            }
            catch (Exception ex)
            {
                com.precise.shared.logger.clsLogger.log("Failed in function ADInstallerServices.verifySqlVersion : " 
                            + userName + " , " + password + " , " + instanceName + " , " + database + " , " + dbUser + ": " + ex.Message, com.precise.shared.logger.clsLogger.LogLevels.Severe, ex);
                ((APM_Wizard)this.Wizard).ShowErrorMsg(clsResource.GetRes("FWmessage35"));
                result = false;
            }

            DisplayCommunicationInProgress(false);
            return result;
        }

        private void InitializaParams(ref string pwServerUser, ref string pwServerPassword
                    , ref string pwHostName, ref string instanceName, ref string dbUser, ref string dbPassword)
        {
            string domain = I3EditDomain.Text;
            string userName = I3EditUser.Text;
            pwServerUser = domain + "\\" + userName;
            pwServerPassword = I3EditPass.Text;
            pwHostName = InstallParameters.FwServerName;
            instanceName = I3ComboInstance.Text;

            dbUser = "~";
            dbPassword = "~";
        }

        private void BtnAdvanced_Click(object sender, EventArgs e)
        {
            // The dialog gets the last discovery response for its collation list. The new-database
            // tab is removed when a listed, existing database is selected.
            FrmPwAdvancedSql sql = new FrmPwAdvancedSql((APM_Wizard)Wizard);
            sql.fillCollationCombo(ResponseDiscoverDatabase);

            sql.removeNewDatabaseTab(!(I3ComboDatabase.SelectedIndex == -1));

            sql.StartPosition = FormStartPosition.Manual;
            sql.Location = Locator.Center(Wizard, sql);
            // The dialog is modal, so it is disposed only after the user closes it.
            sql.ShowDialog();
            sql.Dispose();
        }

        /// <summary>
        /// True when either the manual schema option or manual installation is set; every server
        /// discovery and check in this step is skipped then.
        /// </summary>
        private bool isManual()
        {
            if (InstallParameters.PwManualSchema)
            {
                return true;
            }
            else if (InstallParameters.InstallationIsManual)
            {
                return true;
            }
            return false;
        }


    }
}
