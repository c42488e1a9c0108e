/*
 * Runs a wizard that creates or edits an application, with a left bar of steps and a panel that
 * shows the current step. InitSteps builds one ordered list of StepDetails. Entries without a step
 * object act as headers, and the others are real steps that are also registered with the base
 * form. When an XML document is given, its application element decides which steps are added,
 * their order and their status icons. MoveStep and MoveToStep change the current index into that
 * list, and every navigation rebuilds the whole left bar through LeftBarStepSetCurrent.
 * EnvironmentName and HasInstances are static, so they hold the values from the most recently
 * loaded document across all instances.
 */
#region Usings

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.applications.draw;
using com.precise.applications.leftbar;
using com.precise.applications.map;
using com.precise.applications.steps;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.Shared;
using XmlNode=System.Xml.XmlNode;

#endregion

namespace com.precise.applications
{
    public class ApplicationsForm : PreciseMainForm
    {
        #region constants

        public const string APPLICATION_IMAGE_STEP_EMPTY = "application_step_empty";
        public const string APPLICATION_IMAGE_STEP_FULL = "application_step_full";
        public const string APPLICATION_IMAGE_STEP_RECOMMEND = "application_step_recommend";
        public const string APPLICATION_IMAGE_STEP_ACTION_ITEM = "application_step_action_item";
        public const string APPLICATION_LEGEND_EXPLAIN = "application_legend_explain";
        public const string APPLICATION_LEGEND_ARROW = "application_legend_arrow";
        public const string APPLICATION_LEFT_IMAGE = "application_left";
        public const string APPLICATION_STEP_IMAGE = "application_step";

        public const string APPLICATION_IMAGE_STEP_BAR_INDENT = "application_step_bar_indent";
        public const string APPLICATION_IMAGE_STEP_BAR_INDENT_HOVER = "application_step_bar_indent_hover";
        public const string APPLICATION_IMAGE_STEP_BAR_INDENT_SMALL = "application_step_bar_indent_small";
        public const string APPLICATION_IMAGE_STEP_BAR_INDENT_SMALL_HOVER = "application_step_bar_indent_small_hover";
        public const string APPLICATION_IMAGE_STEP_BAR_TITLE = "application_step_bar_title";
        public const string APPLICATION_IMAGE_STEP_BAR_TITLE_SMALL = "application_step_bar_title_small";

        public const string APPLICATION_IMAGE_STEP_BAR_INDENT_SELECTED = "application_step_bar_indent_selected";
        public const string APPLICATION_IMAGE_STEP_BAR_INDENT_SELECTED_SMALL = "application_step_bar_indent_selected_small";
        public const string APPLICATION_IMAGE_STEP_BAR_TITLE_SELECTED = "application_step_bar_title_selected";
        public const string APPLICATION_IMAGE_STEP_BAR_TITLE_SELECTED_SMALL = "application_step_bar_title_selected_small";


        public const string SERVICE_APPLICATIONS_PROGRESS = "in-applications-progress";
        public const string SERVICE_APPLICATIONS_STREAMING = "in-applications-streaming";
        public const string SERVICE_APPLICATIONS_SIMPLE = "in-applications-simple";

        public const string PARAMETER_IS_CLUSTER = "is-cluster";
        public const string PARAMETER_REFRESH = "refresh";
        public const string PARAMETER_ENVIRONMENT_NAME = "environment-name";
        public const string PARAMETER_APPTIER_NAME = "apptier-name";
        public const string PARAMETER_TECHNOLOGY_CODE = "technology-code";

        public const string COLUMN_INSTANCE_NAME = "INSTANCE_NAME";
        public const string COLUMN_INSTANCE_SERVER_NAME = "INSTANCE_SERVER_NAME";
        public const string COLUMN_INSTANCE_ID = "INSTANCE_ID";
        public const string COLUMN_FIRST_INSTANCE_ID = "FIRST_INSTANCE_ID";
        public const string COLUMN_CLUSTER_ID = "CLUSTER_ID";
        public const string COLUMN_CLUSTER_NAME = "CLUSTER_NAME";
        public const string COLUMN_INSTANCES_AMOUNT = "INSTANCES_AMOUNT";

        public const string INSTANCE_NAME_RESOURCE  ="APPLICATIONSINSTALLCOLUMNS_10011";
        public const string INSTANCE_SERVER_NAME_RESOURCE = "APPLICATIONSINSTALLCOLUMNS_10008";
        public const string CLUSTER_NAME_RESOURCE = "APPLICATIONSINSTALLCOLUMNS_10019";
        public const string ENVIRONMENT_LINKS_RESOURCE = "APPLICATIONS_10025";
        public const string INSTANCES_AMOUNT_RESOURCE = "APPLICATIONSINSTALLCOLUMNS_10020";

