/*
 * A wizard step that asks the server for recommended instances and lets the user install from one
 * of them or from scratch. The constructor builds the layout and, unless editing or uninstalling,
 * sends an asynchronous load whose callback fills the table or skips the step when the reply has
 * no recommend node. The Ignore button sends the selected row's hidden RECOMMED_ID to the server
 * and reloads the table. OnNext sends "handle-recommend", with that ID only when the recommend
 * radio is checked, and moves on only after the server replies. Every request first sets the
 * service ID on the wizard's shared ProgressRequest, and the callbacks set it back to
 * "in-setup-progress".
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.applications.steps;

namespace com.precise.shared.apptierBase
{
    public class BaseStepRecommend : BaseApptierStep
    {
        public const string STEP_NAME = "StepRecommend";
        private const string RECOMMED_ID = "RECOMMED_ID";

        /// <summary>
        /// Filled from the server reply; its hidden RECOMMED_ID column supplies the ID for the
        /// Ignore and Next requests.
        /// </summary>
        private PreciseTable m_tableRecommendInstances;
        private PrecisePanel m_panelRecommendInstances;
        /// <summary>
        /// Holds the ID sent by the most recent OnNext with the recommend radio checked.
        /// </summary>
        private string m_recommedId;
        private BaseAppTierWizard m_wizard;
        private PreciseButton m_btnIgnore;

        private PreciseRadio m_radioRecommendInstall;
        private PreciseRadio m_radioScratchInstall;

        private bool m_isCluster;
        private bool m_isUninstall;
        private bool m_isEdit;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text     = "BaseStepRecommend";
        }
        
        #endregion
        
        /// <summary>
        /// Created by InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The flags choose behaviour: edit and uninstall skip the initial load, and edit,
        /// uninstall or cluster skip the step when it is shown.
        /// </summary>
        public BaseStepRecommend(BaseAppTierWizard wizard, string nextStep, bool isCluster, bool isUninstall, bool isEdit)
            : base(wizard)
        {
            InitializeComponent();
            m_wizard = wizard;

            this.StepDescription = clsResource.GetRes(getDescriptionResource());

            this.StepTitle = wizard.Title;
            this.Name = STEP_NAME;
            this.ShowingStep += new ShowStepEventHandler(BaseStepRecommend_ShowingStep);
            this.NextStep = nextStep;
            m_isEdit = isEdit;
            m_isCluster = isCluster;
            m_isUninstall = isUninstall;
            Bitmap image = ImageManager.GetImage("application_step_recommend");
            PrecisePicture picture = new PrecisePicture();
            this.Controls.Add(picture);
            picture.Location = new Point(19, 40);
            picture.Size = image.Size;
            picture.Image = image;

            PreciseLabel stepDesc = new PreciseLabel();
            this.Controls.Add(stepDesc);
            stepDesc.Location = Locator.RightAndDown(picture, 5, 3);
            stepDesc.Size = new Size(this.Width - 40, 15);
            stepDesc.Text = clsResource.GetRes("APPLICATIONS_10101");
            stepDesc.FontType = PreciseLabel.LabelType.SMALLER_BLUE;

            PreciseLabel label = new PreciseLabel();
            this.Controls.Add(label);
            label.Location = Locator.Down(picture, 10);
            label.Size = new Size(this.Width - 30, 42);
            label.Text = clsResource.GetRes("APPLICATIONS_10065");
            label.FontType = PreciseLabel.LabelType.EXPLANATION_SMALL_APPLICATION;

            m_radioRecommendInstall = new PreciseRadio();
            m_radioScratchInstall = new PreciseRadio();

            // The initial Checked values are set before the handlers are attached, so those
            // handlers, which touch the table created later in AddControlsToRecommendPanel, don't
            // run before it exists.
            m_radioRecommendInstall.Checked = true;
            m_radioScratchInstall.Checked = false;

            m_radioRecommendInstall.CheckedChanged += new EventHandler(m_radioRecommendInstall_CheckedChanged);
            m_radioScratchInstall.CheckedChanged += new EventHandler(m_radioScratchInstall_CheckedChanged);

            m_radioRecommendInstall.Text = clsResource.GetRes("5112");
            m_radioScratchInstall.Text = clsResource.GetRes("5113");


            m_radioRecommendInstall.Location = Locator.Down(label, 50);

            // The panel is sized before the scratch radio is placed, because that radio's offset
            // uses the panel height plus 20.
            m_panelRecommendInstances = new PrecisePanel();
            m_panelRecommendInstances.Size = new Size(this.Width - 19, 144);
            m_panelRecommendInstances.Location = new Point(19, m_radioRecommendInstall.Location.Y + 30);
            m_panelRecommendInstances.Name = "RecommendInstancesPanel";

            m_radioScratchInstall.Location = Locator.Down(m_radioRecommendInstall, m_panelRecommendInstances.Size.Height + 20);

            this.Controls.Add(m_radioRecommendInstall);
            this.Controls.Add(m_radioScratchInstall);

            // Runs last, since it adds the table into the panel built above and may start the
            // server load.
            AddControlsToRecommendPanel();
        }

        void m_radioScratchInstall_CheckedChanged(object sender, EventArgs e)
        {
            m_panelRecommendInstances.Enabled = false;
            m_tableRecommendInstances.Enabled = false;
        }

        void m_radioRecommendInstall_CheckedChanged(object sender, EventArgs e)
        {
            m_panelRecommendInstances.Enabled = true;
            m_tableRecommendInstances.Enabled = true;
        }

        /// <summary>
        /// Points the next step's PreviousStep back here on each show; SkeepCurrentStep clears that
        /// link again when the step is skipped.
        /// </summary>
        private void BaseStepRecommend_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent("4499");

            m_wizard.GetStep(NextStep).PreviousStep = STEP_NAME;

           if (m_isEdit || m_isUninstall || m_isCluster)
           {
               SkeepCurrentStep();
           }
        }

        /// <summary>
        /// Restores the setup service ID, unlinks the next step's PreviousStep from this step and
        /// advances the wizard.
        /// </summary>
        private void SkeepCurrentStep()
        {
            m_wizard.ProgressRequest.setServiceId("in-setup-progress");
            m_wizard.GetStep(NextStep).PreviousStep = "";
            Wizard.MoveNext();
        }
        private void AddControlsToRecommendPanel()
        {

            m_tableRecommendInstances = new PreciseTable(m_wizard, "recommend");
            m_tableRecommendInstances.AllowHorizontalScrollBar = false;
            m_tableRecommendInstances.SelectionChanged += new EventHandler(m_tableRecommendInstances_SelectionChanged);
            m_tableRecommendInstances.Location = new Point(0, 10);
            // Fills the panel minus padding, for example a 400×144 panel with the table at (0, 10)
            // gives 380×104.
            m_tableRecommendInstances.Size = getSize(m_panelRecommendInstances, m_tableRecommendInstances.Location, 20, 30);
           
            initRecommendTableColumns();

            m_panelRecommendInstances.Controls.Add(m_tableRecommendInstances);

            m_btnIgnore = new PreciseButton();
            m_btnIgnore.Click += new EventHandler(m_btnIgnore_Click);
            m_btnIgnore.Text = clsResource.GetRes("APPLICATIONS_10077");
            // Right-aligned with a 41-pixel margin and flush with the panel bottom.
            m_btnIgnore.Location = new Point(m_panelRecommendInstances.Width - m_btnIgnore.Width - 41, m_panelRecommendInstances.Height - m_btnIgnore.Height);

            m_panelRecommendInstances.Controls.Add(m_btnIgnore);

            this.Controls.Add(m_panelRecommendInstances);

            // Ignore starts disabled; SelectionChanged enables it once a row is selected.
            setEnableRecommendButtons(false);
            if (!m_isEdit && !m_isUninstall)
                LoadRecommendInstances();
           
        }

        /// <summary>
        /// The load is asynchronous: the request goes out on the "in-applications-streaming"
        /// service and loadInstancesCallback handles the reply.
        /// </summary>
        private void LoadRecommendInstances()
        {
            clsProgressRequest progress = m_wizard.ProgressRequest;
            progress.setServiceId("in-applications-streaming");

            // Built from the technology, environment and tier held in static fields of
            // clsBaseApptierWizard, plus the cluster flag.
            Request tableRequest = StepInstallApplication.GetLoadInstancesRequest(true,
                                                                    clsBaseApptierWizard.m_technolgy,
                                                                    clsBaseApptierWizard.m_environment,
                                                                    clsBaseApptierWizard.m_tier, m_isCluster);


            progress.SendProgressRequest(tableRequest.GetData(), true, new clsRequest.clsRequest.RequestCallback(loadInstancesCallback), m_wizard.SessionID, "", m_wizard, null);
        }

        /// <summary>
        /// Parses the reply as XML and searches for a recommend node anywhere in it.
        /// </summary>
        private void loadInstancesCallback(string result)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(result);
            XmlNode recommend = xdoc.SelectSingleNode("//recommend");
            // The panel is taken off first and added back only when a recommend node exists, so an
            // empty reply leaves the step without it.
            this.Controls.Remove(m_panelRecommendInstances);

            if (recommend == null)
            {
                // A cluster setup stays on the step here; otherwise the step is skipped.
                if (!m_isCluster)
                    SkeepCurrentStep();
            }
            else
            {
                this.Controls.Add(m_panelRecommendInstances);
                m_panelRecommendInstances.Visible = true;

                m_tableRecommendInstances.ClearRows();
                m_tableRecommendInstances.Fill(recommend, null);
                m_tableRecommendInstances.ResizeColumns(true);
            }

            // The row count is checked whether or not a node was found; with rows, the first is
            // selected and Next is enabled.
            if (m_tableRecommendInstances.Rows.Count > 0)
            {
                this.Enabled = true;
                m_tableRecommendInstances.Rows[0].Selected = true;
                m_wizard.NextEnabled = true;
            }

            m_wizard.ProgressRequest.setServiceId("in-setup-progress");

        }

        /// <summary>
        /// Subtracts both the padding and the control's location from the container size; a
        /// negative result is possible when the padding is larger than the container.
        /// </summary>
        private Size getSize(Control container, Point location, int paddingWidth, int paddingHeight)
        {
            Size containerSize = new Size(container.Size.Width, container.Size.Height);
            containerSize.Width -= paddingWidth;
            containerSize.Width -= location.X;

            containerSize.Height -= paddingHeight;
            containerSize.Height -= location.Y;

            return containerSize;
        }

        /// <summary>
        /// The button is disabled before anything else, so a second click can't send another
        /// request; with no selection it stays disabled until the selection changes.
        /// </summary>
        private void m_btnIgnore_Click(object sender, EventArgs e)
        {
            m_btnIgnore.Enabled = false;

            if (m_tableRecommendInstances.SelectedRows.Count == 0)
            {
                return;
            }

            // Reads the hidden ID column of the first selected row.
            string id = m_tableRecommendInstances.GetCellValue(m_tableRecommendInstances.SelectedRows[0].Index, RECOMMED_ID);

            Request req = new Request("set-recommend-ignore");
            req.AddParameter("recommend-id", id);


            clsProgressRequest progress = m_wizard.ProgressRequest;
            progress.setServiceId("in-applications-simple");
            progress.SendProgressRequest(req.GetData(), true, new clsRequest.clsRequest.RequestCallback(setIgnoreCallback), m_wizard.SessionID, "", m_wizard, null);

        }

        /// <summary>
        /// Reloads the table so it reflects the change, then re-enables the button.
        /// </summary>
        private void setIgnoreCallback(string response)
        {
            LoadRecommendInstances();

            m_btnIgnore.Enabled = true;
        }

        private void m_tableRecommendInstances_SelectionChanged(object sender, EventArgs e)
        {
            this.setEnableRecommendButtons(m_tableRecommendInstances.SelectedRows.Count != 0);
        }

        /// <summary>
        /// Ignore is the only button this toggles.
        /// </summary>
        private void setEnableRecommendButtons(bool enable)
        {
            m_btnIgnore.Enabled = enable;
        }

        private void initRecommendTableColumns()
        {
            m_tableRecommendInstances.Columns.Clear();

            // The ID column is hidden but still readable through GetCellValue for the Ignore and
            // Next requests.
            m_tableRecommendInstances.SetHiddenColumn(RECOMMED_ID);

            m_tableRecommendInstances.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10011", "INSTANCE", null, 25, null, true, false, false);
            m_tableRecommendInstances.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10008", "SERVER", null, 25, null, true, false, false);
            // The three visible columns use width values 25, 25 and 50, which add up to 100.
            m_tableRecommendInstances.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10032", "SOURCE_DESCRIPTION_TEXT", "SOURCE_DESCRIPTION", 50, null, false, false, false);

            m_tableRecommendInstances.ResizeColumns(true);
        }

        /// <summary>
        /// Uninstall returns "133" for a cluster and "112" otherwise; every other case returns
        /// "122".
        /// </summary>
        private String getDescriptionResource()
        {
            if (m_isUninstall)
            {
                if (m_isCluster)
                    return "133";

                return "112";
            }
            
            return "122";
        }

        public override void OnNext()
        {
            // The next step is marked for reload before any check, so it stays marked even when
            // the method returns early.
            m_wizard.GetStep(NextStep).ReloadStep = true;

            SetupRequest req = new SetupRequest("handle-recommend");

            if (m_radioRecommendInstall.Checked)
            {
                // With the recommend option chosen but no row selected, no request is sent and the
                // wizard stays on this step.
                if (m_tableRecommendInstances.SelectedRows.Count == 0)
                    return;

                m_recommedId = m_tableRecommendInstances.GetCellValue(m_tableRecommendInstances.SelectedRows[0].Index, RECOMMED_ID);
                req.AddParameter("recommend-id", m_recommedId);
            }

            // The progress display stays on until NextCallback turns it off, so the wizard does
            // not move forward until the server replies.
            DisplayCommunicationInProgress(true);
            m_wizard.ProgressRequest.setServiceId("in-setup-progress");
            clsProgressRequest progress = m_wizard.ProgressRequest;
            progress.setServiceId("in-setup-progress");
            progress.SendProgressRequest(req.GetData(), true, new clsRequest.clsRequest.RequestCallback(NextCallback), m_wizard.SessionID, "", m_wizard, null);
        }

        /// <summary>
        /// base.OnNext runs only here, after the "handle-recommend" request has returned.
        /// </summary>
        private void NextCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            base.OnNext();
        }
    }
}
