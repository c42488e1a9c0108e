/*
 * A wizard step that fetches an installation summary from the server each time it is shown and
 * displays it. On showing, it sets the next-button text, hides the summary view and clears
 * NextStep. It then sends the request from getSummaryRequest through a clone of the wizard's
 * progress requestor, which UpdateRequestor may adjust first. The callback turns off the progress
 * display and, on an OK response, restores the next step and shows the summary text. Subclasses
 * change the button resource, the request and the requestor through the three virtual methods.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using System.Xml;
using com.precise.shared.I3Summary;
using com.precise.shared.progressRequest;

namespace com.precise.shared.apptierBase
{
    public class StepSummary : BaseApptierStep
    {
        private I3Summary.I3Summary i3Summary1;
        private IContainer components = null;

        /// <summary>
        /// Refreshed from the wizard on every showing; only clones of it are sent.
        /// </summary>
        private clsProgressRequest m_requestor;

        /// <summary>
        /// Target step, assigned to NextStep only after a successful summary response.
        /// </summary>
        string m_nextStepName;

        public StepSummary(string PrevStepName, string NextStepName, string resourceTitle, string resourceDescription, APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();

            m_nextStepName = NextStepName;

            // Uses the runtime type name, so a subclass step gets its own name instead of
            // "StepSummary".
            this.Name = this.GetType().Name;
            this.PreviousStep = PrevStepName;
            this.StepDescription = resourceDescription;
            this.StepTitle = resourceTitle;

            // Runs after InitializeComponent so the designer-created controls exist to be
            // translated.
            clsResource.TranslateControls(this.Controls);
        }

        protected virtual string GetNextButtonResource()
        {
            return "InstallButton";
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
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
            this.i3Summary1 = new com.precise.shared.I3Summary.I3Summary();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 6);
            this.LblTextDesc.Size = new System.Drawing.Size(519, 11);
            // 
            // i3Summary1
            // 
            this.i3Summary1.BackColor = System.Drawing.Color.Transparent;
            this.i3Summary1.Location = new System.Drawing.Point(23, 38);
            this.i3Summary1.Name = "i3Summary1";
            this.i3Summary1.Size = new System.Drawing.Size(525, 357);
            this.i3Summary1.TabIndex = 4;
            // 
            // StepSummary
            // 
            this.Controls.Add(this.i3Summary1);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSummary_ShowingStep);
            this.Controls.SetChildIndex(this.i3Summary1, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.ResumeLayout(false);

        }

        #endregion

        protected virtual void StepSummary_ShowingStep(object sender, ShowStepEventArgs e)
        {
            this.Wizard.SummaryButtonText = clsResource.GetRes(this.GetNextButtonResource());

            // Fits the summary to the step, e.g. a 600 by 420 step gives a 541 by 356 summary.
            this.i3Summary1.Size = new Size(this.Width - 59, this.Height - 64);
            this.i3Summary1.Visible = false;
            // NextStep stays empty, and the summary hidden, until a response comes back with an OK
            // state.
            NextStep = "";


            //Start update to next stage
            string sessionId = this.Wizard.SessionID;

            m_requestor = this.Wizard.ProgressRequest;

            string summaryRequest = this.getSummaryRequest(sessionId);
            DisplayCommunicationInProgress(true);
            // UpdateRequestor is applied to the object returned by Clone rather than to the
            // wizard's requestor.
            clsProgressRequest localRequestor = m_requestor.Clone();
            this.UpdateRequestor(localRequestor);
            localRequestor.SendProgressRequest(
                    summaryRequest
                    , true
                    , GetSummaryCallBackFunc
                    , sessionId
                    , ""
                    , Wizard
                );
        }

        protected virtual string getSummaryRequest(string sessionId)
        {
            string requestToSend = "<requests><request id='apptier-get-summary' type='gui-setup-handler'>" + //gui-setup-handler
                                    "<required-response-elements>" +
                                    "<summary />" +
                                    "</required-response-elements>" +
                                    "<session-id>" + sessionId + "</session-id>" +
                "</request></requests>";

            return requestToSend;
        }

        protected virtual void UpdateRequestor(clsProgressRequest requestor)
        { }

        /// <summary>
        /// The progress display is turned off whatever the outcome. On an OK response without a
        /// summary node, NextStep is still restored but the summary stays hidden.
        /// </summary>
        private void GetSummaryCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState respState = clsProgressRequest.CheckResponse(strResponse);

            if (respState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                NextStep = m_nextStepName;

                XmlDocument responseDoc = new XmlDocument();
                responseDoc.LoadXml(strResponse);

                XmlNode node = responseDoc.SelectSingleNode("//summary/selected/rowset/row/summary");
                if (node != null)
                {
                    this.i3Summary1.UpdateText(node.InnerText);
                    this.i3Summary1.Visible = true;
                }
            }
        }
    }
}