        public const string MAIN_TITLE = "APPLICATIONS_10002";
        public const string STEP_DEFINE_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10016";
        public const string STEP_CHOOSE_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10017";
        public const string STEP_CUSTOMIZE_APPTIERS_RESOURCE = "APPLICATIONSSTEP_10023";
        public const string STEP_INSTALL_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10018";
        public const string STEP_CUSTOMIZE_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10019";
        public const string STEP_SLA_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10020";
        public const string STEP_LOCATIONS_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10022";

        public const string STEP_ACTION_ITEMS_HEADER_RESOURCE = "APPLICATIONSSTEP_10063";
        public const string STEP_ACTION_ITEMS_APPLICATION_RESOURCE = "APPLICATIONSSTEP_10064";
        public const string STEP_INSTALL_INFRASTRUCTURE_APPLICATION_RESOURCE = "APPLICATIONS_10062";
        /// <summary>
        /// Starting x of every left bar row. When the list has more than 18 entries,
        /// GetStepBarPanel adds 1, so rows start at x = 0.
        /// </summary>
        private const int LEFTBAR_LOCATION_BASE = -1;
        /// <summary>
        /// Entry names may begin with one of these markers. LeftBarGetRealStepName strips it before
        /// names are compared or displayed, and hidden entries are shown only inside the group that
        /// holds the selection.
        /// </summary>
        public const string LEFTBAR_HIDDEN_PREFIX = " HIDDEN ";
        public const string LEFTBAR_INDENT_PREFIX = " INDENT ";

        public const string ELEMENT_APPTIER = "apptier";
        public const string ELEMENT_X = "x";
        public const string ELEMENT_Y = "y";


        public const string APPLICATION_NAME = "application-name";
        public const string APPLICATION_ID = "application-id";
        public const string APPLICATION = "application";
        public const string APPTIERS = "apptiers";
        public const string APPLICATION_TYPE = "application-type";
        public const string DB_VENDOR = "db-vendor";

        #endregion

        #region components

