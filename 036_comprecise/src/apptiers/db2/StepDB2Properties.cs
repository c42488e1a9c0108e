/*
 * Collects the DB2 connection settings for an application tier in a wizard step: collector server,
 * instance, database, partition, port, user and password. Each choice sends an asynchronous setup
 * request through the wizard's progress request, and its callback fills the next controls. Picking
 * a server loads instances and databases, picking an instance loads port, databases and
 * partitions, and picking a database loads the user. When the step loads, it either fetches all
 * saved values for an edited tier or fetches only the server list and keeps the other fields
 * disabled. Next and Advanced both validate the screen locally, then send the field values for
 * verification or to open the advanced dialog, whose cancel is reported back with a second
 * request.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.encryption;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.message;
using com.precise.shared.resource;


namespace com.precise.apptiers.db2
{
	public class StepDB2Properties : BaseApptierStep
	{
		public const string STEP_NAME = "StepDB2Properties";
		
		/// <summary>
		/// Setup names for the controls, assigned in the constructor; SERVER is also passed when
		/// filling the add-server button from a response.
		/// </summary>
		private const string SERVER	= "collector-server-machine-name";
		private const string INSTANCE = "db2-instance";
		private const string PORT = "db2-port";
		private const string DATABASE = "db2-database";
		private const string PARTITION = "db2-partition";
		private const string USER = "db2-user";
		private const string PASSWORD = "db2-encrypted-password";
		
		/// <summary>
		/// Shared by the request that opens the advanced popup and the one that cancels it.
		/// </summary>
		private const string GET_ADVANCED_REQUEST = "apptier-get-advanced";

		/// <summary>
		/// Both are captured each time the step reloads; progReq carries every request sent here,
		/// and both are handed to the advanced dialog.
		/// </summary>
		private string strSessionID;
		private clsProgressRequest progReq;
		private EncryptionMethodI3Internal i3Encryption;
		private PreciseValidation m_validation;
		
		/// <summary>
		/// Advanced dialog tab last selected, starting at -1; it is saved when the dialog closes
		/// and applied the next time it opens.
		/// </summary>
		private int iSelectedTab = -1;
			/// <summary>
			/// Created by the Advanced button before its request is sent, because the open callback
			/// shows and disposes this same instance.
			/// </summary>
			private frmAdvance m_advanced;

		private PreciseCombo cmbServer;
		private PreciseLabel lbl5003;
		private PreciseTextBox txtPort;
		private PreciseButton btnAdvance;
		private PreciseLabel lbl5002;
		private PreciseCombo cmbInstance;
		private PreciseLabel label1;
		private PreciseLabel label2;
		private PreciseLabel label3;
		private PreciseLabel label4;
		private PreciseLabel label5;
		private PreciseLabel label6;
		private PreciseLabel label7;
		private PreciseTextBox txtUser;
		private PreciseTextBox txtPassword;
		private PreciseCombo cmbDatabase;
		private PreciseCombo cmbPartitionNum;
		private PreciseButton btnAdd;
		private PreciseLabel label8;

		private IContainer components = null;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="myWizard">The control wizard</param>
		public StepDB2Properties(APM_BaseWizard myWizard) :
			base(myWizard)
		{
			InitializeComponent();

			// The setup names are set here, before the step is shown and before any request is
			// built from these controls.
			cmbServer.SetupName = SERVER;
			cmbInstance.SetupName = INSTANCE;
			cmbDatabase.SetupName = DATABASE;
			txtPort.SetupName = PORT;
			cmbPartitionNum.SetupName = PARTITION;
			txtUser.SetupName = USER;
			txtPassword.SetupName = PASSWORD;
			txtPassword.IsPassword = true;

			// Translation runs after InitializeComponent so the controls it walks already exist.
			clsResource.TranslateControls(Controls);
			i3Encryption = new EncryptionMethodI3Internal();

			//Validation Struff
			m_validation = new PreciseValidation();
			// The server combo is registered with its own message; the other fields are registered
			// without one.
			m_validation.SetControl(cmbServer, true, clsResource.GetRes("APPLICATIONS_10097"));
			m_validation.SetControl(cmbInstance);
			m_validation.SetControl(cmbDatabase);
			m_validation.SetControl(cmbPartitionNum);
			m_validation.SetControl(txtPassword);
			m_validation.SetControl(txtPort);
			m_validation.SetControl(txtUser);
		}


		/// <summary>
		/// Executes the Wrapper "showingStep" function/event
		/// </summary>
		private void StepDB2Properties_ShowingStep(object sender, ShowStepEventArgs e)
		{
			// The left bar is updated on every showing, but the loading below runs only while
			// ReloadStep is set, so coming back to the step does not reload the fields.
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
			if (!ReloadStep)
				return;
			
			ReloadStep = false;
			strSessionID = Wizard.SessionID;
			progReq = Wizard.ProgressRequest;

			if (Wizard.isEdit())
				SendEditRequest();
			else
			{
				// A new tier starts with every dependent field and Advanced disabled;
				// cmbServer_SelectedIndexChanged enables them once a non-empty server is chosen.
				Wizard.EnableControls(false, cmbDatabase, cmbInstance, cmbPartitionNum, txtPassword, txtUser,
				                      txtPort, btnAdvance);
				//Request There
				SendServersRequest();
			}
		}

		/// <summary>
		/// Asks for the saved values of the tier being edited, identified by the wizard's entity
		/// id, in edit setup mode.
		/// </summary>
		private void SendEditRequest()
		{
			DisplayCommunicationInProgress(true);

			SetupRequest request;
			request = new SetupRequest("apptier-edit");
			request.AddParameter("instance-id", Wizard.EntityId);
			request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			request.AddRequiredField(cmbServer);
			request.AddRequiredField(cmbInstance);
			request.AddRequiredField(cmbDatabase);
			request.AddRequiredField(cmbPartitionNum);
			request.AddRequiredField(txtPort);
			request.AddRequiredField(txtUser);
			// FillEdit fills the server combo, the add button and every other field asked for here.
			progReq.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(FillEdit), Wizard.SessionID, "", Wizard);
		}

		/// <summary>
		/// Fill all the controls from the edit response
		/// </summary>
		private void FillEdit(string strResponse)
		{
			// Each callback clears the progress display first; if the response is not OK, it stops
			// and the controls keep their values.
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(doc, cmbServer);
			clsBaseApptierWizard.Fill(doc, btnAdd, SERVER);
			clsBaseApptierWizard.Fill(doc, cmbInstance);
			clsBaseApptierWizard.Fill(doc, cmbDatabase);
			clsBaseApptierWizard.Fill(doc, cmbPartitionNum);
			clsBaseApptierWizard.Fill(doc, txtPort);
			clsBaseApptierWizard.Fill(doc, txtUser);
		}


		private void SendServersRequest()
		{
			DisplayCommunicationInProgress(true);

			SetupRequest request;
			request = new SetupRequest("apptier-get-servers");
			request.AddRequiredField(cmbServer);
			progReq.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(FillServer), Wizard.SessionID, "", Wizard);
		}

		/// <summary>
		/// Fill the server control
		/// </summary>
		private void FillServer(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(doc, cmbServer);
			clsBaseApptierWizard.Fill(doc, btnAdd, SERVER);
		}

		#region ServerData
		/// <summary>
		/// The selected server is the parameter; the reply is expected to carry instances and is
		/// also used for the database combo.
		/// </summary>
		private void SendInstancesRequest()
		{
			DisplayCommunicationInProgress(true);

			SetupRequest request;
			request = new SetupRequest("apptier-get-db2-instances");
			request.AddParameter(cmbServer);
			request.AddRequiredField(cmbInstance);
			progReq.SendProgressRequest(request.GetData(), true, FillInstances, Wizard.SessionID, "",
				                            Wizard, DetectingInProgress);
		}
		#endregion
		/// <summary>
		/// Fills both the instance and database combos from one response.
		/// </summary>
		private void FillInstances(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(doc, cmbInstance);
				clsBaseApptierWizard.Fill(doc, cmbDatabase);
			}
		}
		
		
		#region dbInstanceData
		/// <summary>
		/// The selected instance is the parameter; the reply supplies databases, partition numbers
		/// and the port.
		/// </summary>
		private void SendDatabasesRequest()
		{
			DisplayCommunicationInProgress(true);

			SetupRequest request;
			request = new SetupRequest("apptier-get-db2-databases");
			request.AddParameter(cmbInstance);
			request.AddRequiredField(cmbDatabase);
			request.AddRequiredField(cmbPartitionNum);
			request.AddRequiredField(txtPort);
			progReq.SendProgressRequest(request.GetData(), true, FillInstanceControls, Wizard.SessionID, "", Wizard);
		}
		#endregion
		private void FillInstanceControls(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(doc, txtPort);
				clsBaseApptierWizard.Fill(doc, cmbDatabase);
				clsBaseApptierWizard.Fill(doc, cmbPartitionNum);
			}
		}
		
		/// <summary>
		/// The selected database is the parameter; the reply supplies the user name.
		/// </summary>
		private void SendUserRequest()
		{
			DisplayCommunicationInProgress(true);

			SetupRequest request;
			request = new SetupRequest("apptier-get-db2-user");
			request.AddParameter(cmbDatabase);
			request.AddRequiredField(txtUser);
			progReq.SendProgressRequest(request.GetData(), true, FillUser, Wizard.SessionID, "", Wizard);
		}
		
		private void FillUser(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(doc, txtUser);
		}

		/// <summary>
		/// Executes the Wrapper "OnNext" function/event
		/// </summary>
		public override void OnNext()
		{
			// Invalid input stops here with no request sent.
			if (!IsScreenValid())
				return;

			SetupRequest request;
			// Sends all connection values for verification and also asks for the force-advanced
			// and verify-advanced fields.
			request = new SetupRequest("apptier-get-db2-verify");
			addSetParametersToRequest(request);
			request.AddRequiredField("force-advanced");
			request.AddRequiredField("verify-advanced");
			DisplayCommunicationInProgress(true);

			// The step does not advance here; SetInstanceDataCallBackNext calls base.OnNext only
			// after an OK response, so a failed verification keeps the user on this page.
			progReq.SendProgressRequest(request.GetData(), true, SetInstanceDataCallBackNext, Wizard.SessionID, "", Wizard);
		}



		private void SetInstanceDataCallBackNext(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			//Checks Whether Response Is Ok
			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				// simulate moving to the next page
				base.OnNext();
			}

		}


		/// <summary>
		/// Opens the advanced dialog only after the popup-open request succeeds.
		/// </summary>
		private void SetInstanceDataCallBackAdvanced(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			//Checks Whether Response Is Ok
			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				AdvancedOpenCallBack(strResponse);
			}
		}
		

		private void btnAdvance_Click(object sender, EventArgs e)
		{			
			// verify tab
			if (!IsScreenValid())
				return;
			
			DisplayCommunicationInProgress(true);
			
			// Combines the connection values, every general tab field and the dialog's own
			// required fields into one request marked as a popup open.
			SetupRequest request = new SetupRequest(GET_ADVANCED_REQUEST);

			addSetParametersToRequest(request);

			GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.ALL);

			// The dialog is built before the request so it can add its required fields and reopen
			// on the saved tab.
			m_advanced = new frmAdvance(strSessionID, progReq, Wizard, cmbServer.Text);
			m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;
			
			// add the required fields
			m_advanced.addAdvancedRequiredFields(request);
			
			request.SetPopup(SetupRequest.PopupType.OPEN);

			progReq.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetInstanceDataCallBackAdvanced), Wizard.SessionID, "", Wizard);
		}
		
		/// <summary>
		/// Adds the six connection values; the verify and advanced requests share it, so both send
		/// the same fields, and the server combo is not among them.
		/// </summary>
		private void addSetParametersToRequest(SetupRequest request)
		{
			request.AddParameter(cmbInstance);
			request.AddParameter(cmbDatabase);
			request.AddParameter(txtUser);
			request.AddParameter(txtPort);
			request.AddParameter(cmbPartitionNum);
			request.AddParameter(txtPassword);
		}

		/// <summary>
		/// Shows the advanced dialog and cancels the advanced popup when the dialog is not confirmed.
		/// </summary>
		private void AdvancedOpenCallBack(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			
			m_advanced.m_strResponse = strResponse;
			// The response is stored on the dialog before showing; ShowDialog blocks until the
			// dialog closes, so the result and tab index read next are final.
			m_advanced.ShowDialog();
			
			DialogResult res = m_advanced.DialogResult;
			
			iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
			
			m_advanced.Dispose();
		
			// Only an OK result skips the follow-up; any other result, such as Cancel or closing
			// the window, sends a CANCEL popup under the same request name.
			if(res == DialogResult.OK)
				return;
			
			SetupRequest request = new SetupRequest(GET_ADVANCED_REQUEST);
			request.SetPopup(SetupRequest.PopupType.CANCEL);
			DisplayCommunicationInProgress(true);
			progReq.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvancedCallBackFunc), Wizard.SessionID, "", Wizard);
		}
		
		
		/// <summary>
		/// Only clears the progress display; the cancel response is not checked.
		/// </summary>
		private void SetAdvancedCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);
		}
		

		/// <summary>
		/// Validate the screen fields and the port number
		/// </summary>
		/// <returns>True if the fields are valid</returns>
		private bool IsScreenValid()
		{
			// Field validation runs first, then the trimmed port must parse as an integer from 0
			// to 65535. For example, " 50000 " passes, while "70000", "-1" and "abc" show the
			// error message and return false.
			if (!m_validation.Validate())
				return false;
			
			int value;
			bool success = Int32.TryParse(txtPort.Text.Trim(), out value);
			if (!success || value < 0 || value > 65535)
			{
				showMessage(clsResource.GetRes("130"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Show the error message
		/// </summary>
		/// <param name="strMessage">The message to show</param>
		private void showMessage(string strMessage)
		{
			// Builds a one-button error box whose title and button caption come from resources.
			string title = clsResource.GetRes("131");
			string strButtonCancel = clsResource.GetRes("OK");
			ListView lstvwMessageBoxExButtons = new ListView();
					
			// The ListView only carries button captions for clsMessage; this single item yields
			// one OK button.
			lstvwMessageBoxExButtons.Items.Add(strButtonCancel, "Ok");
									
			clsMessage msg = new clsMessage();
			msg.Show(strMessage, title, lstvwMessageBoxExButtons, MessageBoxExIcon.Error, Wizard);	
		}
		
		/// <summary>
		/// An empty server text does nothing, so the dependent fields keep their current enabled
		/// state.
		/// </summary>
		private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing a server opens the instance, database, partition, port, user, password and
			// Advanced fields.
			if (!cmbServer.Text.Equals(""))
			{
				Wizard.EnableControls(true, cmbDatabase, cmbInstance, cmbPartitionNum, txtPassword, txtUser,
				                      txtPort, btnAdvance);

				// refresh the server database list
				SendInstancesRequest();
			}
		}

		/// <summary>
		/// An empty instance text sends nothing; otherwise the databases, partitions and port are
		/// fetched for it.
		/// </summary>
		private void cmbInstance_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!cmbInstance.Text.Equals(""))
			{
				SendDatabasesRequest();
			}
		}

		/// <summary>
		/// An empty database text sends nothing; otherwise the user is fetched for that database.
		/// </summary>
		private void cmbDatabase_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!cmbDatabase.Text.Equals(""))
			{
				SendUserRequest();
			}
		}

		/// <summary>
		/// Runs the add-server wizard against cmbServer; on OK the server list is fetched again so
		/// the new server can be picked.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServer);
			if (DialogResult.OK == res)
			{
				SendServersRequest();
			}
		}

		/// <summary>
		/// Disposes the designer container when disposing is true, then lets the base step release
		/// its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: creates the controls, sets positions and tab order, and wires the
		/// change and click handlers that drive the request chain; the ~ texts set here are later
		/// passed through clsResource.TranslateControls by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StepDB2Properties));
			this.cmbServer = new PreciseCombo();
			this.lbl5003 = new PreciseLabel();
			this.txtPort = new PreciseTextBox();
			this.btnAdvance = new PreciseButton();
			this.lbl5002 = new PreciseLabel();
			this.cmbInstance = new PreciseCombo();
			this.label1 = new PreciseLabel();
			this.label2 = new PreciseLabel();
			this.label3 = new PreciseLabel();
			this.label4 = new PreciseLabel();
			this.label5 = new PreciseLabel();
			this.label6 = new PreciseLabel();
			this.label7 = new PreciseLabel();
			this.txtUser = new PreciseTextBox();
			this.txtPassword = new PreciseTextBox();
			this.cmbDatabase = new PreciseCombo();
			this.cmbPartitionNum = new PreciseCombo();
			this.btnAdd = new PreciseButton();
			this.label8 = new PreciseLabel();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Location = new Point(19, 31);
			this.LblTextDesc.Text = "~5000";
			// 
			// cmbServer
			// 
			this.cmbServer.BackColor = Color.Transparent;
			this.cmbServer.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbServer.Location = new Point(300, 58);
			this.cmbServer.Margin = new Padding(2, 3, 2, 3);
			this.cmbServer.Name = "cmbServer";
			this.cmbServer.SelectedIndex = -1;
			this.cmbServer.Size = new Size(240, 18);
			this.cmbServer.TabIndex = 1;
			this.cmbServer.Value = "";
			this.cmbServer.SelectedIndexChanged += new EventHandler(this.cmbServer_SelectedIndexChanged);
			// 
			// lbl5003
			// 
			this.lbl5003.BackColor = Color.Transparent;
			this.lbl5003.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lbl5003.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl5003.ForeColor = Color.FromArgb(0, 0, 0);
			this.lbl5003.Location = new Point(19, 108);
			this.lbl5003.Margin = new Padding(0);
			this.lbl5003.Name = "lbl5003";
			this.lbl5003.Size = new Size(277, 18);
			this.lbl5003.TabIndex = 29;
			this.lbl5003.Text = "~5003";
			// 
			// txtPort
			// 
			this.txtPort.BackColor = Color.White;
			this.txtPort.CharacterCasing = CharacterCasing.Normal;
			this.txtPort.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.txtPort.ForeColor = Color.White;
			this.txtPort.Location = new Point(300, 108);
			this.txtPort.MaxLength = 32767;
			this.txtPort.Name = "txtPort";
			this.txtPort.PasswordChar = '\0';
			this.txtPort.SelectionLength = 0;
			this.txtPort.SelectionStart = 0;
			this.txtPort.Size = new Size(325, 18);
			this.txtPort.TabIndex = 4;
			// 
			// btnAdvance
			// 
			this.btnAdvance.AllowResize = false;
			this.btnAdvance.BackColor = Color.Transparent;
			this.btnAdvance.BackgroundImage = (Image)resources.GetObject("btnAdvance.BackgroundImage");
			this.btnAdvance.FlatAppearance.BorderSize = 0;
			this.btnAdvance.FlatStyle = FlatStyle.Flat;
			this.btnAdvance.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.btnAdvance.ForeColor = Color.FromArgb(90, 99, 160);
			this.btnAdvance.Location = new Point(544, 457);
			this.btnAdvance.Name = "btnAdvance";
			this.btnAdvance.Size = new Size(81, 18);
			this.btnAdvance.TabIndex = 9;
			this.btnAdvance.Text = "~ADVANCED";
			this.btnAdvance.UseVisualStyleBackColor = false;
			this.btnAdvance.Click += new EventHandler(this.btnAdvance_Click);
			// 
			// lbl5002
			// 
			this.lbl5002.BackColor = Color.Transparent;
			this.lbl5002.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lbl5002.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl5002.ForeColor = Color.FromArgb(0, 0, 0);
			this.lbl5002.Location = new Point(19, 83);
			this.lbl5002.Margin = new Padding(0);
			this.lbl5002.Name = "lbl5002";
			this.lbl5002.Size = new Size(277, 18);
			this.lbl5002.TabIndex = 39;
			this.lbl5002.Text = "~5002";
			// 
			// cmbInstance
			// 
			this.cmbInstance.BackColor = Color.Transparent;
			this.cmbInstance.DropDownStyle = ComboBoxStyle.Simple;
			this.cmbInstance.Location = new Point(300, 83);
			this.cmbInstance.Name = "cmbInstance";
			this.cmbInstance.SelectedIndex = -1;
			this.cmbInstance.Size = new Size(325, 18);
			this.cmbInstance.TabIndex = 3;
			this.cmbInstance.Value = "";
			this.cmbInstance.SelectedIndexChanged += new EventHandler(this.cmbInstance_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.BackColor = Color.Transparent;
			this.label1.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label1.ForeColor = Color.FromArgb(0, 0, 0);
			this.label1.Location = new Point(19, 58);
			this.label1.Margin = new Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(277, 18);
			this.label1.TabIndex = 41;
			this.label1.Text = "~5001";
			// 
			// label2
			// 
			this.label2.BackColor = Color.Transparent;
			this.label2.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label2.ForeColor = Color.FromArgb(0, 0, 0);
			this.label2.Location = new Point(19, 133);
			this.label2.Margin = new Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(277, 18);
			this.label2.TabIndex = 42;
			this.label2.Text = "~5004";
			// 
			// label3
			// 
			this.label3.AllowDrop = true;
			this.label3.BackColor = Color.Transparent;
			this.label3.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label3.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label3.ForeColor = Color.FromArgb(78, 105, 152);
			this.label3.Location = new Point(19, 178);
			this.label3.Margin = new Padding(0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(606, 32);
			this.label3.TabIndex = 43;
			this.label3.Text = "~5005";
			// 
			// label4
			// 
			this.label4.BackColor = Color.Transparent;
			this.label4.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label4.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label4.ForeColor = Color.FromArgb(0, 0, 0);
			this.label4.Location = new Point(19, 213);
			this.label4.Margin = new Padding(0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(277, 18);
			this.label4.TabIndex = 44;
			this.label4.Text = "~5006";
			// 
			// label5
			// 
			this.label5.AllowDrop = true;
			this.label5.BackColor = Color.Transparent;
			this.label5.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label5.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label5.ForeColor = Color.FromArgb(78, 105, 152);
			this.label5.Location = new Point(19, 285);
			this.label5.Margin = new Padding(0);
			this.label5.Name = "label5";
			this.label5.Size = new Size(606, 60);
			this.label5.TabIndex = 45;
			this.label5.Text = "~5007";
			// 
			// label6
			// 
			this.label6.BackColor = Color.Transparent;
			this.label6.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label6.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label6.ForeColor = Color.FromArgb(0, 0, 0);
			this.label6.Location = new Point(19, 385);
			this.label6.Margin = new Padding(0);
			this.label6.Name = "label6";
			this.label6.Size = new Size(277, 18);
			this.label6.TabIndex = 46;
			this.label6.Text = "~5009";
			// 
			// label7
			// 
			this.label7.BackColor = Color.Transparent;
			this.label7.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label7.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
			this.label7.ForeColor = Color.FromArgb(0, 0, 0);
			this.label7.Location = new Point(19, 360);
			this.label7.Margin = new Padding(0);
			this.label7.Name = "label7";
			this.label7.Size = new Size(277, 18);
			this.label7.TabIndex = 47;
			this.label7.Text = "~5008";
			// 
			// txtUser
			// 
			this.txtUser.BackColor = Color.White;
			this.txtUser.CharacterCasing = CharacterCasing.Normal;
			this.txtUser.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.txtUser.ForeColor = Color.White;
			this.txtUser.Location = new Point(300, 360);
			this.txtUser.MaxLength = 32767;
			this.txtUser.Name = "txtUser";
			this.txtUser.PasswordChar = '\0';
			this.txtUser.SelectionLength = 0;
			this.txtUser.SelectionStart = 0;
			this.txtUser.Size = new Size(325, 18);
			this.txtUser.TabIndex = 7;
			// 
			// txtPassword
			// 
			this.txtPassword.BackColor = Color.White;
			this.txtPassword.CharacterCasing = CharacterCasing.Normal;
			this.txtPassword.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.txtPassword.ForeColor = Color.White;
			this.txtPassword.Location = new Point(300, 385);
			this.txtPassword.MaxLength = 32767;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.SelectionLength = 0;
			this.txtPassword.SelectionStart = 0;
			this.txtPassword.Size = new Size(325, 18);
			this.txtPassword.TabIndex = 8;
			// 
			// cmbDatabase
			// 
			this.cmbDatabase.BackColor = Color.Transparent;
			this.cmbDatabase.DropDownStyle = ComboBoxStyle.Simple;
			this.cmbDatabase.Location = new Point(300, 133);
			this.cmbDatabase.Name = "cmbDatabase";
			this.cmbDatabase.SelectedIndex = -1;
			this.cmbDatabase.Size = new Size(325, 18);
			this.cmbDatabase.TabIndex = 5;
			this.cmbDatabase.Value = "";
			this.cmbDatabase.SelectedIndexChanged += new EventHandler(this.cmbDatabase_SelectedIndexChanged);
			// 
			// cmbPartitionNum
			// 
			this.cmbPartitionNum.BackColor = Color.Transparent;
			this.cmbPartitionNum.DropDownStyle = ComboBoxStyle.Simple;
			this.cmbPartitionNum.Location = new Point(300, 213);
			this.cmbPartitionNum.Name = "cmbPartitionNum";
			this.cmbPartitionNum.SelectedIndex = -1;
			this.cmbPartitionNum.Size = new Size(325, 18);
			this.cmbPartitionNum.TabIndex = 6;
			this.cmbPartitionNum.Value = "";
			// 
			// btnAdd
			// 
			this.btnAdd.AllowResize = false;
			this.btnAdd.BackColor = Color.Transparent;
			this.btnAdd.BackgroundImage = (Image)resources.GetObject("btnAdd.BackgroundImage");
			this.btnAdd.FlatAppearance.BorderSize = 0;
			this.btnAdd.FlatStyle = FlatStyle.Flat;
			this.btnAdd.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.btnAdd.ForeColor = Color.FromArgb(90, 99, 160);
			this.btnAdd.Location = new Point(544, 58);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new Size(81, 18);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "~AddServer";
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.BackColor = Color.Transparent;
			this.label8.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.label8.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label8.ForeColor = Color.FromArgb(78, 105, 152);
			this.label8.Location = new Point(19, 457);
			this.label8.Margin = new Padding(0);
			this.label8.Name = "label8";
			this.label8.Size = new Size(37, 13);
			this.label8.TabIndex = 48;
			this.label8.Text = "~5030";
			// 
			// StepDB2Properties
			// 
			this.Controls.Add(this.label8);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.cmbPartitionNum);
			this.Controls.Add(this.cmbDatabase);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbInstance);
			this.Controls.Add(this.lbl5002);
			this.Controls.Add(this.btnAdvance);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.lbl5003);
			this.Controls.Add(this.cmbServer);
			this.Name = STEP_NAME;
			this.NextStep = "StepSummary";
			this.StepDescription = "~119";
			this.StepTitle = "~118";
			this.ShowingStep += new ShowStepEventHandler(this.StepDB2Properties_ShowingStep);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.cmbServer, 0);
			this.Controls.SetChildIndex(this.lbl5003, 0);
			this.Controls.SetChildIndex(this.txtPort, 0);
			this.Controls.SetChildIndex(this.btnAdvance, 0);
			this.Controls.SetChildIndex(this.lbl5002, 0);
			this.Controls.SetChildIndex(this.cmbInstance, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.label5, 0);
			this.Controls.SetChildIndex(this.label6, 0);
			this.Controls.SetChildIndex(this.label7, 0);
			this.Controls.SetChildIndex(this.txtUser, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.cmbDatabase, 0);
			this.Controls.SetChildIndex(this.cmbPartitionNum, 0);
			this.Controls.SetChildIndex(this.btnAdd, 0);
			this.Controls.SetChildIndex(this.label8, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
