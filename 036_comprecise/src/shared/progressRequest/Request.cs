/*
 * Builds a request as an XML string by concatenation. The constructor opens requests/request with
 * the given type and adds the current language code; each AddParameter overload appends one child
 * element, and GetData closes both elements. Elements appear in call order, and GetData has to be
 * called last.
 */
#region Using directives

using System;
using System.Security;
using com.precise.shared.resource ;
using com.precise.shared.utils ;

#endregion
namespace com.precise.shared.progressRequest
{
	/// <summary>
	/// This is the type of object it will impliment the Interface that will have the geInnerXML
	/// </summary>
	/// 

	
	public class Request : com.precise.shared.clsRequest.RequestInterface
	{

		#region Constants
		// -----------------------------------------------------------------------
		// --- Constants ---
		// -----------------------------------------------------------------------
		
		
		private string m_request;
		public const string SESSION_ID = "session-id";
		public const string SERVICE_INFRA = "in-infra";
		
		
		#endregion
		
		#region Constructor
		// -----------------------------------------------------------------------
		// --- Constructor ---
		// -----------------------------------------------------------------------



		public Request(string type)
		{		
			
			m_request = "<requests><request type='" + type + "'>";
			AddParameter("language-code",clsResource.Language );
		}

		#endregion


		#region Methods
		// -----------------------------------------------------------------------
		// --- Methods ---
		// -----------------------------------------------------------------------


		public void AddParameter(string name, string value)
		{
			// The value is escaped with SecurityElement.Escape, but the element name is used as
			// given, so it must already be a valid XML name.
			m_request += "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
		}

        public void AddParameterEncrypted(string name, string value)
        {
	
			com.precise.shared.encryption.EncryptionMethodI3Internal encryptionMethodI3Internal = new com.precise.shared.encryption.EncryptionMethodI3Internal();
			// Encrypts the value, then appends the result through the escaping AddParameter
			// overload.
			AddParameter(name, encryptionMethodI3Internal.encrypt(value));

        }

		public void AddParameterCdata(string name, string value)
		{
			// A "]]>" inside the value would end the section early, so the value is split across
			// two CDATA sections. For example, "a]]>b" becomes "a]]]]><![CDATA[>b", which a parser
			// reads back as "a]]>b". A null value produces an empty element.
			string cdataValue = (value == null) ? null : value.Replace("]]>", "]]]]><![CDATA[>");
			m_request += "<" + name + "><![CDATA[" + cdataValue + "]]></" + name + ">";
		}

		/// <summary>
		/// Appended verbatim with no escaping.
		/// </summary>
		public void AddFreeStyleXml(string xml)
		{
			m_request += xml;
		}
		
		public void AddParameter(string name, bool value)
		{
			// bool.ToString gives "True" or "False", and that text goes through clsUtils.lower
			// before being added.
			AddParameter(name, clsUtils.lower( value.ToString() ) );
		}
		
		public void AddParameter(com.precise.shared.BaseControls.PreciseCombo combo)
		{
			AddParameter(combo.SetupName, combo.Value);
		}
		
		public void AddParameter( com.precise.shared.BaseControls.PreciseTextBox text )
		{
			AddParameter( text.SetupName, text.Text );
		}
		
		public void AddParameter(string name, int value)
		{
			AddParameter( name, System.Convert.ToString(value) );
		}

		public string GetData()
		{
			// Appends the closing tags, stores the closed string back into m_request and returns
			// it.
			return m_request = m_request + "</request></requests>";
		}
		#endregion
	}
}
