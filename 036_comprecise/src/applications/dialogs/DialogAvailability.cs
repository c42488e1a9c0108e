/*
 * Shows a dialog where the user enters an availability percentage for one instance and sends it to
 * the server as a set-instance-availability request. The dialog closes only when the response
 * handler calls back.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.message;
using System.Xml;
using com.precise.shared.clsRequest;
using com.precise.shared.utils;
using Microsoft.VisualBasic;
using com.precise.shared.logger;

namespace com.precise.applications.dialogs
{
    public class DialogAvailability : PreciseBaseDialog
    {
        /// <summary>
        /// Kept from the constructor so the OK handler can name the instance in the request.
        /// </summary>
        private string m_instanceId;
        private PreciseTextBox m_txtValue;

        /// <summary>
        /// Builds the layout: the description label, the value text box prefilled with the current
        /// value, and a percent sign placed relative to the text box. The size is fixed once all
        /// controls are in place.
        /// </summary>
        public DialogAvailability(PreciseMainForm main, string instanceId, string description, string value)
            : base(main)
        {
            SetTitle("APPLICATIONS_10060");
            SetExplanation("APPLICATIONS_10061");
            m_instanceId = instanceId;
            Height = 350;
            UpdateLowerSection();
            PreciseLabel descriptionLabel = new PreciseLabel();
            m_txtValue = new PreciseTextBox();
            PreciseLabel percentage = new PreciseLabel();
            Controls.Add(descriptionLabel);
            Controls.Add(m_txtValue);
            Controls.Add(percentage);
            descriptionLabel.Text = description;
            descriptionLabel.Size = new System.Drawing.Size(280, 150);
            descriptionLabel.Location = new System.Drawing.Point(20, 90);
            descriptionLabel.BringToFront();
            m_txtValue.Text = value;
            m_txtValue.Size = new System.Drawing.Size(48, 20);
            m_txtValue.Location = new System.Drawing.Point(290, 170);
            // Accepts 0 to 100 with at most two decimals, so 99.95 and 100.00 pass while 100.5 and
            // 101 do not.
            m_txtValue.SetMaskRegularExpression(@"^(100(\.0{0,2})?|\d{0,2}(\.\d{0,2})?)$");
            m_txtValue.BringToFront();
            percentage.Text = "%";
            percentage.Size = new System.Drawing.Size(40, 20);
            percentage.Location = Locator.RightAndDown(m_txtValue,2,3);
            percentage.BringToFront();
            SetFixedSize();
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // Fields are disabled before sending so the value can't change while the request is
            // pending; saveSlaCallback is the only place that ends the dialog.
            EnableFields(false);
            com.precise.shared.progressRequest.Request req = new com.precise.shared.progressRequest.Request("set-instance-availability");
            req.AddParameter("INSTANCE_ID", m_instanceId);
            req.AddParameter("SLA", m_txtValue.Text);
            GetMainForm().SendRequest("in-applications-simple", req, new CommunicationResponseHandler.DelegateHandlerValidReponse(saveSlaCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void saveSlaCallback(XmlDocument response)
        {
            Close();
        }
    }
}
