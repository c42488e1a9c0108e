/*
 * A wizard step lets the user move updates between an "available" table and a "to install" table.
 * Both tables are filled from one get-updates response and split by each row's mode element.
 * Adding or removing sends a select-updates request with the chosen ids, and the reply handler
 * reloads both tables, which resets button states and starts pinging if it is not already running.
 * Entering a row in either table requests that update's details and shows them in the embedded
 * browser, or in a plain text box when the browser has no document. Next goes on to
 * StepSelectServers only when the to-install table has rows; Back is disabled.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.precise.shared.logger;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.update.Dialogs;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.update.Steps
{
    public class StepSelectUpdates : AbstractUpdateStep
    {
        /// <summary>
        /// Serves both as the column name in both tables and as the request parameter name, so cell
        /// lookups and requests must use the same string.
        /// </summary>
        private const string UPDATE_ID = "update-id";

        private PreciseLabel lblAvailable;
        private PreciseLabel lblToInstall;
        private PreciseButton btnAddUpdate;
        private PreciseButton btnRemoveUpdate;
        private PreciseButton btnRemoveAll;
        private PreciseButton btnLoad;
        private PrecisePanel panelSelectedUpdateDescription;
        private PreciseBrowser browserDetails;
        private PreciseLabel lblUpdateId;
        private PreciseTable m_tableSelected;
        private PreciseTable m_tableAvailable;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two tables are not created here but in the constructor. The SetChildIndex calls each
        /// move a control to index 0, so the last one, the description panel, ends up in front.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSelectUpdates));
            this.lblAvailable = new PreciseLabel();
            this.lblToInstall = new PreciseLabel();
            this.btnAddUpdate = new PreciseButton();
            this.btnRemoveUpdate = new PreciseButton();
            this.btnRemoveAll = new PreciseButton();
            this.btnLoad = new PreciseButton();
            this.panelSelectedUpdateDescription = new PrecisePanel();
            this.browserDetails = new PreciseBrowser();
            this.lblUpdateId = new PreciseLabel();
            this.panelSelectedUpdateDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAvailable
            // 
            this.lblAvailable.AutoSize = true;
            this.lblAvailable.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblAvailable.FontType = PreciseLabel.LabelType.TITLE_SMALL;
            this.lblAvailable.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(107)))), ((int)(((byte)(152)))));
            this.lblAvailable.Location = new System.Drawing.Point(19, 101);
            this.lblAvailable.Name = "lblAvailable";
            this.lblAvailable.Size = new System.Drawing.Size(57, 15);
            this.lblAvailable.TabIndex = 1;
            this.lblAvailable.Text = "available";
            // 
            // lblToInstall
            // 
            this.lblToInstall.AutoSize = true;
            this.lblToInstall.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblToInstall.FontType = PreciseLabel.LabelType.TITLE_SMALL;
            this.lblToInstall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(107)))), ((int)(((byte)(152)))));
            this.lblToInstall.Location = new System.Drawing.Point(425, 101);
            this.lblToInstall.Name = "lblToInstall";
            this.lblToInstall.Size = new System.Drawing.Size(55, 15);
            this.lblToInstall.TabIndex = 2;
            this.lblToInstall.Text = "to install";
            // 
            // btnAddUpdate
            // 
            this.btnAddUpdate.AllowResize = true;
            this.btnAddUpdate.BackColor = System.Drawing.Color.Transparent;
            this.btnAddUpdate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddUpdate.BackgroundImage")));
            this.btnAddUpdate.FlatAppearance.BorderSize = 0;
            this.btnAddUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddUpdate.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddUpdate.Location = new System.Drawing.Point(374, 245);
            this.btnAddUpdate.Name = "btnAddUpdate";
            this.btnAddUpdate.Size = new System.Drawing.Size(18, 18);
            this.btnAddUpdate.TabIndex = 7;
            this.btnAddUpdate.Text = ">";
            this.btnAddUpdate.UseVisualStyleBackColor = true;
            this.btnAddUpdate.Click += new System.EventHandler(this.btnAddUpdate_Click);
            // 
            // btnRemoveUpdate
            // 
            this.btnRemoveUpdate.AllowResize = true;
            this.btnRemoveUpdate.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveUpdate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveUpdate.BackgroundImage")));
            this.btnRemoveUpdate.FlatAppearance.BorderSize = 0;
            this.btnRemoveUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveUpdate.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemoveUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemoveUpdate.Location = new System.Drawing.Point(374, 263);
            this.btnRemoveUpdate.Name = "btnRemoveUpdate";
            this.btnRemoveUpdate.Size = new System.Drawing.Size(18, 18);
            this.btnRemoveUpdate.TabIndex = 8;
            this.btnRemoveUpdate.Text = "<";
            this.btnRemoveUpdate.UseVisualStyleBackColor = true;
            this.btnRemoveUpdate.Click += new System.EventHandler(this.btnRemoveUpdate_Click);
            // 
            // btnRemoveAll
            // 
            this.btnRemoveAll.AllowResize = true;
            this.btnRemoveAll.BackColor = System.Drawing.Color.Transparent;
            this.btnRemoveAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemoveAll.BackgroundImage")));
            this.btnRemoveAll.FlatAppearance.BorderSize = 0;
            this.btnRemoveAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveAll.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemoveAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemoveAll.Location = new System.Drawing.Point(374, 301);
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.Size = new System.Drawing.Size(18, 18);
            this.btnRemoveAll.TabIndex = 9;
            this.btnRemoveAll.Text = "<<";
            this.btnRemoveAll.UseVisualStyleBackColor = true;
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.AllowResize = false;
            this.btnLoad.BackColor = System.Drawing.Color.Transparent;
            this.btnLoad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnLoad.BackgroundImage")));
            this.btnLoad.FlatAppearance.BorderSize = 0;
            this.btnLoad.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoad.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnLoad.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnLoad.Location = new System.Drawing.Point(259, 99);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(81, 18);
            this.btnLoad.TabIndex = 11;
            this.btnLoad.Text = "load update";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // panelSelectedUpdateDescription
            // 
            this.panelSelectedUpdateDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(170)))), ((int)(((byte)(238)))));
            this.panelSelectedUpdateDescription.Controls.Add(this.browserDetails);
            this.panelSelectedUpdateDescription.Controls.Add(this.lblUpdateId);
            this.panelSelectedUpdateDescription.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(170)))), ((int)(((byte)(238)))));
            this.panelSelectedUpdateDescription.Location = new System.Drawing.Point(20, 467);
            this.panelSelectedUpdateDescription.Name = "panelSelectedUpdateDescription";
            this.panelSelectedUpdateDescription.Size = new System.Drawing.Size(718, 85);
            this.panelSelectedUpdateDescription.TabIndex = 14;
            // 
            // browserDetails
            // 
            this.browserDetails.IsWebBrowserContextMenuEnabled = false;
            this.browserDetails.Location = new System.Drawing.Point(1, 20);
            this.browserDetails.MinimumSize = new System.Drawing.Size(20, 20);
            this.browserDetails.Name = "browserDetails";
            this.browserDetails.Size = new System.Drawing.Size(716, 64);
            this.browserDetails.TabIndex = 15;
            // 
            // lblUpdateId
            // 
            this.lblUpdateId.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(170)))), ((int)(((byte)(238)))));
            this.lblUpdateId.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblUpdateId.FontType = PreciseLabel.LabelType.TITLE_SMALL_INVERSE;
            this.lblUpdateId.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(101)))), ((int)(((byte)(153)))));
            this.lblUpdateId.Location = new System.Drawing.Point(0, 1);
            this.lblUpdateId.Name = "lblUpdateId";
            this.lblUpdateId.Size = new System.Drawing.Size(718, 20);
            this.lblUpdateId.TabIndex = 14;
            this.lblUpdateId.Text = "update ID";
            // 
            // StepSelectUpdates
            // 
            this.Controls.Add(this.panelSelectedUpdateDescription);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.btnRemoveAll);
            this.Controls.Add(this.btnRemoveUpdate);
            this.Controls.Add(this.btnAddUpdate);
            this.Controls.Add(this.lblToInstall);
            this.Controls.Add(this.lblAvailable);
            this.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(177)));
            this.Name = "StepSelectUpdates";
            this.Controls.SetChildIndex(this.lblAvailable, 0);
            this.Controls.SetChildIndex(this.lblToInstall, 0);
            this.Controls.SetChildIndex(this.btnAddUpdate, 0);
            this.Controls.SetChildIndex(this.btnRemoveUpdate, 0);
            this.Controls.SetChildIndex(this.btnRemoveAll, 0);
            this.Controls.SetChildIndex(this.btnLoad, 0);
            this.Controls.SetChildIndex(this.panelSelectedUpdateDescription, 0);
            this.panelSelectedUpdateDescription.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because every following line uses controls it
        /// creates. Resource strings then replace the designer's placeholder texts.
        /// </summary>
        public StepSelectUpdates(PreciseMainForm main)
            : base(main, "UPDATE_10005")
        {
            InitializeComponent();
            setTitleResource("UPDATE_10002");
            setExplanationResource("UPDATE_10003");
            lblAvailable.Text = clsResource.GetRes("UPDATE_10008");
            lblToInstall.Text = clsResource.GetRes("UPDATE_10009");

            btnLoad.Text = clsResource.GetRes("UPDATE_10012");

            // The tables are built in code, and the selected table copies the available table's
            // size so the two match.
            m_tableAvailable = new PreciseTable(GetMainForm(), "available");
            m_tableAvailable.Location = new System.Drawing.Point(20, 128);
            m_tableAvailable.Size = new System.Drawing.Size(320, 311);
            m_tableAvailable.RowEnter += new DataGridViewCellEventHandler(tableAvailable_RowEnter);
            Controls.Add(m_tableAvailable);

            m_tableSelected = new PreciseTable(GetMainForm(), "selected");
            m_tableSelected.Location = Locator.Right(m_tableAvailable, 78);
            m_tableSelected.Size = m_tableAvailable.Size;
            m_tableSelected.RowEnter += new DataGridViewCellEventHandler(tableSelected_RowEnter);
            Controls.Add(m_tableSelected);

            // The designer's arrow texts are cleared; the buttons are instead configured through
            // SetImagePrefix.
            btnAddUpdate.Text = "";
            btnRemoveUpdate.Text = "";
            btnRemoveAll.Text = "";
            btnAddUpdate.AllowResize = true;
            btnRemoveUpdate.AllowResize = true;
            btnRemoveAll.AllowResize = true;
            btnAddUpdate.SetImagePrefix("right_");
            btnRemoveUpdate.SetImagePrefix("left_");
            btnRemoveAll.SetImagePrefix("left_all_");
            browserDetails.IsWebBrowserContextMenuEnabled = false;

            // Back stays disabled because btnBack_Click throws.
            setButtonBackEnabled(false);
        }
        private void tableAvailable_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            tableRowEnter(m_tableAvailable, e.RowIndex);
        }

        private void tableSelected_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            tableRowEnter(m_tableSelected, e.RowIndex);
        }

        /// <summary>
        /// Reads the entered row's update-id cell and asks for its details; GetUpdateDetails
        /// handles the reply.
        /// </summary>
        private void tableRowEnter(PreciseTable table, int rowIndex)
        {
            string id = table.GetCellValue(rowIndex, UPDATE_ID);
            Request request = new Request("view-update-details");
            request.AddParameter(UPDATE_ID, id);
            GetMainForm().SendRequest("in-update-simple", request, GetUpdateDetails, false, null, false, false, true, clsLogger.LogLevels.Fine);
        }

        private void GetUpdateDetails(XmlDocument response)
        {
            XmlNode update = response.SelectSingleNode("//update");
            if (update == null)
            {
                clsLogger.log("missing update element in response:" + response.InnerXml, clsLogger.LogLevels.Warning);
            }
            else
            {
                // A leading // searches from the document root, so the first id and description
                // anywhere in the response are taken, not only those under update.
                XmlNode idNode = update.SelectSingleNode("//id");
                XmlNode descriptionNode = update.SelectSingleNode("//description");
                string description = descriptionNode.InnerText;
                // Wraps the text so the browser renders it in Arial at 12px.
                description = "<span style='font-family:Arial'><span style='font-size : 12px'>" +
                    description +
                    "</span></span>";

                // The label text comes from resource UPDATE_10073 with its "id" parameter set to
                // the update's id.
                string res = "UPDATE_10073";
                com.precise.shared.message.UiMessage message = new com.precise.shared.message.UiMessage(res);
                message.SetParameter("id", idNode.InnerText);


                lblUpdateId.Text = message.getText();
                browserDetails.DocumentText = description;
                if (browserDetails.Document == null)
                {
                    // Without a browser engine (Mono) nothing shows: the details are shown as plain text in the
                    // browser's place, in colours of their own (the panel's text colour is its background's).
                    if (m_textDetails == null)
                    {
                        // Created only once and then reused. It takes the browser's bounds and is
                        // brought to the front so it covers the browser.
                        m_textDetails = new TextBox();
                        m_textDetails.Name = "txtDetails";
                        m_textDetails.Multiline = true;
                        m_textDetails.ReadOnly = true;
                        m_textDetails.ScrollBars = ScrollBars.Vertical;
                        m_textDetails.BackColor = Color.White;
                        m_textDetails.ForeColor = Color.Black;
                        m_textDetails.Bounds = browserDetails.Bounds;
                        panelSelectedUpdateDescription.Controls.Add(m_textDetails);
                        m_textDetails.BringToFront();
                    }
                    // Turns <br>, <br/> and <BR /> into line breaks before every other tag is
                    // stripped and entities are decoded. For example, "a<br/>b &amp; <i>c</i>"
                    // becomes "a", a new line, then "b & c". It uses the raw description, so the
                    // span wrapper never appears.
                    string text = Regex.Replace(descriptionNode.InnerText, "<br\\s*/?>", "\r\n", RegexOptions.IgnoreCase);
                    m_textDetails.Text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
                }
            }
        }

        private TextBox m_textDetails;

        public override bool ActivateStep()
        {
            // Clears any details left from an earlier visit before the table reload.
            browserDetails.Navigate("about:blank");
            loadUpdatesTable();
            return false;
        }

        private void loadUpdatesTable()
        {
            // The reply goes to loadUpdatesHandler, which rebuilds both tables.
            GetMainForm().SendRequest("in-update-progress", "get-updates", null, loadUpdatesHandler, true, null, true, false, true, clsLogger.LogLevels.Fine, true, null);
        }

        /// <summary>
        /// Both tables are filled from the same response and differ only in their row filter. With
        /// 0 to-install rows, Next, remove and remove-all are disabled; with 0 available rows, add
        /// is disabled.
        /// </summary>
        private void loadUpdatesHandler(XmlDocument response)
        {
            fillTable(response, m_tableAvailable, ShowRowAvailable);
            fillTable(response, m_tableSelected, ShowRowSelected);

            if (m_tableSelected.RowCount == 0)
            {
                setButtonNextEnabled(false);
                btnRemoveAll.Enabled = false;
                this.btnRemoveUpdate.Enabled = false;
            }
            else
            {
                setButtonNextEnabled(true);
                btnRemoveAll.Enabled = true;
                this.btnRemoveUpdate.Enabled = true;
            }

            if (m_tableAvailable.RowCount == 0)
            {
                this.btnAddUpdate.Enabled = false;
            }
            else
            {
                this.btnAddUpdate.Enabled = true;
            }

            // Runs after filling so that the rows to select exist.
            selectLoadedUpdates();

            ParallelPingStart();
        }

        /// <summary>
        /// Static, so every instance of the step shares one flag and one timer.
        /// </summary>
        private static bool m_pingRunning = false;
        private static System.Timers.Timer m_pingTimer;

        public void ParallelPingStart()
        {
            if (m_pingRunning)
            {
                return;
            }
            m_pingRunning = true;
            // 5 * 1000 * 6 = 30000 ms, a ping every 30 seconds. System.Timers.Timer repeats by
            // default and raises Elapsed on a thread-pool thread.
            m_pingTimer = new System.Timers.Timer(5 * 1000 * 6);
            m_pingTimer.Elapsed += new System.Timers.ElapsedEventHandler(PingTimer_Elapsed);
            m_pingTimer.Enabled = true;
        }
        //stop pinging and timer
        public void ParallelPingStop()
        {
            if (!m_pingRunning)
            {
                return;
            }
            m_pingRunning = false;
            // The timer is kept but disabled, and a later start creates a new one.
            m_pingTimer.Enabled = false;
        }

        private void PingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!m_pingRunning)
            {
                return;  // parallelpingstop called meanwhile        
            }
            // Passes no reply handler, so the ping's response is not processed here.
            GetMainForm().SendRequest("in-setup-simple", "parallel-ping", null, null, true, null, false, false, true, clsLogger.LogLevels.Finer, true, null);

        }

        /// <summary>
        /// Only rows whose mode is CLEAR are listed as available.
        /// </summary>
        private bool ShowRowAvailable(XmlNode rowXml)
        {
            return ShowRowByMode(rowXml, "CLEAR", null);
        }

        /// <summary>
        /// Rows in mode IMPLICIT or EXPLICIT are listed as to install. A row with any other mode
        /// appears in neither table.
        /// </summary>
        private bool ShowRowSelected(XmlNode rowXml)
        {
            return ShowRowByMode(rowXml, "IMPLICIT", "EXPLICIT");
        }

        /// <summary>
        /// The match is exact and case-sensitive; a null mode2 means only mode1 counts.
        /// </summary>
        private bool ShowRowByMode(XmlNode rowXml, string mode1, string mode2)
        {
            string mode = rowXml.SelectSingleNode("mode").InnerText;
            if (mode.Equals(mode1))
            {
                return true;
            }
            if (mode2 != null)
            {
                if (mode.Equals(mode2))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rows are cleared and both columns are redefined on every fill before rows are added
        /// through the filter.
        /// </summary>
        private void fillTable(XmlDocument response, PreciseTable table, PreciseTable.DelegateShowRow showRowHandler)
        {
            table.ClearRows();
            table.SetColumnText("UPDATE_10006", UPDATE_ID, null, 70, null, true, false, false);
            table.SetColumnText("UPDATE_10007", "product", null, 30, null, true, false, false);
            table.getVerticalScrollBar().Visible = true;
            table.Fill(response, showRowHandler);
        }

        protected override void btnBack_Click(Object sender, EventArgs e)
        {
            throw new Exception("back not supported");
        }

        /// <summary>
        /// Re-checks the selection and shows error UPDATE_10048 instead of advancing when nothing
        /// is to be installed.
        /// </summary>
        protected override void btnNext_Click(Object sender, EventArgs e)
        {
            if (m_tableSelected.RowCount == 0)
            {
                com.precise.shared.message.clsMessage.ShowError("UPDATE_10048", GetMainForm());
                return;
            }

            GetMainForm().SetCurrentStep(typeof(StepSelectServers), "");
        }

        /// <summary>
        /// Two selected rows A1 and B2 give "&lt;id&gt;A1&lt;/id&gt;&lt;id&gt;B2&lt;/id&gt;"; with
        /// no selection it returns "".
        /// </summary>
        private string getSelectedUpdates(PreciseTable selectionTable)
        {
            int updateIdIndex = selectionTable.IndexOf(UPDATE_ID);
            string ids = "";
            foreach (DataGridViewRow row in selectionTable.SelectedRows)
            {
                ids = ids + "<id>" + row.Cells[updateIdIndex].Value + "</id>";
            }
            return ids;
        }

        /// <summary>
        /// The response is ignored, and a full reload reflects the new selection.
        /// </summary>
        private void UpdateSelectionRefresh(XmlDocument response)
        {
            loadUpdatesTable();
        }

        private void btnRemoveUpdate_Click(object sender, EventArgs e)
        {
            UpdateChangeSelection("false", m_tableSelected);
        }

        private void btnAddUpdate_Click(object sender, EventArgs e)
        {
            UpdateChangeSelection("true", m_tableAvailable);
        }

        /// <summary>
        /// Adding "A1" sends
        /// "&lt;checked&gt;true&lt;/checked&gt;&lt;updates-ids&gt;&lt;id&gt;A1&lt;/id&gt;&lt;/updates-ids&gt;".
        /// Add takes its ids from the available table and remove takes them from the to-install
        /// table.
        /// </summary>
        private void UpdateChangeSelection(string check, PreciseTable selectionTable)
        {
            string parameters = "<checked>" + check + "</checked>" +
                "<updates-ids>" + getSelectedUpdates(selectionTable) + "</updates-ids>";
            GetMainForm().SendRequest("in-update-progress", "select-updates", parameters, UpdateSelectionRefresh, false, null, true, false, true, clsLogger.LogLevels.Fine, true, null);
        }

        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            // Clears every selection without reading either table.
            GetMainForm().SendRequest("in-update-progress", "select-updates-clear-all", null, UpdateSelectionRefresh, false, null, true, false, true, clsLogger.LogLevels.Fine, true, null);
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadUpdates loadUpdates = new LoadUpdates(GetMainForm());
            // ShowDialog blocks until the dialog closes. Any ids the dialog leaves in
            // LoadUpdates.m_ids are selected after the reload that follows.
            loadUpdates.ShowDialog();
            loadUpdatesTable();
        }

        /// <summary>
        /// Consumes the static id list once and resets it to null, so later reloads do not
        /// reselect. The current selection is cleared first.
        /// </summary>
        private void selectLoadedUpdates()
        {
            if (LoadUpdates.m_ids == null)
            {
                return;
            }
            m_tableAvailable.ClearSelection();
            foreach (string id in LoadUpdates.m_ids)
            {
                selectUpdate(id);
            }
            LoadUpdates.m_ids = null;
        }

        /// <summary>
        /// A linear search selects the first row whose id matches and scrolls to it; unknown ids
        /// are skipped. With several ids, the view ends scrolled to the last one found.
        /// </summary>
        private void selectUpdate(string id)
        {
            for (int i = 0; i < m_tableAvailable.RowCount; i++)
            {
                if (m_tableAvailable.GetCellValue(i, UPDATE_ID) == id)
                {
                    m_tableAvailable.Rows[i].Selected = true;
                    m_tableAvailable.FirstDisplayedScrollingRowIndex = i;
                    m_tableAvailable.PerformLayout();
                    return;
                }
            }
        }
    }
}
