/*
 * Drives the wizard step that lists the installed instances or clusters of one application tier
 * and lets the user add, adopt, edit, delete, disconnect or move them. Activation calls
 * loadScreen, which asks the server for the environment's tiers. Its callback refreshes the form's
 * steps, reads the tier and application ids, sets up the combo buttons, sets the helper's
 * cluster-view flag and then requests the instance list. Every action opens a modal wizard or
 * dialog, or sends a request, and then calls loadScreen(true) so the table is rebuilt. The
 * selected row's id is kept in m_entityId and the setup session in m_wizardProgressRequest, and
 * asynchronous callbacks later read both, so they must not be overwritten while a request is
 * pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using System.Xml;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.apptierBase;
using com.precise.shared.logger;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using System.Drawing.Drawing2D;
using com.precise.applications.map;
using com.precise.applications.dialogs;
using com.precise.applications.steps.technology;

namespace com.precise.applications.steps
{
    public class StepInstallApplication : BaseApplicationStep
    {
        /// <summary>
        /// Image key for the small tier map bitmap that AddControlsToPanelWithInstances places
        /// above the table.
        /// </summary>
        public const String MAP_APPTIER_SMALL_FULL = "map_apptier_small_full";
		private const string SETUP_PROCESS_PREFIX = "apptier-";
        /// <summary>
        /// Name of a hidden table column. EnableEditDeleteButtons passes its cell to bool.Parse, so
        /// the server must send "True" or "False" (any case), or selecting a row throws.
        /// </summary>
        private const string EDIT_ALLOWED = "EDIT_ALLOWED";
        private const string RECOMMED_ID = "RECOMMED_ID";
        /// <summary>
        /// Hidden column whose boolean cell decides whether the Disconnect entry of the delete
        /// combo is enabled, parsed like EDIT_ALLOWED.
        /// </summary>
        private const string DISCONNECT_ALLOWED = "DISCONNECT_ALLOWED";
        /// <summary>
        /// Length limit used by getTierName. Names shorter than this are shown unchanged, and
        /// longer ones are cut to this many characters plus "...".
        /// </summary>
        private const int MAX_TIER_NAME = 25;
        /// <summary>
        /// Created in AddControlsToPanelWithInstances and null before that, which is why
        /// UpdateLocationAndSize checks it for null during construction.
        /// </summary>
        private PreciseTable m_table;
        private string m_technology;
        private string m_tierName;
        private clsProgressRequest m_wizardProgressRequest;
        /// <summary>
        /// Supplies the per-technology rules (cluster support, add or edit support, table columns,
        /// wizards). Its cluster-view flag is set in loadScreenCallback and read by isClusterMode
        /// and loadInstancesTable.
        /// </summary>
        private AbstractApplicationInstallTechnology m_technologyHelper;
        /// <summary>
        /// Panel with the cluster/instance radio choice. SetVisibleForRelatedControls shows it
        /// instead of m_panelWithInstances when clusters are supported and the table is empty.
        /// </summary>
        private PrecisePanel m_panelClusterOrInstance;
        private PrecisePanel m_panelWithInstances;
        /// <summary>
        /// Bordered message box inside m_panelWithInstances, made visible only when the instance
        /// table has no rows.
        /// </summary>
        private PrecisePanel m_panelEmptyMessage;
        private PreciseRadio m_rdCluster;
        private PreciseRadio m_rdInstance;
        private PreciseButton m_btnAddExisting;
        private PreciseButtonCombo m_btnAddAdopt;
        private PreciseButtonCombo m_btnAdvancedEdit;
        private PreciseButton m_btnEdit;
        private PreciseButtonCombo m_btnDelete;
        private PreciseButton m_btnMove;
        /// <summary>
        /// Both ids come from the get-environment-apptiers reply and stay 0 until the first
        /// loadScreenCallback. The disconnect request and DialogMove use them.
        /// </summary>
        private int m_applicationId;
        private int m_apptierId;
		private const string EDIT_RESOURCE = "Edit";
        private IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets only scaling and the control name. All child panels, tables and buttons are built
        /// in code by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StepInstallApplication));
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "StepInstallApplication";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// The order of construction matters. The panels must exist before the first
        /// UpdateLocationAndSize sizes them, and AddControlsToPanelClusterOrInstance then uses that
        /// panel width for its label. The second UpdateLocationAndSize runs once the table and
        /// buttons exist, so it also sizes the table and places the buttons.
        /// </summary>
        public StepInstallApplication(PreciseMainForm main, ApptierData data)
            : base(main, "ApplicationInstallerStepInstall")
        {           
            this.m_technology = data.Technology;
            this.m_tierName = data.Name;
            InitializeComponent();
            // each time StepInstallApplication created the environment is set
            clsBaseApptierWizard.m_environment = ApplicationsForm.EnvironmentName;
            // The factory picks the helper from the technology code, SDK and tier name of the
            // ApptierData given to the constructor.
            m_technologyHelper = ApplicationInstallTechnologyFactory.GetApplicationInstall(m_technology, data.Sdk, data.Name);
            m_technologyHelper.SetForceInstanceView(data.IsForceInstanceView);
            this.setTitleResource("APPLICATIONS_10002");
            // Technologies that support clusters get an explanation mentioning clusters. The
            // others get the instance-only text.
            if (m_technologyHelper.isClusterSupported())
            {
                this.setExplanationResource("APPLICATIONS_10029");
            }
            else
            {
                this.setExplanationResource("APPLICATIONS_10029Instance");
            }         
            m_panelClusterOrInstance = new PrecisePanel();
            m_panelWithInstances = new PrecisePanel();
            m_panelEmptyMessage = new PrecisePanel();
            UpdateLocationAndSize();
            AddControlsToPanelClusterOrInstance();
            AddControlsToPanelWithInstances();
            AddButtons();
            UpdateLocationAndSize();
            // Runs after m_btnEdit and m_btnMove are added, so their "~" resource texts are among
            // the controls handed to translation. The combo buttons join the step later through
            // addToParent in loadScreenCallback.
            clsResource.TranslateControls(this.Controls);
        }
        private void AddButtons()
        {            
            // Off-screen parking point. Hidden buttons wait here until
            // UpdateInstalledButtonsLocations moves the visible ones into the button row.
            Point p = new Point(2000, 2000);
            m_btnAddAdopt = new PreciseButtonCombo();
            m_btnAddAdopt.Changed += new ChangedEventHandler(btnAddAdopt_Changed);
            // Not added to Controls here. HandleAddAdoptButton adds it only when the helper
            // reports that add is not supported.
            m_btnAddExisting = new PreciseButton();
            m_btnAddExisting.Click+=new EventHandler(btnAddExisting_Click);
            m_btnAddExisting.Text = clsResource.GetTRes("~ADD_EXISTING");
            m_btnAddExisting.AllowResize = true;
            m_btnAddExisting.Width = 90;

            m_btnEdit = new PreciseButton();
            m_btnEdit.Name = "btnEdit";
            m_btnEdit.Size = new Size(81, 21);
            m_btnEdit.Text = "~EDIT";
            m_btnEdit.Click += new System.EventHandler(btnEdit_Click);
            m_btnEdit.Visible = false;
            m_btnEdit.Location = p; 
            this.Controls.Add(m_btnEdit);
            
            // Its items are filled and it is attached to the step in loadScreenCallback on every
            // load.
            m_btnAdvancedEdit = new PreciseButtonCombo();
            m_btnAdvancedEdit.Changed += new ChangedEventHandler(m_btnAdvancedEdit_Changed);
            m_btnAdvancedEdit.Location = p;
            m_btnAdvancedEdit.Visible = false;

            // Its Delete and Disconnect items are rebuilt by SetButtonDeleteDisconnect each time
            // the selection state changes.
            m_btnDelete = new PreciseButtonCombo();
            m_btnDelete.Name = "btnDelete";
            m_btnDelete.Size = new Size(81, 21);
            m_btnDelete.Changed+=new ChangedEventHandler(m_btnDelete_Changed);
            m_btnDelete.Location = p;
            m_btnDelete.Visible = false;
            m_btnMove = new PreciseButton();
            m_btnMove.Name = "btnMove";
            m_btnMove.Text = "~MOVE";
            m_btnMove.Size = new Size(81, 21);
            m_btnMove.Click+=new EventHandler(m_btnMove_Click);
            m_btnMove.Location = p;
            m_btnMove.Visible = false;

            // Of the buttons built here, only m_btnEdit and m_btnMove go straight into Controls.
            this.Controls.Add(m_btnMove); 
        }
        private void m_btnMove_Click(object sender, EventArgs e)
        {
            openMoveInstances();
        }
        /// <summary>
        /// Dispatches on the start of the chosen item's text. The items carry the translated
        /// "~DELETE" and "~DISCONNECT" labels, so an action runs only when the translated text
        /// begins with these English words, and any other value does nothing.
        /// </summary>
        private void m_btnDelete_Changed(object sender, EventArgs e)
        {
            if (m_btnDelete.getValue().StartsWith("Delete"))
            {
                openUninstallInstance();
            }
            else if (m_btnDelete.getValue().StartsWith("Disconnect"))
            {
                DisconnectInstanceFromApplication();
            }
        }
        /// <summary>
        /// Stores the hidden id of the first selected row in m_entityId, reading CLUSTER_ID in
        /// cluster mode and INSTANCE_ID otherwise. Callers need a selected row, because
        /// SelectedRows[0] is indexed directly.
        /// </summary>
        private void getEntityId()
        {
            string entityIdColumn;
            if (isClusterMode())
            {
                entityIdColumn = "CLUSTER_ID";
            }
            else
            {
               entityIdColumn = "INSTANCE_ID";
            }
            m_entityId = m_table.GetCellValue(m_table.SelectedRows[0].Index, entityIdColumn);
        }
        /// <summary>
        /// Shared between getEntityId and the asynchronous callbacks that run after the request is
        /// answered. openInstallInstance resets it to null for a new install.
        /// </summary>
        private string m_entityId = null;
        /// <summary>
        /// Sends the tier id, the selected entity id and the mode to the server. The callback then
        /// reloads the whole screen with refresh so the disconnected row disappears.
        /// </summary>
        private void DisconnectInstanceFromApplication()
        {
            getEntityId();
            Request r = new Request("disconnect-instance");
            r.AddParameter("apptier-id", m_apptierId);
            r.AddParameter("entity-id", m_entityId);
            r.AddParameter("is-cluster", isClusterMode());
            GetMainForm().SendRequest("in-applications-progress", r, DisconnectInstanceCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }
        private void DisconnectInstanceCallback(XmlDocument response)
        {
            loadScreen(true);
        }
        /// <summary>
        /// Both panels get the step's full width and its height minus 98, placed at y = 83. For a
        /// 800x700 step that is 800x602 at (0, 83).
        /// </summary>
        private void UpdateLocationAndSize()
        {
            Size s = new Size(Width, Height - 98);
            Point p = new Point(0, 83);
            m_panelWithInstances.Size = s;
            m_panelClusterOrInstance.Size = s;
            m_panelWithInstances.Location = p;
            m_panelClusterOrInstance.Location = p;

            if (m_table != null)
            {
                // The table fills its panel less 32 px of width and 86 px of height beyond its own
                // offset. Example: panel 800x602 and table at (19, 50) gives 749x466.
                m_table.Size = getSize(m_panelWithInstances, m_table.Location, 32, 86);
                if (m_panelEmptyMessage.Visible)
                {
                    // Keeps the empty-table message centred over the resized table. While it is
                    // hidden its position is left alone.
                    m_panelEmptyMessage.Location = Locator.Center(m_table, m_panelEmptyMessage);
                }
            }
            if (m_btnDelete != null)
            {
                UpdateInstalledButtonsLocations();
            }
        }
        /// <summary>
        /// Lays the action buttons out right to left from the anchor (779, 621). Each visible
        /// button is placed left of the previous one with a gap of 5. Hidden buttons are skipped,
        /// so they leave no hole. The fixed order is delete, move, advanced edit, edit, add/adopt,
        /// add existing.
        /// </summary>
        private void UpdateInstalledButtonsLocations()
        {
            Point p = new Point(779, 621);
            if (m_btnDelete.Visible)
            {
                m_btnDelete.Location = Locator.Left(m_btnDelete, p, 5);
                p = m_btnDelete.Location;
            }
            if (m_btnMove.Visible)
            {
                m_btnMove.Location = Locator.Left(m_btnMove, p, 5);
                p = m_btnMove.Location;
            }
            if (m_btnAdvancedEdit.Visible)
            {
                m_btnAdvancedEdit.Location = Locator.Left(m_btnAdvancedEdit, p, 5);
                 p = m_btnAdvancedEdit.Location;
            }
            if (m_btnEdit.Visible)
            {
                m_btnEdit.Location = Locator.Left(m_btnEdit, p, 5);
                p = m_btnEdit.Location;
            }
            if (m_btnAddAdopt.Visible)
            {
                m_btnAddAdopt.Location = Locator.Left(m_btnAddAdopt, p, 5);
                p = m_btnAddAdopt.Location;
            }
            if (m_btnAddExisting.Visible)
            {
                m_btnAddExisting.Location = Locator.Left(m_btnAddExisting, p, 5);
                p = m_btnAddExisting.Location;
                
            }
        }
        /// <summary>
        /// Each activation of the step reloads the tier and its instances without forcing a server
        /// refresh.
        /// </summary>
        public override bool ActivateStep()
        {
            base.ActivateStep();
            loadScreen(false);
            return false;
        }
        /// <summary>
        /// Builds the instances view: a map image, a caption under it, the single-select instance
        /// table, and the empty-table message panel layered over the table.
        /// </summary>
        private void AddControlsToPanelWithInstances()
        {
            Bitmap b = ImageManager.GetImage(StepInstallApplication.MAP_APPTIER_SMALL_FULL);
            PrecisePicture imgMap = new PrecisePicture();
            m_panelWithInstances.Controls.Add(imgMap);
            imgMap.Location = new Point(19, 17);
            imgMap.Size = b.Size;
            imgMap.Image = b;
            PreciseLabel lblTherAre = new PreciseLabel();
            m_panelWithInstances.Controls.Add(lblTherAre);
            lblTherAre.Location = Locator.RightAndDown(imgMap, 5, 3);
            lblTherAre.Size = new Size(100, 14);
            lblTherAre.Text = clsResource.GetRes("APPLICATIONS_10004");
            lblTherAre.FontType = PreciseLabel.LabelType.SMALLER_BLUE;
            m_table = new PreciseTable(GetMainForm(), "instances");
            m_panelWithInstances.Controls.Add(m_table);
            // A double-click opens the edit flow, a selection change updates the buttons, and a
            // column resize repaints the message panel that lies over the table.
            m_table.CellDoubleClick+=new DataGridViewCellEventHandler(m_tableInstances_CellDoubleClick);
            m_table.RowsSelectionChanged+=new PreciseTable.RowsSelectionChangeHandler(m_tableInstances_RowsSelectionChanged);
            m_table.ColumnWidthChanged += new DataGridViewColumnEventHandler(m_tableInstances_ColumnWidthChanged);
            m_table.Location = Locator.Down(imgMap, 10);
            // With a single selection, SelectedRows[0] in getEntityId and EnableEditDeleteButtons
            // is always the one chosen row.
            m_table.MultiSelect = false;
            // Added after the table in the same panel. loadInstancesCallback calls BringToFront so
            // it draws over the empty table.
            m_panelWithInstances.Controls.Add(m_panelEmptyMessage);            
            m_panelEmptyMessage.Size = new Size(610, 60);            
            m_panelEmptyMessage.Visible = false;
            m_panelEmptyMessage.BackColor = Color.White;
            m_panelEmptyMessage.ColorBorder = Color.FromArgb(70, 105, 152);
            m_panelEmptyMessage.DrawBorder = true;
            string removeInstancesMsgResource;
            string howToInstallResource;
            // Cluster-capable technologies get message texts that mention clusters, the others get
            // the instance-only variants.
            if (m_technologyHelper.isClusterSupported())
            {
                removeInstancesMsgResource = "APPLICATIONS_10102";
                howToInstallResource = "APPLICATIONS_10103";
            }
            else
            {
                removeInstancesMsgResource = "APPLICATIONS_10102Instance";
                howToInstallResource = "APPLICATIONS_10103Instance";
            }
            PreciseLabel lblTierWithNoMaps = new PreciseLabel();
            m_panelEmptyMessage.Controls.Add(lblTierWithNoMaps);
            lblTierWithNoMaps.Location = new Point(5, 5);
            lblTierWithNoMaps.Size = new Size(520, 14);
            lblTierWithNoMaps.FontType = PreciseLabel.LabelType.SMALLER_BLUE;
            lblTierWithNoMaps.Text = clsResource.GetRes(removeInstancesMsgResource);
            PreciseLabel lblHowTo = new PreciseLabel();
            m_panelEmptyMessage.Controls.Add(lblHowTo);
            lblHowTo.Location = Locator.Down(lblTierWithNoMaps, 5);
            lblHowTo.Size = new Size(600, 30);
            UiMessage uimHowTo = new UiMessage(howToInstallResource);
            // The tier name is shortened by getTierName so long names fit the fixed 600 px label.
            uimHowTo.SetParameter("name", getTierName(m_tierName));
            lblHowTo.Text = uimHowTo.getText();
            lblHowTo.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            
        }
        /// <summary>
        /// Example: a 30-character name returns its first 25 characters followed by "...", so 28
        /// characters. A name of exactly 25 characters is also cut, because the test is strictly
        /// less than.
        /// </summary>
        private string getTierName(string apptierName)
        {
            if (apptierName.Length < StepInstallApplication.MAX_TIER_NAME)
            {
                return apptierName;
            }
            string shorten = apptierName.Substring(0, StepInstallApplication.MAX_TIER_NAME) + "...";
            return shorten;
            
        }
        private void m_tableInstances_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // The message panel sits over the grid, so it is repainted after a column resize
            // redraws the area beneath it.
            m_panelEmptyMessage.Refresh();
        }
        private void m_tableInstances_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header. A double-click there must not open an edit for a
            // row.
            if (e.RowIndex == -1)
            {
                return;
            }
            openEditInstance();
        }
        private void m_tableInstances_RowsSelectionChanged(int[] RowsIndex)
        {
            // Buttons are enabled only while a row is selected. Deselecting disables them again.
            EnableEditDeleteButtons(m_table.SelectedRows.Count != 0);
        }

        /// <summary>
        /// True only while m_table.Fill runs. It stops selection events raised by the fill from
        /// touching the buttons, and it makes isClusterMode trust the helper's view flag.
        /// </summary>
        private bool m_isLoading = false;
        /// <summary>
        /// First makes delete, move and edit visible. Then, with a selection, asks a DialogMove
        /// built for the selected entity whether moving is possible, and reads the row's
        /// EDIT_ALLOWED and DISCONNECT_ALLOWED cells, which override the plain enabled value. At
        /// the end it hides everything again if the table is empty.
        /// </summary>
        private void EnableEditDeleteButtons(bool enabled)
        {
            if (m_isLoading)
            {
                return;
            }
            m_btnDelete.Visible = true;
            m_btnMove.Visible = true;
            SetButtonEditVisible(true);
            m_btnDelete.Enabled = enabled;
            if (enabled)
            {                
                getEntityId();
                // m_entityId must be a decimal integer here, or int.Parse throws.
                DialogMove dialogMove = new DialogMove(GetMainForm(), m_applicationId, m_technology, m_apptierId, int.Parse(m_entityId), isClusterMode());
                m_btnMove.Enabled = dialogMove.getIsEnabled();
            }
            else
            {
                m_btnMove.Enabled = enabled;
            }
            SetButtonEditEnabled(enabled);
            // Rebuilds the delete combo with Disconnect disabled. With a selected row, the call
            // below rebuilds it again from the row's DISCONNECT_ALLOWED flag.
            SetButtonDeleteDisconnect(false);

            if (enabled)
            {
                SetButtonEditEnabled(bool.Parse(this.m_table.GetCellValue(this.m_table.SelectedRows[0].Index, StepInstallApplication.EDIT_ALLOWED)));
                SetButtonDeleteDisconnect(bool.Parse(this.m_table.GetCellValue(this.m_table.SelectedRows[0].Index, StepInstallApplication.DISCONNECT_ALLOWED)));
            }
            SetInstancesButtonsVisible();
        }

        /// <summary>
        /// Hides the row actions when there is nothing to act on. With rows present, it leaves the
        /// visibility set by the caller.
        /// </summary>
        private void SetInstancesButtonsVisible()
        {
            int numberOfRows = m_table.Rows.Count;

            if (numberOfRows == 0)
            {
                m_btnDelete.Visible = false;
                m_btnMove.Visible = false;
                SetButtonEditVisible(false);
            }
        }
        private const string ADD_RESOURCE = "80";
        /// <summary>
        /// Clears the combo and re-adds both items each time, so items do not pile up over repeated
        /// calls. Delete is always enabled, and Disconnect is enabled only when the argument is
        /// true.
        /// </summary>
        private void SetButtonDeleteDisconnect(bool disconnetSupported)
        {
            m_btnDelete.clearItems();
            string deleteLabel = clsResource.GetTRes("~DELETE");
            string disconnectLabel = clsResource.GetTRes("~DISCONNECT");          
            m_btnDelete.addItem(deleteLabel, true);
            if (disconnetSupported)
            {                
                m_btnDelete.addItem(disconnectLabel, false);
            }else
            {             
                m_btnDelete.addDisabledItem(disconnectLabel, false);    
            }
        }
        /// <summary>
        /// The advanced-edit combo stands in for the plain edit button only when the helper
        /// supports advanced edit and is in cluster view. SetButtonEditVisible uses the same test,
        /// and the two must agree.
        /// </summary>
        private void SetButtonEditEnabled(bool enabled)
        {
            if (m_technologyHelper.isAdvancedEditSupported() && m_technologyHelper.isViewCluster())
            {
                m_btnAdvancedEdit.SetEnabled(enabled);
            }
            else
            {
                m_btnEdit.Enabled = enabled;
            }
        }
        /// <summary>
        /// Also sets the move button's visibility. In the plain case the edit button shows only if
        /// the helper supports editing at all.
        /// </summary>
        private void SetButtonEditVisible(bool visible)
        {
            if (!visible )
            {
                m_btnAdvancedEdit.Visible = false;
                m_btnEdit.Visible = false;
                m_btnMove.Visible = false;
            }
            else
            {
                m_btnMove.Visible = true;
                if (m_technologyHelper.isAdvancedEditSupported() && m_technologyHelper.isViewCluster())
                {
                    m_btnAdvancedEdit.Visible = true;
                    m_btnEdit.Visible = false;
                }
                else
                {
                    m_btnEdit.Visible = m_technologyHelper.isEditSupported();
                    m_btnAdvancedEdit.Visible = false;
                }
            }
        }
        public string getTechnology()
        {
            return this.m_technology;
        }
        public string getApptierName()
        {
            return this.m_tierName;
        }
        /// <summary>
        /// Columns are rebuilt on every load because the helper's columns depend on cluster view.
        /// The four hidden id and flag columns are declared first, so the row data carries them
        /// without showing them. The helper receives the main form before it builds its columns.
        /// </summary>
        private void initTableColumnsByTechnology()
        {
            m_table.Columns.Clear();
            m_table.SetHiddenColumn("INSTANCE_ID");
            m_table.SetHiddenColumn("CLUSTER_ID");
            m_table.SetHiddenColumn(StepInstallApplication.EDIT_ALLOWED);
            m_table.SetHiddenColumn(StepInstallApplication.DISCONNECT_ALLOWED);
            m_technologyHelper.SetMainForm(GetMainForm());
            m_technologyHelper.setTableColumns(m_table, m_technologyHelper.isViewCluster());
            m_table.ResizeColumns(true);
        }
        /// <summary>
        /// Puts the buttons into their disabled state first so nothing acts on stale rows while the
        /// reply is pending. The is-cluster flag comes from isClusterMode, which reads the radio
        /// choice when that panel is shown. All further work happens in loadScreenCallback.
        /// </summary>
        private void loadScreen(bool refresh)
        {
            EnableEditDeleteButtons(false);
            Request r = new Request("get-environment-apptiers");
            r.AddParameter("apptier-name", m_tierName);
            r.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            r.AddParameter("refresh", refresh);
            r.AddParameter("is-cluster", isClusterMode());
            GetMainForm().SendRequest("in-applications-simple", r, loadScreenCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }
        private void loadScreenCallback(XmlDocument response)
        {

            //Update latest tiers that can be found in the new simple call( having recommendation and return to clusterOrInstance across steps)
            ApplicationsForm form = (ApplicationsForm)GetMainForm();
            // The reply also carries the tier list, so the form rebuilds its steps, re-selects
            // this tier's step and repaints before this step reads the data.
            form.InitSteps(response);
            form.MoveToStep(m_tierName, true, false, false);
            form.paintSteps();

            XmlNode tier = null;
            // Takes the first apptier element whose name attribute equals this step's tier name.
            // If no element matches, tier stays null and the id lookup below throws.
            foreach (XmlNode candidate in response.SelectNodes("//apptier"))
            {
                XmlAttribute nameAttribute = candidate.Attributes["name"];
                if (nameAttribute != null && nameAttribute.Value == m_tierName)
                {
                    tier = candidate;
                    break;
                }
            }
            // Both ids are read with int.Parse, so a missing or non-numeric attribute throws
            // before any button is set up.
            m_apptierId = int.Parse(tier.Attributes.GetNamedItem("id").Value);
            XmlNode application = response.SelectSingleNode("//application");
            m_applicationId = int.Parse(application.Attributes.GetNamedItem("application-id").Value);
            ApptierData data = new ApptierData(tier);
            HandleAddAdoptButton(data);
            m_btnAdvancedEdit.addToParent(this);
            // Cleared before adding, so repeated loads rebuild the Edit and Advanced Edit entries
            // instead of adding to them.
            m_btnAdvancedEdit.clearItems();
            m_btnAdvancedEdit.addItem(clsResource.GetTRes("~EDIT"), true);
            m_btnAdvancedEdit.addItem(clsResource.GetTRes("~EDIT_ADVANCED"), false);
            // The combos get mouse listeners for both panels and for the step itself, since either
            // panel may be the one shown.
            m_btnAddAdopt.initMouseListenersForControl(m_panelWithInstances);
            m_btnAddAdopt.initMouseListenersForControl(m_panelClusterOrInstance);
            m_btnAddAdopt.initMouseListeners(this);
            m_btnAdvancedEdit.initMouseListenersForControl(m_panelWithInstances);
            m_btnAdvancedEdit.initMouseListenersForControl(m_panelClusterOrInstance);
            m_btnAdvancedEdit.initMouseListeners(this);
            m_btnAdvancedEdit.addToParent(this);
            m_btnDelete.initMouseListenersForControl(m_panelWithInstances);
            m_btnDelete.initMouseListenersForControl(m_panelClusterOrInstance);
            m_btnDelete.initMouseListeners(this);
            m_btnDelete.addToParent(this);
            // Must be set before loadInstancesTable, which sends isViewCluster as is-cluster and
            // later uses it to choose the table columns.
            m_technologyHelper.setViewCluster(data.HasCluster);      
            loadInstancesTable(false);
        }
        /// <summary>
        /// Without add support, only the plain Add Existing button is shown and attached. With it,
        /// the combo offers Add plus Add Existing, and Add Existing is a disabled item when the
        /// tier data says adopting is not enabled.
        /// </summary>
        private void HandleAddAdoptButton(ApptierData data)
        {
            m_btnAddExisting.Visible = !m_technologyHelper.isAddSupported();
            m_btnAddAdopt.Visible = m_technologyHelper.isAddSupported();
            if (!m_technologyHelper.isAddSupported())
            {
                this.Controls.Add(m_btnAddExisting);
            }
            else
            {
                m_btnAddAdopt.addToParent(this);
                m_btnAddAdopt.clearItems();
                if (m_technologyHelper.isAddSupported())
                {
                    m_btnAddAdopt.addItem(clsResource.GetTRes("~ADD"),true);
                }
                string addExisting = clsResource.GetTRes("~ADD_EXISTING");
                if (!data.EnableAdopt)
                {                  
                    m_btnAddAdopt.addDisabledItem(addExisting,false);
                }
                else
                {
                    m_btnAddAdopt.addItem(addExisting,false);
                }
            }
        }
        /// <summary>
        /// Builds the chooser shown when the tier has no instances yet: a prompt, a cluster radio
        /// labelled by the helper, an instance radio, and a bordered box explaining how to install.
        /// </summary>
        private void AddControlsToPanelClusterOrInstance()
        {
            UiMessage message = new UiMessage("APPLICATIONS_10028");
            message.SetParameter("name", getTierName(m_tierName));
            PreciseLabel lblSelectClusterOrInstance = new PreciseLabel();
            m_panelClusterOrInstance.Controls.Add(lblSelectClusterOrInstance);
            lblSelectClusterOrInstance.Location = new Point(16, 13);
            lblSelectClusterOrInstance.Text = message.getText();
            // Relies on the panel width set by the first UpdateLocationAndSize call in the
            // constructor.
            lblSelectClusterOrInstance.Width = m_panelClusterOrInstance.Width - 10;
            lblSelectClusterOrInstance.Height = 12;
            lblSelectClusterOrInstance.FontType = PreciseLabel.LabelType.EXPLANATION_SMALL_APPLICATION;


            m_rdCluster = new PreciseRadio();
            m_panelClusterOrInstance.Controls.Add(m_rdCluster);
            m_rdCluster.Location = Locator.Down(lblSelectClusterOrInstance, 9);
            m_rdCluster.Text = m_technologyHelper.GetClusterDescription();
            m_rdInstance = new PreciseRadio();
            m_panelClusterOrInstance.Controls.Add(m_rdInstance);
            m_rdInstance.Location = Locator.Down(m_rdCluster, 3);
            m_rdInstance.Text = clsResource.GetRes("APPLICATIONS_10023");
            m_rdInstance.Checked = false;
            m_rdInstance.Checked = false;
            // Only cluster-capable technologies get a preselected radio, taken from the helper's
            // default. Otherwise neither radio starts checked.
            if (m_technologyHelper.isClusterSupported())
            {
                if (m_technologyHelper.isClusterDefault())
                {
                    m_rdCluster.Checked = true;
                }
                else
                {
                    m_rdInstance.Checked = true;
                }
            }
            
            // Attached after the defaults are set, so checking a radio during construction does
            // not trigger loadScreen.
            m_rdCluster.CheckedChanged += new System.EventHandler(m_rdCluster_CheckedChanged);

            message = new UiMessage("APPLICATIONS_10054");
            message.SetParameter("name", getTierName(m_tierName));
            PrecisePanel panelClusterEmpty = new PrecisePanel();
            panelClusterEmpty.Size = new Size(610, 60);
            panelClusterEmpty.BackColor = Color.White;
            // Centred in the step first, then shifted up by 120 px, because Locator.Down is given
            // a negative offset.
            panelClusterEmpty.Location = Locator.Center(this, panelClusterEmpty);
            panelClusterEmpty.Location = Locator.Down(panelClusterEmpty, -120);
            panelClusterEmpty.ColorBorder = Color.FromArgb(70, 105, 152);
            panelClusterEmpty.DrawBorder = true;
            m_panelClusterOrInstance.Controls.Add(panelClusterEmpty);
            PreciseLabel lblTierWithNoMaps = new PreciseLabel();
            panelClusterEmpty.Controls.Add(lblTierWithNoMaps);
            lblTierWithNoMaps.Location = new Point(5, 5);
            lblTierWithNoMaps.Size = new Size(400, 14);
            lblTierWithNoMaps.FontType = PreciseLabel.LabelType.SMALLER_BLUE;
            lblTierWithNoMaps.Text = clsResource.GetRes("APPLICATIONS_10102Instance");
            PreciseLabel lblHowTo = new PreciseLabel();
            lblHowTo.Location = Locator.Down(lblTierWithNoMaps, 5);
            lblHowTo.Size = new Size(600, 30);
            lblHowTo.Text = message.getText();
            lblHowTo.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            panelClusterEmpty.Controls.Add(lblHowTo); 
        }
        private void m_rdCluster_CheckedChanged(object sender, EventArgs e)
        {
            // Switching between cluster and instance reloads the screen. While the chooser is
            // visible, isClusterMode sends the new radio state.
            loadScreen(false);
        }
        /// <summary>
        /// Swaps the two panels by removing one from Controls and adding the other, and also
        /// setting their Visible flags. The chooser appears only when clusters are supported and
        /// the table came back empty.
        /// </summary>
        private void SetVisibleForRelatedControls()
        {
            int numberOfRows = m_table.Rows.Count;
            SetInstancesButtonsVisible();
            if (m_technologyHelper.isClusterSupported() && numberOfRows == 0)
            {
                this.Controls.Remove(m_panelWithInstances);
                m_panelWithInstances.Visible = false;
                this.Controls.Add(m_panelClusterOrInstance);
                m_panelClusterOrInstance.Visible = true;       
            }
            else
            {               
                this.Controls.Add(m_panelWithInstances);
                m_panelWithInstances.Visible = true;
                this.Controls.Remove(m_panelClusterOrInstance);
                m_panelClusterOrInstance.Visible = false; 
            }
        }
        /// <summary>
        /// Returns the container size less the padding and less the child's offset. Example:
        /// container 800x602, location (19, 50), padding 32 and 86 gives 749x466.
        /// </summary>
        private Size getSize(Control container, Point location, int paddingWidth, int paddingHeight)
        {
            Size size = new Size(container.Size.Width, container.Size.Height);
            size.Width -= paddingWidth;
            size.Width -= location.X;
            size.Height -= paddingHeight;
            size.Height -= location.Y;
            return size;
        }
		
		/// <summary>
		/// Static, so it can be built outside this step. The application argument is sent as
		/// environment-name.
		/// </summary>
		public static Request GetLoadInstancesRequest(bool refresh, string technology, string application, string tier, bool isCluster)
        {
            Request r = new Request("get-instances");
            r.AddParameter("technology-code", technology);
            r.AddParameter("apptier-name", tier);
            r.AddParameter("environment-name", application);
            r.AddParameter("refresh", refresh);
            r.AddParameter("is-cluster", isCluster);
            return r;
        }
        private void loadInstancesTable(bool refresh)
        {
            // Uses the helper's view flag, not the radio, so the table matches the mode that
            // loadScreenCallback just set from the tier data.
            Request r = GetLoadInstancesRequest(refresh, m_technology, ApplicationsForm.EnvironmentName, m_tierName, m_technologyHelper.isViewCluster());
            GetMainForm().SendRequest("in-applications-streaming", r, loadInstancesCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }
        private void loadInstancesCallback(XmlDocument response)
        {
            // The columns are rebuilt before filling, because the reply may be for a different
            // view mode than the previous one.
            initTableColumnsByTechnology();
            m_table.ClearRows();
            // The flag is raised around Fill so selection events raised by the fill do not run
            // EnableEditDeleteButtons before the rows are complete.
            m_isLoading = true;
            m_table.Fill(response, null);
            m_isLoading = false;
            SetVisibleForRelatedControls();

            // Runs after m_isLoading is cleared, so it does take effect: no row is selected after
            // a reload, and the row buttons start disabled.
            EnableEditDeleteButtons(false);
            if (m_table.Rows.Count == 0)
            {
                m_panelEmptyMessage.Visible = true;
                m_panelEmptyMessage.BringToFront();
            }
            else
            {
                m_panelEmptyMessage.Visible = false;
            }
            // The final relayout places the buttons whose visibility changed above and re-centres
            // the empty message.
            UpdateLocationAndSize();           
        }
       
        /// <summary>
        /// True only when the helper supports advanced edit and the combo's current value equals
        /// the translated "~EDIT_ADVANCED" label.
        /// </summary>
        private bool isAdvancedEdit()
        {
            if (m_technologyHelper.isAdvancedEditSupported())
            {
                return m_btnAdvancedEdit.getValue().Equals(clsResource.GetTRes("~EDIT_ADVANCED"));
            }
            return false;

        }
        /// <summary>
        /// Does nothing without a selected row. It clones the main progress requester, points it at
        /// the setup service and starts a session. An instance is edited through a setup EDIT
        /// request. A cluster is first resolved through get-cluster-instance on a further clone
        /// aimed at the cluster service, marked cluster-edit or cluster-advanced-edit. Both paths
        /// end in openWizardCallback.
        /// </summary>
        private void openEditInstance()
        {
            if (this.m_table.SelectedRows.Count == 0)
            {
                return;
            }
            m_wizardProgressRequest = GetMainForm().getProgressRequestor().Clone();
            m_wizardProgressRequest.overrideCloseGui(true);
            m_wizardProgressRequest.setServiceId("in-setup-progress");
			m_wizardProgressRequest.StartSessionSynchronized(GetMainForm());
            getEntityId();
            if (!isClusterMode())
            {
                SetupRequest r = SetupRequest.GetStartInstallerRequest(SetupRequest.SetupMode.EDIT, m_technology);
                r.AddParameter("instance-id", m_entityId);
                GetMainForm().CommunicationInProgress(true);               
                m_wizardProgressRequest.SendProgressRequest(r.GetData(), true, openWizardCallback, null, GetMainForm());
                return;
            }
            Request clusterRequest = new Request("get-cluster-instance");
            clusterRequest.AddParameter("cluster-id", m_entityId);
            clusterRequest.AddParameter("setup-client-machine", System.Environment.MachineName);             
            string clusterMode = "cluster-edit";
            if (isAdvancedEdit())
            {
                clusterMode = "cluster-advanced-edit";
            }
            clusterRequest.AddParameter("cluster-mode", clusterMode);
            // The cluster lookup goes through a separate clone made after the session started.
            // m_wizardProgressRequest keeps the setup service id for the wizard.
            clsProgressRequest copyCall = m_wizardProgressRequest.Clone();
            copyCall.setServiceId("in-cluster-simple");
            GetMainForm().CommunicationInProgress(true);
            copyCall.SendProgressRequest(clusterRequest.GetData(), true, openWizardCallback, null, GetMainForm());
        }
        private void openWizardCallback(string response)
        {
            // The busy state is cleared before the response check, so a failed reply does not
            // leave the form marked busy.
            this.GetMainForm().CommunicationInProgress(false);
            if (!(clsProgressRequest.CheckResponse(response) == clsProgressRequest.ResponseState.RESPONSE_OK))
            {
                return;
            }
             
            string serverUrl = getServerUrl();
            // m_entityId must still hold the row read before the request was sent; for a new
            // install it is null. A cluster's edit opens the wizard of the instance that
            // get-cluster-instance names, as clsAppTierInstaller does.
            XmlDocument reply = new XmlDocument();
            reply.LoadXml(response);
            XmlNode instanceId = reply.SelectSingleNode("//instance-id");
            string entityId = isClusterMode() && instanceId != null ? instanceId.InnerText : m_entityId;
            // The wizard receives m_wizardProgressRequest and its session, along with the mode and
            // the advanced-edit choice in effect when the callback runs.
            BaseAppTierWizard appWizard = m_technologyHelper.getWizard(m_wizardProgressRequest, m_wizardProgressRequest.SessionId, entityId, serverUrl, null, isClusterMode(), isAdvancedEdit());          

            this.openWizardDialog(appWizard);
        }
        /// <summary>
        /// While the chooser panel is shown and no fill is running, the cluster radio decides.
        /// Otherwise the helper's cluster-view flag, set from the tier data, does.
        /// </summary>
        private bool isClusterMode()
        {
            if (!m_isLoading)
            {
                if (m_panelClusterOrInstance.Visible)
                {
                    return m_rdCluster.Checked;
                }
            }
            return m_technologyHelper.isViewCluster();
        }
        private string getServerUrl()
        {
            return GetMainForm().getServerUrl();
        }
        /// <summary>
        /// Shows the wizard as a modal dialog placed over the main form. Only after it closes is
        /// the screen reloaded with refresh, so the table reflects whatever the wizard changed.
        /// </summary>
        private void openWizardDialog(BaseAppTierWizard wizard)
        {
            wizard.setIsMainWizard(false);
            Locator.LocateSubWindow(GetMainForm(), wizard);
            wizard.ShowDialog(GetMainForm());
            loadScreen(true);
        }
        /// <summary>
        /// Clears m_entityId, so openWizardCallback passes null for a new install. The application
        /// type filter is read from the StepChooseApplication step, which the cast requires the
        /// form to return.
        /// </summary>
        private void openInstallInstance()
        {
            m_entityId = null;
            string applicationTypeFilter = ((StepChooseApplication)GetMainForm().GetStep(typeof(StepChooseApplication), "APPLICATIONSSTEP_10017")).getApplicationType();
            SetupRequest r = SetupRequest.GetStartInstallerRequest(SetupRequest.SetupMode.INSTALL, m_technology);            
            r.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            r.AddParameter("apptier-name", m_tierName);
            r.AddParameter("is-cluster", isClusterMode());
            r.AddParameter("application-type-filter", applicationTypeFilter);            
            this.m_wizardProgressRequest = GetMainForm().getProgressRequestor().Clone();
            m_wizardProgressRequest.overrideCloseGui(true);
            m_wizardProgressRequest.setServiceId("in-setup-progress");            
            m_wizardProgressRequest.StartSessionSynchronized(GetMainForm());
            GetMainForm().CommunicationInProgress(true);
            m_wizardProgressRequest.SendProgressRequest(r.GetData(), true, openWizardCallback, null, GetMainForm());
        }
        /// <summary>
        /// Does nothing without a selected row. A cluster opens the uninstall wizard straight away
        /// with historical data assumed supported. An instance first sends a setup UNINSTALL
        /// request on the new session, then continues in uninstallInstanceCallBackFunc.
        /// </summary>
        private void openUninstallInstance()
        {
            if (this.m_table.SelectedRows.Count == 0)
            {
                return;
            }
            m_wizardProgressRequest = GetMainForm().getProgressRequestor().Clone();
            m_wizardProgressRequest.overrideCloseGui(true);
            m_wizardProgressRequest.setServiceId("in-setup-progress");
            m_wizardProgressRequest.StartSessionSynchronized(GetMainForm());
            getEntityId();
            if (isClusterMode())
            {
                openUninstallWizard(m_entityId, true, true);
                return;
            }

            SetupRequest r = SetupRequest.GetStartInstallerRequest(SetupRequest.SetupMode.UNINSTALL, m_technology);
            r.AddParameter("instance-id", m_entityId);
            GetMainForm().CommunicationInProgress(true);
            m_wizardProgressRequest.SendProgressRequest(r.GetData(), true, uninstallInstanceCallBackFunc, null, GetMainForm());
        }
        /// <summary>
        /// On success, it asks the same session whether historical data is supported, and the
        /// answer is handled in getHistoricalDataCallBackFunc.
        /// </summary>
        private void uninstallInstanceCallBackFunc(string strResponse)
        {
            GetMainForm().CommunicationInProgress(false);
            if (!(clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK))
            {
                return;
            }
            SetupRequest req = new SetupRequest("apptier-uninstall");
            req.AddRequiredField("historical-data-supported");
            GetMainForm().CommunicationInProgress(true);
            m_wizardProgressRequest.SendProgressRequest(req.GetData(), true, getHistoricalDataCallBackFunc, null, GetMainForm());
        }
       
        /// <summary>
        /// On a failed reply, it ends the session through ParallelPing with a callback that does
        /// nothing, and no wizard opens. On success, it opens the uninstall wizard for the instance
        /// id stored before the first request, passing the historical-data flag read from the
        /// reply.
        /// </summary>
        private void getHistoricalDataCallBackFunc(string strResponse)
        {
            GetMainForm().CommunicationInProgress(false);
            if (!(clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK))
            {
                ParallelPing p = new ParallelPing(m_wizardProgressRequest, null);
                p.End(callbackParallelEnd);
                return;
            }
            XmlDocument docReponse = new XmlDocument();
            docReponse.LoadXml(strResponse);
            SetupResponse resp = new SetupResponse(strResponse);
            resp.GetSelectedValue("historical-data-supported");
            bool isHistoricalDataSupport = resp.GetSelectedValueAsBool("historical-data-supported");
            this.openUninstallWizard(m_entityId, false, isHistoricalDataSupport);

        }
        private void callbackParallelEnd()
        {
        }
        /// <summary>
        /// Always builds the uninstall wizard class, whatever the technology, sharing the current
        /// setup session.
        /// </summary>
        private void openUninstallWizard(string instanceId, bool isCluster, bool isHistoricalDataSupport)
        {
            BaseAppTierWizard appWizard = new com.precise.apptiers.uninstall.APM_Wizard(m_wizardProgressRequest, m_wizardProgressRequest.SessionId, instanceId, getServerUrl(), null, isCluster, isHistoricalDataSupport);
            this.openWizardDialog(appWizard);

        }
        private void btnAddExisting_Click(object sender, System.EventArgs e)
        {
            openAdoptInstances();
        }
        /// <summary>
        /// The Add entry is recognised by comparing with the translated "~ADD" label, and any other
        /// value is treated as adopt. Before installing, the wizard's static environment,
        /// technology and tier fields are set to this step's values.
        /// </summary>
        private void btnAddAdopt_Changed(object sender, EventArgs e)
        {
            if (m_btnAddAdopt.getValue().Equals(clsResource.GetTRes("~ADD")))
            {
                // each time try to install new instance the environment is set
                clsBaseApptierWizard.m_environment = ApplicationsForm.EnvironmentName;
                clsBaseApptierWizard.m_technolgy = this.m_technology;
                clsBaseApptierWizard.m_tier = this.m_tierName;
                openInstallInstance();
            }
            else
            {
                openAdoptInstances();
            }
        }
        private void m_btnAdvancedEdit_Changed(object sender, EventArgs e)
        {
            openEditInstance();
        }
        /// <summary>
        /// Opens the adopt dialog modally for this tier in the current mode, then reloads with
        /// refresh after it closes.
        /// </summary>
        private void openAdoptInstances()
        {
            DialogAdopt adopt = new com.precise.applications.dialogs.DialogAdopt(GetMainForm(), this.m_tierName, isClusterMode());
            adopt.ShowDialog(GetMainForm());
            loadScreen(true);
        }
        /// <summary>
        /// Needs a selected row for getEntityId and a numeric id for int.Parse. The screen is
        /// reloaded after the dialog closes.
        /// </summary>
        private void openMoveInstances()
        {
            getEntityId();
            DialogMove dialogMove = new DialogMove(GetMainForm(), m_applicationId, m_technology, m_apptierId, int.Parse(m_entityId), isClusterMode());
            dialogMove.ShowDialog(GetMainForm());
            loadScreen(true);
        }
        private void btnEdit_Click(object sender, EventArgs e)
        {
            openEditInstance();
        }
        public delegate void SendChangeViewRequest(bool refresh);
    }
}
