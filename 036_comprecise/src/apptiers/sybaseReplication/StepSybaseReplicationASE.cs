/*
 * Provides a wizard step that collects the host, instance, port, database, user and password for a
 * replication server's RSSD, and has the server verify them before the wizard moves on. When the
 * step is shown, it either requests the stored values in edit mode or copies the instance and
 * database names from the properties step. Next runs local validation, then sends a verify
 * request. Only a successful asynchronous reply calls the base OnNext. Both server calls go
 * through the wizard's progress-request object, which is cached when the step is shown.
 */
#region Imports

using System.Xml;
using System.Windows.Forms;

using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.encryption;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;

#endregion

namespace com.precise.apptiers.sybaseReplication
{
	public class StepSybaseReplicationASE : BaseApptierStep
	{
		#region members
		private System.ComponentModel.IContainer components = null;

		#endregion

		public const string STEP_NAME = "StepSybaseReplicationASE";

		//Setup name
		public const string RSSD_INSTANCE_NAME = "sybase-replication-server-rssd-instance";
		public const string RSSD_SYBASE_DATABASE = "sybase-replication-server-rssd-database";

		private const string SERVER_RSSD = "sybase-replication-server-rssd-host";
		private const string SYBASE_PORT = "sybase-replication-server-rssd-port";
		private const string SYBASE_USER = "sybase-replication-server-rssd-i3-user";
		private const string SYBASE_ENCRYPTED_PASSWORD = "sybase-replication-server-rssd-encrypted-password";
		//Controls
		private PreciseLabel lbl4122;
		private PreciseTextBox txtASEHost;
		private PreciseTextBox txtASEInstance;
		private PreciseLabel lbl4130;
		private PreciseTextBox txtPort;
		private PreciseLabel lbl4123;
		private PreciseLabel lbl3229;
		private PreciseTextBox txtPassword;
		private PreciseTextBox txtUser;
		private PreciseLabel lbl3228;
		private PreciseLabel label1;
		private PreciseTextBox txtRSSDDatabase;
		/// <summary>
		/// Taken from the wizard in the ShowingStep handler and used by both request senders, so it
		/// stays null until the step has been shown.
		/// </summary>
		clsProgressRequest progReq;
		/// <summary>
		/// Registered with five boxes in the constructor; the password box is not registered with
		/// it.
		/// </summary>
		private PreciseValidation m_validation;
		private EncryptionMethodI3Internal i3Encryption;


		#region Constructors
		/// <summary>
		/// Port mask examples: 8080 matches [1-9]\d{0,3} and 65535 matches 6553[0-5], while 0, 080
		/// and 65536 match no branch.
		/// </summary>
		public StepSybaseReplicationASE( com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard ) : base(myWizard)
		{
			InitializeComponent();

			//Setup name
			txtASEHost.SetupName				= SERVER_RSSD;
			// Each box carries its setup key, and the request and Fill calls below receive the
			// boxes rather than the key strings.
			txtASEInstance.SetupName			= RSSD_INSTANCE_NAME;
			txtPort.SetupName					= SYBASE_PORT;
			txtRSSDDatabase.SetupName			= RSSD_SYBASE_DATABASE;
			txtUser.SetupName					= SYBASE_USER;
			txtPassword.SetupName				= SYBASE_ENCRYPTED_PASSWORD;
				
			i3Encryption					= new EncryptionMethodI3Internal(); 
			clsResource.TranslateControls( Controls );


			//validation
			m_validation = new PreciseValidation();
			m_validation.SetControl(txtASEHost);
			m_validation.SetControl(txtASEInstance);
			m_validation.SetControl(txtPort);
			m_validation.SetControl(txtRSSDDatabase);
			m_validation.SetControl(txtUser);

			//port regular expression, min - 1, max - 65535, don't start with '0'
			this.txtPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
		}

		#endregion

		#region Methods
		private void StepSybaseReplicationProperties_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
		{
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_ASE);
			progReq = Wizard.ProgressRequest;
			// Edit mode loads the stored values from the server. A new setup copies only the two
			// names entered on the properties step and leaves host, port and user as they are.
			if ( Wizard.isEdit() )
			{
				SendEditRequest();
			}
			else
			{
				txtASEInstance.Text		= ((StepSybaseReplicationProperties) Wizard.GetStep("StepSybaseReplicationProperties")).sybase_replication_server_rssd_instance;
				txtRSSDDatabase.Text	= ((StepSybaseReplicationProperties) Wizard.GetStep("StepSybaseReplicationProperties")).sybase_replication_server_rssd_database;
			}
		}

