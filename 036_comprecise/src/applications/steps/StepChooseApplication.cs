/*
 * A wizard step where the user names an application and picks its type, database vendor and proxy
 * alias, then creates or reloads the matching server environment. Each choice sends an
 * asynchronous request on the "in-applications-simple" channel, and the callback fills the next
 * combo: type change leads to GetVendors, whose callback may call GetProxies and DrawCurrentType,
 * and the map callback redraws pnlApplication. Next or Cancel validates the fields and sends
 * create-environment; its callback stores the application id and the selection signature, then
 * either closes the form or loads and moves to the following steps. In edit mode, ActivateStep
 * loads the existing application instead and locks the combos. The stored signature decides
 * whether the server deletes and recreates the environment or reuses it, and a cached request key
 * stops identical map requests from repeating.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

using com.precise.applications.applicationTypes;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared;
using com.precise.applications.map;
using System.Threading;
using com.precise.shared.Shared;
using System;

namespace com.precise.applications.steps
{
    public class StepChooseApplication : BaseApplicationStep
    {
        /// <summary>
        /// Top-left of the map panel; MAP_X also aligns the customize checkbox under the map.
        /// </summary>
        public const int MAP_X = 20;
        public const int MAP_Y = 235;
        /// <summary>
        /// Image key that replaces the whole content of the USER_DEFINED type's map in the type
        /// list.
        /// </summary>
        public const string IMAGE_USER_DEFINED = "application-user-defined";
        /// <summary>
        /// Used both as the request parameter name and as the XML element or attribute name for
        /// proxies.
        /// </summary>
        private const string PROXY_ALIAS = "proxy-alias";
        private const int APPLICATION_TYPE_LIST_HEIGHT = 444;
        /// <summary>
        /// Type name that gets the image preview and forces the customize checkbox on and hidden.
        /// </summary>
        public const string USER_DEFINED = "New";

        /// <summary>
        /// Refreshed from the main form on each ActivateStep; when true, proxies and vendors are
        /// not fetched and the application is loaded from the server.
        /// </summary>
        private bool isEditMode = false;
        /// <summary>
        /// Set by HandleNext and read in CreateEnvironmentCallback to choose between closing the
        /// form and advancing.
        /// </summary>
        private bool m_isClosing = false;
        /// <summary>
        /// Taken from the enabled flag of the server's vendor list, and forced to false after
        /// loading in edit mode; it gates enabling of both the vendor combo and the proxy combo.
        /// </summary>
        private bool m_vendorRequired = true;
        /// <summary>
        /// Empty means no vendor chosen yet, so the first vendor choice does not reset the later
        /// steps.
        /// </summary>
        private string m_currentDbVendor = "";
        /// <summary>
        /// Previous type; a different new type resets the later steps through InitSteps(null).
        /// </summary>
        private string m_currentApplicationType = "";
        /// <summary>
        /// Signature of the environment last created or loaded; while the current selection matches
        /// it, no delete-and-create is asked and the map is drawn as running.
        /// </summary>
        private string m_lastEnvironmentSignature = "";
        /// <summary>
        /// Key of the last get-application-type request, used to skip repeats; cleared in
        /// ActivateStep so the map is fetched again.
        /// </summary>
        private string m_lastGetTypeRequest = "";
        /// <summary>
        /// Guards the compare-and-store of m_lastGetTypeRequest in DrawCurrentType.
        /// </summary>
        private object m_locker = new object();
        /// <summary>
        /// Size of the first proxy list received; a value of 1 hides the proxy combo and its label.
        /// </summary>
        private int m_proxiesCount = 0;
        /// <summary>
        /// Stays -1 until create-environment or load-application returns an id; sent with create
        /// and map requests.
        /// </summary>
        private int m_applicationId = -1;
        /// <summary>
        /// Covers the name box and the three combos; HandleNext sends nothing while it fails.
        /// </summary>
        private PreciseValidation m_validation;
        private System.ComponentModel.IContainer components = null;

        public StepChooseApplication(PreciseMainForm main)
            : base(main, "APPLICATIONS_10003")
        {
            InitializeComponent();

            // Places the map panel at the MAP_X/MAP_Y coordinates, the same spot
            // InitializeComponent uses.
            pnlApplication.Location = new Point(MAP_X, MAP_Y);

            // Each label follows its field's enabled state, so disabling a field also greys its
            // caption.
            cmbApplicationType.EnabledChanged += new System.EventHandler(cmbApplicationType_EnabledChanged);
            cmbDbVendor.EnabledChanged += new System.EventHandler(cmbDbVendor_EnabledChanged);
            cmbProxyAlias.EnabledChanged += new System.EventHandler(cmbProxyAlias_EnabledChanged);
            txtApplicationName.EnabledChanged += new System.EventHandler(txtApplicationName_EnabledChanged);

            txtApplicationName.SetEmptyTextLabelDefault();

            //Should be before setting the SetMaskRegularExpression
            EnableFieldsIfRequired();
            // Allows letters, digits, underscore, hyphen and space, up to 50 characters.
            txtApplicationName.SetMaskRegularExpression("^[A-Za-z0-9_\\- ]{0,50}$");

            setTitleResource("APPLICATIONS_10002");
            setExplanationResource("APPLICATIONS_10003");
            // Back is never offered on this step; btnBack_Click throws if reached.
            setButtonBackEnabled(false);

            m_validation = new PreciseValidation();
            m_validation.SetControl(txtApplicationName);
            m_validation.SetControl(cmbApplicationType.getCombo());
            m_validation.SetControl(cmbDbVendor);
            m_validation.SetControl(cmbProxyAlias);

            // Type selection is what starts the vendor, proxy and map requests.
            cmbApplicationType.OnApplicationTypeChange += new ApplicationTypesCombo.ChangeEventHandler(cmbApplicationType_OnApplicationTypeChange);
            // Stays hidden until a type is chosen; the type change handler shows it for any type
            // but USER_DEFINED.
            chkCustomize.Visible = false;

            SetLabels();
        }

        /// <summary>
        /// enter == next
        /// </summary>
        protected override bool BaseApplicationStep_ProcessCmdKeyEvent(Keys keyData)
        {
            // Returning false reports the key as not handled by this step.
            if (!this.Visible)
            {
                return false;
            } 
            
            if (!(keyData == Keys.Enter))
            {
                return false;
            }

            // Enter while the type dropdown is open is left to the dropdown, so picking a type
            // from the list does not also submit the step.
            if (cmbApplicationType.getCombo().DroppedDown)
            {
                return false;
            }

            // Enter behaves like the Next button.
            HandleNext(false);
            return true;
        }

        private void txtApplicationName_EnabledChanged(object sender, System.EventArgs e)
        {
            this.lblApplicationName.Enabled = txtApplicationName.Enabled;
        }

        private void cmbProxyAlias_EnabledChanged(object sender, System.EventArgs e)
        {
            this.lblProxyAlias.Enabled = cmbProxyAlias.Enabled;
        }

        private void cmbDbVendor_EnabledChanged(object sender, System.EventArgs e)
        {
            this.lblDbVendor.Enabled = cmbDbVendor.Enabled;
        }

        private void cmbApplicationType_EnabledChanged(object sender, System.EventArgs e)
        {
            this.lblApplicationType.Enabled = cmbApplicationType.Enabled;
        }

        private void cmbApplicationType_OnApplicationTypeChange()
        {
            // Old vendor and proxy lists belong to the previous type, so they are emptied before
            // new requests fill them.
            cmbDbVendor.Items.Clear();
            cmbProxyAlias.Enabled = true;
            cmbProxyAlias.Items.Clear();

            string applicationType = cmbApplicationType.SelectedItem;

            if (!isEditMode)
            {
                //db vendor
                GetVendors(applicationType);

                // On the first choice m_currentApplicationType is "", so InitSteps(null) also runs
                // then.
                if (!m_currentApplicationType.Equals(applicationType))
                {
                    ApplicationsForm main = (ApplicationsForm)GetMainForm();
                    main.InitSteps(null);
                }
            }

            //map
            DrawCurrentType();

            // Stored only after DrawCurrentType and the step reset, so the comparison above uses
            // the previous type.
            m_currentApplicationType = applicationType;

            //others
            EnableFieldsIfRequired();

            // A user-defined type always configures its own apptiers, so the choice is forced on
            // and not shown.
            if (applicationType == USER_DEFINED)
            {
                chkCustomize.Checked = true;
                chkCustomize.Visible = false;
            } else
            {
                chkCustomize.Checked = false;
                chkCustomize.Visible = true;
            }

        }

        private void SetLabels()
        {
            lblApplicationName.Text = clsResource.GetRes("APPLICATIONS_10088");
            lblApplicationType.Text = clsResource.GetRes("APPLICATIONS_10089");
            lblDbVendor.Text = clsResource.GetRes("APPLICATIONS_10090");
            lblProxyAlias.Text = clsResource.GetRes("APPLICATIONS_10091");

            chkCustomize.Text = clsResource.GetRes("APPLICATIONS_10087");
        }

        /// <summary>
        /// Type combo is enabled only when a name is typed and ApplicationsForm.HasInstances is
        /// false; the vendor combo also needs a selected type and m_vendorRequired. Example: name
        /// "App1", no instances, no type yet gives type enabled and vendor disabled. Each combo's
        /// Enabled is assigned only when it differs from the computed value.
        /// </summary>
        private void EnableFieldsIfRequired()
        {

            //app type
            bool appTypeEnabled = false;
            //db vendor
            bool dbVendorEnabled = false;


            if (txtApplicationName.Text != "")
            {
                if (!ApplicationsForm.HasInstances)
                {
                   appTypeEnabled = true;

                   if (cmbApplicationType.SelectedItem != null && cmbApplicationType.SelectedItem != "")
                   {
                       if (m_vendorRequired)
                       {
                           dbVendorEnabled = true;
                       }
                   }
                }
            }

            if (appTypeEnabled != cmbApplicationType.Enabled)
            {
                cmbApplicationType.Enabled = appTypeEnabled;
            }

            if (dbVendorEnabled != cmbDbVendor.Enabled)
            {
                cmbDbVendor.Enabled = dbVendorEnabled;
            }
        }

        protected override void btnNext_Click(object sender, System.EventArgs e)
        {
            HandleNext(false);
        }

        protected override void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel still validates and creates the environment; it only sets m_isClosing so the
            // callback closes the form instead of advancing.
            HandleNext(true);
        }

        private void HandleNext(bool close)
        {
            m_isClosing = close;

            if (!m_validation.Validate())
            {
                return;
            }

            CreateEnvironment();
        }

        /// <summary>
        /// Example: type "T", no vendor, alias "A" gives "T||A", because concatenating a null item
        /// adds nothing.
        /// </summary>
        private string GetEnvironmentSignature()
        {
            return cmbApplicationType.SelectedItem + "|"
                 + cmbDbVendor.SelectedItem + "|"
                 + cmbProxyAlias.SelectedItem;//alias
        }

        /// <summary>
        /// Initially the stored signature is "", which never equals a built one (it holds at least
        /// two "|"), so the first create asks for delete-and-create.
        /// </summary>
        private bool isEnvironmentCreateRequired()
        {
            if (m_lastEnvironmentSignature == GetEnvironmentSignature())
            {
                return false;
            } 

            return true;
        }

        /// <summary>
        /// Builds create-environment from the current fields; must-be-empty is true when not
        /// editing, and db-vendor is added only when a vendor is selected.
        /// </summary>
        private void CreateEnvironment()
        {
            Request request = new Request("create-environment");
            
            //load the current one
            request.AddParameter("application-id", m_applicationId);

            //new environment info
            request.AddParameter("application-type", cmbApplicationType.SelectedItem.ToString());
            request.AddParameter("application-name", this.txtApplicationName.Text);
            request.AddParameter("must-be-empty", !isEditMode);

            //delete existing and create a new one
            request.AddParameter("delete-and-create", isEnvironmentCreateRequired());
            request.AddParameter(PROXY_ALIAS, cmbProxyAlias.SelectedItem.ToString());
            if (cmbDbVendor.SelectedItem != null)
            {
                request.AddParameter("db-vendor", cmbDbVendor.SelectedItem.ToString());
            }

            // CreateEnvironmentCallback runs when the server answers.
            GetMainForm().SendRequest("in-applications-simple", request, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(CreateEnvironmentCallback), 
                false, null, true, false, true, clsLogger.LogLevels.Fine);

        }

        public override bool ActivateStep()
        {
            base.ActivateStep();

            // Clearing the cached key makes the next DrawCurrentType send a request even if the
            // fields are unchanged.
            m_lastGetTypeRequest = "";

            isEditMode = ((ApplicationsForm)GetMainForm()).isEditMode();

            //always load the proxies only once
            if (cmbProxyAlias.SelectedItem == null && m_proxiesCount == 0)
            {
                GetProxies();
            }

            if (isEditMode)
            {
                // Edit mode takes its values from load-application, so the type list is not
                // fetched.
                LoadApplication();
                return false;
            }

            cmbApplicationType.UpdateClickEventForAll();

            GetApplicationsTypes();

            // Edit mode has already returned here, so only an unchanged signature causes this
            // redraw, shown as a running environment.
            if (isEditMode || !isEnvironmentCreateRequired()) //!= to force reload
            {
                //just preview
                DrawCurrentType();
            }

            return false;
        }

        private void LoadApplication()
        {
            ApplicationsForm main = (ApplicationsForm)GetMainForm();
            // The main form's environment id becomes the application id used by later requests.
            m_applicationId = Convert.ToInt32(main.getEnvironmentId());

            Request request = new Request("load-application");
            request.AddParameter("application-id", m_applicationId);

            GetMainForm().SendRequest("in-applications-simple", request, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(LoadApplicationCallback), 
                true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void LoadApplicationCallback(XmlDocument response)
        {

            //
            // APPLICATION
            //
            XmlNode xmlApp = response.SelectSingleNode("//application");
            // Name is read with GetAttributeMandatory before the title is built from it.
            txtApplicationName.Text = XmlUtility.GetAttributeMandatory(xmlApp, "application-name");

            //set title
            SetTitle();

            ApptiersMap appTiersMap = new ApptiersMap(xmlApp, false, false);

            // The loaded type is added as the only known entry and selected, so the map and
            // getApplicationType reflect it.
            cmbApplicationType.AddType(appTiersMap.getName(), appTiersMap);
            cmbApplicationType.SetComboText(appTiersMap.getName());
            cmbApplicationType.CloseMe();
            m_currentApplicationType = appTiersMap.getName();

            //
            // STEPS
            //
            ApplicationsForm main = (ApplicationsForm)GetMainForm();

            //must be before leftbar set current
            main.InitSteps(response);
            // Must follow InitSteps, as the left bar steps are rebuilt there.
            main.LeftBarStepSetCurrent(clsResource.GetRes("APPLICATIONSSTEP_10017"));

            //
            // MAP
            //
            DrawCurrentType();

            //
            // DB VENDOR
            //
            string vendorName = XmlUtility.GetAttribute(xmlApp, "db-vendor");
            // Vendor is optional; when the attribute is missing the vendor combo keeps its
            // content.
            if (vendorName != null)
            {
                cmbDbVendor.Items.Clear();
                cmbDbVendor.Items.Add(vendorName);
                cmbDbVendor.SelectedIndex = 0;
            }

            //
            // PROXY ALIAS
            //
            string proxyAlias = XmlUtility.GetAttributeMandatory(xmlApp, PROXY_ALIAS);
            // Proxy alias is mandatory; the combo holds just that one alias.
            cmbProxyAlias.Items.Clear();
            cmbProxyAlias.Items.Add(proxyAlias);
            cmbProxyAlias.SelectedIndex = 0;

            //in case not done yet (one proxy)
            if (m_proxiesCount == 0)
            {
                m_proxiesCount = cmbProxyAlias.Items.Count;
            }

            if (m_proxiesCount == 1)
            {
                cmbProxyAlias.Visible = false;
                lblProxyAlias.Visible = false;
            } else
            {
                cmbProxyAlias.Visible = true;
                lblProxyAlias.Visible = true;
            }

            //disable elements
            disableComponents();
            // Marks the vendor as not required, so EnableFieldsIfRequired keeps the vendor combo
            // disabled afterward.
            m_vendorRequired = false;

            // Recording the loaded selection means a Next without changes reuses the environment
            // instead of recreating it.
            m_lastEnvironmentSignature = GetEnvironmentSignature();
        }

        /// <summary>
        /// first call
        /// </summary>
        private void GetApplicationsTypes()
        {
            Request request = new Request("get-applications-types");

            GetMainForm().SendRequest("in-applications-simple", request, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(GetApplicationsTypesCallback), 
                true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void GetApplicationsTypesCallback(XmlDocument response)
        {
            // No applications node leaves the type list as it was.
            XmlNode xmlApplications = response.SelectSingleNode("//applications");

            if (xmlApplications == null)
            {
                return;
            }

            XmlNodeList xmlApps = xmlApplications.SelectNodes("application");
            foreach (XmlNode xmlApp in xmlApps)
            {
                ApptiersMap appTiersMap = new ApptiersMap(xmlApp, false, false);

                // For the user-defined type the tier drawing is replaced by a single picture of
                // the map's size.
                if (appTiersMap.getName() == USER_DEFINED)
                {
                    appTiersMap.Controls.Clear();

                    PrecisePicture userPicture = new PrecisePicture();
                    appTiersMap.Controls.Add(userPicture);

                    userPicture.Location = new Point(0, 0);
                    userPicture.Size = appTiersMap.Size;
                    userPicture.Image = ImageManager.GetImage(IMAGE_USER_DEFINED);
                    userPicture.BringToFront();
                }

                cmbApplicationType.AddType(appTiersMap.getName(), appTiersMap);
            }

            //case simple scheme
            if (cmbApplicationType.GetTypes().Count == 1)
            {
                List<string> keys = new List<string>(cmbApplicationType.GetTypes().Keys);
                cmbApplicationType.SetComboText(keys[0]);
                cmbApplicationType.Enabled = false;
                cmbApplicationType.CloseMe();

                GetVendors(cmbApplicationType.SelectedItem.ToString());
            }
        }

        private void DrawCurrentType()
        {
            // An empty selection has no map to draw.
            if (cmbApplicationType.SelectedItem == "")
            {
                return;
            }

            bool reconnectToExistingEnvironment = false;

            // Edit mode, or a selection matching the last created environment, asks the server to
            // reuse the existing environment.
            if (isEditMode)
            {
                reconnectToExistingEnvironment = true;
            }
            else if (!isEnvironmentCreateRequired())
            {
                reconnectToExistingEnvironment = true;
            }

            string request;

            // The key check and its store happen together under the lock, so two calls with the
            // same key send one request.
            Monitor.Enter(m_locker);
            try
            {
                // Example key: type "T", name "App1", vendor "V", reuse true gives
                // "T|App1|V|True"; changing any part sends a new request.
                request = cmbApplicationType.SelectedItem + "|"
                        + txtApplicationName.Text + "|"
                        + cmbDbVendor.Text + "|"
                        + reconnectToExistingEnvironment;
            
                if (request == m_lastGetTypeRequest)
                {
                    return;
                }
            
                m_lastGetTypeRequest = request;
            }
            finally
            {
                Monitor.Exit(m_locker);
            }

            Request rq = new Request("get-application-type");
            rq.AddParameter("application-type", cmbApplicationType.SelectedItem);
            rq.AddParameter("application-name", txtApplicationName.Text);
            rq.AddParameter("application-id", m_applicationId);
            rq.AddParameter("db-vendor", cmbDbVendor.Text);
            rq.AddParameter("use-existing-environment", reconnectToExistingEnvironment);

            GetMainForm().SendRequest("in-applications-simple", rq, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(DrawCurrentTypeCallBack), 
                false, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void DrawCurrentTypeCallBack(XmlDocument response)
        {
            // Computed when the answer arrives, so it reflects the selection at that moment rather
            // than at request time.
            bool running = !isEnvironmentCreateRequired();

            XmlNode xmlType = response.SelectSingleNode("//application");
            ApptiersMap appTierMap = new ApptiersMap(xmlType, true, running);

            // The old map is removed before the new one is added, so the panel holds one map.
            pnlApplication.Controls.Clear();
            pnlApplication.Controls.Add(appTierMap);

            //need to be redrawn
            cmbApplicationType.UpdateClickEventForAll();

            // Tier clicks are wired only on a running environment, since moving to a tier's step
            // needs an environment to exist.
            if (running)
            {
                appTierMap.GetDragAndDrop().ApptierClickEvent += new com.precise.applications.draw.DragAndDrop.ApptierClickDelegate(ApptierClickEvent);
            }
        }

        /// <summary>
        /// A tier click moves the main form to the step named after that tier.
        /// </summary>
        private void ApptierClickEvent(string apptierName)
        {
            //load the current one
            ApplicationsForm main = (ApplicationsForm)GetMainForm();

            //go fully
            main.MoveToStep(apptierName, false, true, false);
        }

        private void GetVendors(string applicationType)
        {
            Request request = new Request("get-database-vendor");

            // Sends the type selected in the combo at the time of the call.
            request.AddParameter("application-type", cmbApplicationType.SelectedItem.ToString());

            GetMainForm().SendRequest("in-applications-simple", request, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(GetVendorsCallback), 
                true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void GetVendorsCallback(XmlDocument response)
        {
            cmbDbVendor.Enabled = true;

            //
            // VENDORS
            //
            string parent = "db-vendors";

            // Fills the vendor list from the "db-vendors" children.
            cmbDbVendor.FillFromXmlSpecific(response, parent, "db-vendor");

            //this will cascade the proxies
            m_vendorRequired = Convert.ToBoolean(PreciseCombo.GetEnabled(response, parent));

            bool refresh = false;

            // Proxies are fetched here when no vendor is required or exactly one exists; otherwise
            // they wait for the user's vendor choice.
            if (!m_vendorRequired)
            {
                refresh = true;
            }

            bool skip = false;

            //select the first one
            if (cmbDbVendor.Items.Count == 1)
            {
                refresh = true;
                skip = true;

                cmbDbVendor.SelectedIndex = 0;

                m_currentDbVendor = cmbDbVendor.SelectedItem.ToString();
            }


            if (refresh)
            {
                GetProxies();

                if (!skip)
                {
                    DrawCurrentType();
                }
            }

            //needed or no needed, whatever the dbvendor requirement
            EnableFieldsIfRequired();
        }


        /// <summary>
        /// the dbvendor was chosen
        /// all fields available
        /// </summary>
        private void cmbDbVendor_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The vendor combo is the only sender wired to this handler.
            PreciseCombo source = (PreciseCombo)sender;

            string vendor = (string)source.SelectedItem;

            //map
            DrawCurrentType();

            //clear the proxy and refresh
            GetProxies();

            // Later steps are reset only when a previously chosen vendor changes; the first choice
            // leaves them.
            if (m_currentDbVendor != "" && !vendor.Equals(m_currentDbVendor))
            {
                m_currentDbVendor = cmbDbVendor.SelectedItem.ToString();
                ApplicationsForm main = (ApplicationsForm)GetMainForm();
                main.InitSteps(null);
            }

            m_currentDbVendor = cmbDbVendor.SelectedItem.ToString();

            //needed or no needed, whatever the dbvendor requirement
            EnableFieldsIfRequired();
        }

        private void GetProxies()
        {
            // In edit mode the proxy comes from the loaded application.
            if (isEditMode)
            {
                return;
            }

            Request request = new Request("get-proxies");

            // Without a selected vendor the request is sent unfiltered.
            if (cmbDbVendor.SelectedItem != null)
            {
                //use it if provided
                request.AddParameter("db-vendor", cmbDbVendor.SelectedItem.ToString());
            }

            GetMainForm().SendRequest("in-applications-simple", request, new com.precise.shared.BaseControls.CommunicationResponseHandler.DelegateHandlerValidReponse(GetProxiesCallback), 
                true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void GetProxiesCallback(XmlDocument response)
        {
            cmbProxyAlias.FillFromXmlSpecific(response, "proxies", PROXY_ALIAS);

            // Only the first list received sets the count; later, smaller filtered lists do not
            // change it.
            if (m_proxiesCount == 0)
            {
                m_proxiesCount = cmbProxyAlias.Items.Count;
            }

            // A single alias is selected automatically; if only one proxy exists at all the field
            // is hidden, otherwise it is shown but locked to that alias.
            if (cmbProxyAlias.Items.Count == 1)
            {
                //select the first one
                cmbProxyAlias.SelectedItem = cmbProxyAlias.Items.getValueByIndex(0);

                if(m_proxiesCount == 1)
                {
                    cmbProxyAlias.Visible = false;
                    lblProxyAlias.Visible = false;
                }
                else
                {
                    cmbProxyAlias.Visible = true;
                    cmbProxyAlias.Enabled = false;
                    lblProxyAlias.Visible = true;
                }
            }
            else
            {
                //vendor enabled?
                if (cmbDbVendor.SelectedItem != null || !m_vendorRequired)
                {
                    cmbProxyAlias.Enabled = true;
                }
                else
                {
                    cmbProxyAlias.Enabled = false;
                }

                cmbProxyAlias.Visible = true;
                lblProxyAlias.Visible = true;
            }
        }

        protected override void btnBack_Click(object sender, System.EventArgs e)
        {
            // Back is disabled in the constructor, so this is not expected to run.
            throw new Exception("back not supported");
        }

        private void CreateEnvironmentCallback(XmlDocument response)
        {
            XmlNode xmlApp = response.SelectSingleNode("//application");

            // Stored so later create and map requests refer to this application.
            m_applicationId = XmlUtility.GetAttributeMandatoryAsInt(xmlApp, "application-id");

            // Saved before closing or advancing, so returning to this step compares against the
            // environment just created.
            m_lastEnvironmentSignature = GetEnvironmentSignature();

            //creation or load done
            if (m_isClosing)
            {
                GetMainForm().NiceClose();
                return;
            }

            //title
            SetTitle();

            //load the next steps
            ApplicationsForm main = (ApplicationsForm)GetMainForm();

            // InitSteps builds the following steps from the response before moving to the next
            // one.
            main.InitSteps(response);
            main.MoveStepNext();
        }

        private void SetTitle()
        {
            ApplicationsForm main = (ApplicationsForm)GetMainForm();
            // Title is the resource text followed by the application name.
            main.Text = clsResource.GetRes("APPLICATIONS_10002") + " " + txtApplicationName.Text;
        }

        /// <summary>
        /// all fields are greys
        /// </summary>
        public void disableComponents()
        {
            // Used after loading in edit mode; the name box stays editable.
            cmbApplicationType.Enabled = false;
            cmbDbVendor.Enabled = false;
            cmbProxyAlias.Enabled = false;
        }

        public string getApplicationType()
        {
            // Reads the selected type directly, so a type must be selected.
            return cmbApplicationType.SelectedItem.ToString();
        }

        public string getApplicationName()
        {
            return txtApplicationName.Text;
        }

        private void txtApplicationName_TextChanged(object sender, System.EventArgs e)
        {
            EnableFieldsIfRequired();
        }

        public bool isShowCustomApptier()
        {
            // True for a user-defined type, where the checkbox is forced on and hidden.
            return chkCustomize.Checked;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components before the base control's disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the name box, the three combos with their labels, the map panel and the
        /// customize checkbox.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtApplicationName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblApplicationName = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbApplicationType = new com.precise.applications.applicationTypes.ApplicationTypesCombo();
            this.lblApplicationType = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbDbVendor = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblDbVendor = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbProxyAlias = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblProxyAlias = new com.precise.shared.BaseControls.PreciseLabel();
            this.pnlApplication = new com.precise.shared.BaseControls.PrecisePanel();
            this.chkCustomize = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.SuspendLayout();
            // 
            // txtApplicationName
            // 
            this.txtApplicationName.BackColor = System.Drawing.Color.White;
            this.txtApplicationName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtApplicationName.DoGotFocus = false;
            this.txtApplicationName.DrawBorder = true;
            this.txtApplicationName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtApplicationName.ForeColor = System.Drawing.Color.White;
            this.txtApplicationName.Location = new System.Drawing.Point(128, 102);
            this.txtApplicationName.MaxLength = 32767;
            this.txtApplicationName.Name = "txtApplicationName";
            this.txtApplicationName.PasswordChar = '\0';
            this.txtApplicationName.SelectionLength = 0;
            this.txtApplicationName.SelectionStart = 0;
            this.txtApplicationName.Size = new System.Drawing.Size(161, 18);
            this.txtApplicationName.TabIndex = 8;
            this.txtApplicationName.TextChanged += new System.EventHandler(this.txtApplicationName_TextChanged);
            // 
            // lblApplicationName
            // 
            this.lblApplicationName.AutoSize = true;
            this.lblApplicationName.DoGotFocus = false;
            this.lblApplicationName.DrawBorder = false;
            this.lblApplicationName.EnableChangeColor = false;
            this.lblApplicationName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblApplicationName.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblApplicationName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblApplicationName.Location = new System.Drawing.Point(17, 102);
            this.lblApplicationName.Name = "lblApplicationName";
            this.lblApplicationName.ShowFocus = true;
            this.lblApplicationName.Size = new System.Drawing.Size(102, 14);
            this.lblApplicationName.TabIndex = 9;
            this.lblApplicationName.TabStop = false;
            this.lblApplicationName.Text = "application name";
            // 
            // cmbApplicationType
            // 
            this.cmbApplicationType.DoGotFocus = false;
            this.cmbApplicationType.DrawBorder = false;
            this.cmbApplicationType.Location = new System.Drawing.Point(127, 132);
            this.cmbApplicationType.Name = "cmbApplicationType";
            this.cmbApplicationType.Size = new System.Drawing.Size(1000, 500);
            this.cmbApplicationType.TabIndex = 10;
            // 
            // lblApplicationType
            // 
            this.lblApplicationType.AutoSize = true;
            this.lblApplicationType.DoGotFocus = false;
            this.lblApplicationType.DrawBorder = false;
            this.lblApplicationType.EnableChangeColor = false;
            this.lblApplicationType.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblApplicationType.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblApplicationType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblApplicationType.Location = new System.Drawing.Point(17, 136);
            this.lblApplicationType.Name = "lblApplicationType";
            this.lblApplicationType.ShowFocus = true;
            this.lblApplicationType.Size = new System.Drawing.Size(94, 14);
            this.lblApplicationType.TabIndex = 11;
            this.lblApplicationType.TabStop = false;
            this.lblApplicationType.Text = "application type";
            // 
            // cmbDbVendor
            // 
            this.cmbDbVendor.BackColor = System.Drawing.Color.Transparent;
            this.cmbDbVendor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDbVendor.Location = new System.Drawing.Point(128, 164);
            this.cmbDbVendor.Name = "cmbDbVendor";
            this.cmbDbVendor.SelectedIndex = 0;
            this.cmbDbVendor.Size = new System.Drawing.Size(161, 18);
            this.cmbDbVendor.TabIndex = 12;
            this.cmbDbVendor.Value = "";
            this.cmbDbVendor.SelectedIndexChanged += new System.EventHandler(this.cmbDbVendor_SelectedIndexChanged);
            // 
            // lblDbVendor
            // 
            this.lblDbVendor.AutoSize = true;
            this.lblDbVendor.DoGotFocus = false;
            this.lblDbVendor.DrawBorder = false;
            this.lblDbVendor.EnableChangeColor = false;
            this.lblDbVendor.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblDbVendor.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblDbVendor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblDbVendor.Location = new System.Drawing.Point(17, 167);
            this.lblDbVendor.Name = "lblDbVendor";
            this.lblDbVendor.ShowFocus = true;
            this.lblDbVendor.Size = new System.Drawing.Size(102, 14);
            this.lblDbVendor.TabIndex = 13;
            this.lblDbVendor.TabStop = false;
            this.lblDbVendor.Text = "dataBase vendor";
            // 
            // cmbProxyAlias
            // 
            this.cmbProxyAlias.BackColor = System.Drawing.Color.Transparent;
            this.cmbProxyAlias.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProxyAlias.Location = new System.Drawing.Point(128, 198);
            this.cmbProxyAlias.Name = "cmbProxyAlias";
            this.cmbProxyAlias.SelectedIndex = 0;
            this.cmbProxyAlias.Size = new System.Drawing.Size(161, 18);
            this.cmbProxyAlias.TabIndex = 14;
            this.cmbProxyAlias.Value = "";
            // 
            // lblProxyAlias
            // 
            this.lblProxyAlias.AutoSize = true;
            this.lblProxyAlias.DoGotFocus = false;
            this.lblProxyAlias.DrawBorder = false;
            this.lblProxyAlias.EnableChangeColor = false;
            this.lblProxyAlias.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblProxyAlias.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblProxyAlias.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblProxyAlias.Location = new System.Drawing.Point(17, 202);
            this.lblProxyAlias.Name = "lblProxyAlias";
            this.lblProxyAlias.ShowFocus = true;
            this.lblProxyAlias.Size = new System.Drawing.Size(66, 14);
            this.lblProxyAlias.TabIndex = 15;
            this.lblProxyAlias.TabStop = false;
            this.lblProxyAlias.Text = "proxy alias";
            // 
            // pnlApplication
            // 
            this.pnlApplication.DoGotFocus = false;
            this.pnlApplication.DrawBorder = false;
            this.pnlApplication.Location = new System.Drawing.Point(StepChooseApplication.MAP_X, StepChooseApplication.MAP_Y);
            this.pnlApplication.Name = "pnlApplication";
            this.pnlApplication.Size = new System.Drawing.Size(788, 383);
            this.pnlApplication.TabIndex = 16;
            // 
            // chkCustomize
            // 
            this.chkCustomize.AutoSize = true;
            this.chkCustomize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkCustomize.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkCustomize.Location = new System.Drawing.Point(StepChooseApplication.MAP_X, 627);
            this.chkCustomize.Name = "chkCustomize";
            this.chkCustomize.Size = new System.Drawing.Size(233, 19);
            this.chkCustomize.TabIndex = 17;
            this.chkCustomize.Text = "configure apptiers for this environment";
            this.chkCustomize.UseVisualStyleBackColor = true;
            // 
            // StepChooseApplication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkCustomize);
            this.Controls.Add(this.pnlApplication);
            this.Controls.Add(this.lblProxyAlias);
            this.Controls.Add(this.cmbProxyAlias);
            this.Controls.Add(this.lblDbVendor);
            this.Controls.Add(this.cmbDbVendor);
            this.Controls.Add(this.lblApplicationType);
            this.Controls.Add(this.cmbApplicationType);
            this.Controls.Add(this.lblApplicationName);
            this.Controls.Add(this.txtApplicationName);
            this.Name = "StepChooseApplication";
            this.Controls.SetChildIndex(this.txtApplicationName, 0);
            this.Controls.SetChildIndex(this.lblApplicationName, 0);
            this.Controls.SetChildIndex(this.cmbApplicationType, 0);
            this.Controls.SetChildIndex(this.lblApplicationType, 0);
            this.Controls.SetChildIndex(this.cmbDbVendor, 0);
            this.Controls.SetChildIndex(this.lblDbVendor, 0);
            this.Controls.SetChildIndex(this.cmbProxyAlias, 0);
            this.Controls.SetChildIndex(this.lblProxyAlias, 0);
            this.Controls.SetChildIndex(this.pnlApplication, 0);
            this.Controls.SetChildIndex(this.chkCustomize, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Controls created in InitializeComponent; pnlApplication holds the current map.
        /// </summary>
        private PreciseTextBox txtApplicationName;
        private PreciseLabel lblApplicationName;
        private ApplicationTypesCombo cmbApplicationType;
        private PreciseLabel lblApplicationType;
        private PreciseCombo cmbDbVendor;
        private PreciseLabel lblDbVendor;
        private PreciseCombo cmbProxyAlias;
        private PreciseLabel lblProxyAlias;
        private PrecisePanel pnlApplication;
        private PreciseCheckbox chkCustomize;
    }
}
