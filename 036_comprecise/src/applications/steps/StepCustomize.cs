/*
 * A wizard step in which the user lays out an environment's tiers and connections in a DragAndDrop
 * panel and saves them to the server. Activating the step hooks a click relay across the window
 * and sends "custom-start". Its reply loads the panel and then triggers a "get-technologies"
 * request that fills the add button's list. Adding a tier asks the server through
 * "custom-add-apptier" and places the tier at the coordinates the server returns. m_isSaveRequired
 * is set by the panel's change event and cleared after a load or a save. m_saveFromNext and
 * m_saveFromClose tell the shared save callback whether to advance or close the form afterwards.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.applications.dialogs;
using com.precise.applications.draw;
using com.precise.shared;
using com.precise.applications.map;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.Shared;

#endregion

namespace com.precise.applications.steps
{
    public class StepCustomize : BaseApplicationStep
    {
        public static String IMAGE_SAVE_TO_DISK = "save_to_disk";
        public static String IMAGE_CONNECT_APPTIER = "conntect_apptier_arrow";

        public delegate void GeneralClickDelegate(Object sender);
        /// <summary>
        /// Raised with the clicked control for clicks on any control reached from the top-level
        /// window once ActivateStep has run.
        /// </summary>
        public event GeneralClickDelegate GeneralClickEvent;
        private PreciseImageButtonCombo m_btnAdd;
        public PreciseButton m_btnConnect;
        private PreciseButton m_btnSave;
        private DragAndDrop m_pnlDrag;
        /// <summary>
        /// True after the drag panel reports a change. It is cleared when data is loaded from, or
        /// saved to, the server.
        /// </summary>
        private bool m_isSaveRequired;
        /// <summary>
        /// These two flags choose what SaveEnvironmentCallback does once the save reply arrives.
        /// </summary>
        private bool m_saveFromNext;
        private bool m_saveFromClose;

        /// <summary>
        /// Constructor
        /// </summary>
        public StepCustomize(PreciseMainForm main)
            : base(main, "ApplicationCustomize")
        {
            setTitleResource("APPLICATIONS_10092");
            setExplanationResource("APPLICATIONS_EMPTY");
            AddExplanation();
            AddDragDropPanel();
            AddButtons();
        }

 
        
        #region clicks
        /// <summary>
        /// Unlike the combo's version, this recursion skips no control type. Each call adds one
        /// more GeneralClickHandler subscription on every control.
        /// </summary>
        private void UpdateClickEventForAllRecursive(Control control)
        {
            if (control == null)
            {
                return;
            }

            control.Click += GeneralClickHandler;

            foreach (Control itemControl in control.Controls)
            {
                UpdateClickEventForAllRecursive(itemControl);
            }
        }


        private void GeneralClickHandler(Object sender, EventArgs e)
        {
            if (GeneralClickEvent != null)
            {
                GeneralClickEvent(sender);
            }
        }
        #endregion

        public override bool ActivateStep()
        {
            base.ActivateStep();
            // If the step is not yet inside a window, TopLevelControl is null and the recursion
            // returns at once.
            UpdateClickEventForAllRecursive(this.TopLevelControl);
            RequestCustomStart();
            // Always returns false to the caller, after starting the asynchronous load.
            return false;
        }

        protected override void btnCancel_Click(Object sender, EventArgs e)
        {
            // The panel's connection handling runs before its state is serialized for the save.
            m_pnlDrag.ConnectionCancelIfRequired();
            // The close itself happens in SaveEnvironmentCallback, only after the server answers
            // the save.
            m_saveFromClose = true;
            SaveEnvironment();
        }

        #region request custom-start handlers
        private void RequestCustomStart()
        {
            Request request = new Request("custom-start");
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            // The busy state is switched off again in RequestCustomStartCallback.
            GetMainForm().CommunicationInProgress(true);
            GetMainForm().SendRequest("in-applications-simple", request, RequestCustomStartCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void RequestCustomStartCallback(XmlDocument response)
        {
            m_pnlDrag.LoadApptiersAndConnections(response);
            GetMainForm().CommunicationInProgress(false);
            // Cleared after loading, so content that just came from the server is not treated as
            // an unsaved edit.
            m_isSaveRequired = false;
            // Technologies are requested only after the start reply, which chains the two requests
            // in order.
            FillTechnologies();
        }
        #endregion

        private void AddExplanation()
        {
            PreciseLabel lblExplanation = new PreciseLabel();
            Controls.Add(lblExplanation);
            lblExplanation.Location = new System.Drawing.Point(20, 100);
            lblExplanation.Size = new System.Drawing.Size(600, 50);
            lblExplanation.Text = clsResource.GetRes("APPLICATIONS_10093");
            lblExplanation.BringToFront();
        }

        private void AddDragDropPanel()
        {
            m_pnlDrag = new DragAndDrop(this, true, false);
            Controls.Add(m_pnlDrag);
            m_pnlDrag.Location = new System.Drawing.Point(20, 235);
            m_pnlDrag.BringToFront();
            m_pnlDrag.ItemsChangedEvent += pnlDrag_ItemsChangedEvent;
        }

        private void pnlDrag_ItemsChangedEvent()
        {
            m_isSaveRequired = true;
        }

        #region technologies combo
        private void FillTechnologies()
        {
            Request request = new Request("get-technologies");

            request.AddParameter("is-cluster", "false");
            GetMainForm().SendRequest("in-applications-simple", request, fillTechnologiesCallback, true, null, true, false, false, clsLogger.LogLevels.Fine);
        }

        private void fillTechnologiesCallback(XmlDocument response)
        {
            // Cleared first because every activation or template save refills the list, and
            // filling alone would repeat entries.
            m_btnAdd.ClearItems();
            m_btnAdd.FillFromXml(response, "technologies");
        }
        #endregion

        private void AddButtons()
        {
            int height = 32;
            m_btnAdd = new PreciseImageButtonCombo();
            m_btnAdd.Text = "   " + clsResource.GetRes("APPLICATIONS_10099");
            m_btnAdd.Location = new System.Drawing.Point(20, 183);
            m_btnAdd.SetImagePrefix("apptier_");
            m_btnAdd.SetSize(85, height);
            Controls.Add(m_btnAdd);
            m_btnAdd.Changed += AddApptier;
            m_btnAdd.BeforeShowListEvent += m_btnAdd_BeforeShowListEvent;
            m_btnAdd.AddToControlsInArea(m_pnlDrag);
            m_btnConnect = new PreciseButton();
            m_btnConnect.Text = "      " + clsResource.GetRes("APPLICATIONS_10100");
            m_btnConnect.Location = Locator.Right(m_btnAdd,-4);
            m_btnConnect.BackColor = Color.White;
            m_btnConnect.SetImagePrefix("conntect_apptier_arrow_");
            m_btnConnect.Width = 85;
            m_btnConnect.Height = height;
            Controls.Add(m_btnConnect);
            m_btnConnect.BringToFront();
            m_btnConnect.Click += AddConnection;
            m_btnSave = new PreciseButton();
            m_btnSave.Text = "      " + clsResource.GetRes("APPLICATIONS_10098");
            m_btnSave.Location = Locator.Right(m_btnConnect, 10);
            m_btnSave.SetImagePrefix("save_to_disk_");
            m_btnSave.Width = 126;
            m_btnSave.Height = height;
            m_btnSave.BringToFront();
            Controls.Add(m_btnSave);
            m_btnSave.Click += m_btnSave_Click;
            m_btnAdd.listenToEvents(GetMainForm());
        }

        private void m_btnAdd_BeforeShowListEvent()
        {
        }

        private void m_btnSave_Click(Object sender, EventArgs e)
        {
            m_pnlDrag.ConnectionCancelIfRequired();
            // Saving as a template goes through a dialog, not through custom-save-environment.
            openSaveAsTemplateDialog();
        }

        public void UpdateConnectionMode(bool connect)
        {
            // Lets other code show the connect button as pressed or released to match the panel's
            // connection mode.
            m_btnConnect.SetPressed(connect);
        }

        #region add connection
        private void AddConnection(Object sender, EventArgs e)
        {
            m_pnlDrag.ConnectionAdd();
        }
        #endregion

        #region add component
        public void AddApptier(Object sender, EventArgs e)
        {
            RequestApptierAdd();
            // The tier itself appears later, in RequestApptierAddCallback, when the server
            // replies.
            m_pnlDrag.SendToBack();
        }

        private void RequestApptierAdd()
        {
            Request request = new Request("custom-add-apptier");
            // The reply handler reads GetCode again, so the code it uses is whatever the button
            // holds when the reply arrives.
            request.AddParameter("technology-code", m_btnAdd.GetCode());
            request.AddParameter("apptier-name", m_btnAdd.GetValue());
            GetMainForm().SendRequest("in-applications-simple", request, RequestApptierAddCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void RequestApptierAddCallback(XmlDocument response)
        {
            // Takes the first apptier element anywhere in the reply. Each field is read with a
            // mandatory getter, and x and y give the tier's position in the panel.
            XmlNode nodeApptier = response.SelectSingleNode("//apptier");
            String apptierId = XmlUtility.GetChildTextMandatory(nodeApptier, "apptier-id");
            String apptierName = XmlUtility.GetChildTextMandatory(nodeApptier, "apptier-name");
            bool isRenameEnabled = XmlUtility.GetChildTextMandatoryAsBool(nodeApptier, "rename-enabled");
            bool isDeleteEnabled = XmlUtility.GetChildTextMandatoryAsBool(nodeApptier, "delete-enabled");
            int x = XmlUtility.GetChildTextMandatoryAsInt(nodeApptier, "x");
            int y = XmlUtility.GetChildTextMandatoryAsInt(nodeApptier, "y");
            m_pnlDrag.AddApptier(m_btnAdd.GetCode(), apptierId, apptierName, isRenameEnabled, isDeleteEnabled, "map_apptier_empty", x, y);
        }
        #endregion


        #region next process
        protected override void btnNext_Click(Object sender, EventArgs e)
        {
            m_saveFromNext = true;
            // Next only advances, so the close flag is cleared in case an earlier path set it.
            m_saveFromClose = false;
            m_pnlDrag.ConnectionCancelIfRequired();
            SaveEnvironment();
            
        }

        #region request custom-save-environment
        private void SaveEnvironment()
        {
            Request request = new Request("custom-save-environment");
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            // The panel's whole layout goes with the request as embedded XML, together with the
            // environment name.
            request.AddFreeStyleXml(m_pnlDrag.toXml().OuterXml);
            GetMainForm().SendRequest("in-applications-simple", request, SaveEnvironmentCallback, true, null, true, false, false, clsLogger.LogLevels.Fine);
        }

        private void SaveEnvironmentCallback(XmlDocument response)
        {
            // Assumes the hosting form is an ApplicationsForm; the save reply is used to rebuild
            // its steps before any navigation.
            ApplicationsForm main = (ApplicationsForm)GetMainForm();
            main.InitSteps(response);
            m_isSaveRequired = false;
            if (m_saveFromNext)
            {
                MoveToNextStep();
            }
            // The two flags are checked separately, and SaveIfRequired clears both, so a save from
            // there only rebuilds the steps.
            if (m_saveFromClose)
            {
                GetMainForm().NiceClose();
            }
        }

        private void openSaveAsTemplateDialog()
        {
            DialogSaveTemplate dialogSave = new DialogSaveTemplate(GetMainForm(),m_pnlDrag.toXml().OuterXml);
            dialogSave.ShowDialog();
            // After a successful template save, the step reloads from the server, which also
            // refills the technologies list.
            if (dialogSave.SavedOk)
            {
                m_isSaveRequired = false;
                RequestCustomStart();
            }
        }
        #endregion
        #endregion



        #region prev process
        protected override void btnBack_Click(Object sender, EventArgs e)
        {
            // SaveEnvironment only sends the request, so the base back navigation runs before the
            // save reply is handled.
            SaveIfRequired();
            base.btnBack_Click(sender, e);
        }
        #endregion

        #region save navigation
        public override bool LeaveStepByNavigation()
        {
            // Reports whether a save was started, after the base class has done its own leave
            // handling.
            bool didSave = SaveIfRequired();
            base.LeaveStepByNavigation();
            return didSave;
        }
        #endregion

        /// <summary>
        /// Returns true only when there are unsaved changes and the user answers yes to the prompt.
        /// It then sends the save with both flags cleared, so the callback neither advances nor
        /// closes.
        /// </summary>
        private bool SaveIfRequired()
        {
            if (!m_isSaveRequired)
            {
                return false;
            }
            if (!clsMessage.ShowYesNo("APPLICATIONS_10096", null, MessageBoxExIcon.Question, GetMainForm()))
            {
                return false;
            }
            m_saveFromNext = false;
            m_saveFromClose = false;
            SaveEnvironment();
            return true;
        }
    }
}
