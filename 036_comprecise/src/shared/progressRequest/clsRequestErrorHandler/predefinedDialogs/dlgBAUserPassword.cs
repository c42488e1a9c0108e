/*
 * Asks the user for a user name and password, below a message passed in by the caller, and turns
 * the answer into an XML parameter fragment. The OK button is enabled only while both boxes hold
 * text. Either button writes the fragment and closes the dialog, and the caller reads it from
 * GetRequestParams afterwards.
 */
using System;
using System.Drawing;

using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.message;

using System.Windows.Forms;

using System.Security.Cryptography;

using com.precise.shared.encryption;
using System.Xml.XPath;


namespace com.precise.shared.progressRequest.clsRequestErrorHandler.predefinedDialogs
{
    public class dlgBAUserPassword : com.precise.shared.i3WizardFramework.APM_BaseDialog
    {
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private PreciseLabel lblMessage;
        private PreciseLabel label2;
        private PreciseLabel label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Stays empty if the dialog closes without either button being pressed, so an empty value
        /// means no button was chosen.
        /// </summary>
        string strReturnRequestParams = "";
        EncryptionMethodI3Internal i3Encryption;

        #region Constructor

        public dlgBAUserPassword(string str)
        {
           
            InitializeComponent();
            lblMessage.Text = str;

            // Encryption to use
            i3Encryption = new EncryptionMethodI3Internal();

            // Control texts are passed through clsResource translation after InitializeComponent
            // has set them.
            clsResource.TranslateControls(Controls);
            hideHelp();
        }

        #endregion Constructor

        #region Properties

        public string GetRequestParams
        {
            get
            {
                return strReturnRequestParams;
            }
        }

        #endregion Properties

        #region Control events

        #region txtUsername_TextChanged
        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            // Both TextChanged handlers apply the same rule, so the box that changed last decides
            // whether OK can be pressed.
            btnOk.Enabled = (txtUsername.Text != "" && txtPassword.Text != "");
        }
        #endregion

        #region txtPassword_TextChanged
        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = (txtUsername.Text != "" && txtPassword.Text != "");
        }
        #endregion

        #region btnOk_Click
        private void btnOk_Click(object sender, EventArgs e)
        {
            // SecurityElement.Escape keeps quotes and angle brackets in the user name from ending
            // the value attribute early, e.g. a'b becomes a&apos;b. The password goes in as the
            // output of i3Encryption.encrypt.
            strReturnRequestParams = "<button>Ok</button><parameters><parameter name='user' value='"
                                    + System.Security.SecurityElement.Escape(txtUsername.Text) + "'></parameter><parameter name='password' value='"
                                    + i3Encryption.encrypt(txtPassword.Text) + "'></parameter></parameters>";
            Close();
        }
        #endregion

        #region btnCancel_Click
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel sends the same parameters as OK; only the button element differs, and it is
            // what tells the two apart.
            strReturnRequestParams = "<button>Cancel</button><parameters><parameter name='user' value='"
                                    + System.Security.SecurityElement.Escape(txtUsername.Text) + "'></parameter><parameter name='password' value='"
                                    + i3Encryption.encrypt(txtPassword.Text) + "'></parameter></parameters>";
            Close();
        }
        #endregion

        #endregion Control events



        #region Internal methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblMessage = new com.precise.shared.BaseControls.PreciseLabel();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 216);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 216);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 216);
            this.btnHelp.Visible = false;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.txtPassword);
            this.panelContainer.Controls.Add(this.txtUsername);
            this.panelContainer.Controls.Add(this.lblMessage);
            this.panelContainer.Controls.Add(this.label2);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Size = new System.Drawing.Size(478, 145);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(0, 14);
            this.lblTitle.Text = "";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 196);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(139, 108);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(210, 20);
            this.txtPassword.TabIndex = 9;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(139, 81);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(210, 20);
            this.txtUsername.TabIndex = 8;
            this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 16);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(442, 52);
            this.lblMessage.TabIndex = 7;
            this.lblMessage.Text = "Username:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 14);
            this.label2.TabIndex = 6;
            this.label2.Text = "Password:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 14);
            this.label1.TabIndex = 5;
            this.label1.Text = "Username:";
            // 
            // dlgBAUserPassword
            // 
            this.ClientSize = new System.Drawing.Size(480, 256);
            this.DialogDescription = "";
            this.Name = "dlgBAUserPassword";
            this.Text = "Enter a UNIX password";
            this.TopMost = true;
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Internal methods

    }
}
