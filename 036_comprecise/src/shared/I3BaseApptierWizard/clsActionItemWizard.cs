namespace com.precise.shared.I3BaseApptierWizard
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using com.precise.shared.BaseControls;
    using com.precise.shared.clsRequest;
    using com.precise.shared.I3ActionItem;
    using com.precise.shared.i3exception;
    using com.precise.shared.i3WizardFramework;
    using com.precise.shared.logger;
    using com.precise.shared.message;
    using com.precise.shared.progressRequest;
    using com.precise.shared.resource;
    using com.precise.shared.Shared;
    using com.precise.shared.utils;

    using DevExpress.LookAndFeel;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;

    using System.Xml;

    /// <summary>
    /// This class provides the 3'rd step of the action item wizard, in which
    /// we display the items that need action
    /// </summary>
    public class clsActionItemWizard : APM_BaseInteriorStep
    {
        private PreciseButton btnPerformed;
        private PreciseButton btnRun;
        private PreciseButton btnClipboard;
        int ActionItemsCount = 0;
        private string strSessionID;
        private clsProgressRequest progReq;
        private XmlNodeList resRowList;
        private Point itemPos;
        ArrayList m_items;
        int m_itemsAmount;
        XtraScrollableControl itemsPanel;
        bool m_autoSelect;
        private PanelControl panelControl1;
        string m_strClipboard = "";

        private string m_additionalXml = "";

        private int m_realWidth;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// NextStep points at the finish step, so this is the last interior step; an empty item
        /// list skips straight there through OnNext.
        /// </summary>
        public clsActionItemWizard(APM_BaseWizard myWizard)
            : base(myWizard) {
            InitializeComponent();
            NextStep = FinishStep;
        }  

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(clsActionItemWizard));
            this.btnPerformed = new PreciseButton();
            this.btnRun = new PreciseButton();
            this.btnClipboard = new PreciseButton();
            this.itemsPanel = new XtraScrollableControl();
            this.panelControl1 = new PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new Point(20, 8);
            this.LblTextDesc.Size = new Size(528, 91);
            // 
            // btnPerformed
            // 
            this.btnPerformed.AllowResize = false;
            this.btnPerformed.BackColor = Color.Transparent;
            this.btnPerformed.BackgroundImage = ((Image)(resources.GetObject("btnPerformed.BackgroundImage")));
            this.btnPerformed.FlatAppearance.BorderSize = 0;
            this.btnPerformed.FlatStyle = FlatStyle.Flat;
            this.btnPerformed.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnPerformed.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnPerformed.Location = new Point(470, 399);
            this.btnPerformed.Name = "btnPerformed";
            this.btnPerformed.Size = new Size(81, 18);
            this.btnPerformed.TabIndex = 3;
            this.btnPerformed.Text = "~AIMarkAsDone";
            this.btnPerformed.UseVisualStyleBackColor = false;
            this.btnPerformed.Click += new EventHandler(this.btnPerformed_Click);
            // 
            // btnRun
            // 
            this.btnRun.AllowResize = false;
            this.btnRun.BackColor = Color.Transparent;
            this.btnRun.BackgroundImage = ((Image)(resources.GetObject("btnRun.BackgroundImage")));
            this.btnRun.FlatAppearance.BorderSize = 0;
            this.btnRun.FlatStyle = FlatStyle.Flat;
            this.btnRun.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnRun.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnRun.Location = new Point(386, 399);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new Size(81, 18);
            this.btnRun.TabIndex = 4;
            this.btnRun.Text = "~AIExecute";
            this.btnRun.UseVisualStyleBackColor = false;
            this.btnRun.Click += new EventHandler(this.btnRun_Click);
            // 
            // btnClipboard
            // 
            this.btnClipboard.AllowResize = false;
            this.btnClipboard.BackColor = Color.Transparent;
            this.btnClipboard.BackgroundImage = ((Image)(resources.GetObject("btnClipboard.BackgroundImage")));
            this.btnClipboard.FlatAppearance.BorderSize = 0;
            this.btnClipboard.FlatStyle = FlatStyle.Flat;
            this.btnClipboard.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnClipboard.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnClipboard.Location = new Point(302, 399);
            this.btnClipboard.Name = "btnClipboard";
            this.btnClipboard.Size = new Size(81, 18);
            this.btnClipboard.TabIndex = 5;
            this.btnClipboard.Text = "~143";
            this.btnClipboard.UseVisualStyleBackColor = false;
            this.btnClipboard.Click += new EventHandler(this.btnClipboard_Click);
            // 
            // itemsPanel
            // 
            this.itemsPanel.Appearance.BackColor = Color.Transparent;
            this.itemsPanel.Appearance.Options.UseBackColor = true;
            this.itemsPanel.Location = new Point(23, 107);
            this.itemsPanel.LookAndFeel.SkinName = "Blue";
            this.itemsPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.itemsPanel.Name = "itemsPanel";
            this.itemsPanel.Size = new Size(525, 283);
            this.itemsPanel.TabIndex = 6;
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BorderColor = Color.FromArgb(188, 211, 243);
            this.panelControl1.Appearance.Options.UseBorderColor = true;
            this.panelControl1.BorderStyle = BorderStyles.Simple;
            this.panelControl1.Location = new Point(20, 104);
            this.panelControl1.LookAndFeel.Style = LookAndFeelStyle.Flat;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(531, 289);
            this.panelControl1.TabIndex = 7;
            // 
            // clsActionItemWizard
            // 
            this.Controls.Add(this.btnClipboard);
            this.Controls.Add(this.btnPerformed);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.itemsPanel);
            this.Controls.Add(this.panelControl1);
            this.Name = "clsActionItemWizard";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepAISchema_ValidateStep);
            this.ShowingStep += new ShowStepEventHandler(this.clsActionItemWizard_ShowingStep);
            this.Controls.SetChildIndex(this.panelControl1, 0);
            this.Controls.SetChildIndex(this.itemsPanel, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnRun, 0);
            this.Controls.SetChildIndex(this.btnPerformed, 0);
            this.Controls.SetChildIndex(this.btnClipboard, 0);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
      
        private void clsActionItemWizard_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Items are stacked from this origin, and it must be reset on every show or a revisit
            // would place new items below the old ones.
            itemPos = new Point(5, 5);
            cleanitemsPanel();
            // Layout is recomputed on each show because the step width is only known once the
            // wizard has sized it.
            setActionButtonsLocation();
            //get real time sessionID and progressReq
            strSessionID = getSessionId();
            // The session and progress request are read fresh on each show so that values changed
            // by earlier steps are used.
            progReq = getProgressReq();
            clsResource.TranslateControls(Controls);
            // Both action buttons stay disabled until items load and one is checked;
            // setActionButtons enables them again.
            btnPerformed.Enabled = false;
            btnRun.Enabled = false;
            // Auto-select applies only to the first load after showing; later reloads after run or
            // done leave the user's choice alone.
            m_autoSelect = true;
            sendActionItemsReq();
        }
       
        /// <summary>
        /// sets the loaction of the action buttons according to the wizard width
        /// </summary>
        protected void setActionButtonsLocation()
        {
            m_realWidth = this.Width;
            // Before the control is laid out its width can still be zero, so the description label
            // width is used as a fallback.
            if (m_realWidth == 0)
            {
                m_realWidth = this.LblTextDesc.Width;
            }
            panelControl1.Width = m_realWidth - 50;
            itemsPanel.Width = panelControl1.Width - 10;
            // The three buttons are right aligned to the panel's right edge: the leftmost starts
            // after the total width of all three plus the two 5 pixel gaps. For example, a panel
            // with Left 20 and Width 531 and buttons 81 wide gives X = 551 - 253 = 298.
            this.btnClipboard.Location = new Point(panelControl1.Width + panelControl1.Left - (this.btnClipboard.Width + this.btnRun.Width + this.btnPerformed.Width + 10), this.btnClipboard.Location.Y);
            btnRun.Location = Locator.Right(btnClipboard, 5);
            btnPerformed.Location = Locator.Right(btnRun, 5);
        }

        /// <summary>
        /// this method is called to get the sessionID.
        /// </summary>
        /// <returns>the server sessionID</returns>
        protected virtual string getSessionId()
        {
            return ((clsBaseApptierWizard)Wizard).SessionID;
        }

        /// <summary>
        /// this method is called to get the progressReq object of the wizard.
        /// </summary>
        /// <returns>the clsProgressRequest of the wizard</returns>
        protected virtual clsProgressRequest getProgressReq()
        {
            return ((clsBaseApptierWizard)Wizard).ProgressRequest;
        }

        /// <summary>
        /// this method sends the progress request to get the action items details from server
        /// </summary>
        private void sendActionItemsReq()
        {
            DisplayCommunicationInProgress(true);
            //get clean progressReq
            this.progReq = this.progReq.Clone();
            this.progReq.setServiceId("in-action-item-streaming");
            Request sendRequest = new Request("get-lines");
            // Rows are requested in ascending ORDER, and autoSelect depends on that order because
            // it stops at the first item that cannot run.
            sendRequest.AddFreeStyleXml("<sort><column>ORDER</column><direction>asc</direction></sort>");
            // Subclasses can add request XML through setAdditionalXml; an empty string adds
            // nothing.
            sendRequest.AddFreeStyleXml(m_additionalXml);
            this.progReq.SendProgressRequest(sendRequest.GetData(), true, new clsRequest.RequestCallback(actionItemCallBack), this.strSessionID, "", Wizard);
        }

        /// <summary>
        /// this method receives the action items from the server and creates items in the ui
        /// </summary>
        /// <param name="response">the progress response from the server</param>
        private void actionItemCallBack(string response)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState respondState = clsProgressRequest.CheckResponse(response);

            if (respondState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                try
                {
                    XmlDocument responseDoc = new XmlDocument();
                    responseDoc.LoadXml(response);
                    // Each matched row becomes one action item control.
                    resRowList = responseDoc.SelectNodes("//responses/response/rowset/row");

                    m_itemsAmount = resRowList.Count;
                    // The panel and buttons are hidden whenever there is nothing to act on.
                    panelControl1.Visible = itemsPanel.Visible = btnClipboard.Visible = btnPerformed.Visible = btnRun.Visible = (m_itemsAmount > 0);
                    if (m_itemsAmount == 0)
                    {
                        // With no items left the wizard moves forward by itself, and this also
                        // applies after the last item is run or marked done.
                        OnNext();
                        return;
                    }
                    // Items are only built here; they are added to the panel later, in
                    // item_OnReady, once every one of them has reported ready.
                    createItemsDisplay(resRowList);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // This runs even after an error or a non-OK response, so the buttons always match
            // whatever is still in the panel.
            setActionButtons();
        }

        /// <summary>
        /// selects all the items in the panel
        /// </summary>
        private void autoSelect()
        {
            if (!m_autoSelect)
                return;
            // Runnable items are checked from the top down, stopping at the first one that cannot
            // run, so only the leading runnable block is selected.
            for (int i = 0; i < itemsPanel.Controls.Count; i++)
            {
                // Only I3ActionItem controls are ever added to itemsPanel, so this cast holds.
                I3ActionItem item = (I3ActionItem)itemsPanel.Controls[i];
                if (item.isRunnable)
                {
                    item.chkBox.Checked = true;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// this function sets the properties of all the action items, and adds the items to an array
        /// </summary>
        /// <param name="resRowList">the rows in the action item response</param>
        private void createItemsDisplay(XmlNodeList resRowList)
        {
            m_items = new ArrayList();
            // The clipboard text is rebuilt from scratch so that items from a previous load are
            // not carried over.
            m_strClipboard = "";
            for (int i = 0; i < resRowList.Count; i++)
            {
                I3ActionItem item = new I3ActionItem();
                XmlNode dataRow = resRowList[i];
                // The width leaves room for the scrollable panel's vertical scrollbar.
                item.Width = itemsPanel.Width - 25;
                item.OnReady += new I3ActionItem.ActionItemReady(item_OnReady);
                item.OnActionChecked += new I3ActionItem.ActionItemChecked(item_OnActionChecked);
                item.itemID = dataRow.SelectSingleNode("ID").InnerText;
                // The row TEXT is inserted as raw HTML, and the cell width is fixed 30 pixels
                // narrower than the item so long words wrap inside it.
                item.webBrws.DocumentText = "<table cellPadding=0 cellSpacing=0 border=0><tr><td height='100%' style='word-wrap: break-word;width:" + (item.Width - 30).ToString() + "px;FONT-SIZE: 11px; FONT-FAMILY: Arial'>" + dataRow.SelectSingleNode("TEXT").InnerText + "</td></tr><tr height='100%'><td></td></tr></table>";
                m_strClipboard += this.removeHtmlTags(dataRow.SelectSingleNode("TEXT").InnerText);
                // A missing RUN or BLOCKING element counts as false.
                if (XmlUtility.GetTextAsBoolWithDefault(dataRow, "RUN", false))
                    item.isRunnable = true;
                item.showMandatory(XmlUtility.GetTextAsBoolWithDefault(dataRow, "BLOCKING", false));
                m_items.Add(item);
                // Without a browser engine (Mono) no document completes and nothing shows: the item's text is shown
                // plain in the browser's place, and the item is ready as it is.
                if (item.webBrws.Document == null)
                {
                    Label text = new Label();
                    text.Text = removeHtmlTags(dataRow.SelectSingleNode("TEXT").InnerText);
                    text.Bounds = item.webBrws.Bounds;
                    item.Controls.Add(text);
                    text.BringToFront();
                    item_OnReady(item);
                }
                // A blank line separates the items in the copied text.
                m_strClipboard += "\r\n\r\n";
            }
        }

        /// <summary>
        /// this function gets a text and returns the text without the html tags
        /// </summary>
        /// <param name="actionItemText">the text that contain the html tags</param>
        /// <returns>the clean text</returns>
        private string removeHtmlTags(string actionItemText)
        {
            // A browser control is used to parse the HTML; its InnerText gives the visible text
            // with tags and entities resolved.
            WebBrowser brws = new WebBrowser();
            brws.Navigate("about:blank");
            // This pumps messages until the control has been created, because Document cannot be
            // used before then; where the browser control is never created or has no document (Mono without
            // a browser engine), the tags are cut out.
            DateTime until = DateTime.Now.AddSeconds(5);
            while (!brws.Created && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (brws.Document == null)
            {
                brws.Dispose();
                return System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(actionItemText, "<[^>]*>", ""));
            }
            HtmlElement element = brws.Document.CreateElement("BODY");
            element.InnerHtml = actionItemText;
            string text = element.InnerText;
            brws.Dispose();
            return text;
        }

        /// <summary>
        /// events that occurs when an item is ready 
        /// </summary>
        /// <param name="item">the action item that just became ready</param>
        private void item_OnReady(I3ActionItem item)
        {
            ActionItemsCount++;
            // The count is compared with m_itemsAmount, which must be set before any item can
            // raise OnReady. The count is reset so the next load starts again from zero.
            if (ActionItemsCount == m_itemsAmount)
            {
                addItemsToPanel(m_items);
                autoSelect();
                ActionItemsCount = 0;
            }
        }

        /// <summary>
        /// event that called when action is checks\ unchecks
        /// </summary>
        /// <param name="item">the item that was checked / unchecked</param>
        private void item_OnActionChecked(I3ActionItem item)
        {
            setActionButtons();
        }

        /// <summary>
        /// this function adds the items to the UI
        /// </summary>
        /// <param name="arrItems">all the items that should be added to the panel</param>
        private void addItemsToPanel(ArrayList arrItems)
        {
            for (int i = 0; i < arrItems.Count; i++)
            {
                setItemLocation((I3ActionItem)arrItems[i]);
                itemsPanel.Controls.Add((I3ActionItem)arrItems[i]);
                getNextLocation((I3ActionItem)arrItems[i]);
            }
            // If the panel is already a child, Add leaves the collection as it is; BringToFront
            // then keeps it above panelControl1, which serves as its border.
            this.Controls.Add(itemsPanel);
            itemsPanel.BringToFront();
        }

        /// <summary>
        /// sets the next location in which the item view a new item
        /// </summary>
        /// <param name="item">the action item control</param>
        private void setItemLocation(I3ActionItem item)
        {
            item.Location = new Point(itemPos.X, itemPos.Y);
        }

        /// <summary>
        /// this function gets the last item (control) and sets the location of the next control
        /// </summary>
        /// <param name="item">the control</param>
        private void getNextLocation(I3ActionItem item)
        {
            itemPos.X = item.Location.X;
            // Each item overlaps the previous one by 15 pixels; an item 60 pixels high at Y 5 puts
            // the next one at Y 50.
            itemPos.Y = itemPos.Y + item.Height - 15;
        }

        /// <summary>
        /// this function sets the state of the action buttons
        /// </summary>
        private void setActionButtons()
        {
            // Run needs at least one checked runnable item, while Done needs any checked item.
            btnPerformed.Enabled = false;
            btnRun.Enabled = false;
            for (int cnt = 0; cnt < itemsPanel.Controls.Count; cnt++)
            {
                I3ActionItem item = (I3ActionItem)itemsPanel.Controls[cnt];
                if (item.chkBox.Checked)
                {
                    if (item.isRunnable)
                    {
                        btnRun.Enabled = true;
                        btnPerformed.Enabled = true;
                        // Both buttons are already enabled, so the rest of the list makes no
                        // difference.
                        return;
                    }
                    btnPerformed.Enabled = true;
                }
            }
        }

        /// <summary>
        /// this function is the click event of the 'RUN' button
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">the EventArgs</param>
        private void btnRun_Click(object sender, EventArgs e)
        {
            handleItems("run");
        }

        /// <summary>
        /// this function is the click event of the 'DONE' button
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">the EventArgs</param>
        private void btnPerformed_Click(object sender, EventArgs e)
        {
            handleItems("performed");
        }

        /// <summary>
        /// Gathers the params needed for XML Post
        /// </summary>
        /// <param name="action">the action type</param>
        private void handleItems(string action)
        {
            string strReq = "";
            for (int i = 0; i < itemsPanel.Controls.Count; i++)
            {
                I3ActionItem item = (I3ActionItem)itemsPanel.Controls[i];
                if (item.chkBox.Checked)
                {
                    // An empty selection sends an empty rows element; the buttons are disabled in
                    // that state.
                    strReq += "<id>" + item.itemID + "</id>";
                }
            }
            string freeStyle = "<rows>" + strReq + "</rows>";
            DisplayCommunicationInProgress(true);
            this.progReq = this.progReq.Clone();
            this.progReq.setServiceId("in-action-item-progress");
            Request sendRequest = new Request("handle-action-items");
            sendRequest.AddParameter("action", action);
            sendRequest.AddFreeStyleXml(freeStyle);
            // This uses a different service than the list request, and the reply comes back in
            // runPerformCallBack.
            this.progReq.SendProgressRequest(sendRequest.GetData(), true, new clsRequest.RequestCallback(runPerformCallBack), this.strSessionID, "", Wizard);
        }

        /// <summary>
        /// this function checks if the run or the performed task just returned.
        /// </summary>
        /// <param name="strResponse">the response from the server</param>
        private void runPerformCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // The response content is not examined; the list is always cleared and fetched again
            // so it shows the server's current state.
            cleanitemsPanel();
            m_autoSelect = false;
            sendActionItemsReq();
        }

        /// <summary>
        /// removes all the items panel and re create it to its initial state
        /// </summary>
        private void cleanitemsPanel()
        {
            for (int i = itemsPanel.Controls.Count - 1; i >= 0; i--)
            {
                I3ActionItem item = (I3ActionItem)itemsPanel.Controls[i];
                item.OnReady -= new I3ActionItem.ActionItemReady(item_OnReady);
                item.OnActionChecked -= new I3ActionItem.ActionItemChecked(item_OnActionChecked);
                item.Dispose();
            }
            itemsPanel.Controls.Clear();
            itemPos = new Point(5, 5);
        }

        private void StepAISchema_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A confirmation is shown only while items remain; answering Cancel keeps the wizard
            // on this step.
            if (itemsPanel.Controls.Count != 0)
            {
                if (clsMessage.Show("", clsResource.GetTRes("~AImsg1"), Wizard, MessageBoxExIcon.Information, true, true, false).Equals("Cancel"))
                    e.Cancel = true;
            }
        }


        /// <summary>
        /// Event set the current content to clipboard
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void btnClipboard_Click(object sender, EventArgs e)
        {
            try
            {
                // The copied text covers every loaded item, whether checked or not.
                System.Windows.Forms.Clipboard.SetText(this.m_strClipboard);
            }
            catch (Exception ex)
            {
                clsLogger.log("error copy to clipboard", clsLogger.LogLevels.Severe, ex);
                clsMessage msg = new clsMessage();
                ListView btnList = new ListView();
                string btnText = clsResource.GetRes("OK");
                btnList.Items.Add(btnText, "Ok");
                string msgText = clsResource.GetText(new string[] { "AS59" });
                string msgDesc = clsResource.GetTRes("~AIClipboardError");
                msg.Show(msgDesc, msgText, btnList, MessageBoxExIcon.Error, Wizard);
            }

        }
        protected void setAdditionalXml(string xml)
        {
            this.m_additionalXml = xml;
        }
    }

}
