/*
 * Asks the user for a template name and sends it to the server as a save-template request. The
 * request also carries the current environment name and the environment XML given to the
 * constructor. The constructor lays out the dialog, builds the name field and only then attaches
 * validation to it. OK validates the name, disables the fields and sends the request through the
 * main form. A successful reply sets SavedOk and closes the dialog, while an error reply only
 * re-enables the fields so the user can try again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;

namespace com.precise.applications.dialogs
{
	public class DialogSaveTemplate : PreciseBaseDialog
	{
		private PreciseTextBox	m_txtTemplateName;		
		private PreciseValidation	m_validation;
		private string m_environmentXml;
		
		/// <summary>
		/// Stays false unless the server confirmed the save, so the caller can read it after the
		/// dialog has closed.
		/// </summary>
		public bool SavedOk;
		
		public DialogSaveTemplate(PreciseMainForm main, string environmentXml):base(main)
		{
			this.m_environmentXml = environmentXml;
			
			this.SavedOk = false;

			this.Height = 250;
			
			UpdateLowerSection();
			SetFixedSize();
			
			addComponents();
			
			SetTitle("APPLICATIONS_10094");
			SetExplanation("APPLICATIONS_10095");
									
			//validation
			m_validation = new PreciseValidation();
			// Must come after addComponents, because that is where the text box is created.
			m_validation.SetControl(m_txtTemplateName);
		}
		
		private void addComponents()
		{
			PrecisePanel cnt = new PrecisePanel();
			
			cnt.Width	= this.Width-20;
			cnt.Height	= 50;
			cnt.Location = new Point(10,100);

			#region create controls
			
			PreciseLabel lblAppName = new PreciseLabel();						
			lblAppName.Location = new Point(0, 10);
			lblAppName.Text = clsResource.GetRes("APPLICATIONS_10085");
			
			m_txtTemplateName = new PreciseTextBox();
			m_txtTemplateName.Location = Locator.Right(lblAppName,10);
			m_txtTemplateName.Width = 200;	
			// Accepts up to 40 letters, digits, underscores, hyphens and spaces; an empty name
			// also matches this mask.
			m_txtTemplateName.SetMaskRegularExpression(@"^[A-Za-z0-9_\- ]{0,40}$");

			#endregion
			cnt.Controls.Add(lblAppName);
			cnt.Controls.Add(m_txtTemplateName);
			
			Controls.Add(cnt);
			cnt.BringToFront();
		}

		#region Buttons Events
		protected override void btnOK_Click (object sender, System.EventArgs e)
		{
			if (m_validation.Validate() == false)
			{
				return;
			}
			RequestSaveTemplate(false);
		}


		#endregion

		#region communication functions

		private void RequestSaveTemplate(bool forceOverride)
		{
			Request req = new Request("save-template");
			req.AddParameter("template-name",	m_txtTemplateName.Text	);
			req.AddParameter("environment-name",ApplicationsForm.EnvironmentName);
			req.AddFreeStyleXml(m_environmentXml);

			//Disable dialog
			EnableFields(false);

			GetMainForm().SendRequest("in-applications-progress",req,new CommunicationResponseHandler.DelegateHandlerValidReponse(RequestSaveTemplateCallback),
				false,new CommunicationResponseHandler.DelegateHandlerErrorReponse(RequestSaveTemplateError), 
				true, false, true,clsLogger.LogLevels.Fine);

		}

		private void RequestSaveTemplateCallback(XmlDocument response)
		{
			this.SavedOk = true;
			this.Close();
		}

		private void RequestSaveTemplateError(string response)
		{
			EnableFields(true);
		}


		#endregion

	}
}
