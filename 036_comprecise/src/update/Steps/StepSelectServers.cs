using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.logger;

namespace com.precise.update.Steps
{
    /// <summary>
    /// Update-wizard step that lists the servers the chosen updates apply to. The checked servers
    /// are sent as "select-servers" before the wizard goes on to the prepare step.
    /// </summary>
    public class StepSelectServers : AbstractUpdateStep
    {
        private const String COLUMN_SELECTED = "selected";
        private const String COLUMN_NAME = "name";
        private const String COLUMN_PROXY = "proxy";

        private PreciseTable m_tableServers;
        private System.ComponentModel.IContainer components = null;

        public StepSelectServers(PreciseMainForm main)
            : base(main, "UPDATE_10021")
        {
            InitializeComponent();
            setTitleResource("UPDATE_10022");
            setExplanationResource("UPDATE_10023");

            m_tableServers = new PreciseTable(GetMainForm(), "servers");
            m_tableServers.Location = new System.Drawing.Point(20, 89);
            Controls.Add(m_tableServers);
            SetTableSize();
            m_tableServers.SetColumnCheckbox("", COLUMN_SELECTED, null, 5, null, null, null, true);
            m_tableServers.SetColumnText("UPDATE_10043", COLUMN_NAME, null, 60, null, true, false, false);
            m_tableServers.SetColumnText("UPDATE_10004", COLUMN_PROXY, null, 35, null, true, false, false);
            // A server the response does not mark is checked.
            m_tableServers.SetColumnDefault(COLUMN_SELECTED, "true");
        }

        public override void PreAddActions()
        {
            SetTableSize();
        }

        private void SetTableSize()
        {
            m_tableServers.Size = new System.Drawing.Size(this.Width - 40, 433);
            m_tableServers.ResizeColumns(true);
        }

        public override bool ActivateStep()
        {
            SetTableSize();
            setButtonNextEnabled(false);
            GetMainForm().SendRequest("in-update-progress", "get-update-servers", null, LoadServersHandler, true, null, true, false, true, clsLogger.LogLevels.Fine, true, null);
            return false;
        }

        private void LoadServersHandler(XmlDocument response)
        {
            m_tableServers.ClearRows();
            m_tableServers.Fill(response, null);
            setButtonNextEnabled(m_tableServers.RowCount > 0);
        }

        protected override void btnBack_Click(object sender, EventArgs e)
        {
            GetMainForm().SetCurrentStep(typeof(StepSelectUpdates), "");
        }

        /// <summary>
        /// Sends one name element per checked server, e.g. "&lt;servers&gt;&lt;name&gt;s1&lt;/name&gt;&lt;/servers&gt;".
        /// Nothing is sent while no server is checked.
        /// </summary>
        protected override void btnNext_Click(object sender, EventArgs e)
        {
            string names = "";
            for (int i = 0; i < m_tableServers.RowCount; i++)
            {
                if (m_tableServers.GetCellValueCheckBox(i, COLUMN_SELECTED))
                {
                    names += "<name>" + m_tableServers.GetCellValue(i, COLUMN_NAME) + "</name>";
                }
            }
            if (names == "")
            {
                return;
            }
            GetMainForm().SendRequest("in-update-progress", "select-servers", "<servers>" + names + "</servers>", SelectServersHandler, false, null, true, false, true, clsLogger.LogLevels.Fine, true, null);
        }

        private void SelectServersHandler(XmlDocument response)
        {
            GetMainForm().SetCurrentStep(typeof(StepPrepare), "");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StepSelectServers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Name = "StepSelectServers";
            this.ResumeLayout(false);
        }
    }
}
