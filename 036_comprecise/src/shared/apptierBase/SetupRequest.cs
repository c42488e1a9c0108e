/*
 * Builds a setup request as an XML string. Callers create it with an id, add parameters and
 * required response elements through the many overloads, and then call GetData to wrap everything
 * in a requests element. Every overload funnels into AddParameter(string, string),
 * AddParameterComplex(string, string) or AddRequiredField(string), which append text to
 * m_parameters or m_required in call order. Control overloads read the control's SetupName and
 * current value, and password text boxes are encrypted before being added.
 * GetStartInstallerRequest builds a ready-made request to start the installer for one technology.
 */
using System;
using System.Windows.Forms;
using APMControls;
using com.precise.shared.BaseControls;
using com.precise.shared.Shared;
using com.precise.shared.clsRequest;
using com.precise.shared.encryption;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.utils;
using System.Text;
using System.Security;

namespace com.precise.shared.apptierBase
{
	#region SetupRequest class

    public class SetupRequest : RequestInterface
    {
        public enum PopupType
        {
            OK,
            CANCEL,
            OPEN
        }

        public enum SetupMode
        {
            INSTALL,
            EDIT,
            UNINSTALL
        }

        public const string ID_APPTIER_EDIT							="apptier-edit";
        public const string ID_APPTIER_UNINSTALL					="apptier-uninstall";        
        public const string FORCE_ADVANCED							="force-advanced";
		public const string REQUIRE_VERIFY_ADVANCED					="verify-advanced";


		public const string SETUP									="setup";
		public const string SUMMARY									="summary";
		public const string DISPLAY_EXTESION						="-display";
		
		public const string PARAMETER_INSTANCE_ID					="instance-id";
		public const string PARAMETER_CLIENT_MACHINE				="setup-client-machine";
		public const string PARAMETER_SETUP_PROCESS					="setup-process";
		
		public const string SERVICE_ID_IN_SETUP_PROGRESS			="in-setup-progress";

		/// <summary>
		/// m_parameters and m_required grow by string concatenation and are combined into the
		/// document only in GetData. Nothing removes entries, so a name added twice appears twice.
		/// </summary>
		private string m_id;
        private string m_type			="gui-setup-handler";
        private string m_required		="";
        private string m_parameters		="";
		private string m_popup			="";

        public SetupRequest(string id)
        {
            this.m_id=id;
        }

		public void SetPopup(PopupType type)
		{
			// Replaces any earlier popup, so the request carries at most one popup element.
			m_popup = "<popup>" + clsUtils.lower(type.ToString()) + "</popup>";
		}

        public void SetType(string type)
        {
            this.m_type=type;
        }

        public void AddRequiredField(string field)
        {
			if(field == null || field.Length == 0)
			{
				throw new Exception("required cannot be empty");
			}
            // Each field becomes an empty element such as <host/> inside
            // required-response-elements; null or empty names throw before anything is appended.
            this.m_required+="<" + field + "/>\n";
        }

        public void AddRequiredField(PreciseCombo combo)
        {
			AddRequiredField(combo.SetupName);
        }

		public void AddRequiredField(PreciseCheckbox check)
		{
			AddRequiredField(check.SetupName);
		}

		public void AddRequiredField(PreciseListView list)
		{
			AddRequiredField(list.SetupName);
		}

		public void AddRequiredField(GridView grid)
		{
			AddRequiredField(grid.SetupName);
		}

		public void AddRequiredField(PreciseRadio radio)
		{
			AddRequiredField(radio.SetupName);
		}

		public void AddRequiredField(PreciseTextBox text)
		{
			AddRequiredField(text.SetupName);
		}

		//Below are methods to add parameters in various ways with multiple overloaded arguments

		public void AddParameter(string name, bool value)
		{
			// Booleans are sent as the text of bool.ToString passed through clsUtils.lower, like
			// the popup and setup-mode values.
			AddParameter(name, clsUtils.lower(value.ToString()));
		}

		public void AddParameter(string name, int value)
		{
			AddParameter(name, Convert.ToString(value));
		}

		public void AddParameter(PreciseCheckbox checkbox)
		{
			AddParameter(checkbox.SetupName, checkbox);
		}

		public void AddParameter(string name, PreciseCheckbox checkbox)
		{
			AddParameter(name, checkbox.Checked);
		}

		public void AddParameter(PreciseRadio radio)
		{
			// A checked radio sends ValueForChecked, and a cleared one sends ValueForClear, when
			// those values are set; otherwise the Checked flag itself is sent as a bool.
			if (radio.Checked && radio.ValueForChecked != null)
			{
				AddParameter(radio.SetupName, radio.ValueForChecked);
			}
			else if (!radio.Checked && radio.ValueForClear != null)
			{

				AddParameter(radio.SetupName, radio.ValueForClear);
			}
				else            
			{
				AddParameter(radio.SetupName, radio.Checked);		
			}
		}

		public void AddParameter(string name, PreciseRadio radio)
		{
			// Always sends the Checked flag, without looking at ValueForChecked or ValueForClear.
			AddParameter(name, radio.Checked);
		}

		public void AddParameter(PreciseCombo combobox)
		{
			AddParameter(combobox.SetupName, combobox.Value);
		}

		public void AddParameter(string name, PreciseCombo combobox)
		{
			AddParameter(name, combobox.Value);
		}

