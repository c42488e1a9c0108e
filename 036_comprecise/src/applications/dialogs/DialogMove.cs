/*
 * A dialog that moves an application instance to another application tier. The constructor builds
 * two radio-and-combo pairs, then sends a "get-tiers" request whose reply fills one combo from its
 * "this" section and the other from its "all" section. FillElements enables only the radios whose
 * combos have entries, and records in m_isMoveEnabled whether any target exists; callers read it
 * through getIsEnabled. Pressing OK sends a "move-instance" request with the value of the item
 * selected in the checked pair's combo. The dialog closes only when the server's valid reply
 * reaches MoveInstanceCallback.
 */
using System;
using com.precise.shared.BaseControls;
using System.Xml;
using System.Drawing;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;
using com.precise.shared.logger;

namespace com.precise.applications.dialogs
{
    public class DialogMove : PreciseBaseDialog
    {
        private PreciseRadio m_radioThisApplication;
        private PreciseRadio m_radioAllApplications;
        private PreciseCombo m_cmbAllApplications;
        private PreciseCombo m_cmbThisApplication;

        /// <summary>
        /// m_technology and m_applicationId are sent only in get-tiers; the instance id, old tier
        /// id and cluster flag go into both get-tiers and move-instance.
        /// </summary>
        private string m_technology;
        private int m_applicationId;
        private int m_instanceId;
        private int m_oldApptierId;
        private bool m_isCluster;
        /// <summary>
        /// Set by FillElements: true when at least one combo received items, false when both stayed
        /// empty.
        /// </summary>
        private bool m_isMoveEnabled;

        public DialogMove(PreciseMainForm main, int applicationId, string technology, int apptierId, int instanceId, bool isCluster)
            : base(main)
        {
            m_technology = technology;
            m_applicationId = applicationId;
            m_instanceId = instanceId;
            m_oldApptierId = apptierId;
            m_isCluster = isCluster;

            SetTitle("APPLICATIONS_10106");
            SetExplanation("APPLICATIONS_10107");

            this.Height = 550;
            SetFixedSize();

            // InitScreen has to run before FillElements, because FillElements reads and sets the
            // controls that InitScreen creates.
            UpdateLowerSection();
            InitScreen();
            FillElements();

            // The handlers are attached only after FillElements has set the initial checks, so
            // those changes run no handler; FillElements calls EnableComboByCheck itself instead.
            m_radioAllApplications.CheckedChanged += new EventHandler(CheckedChanged);
            m_radioThisApplication.CheckedChanged += new EventHandler(CheckedChanged);
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            EnableComboByCheck();
        }

        /// <summary>
        /// Each combo follows its own radio: it is enabled only while that radio is checked, so
        /// when neither radio is checked both combos are disabled.
        /// </summary>
        private void EnableComboByCheck()
        {
            m_cmbAllApplications.Enabled = m_radioAllApplications.Checked;
            m_cmbThisApplication.Enabled = m_radioThisApplication.Checked;
        }

        /// <summary>
        /// Both radios start disabled and unchecked by this method. A radio is enabled only if its
        /// combo has items. Example: "this" has 2 items and "all" has 3, so both radios are enabled
        /// and "all" ends up checked.
        /// </summary>
        private void FillElements()
        {
            LoadTiers();
            m_radioThisApplication.Enabled = false;
            m_radioAllApplications.Enabled = false;

            m_isMoveEnabled = false;

            if (m_cmbThisApplication.Items.Count > 0)
            {
                m_isMoveEnabled = true;
                m_radioThisApplication.Enabled = true;
                m_radioThisApplication.Checked = true;
            }

            // This block runs after the "this" block, so when both lists have entries the
            // all-applications choice wins and the this-application radio is unchecked again.
            if (m_cmbAllApplications.Items.Count > 0)
            {
                m_isMoveEnabled = true;
                m_radioAllApplications.Enabled = true;
                m_radioAllApplications.Checked = true;
                m_radioThisApplication.Checked = false;
            }

            EnableComboByCheck();
        }