        private PrecisePanel pnlStep;
        private PrecisePanel pnlLeftBar;
        private PreciseLabel lblBigHeader;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlStep = new PrecisePanel();
            this.pnlLeftBar = new PrecisePanel();
            this.lblBigHeader = new PreciseLabel();
            this.SuspendLayout();
            // 
            // pnlStep
            // 
            this.pnlStep.BackColor = Color.Transparent;
            this.pnlStep.DoGotFocus = false;
            this.pnlStep.DrawBorder = false;
            this.pnlStep.Location = new System.Drawing.Point(174 , 0);
            this.pnlStep.Name = "pnlStep";
            this.pnlStep.Size = new System.Drawing.Size(826 , 712);
            this.pnlStep.TabIndex = 4;
            // 
            // pnlLeftBar
            // 
            this.pnlLeftBar.AutoScroll = true;
            this.pnlLeftBar.BackColor = Color.Transparent;
            this.pnlLeftBar.DoGotFocus = false;
            this.pnlLeftBar.DrawBorder = false;
            this.pnlLeftBar.Location = new System.Drawing.Point(11 , 81);
            this.pnlLeftBar.Name = "pnlLeftBar";
            this.pnlLeftBar.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.pnlLeftBar.Size = new System.Drawing.Size(166 , 551);
            this.pnlLeftBar.TabIndex = 3;
            // 
            // lblBigHeader
            // 
            this.lblBigHeader.AutoSize = true;
            this.lblBigHeader.BackColor = Color.Transparent;
            this.lblBigHeader.DoGotFocus = false;
            this.lblBigHeader.DrawBorder = false;
            this.lblBigHeader.EnableChangeColor = false;
            this.lblBigHeader.Font = new System.Drawing.Font("Arial" , 20F , System.Drawing.FontStyle.Bold , System.Drawing.GraphicsUnit.Pixel);
            this.lblBigHeader.FontType = PreciseLabel.LabelType.TITLE_HUGE_APPLICATION;
            this.lblBigHeader.ForeColor = Color.FromArgb(((int)(((byte)(116)))) , ((int)(((byte)(116)))) , ((int)(((byte)(116)))));
            this.lblBigHeader.Location = new System.Drawing.Point(18 , 22);
            this.lblBigHeader.Name = "lblBigHeader";
            this.lblBigHeader.ShowFocus = false;
            this.lblBigHeader.Size = new System.Drawing.Size(68 , 24);
            this.lblBigHeader.TabIndex = 0;
            this.lblBigHeader.TabStop = false;
            this.lblBigHeader.Text = "label1";
            // 
            // ApplicationsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F , 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1000 , 712);
            this.Controls.Add(this.pnlStep);
            this.Controls.Add(this.lblBigHeader);
            this.Controls.Add(this.pnlLeftBar);
            this.Font = new System.Drawing.Font("Arial" , 11F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "ApplicationsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion


        /// <summary>
        /// Static and overwritten by each InitStepsAdditional call, so every instance reads the
        /// values of the last document loaded.
        /// </summary>
        public static string EnvironmentName;
        public static bool HasInstances = false;


        /// <summary>
        /// Holds every left bar entry in display order, headers included. m_currentStepIndex and
        /// the indexes found by MoveToStep point into this list.
        /// </summary>
        private ArrayList m_stepsDetails;
        private string m_entityId;
        private int m_currentStepIndex = 0;
        /// <summary>
        /// Stays true until a document is loaded. LeftBarCreateStep and InitStepsCustomize read it
        /// to disable or mark the locations step.
        /// </summary>
        private bool m_isLocationsEnabled = true;

        private StepChooseApplication m_stepChooseApplication;
        private StepSla m_stepSla;
        private StepCustomize m_stepCustomize;
        private StepLocations m_stepLocations;
        private StepActionItems m_stepActionItems;

        private PrecisePanel m_selectedStepBarPanel;
        private PrecisePicture m_legendArrow;
        private PrecisePicture m_legendExplain;

        /// <summary>
        /// Builds only the designer layout. It starts no session, loads no images and sets no
        /// entity id.
        /// </summary>
        private ApplicationsForm()
        {
            InitializeComponent();
        }

        public ApplicationsForm(clsProgressRequest  progressRequestor, string entiryId) : base(progressRequestor)
        {
            m_entityId = entiryId;
            InitializeComponent();

            // Registers a process-wide message filter through Application.AddMessageFilter, so the
            // filter sees messages beyond this form.
            Application.AddMessageFilter(GlobalMouseHandler.getInstance());

            // Making MinimumSize and MaximumSize both equal to the designer size keeps the form
            // from being resized.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimumSize = Size;
            MaximumSize = Size;

            SetProgressImage(false);

            // Must run before the legend handlers below are attached, because this call creates
            // m_legendArrow and m_legendExplain.
            InitImages();

            m_progressRequestor.setServiceId(SERVICE_APPLICATIONS_STREAMING);
            // Sets the streaming service id first, so the synchronized session starts against that
            // service.
            m_progressRequestor.StartSessionSynchronized(this);

            m_legendArrow.MouseHover += new EventHandler(m_legendArrow_MouseHover);
            m_legendArrow.MouseLeave += new EventHandler(m_legendArrow_MouseLeave);

            lblBigHeader.Text = clsResource.GetRes("APPLICATIONS_10001");
            Text = clsResource.GetRes(MAIN_TITLE);

            this.SetProgressImage(false);
            this.BackgroundImage = ImageManager.GetImage(APPLICATION_LEFT_IMAGE);
            this.DoubleClick += new EventHandler(ApplicationsForm_DoubleClick);
        }

        private void m_legendArrow_MouseLeave(object sender, EventArgs e)
        {
            m_legendExplain.Visible = false;
        }

        private void m_legendArrow_MouseHover(object sender, EventArgs e)
        {
            m_legendExplain.Visible = true;
            m_legendExplain.BringToFront();
        }

        /// <summary>
        /// Places the legend arrow just below the left bar and the explanation image to its right.
        /// Both are added straight to the form and brought to the front, so they draw over the
        /// panels, and the explanation stays hidden until the arrow is hovered.
        /// </summary>
        private void InitImages()
        {
            this.BackgroundImage = ImageManager.GetImage(APPLICATION_LEFT_IMAGE);
            this.pnlStep.BackgroundImage = ImageManager.GetImage(APPLICATION_STEP_IMAGE);
            this.pnlStep.BackgroundImageLayout = ImageLayout.None;

            Bitmap legendArrowImage = ImageManager.GetImage(APPLICATION_LEGEND_ARROW);
            m_legendArrow = new PrecisePicture();
            m_legendArrow.Image = legendArrowImage;
            m_legendArrow.Location = Locator.Down(pnlLeftBar);
            m_legendArrow.Size = legendArrowImage.Size;
            this.Controls.Add(m_legendArrow);
            m_legendArrow.BringToFront();

            Bitmap explainImage = ImageManager.GetImage(APPLICATION_LEGEND_EXPLAIN);
            m_legendExplain = new PrecisePicture();
            m_legendExplain.Image = explainImage;
            m_legendExplain.Location = Locator.Right(m_legendArrow);
            m_legendExplain.Size = explainImage.Size;
            this.Controls.Add(m_legendExplain);
            m_legendExplain.BringToFront();
            m_legendExplain.Visible = false;
        }

        /// <summary>
        /// Acts only when Control and Shift are both held during the double click. It then starts
        /// this same executable with a %-separated argument string built from the requestor host,
        /// the port and the request session id. The SSL value is "true" only when the protocol is
        /// exactly "https".
        /// </summary>
        private void ApplicationsForm_DoubleClick(object sender, EventArgs e)
        {
            if (ModifierKeys == (Keys.Control | Keys.Shift))
            {
                string argument = " -APMInstall%AppTier -InstallMode%registry-editor -Host%" + m_progressRequestor.Host +
                                  " -Port%" + m_progressRequestor.Port + " -ResLanguage%en -TomcatSessionID%" +
                                  shared.clsRequest.clsRequestMetaData.clsRequestMetaData.TomcatSessionID +
                                  " -SSL%" + (m_progressRequestor.Protocol == "https").ToString().ToLower() +
                                  " -TreeSessionId%";
                string program = Application.ExecutablePath;
                System.Diagnostics.Process.Start(program , argument);
            }
        }

        /// <summary>
        /// Edit mode means a non-empty entity id was passed to the constructor. The id must not be
        /// null, because Length is read directly.
        /// </summary>
        public bool isEditMode()
        {
            return m_entityId.Length > 0 ? true : false; 
        }

        public bool isLocationEnabled()
        {
            return m_isLocationsEnabled;
        }

        protected override void UpdateLeftPanelLabelsColor(PreciseStep dialog)
        {
            //nothing to be done
        }

        protected override PrecisePanel getStepPanel()
        {
            return pnlStep;
        }

        /// <summary>
        /// Recreates the entry list and the base step table on each call, but reuses any step
        /// objects already built, so those keep their state across reloads. With no document, only
        /// placeholder headers follow the choose step. With a document, the remaining steps come
        /// from InitStepsAdditional.
        /// </summary>
        public void InitSteps(XmlDocument xml)
        {
            m_steps = new Hashtable();
            m_stepsDetails = new ArrayList();
            pnlLeftBar.Controls.Clear();

            AddStep(null , STEP_DEFINE_APPLICATION_RESOURCE , true , false , StepDetails.StepStatus.EMPTY , null);

            if (m_stepChooseApplication == null)
            {
                m_stepChooseApplication = new StepChooseApplication(this);
            }
            AddStep(m_stepChooseApplication , STEP_CHOOSE_APPLICATION_RESOURCE , true , true , StepDetails.StepStatus.FULL , null);
            if (xml == null)
            {
                AddStep(null , STEP_INSTALL_APPLICATION_RESOURCE , true , false , StepDetails.StepStatus.EMPTY , null);
                AddStep(null , STEP_CUSTOMIZE_APPLICATION_RESOURCE , true , false , StepDetails.StepStatus.EMPTY , null);

                SetCurrentStep(typeof (StepChooseApplication) , STEP_CHOOSE_APPLICATION_RESOURCE);
                // Index 0 is the define header, which has no step. MoveStep(0) scans forward from
                // there: i = 0 is skipped, i = 1 is the choose step, so that step becomes current.
                m_currentStepIndex = 0; //skip define
                MoveStep(0);
            }
            else
            {
                if (m_stepCustomize == null)
                {
                    m_stepCustomize = new StepCustomize(this);
                }

                // The customize-apptiers step goes before the install header only when the choose
                // step asks for it.
                if (m_stepChooseApplication.isShowCustomApptier())
                {
                    AddStep(m_stepCustomize , STEP_CUSTOMIZE_APPTIERS_RESOURCE , true , true , StepDetails.StepStatus.FULL , null);
                }

                InitStepsAdditional(xml);
            }
        }

        /// <summary>
        /// Uses the first application element anywhere in the document and throws when there is
        /// none. The attributes read here are mandatory. The call order fixes the order of the
        /// list: apptier steps, then the action items, then the customize, SLA and locations steps.
        /// </summary>
        private void InitStepsAdditional(XmlDocument xml)
        {
            XmlNode environment = xml.SelectSingleNode("//" + APPLICATION);
            if (environment == null)
            {
                throw new Exception("Missing environment");
            }
            m_isLocationsEnabled = XmlUtility.GetAttributeMandatoryAsBool(environment , "locations");
            EnvironmentName = XmlUtility.GetAttributeMandatory(environment , APPLICATION_NAME);
            bool hasActionItems = XmlUtility.GetAttributeMandatoryAsBool(environment , "action-items");
            HasInstances = XmlUtility.GetAttributeMandatoryAsBool(environment , "has-instances");

            bool hasInstancesInAnyApptier = InitStepsApptiers(environment);

            InitStepActionItem(hasActionItems);
            InitStepsCustomize(hasInstancesInAnyApptier);
        }

        /// <summary>
        /// Both the install header and the infrastructure header get the same status: FULL when any
        /// apptier, enabled or not, has instances. Non-infrastructure apptier steps follow the
        /// install header in document order. Infrastructure ones are held back and added after
        /// their own header.
        /// </summary>
        private bool InitStepsApptiers(XmlNode environment)
        {
            XmlNode apptiers = environment.SelectSingleNode(APPTIERS);
            if (apptiers == null)
            {
                throw new Exception("Missing apptiers");
            }
            StepDetails.StepStatus installAppStatus = GetInstallApplicationStepStatus(apptiers);
            AddStep(null , STEP_INSTALL_APPLICATION_RESOURCE , true , false , installAppStatus , null);
            bool hasInstancesInAnyApptier = false;

            ArrayList infrastructureApptierList = new ArrayList();

            foreach (XmlNode node in apptiers.SelectNodes(ELEMENT_APPTIER))
            {
                ApptierData data = new ApptierData(node);

                // Runs before the Enabled check, so a disabled apptier with instances still locks
                // the choose step and counts for the return value.
                if (data.InstancesCount > 0)
                {
                    m_stepChooseApplication.disableComponents();
                    hasInstancesInAnyApptier = true;
                }

                if (!data.Enabled)
                {
                    continue;
                }


                if (data.IsInfrastructureTechnology)
                {
                    infrastructureApptierList.Add(data);
                    continue;
                }
                AddApptierDataStep(data);

            }

            AddStep(null , STEP_INSTALL_INFRASTRUCTURE_APPLICATION_RESOURCE , true , false , installAppStatus , null);

            foreach (Object o in infrastructureApptierList)
            {
                ApptierData data = (ApptierData) o;
                AddApptierDataStep(data);
            }
            return hasInstancesInAnyApptier;
        }

        private void AddApptierDataStep(ApptierData data)
        {
            StepInstallApplication stepInstallApplication = new StepInstallApplication(this , data);
            // Passes isResource false, so the apptier name is used as the entry name as it is, not
            // as a resource key. Apptier steps are indented and carry their own status and
            // tooltip.
            AddStep(stepInstallApplication , stepInstallApplication.getApptierName() , false , true , data.StepStatus , data.Tooltip);
        }

        /// <summary>
        /// The customize header and the SLA step share one status, FULL when any apptier has
        /// instances. The locations step is FULL only when locations are enabled, and EMPTY
        /// otherwise.
        /// </summary>
        private void InitStepsCustomize(bool hasAnyInstance)
        {
            StepDetails.StepStatus status = StepDetails.StepStatus.EMPTY;
            if (hasAnyInstance)
            {
                status = StepDetails.StepStatus.FULL;
            }
            AddStep(null , STEP_CUSTOMIZE_APPLICATION_RESOURCE , true , false , status , null);
            if (m_stepSla == null)
            {
                m_stepSla = new StepSla(this);
            }
            AddStep(m_stepSla , STEP_SLA_APPLICATION_RESOURCE , true , true , status , null);

            StepDetails.StepStatus locationStatus = StepDetails.StepStatus.EMPTY;
            if (m_isLocationsEnabled)
            {
                locationStatus = StepDetails.StepStatus.FULL;
            }
            if (m_stepLocations == null)
            {
                m_stepLocations = new StepLocations(this);
            }
            AddStep(m_stepLocations , STEP_LOCATIONS_APPLICATION_RESOURCE , true , true , locationStatus , null);
        }

        private void InitStepActionItem(bool hasActionItems)
        {
            if (m_stepActionItems == null)
            {
                m_stepActionItems = new StepActionItems(this);
            }
            AddStep(null , STEP_ACTION_ITEMS_HEADER_RESOURCE , true , false , StepDetails.StepStatus.EMPTY , null); 
            // The action items step shows FULL when there is nothing pending and the ACTION_ITEM
            // icon when the document reports action items.
            StepDetails.StepStatus status = StepDetails.StepStatus.FULL;
            if (hasActionItems)
            {
                status = StepDetails.StepStatus.ACTION_ITEM;
            }
            AddStep(m_stepActionItems , STEP_ACTION_ITEMS_APPLICATION_RESOURCE , true , true , status , null);
        }
     
        /// <summary>
        /// Parses the apptier nodes separately from InitStepsApptiers and looks only at instance
        /// counts. For example, one apptier with 0 instances and another with 2 gives FULL.
        /// </summary>
        private StepDetails.StepStatus GetInstallApplicationStepStatus(XmlNode apptiers)
        {
            bool hasAnyInstance = false;
            foreach (XmlNode node in apptiers.SelectNodes(ELEMENT_APPTIER))
            {
                ApptierData data = new ApptierData(node);

                if (data.InstancesCount > 0)
                {
                    hasAnyInstance = true;
                }
            }

            StepDetails.StepStatus installAppStatus = StepDetails.StepStatus.EMPTY;
            if (hasAnyInstance)
            {
                installAppStatus = StepDetails.StepStatus.FULL;
            }
            return installAppStatus;
        }

        public StepDetails MoveStepNext()
        {
            return MoveStep(1);
        }

        public StepDetails MoveStepBack()
        {
            return MoveStep(-1);
        }

        /// <summary>
        /// Moves by direction from the current entry and skips header entries, which have no Step,
        /// continuing the same way. Direction 0 scans forward from the current index. The target
        /// index after skipping headers is bounds-checked: a move past either end returns the
        /// current entry and does not call LeaveStep.
        /// </summary>
        public StepDetails MoveStep(int direction)
        {
            StepDetails stepDetailsCurrent = (StepDetails) m_stepsDetails[m_currentStepIndex];

            int i = m_currentStepIndex + direction;
            while (i >= 0 && i < m_stepsDetails.Count && ((StepDetails) m_stepsDetails[i]).Step == null)
            {
                i += (direction == 0) ? 1 : direction;
            }
            if (i < 0)
            {
                return stepDetailsCurrent;
            }
            if (i >= m_stepsDetails.Count)
            {
                return stepDetailsCurrent;
            }

            if (stepDetailsCurrent != null)
            {
                stepDetailsCurrent.LeaveStep();
            }

            // The first loop stopped at an entry that has a step, so this loop reads that entry
            // and breaks on its first pass. For example, from a real step, MoveStep(0) calls
            // LeaveStep and then shows the same step again.
            m_currentStepIndex = i;
            StepDetails stepDetailsNext;
            while (true)
           {
               stepDetailsNext = (StepDetails) m_stepsDetails[m_currentStepIndex];
               if (stepDetailsNext.Step != null)
                   break;

               if (direction == 0)
                   m_currentStepIndex++;
               else
                   m_currentStepIndex += direction;
           }

            LeftBarStepSetCurrent(stepDetailsNext.TranslatedName);
            SetCurrentStep(stepDetailsNext.Step.GetType() , stepDetailsNext.Resource);
            return stepDetailsNext;
        }

        /// <summary>
        /// Matching ignores the indent marker on both sides, wherever it appears in the name, and
        /// only the first matching entry changes. The new icon appears only when the left bar is
        /// next rebuilt. An unknown name throws.
        /// </summary>
        public void SetLeftBarStepStatus(String stepName , StepDetails.StepStatus status)
        {
            stepName = stepName.Replace(LEFTBAR_INDENT_PREFIX , "");
            foreach (StepDetails details in m_stepsDetails)
            {
                String detailsTranslatedName = details.TranslatedName.Replace(LEFTBAR_INDENT_PREFIX , "");
                if (detailsTranslatedName == stepName)
                {
                    details.Status = status;
                    return;
                }

            }
            throw new Exception("step " + stepName + " not found");
        }

        /// <summary>
        /// Rebuilds the left bar with the entry at m_currentStepIndex selected. Headers can be
        /// selected this way too.
        /// </summary>
        public void paintSteps()
        {
            StepDetails stepDetails = (StepDetails) m_stepsDetails[m_currentStepIndex];
            String stepName = stepDetails.TranslatedName;
            LeftBarStepSetCurrent(stepName);
        }

        /// <summary>
        /// Every entry, headers included, goes into m_stepsDetails in call order. Only entries that
        /// have a step are registered with the base form, under the given name.
        /// </summary>
        private void AddStep(PreciseStep step , String stepName , bool isResource , bool indent , StepDetails.StepStatus status , string tooltip)
        {
            StepDetails stepDetails = new StepDetails(step , stepName , isResource , indent , status , tooltip);
            m_stepsDetails.Add(stepDetails);
            if (step != null)
            {
                base.AddStep(step , stepName);
            }
        }

        /// <summary>
        /// Strips at most one marker, and the indent marker is checked first. A name without a
        /// marker comes back unchanged.
        /// </summary>
        private String LeftBarGetRealStepName(String step)
        {
            if (step.StartsWith(LEFTBAR_INDENT_PREFIX))
            {
                return step.Substring(LEFTBAR_INDENT_PREFIX.Length);
            }
            if (step.StartsWith(LEFTBAR_HIDDEN_PREFIX))
            {
                return step.Substring(LEFTBAR_HIDDEN_PREFIX.Length);
            }
            return step;
        }

        /// <summary>
        /// Returns the last top-level entry found at or before the selected one, which is the group
        /// the selection belongs to. For example, given [A, " INDENT x", B, " HIDDEN y"], selecting
        /// y returns B, and selecting A returns A. If nothing matches, it returns the last
        /// top-level entry in the list.
        /// </summary>
        private String LeftBarGetNotFirstIndented(String SelectedStep)
        {
            SelectedStep = LeftBarGetRealStepName(SelectedStep);
            String result = null;
            foreach (StepDetails stepDetails in m_stepsDetails)
            {
                String translatedStep = stepDetails.TranslatedName;
                if (!translatedStep.StartsWith(LEFTBAR_INDENT_PREFIX) && !translatedStep.StartsWith(LEFTBAR_HIDDEN_PREFIX))
                {
                    result = translatedStep;
                }
                string realTranslatedStep = LeftBarGetRealStepName(translatedStep);
                if (realTranslatedStep == SelectedStep)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Discards all row panels and creates them again. Layout is suspended so the controls are
        /// not laid out one at a time. parent tracks the latest top-level entry, so hidden entries
        /// are skipped unless they sit under the selection's group. currentStepsAmount counts only
        /// the rows actually shown, which keeps the rows packed with no gaps.
        /// </summary>
        public void LeftBarStepSetCurrent(string SelectedStep)
        {
            SelectedStep = LeftBarGetRealStepName(SelectedStep);
            m_selectedStepBarPanel = null;
            SuspendLayout();
            pnlLeftBar.Controls.Clear();
            String firstNotIndented = LeftBarGetNotFirstIndented(SelectedStep);
            String parent = "";
            int currentStepsAmount = 0;

            foreach (StepDetails step in m_stepsDetails)
            {
                String stepResource = step.Resource;
                String translatedStep = step.TranslatedName;

                bool isSelected = false;
                bool isClickable = true;
                bool isIndented = false;
                string realTranslatedStep = LeftBarGetRealStepName(translatedStep);
                if (realTranslatedStep == SelectedStep)
                {
                    isSelected = true;
                    // The selected row cannot be clicked, and rows for headers cannot be clicked
                    // either.
                    isClickable = false;
                }

                if (translatedStep.StartsWith(LEFTBAR_INDENT_PREFIX))
                {
                    isIndented = true;
                }
                else if (translatedStep.StartsWith(LEFTBAR_HIDDEN_PREFIX))
                {
                    isIndented = true;
                    if (parent != firstNotIndented)
                    {
                        continue;
                    }
                }
                else
                {
                    parent = translatedStep;
                }
                if (step.Step == null)
                {
                    isClickable = false;
                }

                currentStepsAmount++;
                LeftBarCreateStep(isSelected, isIndented, realTranslatedStep, currentStepsAmount, step, stepResource, isClickable);
            }

            // The selected row is 31 pixels tall against a 29-pixel spacing, so it overlaps its
            // neighbours. Bringing it to the front keeps it drawn on top of them.
            if (m_selectedStepBarPanel != null)
            {
                m_selectedStepBarPanel.BringToFront();
            }

            ResumeLayout();
        }
        
        

        /// <summary>
        /// stepResource holds the display text and resource holds the resource key. Every rebuild
        /// also refreshes the SLA step's Next state from the locations setting.
        /// </summary>
        private void LeftBarCreateStep(bool isSelected, bool isIndented, String stepResource, int currentStepsAmount, StepDetails step, String resource, bool isClickable)
        {
            PrecisePanel stepBarPanel = GetStepBarPanel(isSelected, isIndented, stepResource, currentStepsAmount);
            String imageName = GetStepBarPanelImage(isIndented, isSelected);

            if (resource == STEP_LOCATIONS_APPLICATION_RESOURCE)
            {
                if (!m_isLocationsEnabled)
                {
                    isClickable = false;
                }
            }

            if (step.Step is StepSla)
            {
                StepSla stepSla = (StepSla)step.Step;
                stepSla.setNextEnabledByLocationEnabled();
            }

            int widthIndent = 0;
            Image image = getImageByStatus(step.Status);

            // Only indented rows get a 20x20 status icon, at x = 10 + 22 = 32. Top-level rows
            // place their label at x = 10 and show no status icon.
            if (isIndented)
            {
                widthIndent += 22;
            }
            int xLocation = 10 + widthIndent;

            PrecisePicture statusIcon = null;
            if (isIndented)
            {
                statusIcon = new PrecisePicture();
                stepBarPanel.Controls.Add(statusIcon);
                statusIcon.Location = new Point(xLocation , 5);
                statusIcon.Image = image;
                statusIcon.Width = 20;
                statusIcon.Height = 20;
                statusIcon.BackColor = Color.Transparent;
            }

            // Clicking a row calls MoveToStep through this callback.
            StepLabel stepBar = new StepLabel(MoveToStep , isClickable , stepBarPanel , imageName , statusIcon, step.Tooltip);
            stepBarPanel.Controls.Add(stepBar);
            stepBar.Text = stepResource;
            stepBar.Width = pnlLeftBar.Size.Width;
            if (isIndented)
            {
                stepBar.FontType = PreciseLabel.LabelType.SMALL_BLUE;
                stepBar.Location = Locator.RightAndDown(statusIcon, 0 , 2);
            }
            else
            {
                stepBar.Location = new Point(xLocation , 7);
                stepBar.FontType = PreciseLabel.LabelType.SMALLER_BLUE;
            }
            stepBarPanel.BringToFront();
        }

        /// <summary>
        /// Row n is placed at y = 29 * (n - 1), so row 3 sits at y = 58. Rows are 30 pixels tall,
        /// or 31 when selected. The count over 18 includes every entry, even hidden ones that are
        /// not drawn.
        /// </summary>
        private PrecisePanel GetStepBarPanel(bool isSelected, bool isIndented, String stepResource, int currentStepsAmount)
        {
            PrecisePanel stepBarPanel = new PrecisePanel();
            Point stepBarLocation = new Point(LEFTBAR_LOCATION_BASE , 0);
            int height = 29;
            int width = 164;

            stepBarLocation.Y += (height * (currentStepsAmount - 1));

            if (m_stepsDetails.Count > 18)
            {
                width = 146;
                stepBarLocation.X += 1;
            }
            stepBarPanel.BackgroundImageLayout = ImageLayout.None;

            if (isSelected)
            {
                height += 1;
            }
            stepBarPanel.Name = stepResource;
            stepBarPanel.Location = stepBarLocation;
            // Overrides the RightToLeft.Yes set on the left bar, so each row lays out left to
            // right.
            stepBarPanel.RightToLeft = RightToLeft.No;
            stepBarPanel.Width = width;
            stepBarPanel.Height = height+1;

            pnlLeftBar.Controls.Add(stepBarPanel);
            // The left bar auto-scrolls, so scrolling the selected row into view keeps it visible
            // in long lists.
            if (isSelected)
                pnlLeftBar.ScrollControlIntoView(stepBarPanel);
            if (isSelected)
            {
                m_selectedStepBarPanel = stepBarPanel;
            }
            return stepBarPanel;
        }

        /// <summary>
        /// Uses the small image set when the list has more than 20 entries. A selected row always
        /// gets the indent-selected image, whether it is indented or not.
        /// </summary>
        private String GetStepBarPanelImage(bool isIndented, bool isSelected)
        {
            if (m_stepsDetails.Count > 20)
            {
                if (isSelected)
                {
                    return APPLICATION_IMAGE_STEP_BAR_INDENT_SELECTED_SMALL;
                }
                if (isIndented)
                {
                    return APPLICATION_IMAGE_STEP_BAR_INDENT_SMALL;
                }
                return APPLICATION_IMAGE_STEP_BAR_TITLE_SMALL;
            }
            if (isSelected)
            {
                return APPLICATION_IMAGE_STEP_BAR_INDENT_SELECTED;
            }
            if (isIndented)
            {
                return APPLICATION_IMAGE_STEP_BAR_INDENT;
            }
            return APPLICATION_IMAGE_STEP_BAR_TITLE;
        }

        /// <summary>
        /// Maps the four known statuses to their icons and throws for any other value.
        /// </summary>
        private Image getImageByStatus(StepDetails.StepStatus status)
        {
            String imageNameByStatus;
            if (status == StepDetails.StepStatus.EMPTY)
            {
                imageNameByStatus = APPLICATION_IMAGE_STEP_EMPTY;
            }
            else if (status == StepDetails.StepStatus.FULL)
            {
                imageNameByStatus = APPLICATION_IMAGE_STEP_FULL;
            }
            else if (status == StepDetails.StepStatus.RECOMMEND)
            {
                imageNameByStatus = APPLICATION_IMAGE_STEP_RECOMMEND;
            }
            else if (status == StepDetails.StepStatus.ACTION_ITEM)
            {
                imageNameByStatus = APPLICATION_IMAGE_STEP_ACTION_ITEM;
            }
            else
            {
                throw new Exception("invalid status " + status);
            }
            return ImageManager.GetImage(imageNameByStatus);
        }

        /// <summary>
        /// Looks for the first entry that has a step and whose name, without markers, matches. i
        /// therefore counts headers too and indexes m_stepsDetails. When reloadStep is false, only
        /// the index moves: the bar is not repainted and the step is not shown. When it is true,
        /// the current step is first asked through LeaveStepByNavigation. If that returns true, the
        /// method calls itself again with recallByChange set, so the check is not repeated, and
        /// with mandatory false, so a target that is no longer found only causes a repaint.
        /// </summary>
        public void MoveToStep(String resourceTranslated, bool mandatory, bool reloadStep, bool recallByChange)
        {
            String realResourceTranslated = LeftBarGetRealStepName(resourceTranslated);
            StepDetails actualStep = null;
            int i = 0;
            foreach (StepDetails s in m_stepsDetails)
            {
                if (s.Step != null && LeftBarGetRealStepName(s.TranslatedName) == realResourceTranslated)
                {
                    actualStep = s;
                    break;
                }
                i++;
            }
            if (actualStep == null)
            {
                if (!mandatory)
                {
                    paintSteps();
                    return;
                }
                throw new Exception("clicked details not found: " + realResourceTranslated);
            }

            //not in reload mode
            if (!reloadStep)
            {
                m_currentStepIndex = i;
            }
            else
            {
                //check leave step by first time
                if (!recallByChange)
                {
                    if (GetCurrentStep().LeaveStepByNavigation())
                    {
                        //if step should be recalled again directly call this function again but won't go into this if again
                        MoveToStep(resourceTranslated , false , reloadStep , true);
                        return;
                    }
                }

                m_currentStepIndex = i;
                //refresh the left bar panels
                paintSteps();

                SetCurrentStep(actualStep.Step.GetType() , actualStep.Resource);
            }
        }

        public string getEnvironmentId()
        {
            return m_entityId;
        }

        /// <summary>
        /// Changes only the left bar and its direct children, which are the row panels.
        /// </summary>
        public void LeftBarEnabling(bool enable)
        {
            pnlLeftBar.Enabled = enable;
            foreach (Control control in pnlLeftBar.Controls)
            {
                control.Enabled = enable;
            }
        }
    }
}