        public void AddParameter(PreciseTextBox textbox)
        {
			// Password boxes go through AddParameterPassword so their text is encrypted; the
			// overload that takes an explicit name sends Text without this check.
			if (textbox.IsPassword)
			{
				AddParameterPassword(textbox);
				return;
			}
			AddParameter(textbox.SetupName, textbox.Text);
		}

		public void AddParameter(string name, PreciseTextBox textbox)
		{
			AddParameter(name, textbox.Text);
		}

       public void AddParameterPassword(PreciseTextBox textbox)
		{
			AddParameterPassword(textbox.SetupName, textbox.Text);
		}

		public void AddParameterPassword(string name, PreciseTextBox textbox)
		{
			AddParameterPassword(name, textbox.Text);
		}
        
        public void AddParameterPassword(string name, string password)
		{
			EncryptionMethodI3Internal encryption=new EncryptionMethodI3Internal();
			// The encrypted text, not the plain password, is what gets escaped and stored in
			// m_parameters.
			AddParameter(name, encryption.encrypt(password));
		}

        public void AddParameterSetupMode(string mode)
        {
            AddParameter("setup-mode", mode);
        }

		public void AddParameterSetupMode(SetupMode mode)
		{
			AddParameterSetupMode(clsUtils.lower(mode.ToString()));
		}

		/// <summary>
		/// The value is escaped for use in an XML attribute;
		/// only the name is checked for empty.
		/// </summary>
		public void AddParameter(string name, string value)
		{
			if(name == null || name.Length == 0)
			{
				throw new Exception("name cannot be empty");
			}
            // SecurityElement.Escape turns characters such as <, & and quotes into entities, so a
            // value like a"b cannot close the attribute early; the name is inserted as it is.
            this.m_parameters+="<parameter name=\"" + name + "\" value =\"" + SecurityElement.Escape(value) + "\" />\n";
		}

		//adds a complex parameter which contains a sequence of smaller parameters, one per list item
		//Synopsis:
		/*
		<complex name="...">
			<parameter subElementName="value1" />
			<parameter subElementName="value2" />
			<parameter subElementName="value3" />
			 .
			 .
			 .
			<parameter subElementName="valueN" />

		</complex>
		*/
		public void AddParameterComplex(PreciseListView list, string subElementName)
		{
			StringBuilder content = new StringBuilder();
			
			int i = 0;
			// An empty list produces an empty complex element.
			for (i=0; i<list.Items.Count; i++)
			{
				string subElementValue = list.Items[i].Text.ToString();	//the content uses the first column only
				content.Append("<parameter " + subElementName + "=\"" + SecurityElement.Escape(subElementValue) + "\" />\n");
			}

			//calls the extended method
			AddParameterComplex(list.SetupName, content.ToString());
		}

		//adds a complex parameter which contains a sequence of smaller parameters with a dual structure of subElementName+subItemName:
		//Synopsis:
		/*
		<complex name="...">
			<parameter subElementName="value0" subItemName="subValue0"/>
			<parameter subElementName="value1" subItemName="subValue1"/>
			...
			<parameter subElementName="valueN" subItemName="subValueN"/>
		</complex>
		*/
		public void AddParameterComplex(PreciseListView list, string subElementName, string subItemName)
		{
			StringBuilder content = new StringBuilder();
			
			int i = 0;
			for (i=0; i<list.Items.Count; i++)
			{
				string subElementValue = list.Items[i].Text;
				// Each item must have at least two columns, since SubItems[1] is read for every
				// row.
				string subItemValue	   = list.Items[i].SubItems[1].Text;
				content.Append("<parameter " + subElementName + "=\"" + SecurityElement.Escape(subElementValue) + "\" " + subItemName + "=\"" + SecurityElement.Escape(subItemValue) + "\" />\n");
			}

			//calls the extended method
			AddParameterComplex(list.SetupName, content.ToString());
		}

		//adds a complex parameter which contains an inner text
		//Synopsis:
		/*
		<complex name="...">
			innerText
		</complex>
		*/
		public void AddParameterComplex(string name, string innerText)
		{
			if(name == null || name.Length == 0)
			{
				throw new Exception("name cannot be empty");
			}
            // innerText is inserted without escaping, so it must already be well-formed XML, like
            // the parameter rows built above.
            this.m_parameters+="<complex name=\"" + name + "\" >" + innerText + "</complex>\n";
		}

		/// <summary>
		/// Returns a string representation of this request object.
		/// </summary>
		/// <returns></returns>						
		public string GetData()
		{
			// Sections appear in a fixed order: popup, then parameters, then required response
			// elements. For id "x", the output starts with <requests><request
			// type="gui-setup-handler" id="x"> unless SetType changed the type.
			string request = "<requests>" + 
				"<request type=\"" + this.m_type + "\" id=\"" + m_id + "\">" + m_popup + "<parameters>\n" + 
				m_parameters + 
				"</parameters>\n<required-response-elements>\n" + 
				m_required + 
				"</required-response-elements>\n</request></requests>";
			return request;
		}
		
		public static SetupRequest GetStartInstallerRequest(SetupMode mode, string technology)
		{
			SetupRequest req = new SetupRequest("start-installer");
			req.AddParameter(PARAMETER_CLIENT_MACHINE	, System.Environment.MachineName);
			// For technology "OA", the setup-process value becomes apptier-OA.
			req.AddParameter(PARAMETER_SETUP_PROCESS	, "apptier-" + technology);
			req.AddParameterSetupMode(mode);
			return req;
		}
	}

	#endregion
}
