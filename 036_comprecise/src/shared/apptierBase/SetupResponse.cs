/*
 * Wraps a setup response XML string and reads values stored in the "selected/rowset/row" layout,
 * returning them as text or parsed as a boolean.
 */
using System;
using System.Xml;

namespace com.precise.shared.apptierBase
{
    public class SetupResponse
    {
        private XmlDocument m_response;

        public SetupResponse(string response)
        {
            m_response = new XmlDocument();
            m_response.LoadXml(response);
        }

        public string GetSelectedValue(string parameterName)
        {
            // The XPath matches the first such element anywhere in the document; e.g. "summary"
            // becomes //summary/selected/rowset/row/summary.
            XmlNode element = m_response.SelectSingleNode("//" + parameterName + "/selected/rowset/row/" + parameterName);

            if (element == null)
            {
                return null;
            }

            string ret = element.InnerText;

            return ret;
        }

        public bool GetSelectedValueAsBool(string parameterName)
        {
            string value = GetSelectedValue(parameterName);

            if (value == null)
            {
                throw new Exception(parameterName + " parameter is missing in response");
            }

            // Throws a FormatException unless the text is a true or false literal.
            bool ret = Convert.ToBoolean(value);

            return ret;
        }
    }
}
