/*
 * Lets a user view and edit a web tier's advanced settings: the site name, special SSL ciphers,
 * client-side certificate files and server authentication credentials. A caller builds a get
 * request with the static BuildGetAdvancedRequest and stores the XML reply in
 * m_getAdvancedResponse before the form loads. The Load handler then passes each control to the
 * wizard's Fill. On OK the screen is validated, the controls are packed into a set request and
 * sent asynchronously, and the dialog closes with OK only when the callback sees a good response.
 * Checkboxes enable their panels, and leaving a tab is blocked while the screen is invalid.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using System.Xml;
using System.Drawing.Imaging;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.I3Seperator;

#endregion

namespace com.precise.apptiers.web
{
	/// <summary>
	/// Uses AdvancedTab, btnOk, m_validation, Wizard and SelectedIndex, none of which is declared
	/// here, so all of them come from the base dialog.
	/// </summary>
	public class dlgDomainsAdvanced : clsBaseApptierAdvancedDialog
	{
		/// <summary>
		/// Stays true until Load has filled the controls, and AdvancedTab_Deselecting skips
		/// validation while it is true. Without it, the tab switch that FillElements makes could be
		/// cancelled because fields are still empty.
		/// </summary>
		private bool m_blnfirstInit = true;

		#region DesignerVariables
		private PreciseCheckbox chkCollectExtended;
		private PreciseCheckbox chkNetwork;
		private PreciseTabPage tabSiteName;
		private PreciseLabel label3;
		private PreciseTextBox txtSiteName;
		private PreciseLabel label2;
		private PreciseLabel label1;
		private PreciseTabPage tabSSL;
		private PreciseTabPage tabAuthentication;
		private System.Windows.Forms.Panel pnlSpecialSSL;
		private System.Windows.Forms.Panel pnlClientSideCertification;
		private PreciseLabel label13;
		private PreciseLabel label11;
		private PreciseLabel label10;
		private PreciseButton btnSSLKey;
		private PreciseButton btnSSLPath;
		private PreciseTextBox txtSSLKey;
		private PreciseTextBox txtSSLPath;
		private PreciseTextBox txtSSLPassword;
		private PreciseLabel label9;
		private PreciseCheckbox chkClientSideCertification;
		private PreciseTextBox txtSSLCiphers;
		private PreciseCheckbox chkSpecialSSL;
		private HorSep horSep1;
		private PreciseLabel label4;
		private System.Windows.Forms.Panel pnlAuthentication;
		private PreciseCombo cmbAuthMethod;
		private PreciseLabel label17;
		private PreciseLabel label16;
		private PreciseLabel label15;
		private PreciseLabel label14;
		private PreciseTextBox txtAuthDomain;
		private PreciseTextBox txtAuthPassword;
		private PreciseTextBox txtAuthUsername;
		private PreciseCheckbox chkAuthentication;
		private PreciseLabel label5;
		private PreciseLabel label6;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion


		/// <summary>
		/// Each name is both a required field in BuildGetAdvancedRequest and a control's SetupName
		/// in the constructor, so renaming one means changing both places together.
		/// </summary>
		private const string ADVANCE_DIALOG_WEB_SITE_NAME = "web-site-name";
		private const string ADVANCE_DIALOG_WEB_USE_SPECIAL_SSL = "web-use-special-ssl-configuration";
		private const string ADVANCE_DIALOG_WEB_SPECIAL_SSL_CIPHERS = "web-special-ssl-ciphers";
		private const string ADVANCE_DIALOG_WEB_SSL_CERTIFICATION = "web-ssl-use-client-certification";
		private const string ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PATH = "web-ssl-client-certification-path";
		private const string ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PASSWORD = "web-ssl-client-certification-encrypted-password";
		private const string ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_KEY = "web-ssl-client-certification-key-path";
		private const string ADVANCE_DIALOG_WEB_SERVER_USES_AUTHENTICATION = "web-server-uses-authentication";
		private const string ADVANCE_DIALOG_WEB_SERVER_I3_USERNAME = "web-server-i3-user-name";
		private const string ADVANCE_DIALOG_WEB_SERVER_I3_PASSWORD = "web-server-i3-encrypted-password";
		private const string ADVANCE_DIALOG_WEB_SERVER_DOMAIN = "web-server-domain";
		private const string ADVANCE_DIALOG_WEB_SERVER_METHOD = "web-server-method";

		/// <summary>
		/// Raw XML text of the get reply, set by the caller before the form loads; null or empty
		/// leaves every control at its designer default.
		/// </summary>
		public string m_getAdvancedResponse;


		#region Constructor
		public dlgDomainsAdvanced(clsBaseApptierWizard Wizard, string sessionId) :
			base(GeneralTab.GeneralTabMode.NONE, Wizard)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Translate
			//
			clsResource.TranslateControls(Controls);
			// Hide default buttons so validation will occur
			btnOk.DialogResult = DialogResult.None;

			// Sets the window caption from resource text, replacing the "Advanced" literal set in
			// InitializeComponent.
			this.Text = clsResource.GetRes("138");//Advanced

			m_blnfirstInit = true;

			// The SetupName ties each control to one of the field names above, so fill and send
			// stay in step with the get request.
			txtSiteName.SetupName = ADVANCE_DIALOG_WEB_SITE_NAME;

			chkSpecialSSL.SetupName = ADVANCE_DIALOG_WEB_USE_SPECIAL_SSL;
			txtSSLCiphers.SetupName = ADVANCE_DIALOG_WEB_SPECIAL_SSL_CIPHERS;

			chkClientSideCertification.SetupName = ADVANCE_DIALOG_WEB_SSL_CERTIFICATION;
			txtSSLPath.SetupName = ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PATH;
			txtSSLKey.SetupName = ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_KEY;

			txtSSLPassword.SetupName = ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PASSWORD;
            // Both credential boxes are flagged as passwords here, in addition to the '*'
            // PasswordChar set by the designer.
            txtSSLPassword.IsPassword = true;

			chkAuthentication.SetupName = ADVANCE_DIALOG_WEB_SERVER_USES_AUTHENTICATION;

			txtAuthUsername.SetupName = ADVANCE_DIALOG_WEB_SERVER_I3_USERNAME;
			txtAuthPassword.SetupName = ADVANCE_DIALOG_WEB_SERVER_I3_PASSWORD;
            txtAuthPassword.IsPassword = true;
			txtAuthDomain.SetupName = ADVANCE_DIALOG_WEB_SERVER_DOMAIN;

			cmbAuthMethod.SetupName = ADVANCE_DIALOG_WEB_SERVER_METHOD;

			// Only the text boxes and the method combo are registered; the three checkboxes are
			// not validated.
			m_validation = new PreciseValidation();

			m_validation.SetControl(txtAuthDomain);
			m_validation.SetControl(txtAuthPassword);
			m_validation.SetControl(txtAuthUsername);

			m_validation.SetControl(txtSiteName);

			m_validation.SetControl(txtSSLCiphers);

			m_validation.SetControl(txtSSLKey);
			m_validation.SetControl(txtSSLPath);
			m_validation.SetControl(txtSSLPassword);

            m_validation.SetControl(cmbAuthMethod);
		}
		#endregion

		public static SetupRequest BuildGetAdvancedRequest()
		{
			// The get request uses the OPEN popup type, while the set request built later uses OK.
			SetupRequest request = new SetupRequest("apptier-get-advanced-connections");
			request.SetPopup(SetupRequest.PopupType.OPEN);
			BuildGetAdvancedRequest(request);
			return request;
		}

		/// <summary>
		/// This overload lets a caller add the same required fields to a request it already holds,
		/// for example one that also asks for other data.
		/// </summary>
		public static void BuildGetAdvancedRequest(SetupRequest request)
		{
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SITE_NAME);

			request.AddRequiredField(ADVANCE_DIALOG_WEB_USE_SPECIAL_SSL);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SPECIAL_SSL_CIPHERS);

			request.AddRequiredField(ADVANCE_DIALOG_WEB_SSL_CERTIFICATION);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_KEY);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PASSWORD);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SSL_CERTIFICATION_PATH);

			request.AddRequiredField(ADVANCE_DIALOG_WEB_SERVER_USES_AUTHENTICATION);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SERVER_I3_USERNAME);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SERVER_I3_PASSWORD);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SERVER_DOMAIN);
			request.AddRequiredField(ADVANCE_DIALOG_WEB_SERVER_METHOD);
		}

		/// <summary>
		/// Initializing the form variables from the GUI.
		/// </summary>
		public void dlgDomainsAdvanced_Load(object sender, System.EventArgs e)
		{
			// Fill must run before the flag is cleared, so that tab changes made while filling are
			// not validated.
			initHelpParams(Wizard.strSrcFilesPath, "WWDomain_advanced");
			FillElements();
			m_blnfirstInit = false;
		}

		#region Request Methods
		/// <summary>
		/// fills the elements in the dialog according to the response
		/// </summary>
		public void FillElements()
		{
			// An absent or empty reply skips parsing entirely, but the tab selection below still
			// applies.
			if (m_getAdvancedResponse != null && m_getAdvancedResponse != "")
			{
				XmlDocument responseDoc = new XmlDocument();
				// With no resolver, LoadXml does not fetch external DTDs or entities the text may
				// reference.
				responseDoc.XmlResolver = null;
				// Malformed text throws XmlException here, and nothing in this method catches it.
				responseDoc.LoadXml(m_getAdvancedResponse);

				//using wizard's fill method
				clsBaseApptierWizard.Fill(responseDoc, txtSiteName);

				clsBaseApptierWizard.Fill(responseDoc, chkSpecialSSL);
				clsBaseApptierWizard.Fill(responseDoc, txtSSLCiphers);

				clsBaseApptierWizard.Fill(responseDoc, chkClientSideCertification);
				clsBaseApptierWizard.Fill(responseDoc, txtSSLPath);
				clsBaseApptierWizard.Fill(responseDoc, txtSSLKey);
				clsBaseApptierWizard.Fill(responseDoc, txtSSLPassword);

				clsBaseApptierWizard.Fill(responseDoc, chkAuthentication);
				clsBaseApptierWizard.Fill(responseDoc, txtAuthUsername);
				clsBaseApptierWizard.Fill(responseDoc, txtAuthPassword);
				clsBaseApptierWizard.Fill(responseDoc, txtAuthDomain);
				clsBaseApptierWizard.Fill(responseDoc, cmbAuthMethod);
			}

			// Minus one means no tab was requested. Setting AdvancedTab.SelectedIndex raises
			// Deselecting, which is still unvalidated because the first-init flag is true.
			if (this.SelectedIndex != -1)
			{
				AdvancedTab.SelectedIndex = this.SelectedIndex;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Method used to send request to transaction 
		/// </summary>
		/// <param name="strRequest">request</param>
		private void SendAdvanceRequest(string strRequest)
		{
			// Shows the progress state, which SetAdvancedCallback turns off once the reply
			// arrives.
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(strRequest, true,
				new clsRequest.RequestCallback(SetAdvancedCallback), Wizard.SessionID, "", this);
		}


		/// <summary>
		/// build the set advanced Request
		/// </summary>
		/// <returns></returns>
		private string BuildSetAdvancedRequest()
		{
			// Returns the serialized request text rather than the object, since SendAdvanceRequest
			// takes a string.
			SetupRequest request = new SetupRequest("apptier-set-advanced-connections");
			request.SetPopup(SetupRequest.PopupType.OK);
			BuildSetAdvancedRequest(request);
			return request.GetData();
		}

		public void BuildSetAdvancedRequest(SetupRequest request)
		{
			// Asks for "verify-advanced" in the reply alongside the values sent from every
			// control.
			request.AddRequiredField("verify-advanced");

			request.AddParameter(txtSiteName);

			request.AddParameter(chkSpecialSSL);
			request.AddParameter(txtSSLCiphers);
			request.AddParameter(chkClientSideCertification);
			request.AddParameter(txtSSLPath);
			request.AddParameter(txtSSLPassword);
			request.AddParameter(txtSSLKey);

			request.AddParameter(chkAuthentication);
			request.AddParameter(txtAuthUsername);
			request.AddParameter(txtAuthPassword);
			request.AddParameter(txtAuthDomain);
			request.AddParameter(cmbAuthMethod);
		}


		/// <summary>
		/// callback for set advanced request 
		/// </summary>
		/// <param name="strResponse">response</param>
		private void SetAdvancedCallback(string strResponse)
		{
			// The progress state is cleared whatever the outcome. On any state other than
			// RESPONSE_OK the dialog stays open so the user can correct the values.
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK) // no errors
			{
				DialogResult = DialogResult.OK;
			}
		}


		/// <summary>
		/// checks all fields are valid.
		/// </summary>
		/// <returns></returns>
		private bool isScreenValid()
		{
			// Checks the selected tab through the base rules first, then all registered controls.
			// A failure on either returns false at once.
			if (!base.isScreenValid(AdvancedTab.SelectedTab.Name))
			{
				return false;
			}
			if (!m_validation.Validate())
			{
				return false;
			}
			return true;
		}
		#endregion

		#region ViewEventHandlers
		/// <summary>
		/// Handles the Click event of the btnOK control.
		/// Verifies all fields.
		/// </summary>
		/// <param name="sender">Event source</param>
		/// <param name="e">arguments sent with the event</param>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			//checks the page in which the error is
			if (!isScreenValid())
			{
				// The dialog stays open because btnOk's DialogResult was set to None in the
				// constructor, so the click alone never closes the form.
				return;
			}
			// Only reached when every check passed. The form closes later in SetAdvancedCallback,
			// not here.
			string strRequest = BuildSetAdvancedRequest();
			SendAdvanceRequest(strRequest);
		}

		private void chkAuthentication_CheckedChanged(object sender, System.EventArgs e)
		{
			// The panel follows the checkbox, so a filled or clicked value enables or disables the
			// credential fields together; the designer starts it disabled.
			pnlAuthentication.Enabled = chkAuthentication.Checked;
		}

		private void chkSpecialSSL_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disabling this panel also disables the nested client-certificate panel it contains.
			pnlSpecialSSL.Enabled = chkSpecialSSL.Checked;
		}

		private void chkClientSideCertification_CheckedChanged(object sender, System.EventArgs e)
		{
			pnlClientSideCertification.Enabled = chkClientSideCertification.Checked;
		}


		private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
		{
			// During first initialization any tab switch is allowed without validation.
			if (!m_blnfirstInit)
			{
				//verify validity
				if (!isScreenValid())
				{
					// Cancelling keeps the user on the current tab until its fields pass.
					e.Cancel = true;
				}
			}
		}

		private void btnSSLPath_Click(object sender, EventArgs e)
		{
			// The cast throws InvalidCastException at run time if Wizard is not an APM_Wizard.
			string server = ((APM_Wizard)Wizard).m_serverName;
			// Opens a file browser on the wizard's server through a proxy ID, starting at the path
			// already typed, and writes the browser's Result back into the box.
			BrowserDialog browser = new BrowserDialog(Wizard);
			int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
			browser.ConnectToBA(proxyId, server, Wizard.ProgressRequest.StrOpenConnection, txtSSLPath.Text, true, "");
			browser.ShowDialog();
			txtSSLPath.Text = browser.Result;
		}

		private void btnSSLKey_Click(object sender, EventArgs e)
		{
			// Same flow as btnSSLPath_Click, but it reads and writes the key path box; the same
			// cast applies.
			string server = ((APM_Wizard)Wizard).m_serverName;
			BrowserDialog browser = new BrowserDialog(Wizard);
			int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
			browser.ConnectToBA(proxyId, server, Wizard.ProgressRequest.StrOpenConnection, txtSSLKey.Text, true, "");
			browser.ShowDialog();
			txtSSLKey.Text = browser.Result;
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on an explicit dispose, then lets the base
			// dialog release its own resources.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgDomainsAdvanced));
			this.chkCollectExtended = new PreciseCheckbox();
			this.chkNetwork = new PreciseCheckbox();
			this.tabSiteName = new PreciseTabPage();
			this.label3 = new PreciseLabel();
			this.txtSiteName = new PreciseTextBox();
			this.label2 = new PreciseLabel();
			this.label1 = new PreciseLabel();
			this.tabSSL = new PreciseTabPage();
			this.label6 = new PreciseLabel();
			this.pnlSpecialSSL = new System.Windows.Forms.Panel();
			this.label4 = new PreciseLabel();
			this.pnlClientSideCertification = new System.Windows.Forms.Panel();
			this.label13 = new PreciseLabel();
			this.label11 = new PreciseLabel();
			this.label10 = new PreciseLabel();
			this.btnSSLPath = new PreciseButton();
			this.txtSSLPath = new PreciseTextBox();
			this.btnSSLKey = new PreciseButton();
			this.txtSSLKey = new PreciseTextBox();
			this.txtSSLPassword = new PreciseTextBox();
			this.label9 = new PreciseLabel();
			this.chkClientSideCertification = new PreciseCheckbox();
			this.txtSSLCiphers = new PreciseTextBox();
			this.chkSpecialSSL = new PreciseCheckbox();
			this.horSep1 = new HorSep();
			this.tabAuthentication = new PreciseTabPage();
			this.label5 = new PreciseLabel();
			this.pnlAuthentication = new System.Windows.Forms.Panel();
			this.cmbAuthMethod = new PreciseCombo();
			this.label17 = new PreciseLabel();
			this.label16 = new PreciseLabel();
			this.label15 = new PreciseLabel();
			this.label14 = new PreciseLabel();
			this.txtAuthDomain = new PreciseTextBox();
			this.txtAuthPassword = new PreciseTextBox();
			this.txtAuthUsername = new PreciseTextBox();
			this.chkAuthentication = new PreciseCheckbox();
			this.AdvancedTab.SuspendLayout();
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panel1.SuspendLayout();
			this.tabSiteName.SuspendLayout();
			this.tabSSL.SuspendLayout();
			this.pnlSpecialSSL.SuspendLayout();
			this.pnlClientSideCertification.SuspendLayout();
			this.tabAuthentication.SuspendLayout();
			this.pnlAuthentication.SuspendLayout();
			this.SuspendLayout();
			// 
			// AdvancedTab
			// 
			this.AdvancedTab.Controls.Add(this.tabSiteName);
			this.AdvancedTab.Controls.Add(this.tabSSL);
			this.AdvancedTab.Controls.Add(this.tabAuthentication);
			this.AdvancedTab.Size = new System.Drawing.Size(472, 463);
			this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatAppearance.BorderSize = 0;
			this.btnCancel.Location = new System.Drawing.Point(384, 562);
			// 
			// btnOk
			// 
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.Location = new System.Drawing.Point(301, 562);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			this.btnHelp.Location = new System.Drawing.Point(19, 562);
			// 
			// panelContainer
			// 
			this.panelContainer.Size = new System.Drawing.Size(478, 477);
			// 
			// lblTitle
			// 
			this.lblTitle.Size = new System.Drawing.Size(33, 14);
			this.lblTitle.Text = "~138";
			// 
			// chkCollectExtended
			// 
			this.chkCollectExtended.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkCollectExtended.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkCollectExtended.Location = new System.Drawing.Point(25, 78);
			this.chkCollectExtended.Name = "chkCollectExtended";
			this.chkCollectExtended.Size = new System.Drawing.Size(185, 18);
			this.chkCollectExtended.TabIndex = 24;
			this.chkCollectExtended.Text = "~2944_MonitoringOptions";
			// 
			// chkNetwork
			// 
			this.chkNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkNetwork.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkNetwork.Location = new System.Drawing.Point(17, 12);
			this.chkNetwork.Name = "chkNetwork";
			this.chkNetwork.Size = new System.Drawing.Size(185, 18);
			this.chkNetwork.TabIndex = 1;
			this.chkNetwork.Text = "~2945_MonitoringOptions";
			// 
			// tabSiteName
			// 
			this.tabSiteName.BackColor = System.Drawing.Color.White;
			this.tabSiteName.Controls.Add(this.label3);
			this.tabSiteName.Controls.Add(this.txtSiteName);
			this.tabSiteName.Controls.Add(this.label2);
			this.tabSiteName.Location = new System.Drawing.Point(4, 25);
			this.tabSiteName.Name = "tabSiteName";
			this.tabSiteName.Size = new System.Drawing.Size(464, 434);
			this.tabSiteName.TabIndex = 0;
			this.tabSiteName.Text = "Site Name";
			// 
			// label3
			// 
			this.label3.DoGotFocus = false;
			this.label3.DrawBorder = false;
			this.label3.EnableChangeColor = false;
			this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label3.Location = new System.Drawing.Point(19, 150);
			this.label3.Name = "label3";
			this.label3.ShowFocus = true;
			this.label3.Size = new System.Drawing.Size(161, 14);
			this.label3.TabIndex = 40;
			this.label3.TabStop = false;
			this.label3.Text = "~SiteName";
			// 
			// txtSiteName
			// 
			this.txtSiteName.BackColor = System.Drawing.Color.White;
			this.txtSiteName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSiteName.DoGotFocus = false;
			this.txtSiteName.DrawBorder = true;
			this.txtSiteName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtSiteName.ForeColor = System.Drawing.Color.White;
			this.txtSiteName.Location = new System.Drawing.Point(186, 150);
			this.txtSiteName.MaxLength = 32767;
			this.txtSiteName.Name = "txtSiteName";
			this.txtSiteName.PasswordChar = '\0';
			this.txtSiteName.SelectionLength = 0;
			this.txtSiteName.SelectionStart = 0;
			this.txtSiteName.Size = new System.Drawing.Size(259, 18);
			this.txtSiteName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.DoGotFocus = false;
			this.label2.DrawBorder = false;
			this.label2.EnableChangeColor = false;
			this.label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label2.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label2.Location = new System.Drawing.Point(19, 19);
			this.label2.Name = "label2";
			this.label2.ShowFocus = true;
			this.label2.Size = new System.Drawing.Size(426, 106);
			this.label2.TabIndex = 27;
			this.label2.TabStop = false;
			this.label2.Text = "~ApplicationDesc";
			// 
			// label1
			// 
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.EnableChangeColor = false;
			this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label1.Location = new System.Drawing.Point(4, 9);
			this.label1.Name = "label1";
			this.label1.ShowFocus = true;
			this.label1.Size = new System.Drawing.Size(448, 33);
			this.label1.TabIndex = 26;
			this.label1.TabStop = false;
			this.label1.Text = "~ApplicationDesc";
			// 
			// tabSSL
			// 
			this.tabSSL.BackColor = System.Drawing.Color.White;
			this.tabSSL.Controls.Add(this.label6);
			this.tabSSL.Controls.Add(this.pnlSpecialSSL);
			this.tabSSL.Controls.Add(this.chkSpecialSSL);
			this.tabSSL.Controls.Add(this.horSep1);
			this.tabSSL.Location = new System.Drawing.Point(4, 25);
			this.tabSSL.Name = "tabSSL";
			this.tabSSL.Size = new System.Drawing.Size(464, 434);
			this.tabSSL.TabIndex = 1;
			this.tabSSL.Text = "~SSL";
			// 
			// label6
			// 
			this.label6.DoGotFocus = false;
			this.label6.DrawBorder = false;
			this.label6.EnableChangeColor = false;
			this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label6.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label6.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label6.Location = new System.Drawing.Point(19, 19);
			this.label6.Name = "label6";
			this.label6.ShowFocus = true;
			this.label6.Size = new System.Drawing.Size(426, 30);
			this.label6.TabIndex = 40;
			this.label6.TabStop = false;
			this.label6.Text = "~139";
			// 
			// pnlSpecialSSL
			// 
			this.pnlSpecialSSL.Controls.Add(this.label4);
			this.pnlSpecialSSL.Controls.Add(this.pnlClientSideCertification);
			this.pnlSpecialSSL.Controls.Add(this.label9);
			this.pnlSpecialSSL.Controls.Add(this.chkClientSideCertification);
			this.pnlSpecialSSL.Controls.Add(this.txtSSLCiphers);
			this.pnlSpecialSSL.Enabled = false;
			this.pnlSpecialSSL.Location = new System.Drawing.Point(0, 81);
			this.pnlSpecialSSL.Name = "pnlSpecialSSL";
			this.pnlSpecialSSL.Size = new System.Drawing.Size(464, 247);
			this.pnlSpecialSSL.TabIndex = 39;
			// 
			// label4
			// 
			this.label4.DoGotFocus = false;
			this.label4.DrawBorder = false;
			this.label4.EnableChangeColor = true;
			this.label4.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label4.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label4.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label4.Location = new System.Drawing.Point(19, 25);
			this.label4.Name = "label4";
			this.label4.ShowFocus = true;
			this.label4.Size = new System.Drawing.Size(426, 30);
			this.label4.TabIndex = 40;
			this.label4.TabStop = false;
			this.label4.Text = "~3001_DomainsAdvanced";
			// 
			// pnlClientSideCertification
			// 
			this.pnlClientSideCertification.Controls.Add(this.label13);
			this.pnlClientSideCertification.Controls.Add(this.label11);
			this.pnlClientSideCertification.Controls.Add(this.label10);
			this.pnlClientSideCertification.Controls.Add(this.btnSSLPath);
			this.pnlClientSideCertification.Controls.Add(this.txtSSLPath);
			this.pnlClientSideCertification.Controls.Add(this.btnSSLKey);
			this.pnlClientSideCertification.Controls.Add(this.txtSSLKey);
			this.pnlClientSideCertification.Controls.Add(this.txtSSLPassword);
			this.pnlClientSideCertification.Enabled = false;
			this.pnlClientSideCertification.Location = new System.Drawing.Point(0, 81);
			this.pnlClientSideCertification.Name = "pnlClientSideCertification";
			this.pnlClientSideCertification.Size = new System.Drawing.Size(464, 97);
			this.pnlClientSideCertification.TabIndex = 39;
			// 
			// label13
			// 
			this.label13.DoGotFocus = false;
			this.label13.DrawBorder = false;
			this.label13.EnableChangeColor = true;
			this.label13.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label13.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label13.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label13.Location = new System.Drawing.Point(38, 25);
			this.label13.Name = "label13";
			this.label13.ShowFocus = true;
			this.label13.Size = new System.Drawing.Size(156, 14);
			this.label13.TabIndex = 38;
			this.label13.TabStop = false;
			this.label13.Text = "~KeyPath";
			// 
			// label11
			// 
			this.label11.DoGotFocus = false;
			this.label11.DrawBorder = false;
			this.label11.EnableChangeColor = true;
			this.label11.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label11.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label11.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label11.Location = new System.Drawing.Point(38, 50);
			this.label11.Name = "label11";
			this.label11.ShowFocus = true;
			this.label11.Size = new System.Drawing.Size(156, 14);
			this.label11.TabIndex = 39;
			this.label11.TabStop = false;
			this.label11.Text = "~Password";
			// 
			// label10
			// 
			this.label10.DoGotFocus = false;
			this.label10.DrawBorder = false;
			this.label10.EnableChangeColor = true;
			this.label10.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label10.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label10.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label10.Location = new System.Drawing.Point(38, 0);
			this.label10.Name = "label10";
			this.label10.ShowFocus = true;
			this.label10.Size = new System.Drawing.Size(156, 14);
			this.label10.TabIndex = 40;
			this.label10.TabStop = false;
			this.label10.Text = "~SSLPath";
			// 
			// btnSSLPath
			// 
			this.btnSSLPath.AllowResize = true;
			this.btnSSLPath.BackColor = System.Drawing.Color.Transparent;
			this.btnSSLPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSSLPath.BackgroundImage")));
			this.btnSSLPath.FlatAppearance.BorderSize = 0;
			this.btnSSLPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSSLPath.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSSLPath.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
			this.btnSSLPath.Location = new System.Drawing.Point(421, 0);
			this.btnSSLPath.Name = "btnSSLPath";
			this.btnSSLPath.Size = new System.Drawing.Size(24, 18);
			this.btnSSLPath.TabIndex = 5;
			this.btnSSLPath.Text = "...";
			this.btnSSLPath.UseVisualStyleBackColor = false;
			this.btnSSLPath.Click += new System.EventHandler(this.btnSSLPath_Click);
			// 
			// txtSSLPath
			// 
			this.txtSSLPath.BackColor = System.Drawing.Color.White;
			this.txtSSLPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSSLPath.DoGotFocus = false;
			this.txtSSLPath.DrawBorder = true;
			this.txtSSLPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtSSLPath.ForeColor = System.Drawing.Color.White;
			this.txtSSLPath.Location = new System.Drawing.Point(200, 0);
			this.txtSSLPath.MaxLength = 32767;
			this.txtSSLPath.Name = "txtSSLPath";
			this.txtSSLPath.PasswordChar = '\0';
			this.txtSSLPath.SelectionLength = 0;
			this.txtSSLPath.SelectionStart = 0;
			this.txtSSLPath.Size = new System.Drawing.Size(213, 18);
			this.txtSSLPath.TabIndex = 4;
			// 
			// btnSSLKey
			// 
			this.btnSSLKey.AllowResize = true;
			this.btnSSLKey.BackColor = System.Drawing.Color.Transparent;
			this.btnSSLKey.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSSLKey.BackgroundImage")));
			this.btnSSLKey.FlatAppearance.BorderSize = 0;
			this.btnSSLKey.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSSLKey.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnSSLKey.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
			this.btnSSLKey.Location = new System.Drawing.Point(421, 25);
			this.btnSSLKey.Name = "btnSSLKey";
			this.btnSSLKey.Size = new System.Drawing.Size(24, 18);
			this.btnSSLKey.TabIndex = 7;
			this.btnSSLKey.Text = "...";
			this.btnSSLKey.UseVisualStyleBackColor = false;
			this.btnSSLKey.Click += new System.EventHandler(this.btnSSLKey_Click);
			// 
			// txtSSLKey
			// 
			this.txtSSLKey.BackColor = System.Drawing.Color.White;
			this.txtSSLKey.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSSLKey.DoGotFocus = false;
			this.txtSSLKey.DrawBorder = true;
			this.txtSSLKey.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtSSLKey.ForeColor = System.Drawing.Color.White;
			this.txtSSLKey.Location = new System.Drawing.Point(200, 25);
			this.txtSSLKey.MaxLength = 32767;
			this.txtSSLKey.Name = "txtSSLKey";
			this.txtSSLKey.PasswordChar = '\0';
			this.txtSSLKey.SelectionLength = 0;
			this.txtSSLKey.SelectionStart = 0;
			this.txtSSLKey.Size = new System.Drawing.Size(213, 18);
			this.txtSSLKey.TabIndex = 6;
			// 
			// txtSSLPassword
			// 
			this.txtSSLPassword.BackColor = System.Drawing.Color.White;
			this.txtSSLPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSSLPassword.DoGotFocus = false;
			this.txtSSLPassword.DrawBorder = true;
			this.txtSSLPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtSSLPassword.ForeColor = System.Drawing.Color.White;
			this.txtSSLPassword.Location = new System.Drawing.Point(200, 50);
			this.txtSSLPassword.MaxLength = 32767;
			this.txtSSLPassword.Name = "txtSSLPassword";
			this.txtSSLPassword.PasswordChar = '*';
			this.txtSSLPassword.SelectionLength = 0;
			this.txtSSLPassword.SelectionStart = 0;
			this.txtSSLPassword.Size = new System.Drawing.Size(245, 18);
			this.txtSSLPassword.TabIndex = 8;
			// 
			// label9
			// 
			this.label9.DoGotFocus = false;
			this.label9.DrawBorder = false;
			this.label9.EnableChangeColor = true;
			this.label9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label9.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label9.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label9.Location = new System.Drawing.Point(19, 0);
			this.label9.Name = "label9";
			this.label9.ShowFocus = true;
			this.label9.Size = new System.Drawing.Size(175, 16);
			this.label9.TabIndex = 38;
			this.label9.TabStop = false;
			this.label9.Text = "~SpecialCiphers";
			// 
			// chkClientSideCertification
			// 
			this.chkClientSideCertification.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkClientSideCertification.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkClientSideCertification.Location = new System.Drawing.Point(19, 56);
			this.chkClientSideCertification.Name = "chkClientSideCertification";
			this.chkClientSideCertification.Size = new System.Drawing.Size(172, 18);
			this.chkClientSideCertification.TabIndex = 3;
			this.chkClientSideCertification.Text = "~ClientSideCertification";
			this.chkClientSideCertification.CheckedChanged += new System.EventHandler(this.chkClientSideCertification_CheckedChanged);
			// 
			// txtSSLCiphers
			// 
			this.txtSSLCiphers.BackColor = System.Drawing.Color.White;
			this.txtSSLCiphers.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtSSLCiphers.DoGotFocus = false;
			this.txtSSLCiphers.DrawBorder = true;
			this.txtSSLCiphers.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtSSLCiphers.ForeColor = System.Drawing.Color.White;
			this.txtSSLCiphers.Location = new System.Drawing.Point(200, 0);
			this.txtSSLCiphers.MaxLength = 32767;
			this.txtSSLCiphers.Name = "txtSSLCiphers";
			this.txtSSLCiphers.PasswordChar = '\0';
			this.txtSSLCiphers.SelectionLength = 0;
			this.txtSSLCiphers.SelectionStart = 0;
			this.txtSSLCiphers.Size = new System.Drawing.Size(245, 18);
			this.txtSSLCiphers.TabIndex = 2;
			// 
			// chkSpecialSSL
			// 
			this.chkSpecialSSL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkSpecialSSL.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkSpecialSSL.Location = new System.Drawing.Point(19, 56);
			this.chkSpecialSSL.Name = "chkSpecialSSL";
			this.chkSpecialSSL.Size = new System.Drawing.Size(115, 18);
			this.chkSpecialSSL.TabIndex = 1;
			this.chkSpecialSSL.Text = "~SpecialSSL";
			this.chkSpecialSSL.CheckedChanged += new System.EventHandler(this.chkSpecialSSL_CheckedChanged);
			// 
			// horSep1
			// 
			this.horSep1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.horSep1.Location = new System.Drawing.Point(232, 75);
			this.horSep1.MaximumSize = new System.Drawing.Size(1, 1723);
			this.horSep1.MinimumSize = new System.Drawing.Size(1, 67);
			this.horSep1.Name = "horSep1";
			this.horSep1.Size = new System.Drawing.Size(1, 158);
			this.horSep1.TabIndex = 37;
			// 
			// tabAuthentication
			// 
			this.tabAuthentication.BackColor = System.Drawing.Color.White;
			this.tabAuthentication.Controls.Add(this.label5);
			this.tabAuthentication.Controls.Add(this.pnlAuthentication);
			this.tabAuthentication.Controls.Add(this.chkAuthentication);
			this.tabAuthentication.Location = new System.Drawing.Point(4, 25);
			this.tabAuthentication.Name = "tabAuthentication";
			this.tabAuthentication.Size = new System.Drawing.Size(464, 434);
			this.tabAuthentication.TabIndex = 2;
			this.tabAuthentication.Text = "~Authentication";
			// 
			// label5
			// 
			this.label5.DoGotFocus = false;
			this.label5.DrawBorder = false;
			this.label5.EnableChangeColor = false;
			this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label5.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label5.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
			this.label5.Location = new System.Drawing.Point(19, 19);
			this.label5.Name = "label5";
			this.label5.ShowFocus = true;
			this.label5.Size = new System.Drawing.Size(426, 30);
			this.label5.TabIndex = 41;
			this.label5.TabStop = false;
			this.label5.Text = "~3002_DomainsAdvanced";
			// 
			// pnlAuthentication
			// 
			this.pnlAuthentication.Controls.Add(this.cmbAuthMethod);
			this.pnlAuthentication.Controls.Add(this.label17);
			this.pnlAuthentication.Controls.Add(this.label16);
			this.pnlAuthentication.Controls.Add(this.label15);
			this.pnlAuthentication.Controls.Add(this.label14);
			this.pnlAuthentication.Controls.Add(this.txtAuthDomain);
			this.pnlAuthentication.Controls.Add(this.txtAuthPassword);
			this.pnlAuthentication.Controls.Add(this.txtAuthUsername);
			this.pnlAuthentication.Enabled = false;
			this.pnlAuthentication.Location = new System.Drawing.Point(0, 81);
			this.pnlAuthentication.Name = "pnlAuthentication";
			this.pnlAuthentication.Size = new System.Drawing.Size(461, 124);
			this.pnlAuthentication.TabIndex = 36;
			// 
			// cmbAuthMethod
			// 
			this.cmbAuthMethod.BackColor = System.Drawing.Color.Transparent;
			this.cmbAuthMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAuthMethod.Location = new System.Drawing.Point(200, 75);
			this.cmbAuthMethod.Name = "cmbAuthMethod";
			this.cmbAuthMethod.SelectedIndex = -1;
			this.cmbAuthMethod.Size = new System.Drawing.Size(245, 18);
			this.cmbAuthMethod.TabIndex = 5;
			this.cmbAuthMethod.Value = "";
			// 
			// label17
			// 
			this.label17.DoGotFocus = false;
			this.label17.DrawBorder = false;
			this.label17.EnableChangeColor = true;
			this.label17.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label17.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label17.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label17.Location = new System.Drawing.Point(19, 75);
			this.label17.Name = "label17";
			this.label17.ShowFocus = true;
			this.label17.Size = new System.Drawing.Size(175, 14);
			this.label17.TabIndex = 38;
			this.label17.TabStop = false;
			this.label17.Text = "~Method";
			// 
			// label16
			// 
			this.label16.DoGotFocus = false;
			this.label16.DrawBorder = false;
			this.label16.EnableChangeColor = true;
			this.label16.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label16.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label16.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label16.Location = new System.Drawing.Point(19, 50);
			this.label16.Name = "label16";
			this.label16.ShowFocus = true;
			this.label16.Size = new System.Drawing.Size(175, 14);
			this.label16.TabIndex = 39;
			this.label16.TabStop = false;
			this.label16.Text = "~Domain";
			// 
			// label15
			// 
			this.label15.DoGotFocus = false;
			this.label15.DrawBorder = false;
			this.label15.EnableChangeColor = true;
			this.label15.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label15.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label15.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label15.Location = new System.Drawing.Point(19, 25);
			this.label15.Name = "label15";
			this.label15.ShowFocus = true;
			this.label15.Size = new System.Drawing.Size(175, 14);
			this.label15.TabIndex = 40;
			this.label15.TabStop = false;
			this.label15.Text = "~Password";
			// 
			// label14
			// 
			this.label14.DoGotFocus = false;
			this.label14.DrawBorder = false;
			this.label14.EnableChangeColor = true;
			this.label14.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label14.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label14.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
			this.label14.Location = new System.Drawing.Point(19, 0);
			this.label14.Name = "label14";
			this.label14.ShowFocus = true;
			this.label14.Size = new System.Drawing.Size(175, 14);
			this.label14.TabIndex = 37;
			this.label14.TabStop = false;
			this.label14.Text = "~UserName";
			// 
			// txtAuthDomain
			// 
			this.txtAuthDomain.BackColor = System.Drawing.Color.White;
			this.txtAuthDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtAuthDomain.DoGotFocus = false;
			this.txtAuthDomain.DrawBorder = true;
			this.txtAuthDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtAuthDomain.ForeColor = System.Drawing.Color.White;
			this.txtAuthDomain.Location = new System.Drawing.Point(200, 50);
			this.txtAuthDomain.MaxLength = 32767;
			this.txtAuthDomain.Name = "txtAuthDomain";
			this.txtAuthDomain.PasswordChar = '\0';
			this.txtAuthDomain.SelectionLength = 0;
			this.txtAuthDomain.SelectionStart = 0;
			this.txtAuthDomain.Size = new System.Drawing.Size(245, 18);
			this.txtAuthDomain.TabIndex = 4;
			// 
			// txtAuthPassword
			// 
			this.txtAuthPassword.BackColor = System.Drawing.Color.White;
			this.txtAuthPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtAuthPassword.DoGotFocus = false;
			this.txtAuthPassword.DrawBorder = true;
			this.txtAuthPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtAuthPassword.ForeColor = System.Drawing.Color.White;
			this.txtAuthPassword.Location = new System.Drawing.Point(200, 25);
			this.txtAuthPassword.MaxLength = 32767;
			this.txtAuthPassword.Name = "txtAuthPassword";
			this.txtAuthPassword.PasswordChar = '*';
			this.txtAuthPassword.SelectionLength = 0;
			this.txtAuthPassword.SelectionStart = 0;
			this.txtAuthPassword.Size = new System.Drawing.Size(245, 18);
			this.txtAuthPassword.TabIndex = 3;
			// 
			// txtAuthUsername
			// 
			this.txtAuthUsername.BackColor = System.Drawing.Color.White;
			this.txtAuthUsername.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtAuthUsername.DoGotFocus = false;
			this.txtAuthUsername.DrawBorder = true;
			this.txtAuthUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtAuthUsername.ForeColor = System.Drawing.Color.White;
			this.txtAuthUsername.Location = new System.Drawing.Point(200, 0);
			this.txtAuthUsername.MaxLength = 32767;
			this.txtAuthUsername.Name = "txtAuthUsername";
			this.txtAuthUsername.PasswordChar = '\0';
			this.txtAuthUsername.SelectionLength = 0;
			this.txtAuthUsername.SelectionStart = 0;
			this.txtAuthUsername.Size = new System.Drawing.Size(245, 18);
			this.txtAuthUsername.TabIndex = 2;
			// 
			// chkAuthentication
			// 
			this.chkAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkAuthentication.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkAuthentication.Location = new System.Drawing.Point(19, 56);
			this.chkAuthentication.Name = "chkAuthentication";
			this.chkAuthentication.Size = new System.Drawing.Size(154, 18);
			this.chkAuthentication.TabIndex = 1;
			this.chkAuthentication.Text = "~WebAuthentication";
			this.chkAuthentication.CheckedChanged += new System.EventHandler(this.chkAuthentication_CheckedChanged);
			// 
			// dlgDomainsAdvanced
			// 
			this.ClientSize = new System.Drawing.Size(480, 602);
			this.DialogDescription = "~138";
			this.Name = "dlgDomainsAdvanced";
			this.Text = "Advanced";
			this.Load += new System.EventHandler(this.dlgDomainsAdvanced_Load);
			this.AdvancedTab.ResumeLayout(false);
			this.panelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabSiteName.ResumeLayout(false);
			this.tabSSL.ResumeLayout(false);
			this.pnlSpecialSSL.ResumeLayout(false);
			this.pnlClientSideCertification.ResumeLayout(false);
			this.tabAuthentication.ResumeLayout(false);
			this.pnlAuthentication.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
