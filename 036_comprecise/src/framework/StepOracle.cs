/*
 * Implements a wizard step that collects the Oracle connection details: server, SID, listener
 * port, DBA user and password, and an optional RAC service. Choosing a server starts instance
 * discovery through ADInstallerServices.discoverOracleInstances, and the returned rows fill the
 * SID combo. Discovery credentials come from InstallParameters when the server equals
 * FwServerName, or from the per-server Root/Row entries in serversCredentialsXmlDoc, which
 * ShowingStep creates on first show. The flags performDetection and performDetectionFromWizard
 * record which discovery path ran. ValidateStep later uses them in GetOracleInstanceDetails to
 * query instance details and pass users and the response to StepOracleSchema. SaveDataStep copies
 * the fields back into InstallParameters.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;

namespace com.precise.framework
{
    public class StepOracle : APM_BaseInteriorStep
    {
        /// <summary>
        /// Assigned to the control's Name in InitializeComponent.
        /// </summary>
        public const string STEP_NAME = "StepOracle";

        /// <summary>
        /// Element name that FillComboFW receives for each discovered instance row; the same "sid"
        /// child is matched in the XPath that GetOracleInstanceDetails builds.
        /// </summary>
        private const string NODE_INSTANCE = "sid";
        /// <summary>
        /// Element name passed to FillComboFW for each user row of the instance-details response,
        /// which fills the schema step's user combo.
        /// </summary>
        private const string NODE_USER = "user";
        public const string NODE_TEMP_TABLESPACE = "temp-tablespace";
        /// <summary>
        /// Child of the matched SID row whose text is passed as the pw_Oracle_user argument of
        /// discoverOracleInstanceDetails; if it is absent or empty, no details call is made.
        /// </summary>
        private const string NODE_ELEMENT = "homeDir";
        private const string NODE_DATAFILES = "file-location";

        private const int MAX_NUM_SERVERS = 5;

        /// <summary>
        /// Last instance-discovery response; it is set to null when a discovery call throws, and
        /// GetOracleInstanceDetails searches it for the selected SID.
        /// </summary>
        private XmlDocument ResponseDiscoverInstances = null;
        /// <summary>
        /// Last instance-details response; it is handed to StepOracleSchema only when CheckResponse
        /// reports RESPONSE_OK.
        /// </summary>
        private XmlDocument ResponseDiscoverInstanceDetails = null;
        /// <summary>
        /// Holds the six input controls registered in the constructor; its Validate() result is the
        /// first gate in StepOracle_ValidateStep.
        /// </summary>
        private PreciseValidation m_validation;
        /// <summary>
        /// Rows shaped as Root/Row with serverName, serverType, changeCredentials, user, password
        /// and domain children; it is read by FillComboServer, chcekIfHaveCredentialsToServer and
        /// SetParametersFromCredentialsWizard, and exposed through ServersCredentialsXmlDoc.
        /// </summary>
        private XmlDocument serversCredentialsXmlDoc = null;

        private PreciseLabel LblPort;
        private PreciseLabel LblPass;
        private PreciseTextBox I3EditPort;
        private PreciseTextBox I3EditPass;
        private PreciseLabel label1;
        protected PreciseCombo I3ComboServer;
        private PreciseLabel label2;
        protected PreciseCombo I3ComboSid;
        private PreciseLabel label3;
        private PreciseTextBox I3EditUser;
        private PreciseLabel LblUser;
        private PreciseCheckbox I3ChkBoxRac;
        private PreciseLabel lblServiceName;
        private PreciseTextBox I3EditServiceName;
        private PreciseButton BtnOpenCredentialsWizard;
        private System.Windows.Forms.Panel panelDetect;
        private PreciseButton BtnAdvanced;
        private PreciseLabel label4;
        
        /// <summary>
        /// Recomputed by setDefaultDetection as "server text equals FwServerName"; it is true when
        /// the default server is in use.
        /// </summary>
        private bool defaultDetection = false;
        /// <summary>
        /// Reset to false before the credentials dialog opens; nothing in this class sets it to
        /// true, and if it reads true after the dialog closes, the server name is not added to the
        /// combo.
        /// </summary>
        public bool openedInEditMode = false;
        /// <summary>
        /// Set by FillComboInstance before it calls discovery, so it stays true even if that call
        /// fails; it selects the SetParameters path in GetOracleInstanceDetails.
        /// </summary>
        private bool performDetection = false;
        /// <summary>
        /// Set by FillComboInstanceDetect; when both flags are true, GetOracleInstanceDetails takes
        /// the credentials from the stored XML.
        /// </summary>
        private bool performDetectionFromWizard = false;

        private System.ComponentModel.IContainer components = null;

        public StepOracle( APM_BaseWizard myWizard )
            : base( myWizard )
        {
            // Controls must exist before TranslateControls walks this.Controls, so this call comes
            // first.
            InitializeComponent();

            // Text that appears on LeftBar for this step
            this.StepTitle = Wizard.Text;

            //Methods that gets all resource of a certain properties file, and replaces the text of the current control with the requested resource.
            clsResource.TranslateControls(this.Controls);
            // Overrides the designer's '\0' so the password field is masked.
            this.I3EditPass.PasswordChar = '*';
            // Both responses start as empty documents; a failed discovery later replaces
            // ResponseDiscoverInstances with null.
            this.ResponseDiscoverInstances = new XmlDocument();
            this.ResponseDiscoverInstanceDetails = new XmlDocument();
            // The pattern accepts whole numbers from 1 to 65535 with no leading zero, matching the
            // field's MaxLength of 5.
            this.I3EditPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");

            // Every control registered here must pass Validate() before the step can move on.
            m_validation = new PreciseValidation();

            m_validation.SetControl( this.I3EditUser );
            m_validation.SetControl( this.I3EditServiceName );
            m_validation.SetControl( this.I3EditPort );
            m_validation.SetControl( this.I3EditPass );
            m_validation.SetControl( this.I3ComboServer );
            m_validation.SetControl( this.I3ComboSid );

        }

        /// <summary>
        /// Fires when a listed server is chosen; all detection work is in handleServerDetection.
        /// </summary>
        private void I3ComboServer_SelectedIndexChanged( object sender, EventArgs e )
        {
            this.handleServerDetection();
        }

        /// <summary>
        /// Resets both detection flags and clears the SID list and the schema step's directory,
        /// then, if a server is selected, discovers its instances. Example: selecting FwServerName
        /// in an automatic install disables the detect panel, unless stored credentials for that
        /// name re-enable it, and then calls GetInstance. Any other listed name goes to
        /// FillComboInstanceDetect.
        /// </summary>
        private void handleServerDetection()
        {
            defaultDetection = false;
            setDefaultDetection();
            performDetection = false;
            performDetectionFromWizard = false;
            clearSteps();
            if (this.I3ComboServer.SelectedIndex != -1)
            {
                if (!this.I3ComboServer.Items.Contains(this.I3ComboServer.Text))
                {
                    this.I3ComboSid.Items.Clear();
                }

                // In automatic installs, setDefaultDetection recomputes the panel state from the
                // current server text.
                if (!InstallParameters.InstallationIsManual)
                {
                    defaultDetection = true;
                    setDefaultDetection();
                }

                // Stored credentials for this server re-enable only the panel, even for the
                // default server; the credentials button keeps the state that setDefaultDetection
                // gave it.
                bool cr = chcekIfHaveCredentialsToServer(this.I3ComboServer.Text);
                if (cr == true)
                {
                    this.panelDetect.Enabled = true;
                    if (this.I3ComboServer.Text.Trim() == "")
                        this.panelDetect.Enabled = false;
                }

                // Progress stays on around both discovery paths; each path also toggles it itself,
                // so the indicator may turn off before this method finishes.
                this.DisplayCommunicationInProgress(true);
                //Fill combo instance
                if (this.I3ComboServer.Text == InstallParameters.FwServerName)
                {
                    this.GetInstance();
                }
                else
                {
                    FillComboInstanceDetect();
                }
                this.DisplayCommunicationInProgress(false);
            }
        }

        private void BtnOpenCredentialsWizard_Click(object sender, EventArgs e)
        {
            // Opens the credentials dialog and, on OK, runs discovery for the entered server.
            this.GetCredentialsForDetection();
        }

        private void I3ComboServer_TextChanged(object sender, EventArgs e)
        {
            // Recomputed on every text change, so typing a non-default, non-blank name enables the
            // detect panel and its button.
            defaultDetection = false;
            setDefaultDetection();
        }


        private void I3ChkBoxRac_CheckedChanged( object sender, EventArgs e )
        {
            // The service name is editable only while RAC is checked; SaveDataStep also stores it
            // only in that case.
            this.I3EditServiceName.Enabled = this.I3ChkBoxRac.Checked;
            this.lblServiceName.Enabled = this.I3ChkBoxRac.Checked;
        }

        private void I3ComboSid_QueryPopUp(object sender, EventArgs e)
        {
            // Runs only for a typed server that was not picked from the list. GetInstance then
            // reaches FillComboInstance, and SetParameters yields a step name only for
            // FwServerName. So a typed name such as "dbhost" clears the SID list without
            // discovering anything.
            if (this.I3ComboServer.SelectedIndex == -1)
            {
                this.I3ComboSid.Items.Clear();
                if (this.I3ComboServer.Text.Trim() != "")
                {
                    this.GetInstance();
                }
            }
        }

        private void StepOracle_ValidateStep( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // Checks the registered controls first, then queries instance details only if nothing
            // has cancelled yet.
            string msg = "";

            if ( !this.m_validation.Validate() )
            {
                e.Cancel = true;
            }

            if ( !e.Cancel )
            {
                try
                {
                    // GetOracleInstanceDetails returns an empty string on every normal path and
                    // signals failure by throwing, so the catch below is what cancels on a
                    // discovery failure.
                    msg = this.GetOracleInstanceDetails();

                    if ( ! msg.Equals( "" ) )
                    {
                        // A non-empty message lets the user choose to continue; answering no keeps
                        // the wizard on this step.
                        bool response = ( ( APM_Wizard )this.Wizard ).ShowYesNoErrorMsg( msg );

                        if ( !response )
                        {
                            e.Cancel = true;
                        }
                    }
                }
                catch ( Exception ex )
                {
                    ( ( APM_Wizard )this.Wizard ).ShowErrorMsg( ex.Message );
                    // Any failure, including the resource message GetOracleInstanceDetails
                    // rethrows, is shown and blocks moving on.
                    e.Cancel = true;
                }
            }
        }

        private void StepOracle_ShowingStep( object sender, ShowStepEventArgs e )
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PMDB_PROPERTIES);
            I3ComboServer.Focus();            
            // A reload rebuilds the form from InstallParameters; a stored port of 0 is shown as an
            // empty field.
            if (ReloadStep)
            {
                ReloadStep = false;
                // On the very first show this runs before the credentials document is created
                // below, so FillComboServer adds nothing unless the property was set beforehand.
                this.FillComboServer();
                I3ComboSid.Text = InstallParameters.InstanceName;
                if (InstallParameters.PwOraclePort != 0)
                {
                    I3EditPort.Text = Convert.ToString(InstallParameters.PwOraclePort);
                }
                else
                {
                    I3EditPort.Text = "";
                }

                I3EditUser.Text = InstallParameters.PwDbaUser;                
                I3EditPass.Text = InstallParameters.PwDbaPassword;               

                I3ChkBoxRac.Checked = InstallParameters.PwOracleRacIsUsed;
                I3EditServiceName.Text = InstallParameters.PwOracleRacService;

                I3EditServiceName.Enabled = I3ChkBoxRac.Checked;
                this.lblServiceName.Enabled = I3ChkBoxRac.Checked;

                // The default server is always offered in the list, but no item is left selected.
                // Unless the user picks one, SaveDataStep therefore disables the schema step's
                // directory button.
                I3ComboServer.Items.Add(InstallParameters.FwServerName);
                I3ComboServer.SelectedIndex = -1;
            }
            try
            {
                // Only the first show creates an empty Root document; later shows keep the rows
                // gathered so far. A failure here is logged and the step still shows.
                if (this.FirstLoadStep)
                {
                    this.FirstLoadStep = false;
                    this.serversCredentialsXmlDoc = new XmlDocument();
                    XmlNode rootNode = serversCredentialsXmlDoc.CreateElement("Root");
                    serversCredentialsXmlDoc.AppendChild(rootNode);
                }
            }
            catch (Exception ex)
            {
                clsLogger.log("Failed initializing credentials xml file: " + ex.Message, clsLogger.LogLevels.Severe, ex);
            }
        }



        private void StepOracle_SaveDataStep( object sender, EventArgs e )
        {
            // Copies the current field values into InstallParameters; the port text is converted
            // to an integer as entered.
            InstallParameters.PwOracleServer = this.I3ComboServer.Text;
            InstallParameters.InstanceName = this.I3ComboSid.Text;
            InstallParameters.PwOraclePort = Convert.ToInt32(this.I3EditPort.Text);
            InstallParameters.PwDbaUser = this.I3EditUser.Text;
            InstallParameters.PwDbaPassword = this.I3EditPass.Text;


            InstallParameters.PwOracleRacIsUsed = this.I3ChkBoxRac.Checked;
            // The RAC service is kept only while RAC is checked; otherwise it is stored as an
            // empty string.
            if (this.I3ChkBoxRac.Checked)
            {
                InstallParameters.PwOracleRacService = this.I3EditServiceName.Text;
            }
            else
            {
                InstallParameters.PwOracleRacService = "";
            }

            // The schema step's directory button is enabled only when the server came from the
            // list (SelectedIndex != -1), not when it was typed.
            StepOracleSchema myStep = ( StepOracleSchema )this.Wizard.GetStep( "StepOracleSchema" );

            //If no listed server is selected then you cant set schema detection
            if (this.I3ComboServer.SelectedIndex == -1)
            {
                myStep.BtnDir.Enabled = false;
            }
            else
            {
                myStep.BtnDir.Enabled = true;
            }
        }

        private void GetInstance()
        {
            // Manual installs never discover instances; the SID list is only emptied.
            if (InstallParameters.InstallationIsManual)
            {
                this.I3ComboSid.Items.Clear();
            }
            else
            {
                if (this.I3ComboServer.Text.Trim() != "")
                {
                    this.FillComboInstance();
                }
            }
        }

        private void FillComboServer()
        {
            // Each Row must have a serverName child, whose text becomes one combo item; a null
            // document adds nothing.
            if (this.serversCredentialsXmlDoc != null)
            {
                XmlNodeList rowList = serversCredentialsXmlDoc.SelectNodes("//Root/Row");
                if (rowList != null)
                {
                    foreach (XmlNode row in rowList)
                    {
                        this.I3ComboServer.Items.Add(row["serverName"].InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Discovers instances only when SetParameters returns a step name, which happens only when
        /// the server text equals FwServerName. On success the rows go to the SID combo; on failure
        /// the exception is logged, the response becomes null and the combo is left unchanged.
        /// </summary>
        private void FillComboInstance()
        {
            string pwHostName = "";
            string pwServerUser = "";
            string pwServerPassword = "";
            OSType osType = OSType.Windows;
            string stepName = "";

            this.DisplayCommunicationInProgress( true );

            this.SetParameters( ref pwHostName, ref osType, ref pwServerUser, ref pwServerPassword, ref stepName );

            if ( stepName != "" )
            {
                // Set before the remote call, so GetOracleInstanceDetails later treats detection
                // as having run even if this call throws.
                performDetection = true;

                try
                {
                    clsLogger.log("In function FillComboInstance StepOracle(" +
                    pwHostName + "," + pwServerUser + ")",
                                        clsLogger.LogLevels.Fine);
                    // Lets pending UI messages run, such as painting the progress display, before
                    // the blocking discovery call.
                    Application.DoEvents();
                    this.ResponseDiscoverInstances = ADInstallerServices.discoverOracleInstances( pwHostName, osType, pwServerUser, pwServerPassword );
                }
                catch ( Exception e )
                {
                    clsLogger.log( "Failed in function FillComboInstance StepOracle(" +
                        pwHostName + "," + pwServerUser + "): " + e.Message, clsLogger.LogLevels.Severe, e );
                    this.ResponseDiscoverInstances = null;
                }

                // Passes the row path and the sid element name to the wizard's FillComboFW
                // together with the SID combo.
                if ( this.ResponseDiscoverInstances != null )
                {
                    ( ( APM_Wizard )( this.Wizard ) ).FillComboFW( ResponseDiscoverInstances, this.I3ComboSid, "//responses/response/sid/detected/rowset/row", NODE_INSTANCE, "" );
                }
            }

            this.DisplayCommunicationInProgress( false );
        }

        private void FillComboInstanceDetect()
        {
            // Only servers already in the list are discovered here; the early return leaves
            // performDetectionFromWizard as the caller left it.
            if (!this.I3ComboServer.Items.Contains(this.I3ComboServer.Text))
                return;

            string pwHostName = "";
            string pwServerUser = "";
            string pwServerPassword = "";
            performDetectionFromWizard = true;
            OSType osType = OSType.Windows;

            this.DisplayCommunicationInProgress( true );

            // For a server without a stored row that is not FwServerName, only the host is filled;
            // user and password stay "" and the OS stays Windows.
            this.SetParametersFromCredentialsWizard(ref pwHostName, ref osType, ref pwServerUser, ref pwServerPassword);

            try
            {
                clsLogger.log("In function FillComboInstanceDetect StepOracle(" +
                    pwHostName + "," + pwServerUser + ")",
                                        clsLogger.LogLevels.Fine);
                Application.DoEvents();
                this.ResponseDiscoverInstances = ADInstallerServices.discoverOracleInstances( pwHostName, osType, pwServerUser, pwServerPassword );
            }
            catch ( Exception e )
            {
                clsLogger.log( "Failed in function FillComboInstanceDetect StepOracle(" +
                    pwHostName + "," + pwServerUser + "): " + e.Message, clsLogger.LogLevels.Severe, e );
                this.ResponseDiscoverInstances = null;
            }

            // A null response means discovery failed and was logged; the SID combo is then left as
            // is.
            if ( this.ResponseDiscoverInstances != null )
            {
                ( ( APM_Wizard )( this.Wizard ) ).FillComboFW( ResponseDiscoverInstances, this.I3ComboSid,
                    "//responses/response/sid/detected/rowset/row", NODE_INSTANCE, "" );
            }

            this.DisplayCommunicationInProgress( false );
        }

        /// <summary>
        /// Chooses the step name by OS alone; only an exact, case-sensitive "UNIX" gives the Unix
        /// step, and every other value gives the Windows step. Callers here use the result only as
        /// a non-empty marker.
        /// </summary>
        private string SetStepNameCredentials( string serverStepName, string os )
        {
            //Choose the credentials step by OS.
            if ( os.Equals( "UNIX" ) )
            {
                return "StepFrameworkUnixTemplate";
            }
            else
                return "StepFrameworkWindows";
        }

        /// <summary>
        /// Fills connection parameters only when the server text equals FwServerName; for any other
        /// host, stepName stays "" and the OS, user and password keep the caller's values. Example
        /// for Windows without current credentials: domain "DOM" and user "inst" give "DOM\inst".
        /// With current credentials, user and password are set to null.
        /// </summary>
        private void SetParameters( ref string pwHostName, ref OSType osType, ref string pwServerUser, ref string pwServerPassword, ref string stepName )
        {
            string os = "";
            stepName = ""; 
            string dominio = "", username = "";

            pwHostName = this.I3ComboServer.Text;
            if ( pwHostName.Equals( InstallParameters.FwServerName ) ) //The default server that was discovered in the beginning of the wizard
            {
                os = InstallParameters.FwServerType; //get the OS
                if ( os.Equals( "UNIX" ) )
                    osType = OSType.Unix;
                else
                    osType = OSType.Windows;

                stepName = this.SetStepNameCredentials( stepName, os );

                //get the username, password and domain of the installation
                if( os.Equals( "UNIX" ) ){
                    pwServerUser = InstallParameters.InstallationUser;
                    pwServerPassword = InstallParameters.InstallationPassword;
                }
                else{//Windows
                    if ( !InstallParameters.InstallationCurrentCredentialsIsUsed ) {
                        username = InstallParameters.InstallationUser;
                        pwServerPassword = InstallParameters.InstallationPassword;
                        dominio = InstallParameters.InstallationDomain;
                        pwServerUser = dominio + "\\" + username; //setting  DOMAIN\USER
                    }
                    else { 
                        pwServerUser = null;
                        pwServerPassword = null;
                    }
                }                
            }           
        }


        /// <summary>
        /// Queries details for the selected instance and pushes the found users and the response
        /// into StepOracleSchema. It returns "" when detection is skipped or succeeds, and throws
        /// an Exception carrying the FWmessage9 resource text on any failure.
        /// </summary>
        private string GetOracleInstanceDetails()
        {
            string pwHostName = "";
            string pwServerUser = "";
            string pwServerPassword = "";
            OSType osType = OSType.Windows;

            string stepName = "";

            // The schema step's clearStep flag is reset to false first; it is set back to true
            // when detection is skipped or any failure occurs.
            string msg = "";
            ((StepOracleSchema)this.Wizard.GetStep("StepOracleSchema")).clearStep =false; 

            // If the combo has something selected   
            if ( ( performDetection || performDetectionFromWizard ) && this.I3EditUser.Enabled )
            {
                // Reached only after a discovery run and while the DBA user field is enabled; the
                // Advanced dialog's manual-schema choice disables that field and so skips this
                // whole block.
                Application.DoEvents();
                this.DisplayCommunicationInProgress( true );
                // Credentials from the stored XML take precedence when both detection flags are
                // set.
                if( performDetectionFromWizard )
                    this.SetParametersFromCredentialsWizard( ref pwHostName, ref osType, ref pwServerUser, ref pwServerPassword );
                else
                    this.SetParameters(ref pwHostName, ref osType, ref pwServerUser, ref pwServerPassword, ref stepName);

                string login = this.I3EditUser.Text;
                string password = this.I3EditPass.Text;
                string pwInstanceName = this.I3ComboSid.Text;
                int listenerPort = 0;
                try
                {
                    if ( !Int32.TryParse( this.I3EditPort.Text.Trim(), out listenerPort ) )
                    {
                        listenerPort = 0;
                    }
                }
                catch ( Exception )
                {
                    listenerPort = 0;
                }

                string pw_Oracle_user = "";

                try
                {
                    StepOracleSchema stepOraclSchema = ( StepOracleSchema )
                        this.Wizard.GetStep( "StepOracleSchema" );

                    PreciseCombo schema_User = stepOraclSchema.I3ComboUser;
                    PreciseCombo schema_Temp = null;
                    PreciseTextBox schema_DataFile = stepOraclSchema.I3EditDir;

                    // Worked cases: detection through install credentials in an automatic install
                    // gives serverSelected false, so the details call runs because stepName is
                    // non-empty. In a manual install it gives true, so the schema step is just
                    // cleared. Detection through the credentials wizard always proceeds.
                    bool serverSelected = true;

                    if ( performDetection )
                    {
                        serverSelected = InstallParameters.InstallationIsManual;
                    }

                    if ( performDetectionFromWizard || ( ( stepName != String.Empty ) && !serverSelected ) )
                    {
                        // Selects the discovered row whose sid child exactly equals the SID text.
                        string xPathsid = "//responses/response/sid/detected/rowset/row[sid='" + this.I3ComboSid.Text + "']";
                        XmlNode nodesid = ( this.ResponseDiscoverInstances != null ) ?
                            this.ResponseDiscoverInstances.SelectSingleNode( xPathsid ) : null;
                        pw_Oracle_user = "";

                        if ( nodesid != null )
                        {
                            if ( nodesid.SelectSingleNode( NODE_ELEMENT ) != null )
                            {
                                pw_Oracle_user = nodesid.SelectSingleNode( NODE_ELEMENT ).InnerText;
                            }
                        }

                        // An empty home directory clears the schema step and returns "" with no
                        // error.
                        if ( pw_Oracle_user != "" )
                        {
                            clsLogger.log( "Calling function GetOracleInstanceDetails: " + pwHostName + 
                                " , " + pwServerUser + " , " + pwInstanceName + " , " + this.I3EditPort.Text + " , " + login,
                                clsLogger.LogLevels.Fine );

                            Application.DoEvents();

                            this.ResponseDiscoverInstanceDetails = ADInstallerServices.discoverOracleInstanceDetails( pwHostName, osType,
                                pwServerUser, pwServerPassword, pw_Oracle_user, pwInstanceName, this.I3EditPort.Text, login, password );

                            if ( this.ResponseDiscoverInstanceDetails != null )
                            {
                                // Only RESPONSE_OK fills the schema step's user combo and hands
                                // over the response; any other state clears the schema step and
                                // throws.
                                clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(
                                    this.ResponseDiscoverInstanceDetails.InnerXml );

                                if ( response == clsProgressRequest.ResponseState.RESPONSE_OK )
                                {
                                    ( ( APM_Wizard )this.Wizard ).FillComboFW(
                                        this.ResponseDiscoverInstanceDetails, schema_User,
                                        "//responses/response/user/detected/rowset/row",
                                        NODE_USER, "" );

                                    ( ( StepOracleSchema )
                                        this.Wizard.GetStep( "StepOracleSchema" ) ).ResponseDiscoverInstanceDetails =
                                        this.ResponseDiscoverInstanceDetails;

                                    msg = "";
                                }
                                else
                                {
                                    this.clearNextStep( schema_User, schema_Temp, schema_DataFile );

                                    msg = clsResource.GetText( new string[] { "FWmessage9" } );
                                    throw new Exception( msg );
                                }
                            }
                            else
                            {
                                this.clearNextStep( schema_User, schema_Temp, schema_DataFile );

                                msg = clsResource.GetText( new string[] { "FWmessage9" } );
                                throw new Exception( msg );
                            }
                        }
                        else
                        {
                            this.clearNextStep( schema_User, schema_Temp, schema_DataFile );

                            msg = "";
                        }
                    }
                    else
                    {
                        this.clearNextStep( schema_User, schema_Temp, schema_DataFile );
                        msg = "";
                    }
                }
                catch ( Exception e )
                {
                    ((StepOracleSchema)this.Wizard.GetStep("StepOracleSchema")).clearStep = true; 
                    // Every failure inside the try ends here and is logged with the original
                    // cause, then rethrown as a new Exception that carries only the FWmessage9
                    // text.
                    clsLogger.log( "Failed in function GetOracleInstanceDetails: " + e.Message, clsLogger.LogLevels.Severe, e );
                    msg = clsResource.GetText( new string[] { "FWmessage9" } );
                    throw new Exception( msg );
                }
                finally
                {
                    // Turns progress off on success and on failure alike.
                    this.DisplayCommunicationInProgress( false );
                }
            }
            else
            {
                ((StepOracleSchema)this.Wizard.GetStep("StepOracleSchema")).clearStep = true; 
                // With detection skipped, the schema step is marked for clearing and no message is
                // returned.
                msg = "";
            }

            clsLogger.log( "Finished function GetOracleInstanceDetails: " + msg, clsLogger.LogLevels.Fine );

            return msg;
        }                

        /// <summary>
        /// Drops the schema step's stored details response and empties its user combo and data-file
        /// text.
        /// </summary>
        private void clearNextStep(PreciseCombo comboUser, PreciseCombo comboTempTS, PreciseTextBox txtDataFile)
        {
            ((StepOracleSchema)this.Wizard.GetStep(
                "StepOracleSchema")).ResponseDiscoverInstanceDetails = null;
            comboUser.Items.Clear();
            txtDataFile.Text = "";
        }

        private void setDefaultDetection()
        {
            // Example: text equal to FwServerName sets defaultDetection true and disables the
            // panel; any other non-blank text enables it; blank text always disables it. The
            // credentials button mirrors the panel.
            defaultDetection = (I3ComboServer.Text == InstallParameters.FwServerName);
            panelDetect.Enabled = (!defaultDetection);

            if (this.I3ComboServer.Text.Trim() == "")
            {
                this.panelDetect.Enabled = false;
            }
            this.BtnOpenCredentialsWizard.Enabled = this.panelDetect.Enabled;

        }

        private DialogResult OpenCredentialsWizard()
        {
            // Opens the credentials dialog modally, centred over the wizard, for the current
            // server text, and returns its result.
            StepCredentials stepCredentials = new StepCredentials(this.Wizard);
            stepCredentials.strSrcFilesPath = Wizard.strSrcFilesPath;
            stepCredentials.ServerName = this.I3ComboServer.Text;
            stepCredentials.StartPosition = FormStartPosition.Manual;
            stepCredentials.Location = Locator.Center(Wizard, stepCredentials);
            stepCredentials.ShowDialog();
            return stepCredentials.DialogResult;
        }


        /// <summary>
        /// get the parameters for the server detection 
        /// </summary>
        private void GetCredentialsForDetection()
        {
            try
            {
                this.DisplayCommunicationInProgress(true);
                // Reset before the dialog opens so a value left over from an earlier call cannot
                // stop the server from being added.
                this.openedInEditMode = false;

                DialogResult res = this.OpenCredentialsWizard();
                this.DisplayCommunicationInProgress(false);
                if (!this.openedInEditMode)
                {
                    if (res == DialogResult.OK)
                    {
                        // A new server name is added only on OK, outside edit mode, and when it is
                        // not already listed; this also lets FillComboInstanceDetect get past its
                        // membership check.
                        if (!I3ComboServer.Items.Contains(I3ComboServer.Text))
                        {
                            I3ComboServer.Items.Add(I3ComboServer.Text);
                        }
                    }
                }
                // Re-applies the server text whatever the dialog returned.
                I3ComboServer.SetComboText(I3ComboServer.Text);

                // On OK, discovery runs for this server, using the credentials row that
                // chcekIfHaveCredentialsToServer must find for it.
                if (res == DialogResult.OK)
                {
                    this.DisplayCommunicationInProgress(true);
                    FillComboInstanceDetect();
                    this.DisplayCommunicationInProgress(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception turns the progress display off, is logged, and is shown to the
                // user as an information message instead of propagating.
                this.DisplayCommunicationInProgress(false);
                clsLogger.log("Failed in function GetCredentialsForDetection StepOracle: " + ex.Message, clsLogger.LogLevels.Severe, ex);
                ((APM_Wizard)this.Wizard).ShowInfoMsg(clsResource.GetText(new string[] { "OracleOpenWizardFailed" }));
            }
        }

        public void SetParametersFromCredentialsWizard(ref string pwHostName, ref OSType osType, ref string pwServerUser, ref string pwServerPassword)
        {
            string os = "";

            pwHostName = I3ComboServer.Text;
            if (!this.chcekIfHaveCredentialsToServer(pwHostName))
            {
                string stepName = "";
                //es el server por defecto, pero no tenemos las credenciales del server por defecto
                //lo hacemos de la forma tradicional
                if (I3ComboServer.Text == InstallParameters.FwServerName)
                {
                    // Falls back to install-time credentials only for the default server; other
                    // servers without a row get only the host.
                    SetParameters(ref pwHostName, ref osType, ref pwServerUser, ref pwServerPassword, ref stepName);
                }
            }
            else
            {
                XmlElement xmlElem = this.serversCredentialsXmlDoc.DocumentElement;
                os = xmlElem.SelectSingleNode("//Root/Row[serverName='" + pwHostName + "']/serverType").InnerText;
                string useCredentials = xmlElem.SelectSingleNode("//Root/Row[serverName='" + pwHostName + "']/changeCredentials").InnerText;
                string user = xmlElem.SelectSingleNode("//Root/Row[serverName='" + pwHostName + "']/user").InnerText;
                string pass = xmlElem.SelectSingleNode("//Root/Row[serverName='" + pwHostName + "']/password").InnerText;
                string domain = xmlElem.SelectSingleNode("//Root/Row[serverName='" + pwHostName + "']/domain").InnerText;
                if (os.Equals("Windows"))
                {
                    osType = OSType.Windows;
                    if (useCredentials.Equals("True"))
                    {
                        pwServerUser = domain + "\\" + user; //setting  DOMAIN\USER
                        pwServerPassword = pass;
                    }
                    else
                    {
                        pwServerUser = null;
                        pwServerPassword = null;
                    }
                }
                else
                {
                    osType = OSType.Unix;
                    pwServerUser = user;
                    pwServerPassword = pass;
                }
            }
        }

        void clearSteps()
        {
            // Empties the SID list and text, marks the schema step for clearing, and blanks its
            // directory field, so nothing from a previous server carries over.
            I3ComboSid.Items.Clear();
            I3ComboSid.Text = "";

            ((StepOracleSchema)this.Wizard.GetStep(
                "StepOracleSchema")).clearStep = true;

            StepOracleSchema myStep = (StepOracleSchema)this.Wizard.GetStep(
                "StepOracleSchema");
            PreciseTextBox BaseDirectory = myStep.I3EditDir;
            BaseDirectory.Text = "";
        }

        private bool chcekIfHaveCredentialsToServer(string ServerName)
        {
            // Needs serversCredentialsXmlDoc to exist, which it does after the first show or after
            // the property is set; the name match is exact and case-sensitive.
            XmlElement xmlElem = this.serversCredentialsXmlDoc.DocumentElement;
            XmlNode node = xmlElem.SelectSingleNode("//Root/Row[serverName='" + ServerName + "']");

            if (node != null)
                return true;
            else
                return false;
        }

        [System.ComponentModel.Category("Wizard Step")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Gets/Sets the servers credentials xml")]
        [System.ComponentModel.DefaultValue("")]
        public System.Xml.XmlDocument ServersCredentialsXmlDoc
        {
            get
            {
                return this.serversCredentialsXmlDoc;
            }
            set
            {
                this.serversCredentialsXmlDoc = value;
            }
        }

        /// <summary>
        /// Gives outside code access to the flag that selects the stored-credentials path in
        /// GetOracleInstanceDetails.
        /// </summary>
        public bool PerformDetectionFromWizard
        {
            get
            {
                return this.performDetectionFromWizard;
            }
            set
            {
                this.performDetectionFromWizard = value;
            }
        }

        /// <summary>
        /// Opens the advanced schema dialog. If the user selects the manual schema configuration option, disables the login dependencies. Otherwise, re-enables them.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdvanced_Click(object sender, EventArgs e)
        {
            // On OK, a checked manual-schema box disables the DBA user and password fields, which
            // makes GetOracleInstanceDetails skip detection; unchecked re-enables them. Cancel
            // changes nothing, and the form is disposed in both cases.
            FrmPwAdvancedOracle_manualSchema frmPwAdvancedOracle_manualSchema = new FrmPwAdvancedOracle_manualSchema(this.Wizard);
            frmPwAdvancedOracle_manualSchema.StartPosition = FormStartPosition.Manual;
            frmPwAdvancedOracle_manualSchema.Location = Locator.Center(Wizard, frmPwAdvancedOracle_manualSchema);
            frmPwAdvancedOracle_manualSchema.ShowDialog();

            if(frmPwAdvancedOracle_manualSchema.DialogResult == DialogResult.OK)
            {
                this.setManualSchemaDependants(!frmPwAdvancedOracle_manualSchema.chkManualSchema.Checked);
            }
            frmPwAdvancedOracle_manualSchema.Dispose();            
        }

        /// <summary>
        /// enables dependencies to schema name from advanced wizard.
        /// </summary>
        /// <param name="enable"></param>
        private void setManualSchemaDependants(bool enable)
        {
            // The user and password edits and label1 are toggled together; their caption labels
            // keep their state.
            I3EditUser.Enabled = enable;
            I3EditPass.Enabled = enable;
            label1.Enabled = enable;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; InitializeComponent never creates
            // it, so it stays null unless set elsewhere.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires the handlers: server TextChanged and
        /// SelectedIndexChanged, the SID DropDown to I3ComboSid_QueryPopUp, the RAC checkbox, both
        /// buttons, and the step's SaveDataStep, ValidateStep and ShowingStep events. The detect
        /// panel, service label and service edit start disabled, and the step links to
        /// StepOracleSchema as next and StepPWSelection as previous.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOracle));
            this.LblPort = new PreciseLabel();
            this.LblPass = new PreciseLabel();
            this.label1 = new PreciseLabel();
            this.label2 = new PreciseLabel();
            this.label3 = new PreciseLabel();
            this.LblUser = new PreciseLabel();
            this.lblServiceName = new PreciseLabel();
            this.I3EditServiceName = new PreciseTextBox();
            this.I3ChkBoxRac = new PreciseCheckbox();
            this.I3EditUser = new PreciseTextBox();
            this.I3ComboSid = new PreciseCombo();
            this.I3ComboServer = new PreciseCombo();
            this.I3EditPass = new PreciseTextBox();
            this.I3EditPort = new PreciseTextBox();
            this.BtnOpenCredentialsWizard = new PreciseButton();
            this.panelDetect = new System.Windows.Forms.Panel();
            this.label4 = new PreciseLabel();
            this.BtnAdvanced = new PreciseButton();
            this.panelDetect.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
            this.LblTextDesc.Text = "~OracleTitle";
            // 
            // LblPort
            // 
            this.LblPort.BackColor = System.Drawing.Color.Transparent;
            this.LblPort.DrawBorder = false;
            this.LblPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPort.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPort.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblPort.Location = new System.Drawing.Point(19, 143);
            this.LblPort.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.LblPort.Name = "LblPort";
            this.LblPort.ShowFocus = true;
            this.LblPort.Size = new System.Drawing.Size(255, 20);
            this.LblPort.TabIndex = 2;
            this.LblPort.TabStop = false;
            this.LblPort.Text = "~707";
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DrawBorder = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblPass.Location = new System.Drawing.Point(19, 280);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(255, 20);
            this.LblPass.TabIndex = 3;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~710";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.label1.Location = new System.Drawing.Point(19, 218);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 18;
            this.label1.TabStop = false;
            this.label1.Text = "~2627";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.label2.Location = new System.Drawing.Point(19, 56);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(255, 20);
            this.label2.TabIndex = 25;
            this.label2.TabStop = false;
            this.label2.Text = "~711";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.label3.Location = new System.Drawing.Point(19, 118);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(255, 20);
            this.label3.TabIndex = 27;
            this.label3.TabStop = false;
            this.label3.Text = "~704";
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DrawBorder = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblUser.Location = new System.Drawing.Point(19, 255);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(255, 20);
            this.LblUser.TabIndex = 32;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~709";
            // 
            // lblServiceName
            // 
            this.lblServiceName.BackColor = System.Drawing.Color.Transparent;
            this.lblServiceName.DrawBorder = false;
            this.lblServiceName.Enabled = false;
            this.lblServiceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblServiceName.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblServiceName.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblServiceName.Location = new System.Drawing.Point(38, 193);
            this.lblServiceName.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.lblServiceName.Name = "lblServiceName";
            this.lblServiceName.ShowFocus = true;
            this.lblServiceName.Size = new System.Drawing.Size(235, 20);
            this.lblServiceName.TabIndex = 37;
            this.lblServiceName.TabStop = false;
            this.lblServiceName.Text = "~OracleService";
            // 
            // I3EditServiceName
            // 
            this.I3EditServiceName.BackColor = System.Drawing.Color.White;
            this.I3EditServiceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditServiceName.DrawBorder = true;
            this.I3EditServiceName.Enabled = false;
            this.I3EditServiceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditServiceName.ForeColor = System.Drawing.Color.White;
            this.I3EditServiceName.Location = new System.Drawing.Point(300, 193);
            this.I3EditServiceName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3EditServiceName.MaxLength = 32767;
            this.I3EditServiceName.Name = "I3EditServiceName";
            this.I3EditServiceName.PasswordChar = '\0';
            this.I3EditServiceName.SelectionLength = 0;
            this.I3EditServiceName.SelectionStart = 0;
            this.I3EditServiceName.Size = new System.Drawing.Size(324, 18);
            this.I3EditServiceName.TabIndex = 5;
            // 
            // I3ChkBoxRac
            // 
            this.I3ChkBoxRac.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3ChkBoxRac.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3ChkBoxRac.Location = new System.Drawing.Point(19, 168);
            this.I3ChkBoxRac.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.I3ChkBoxRac.Name = "I3ChkBoxRac";
            this.I3ChkBoxRac.Size = new System.Drawing.Size(109, 18);
            this.I3ChkBoxRac.TabIndex = 4;
            this.I3ChkBoxRac.Text = "~OracleRac";
            this.I3ChkBoxRac.CheckedChanged += new System.EventHandler(this.I3ChkBoxRac_CheckedChanged);
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(300, 255);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(324, 18);
            this.I3EditUser.TabIndex = 6;
            // 
            // I3ComboSid
            // 
            this.I3ComboSid.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboSid.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboSid.Location = new System.Drawing.Point(300, 118);
            this.I3ComboSid.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3ComboSid.Name = "I3ComboSid";
            this.I3ComboSid.SelectedIndex = -1;
            this.I3ComboSid.Size = new System.Drawing.Size(325, 18);
            this.I3ComboSid.TabIndex = 2;
            this.I3ComboSid.Value = "";
            this.I3ComboSid.DropDown += new System.EventHandler(this.I3ComboSid_QueryPopUp);
            // 
            // I3ComboServer
            // 
            this.I3ComboServer.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboServer.Location = new System.Drawing.Point(300, 56);
            this.I3ComboServer.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3ComboServer.Name = "I3ComboServer";
            this.I3ComboServer.SelectedIndex = -1;
            this.I3ComboServer.Size = new System.Drawing.Size(325, 18);
            this.I3ComboServer.TabIndex = 0;
            this.I3ComboServer.Value = "";
            this.I3ComboServer.TextChanged += new System.EventHandler(this.I3ComboServer_TextChanged);
            this.I3ComboServer.SelectedIndexChanged += new System.EventHandler(this.I3ComboServer_SelectedIndexChanged);
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(300, 280);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(324, 18);
            this.I3EditPass.TabIndex = 7;
            // 
            // I3EditPort
            // 
            this.I3EditPort.BackColor = System.Drawing.Color.White;
            this.I3EditPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPort.DrawBorder = true;
            this.I3EditPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPort.ForeColor = System.Drawing.Color.White;
            this.I3EditPort.Location = new System.Drawing.Point(300, 143);
            this.I3EditPort.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3EditPort.MaxLength = 5;
            this.I3EditPort.Name = "I3EditPort";
            this.I3EditPort.PasswordChar = '\0';
            this.I3EditPort.SelectionLength = 0;
            this.I3EditPort.SelectionStart = 0;
            this.I3EditPort.Size = new System.Drawing.Size(325, 18);
            this.I3EditPort.TabIndex = 3;
            // 
            // BtnOpenCredentialsWizard
            // 
            this.BtnOpenCredentialsWizard.AllowResize = true;
            this.BtnOpenCredentialsWizard.BackColor = System.Drawing.Color.Transparent;
            this.BtnOpenCredentialsWizard.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnOpenCredentialsWizard.BackgroundImage")));
            this.BtnOpenCredentialsWizard.FlatAppearance.BorderSize = 0;
            this.BtnOpenCredentialsWizard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnOpenCredentialsWizard.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnOpenCredentialsWizard.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.BtnOpenCredentialsWizard.Location = new System.Drawing.Point(415, 0);
            this.BtnOpenCredentialsWizard.Margin = new System.Windows.Forms.Padding(0);
            this.BtnOpenCredentialsWizard.Name = "BtnOpenCredentialsWizard";
            this.BtnOpenCredentialsWizard.Size = new System.Drawing.Size(190, 18);
            this.BtnOpenCredentialsWizard.TabIndex = 2;
            this.BtnOpenCredentialsWizard.Text = "~LoginCredentialsBtn";
            this.BtnOpenCredentialsWizard.UseVisualStyleBackColor = false;
            this.BtnOpenCredentialsWizard.Click += new System.EventHandler(this.BtnOpenCredentialsWizard_Click);
            // 
            // panelDetect
            // 
            this.panelDetect.Controls.Add(this.label4);
            this.panelDetect.Controls.Add(this.BtnOpenCredentialsWizard);
            this.panelDetect.Enabled = false;
            this.panelDetect.Location = new System.Drawing.Point(19, 81);
            this.panelDetect.Margin = new System.Windows.Forms.Padding(0);
            this.panelDetect.Name = "panelDetect";
            this.panelDetect.Size = new System.Drawing.Size(606, 21);
            this.panelDetect.TabIndex = 1;
            this.panelDetect.TabStop = true;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(380, 13);
            this.label4.TabIndex = 28;
            this.label4.TabStop = false;
            this.label4.Text = "~OracleDetectAndVerifyDesc";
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
            this.BtnAdvanced.Location = new System.Drawing.Point(543, 348);
            this.BtnAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 40;
            this.BtnAdvanced.Text = "~Advanced";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(this.BtnAdvanced_Click);
            // 
            // StepOracle
            // 
            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.I3EditServiceName);
            this.Controls.Add(this.lblServiceName);
            this.Controls.Add(this.I3ChkBoxRac);
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.LblUser);
            this.Controls.Add(this.I3ComboSid);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.I3ComboServer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.I3EditPort);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblPort);
            this.Controls.Add(this.panelDetect);
            this.Name = STEP_NAME;
            this.NextStep = "StepOracleSchema";
            this.PreviousStep = "StepPWSelection";
            this.StepDescription = "~SqlTitle";
            this.SaveDataStep += new System.EventHandler(this.StepOracle_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepOracle_ValidateStep);
            this.ShowingStep += new ShowStepEventHandler(this.StepOracle_ShowingStep);
            this.Controls.SetChildIndex(this.panelDetect, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblPort, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.I3EditPort, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.I3ComboServer, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.I3ComboSid, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.Controls.SetChildIndex(this.I3ChkBoxRac, 0);
            this.Controls.SetChildIndex(this.lblServiceName, 0);
            this.Controls.SetChildIndex(this.I3EditServiceName, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);
            this.panelDetect.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
