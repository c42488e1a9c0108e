/*
 * Shows a dialog for a server's advanced communication settings: a communication relay checkbox, a
 * secured protocol checkbox, a bind-address checkbox and a listener port field. On load it takes
 * the session, the progress request and the server name from the wizard. It gives each control a
 * setup name ending in that server name and refills the controls from a previous XML response when
 * one is given. OK validates the port field and sends a "server-set-advanced" request; the dialog
 * closes with OK only from the response callback, once the response checks as OK. The relay and
 * bind-address checkboxes are kept mutually exclusive.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;

namespace com.precise.server
{
    public class dlgAdvancedUnix : APM_BaseDialog
    {
        #region Members

        /// <summary>
        /// The caller sets this to the previous response before showing the dialog; null or empty
        /// leaves the control values at their designer defaults.
        /// </summary>
        public string strAdvancedResponse;

        private clsProgressRequest progReq;
        private string strSessionID;
        private string serverName;
        /// <summary>
        /// Must be set by the caller before the dialog loads; the load handler casts it to
        /// APM_Wizard and reads its source path, session and progress request.
        /// </summary>
        public APM_BaseWizard Wizard;

        #endregion

        #region Constructor

        public dlgAdvancedUnix()
        {
            InitializeComponent();
            clsResource.TranslateControls(Controls);
            this.Text = clsResource.GetRes("117Title");
            // None stops a click on OK from closing the dialog at once;
            // OpenAdvanceDialogCallBackFunc sets DialogResult to OK only after the server's
            // response checks as OK.
            btnOk.DialogResult = DialogResult.None;

            // Only the listener port field is registered for validation, and btnOk_Click checks it
            // before anything is sent.
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditListenerPort);
        }

        private void dlgAdvancedUnix_Load(object sender, System.EventArgs e)
        {
            initHelpParams(((APM_Wizard)Wizard).strSrcFilesPath, "ASAdvancedUnix");

            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;
            serverName = StepServer.ServerName;

            // For a server named srv1, the port field becomes "server-machine-port-srv1". The
            // names are set before FillElements, so each control already carries its per-server
            // name when it is passed to Fill.
            I3ChkBoxCommRelay.SetupName = "server-machine-use-communication-relay-" + serverName;
            chkSecured.SetupName = "server-machine-secured-protocol-" + serverName;
            I3EditListenerPort.SetupName = "server-machine-port-" + serverName;
            chkBindAddress.SetupName = "server-machine-bind-listener-address-" + serverName;

            FillElements();
        }

        private void FillElements()
        {
            // With no previous response the designer values stay. The exclusion logic still runs,
            // so the relay checkbox, which the designer disables, is enabled while bind address is
            // unchecked.
            if (strAdvancedResponse == null || strAdvancedResponse == "")
            {
                PortRelatedEnabledLogic();
                return;
            }

            XmlDocument xDom = new XmlDocument();
            xDom.LoadXml(strAdvancedResponse);
            clsBaseApptierWizard.Fill(xDom, I3ChkBoxCommRelay);
            clsBaseApptierWizard.Fill(xDom, chkSecured);
            clsBaseApptierWizard.Fill(xDom, chkBindAddress);
            clsBaseApptierWizard.Fill(xDom, I3EditListenerPort);

            // Runs after all Fill calls so the enabled states match the restored check values.
            PortRelatedEnabledLogic();
        }
        #endregion Constructor

        #region Controls Events

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!m_validation.Validate())
                {
                    return;
                }

                SetupRequest req = new SetupRequest("server-set-advanced");
                req.SetPopup(SetupRequest.PopupType.OK);
                req.AddParameter(I3ChkBoxCommRelay);
                req.AddParameter(chkSecured);
                req.AddParameter(chkBindAddress);
                req.AddParameter(I3EditListenerPort);

                // The progress display is switched off only in the callback, so it stays on until
                // the server answers.
                DisplayCommunicationInProgress(true);
                progReq.SendProgressRequest(req.GetData(), true,
                    new clsRequest.RequestCallback(this.OpenAdvanceDialogCallBackFunc), strSessionID, "", Wizard);
            }
            catch (Exception ex)
            {
                clsLogger.log("Exception in function btnOk_Click: " + ex.Message, clsLogger.LogLevels.Severe, ex);
            }
        }

        private void OpenAdvanceDialogCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            // Any other response state leaves the dialog open with the user's values, so OK can be
            // pressed again.
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void I3ChkBoxCommRelay_CheckedChanged(object sender, System.EventArgs e)
        {
            PortRelatedEnabledLogic();
        }

        private void chkBindAddress_CheckedChanged(object sender, System.EventArgs e)
        {
            PortRelatedEnabledLogic();
        }

        /// <summary>
        /// Relay is tested first, so if both boxes arrive checked (for example from a restored
        /// response), relay wins. Bind address is cleared and disabled, and the second test then
        /// finds bind unchecked and enables relay.
        /// </summary>
        private void PortRelatedEnabledLogic()
        {
            // Uncheck "Use communication relay" when use "bind" or visa versa
            if (I3ChkBoxCommRelay.Checked)
            {
                chkBindAddress.Checked = false;
                chkBindAddress.Enabled = false;
            }
            else
            {
                chkBindAddress.Enabled = true;
            }

            if (chkBindAddress.Checked)
            {
                I3ChkBoxCommRelay.Checked = false;
                I3ChkBoxCommRelay.Enabled = false;
            }
            else
            {
                I3ChkBoxCommRelay.Enabled = true;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        PreciseValidation m_validation;
        private com.precise.shared.BaseControls.PreciseCheckbox I3ChkBoxCommRelay;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditListenerPort;
        private com.precise.shared.BaseControls.PreciseLabel LblPort;
        protected com.precise.shared.BaseControls.PreciseLabel LblTextDesc;
        private com.precise.shared.BaseControls.PreciseCheckbox chkSecured;
        protected com.precise.shared.BaseControls.PreciseLabel LblSecuredText;
        private com.precise.shared.BaseControls.PreciseCheckbox chkBindAddress;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.I3ChkBoxCommRelay = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.I3EditListenerPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPort = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkSecured = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.LblSecuredText = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkBindAddress = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.chkBindAddress);
            this.panelContainer.Controls.Add(this.LblSecuredText);
            this.panelContainer.Controls.Add(this.chkSecured);
            this.panelContainer.Controls.Add(this.I3ChkBoxCommRelay);
            this.panelContainer.Controls.Add(this.I3EditListenerPort);
            this.panelContainer.Controls.Add(this.LblPort);
            this.panelContainer.Controls.Add(this.LblTextDesc);
            // 
            // LblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            this.lblTitle.Text = "~117Title";
            // 
            // I3ChkBoxCommRelay
            // 
            this.I3ChkBoxCommRelay.Enabled = false;
            this.I3ChkBoxCommRelay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3ChkBoxCommRelay.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3ChkBoxCommRelay.Location = new System.Drawing.Point(19, 116);
            this.I3ChkBoxCommRelay.Name = "I3ChkBoxCommRelay";
            this.I3ChkBoxCommRelay.Size = new System.Drawing.Size(81, 18);
            this.I3ChkBoxCommRelay.TabIndex = 1;
            this.I3ChkBoxCommRelay.Text = "~AS12";
            this.I3ChkBoxCommRelay.CheckedChanged += new System.EventHandler(this.I3ChkBoxCommRelay_CheckedChanged);
            // 
            // I3EditListenerPort
            // 
            this.I3EditListenerPort.BackColor = System.Drawing.Color.White;
            this.I3EditListenerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditListenerPort.DoGotFocus = false;
            this.I3EditListenerPort.DrawBorder = true;
            this.I3EditListenerPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditListenerPort.ForeColor = System.Drawing.Color.White;
            this.I3EditListenerPort.Location = new System.Drawing.Point(200, 44);
            this.I3EditListenerPort.MaxLength = 5;
            this.I3EditListenerPort.Name = "I3EditListenerPort";
            this.I3EditListenerPort.PasswordChar = '\0';
            this.I3EditListenerPort.SelectionLength = 0;
            this.I3EditListenerPort.SelectionStart = 0;
            this.I3EditListenerPort.Size = new System.Drawing.Size(259, 18);
            this.I3EditListenerPort.TabIndex = 0;
            // 
            // LblPort
            // 
            this.LblPort.DoGotFocus = false;
            this.LblPort.DrawBorder = false;
            this.LblPort.EnableChangeColor = false;
            this.LblPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPort.Location = new System.Drawing.Point(19, 44);
            this.LblPort.Name = "LblPort";
            this.LblPort.ShowFocus = true;
            this.LblPort.Size = new System.Drawing.Size(175, 14);
            this.LblPort.TabIndex = 38;
            this.LblPort.TabStop = false;
            this.LblPort.Text = "~AS11";
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.DoGotFocus = false;
            this.LblTextDesc.DrawBorder = false;
            this.LblTextDesc.EnableChangeColor = false;
            this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Name = "LblTextDesc";
            this.LblTextDesc.ShowFocus = true;
            this.LblTextDesc.Size = new System.Drawing.Size(445, 15);
            this.LblTextDesc.TabIndex = 37;
            this.LblTextDesc.TabStop = false;
            this.LblTextDesc.Text = "~AS10";
            // 
            // chkSecured
            // 
            this.chkSecured.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSecured.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkSecured.Location = new System.Drawing.Point(19, 213);
            this.chkSecured.Name = "chkSecured";
            this.chkSecured.Size = new System.Drawing.Size(81, 18);
            this.chkSecured.TabIndex = 2;
            this.chkSecured.Text = "~AS13";
            // 
            // LblSecuredText
            // 
            this.LblSecuredText.DoGotFocus = false;
            this.LblSecuredText.DrawBorder = false;
            this.LblSecuredText.EnableChangeColor = false;
            this.LblSecuredText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblSecuredText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblSecuredText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblSecuredText.Location = new System.Drawing.Point(19, 188);
            this.LblSecuredText.Name = "LblSecuredText";
            this.LblSecuredText.ShowFocus = true;
            this.LblSecuredText.Size = new System.Drawing.Size(440, 18);
            this.LblSecuredText.TabIndex = 53;
            this.LblSecuredText.TabStop = false;
            this.LblSecuredText.Text = "~AS14UNIX";
            // 
            // chkBindAddress
            // 
            this.chkBindAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkBindAddress.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkBindAddress.Location = new System.Drawing.Point(19, 285);
            this.chkBindAddress.Name = "chkBindAddress";
            this.chkBindAddress.Size = new System.Drawing.Size(81, 18);
            this.chkBindAddress.TabIndex = 54;
            this.chkBindAddress.Text = "~AS24";
            this.chkBindAddress.CheckedChanged += new System.EventHandler(this.chkBindAddress_CheckedChanged);
            // 
            // dlgAdvancedUnix
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.DialogDescription = "~117Title";
            this.Name = "dlgAdvancedUnix";
            this.Text = "~117Title";
            this.Load += new System.EventHandler(this.dlgAdvancedUnix_Load);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
