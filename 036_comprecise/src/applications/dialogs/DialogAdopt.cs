/*
 * Shows a dialog that lists the instances of an application tier, or its clusters, that can be
 * adopted into the current environment, and sends the rows the user ticks to the server. The
 * constructor stores the tier name and the cluster flag. InitTable then builds the columns for
 * that mode, and LoadInstances sends a streaming request whose callback fills the table. OK sends
 * an adopt request and disables the fields. The dialog closes on success, or the fields are
 * enabled again on error. GetInstanceIdColumn is used both for the hidden column and when reading
 * the selection, so the two always agree.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;

namespace com.precise.applications.dialogs
{
    public class DialogAdopt : PreciseBaseDialog
    {
        /// <summary>
        /// Column key of the checkbox column. It is set up in InitTable and read back per row in
        /// SendAdopt.
        /// </summary>
        private const string CHECKED = "checked";
        private bool m_isCluster;
        private string m_apptierName;
        /// <summary>
        /// Column key of the environment-links column, which InitTable also marks as a complex
        /// column.
        /// </summary>
        private const string ENVIRONMENTS_LINKS = "ENVIRONMENTS_LINKS";
        private PreciseTable m_table;


        /// <summary>
        /// Leaves m_apptierName unset and m_table null, so no table is built and nothing is loaded.
        /// </summary>
        private DialogAdopt() : base(){ // required for visual studio
            Height = 550;
            UpdateLowerSection();
        }

        public DialogAdopt(PreciseMainForm main, string apptier, bool isCluster) : base(main)
        {
            m_apptierName = apptier;
            m_isCluster = isCluster;

            SetTitle("APPLICATIONS_10026"); 
            SetExplanation("APPLICATIONS_10027");
            Height = 550;
            SetFixedSize();

            UpdateLowerSection();
            InitTable();
            // InitTable must run before LoadInstances, because LoadInstancesCallback clears and
            // fills m_table.
            LoadInstances();
        }

        private void InitTable()
        {
            m_table = new PreciseTable(this, "adopt");
            Controls.Add(m_table);
            m_table.Location = new Point(20, 100);
            m_table.Size = new Size(440, 355);
            m_table.BringToFront();

            m_table.SetColumnCheckbox(null, CHECKED, null, 6, null, null, null, true);
            // Rows arrive unticked unless the response sets the checked value.
            m_table.SetColumnDefault(CHECKED, "false");

            // The ID column is filled from the response but not shown. SendAdopt reads it for each
            // ticked row.
            m_table.SetHiddenColumn(GetInstanceIdColumn());

            // Cluster mode shows cluster name and links; instance mode shows instance name, server
            // name and links, with different widths.
            if (m_isCluster) {
                m_table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10019", "CLUSTER_NAME", null, 42, null, true, false, false);
                m_table.SetColumnText("APPLICATIONS_10025", ENVIRONMENTS_LINKS, null, 46, null, true, false, false);
            }
            else
            {
                m_table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10011", "INSTANCE_NAME", null, 32, null, true, false, false);
                m_table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10008", "INSTANCE_SERVER_NAME", null, 31, null, true, false, false);
                m_table.SetColumnText("APPLICATIONS_10025", ENVIRONMENTS_LINKS, null, 30, null, true, false, false);
            }
            m_table.SetComplexColumn(ENVIRONMENTS_LINKS);
        }

        /// <summary>
        /// m_isCluster is set only in the constructor, so InitTable and SendAdopt always read the
        /// same column name. In cluster mode the ID comes from FIRST_INSTANCE_ID.
        /// </summary>
        private string GetInstanceIdColumn()
        {
            if (m_isCluster)
            {
                return "FIRST_INSTANCE_ID";
            }
            else
            {
                return "INSTANCE_ID";
            }
        }

        private void LoadInstances()
        {
            Request r = new Request("get-adoptable-instances");
            r.AddParameter("apptier-name", m_apptierName);  
            r.AddParameter("environment-name", ApplicationsForm.EnvironmentName);  
            // The cluster flag tells the server which kind of row to return, matching the columns
            // built in InitTable.
            r.AddParameter("is-cluster", m_isCluster);

            GetMainForm().SendRequest("in-applications-streaming", r,
                new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadInstancesCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void LoadInstancesCallback(XmlDocument response)
        {
            // Clears any rows from an earlier load before filling from the new response.
            m_table.ClearRows();
            m_table.Fill(response, null);
        }

        /// <summary>
        /// OK does not close the dialog directly; SendAdopt decides whether to close now or after
        /// the server replies.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            SendAdopt();
        }

        private void SendAdopt()
        {
            Request r = new Request("adopt-instances");
            r.AddParameter("apptier-name", m_apptierName);  
            r.AddParameter("environment-name", ApplicationsForm.EnvironmentName);  

            // Each ticked row adds its own instance-id parameter. For example, with rows 0 and 2
            // ticked, the request carries two instance-id values.
            bool atLeastOne = false;
            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                if (!m_table.GetCellValueCheckBox(i, CHECKED))
                {
                    continue;
                }
                atLeastOne = true;
                string instanceId = m_table.GetCellValue(i, GetInstanceIdColumn());
                r.AddParameter("instance-id", instanceId);  
            }
            // With nothing ticked, the dialog closes without contacting the server.
            if (!atLeastOne)
            {
                Close();
            }
            else
            {
                // Fields stay disabled until SendAdoptCallback closes the dialog or SendAdoptError
                // enables them again.
                EnableFields(false);
                GetMainForm().SendRequest("in-applications-progress", r,
                    new CommunicationResponseHandler.DelegateHandlerValidReponse(SendAdoptCallback), false, new CommunicationResponseHandler.DelegateHandlerErrorReponse(SendAdoptError), true, false, true, clsLogger.LogLevels.Fine);
            }
        }

        private void SendAdoptCallback(XmlDocument response)
        {
            Close();
        }

        /// <summary>
        /// Enabling the fields again lets the user change the selection and press OK again.
        /// </summary>
        private void SendAdoptError(string response)
        {
            EnableFields(true);
        }

        #region Generated code
        private void InitializeComponent()
		{
            this.SuspendLayout();
			// 
			// DialogAdopt
            // 
            this.ClientSize = new System.Drawing.Size(480, 509);
			this.Name = "DialogAdopt";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
