/*
 * Runs a fixed-size dialog that creates, edits or deletes a cluster by sending XML requests to a
 * server and acting on the replies. The mode string passed to the constructor picks the path: add
 * mode loads the database list, while edit and uninstall modes load the existing cluster and its
 * database. Choosing a database fetches its instances, which are split into an available table and
 * a selected table by each row's is-selected flag, and the arrow buttons move rows between them.
 * Every request goes through SendRequest, which keeps one pair of reply handlers in shared fields
 * and disables the form until SendRequestCallback runs them. Every way of finishing ends the whole
 * process through NiceClose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.cluster
{
    public class MainClusterForm : APM_BaseDialog
    {
        /// <summary>
        /// Service ids passed to the requestor: progress carries load, add and edit requests,
        /// simple carries the delete, and streaming carries the instance list.
        /// </summary>
        public const string SERVICE_CLUSTER_SIMPLE = "in-cluster-simple";
        public const string SERVICE_CLUSTER_PROGRESS = "in-cluster-progress";
        public const string SERVICE_CLUSTER_STREAMING = "in-cluster-streaming";
        private const string CLUSTER_ID = "cluster-id";
        private const string CLUSTER_NAME = "cluster-name";
        private const string DATABASE_DESCRIPTION = "description";
        private const string DATABASE_ID = "id";
        private const string DATABASE_NAME = "name";
        private const string INSTANCE_SELECTED = "is-selected";
        private const string INSTANCE_SERVER = "server";
        private const string INSTANCE_NAME = "name";

        // members
        private clsProgressRequest m_progressRequestor;
        private string m_clusterId;
        private string m_mode;
        private string m_serverUrl;
        private DelegateResponseHanlder m_handlerValid;
        private DelegateResponseHanlder m_handlerError;

        // ui
        private PreciseTextBox m_txtName;
        private PreciseCombo m_comboDatabase;
        private PreciseTable m_tableAll;
        private PreciseTable m_tableSelected;
        private PreciseButton m_buttonRight;
        private PreciseButton m_buttonLeft;

        /// <summary>
        /// Wires up closing, builds the controls, then sends the first request for the mode. The
        /// translation pass runs after CreateComponents, so the controls added there are already in
        /// the collection it receives.
        /// </summary>
        public MainClusterForm(clsProgressRequest progressRequestor, string clusterId, string mode, string serverUrl)
        {
            m_progressRequestor = progressRequestor;
            m_clusterId = clusterId;
            m_mode = mode;
            m_serverUrl = serverUrl;

            FormClosing += new FormClosingEventHandler(MainClusterForm_FormClosing);

            CreateComponents();

            initializeInstancesTable(m_tableAll);
            initializeInstancesTable(m_tableSelected);

            clsResource.TranslateControls(this.Controls);

            // Edit and uninstall lock the name and database, because both come from the stored
            // cluster in LoadClusterCallback; any mode string other than these two is treated as
            // add.
            if (isEdit() || isUninstall())
            {
                Text = clsResource.GetRes("CLUSTER_10008");
                lblTitle.Text = Text;
                m_txtName.Enabled = false;
                m_comboDatabase.Enabled = false;

                m_progressRequestor.StartSessionSynchronized(this);

                SendLoadCluster();
            }
            else
            {
                Text = clsResource.GetRes("CLUSTER_10000");
                lblTitle.Text = Text;

                SendLoadDatabases();
            }
        }

        #region init

        /// <summary>
        /// Resets a table to two visible columns, server and name, plus a hidden instance-id column
        /// that buttonOk_Click reads back to build the request. The two tables share this layout so
        /// MoveRows can pass rows between them.
        /// </summary>
        private void initializeInstancesTable(PreciseTable table)
        {
            table.ClearRows();

            table.SetColumnText("CLUSTER_10004", INSTANCE_SERVER, null, 50, null, true, false, false);
            table.SetColumnText("CLUSTER_10005", INSTANCE_NAME, null, 45, null, true, false, false);
            table.SetHiddenColumn("instance-id");

            table.ResizeColumns(false);
        }

        #endregion

        #region communication

        /// <summary>
        /// Only one pair of handlers is held at a time, so a new request replaces whatever handlers
        /// were stored for an earlier one. The form stays disabled until SendRequestCallback
        /// re-enables it after running a handler.
        /// </summary>
        private void SendRequest(string ServiceId, Request request, DelegateResponseHanlder CallbackFunction, DelegateResponseHanlder ErrorCallbackFunction)
        {
            UpdateCommunicationInProgress(true);

            m_handlerValid = CallbackFunction;
            m_handlerError = ErrorCallbackFunction;
            m_progressRequestor.setServiceId(ServiceId);

            String messageStr = request.GetData();
            m_progressRequestor.SendProgressRequest(messageStr, false, new clsRequest.RequestCallback(this.SendRequestCallback), null,
                                                    this);
        }

        // disables the form while communicating 
        private void UpdateCommunicationInProgress(bool isRunning)
        {
            if (isRunning)
            {
                Enabled = false;
            }
            else
            {
                Enabled = true;
            }
        }


        /************************************************ 
        * Callback functions (from the server) 
        **************************************************/

        ///response callback function for
        ///sending request to server
        private void SendRequestCallback(String Response)
        {
            try
            {
                clsProgressRequest.ResponseState result = clsProgressRequest.CheckResponse(Response);
                if (isCloseRequired(result))
                {
                    clsLogger.log("error: " + Response, clsLogger.LogLevels.Warning);
                    NiceClose();
                }

                XmlDocument xmlDocumentResponse = new XmlDocument();
                xmlDocumentResponse.LoadXml(Response);

                if (result == clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR)
                {
                    m_handlerError(xmlDocumentResponse);
                }
                else
                {
                    m_handlerValid(xmlDocumentResponse);
                }
                UpdateCommunicationInProgress(false);
            }
            catch (Exception e)
            {
                clsLogger.log("error in callback", clsLogger.LogLevels.Warning, e);
                clsMessage.ShowError("Internal Error", e.Message, this);
                NiceClose();
            }
        }

        ///should the response cause the dialog to close
        private bool isCloseRequired(clsProgressRequest.ResponseState result)
        {
            if (result == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return false; //no err
            }
            else if (result == clsProgressRequest.ResponseState.RESPONSE_IS_EMPTY)
            {
                return true; //close
            }
            else if (result == clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR)
            {
                if (m_handlerError != null)
                {
                    return false;//handler exists ,don't close
                }
            }
            return true;//close
        }

        #endregion

        #region ui

        private void CreateComponents()
        {
            // Setting the minimum and maximum to the same size stops the user from resizing the
            // dialog.
            Size = new System.Drawing.Size(730, 600);
            this.MinimumSize = this.MaximumSize = Size;

            lblTitle.FontType = PreciseLabel.LabelType.BIG_BOLD;

            PreciseLabel labelName = new PreciseLabel();
            labelName.Text = clsResource.GetRes("CLUSTER_10001");
            labelName.Location = new Point(19, 19);
            labelName.Size = new Size(110, 14);
            panelContainer.Controls.Add(labelName);

            m_txtName = new PreciseTextBox();
            m_txtName.Size = new Size(200, 14);
            m_txtName.Location = new Point(200, labelName.Location.Y);
            m_txtName.TextChanged += new EventHandler(txtName_TextChanged);
            panelContainer.Controls.Add(m_txtName);

            PreciseLabel labelDatabase = new PreciseLabel();
            labelDatabase.Text = clsResource.GetRes("CLUSTER_10002");
            labelDatabase.Location = Locator.Down(labelName, 7);
            labelDatabase.Size = labelName.Size;
            panelContainer.Controls.Add(labelDatabase);

            m_comboDatabase = new PreciseCombo();
            m_comboDatabase.Size = m_txtName.Size;
            m_comboDatabase.Location = Locator.CornerByLeftAndTop(labelDatabase, m_txtName);
            m_comboDatabase.SelectedIndexChanged += new EventHandler(ComboDatabase_SelectedIndexChanged);
            panelContainer.Controls.Add(m_comboDatabase);

            PreciseLabel labelAll = new PreciseLabel();
            labelAll.Text = clsResource.GetRes("CLUSTER_10006");
            labelAll.Location = Locator.Down(labelDatabase, 50);
            labelAll.Size = new Size(200, 14);
            panelContainer.Controls.Add(labelAll);

            // The instance tables are filled from the server later; until then they hold only the
            // columns set by initializeInstancesTable.
            m_tableAll = new PreciseTable(this, "all instances");
            m_tableAll.Location = Locator.Down(labelAll, 7);
            m_tableAll.Size = new Size(300, 300);
            panelContainer.Controls.Add(m_tableAll);

            m_buttonRight = new PreciseButton();
            m_buttonRight.AllowResize = true;
            m_buttonRight.SetImagePrefix("right_");
            m_buttonRight.Location = Locator.RightAndCenter(m_tableAll, m_buttonRight, 21);
            m_buttonRight.Click += new EventHandler(buttonRight_Click);
            panelContainer.Controls.Add(m_buttonRight);

            m_buttonLeft = new PreciseButton();
            m_buttonLeft.AllowResize = true;
            m_buttonLeft.SetImagePrefix("left_");
            m_buttonLeft.Location = Locator.Down(m_buttonRight, 20);
            m_buttonLeft.Click += new EventHandler(buttonLeft_Click);
            panelContainer.Controls.Add(m_buttonLeft);

            PreciseLabel labelSelected = new PreciseLabel();
            labelSelected.Text = clsResource.GetRes("CLUSTER_10007");
            labelSelected.Location = Locator.AlignByLeftAndTop(m_tableAll, true, 63, labelAll, false, 0);
            labelSelected.Size = labelAll.Size;
            panelContainer.Controls.Add(labelSelected);

            m_tableSelected = new PreciseTable(this, "selected instances");
            m_tableSelected.Location = Locator.CornerByLeftAndTop(m_tableAll, labelSelected);
            m_tableSelected.Size = new Size(300, 300);
            panelContainer.Controls.Add(m_tableSelected);

            btnCancel.Click += new EventHandler(buttonCancel_Click);
            // OK ends the form from the server's answer (SetClusterInstancesCallback), not through a button result.
            btnOk.DialogResult = DialogResult.None;
            btnOk.Click += new EventHandler(buttonOk_Click);
        }

        /// <summary>
        /// Only the name text changes here, but HandleButtons needs to run because OK requires a
        /// non-empty name.
        /// </summary>
        private void txtName_TextChanged(object sender, EventArgs e)
        {
            HandleButtons();
        }

        protected override string getSrcFilesPath()
        {
            return m_serverUrl;
        }

        protected override string getStepName()
        {
            return "cluster_instances";
        }

        protected override string getHelpOpenerType()
        {
            return "cluster";
        }

        /// <summary>
        /// Edit identifies the cluster by its id, while add sends the typed name. In both cases
        /// every row still in the selected table adds one repeated instance-id parameter, so three
        /// selected rows give three instance-id values.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            Request request;
            if (isEdit())
            {
                request = new Request("edit-cluster");
                request.AddParameter(CLUSTER_ID, m_clusterId);
            }
            else
            {
                request = new Request("add-cluster");
                request.AddParameter(CLUSTER_NAME, m_txtName.Text);
            }

            for (int i = 0; i < m_tableSelected.Rows.Count; i++)
            {
                string selectedInstanceId = m_tableSelected.GetCellValue(i, "instance-id");
                request.AddParameter("instance-id", selectedInstanceId);
            }

            SendRequest(SERVICE_CLUSTER_PROGRESS, request, new DelegateResponseHanlder(SetClusterInstancesCallback), new DelegateResponseHanlder(SetClusterInstancesErrorCallback));
        }

        /// <summary>
        /// The reply content is not read; a successful save simply ends the process.
        /// </summary>
        private void SetClusterInstancesCallback(XmlDocument xml)
        {
            NiceClose();
        }

        private void SetClusterInstancesErrorCallback(XmlDocument xml)
        {
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            NiceClose();
        }

        /// <summary>
        /// Moves rows from the available table to the selected table through MoveRows, then
        /// refreshes the buttons because the row counts have changed.
        /// </summary>
        private void buttonRight_Click(object sender, EventArgs e)
        {
            m_tableAll.MoveRows(m_tableSelected);
            HandleButtons();
        }

        private void buttonLeft_Click(object sender, EventArgs e)
        {
            m_tableSelected.MoveRows(m_tableAll);
            HandleButtons();
        }

        #endregion

        #region load data 

        private void SendLoadDatabases()
        {
            Request request = new Request("get-databases");

            SendRequest(SERVICE_CLUSTER_PROGRESS, request, new DelegateResponseHanlder(LoadDatabasesCallback), null);
        }

        private void SendLoadCluster()
        {
            Request request = new Request("load-cluster");
            request.AddParameter(CLUSTER_ID, m_clusterId);

            SendRequest(SERVICE_CLUSTER_PROGRESS, request, new DelegateResponseHanlder(LoadClusterCallback), null);
        }

        /// <summary>
        /// Fills the name and database from the stored cluster and selects the first database.
        /// Setting SelectedIndex can raise SelectedIndexChanged, which sends the instance request.
        /// In uninstall mode the delete confirmation follows straight away.
        /// </summary>
        private void LoadClusterCallback(XmlDocument xml)
        {
            m_txtName.Text = xml.SelectSingleNode("//cluster-name").InnerText;
            m_comboDatabase.FillFromXml(xml, DATABASE_DESCRIPTION);
            m_comboDatabase.SelectedIndex = 0;
            HandleButtons();
            if (isUninstall())
            {
                ConfirmClusterDelete();
            }
        }

        /// <summary>
        /// The delete request is sent only when the question dialog returns the exact string "Ok".
        /// Any other answer exits without deleting.
        /// </summary>
        private void ConfirmClusterDelete()
        {
            string answer = clsMessage.Show("CLUSTER_10009", new string[] { m_txtName.Text }, this,
                                            MessageBoxExIcon.Question, true, true, false);
            if (answer == "Ok")
            {
                SendDeleteCluster();
            }
            else
            {
                NiceClose();
            }
        }

        private void SendDeleteCluster()
        {
            Request request = new Request("delete-cluster");
            request.AddParameter(CLUSTER_ID, m_clusterId);
           
            SendRequest(SERVICE_CLUSTER_SIMPLE, request, new DelegateResponseHanlder(DeleteClusterCallback), null);
        }

        private void DeleteClusterCallback(XmlDocument xml)
        {
            NiceClose();
        }

        /// <summary>
        /// In add mode no database is selected here, so instances are fetched only when the user or
        /// the combo raises SelectedIndexChanged.
        /// </summary>
        private void LoadDatabasesCallback(XmlDocument xml)
        {
            m_comboDatabase.FillFromXml(xml, DATABASE_DESCRIPTION);

            HandleButtons();
        }

        private void ComboDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            SendGetInstances();
        }

        /// <summary>
        /// Sends both the id and the name of the chosen database, read from the combo's selected
        /// item, to get that database's instances.
        /// </summary>
        private void SendGetInstances()
        {
            Request request = new Request("get-instances-per-database");
            request.AddParameter(DATABASE_ID, m_comboDatabase.GetSelectedValue(DATABASE_ID));
            request.AddParameter(DATABASE_NAME, m_comboDatabase.GetSelectedValue(DATABASE_NAME));

            SendRequest(SERVICE_CLUSTER_STREAMING, request, new DelegateResponseHanlder(LoadInstancesCallback), null);
        }

        /// <summary>
        /// Both tables are rebuilt from the same reply, each keeping only the rows its filter
        /// accepts. Any earlier moves between the tables are lost whenever the database changes.
        /// </summary>
        private void LoadInstancesCallback(XmlDocument xml)
        {
            m_tableSelected.ClearRows();
            m_tableSelected.Fill(xml, new PreciseTable.DelegateShowRow(ShowIfSelected));

            m_tableAll.ClearRows();
            m_tableAll.Fill(xml, new PreciseTable.DelegateShowRow(ShowIfNotSelected));

            HandleButtons();
        }

        private bool ShowIfSelected(XmlNode rowXml)
        {
            return NeedToShow(true, rowXml);
        }
        private bool ShowIfNotSelected(XmlNode rowXml)
        {
            return NeedToShow(false, rowXml);
        }
        /// <summary>
        /// Splits rows by the text of the is-selected child. Only the exact text "true" counts as
        /// selected, so "True", "1" or empty text put the row in the available table.
        /// </summary>
        private bool NeedToShow(bool selected, XmlNode rowXml)
        {
            string isSelectedStr = rowXml.SelectSingleNode(INSTANCE_SELECTED).InnerText;
            if (isSelectedStr == "true")
            {
                if (selected)
                {
                    return true;
                }
            }
            else
            {
                if (!selected)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Recomputes button states from the table row counts and the name. Uninstall disables
        /// everything. Otherwise right needs at least one available row, left needs at least one
        /// selected row, and OK also needs a non-empty name. For example, 3 available rows, 0
        /// selected and name "c1" gives right enabled and left and OK disabled.
        /// </summary>
        private void HandleButtons()
        {
            if (isUninstall())
            {
                m_buttonRight.Enabled = false;
                m_buttonLeft.Enabled = false;
                btnOk.Enabled = false;
                return;
            }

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
                btnOk.Enabled = false;
            }
            else
            {
                m_buttonLeft.Enabled = true;
                if (m_txtName.Text.Length > 0)
                {
                    btnOk.Enabled = true;
                }
                else
                {
                    btnOk.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Closing the window by any route, including the title-bar close, ends the process rather
        /// than just closing this form.
        /// </summary>
        void MainClusterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            NiceClose(); 
        }

        private bool isEdit()
        {
            if (m_mode == "cluster-edit")
            {
                return true;
            }
            return false;
        }

        private bool isUninstall()
        {
            if (m_mode == "cluster-uninstall")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exits the whole application with code 0, so every success, cancel, close and failure
        /// path returns the same exit code.
        /// </summary>
        private void NiceClose()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Signature for reply handlers; SendRequestCallback passes each one the response after
        /// parsing it as XML.
        /// </summary>
        private delegate void DelegateResponseHanlder(XmlDocument response);
    }
}
