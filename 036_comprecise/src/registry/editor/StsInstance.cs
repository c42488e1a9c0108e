/*
 * Shows a dialog that fetches the instance list when it loads, fills the instance combo from the
 * reply, and on Get Data requests statistics for the chosen instance and shows the report text.
 * Both round trips go through one requestor, whose service id the public constructor sets. Each
 * disables the fields before sending and re-enables them first thing in its callback, before the
 * response is checked, so a failed reply still leaves the dialog usable.
 */
using System;
using System.Data;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using System.Xml;

namespace com.precise.registry.editor
{
    public partial class StsInstance : PreciseBaseDialog
    {
        private clsProgressRequest m_requestor;
        private PreciseValidation m_validation;

        /// <summary>
        /// Runs only InitializeComponent; it attaches no Load handler and sets no requestor or
        /// validation.
        /// </summary>
        private StsInstance()
        {
            InitializeComponent();
        }

        public StsInstance(clsProgressRequest requestor)
        {
            InitializeComponent();
            UpdateLowerSection();

            SetFixedSize();
            this.SetTitle("APPLICATIONS_10127");
            this.SetExplanation("APPLICATIONS_10128");
            this.SetOkText("Close");
            this.SetButtonCancelVisible(false);
            this.cmbInstance.SetupName = "instance";
            this.cmbInstance.UseDisplayExtention = true;
            this.m_requestor = requestor;
            this.m_requestor.setServiceId("in-nrt-simple");

            this.Load += new EventHandler(StsInstance_Load);
            this.m_validation = new PreciseValidation();
            // btnGet_Click sends nothing unless this validation of cmbInstance passes.
            this.m_validation.SetControl(cmbInstance);
        }

        private void StsInstance_Load(object sender, EventArgs e)
        {
            this.BringToFront();
            this.Focus();
            Request reqGetInstances = new Request("get-instances");
            this.EnableFields(false);
            this.m_requestor.SendProgressRequest(reqGetInstances.GetData(),
                true, new clsRequest.RequestCallback(this.StsInstanceLoadCallback),
                "", this);
        }

        private void StsInstanceLoadCallback(string Response)
        {
            this.EnableFields(true);
            // On a reply that is not RESPONSE_OK the combo stays unfilled, though the fields were
            // already re-enabled above.
            if (clsProgressRequest.CheckResponse(Response) !=
                clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Response);
            clsBaseApptierWizard.Fill(xmlDoc, this.cmbInstance);
            this.cmbInstance.Focus();
        }

        private void btnGet_Click(object sender, EventArgs e)
        {
            if (!this.m_validation.Validate())
                return;

            Request reqGetDataFile = new Request("get-instance-statistics");
            // The selected instance from cmbInstance is the only parameter of the statistics
            // request.
            reqGetDataFile.AddParameter(this.cmbInstance);
            this.EnableFields(false);
            this.m_requestor.SendProgressRequest(reqGetDataFile.GetData(),
                true, new clsRequest.RequestCallback(this.GetDataCallback),
                "", this);
        }

        private void GetDataCallback(string Response)
        {
            this.EnableFields(true);
            if (clsProgressRequest.CheckResponse(Response) !=
                clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Response);

            // The report is the inner text of the first report element found anywhere in the
            // response.
            string sData = xmlDoc.SelectSingleNode("//report").InnerText;
            txtReport.Text = sData;
        }
    }
}
