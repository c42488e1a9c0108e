/*
 * Dialog that asks for a logger's name, file, type and level and sends an "add-logger" request.
 * Editing the name copies it into the file field as a default. OK validates both text fields,
 * builds the request from the fields' values, disables the fields and sends the request through
 * the supplied requestor. The callback re-enables the fields and closes the dialog only when the
 * response checks as OK.
 */
using System.Windows.Forms;
using System;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;

namespace com.precise.registry.editor
{
   public partial class LoggerAdd : com.precise.shared.BaseControls.PreciseBaseDialog
   {
      clsProgressRequest m_requestor;
      #region Validation stuff
      PreciseValidation m_validation;
      #endregion Validation stuff

       #region constructors and designer

      public LoggerAdd(clsProgressRequest requestor)
      {
         InitializeComponent();
         UpdateLowerSection();
         SetFixedSize();

         SetTitle("APPLICATIONS_10123");
         SetExplanation("APPLICATIONS_10124");

         m_requestor = requestor;

         cmbLevel.Items.Add("FINE");
         cmbLevel.Items.Add("FINER");
         cmbLevel.Items.Add("FINEST");
         cmbLevel.Items.Add("ALL");

         cmbType.Items.Add("java");
         cmbType.Items.Add("c");

         // The defaults are index 3, which is "ALL", and index 0, which is "java", following the
         // order of the Add calls above.
         cmbLevel.SelectedIndex = 3;
         cmbType.SelectedIndex = 0;

         //set a few events
         this.Load += new EventHandler(LoggerAdd_Load);
         this.txtName.TextChanged += new EventHandler(txtName_TextChanged);
         //Set masking rules for some field to not allow special character in name field
         this.txtName.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$"); //\- is the escape character
         // Also allows '%' and '\', so an entry such as "%TEMP%\app.log" passes the mask.
         this.txtFile.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.\%\\]+$");

         #region Validation stuff

         m_validation = new PreciseValidation();

         m_validation.SetControl(txtName);
         m_validation.SetControl(txtFile);

         #endregion Validation stuff
      }

      // if user change value in as-name copy it to filename as the default
      void txtName_TextChanged(object sender, EventArgs e)
      {
         // Every change to the name overwrites whatever is in the file field, so a file name typed
         // earlier is lost.
         txtFile.Text = txtName.Text;
      }

      private void LoggerAdd_Load(object sender, EventArgs e)
      {
         this.BringToFront();
         this.Focus();
         this.txtName.Focus();
      }

      #endregion constructors and designer

      #region base overrides

      protected override void btnOK_Click(object sender, EventArgs e)
      {
         // On failure the dialog stays open and no request is sent.
         if(!m_validation.Validate())
         {
            return;
         }
         Request request = new Request(@"add-logger");
         request.AddParameter("name", txtName.Text);
         request.AddParameter("file", txtFile.Text);
         // The Value strings of the combos are sent, for example "java" and "ALL" with the default
         // choices.
         request.AddParameter("type", cmbType.Value);
         request.AddParameter("level", cmbLevel.Value);

         // The fields stay disabled while the request is pending, and AddLoggerCallback turns them
         // back on.
         EnableFields(false);

         m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(AddLoggerCallback), "", this);
      }
      #endregion base overrides

       #region callbacks

      private void AddLoggerCallback(string Response)
      {
         // The fields are re-enabled before the response is checked, so after a failed request the
         // dialog stays open and editable for another try.
         EnableFields(true);

         if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
         {
            return;
         }

         Close();
      }
      #endregion callbacks
    }
}
