/*
 * Implements the wizard step where the user picks a SQL instance and a database on the server
 * named by InstallParameters.FwServerName, enters a DBA account and, when the database is not one
 * already found, its data and log paths. Showing the step discovers instances through
 * ADInstallerServices and restores saved values. Opening the database list queries the chosen
 * instance and keeps the whole reply in ResponseDiscoverDatabase, which then drives path filling,
 * the case-sensitivity warning and the Advanced dialog. Validation checks the required fields,
 * then the login, then the server version, and last asks about a non-enterprise edition. In manual
 * mode the code skips every service call, and saving copies the fields back into
 * InstallParameters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;


namespace com.precise.framework
{
    /// <summary>
    /// Wizard page whose behaviour is driven by the ShowingStep, ValidateStep and SaveDataStep
    /// events wired at the end of InitializeComponent, plus the combo and button handlers wired
    /// there too.
    /// </summary>
    public class StepSql : APM_BaseInteriorStep
    {
        //step name
        public const string STEP_NAME = "StepSql";

        //Set SQL serv informations 
        private const string NODE_INSTANCE = "instance-name";
        /// <summary>
        /// Child element of a discovered database row; FillComboDatabase passes it to FillComboFW
        /// to fill the database list.
        /// </summary>
        private const string NODE_DATABASE = "database";
        /// <summary>
        /// Not read by any code shown here.
        /// </summary>
        private const string NODE_SERVER = "server-name";
        /// <summary>
        /// Child element of a discovered database row whose text fillScreenByDatabase compares with
        /// "false" to decide on the case-sensitivity warning.
        /// </summary>
        private const string NODE_ELEMENT = "case-sensitive";
        /// <summary>
        /// Absolute XPath into the database discovery reply; FillComboDatabase copies the text of
        /// the first match into notifyNotEnterprise.
        /// </summary>
        private const string NOTIFY_NOT_ENTERPRISE = "//responses/response/notify-not-Enterprise/detected/rowset/row/notify-not-Enterprise";

        /// <summary>
        /// Last reply from discoverSQLInstanceDetails. It starts as an empty document and is never
        /// left null, so fillScreenByDatabase and BtnAdvanced_Click can query it even before any
        /// database list has been fetched.
        /// </summary>
        private XmlDocument ResponseDiscoverDatabase;
        /// <summary>
        /// Holds the six input controls registered in the constructor; Validate() on it is the
        /// first gate in StepSql_ValidateStep.
        /// </summary>
        private PreciseValidation m_validation;
        /// <summary>
        /// Database name for which the case-sensitivity warning was last shown, so retyping or
        /// reselecting the same name does not repeat it. FillComboDatabase resets it to an empty
        /// string, so the warning can come back after each list refresh.
        /// </summary>
        private String m_previousDabase;
        private PreciseLabel LblUser;
        private PreciseLabel LblPass;
        private PreciseTextBox I3EditUser;
        private PreciseTextBox I3EditPass;
        private PreciseLabel LblText;
        private PreciseLabel label1;
        private PreciseLabel label2;
        protected PreciseCombo I3ComboInstance;
        protected PreciseCombo I3ComboDatabase;
        private PreciseLabel label3;
        private PreciseButton BtnAdvanced;
        private PreciseLabel label4;
        private PreciseTextBox txtDataPath;
        private PreciseLabel label5;
        private PreciseTextBox txtLogPath;
        private PreciseLabel label6;
        //variable to set information from responce "notify-not-Enterprise"
        private string notifyNotEnterprise = "";
        /// <summary>
        /// Designer container released in Dispose; nothing in this class adds to it, so it may stay
        /// null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer layout must exist before any line below, since each one touches a control
        /// it creates.
        /// </summary>
        public StepSql(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Required designer variable.
            InitializeComponent();
            // The step title is copied from the wizard window's text.
            StepTitle = Wizard.Text;
            // The pattern accepts names made only of letters, digits, underscore, hyphen and dot,
            // such as "Sales_2.db", and rejects one like "my db" because of its space.
            I3ComboDatabase.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$");

            //Translations
            clsResource.TranslateControls(this.Controls);

            //the password field masked
            I3EditPass.PasswordChar = '*';

            // Replaces the field's initial empty document with a fresh one before any discovery
            // reply is stored.
            ResponseDiscoverDatabase = new XmlDocument();
            // Overrides the Simple style set in InitializeComponent, so the database list can drop
            // down and raise the DropDown event that triggers discovery, while a new name can
            // still be typed.
            I3ComboDatabase.DropDownStyle = ComboBoxStyle.DropDown;

            // Every control registered here must pass before validation goes on to any server
            // call.
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(txtDataPath);
            m_validation.SetControl(txtLogPath);
            m_validation.SetControl(I3ComboInstance);
            m_validation.SetControl(I3ComboDatabase);
        }


        //------------------------------------------------------------------------------------------------------------------------------
        // I3ComboInstance_SelectedIndexChanged()
        //     action after change of selected index of SQLinstances list
        //------------------------------------------------------------------------------------------------------------------------------
        private void I3ComboInstance_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // change of select instance caused select index -1 in database list
            I3ComboDatabase.SelectedIndex = -1;
        }


        //------------------------------------------------------------------------------------------------------------------------------
        // I3ComboDatabase_SelectedIndexChanged()
        //     action after select database from query databases response
        //------------------------------------------------------------------------------------------------------------------------------
        private void I3ComboDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Selecting a listed database refreshes the path fields and the case-sensitivity check
            // in the same way typing does.
            fillScreenByDatabase();
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // I3ComboDatabase_TextChanged()
        //    action after typing database into combo by user
        //------------------------------------------------------------------------------------------------------------------------------
        private void I3ComboDatabase_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so the lookup in fillScreenByDatabase sees each partial
            // name; only a full match with a discovered row is treated as an existing database.
            fillScreenByDatabase();
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // fillScreenByDatabase()
        //    check if selectedd database is in list and check if database is case sensitve or not 
        //------------------------------------------------------------------------------------------------------------------------------
        private void fillScreenByDatabase()
        {
            // Stays empty unless the matching row has a case-sensitive element.
            string caseSensitive = "";

           

            // Builds an XPath that matches a discovered row by its database name, written as a
            // string literal, so a discovered name holding a quote still forms a valid expression.
            string queryString = "//responses/response/database/detected/rowset/row" + "["
                        + "database=" + FrmPwParameters.toXPathLiteral(I3ComboDatabase.Text)
                        + "]";

            // Null when the typed or selected name is not among the discovered rows, for example
            // when the user types a database that does not exist yet.
            XmlNode node = ResponseDiscoverDatabase.SelectSingleNode(queryString);

            // Both paths are editable by default and are locked again only when the name matches
            // an existing database.
            txtDataPath.Enabled = txtLogPath.Enabled = true;
            //set data path from responce
            XmlNode nodeDatapath = ResponseDiscoverDatabase.SelectSingleNode("//data-path");
            if (nodeDatapath != null)
            {
                // setDataPath only fills boxes that are blank, so paths the user already typed are
                // kept.
                setDataPath(nodeDatapath.InnerText);   
            }
            if (node != null)
            {
                // For an existing database the paths are cleared and locked: the empty argument
                // makes setDataPath clear both boxes regardless of their content.
                txtDataPath.Enabled = txtLogPath.Enabled = false;
                setDataPath("");
                if (node.SelectSingleNode(NODE_ELEMENT) != null)
                {
                    caseSensitive = node.SelectSingleNode(NODE_ELEMENT).InnerText;
                    // Example: after a list refresh, picking "Sales" whose row holds "False" shows
                    // the warning and stores "Sales"; picking "Sales" again stays silent until the
                    // list is fetched anew. A value of "true" or a missing element never warns.
                    if (clsUtils.lower(caseSensitive).Equals("false") && ! I3ComboDatabase.Text.Equals(m_previousDabase))
                    {
                        m_previousDabase = I3ComboDatabase.Text;
                      

                        ((APM_Wizard)Wizard).ShowErrorMsg(clsResource.GetText("FWmessage20"));
                        // Focus is put back on the database field so the user can choose another
                        // database after the warning.
                        I3ComboDatabase.Focus();
                    }
                }
            }
            else  
                I3ComboDatabase.SelectedIndex = -1;
        }
        /// <summary>
        /// Overwrites each path box only when that box is blank (after trimming) or when path is
        /// empty. Example: with txtDataPath holding "D:\data", setDataPath("C:\x") leaves it as it
        /// is, while setDataPath("") clears it.
        /// </summary>
        private void setDataPath(String path)
        {
            // The data and log boxes are checked on their own, so one can be filled while the
            // other keeps what the user typed.
            if (txtDataPath.Text.Trim().Equals("") || path.Equals(""))
                txtDataPath.Text = path;
            if (txtLogPath.Text.Trim().Equals("") || path.Equals(""))
                txtLogPath.Text = path;
        }

        #region New Accelerator
        //------------------------------------------------------------------------------------------------------------------------------
        // I3ComboDatabase_QueryPopUp()
        //     action of drop down menu of database list
        //------------------------------------------------------------------------------------------------------------------------------
        private void I3ComboDatabase_QueryPopUp(object sender, EventArgs e)
        {
            
            // The list is closed first and GetDatabase opens it again after filling, so the user
            // sees the fresh items instead of the previous ones.
            I3ComboDatabase.DroppedDown = false;
            // call discover service compose menu after expanding database list
            GetDatabase();
        }
        #endregion New Accelerator
        #region SqlStepParameters Validation

        //------------------------------------------------------------------------------------------------------------------------------
        // StepSql_ValidateStep()
        //
        //      SQLuser and SQLpass validation
        //        firstly validate fields that cannot be empty
        //        next validate SQL account
        //        if all is ok validate sql version 

        //------------------------------------------------------------------------------------------------------------------------------
        private void StepSql_ValidateStep(object sender, CancelEventArgs e)
        {
             // Field-level checks on the registered controls run first; no server call is made if
             // any of them fails.
             if (!m_validation.Validate())
            {
                e.Cancel = true;
                return;
            }

            // If we are using manual information, skipped the calls to the database
            if (!isManual())
            {
                // CallVerifySqlLogin may itself set e.Cancel when the reply carries a non-zero
                // error code, which is why e.Cancel is tested along with the return value.
                bool retrunValue = CallVerifySqlLogin(e);
                // A false login result blocks only when a listed database is selected. With a
                // typed, unlisted name the check ran against master, and only an error code in the
                // reply (seen through e.Cancel) blocks.
                if ((retrunValue == false && I3ComboDatabase.SelectedIndex != -1) || e.Cancel)
                {
                    // Focus and the message point the user to the database choice.
                    I3ComboDatabase.Focus();
                    string error = clsResource.GetText("FWmessage22");
                    ((APM_Wizard)Wizard).ShowErrorMsg(error);
                    e.Cancel = true;
                    return;

                }
                // Runs only after the login check has passed; CallVerifySqlVersion shows its own
                // messages.
                retrunValue = CallVerifySqlVersion();
                if (!retrunValue)
                {
                    // Message is showned in CallVerifySqlVersion() function
                    e.Cancel = true;
                    // Ending here keeps the non-enterprise question from showing after a failed
                    // version check.
                    return;
                }
            }
            //show attetion message if database is not enterprise
             if (clsUtils.lower(notifyNotEnterprise).CompareTo("true") == 0)
             {
                 // The question is about the instance, so focus goes to the instance field.
                 I3ComboInstance.Focus();
                 string error = clsResource.GetText("FWmessage21");

                 // Answering no cancels the step change; answering yes lets validation pass.
                 bool response = ((APM_Wizard)Wizard).ShowYesNoErrorMsg(error);
                 if (response == false)
                 {
                     e.Cancel = true;
                 }
             }

        }

        #endregion SqlStepParameters Validation
        //------------------------------------------------------------------------------------------------------------------------------
        // StepSql_ShowingStep()
        //------------------------------------------------------------------------------------------------------------------------------
        private void StepSql_ShowingStep(object sender, ShowStepEventArgs e)
        {
                //Mark step in the left side bar
                Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PMDB_PROPERTIES);
                // Makes sure the Advanced button can be used each time this step is shown.
                BtnAdvanced.Visible = BtnAdvanced.Enabled = true;
                //Fill step field
                if (ReloadStep)
                {

                    // Both lists are emptied before reloading, so items from an earlier server or
                    // instance do not remain.
                    I3ComboInstance.Items.Clear();
                    I3ComboDatabase.Items.Clear();

                    // fill instance combo
                    GetInstance();
                    // The stored instance name is put in after the discovered list is filled, so a
                    // saved value is shown even if discovery returned nothing.
                    I3ComboInstance.Text = InstallParameters.InstanceName;

                    I3EditUser.Text = InstallParameters.PwDbaUser;
                    I3EditPass.Text = InstallParameters.PwDbaPassword;
                    // Setting the database text raises TextChanged and so runs
                    // fillScreenByDatabase against the current discovery reply.
                    I3ComboDatabase.Text = InstallParameters.PwSqlDatabase;
                    // The paths are assigned after the database text, so the saved values
                    // overwrite anything the text-change handler put there.
                    txtDataPath.Text = InstallParameters.PwSqlDataPath;
                    txtLogPath.Text = InstallParameters.PwSqlLogPath;

                    // Clearing ReloadStep means a later return to this step keeps what the user
                    // entered rather than reloading it.
                    FirstLoadStep = false;
                    ReloadStep = false;
                }

            // The instance field gets focus whether or not the fields were reloaded.
            I3ComboInstance.Focus();
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // StepSql_SaveDataStep()
        //------------------------------------------------------------------------------------------------------------------------------
        private void StepSql_SaveDataStep(object sender, EventArgs e)
        {
            // Copies each field as typed; validation is expected to have run before this handler.
            InstallParameters.InstanceName = I3ComboInstance.Text;
            InstallParameters.PwDbaUser = I3EditUser.Text;
            InstallParameters.PwDbaPassword = I3EditPass.Text;
            InstallParameters.PwSqlDatabase = I3ComboDatabase.Text;
            InstallParameters.PwSqlDataPath = txtDataPath.Text;
            InstallParameters.PwSqlLogPath = txtLogPath.Text;
            // Makes the summary step's Back action return to this step.
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // FillComboInstance()
        //      fill SQLinstance combo by values from responce
        //------------------------------------------------------------------------------------------------------------------------------
        private void FillComboInstance()
        {
            // Both stay null when the current Windows credentials are to be used.
            string userName = "";
            string userPassw = "";

            string hostName = "";
            // Replaced by the service reply inside the try block.
            XmlDocument Response = new XmlDocument();

            // The progress indicator is turned off after the try/catch; because the catch takes
            // any Exception and only logs it, the closing call is always reached.
            DisplayCommunicationInProgress(true);

            if (!InstallParameters.InstallationCurrentCredentialsIsUsed)
            {
                userName = InstallParameters.InstallationDomain
                    + "\\"
                    + InstallParameters.InstallationUser;
                userPassw = InstallParameters.InstallationPassword;
            }
            else
            {
                // Null user and password are passed to the service when the current credentials
                // are used.
                userName = null;
                userPassw = null;
            }
            //is it fw server?
            hostName = InstallParameters.FwServerName;

            try
            {
                clsLogger.log("Calling function ADInstallerServices.discoverSQLInstances : " + hostName + " , " + userName,
                    clsLogger.LogLevels.Fine);

                // Lets the window repaint, and show the progress state, before the blocking
                // discovery call.
                Application.DoEvents();
                
                // first step, find all sqlservers in network
                Response = ADInstallerServices.discoverSQLInstances(hostName, getSessionType(), userName, userPassw);

                // A null reply leaves the instance list as cleared by the caller.
                if (Response != null)
                {
                    ((APM_Wizard)Wizard).FillComboFW(Response, I3ComboInstance,
                                                     "//responses/response/instance-name/detected/rowset/row",
                                                     NODE_INSTANCE, "");
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees an empty instance list and can still
                // type a name.
                clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstances : " + hostName + " , "
                              + userName + ": "
                              + ex.Message, clsLogger.LogLevels.Severe, ex);
            }
            DisplayCommunicationInProgress(false);
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // FillComboDatabase()
        //      fill SQLdatabase combo by values from responce
        //------------------------------------------------------------------------------------------------------------------------------
        private void FillComboDatabase()
        {
            // Filled by InitializaParams from InstallParameters and the current field values.
            string hostName = "";
            string pwServerUser = "";
            string pwServerPassword = "";
            string instanceName = "";
            string pwDbaUser = "";
            string pwDbaPassword = "";

            // xml structure is represented in doc : discoverSQLInstanceDetails.xml
            notifyNotEnterprise = "";

            // Turned off in the finally block, so the indicator is cleared even when an error is
            // shown.
            DisplayCommunicationInProgress(true);

            // The instance and DBA account are read from the fields at call time, so the list
            // reflects what is currently typed.
            InitializaParams(ref pwServerUser, ref pwServerPassword, ref hostName, ref instanceName, ref pwDbaUser, ref pwDbaPassword);

            try
            {
                // Response responsible for discovering all databases on specified SQLserv
                XmlNode tempNode = null;

                clsLogger.log("Calling function ADInstallerServices.discoverSQLInstanceDetails : "
                              + hostName + " , " +
                              pwServerUser + " , " + 
                              instanceName + " , " +
                              pwDbaUser, clsLogger.LogLevels.Fine);

                Application.DoEvents();
                // The reply replaces the shared document that fillScreenByDatabase and the
                // Advanced dialog read.
                ResponseDiscoverDatabase = ADInstallerServices.discoverSQLInstanceDetails(hostName, getSessionType(), pwServerUser, pwServerPassword, instanceName, pwDbaUser, pwDbaPassword);


                if (ResponseDiscoverDatabase != null)
                {
                    // The raw XML is checked first; any state other than RESPONSE_OK is turned
                    // into an exception with the login-failure text, so the catch below clears the
                    // list and shows that message.
                    clsProgressRequest.ResponseState ResponseState = clsProgressRequest.CheckResponse(ResponseDiscoverDatabase.InnerXml);
                    if (ResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
                    {
                        throw new Exception(clsResource.GetText("FWmessage22"));
                    }

                    ((APM_Wizard)Wizard).FillComboFW(ResponseDiscoverDatabase, I3ComboDatabase,
                                                 "//responses/response/database/detected/rowset/row",
                                                 NODE_DATABASE, "");
                    // A new list means the case-sensitivity warning may be shown again for any
                    // database.
                    m_previousDabase = "";

                    // Only the first match of the non-enterprise XPath is used.
                    tempNode = ResponseDiscoverDatabase.SelectSingleNode(NOTIFY_NOT_ENTERPRISE);
                    if (tempNode != null)
                    {
                        //show attetion message if database is not enterprise
                            notifyNotEnterprise = tempNode.InnerText;
                    }

                }
                else
                    ResponseDiscoverDatabase = new XmlDocument();

            }
            catch (Exception ex)
            {
                clsLogger.log("Failed in function ADInstallerServices.discoverSQLInstanceDetails : "
                              + hostName + " , " +
                              pwServerUser + " , " +
                              instanceName + " , " +
                              pwDbaUser
                              + ": " + ex.Message, clsLogger.LogLevels.Severe, ex);
                // The list is emptied so no database from an earlier reply can be picked after a
                // failure.
                I3ComboDatabase.Items.Clear();
                ((APM_Wizard)Wizard).ShowErrorMsg(ex.Message);
            }
            finally
            {
                // Runs on success, on failure and on the thrown response-state error alike.
                DisplayCommunicationInProgress(false);
            }
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // GetDatabase()
        //------------------------------------------------------------------------------------------------------------------------------
        private void GetDatabase()
        {
            // Manual mode makes no service call and leaves the list as it is.
            if (isManual())
            {
                
            }
            else if (I3ComboInstance.Text.Trim() != "")
            {
                 // A blank or whitespace-only instance name skips discovery, and the list stays
                 // closed.
                 FillComboDatabase();
                 // Reopens the list closed by I3ComboDatabase_QueryPopUp, now with the new items.
                 I3ComboDatabase.DroppedDown = true;
            }
        }

        //------------------------------------------------------------------------------------------------------------------------------
        // GetInstance()
        //------------------------------------------------------------------------------------------------------------------------------
        private void GetInstance()
        {
            // In manual mode the instance list stays empty and the name must be typed.
            if (!isManual())
            {
                FillComboInstance();
            }

        }
        #region StepSQL Call discoverer

        //------------------------------------------------------------------------------------------------------------------------------
        // CallVerifySqlLogin()
        //
        // use DLL interface to validate sqlserv existence by sending command verifySQLLogin
        //
        //------------------------------------------------------------------------------------------------------------------------------
        private bool CallVerifySqlLogin(CancelEventArgs eventArgs)
        {
            // Filled by InitializaParams below; they are only initialized here so they can be
            // passed by ref.
            String hostName = "";
            String pwServerUser = "";
            String pwServerPassword = "";
            String instanceName = "";
            String pwDbaUser = "";
            String pwDbaPassword = "";

            // xml structure is referenced in doc : verifySQLLogin.xml
            XmlDocument Response = new XmlDocument();


            //Response will be true or false 
            bool returnValue = false;

            // Turned off after the try/catch; the catch takes any Exception, so the closing call
            // is reached.
            DisplayCommunicationInProgress(true);
            
            //initialize all parameters for discoverer
            InitializaParams(ref pwServerUser, ref pwServerPassword, ref hostName, ref instanceName,
                             ref pwDbaUser, ref pwDbaPassword);
            // The login is tried against the selected database, or against master when none is
            // selected.
            string workingDb = getDatabaseForDetector();

            try
            {
                clsLogger.log("Calling function ADInstallerServices.verifySqlLogin : "
                              + hostName + " , " +
                              pwServerUser + " , " +
                              instanceName + " , " +
                              workingDb + " , " +
                              pwDbaUser, clsLogger.LogLevels.Fine);
                
                
                // Lets the window repaint before the blocking service call.
                Application.DoEvents();
                Response = ADInstallerServices.verifySqlLogin(hostName, getSessionType(), pwServerUser, pwServerPassword, instanceName, workingDb, pwDbaUser, pwDbaPassword);

                returnValue = false;
                if (Response != null)
                {
                    // Finds the first verify element under any discovered row of the verify
                    // response.
                    XmlNode returnValueNode = Response.SelectSingleNode("//responses/response/verify/detected/rowset/row" + "//verify");

                    if (returnValueNode != null)
                    {
                        string returnStr = returnValueNode.InnerText;

                        // Only the text "true", in any letter case, counts as success; any other
                        // value, a missing node or a null reply gives false.
                        if (clsUtils.lower(returnStr).Equals("true"))
                        {
                            returnValue = true;
                        }
                    }
                    // An error code other than "0" cancels the caller's step change, even when the
                    // verify value was true.
                    XmlNode tempNode = Response.SelectSingleNode("//responses/response/error/code");
                    // check for errors
                    if (tempNode != null && !tempNode.InnerText.Equals("0"))
                    {
                        eventArgs.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                clsLogger.log("Failed in function ADInstallerServices.verifySqlLogin : "
                              + hostName + " , " +
                              pwServerUser + " , " +
                              instanceName + " , " +
                              workingDb + " , " +
                              pwDbaUser
                              + ": " + ex.Message, clsLogger.LogLevels.Severe, ex);

                // An exception yields false but leaves eventArgs.Cancel as it was, so
                // StepSql_ValidateStep blocks only if a listed database is selected.
                returnValue = false;
            }
            DisplayCommunicationInProgress(false);
            return returnValue;
        }

        /// <summary>
        /// All discovery and verify calls in this class use a Windows session.
        /// </summary>
        private OSType getSessionType()
        {
            return OSType.Windows;
        }

        /// <summary>
        /// Example: a database picked from the list gives its name; a name typed but not selected
        /// (SelectedIndex -1) gives "master".
        /// </summary>
        private string getDatabaseForDetector()
        {
            string workingDb = "master";
            //if any database is selected use it
            if (I3ComboDatabase.SelectedIndex != -1)
            {
                workingDb = I3ComboDatabase.Text;
            }
            return workingDb;
        }


        //------------------------------------------------------------------------------------------------------------------------------
        // CallVerifySqlVersion()
        //
        // call discoverer to find out sqlserv version
        //
        //------------------------------------------------------------------------------------------------------------------------------
        private bool CallVerifySqlVersion()
        {
            String hostName = "";
            String pwServerUser = "";
            String pwServerPassword = "";
            String instanceName = "";
            String pwDbaUser = "";
            String pwDbaPassword = "";

            // xml structure is referenced in doc : verifySQLVersionnLogin.xml
            XmlDocument Response = new XmlDocument();

            // Stays false for a null reply, in which case no message is shown.
            bool returnValue = false;
            string ErrMsg = "";

            // Turned off after the try/catch; the catch takes any Exception, so the closing call
            // is reached.
            DisplayCommunicationInProgress(true);


            //initialize all parameters for discoverer
            InitializaParams(ref pwServerUser, ref pwServerPassword, ref hostName, ref instanceName,
                             ref pwDbaUser, ref pwDbaPassword);

            // The version check uses the same working database as the login check.
            string workingDb = getDatabaseForDetector();


            try
            {
                clsLogger.log("Calling function ADInstallerServices.verifySqlVersion : "
                              + hostName + " , " +
                              pwServerUser + " , " +
                              instanceName + " , " +
                              workingDb + " , " +
                              pwDbaUser, clsLogger.LogLevels.Fine);

                Application.DoEvents();
                Response = ADInstallerServices.verifySqlVersion(hostName, getSessionType(), pwServerUser, pwServerPassword, instanceName, workingDb, pwDbaUser, pwDbaPassword);

                returnValue = false;

                if (Response != null)
                {
                    // The first error code anywhere in the reply decides the outcome; a missing
                    // code or "0" counts as success.
                    XmlNode tempNode = Response.SelectSingleNode("//error/code");

                    if (tempNode != null && tempNode.InnerText != "0")
                    {
                        // The description, if present, is the message shown to the user; otherwise
                        // the message is an empty string.
                        XmlNode tempNodeDesc = Response.SelectSingleNode("//error/description");

                        if (tempNodeDesc != null)
                        {
                            ErrMsg = tempNodeDesc.InnerText;
                        }

                        // This one code is handled as a warning the user may accept: a yes answer
                        // returns true and lets validation continue, a no answer returns false.
                        if (tempNode.InnerText == "12345")
                        {
                            bool response = ((APM_Wizard)Wizard).ShowYesNoErrorMsg(ErrMsg);
                            returnValue = response;
                        }
                        else
                        {
                            ((APM_Wizard)Wizard).ShowErrorMsg(ErrMsg);
                        }
                    } 
                    else
                    {
                        // No error, or error code "0", means the version is accepted.
                        returnValue = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // The caught failure is logged and a fixed resource message is shown, so the user
                // is not left without feedback.
                clsLogger.log("Failed in function ADInstallerServices.verifySqlVersion : "
                              + hostName + " , " +
                              pwServerUser + " , " +
                              instanceName + " , " +
                              workingDb + " , " +
                              pwDbaUser
                              + ": " + ex.Message, clsLogger.LogLevels.Severe, ex);

                ((APM_Wizard)Wizard).ShowErrorMsg(clsResource.GetRes("FWmessage35"));
                returnValue = false;
            }
            DisplayCommunicationInProgress(false);
            return returnValue;
        }


        //------------------------------------------------------------------------------------------------------------------------------
        // InitializaParams()
        //
        // set up parameters for discoverer
        //
        //------------------------------------------------------------------------------------------------------------------------------
        private void InitializaParams(ref String pwServerUser, ref String pwServerPassword, ref String pwHostName,
                                            ref String instanceName, ref String dbUser, ref String dbPassword)
        {
            if (!InstallParameters.InstallationCurrentCredentialsIsUsed)
            {
                //Installation credentials
                pwServerUser = InstallParameters.InstallationDomain
                    + "\\"
                    + InstallParameters.InstallationUser;
                pwServerPassword = InstallParameters.InstallationPassword;

            }
            else
            {
                //Current credentials
                pwServerUser = null;
                pwServerPassword = null;
            }

            // Host is always the server name from InstallParameters, never read from a field.
            pwHostName = InstallParameters.FwServerName;

            // The instance is taken as typed, not only from a listed item.
            instanceName = I3ComboInstance.Text;

            // A null field text is turned into an empty string, so the services never receive a
            // null DBA user or password.
            if (I3EditUser.Text != null)
                dbUser = I3EditUser.Text;
            else
                dbUser = "";
            if (I3EditPass.Text != null)
                dbPassword = I3EditPass.Text;
            else
                dbPassword = "";

        }

        #endregion


        //------------------------------------------------------------------------------------------------------------------------------
        // BtnAdvanced_Click()
        //------------------------------------------------------------------------------------------------------------------------------
        private void BtnAdvanced_Click(object sender, System.EventArgs e)
        {
            // Opens a modal dialog centred on the wizard and disposes it after it closes.
            FrmPwAdvancedSql AdvancedForm = new FrmPwAdvancedSql((APM_Wizard)Wizard);
            // The dialog gets the whole last discovery reply, which may still be the empty
            // document if no database list was fetched.
            AdvancedForm.fillCollationCombo(ResponseDiscoverDatabase);
            // Passes true when a listed database is selected, so the dialog can drop its
            // new-database tab.
            AdvancedForm.removeNewDatabaseTab(I3ComboDatabase.SelectedIndex != -1);
            AdvancedForm.StartPosition = FormStartPosition.Manual;
            AdvancedForm.Location = Locator.Center(Wizard, AdvancedForm);

            AdvancedForm.ShowDialog();
            AdvancedForm.Dispose();

        }
        


        //------------------------------------------------------------------------------------------------------------------------------
        // isManual()
        //
        // function serves as an information center for object world where manual metods are required
        //------------------------------------------------------------------------------------------------------------------------------
        private bool isManual()
        {
            // Either flag alone is enough to turn on manual mode.
            if (InstallParameters.PwManualSchema)
                return true;
            if (InstallParameters.InstallationIsManual)
                return true;
            return false;

        }

        #region InitializeComponents


        /// <summary>
        /// Releases the designer container when disposing; base disposal always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. Text values with a leading tilde are left as written here, and
        /// the constructor runs clsResource.TranslateControls over the controls after this method
        /// returns. The combos are set to Simple here, and the constructor then changes the
        /// database combo to DropDown. The last block wires the DropDown, TextChanged and
        /// SelectedIndexChanged handlers and the step events, and names this step's previous and
        /// next steps.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSql));
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblText = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3ComboInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.I3ComboDatabase = new com.precise.shared.BaseControls.PreciseCombo();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.BtnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtDataPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtLogPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
            this.LblTextDesc.Text = "~701";
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(19, 106);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(198, 20);
            this.LblUser.TabIndex = 2;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~725";
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(20, 131);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(198, 20);
            this.LblPass.TabIndex = 3;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~754";
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(300, 106);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0);
            this.I3EditUser.MaxLength = 256;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(325, 18);
            this.I3EditUser.TabIndex = 1;
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(300, 131);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0);
            this.I3EditPass.MaxLength = 256;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(325, 18);
            this.I3EditPass.TabIndex = 2;
            // 
            // LblText
            // 
            this.LblText.BackColor = System.Drawing.Color.Transparent;
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblText.Location = new System.Drawing.Point(19, 193);
            this.LblText.Margin = new System.Windows.Forms.Padding(0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = true;
            this.LblText.Size = new System.Drawing.Size(198, 20);
            this.LblText.TabIndex = 15;
            this.LblText.TabStop = false;
            this.LblText.Text = "~SqlDB";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 156);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 18;
            this.label1.TabStop = false;
            this.label1.Text = "~727";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 56);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(198, 20);
            this.label2.TabIndex = 22;
            this.label2.TabStop = false;
            this.label2.Text = "~718";
            // 
            // I3ComboInstance
            // 
            this.I3ComboInstance.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboInstance.Location = new System.Drawing.Point(300, 56);
            this.I3ComboInstance.Margin = new System.Windows.Forms.Padding(0);
            this.I3ComboInstance.Name = "I3ComboInstance";
            this.I3ComboInstance.SelectedIndex = -1;
            this.I3ComboInstance.Size = new System.Drawing.Size(325, 18);
            this.I3ComboInstance.TabIndex = 0;
            this.I3ComboInstance.Value = "";
            this.I3ComboInstance.SelectedIndexChanged += new System.EventHandler(this.I3ComboInstance_SelectedIndexChanged);
            // 
            // I3ComboDatabase
            // 
            this.I3ComboDatabase.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboDatabase.Location = new System.Drawing.Point(300, 193);
            this.I3ComboDatabase.Margin = new System.Windows.Forms.Padding(0);
            this.I3ComboDatabase.Name = "I3ComboDatabase";
            this.I3ComboDatabase.SelectedIndex = -1;
            this.I3ComboDatabase.Size = new System.Drawing.Size(325, 18);
            this.I3ComboDatabase.TabIndex = 3;
            this.I3ComboDatabase.Value = "";
            this.I3ComboDatabase.TextChanged += new System.EventHandler(this.I3ComboDatabase_TextChanged);
            this.I3ComboDatabase.DropDown += new System.EventHandler(this.I3ComboDatabase_QueryPopUp);
            this.I3ComboDatabase.SelectedIndexChanged += new System.EventHandler(this.I3ComboDatabase_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 81);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(606, 13);
            this.label3.TabIndex = 25;
            this.label3.TabStop = false;
            this.label3.Text = "~717";
            // 
            // BtnAdvanced
            // 
            this.BtnAdvanced.AllowResize = false;
            this.BtnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.BtnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnAdvanced.BackgroundImage")));
            this.BtnAdvanced.FlatAppearance.BorderSize = 0;
            this.BtnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnAdvanced.Location = new System.Drawing.Point(544, 348);
            this.BtnAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 6;
            this.BtnAdvanced.Text = "~Advanced";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(this.BtnAdvanced_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 255);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(198, 20);
            this.label4.TabIndex = 2;
            this.label4.TabStop = false;
            this.label4.Text = "~pwSqlDataPath";
            // 
            // txtDataPath
            // 
            this.txtDataPath.BackColor = System.Drawing.Color.White;
            this.txtDataPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataPath.DoGotFocus = false;
            this.txtDataPath.DrawBorder = true;
            this.txtDataPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataPath.ForeColor = System.Drawing.Color.White;
            this.txtDataPath.Location = new System.Drawing.Point(300, 255);
            this.txtDataPath.Margin = new System.Windows.Forms.Padding(0);
            this.txtDataPath.MaxLength = 32767;
            this.txtDataPath.Name = "txtDataPath";
            this.txtDataPath.PasswordChar = '\0';
            this.txtDataPath.SelectionLength = 0;
            this.txtDataPath.SelectionStart = 0;
            this.txtDataPath.Size = new System.Drawing.Size(325, 18);
            this.txtDataPath.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(19, 280);
            this.label5.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(198, 20);
            this.label5.TabIndex = 2;
            this.label5.TabStop = false;
            this.label5.Text = "~pwSqlLogPath";
            // 
            // txtLogPath
            // 
            this.txtLogPath.BackColor = System.Drawing.Color.White;
            this.txtLogPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogPath.DoGotFocus = false;
            this.txtLogPath.DrawBorder = true;
            this.txtLogPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogPath.ForeColor = System.Drawing.Color.White;
            this.txtLogPath.Location = new System.Drawing.Point(300, 280);
            this.txtLogPath.Margin = new System.Windows.Forms.Padding(0);
            this.txtLogPath.MaxLength = 32767;
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.PasswordChar = '\0';
            this.txtLogPath.SelectionLength = 0;
            this.txtLogPath.SelectionStart = 0;
            this.txtLogPath.Size = new System.Drawing.Size(325, 18);
            this.txtLogPath.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(19, 218);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(606, 30);
            this.label6.TabIndex = 38;
            this.label6.TabStop = false;
            this.label6.Text = "~DataFileLogFileDesc";
            // 
            // StepSql
            // 
            this.Controls.Add(this.label6);
            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.I3ComboDatabase);
            this.Controls.Add(this.I3ComboInstance);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LblText);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.txtLogPath);
            this.Controls.Add(this.txtDataPath);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblUser);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepPWSelection";
            this.StepDescription = "~SqlTitle";
            this.SaveDataStep += new System.EventHandler(this.StepSql_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepSql_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSql_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.txtDataPath, 0);
            this.Controls.SetChildIndex(this.txtLogPath, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.LblText, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.I3ComboInstance, 0);
            this.Controls.SetChildIndex(this.I3ComboDatabase, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.ResumeLayout(false);
        }
        #endregion InitializeComponents
    }
}
