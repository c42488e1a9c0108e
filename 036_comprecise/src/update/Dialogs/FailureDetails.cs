/*
 * Shows why an update failed. The title is filled with the server and proxy names, and the failure
 * text is rendered as HTML in a browser inside a bordered panel. The cancel button is hidden.
 */
namespace com.precise.update.Dialogs
{
    public class FailureDetails : com.precise.shared.BaseControls.PreciseBaseDialog
    {
        private com.precise.shared.BaseControls.PrecisePanel panelSelectedUpdateDescription;
        private com.precise.shared.BaseControls.PreciseBrowser browserDetails;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This constructor leaves the title, explanation and browser content unset; only the
        /// designer layout is built.
        /// </summary>
        public FailureDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// description must not be null, because Replace is called on it directly.
        /// </summary>
        public FailureDetails(com.precise.shared.BaseControls.PreciseMainForm main, string server, string proxy, string description)
            : base(main)
        {
            InitializeComponent();
            SetFixedSize();
            UpdateLowerSection();
            com.precise.shared.message.UiMessage titleMessage = new com.precise.shared.message.UiMessage("UPDATE_10011");
            titleMessage.SetParameter("server", server);
            titleMessage.SetParameter("proxy", proxy);
            SetTitleText(titleMessage.getText());
            SetExplanation("UPDATE_10010");
            SetButtonCancelVisible(false);
            // The text is rendered as HTML, where plain newlines would collapse, so each one
            // becomes <BR> to keep the line breaks.
            description = description.Replace("\n", "<BR>");
            browserDetails.DocumentText = description;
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
            this.panelSelectedUpdateDescription = new com.precise.shared.BaseControls.PrecisePanel();
            this.browserDetails = new com.precise.shared.BaseControls.PreciseBrowser();
            this.panelContent.SuspendLayout();
            this.panelSelectedUpdateDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelSelectedUpdateDescription);
            this.panelContent.Controls.SetChildIndex(this.panelSelectedUpdateDescription, 0);
            // 
            // panelSelectedUpdateDescription
            // 
            this.panelSelectedUpdateDescription.BackColor = System.Drawing.Color.FromArgb(147, 170, 238);
            this.panelSelectedUpdateDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSelectedUpdateDescription.Controls.Add(this.browserDetails);
            this.panelSelectedUpdateDescription.ForeColor = System.Drawing.Color.FromArgb(147, 170, 238);
            this.panelSelectedUpdateDescription.Location = new System.Drawing.Point(16, 41);
            this.panelSelectedUpdateDescription.Name = "panelSelectedUpdateDescription";
            this.panelSelectedUpdateDescription.Size = new System.Drawing.Size(450, 366);
            this.panelSelectedUpdateDescription.TabIndex = 16;
            // 
            // browserDetails
            // 
            this.browserDetails.IsWebBrowserContextMenuEnabled = false;
            this.browserDetails.Location = new System.Drawing.Point(1, 1);
            this.browserDetails.MinimumSize = new System.Drawing.Size(20, 20);
            this.browserDetails.Name = "browserDetails";
            this.browserDetails.Size = new System.Drawing.Size(446, 362);
            this.browserDetails.TabIndex = 13;
            // 
            // FailureDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(480, 525);
            this.Name = "FailureDetails";
            this.Text = "FailureDetails";
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.panelSelectedUpdateDescription.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