		/// <summary>
		/// Asks for the five listed fields of the instance identified by the wizard's EntityId;
		/// FillScreen handles the reply.
		/// </summary>
		private void SendEditRequest()
		{
			DisplayCommunicationInProgress(true);
			SetupRequest request = new SetupRequest("apptier-edit");
			request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			request.AddParameter("instance-id",Wizard.EntityId);
			
			request.AddRequiredField(txtASEHost);
			request.AddRequiredField(txtASEInstance);
			request.AddRequiredField(txtPort);
			request.AddRequiredField(txtUser);
			request.AddRequiredField(txtRSSDDatabase);

			progReq.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillScreen), Wizard.SessionID, "", Wizard);
		}
		
		/// <summary>
		/// Fills the boxes only on an OK reply. The password box is not filled, so it keeps its
		/// current text.
		/// </summary>
		private void FillScreen(string strResponse)
		{
			DisplayCommunicationInProgress(false);			
			if ( clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK )
			{
				XmlDocument xmlResponse = new XmlDocument(); 
				xmlResponse.LoadXml(strResponse);

				clsBaseApptierWizard.Fill(xmlResponse, txtASEHost);
				clsBaseApptierWizard.Fill(xmlResponse, txtASEInstance);
				clsBaseApptierWizard.Fill(xmlResponse, txtPort);
				clsBaseApptierWizard.Fill(xmlResponse, txtRSSDDatabase);
				clsBaseApptierWizard.Fill(xmlResponse, txtUser);
			}
		}

		/// <summary>
		/// Does not call base.OnNext itself: moving on waits for the verify reply, so either failed
		/// local validation or a failed server check keeps the wizard on this step.
		/// </summary>
		public override void OnNext()
		{
			if (m_validation.Validate())
			{
				SendApptierVerifyInstance();
			}
		}

		private void SendApptierVerifyInstance()
		{
			DisplayCommunicationInProgress(true);
			SetupRequest request = new SetupRequest("apptier-sybase-replication-server-verify-rssd");
			request.AddParameter( txtASEHost );
			request.AddParameter( txtASEInstance );
			request.AddParameter( txtPort );
			request.AddParameter( txtUser );								 			
			request.AddParameterPassword( txtPassword );
			request.AddParameter( txtRSSDDatabase );
			progReq.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetInstanceDataCallBackNext), Wizard.SessionID, "", Wizard);
		}

		private void SetInstanceDataCallBackNext(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				base.OnNext();
			}
		}
		/// <summary>
		/// Wraps the text in percent signs; for example, "abc" becomes "%abc%".
		/// </summary>
		private string AddPrecentageSign(string strText)
		{
			return ("%" + strText + "%");
		}
		#endregion

	
		#region Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Sets NextStep to StepSummary and PreviousStep to the properties step, and wires
		/// ShowingStep to the handler that loads the field values.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbl4122 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtASEHost = new com.precise.shared.BaseControls.PreciseTextBox();
			this.txtASEInstance = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lbl4130 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtPort = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lbl4123 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl3229 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtPassword = new com.precise.shared.BaseControls.PreciseTextBox();
			this.txtUser = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lbl3228 = new com.precise.shared.BaseControls.PreciseLabel();
			this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtRSSDDatabase = new com.precise.shared.BaseControls.PreciseTextBox();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Location = new System.Drawing.Point(20, 0);
			this.LblTextDesc.Size = new System.Drawing.Size(512, 33);
			// 
			// lbl4122
			// 
			this.lbl4122.BackColor = System.Drawing.Color.Transparent;
			this.lbl4122.DoGotFocus = false;
			this.lbl4122.DrawBorder = false;
			this.lbl4122.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl4122.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl4122.Location = new System.Drawing.Point(19, 19);
			this.lbl4122.Name = "lbl4122";
			this.lbl4122.ShowFocus = true;
			this.lbl4122.Size = new System.Drawing.Size(275, 14);
			this.lbl4122.TabIndex = 20;
			this.lbl4122.TabStop = false;
			this.lbl4122.Text = "~5106";
			// 
			// txtASEHost
			// 
			this.txtASEHost.BackColor = System.Drawing.Color.White;
			this.txtASEHost.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtASEHost.DoGotFocus = false;
			this.txtASEHost.DrawBorder = true;
			this.txtASEHost.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtASEHost.ForeColor = System.Drawing.Color.White;
			this.txtASEHost.Location = new System.Drawing.Point(300, 19);
			this.txtASEHost.MaxLength = 32767;
			this.txtASEHost.Name = "txtASEHost";
			this.txtASEHost.PasswordChar = '\0';
			this.txtASEHost.SelectionLength = 0;
			this.txtASEHost.SelectionStart = 0;
			this.txtASEHost.Size = new System.Drawing.Size(325, 18);
			this.txtASEHost.TabIndex = 0;
			// 
			// txtASEInstance
			// 
			this.txtASEInstance.BackColor = System.Drawing.Color.White;
			this.txtASEInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtASEInstance.DoGotFocus = false;
			this.txtASEInstance.DrawBorder = true;
			this.txtASEInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtASEInstance.ForeColor = System.Drawing.Color.White;
			this.txtASEInstance.Location = new System.Drawing.Point(300, 44);
			this.txtASEInstance.MaxLength = 32767;
			this.txtASEInstance.Name = "txtASEInstance";
			this.txtASEInstance.PasswordChar = '\0';
			this.txtASEInstance.SelectionLength = 0;
			this.txtASEInstance.SelectionStart = 0;
			this.txtASEInstance.Size = new System.Drawing.Size(325, 18);
			this.txtASEInstance.TabIndex = 1;
			// 
			// lbl4130
			// 
			this.lbl4130.BackColor = System.Drawing.Color.Transparent;
			this.lbl4130.DoGotFocus = false;
			this.lbl4130.DrawBorder = false;
			this.lbl4130.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl4130.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl4130.Location = new System.Drawing.Point(19, 44);
			this.lbl4130.Name = "lbl4130";
			this.lbl4130.ShowFocus = true;
			this.lbl4130.Size = new System.Drawing.Size(275, 14);
			this.lbl4130.TabIndex = 42;
			this.lbl4130.TabStop = false;
			this.lbl4130.Text = "~5107";
			// 
			// txtPort
			// 
			this.txtPort.BackColor = System.Drawing.Color.White;
			this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtPort.DoGotFocus = false;
			this.txtPort.DrawBorder = true;
			this.txtPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtPort.ForeColor = System.Drawing.Color.White;
			this.txtPort.Location = new System.Drawing.Point(300, 69);
			this.txtPort.MaxLength = 32767;
			this.txtPort.Name = "txtPort";
			this.txtPort.PasswordChar = '\0';
			this.txtPort.SelectionLength = 0;
			this.txtPort.SelectionStart = 0;
			this.txtPort.Size = new System.Drawing.Size(325, 18);
			this.txtPort.TabIndex = 2;
			// 
			// lbl4123
			// 
			this.lbl4123.BackColor = System.Drawing.Color.Transparent;
			this.lbl4123.DoGotFocus = false;
			this.lbl4123.DrawBorder = false;
			this.lbl4123.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl4123.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl4123.Location = new System.Drawing.Point(19, 69);
			this.lbl4123.Name = "lbl4123";
			this.lbl4123.ShowFocus = true;
			this.lbl4123.Size = new System.Drawing.Size(275, 14);
			this.lbl4123.TabIndex = 44;
			this.lbl4123.TabStop = false;
			this.lbl4123.Text = "~5108";
			// 
			// lbl3229
			// 
			this.lbl3229.BackColor = System.Drawing.Color.Transparent;
			this.lbl3229.DoGotFocus = false;
			this.lbl3229.DrawBorder = false;
			this.lbl3229.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl3229.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl3229.Location = new System.Drawing.Point(19, 144);
			this.lbl3229.Name = "lbl3229";
			this.lbl3229.ShowFocus = true;
			this.lbl3229.Size = new System.Drawing.Size(275, 14);
			this.lbl3229.TabIndex = 100;
			this.lbl3229.TabStop = false;
			this.lbl3229.Text = "~3229";
			// 
			// txtPassword
			// 
			this.txtPassword.BackColor = System.Drawing.Color.White;
			this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtPassword.DoGotFocus = false;
			this.txtPassword.DrawBorder = true;
			this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtPassword.ForeColor = System.Drawing.Color.White;
			this.txtPassword.Location = new System.Drawing.Point(300, 144);
			this.txtPassword.MaxLength = 32767;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.SelectionLength = 0;
			this.txtPassword.SelectionStart = 0;
			this.txtPassword.Size = new System.Drawing.Size(325, 18);
			this.txtPassword.TabIndex = 5;
			// 
			// txtUser
			// 
			this.txtUser.BackColor = System.Drawing.Color.White;
			this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtUser.DoGotFocus = false;
			this.txtUser.DrawBorder = true;
			this.txtUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtUser.ForeColor = System.Drawing.Color.White;
			this.txtUser.Location = new System.Drawing.Point(300, 119);
			this.txtUser.MaxLength = 32767;
			this.txtUser.Name = "txtUser";
			this.txtUser.PasswordChar = '\0';
			this.txtUser.SelectionLength = 0;
			this.txtUser.SelectionStart = 0;
			this.txtUser.Size = new System.Drawing.Size(325, 18);
			this.txtUser.TabIndex = 4;
			// 
			// lbl3228
			// 
			this.lbl3228.BackColor = System.Drawing.Color.Transparent;
			this.lbl3228.DoGotFocus = false;
			this.lbl3228.DrawBorder = false;
			this.lbl3228.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl3228.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl3228.Location = new System.Drawing.Point(19, 119);
			this.lbl3228.Name = "lbl3228";
			this.lbl3228.ShowFocus = true;
			this.lbl3228.Size = new System.Drawing.Size(275, 14);
			this.lbl3228.TabIndex = 97;
			this.lbl3228.TabStop = false;
			this.lbl3228.Text = "~3228";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label1.Location = new System.Drawing.Point(19, 94);
			this.label1.Name = "label1";
			this.label1.ShowFocus = true;
			this.label1.Size = new System.Drawing.Size(275, 14);
			this.label1.TabIndex = 105;
			this.label1.TabStop = false;
			this.label1.Text = "~5109";
			// 
			// txtRSSDDatabase
			// 
			this.txtRSSDDatabase.BackColor = System.Drawing.Color.White;
			this.txtRSSDDatabase.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtRSSDDatabase.DoGotFocus = false;
			this.txtRSSDDatabase.DrawBorder = true;
			this.txtRSSDDatabase.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtRSSDDatabase.ForeColor = System.Drawing.Color.White;
			this.txtRSSDDatabase.Location = new System.Drawing.Point(300, 94);
			this.txtRSSDDatabase.MaxLength = 32767;
			this.txtRSSDDatabase.Name = "txtRSSDDatabase";
			this.txtRSSDDatabase.PasswordChar = '\0';
			this.txtRSSDDatabase.SelectionLength = 0;
			this.txtRSSDDatabase.SelectionStart = 0;
			this.txtRSSDDatabase.Size = new System.Drawing.Size(325, 18);
			this.txtRSSDDatabase.TabIndex = 3;
			// 
			// StepSybaseReplicationASE
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtRSSDDatabase);
			this.Controls.Add(this.lbl3229);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lbl3228);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.lbl4123);
			this.Controls.Add(this.txtASEInstance);
			this.Controls.Add(this.lbl4130);
			this.Controls.Add(this.txtASEHost);
			this.Controls.Add(this.lbl4122);
			this.Name = "StepSybaseReplicationASE";
			this.NextStep = "StepSummary";
			this.PreviousStep = "StepSybaseReplicationProperties";
			this.StepTitle = "~syrInstall";
			this.Tag = "~syrASE";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSybaseReplicationProperties_ShowingStep);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.lbl4122, 0);
			this.Controls.SetChildIndex(this.txtASEHost, 0);
			this.Controls.SetChildIndex(this.lbl4130, 0);
			this.Controls.SetChildIndex(this.txtASEInstance, 0);
			this.Controls.SetChildIndex(this.lbl4123, 0);
			this.Controls.SetChildIndex(this.txtPort, 0);
			this.Controls.SetChildIndex(this.lbl3228, 0);
			this.Controls.SetChildIndex(this.txtUser, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.lbl3229, 0);
			this.Controls.SetChildIndex(this.txtRSSDDatabase, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
