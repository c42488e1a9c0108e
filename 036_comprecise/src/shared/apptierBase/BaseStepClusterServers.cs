/*
 * Implements a wizard step where the user splits servers between an all-servers table and a
 * selected-servers table for a cluster. Each time the step is shown, it asks the
 * "in-cluster-streaming" service for the cluster's servers. It fills both tables from that one
 * response by each row's "selected" value and stores the cluster id for later requests. The arrow
 * buttons send an "update-cluster-server" request for the selected row and reload the tables; Add
 * Server fetches the cluster's environment, calls the add-server wizard wrapper and reloads. Next
 * waits for a server check of action items, then moves to either the action-items step or the
 * finish step.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using shared = com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.shared.apptierBase
{
    public class BaseStepClusterServers : BaseApptierStep
    {
        public const string STEP_NAME = "StepClusterServers";
        /// <summary>
        /// Keys of the cluster wizard's left-bar entries; this step marks LEFT_BAR_STEP_SERVERS
        /// current when shown.
        /// </summary>
        public const string LEFT_BAR_STEP_INSTALL_CLUSTER = "CLUSTER_10018";
        public const string LEFT_BAR_STEP_SERVERS = "CLUSTER_10019";
        public const string LEFT_BAR_STEP_ACTION_ITEMS = "CLUSTER_10020";
        public const string LEFT_BAR_STEP_FINISH = "CLUSTER_10021";
        public const string LEFT_BAR_STEP_PROPERTY = "CLUSTER_10024";
        public const string LEFT_BAR_STEP_PREVIEW = "CLUSTER_10025";
        public const string LEFT_BAR_STEP_INSTALL = "CLUSTER_10026";

        /// <summary>
        /// Hidden column that holds each row's server id; MoveServer reads it from the selected row
        /// and sends it back under the same name.
        /// </summary>
        private const string SERVER_ID = "server-id";
        private const string SERVER_NAME = "server";

        private PreciseTable m_tableAll;
        private PreciseTable m_tableSelected;

        private PreciseButton m_buttonRight;
        private PreciseButton m_buttonLeft;
        private PreciseButton btnAddServer;
        private PreciseLabel labelExplanation;


        /// <summary>
        /// Step names given to the constructor; CheckActionItemsCallback chooses between them as
        /// NextStep.
        /// </summary>
        private string m_stepActionItems;
        private string m_stepFinish;
        /// <summary>
        /// Set by each successful table load and sent with the get-cluster-environment request; it
        /// stays null until the first load succeeds.
        /// </summary>
        private string m_clusterId;
        
        public BaseStepClusterServers(BaseAppTierWizard Wizard, string ActionItemsStepName, string FinishStepName)
            : base(Wizard)
        {
            m_stepActionItems = ActionItemsStepName;
            m_stepFinish = FinishStepName;

            // Order matters: InitializeComponent creates labelExplanation and btnAddServer, which
            // CreateComponents configures, and CreateComponents creates the tables that
            // InitializeTables sets up.
            InitializeComponent();
            CreateComponents(Wizard);
            InitializeTables();

            ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(StepClusterServers_ShowingStep);
            this.StepDescription = clsResource.GetRes("CLUSTER_10022");

            // Back is switched off on the wizard when this step is constructed, not each time it
            // is shown.
            Wizard.BackEnabled = false;

            // Default next step; CheckActionItemsCallback replaces it before the wizard actually
            // moves on.
            NextStep = m_stepActionItems;
        }

        /// <summary>
        /// Does not call base.OnNext here; navigation happens only in CheckActionItemsCallback
        /// after an OK response, so a failed check leaves the wizard on this step.
        /// </summary>
        public override void OnNext()
        {
            CheckActionItems();
        }

        private void CheckActionItems()
        {
            // The service id is set on the object Clone returns, not on Wizard.ProgressRequest
            // itself; every request in this class does the same with its own service id.
            clsProgressRequest progRequest = Wizard.ProgressRequest.Clone();
            progRequest.setServiceId("in-cluster-simple");
            
            Request request = new Request("check-cluster-action-items");
            DisplayCommunicationInProgress(true);
            progRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(this.CheckActionItemsCallback), Wizard.SessionID, null, (Form)Wizard);
        }

        private void CheckActionItemsCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(response);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(response);

            // Only the exact text "true" leads to the action-items step; any other value, such as
            // "false", leads to the finish step.
            string actionItemsExist = xmlDocument.SelectSingleNode("//action-items-exist").InnerText;
            if (actionItemsExist == "true")
            {
                NextStep = m_stepActionItems;
            }else
            {
                NextStep = m_stepFinish;
            }

            // Called only after NextStep is set, so the base navigation uses the chosen step.
            base.OnNext();
        }

        private void InitializeTables()
        {
            m_tableAll.ClearRows();
            // Both tables share the SERVER_NAME column and the hidden SERVER_ID column; only the
            // selected table also shows an "instances" column.
            m_tableAll.SetColumnText("CLUSTER_10014", SERVER_NAME, null, 95, null, true, false, false);
            m_tableAll.SetHiddenColumn(SERVER_ID);
            m_tableAll.ResizeColumns(false);

            m_tableSelected.ClearRows();
            m_tableSelected.SetColumnText("CLUSTER_10015", SERVER_NAME, null, 50, null, true, false, false);
            m_tableSelected.SetColumnText("CLUSTER_10016", "instances", null, 45, null, true, false, false);
            m_tableSelected.SetHiddenColumn(SERVER_ID);
            m_tableSelected.ResizeColumns(false);
        }

        private void StepClusterServers_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Runs on every showing, so returning to this step refreshes both tables from the
            // server.
            Wizard.LeftBarStepSetCurrent(BaseStepClusterServers.LEFT_BAR_STEP_SERVERS);
            LoadTables();
        }

        private void LoadTables()
        {
            clsProgressRequest progRequest = Wizard.ProgressRequest.Clone();
            progRequest.setServiceId("in-cluster-streaming");

            Request request = new Request("get-cluster-servers");
            DisplayCommunicationInProgress(true);
            progRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(this.LoadTablesCallback), Wizard.SessionID, null, (Form)Wizard);
        }

        private void LoadTablesCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(response);
            // On a failed response the tables keep their previous rows, and HandleButtons still
            // runs against them.
            if (responseState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(response);

                m_tableAll.ClearRows();
                m_tableSelected.ClearRows();

                // Both tables are filled from the same document, and the two row filters are exact
                // opposites, so each server row lands in exactly one table.
                m_tableSelected.Fill(xmlDocument, new PreciseTable.DelegateShowRow(ShowRowSelected));
                m_tableAll.Fill(xmlDocument, new PreciseTable.DelegateShowRow(ShowRowNotSelected));
                m_clusterId = xmlDocument.SelectSingleNode("//cluster-id").InnerXml;                
            }

            HandleButtons();
        }

        private bool ShowRowSelected(XmlNode rowXml)
        {
            return ShowRow(rowXml, true);
        }

        private bool ShowRowNotSelected(XmlNode rowXml)
        {
            return ShowRow(rowXml, false);
        }

        /// <summary>
        /// For a row whose "selected" text is "true", ShowRowSelected returns true and
        /// ShowRowNotSelected returns false; any other text, including "false" or an empty value,
        /// gives the reverse.
        /// </summary>
        private bool ShowRow(XmlNode rowXml, bool ShowSelected)
        {
            string isSelected = rowXml.SelectSingleNode("selected").InnerXml;
            if (isSelected == "true")
            {
                return ShowSelected;
            }

            return !ShowSelected;
        }

        private void CreateComponents(BaseAppTierWizard Wizard)
        {
            this.Size = new System.Drawing.Size(730, 600);
            // Equal minimum and maximum sizes fix the step at 730 by 600.
            this.MinimumSize = this.MaximumSize = this.Size;

            this.labelExplanation.Text = clsResource.GetRes("CLUSTER_10013");

            m_tableAll = new PreciseTable(Wizard, "all");
            m_tableAll.Location = new System.Drawing.Point(20, 120);
            m_tableAll.Size = new System.Drawing.Size(160, 230);
            m_tableAll.MultiSelect = false;
            m_tableAll.AllowHorizontalScrollBar = false;

            this.Controls.Add(m_tableAll);

            m_buttonRight = new PreciseButton();
            m_buttonRight.AllowResize = true;
            m_buttonRight.SetImagePrefix("right_");
            // Positions are computed from m_tableAll and m_buttonRight as they stand at this
            // point. The buttons and the selected table therefore follow any change made above to
            // m_tableAll's location.
            m_buttonRight.Location = Locator.RightAndCenter(m_tableAll, m_buttonRight, 20);
            m_buttonRight.Click += new EventHandler(buttonRight_Click);

            this.Controls.Add(m_buttonRight);

            m_buttonLeft = new PreciseButton();
            m_buttonLeft.AllowResize = true;
            m_buttonLeft.SetImagePrefix("left_");
            m_buttonLeft.Location = Locator.Down(m_buttonRight, 20);
            m_buttonLeft.Click += new EventHandler(buttonLeft_Click);

            this.Controls.Add(m_buttonLeft);

            m_tableSelected = new PreciseTable(Wizard, "selected servers");
            m_tableSelected.Location = Locator.Right(m_tableAll, 60);
            m_tableSelected.Size = new System.Drawing.Size(310, 230);
            m_tableSelected.MultiSelect = false;

            this.Controls.Add(m_tableSelected);

            this.btnAddServer.Text = clsResource.GetRes("AddServer");
            this.btnAddServer.Location = Locator.AttachToRightByTopAndToBottomByContainer(m_tableAll, btnAddServer, this, 200);
            this.btnAddServer.Click += new EventHandler(this.btnAddServer_Click);
        }

        /// <summary>
        /// Uses m_clusterId from the last successful load of the tables.
        /// </summary>
        private void btnAddServer_Click(object sender, EventArgs e)
        {
            Request request = new Request("get-cluster-environment");
            request.AddParameter("cluster-id", m_clusterId);
            clsProgressRequest progRequest = Wizard.ProgressRequest.Clone();
            progRequest.setServiceId("in-cluster-simple");
            DisplayCommunicationInProgress(true);
            progRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(this.GetClusterEnvironmentCallback), Wizard.SessionID, "", (Form)Wizard);

        }

        private void GetClusterEnvironmentCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(response);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(response);

            string environmetName = xmlDocument.SelectSingleNode("//environment-name").InnerText;
            // Written to the static clsBaseApptierWizard.m_environment before
            // addServerWizardWrapper is called.
            clsBaseApptierWizard.m_environment = environmetName;

            BaseAppTierWizard.addServerWizardWrapper(Wizard, m_clusterId, null);
            // Reloads so the tables reflect the server list after the add-server wizard call
            // returns.
            this.LoadTables();

        }

        private void buttonRight_Click(object sender, EventArgs e)
        {
            MoveServer(m_tableAll, true);
        }

        private void buttonLeft_Click(object sender, EventArgs e)
        {
            MoveServer(m_tableSelected, false);
        }

        private void MoveServer(PreciseTable table, bool MoveRight)
        {
            // HandleButtons enables the button only when the table has rows, not when one is
            // selected, so a click with no selected row does nothing.
            if (table.SelectedRows.Count == 0)
            {
                return;
            }
            int rowSelected = table.SelectedRows[0].Index;

            string serverId = table.GetCellValue(rowSelected, SERVER_ID);

            Request request = new Request("update-cluster-server");
            request.AddParameter(SERVER_ID, serverId);
            // True when the right arrow moves a row from the all table; false when the left arrow
            // moves a row from the selected table.
            request.AddParameter("add-to-cluster", MoveRight);

            clsProgressRequest progRequest = Wizard.ProgressRequest.Clone();
            progRequest.setServiceId("in-cluster-progress");
            DisplayCommunicationInProgress(true);
            progRequest.SendProgressRequest(request.GetData(), true, new clsRequest.clsRequest.RequestCallback(this.MoveServerCallback), Wizard.SessionID, "", (Form)Wizard);
        }

        private void MoveServerCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(response);
            // Only an empty response skips the reload; every other state, including error states,
            // reloads the tables.
            if (responseState == clsProgressRequest.ResponseState.RESPONSE_IS_EMPTY)
            {
                return;
            }

            LoadTables();
        }

        /// <summary>
        /// Each arrow is enabled by whether its source table has rows, not by a selection: right
        /// follows the all table, left follows the selected table.
        /// </summary>
        private void HandleButtons()
        {

            if (m_tableAll.Rows.Count == 0)
            {
                m_buttonRight.Enabled = false;
            }
            else
            {
                m_buttonRight.Enabled = true;
            }

            if (m_tableSelected.Rows.Count == 0)
            {
                m_buttonLeft.Enabled = false;
            }
            else
            {
                m_buttonLeft.Enabled = true;
            }
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(BaseStepClusterServers));
            this.btnAddServer = new com.precise.shared.BaseControls.PreciseButton();
            this.labelExplanation = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // btnAddServer
            // 
            this.btnAddServer.AllowResize = false;
            this.btnAddServer.BackColor = System.Drawing.Color.Transparent;
            this.btnAddServer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddServer.BackgroundImage")));
            this.btnAddServer.FlatAppearance.BorderSize = 0;
            this.btnAddServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddServer.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddServer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddServer.Location = new System.Drawing.Point(181, 388);
            this.btnAddServer.Name = "btnAddServer";
            this.btnAddServer.Size = new System.Drawing.Size(81, 18);
            this.btnAddServer.TabIndex = 20;
            this.btnAddServer.Text = "add";
            this.btnAddServer.UseVisualStyleBackColor = false;
            // 
            // labelExplanation
            // 
            this.labelExplanation.BackColor = System.Drawing.Color.Transparent;
            this.labelExplanation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelExplanation.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelExplanation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelExplanation.Location = new System.Drawing.Point(20, 21);
            this.labelExplanation.Name = "labelExplanation";
            this.labelExplanation.Size = new System.Drawing.Size(477, 87);
            this.labelExplanation.TabIndex = 86;
            this.labelExplanation.Text = "explanation";
            this.Controls.Add(this.labelExplanation);
            // 
            // BaseStepClusterServers
            // 
            this.Controls.Add(this.btnAddServer);
            this.Name = "BaseStepClusterServers";
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnAddServer, 0);
            this.Controls.SetChildIndex(this.labelExplanation, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