        private void InitScreen()
        {
            m_cmbThisApplication = new PreciseCombo();
            m_cmbAllApplications = new PreciseCombo();

            m_cmbThisApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbAllApplications.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

            m_cmbThisApplication.Width = 250;
            m_cmbAllApplications.Width = 250;

            m_radioThisApplication = new PreciseRadio();
            m_radioAllApplications = new PreciseRadio();

            m_radioThisApplication.Location = new Point(20, 94);
            m_cmbThisApplication.Location = Locator.Down(m_radioThisApplication, 1);

            m_radioAllApplications.Location = Locator.Down(m_cmbThisApplication, 40);
            m_cmbAllApplications.Location = Locator.Down(m_radioAllApplications, 1);

            m_radioThisApplication.Text = clsResource.GetRes("APPLICATIONS_10108");
            m_radioAllApplications.Text = clsResource.GetRes("APPLICATIONS_10109");

            panelContent.Controls.Add(m_radioThisApplication);
            panelContent.Controls.Add(m_radioAllApplications);
            panelContent.Controls.Add(m_cmbThisApplication);
            panelContent.Controls.Add(m_cmbAllApplications);

        }

        public bool getIsEnabled()
        {
            return m_isMoveEnabled;
        }

        /// <summary>
        /// The reply is handled by LoadTiersCallback. The request identifies the instance, its
        /// technology and application, and the tier it is in now.
        /// </summary>
        private void LoadTiers()
        {
            com.precise.shared.progressRequest.Request rqst = new com.precise.shared.progressRequest.Request("get-tiers");
            rqst.AddParameter("application-id", m_applicationId);
            rqst.AddParameter("technology-code", m_technology);
            rqst.AddParameter("entity-id", m_instanceId);
            rqst.AddParameter("old-apptier-id", m_oldApptierId);
            rqst.AddParameter("is-cluster", m_isCluster);

            GetMainForm().SendRequest("in-applications-simple", rqst,
                new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadTiersCallback), true,
                (CommunicationResponseHandler.DelegateHandlerErrorReponse)null, false, false, false, clsLogger.LogLevels.Fine);
        }
        /// <summary>
        /// One response fills both combos, each from its own named section.
        /// </summary>
        private void LoadTiersCallback(XmlDocument response)
        {
            LoadTiers(response, "all", m_cmbAllApplications);
            LoadTiers(response, "this", m_cmbThisApplication);
        }

        /// <summary>
        /// Passes the section name together with the field names "name" and "value" to
        /// clsBaseApptierWizard.Fill, which loads the entries into the given combo.
        /// </summary>
        private void LoadTiers(XmlDocument response, string name, PreciseCombo combo)
        {
            clsBaseApptierWizard.Fill(response, combo, name, "name", "value");
        }

        /// <summary>
        /// Only starts the move. The dialog is closed later by MoveInstanceCallback, after a valid
        /// reply.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            MoveInstance();
        }

        /// <summary>
        /// Takes the target tier id from whichever combo belongs to the checked radio. Any state
        /// other than all-applications checked reads the this-application combo.
        /// </summary>
        private void MoveInstance()
        {
            string sApptierId;
            if (m_radioAllApplications.Checked)
            {
                clsListItem li = (clsListItem)m_cmbAllApplications.SelectedItem;
                // The selected list item's value is cast to string and sent as new-apptier-id.
                sApptierId = (string)li.ListItemValue;
            }
            else
            {
                clsListItem li = (clsListItem)m_cmbThisApplication.SelectedItem;
                sApptierId = (string)li.ListItemValue;
            }

            com.precise.shared.progressRequest.Request rqst = new com.precise.shared.progressRequest.Request("move-instance");
            rqst.AddParameter("entity-id", m_instanceId);    
            rqst.AddParameter("old-apptier-id", m_oldApptierId);    
            rqst.AddParameter("new-apptier-id", sApptierId);
            rqst.AddParameter("is-cluster", m_isCluster);
            // No error handler is passed. The dialog closes only when the valid-response delegate
            // runs.
            GetMainForm().SendRequest("in-applications-simple", rqst,
                new CommunicationResponseHandler.DelegateHandlerValidReponse(MoveInstanceCallback), true,
                (CommunicationResponseHandler.DelegateHandlerErrorReponse)null, true, false, true, clsLogger.LogLevels.Fine);
        }
        private void MoveInstanceCallback(XmlDocument response)
        {
            Close();
        }
    }
}
