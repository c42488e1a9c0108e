/*
 * Holds a UI message code, optional text and named string parameters. It is built from a number, a
 * string, or a server XML response whose error element carries a code, a description and
 * parameters/parameter entries. HasError is true only when a code was stored. getText builds the
 * final text by preferring a resource for the code over the parsed description, replacing %name%
 * placeholders with parameter values, then translating and line-breaking the result through
 * clsResource.
 */
using System;
using com.precise.shared.resource;
using System.Xml;
using System.Collections;

namespace com.precise.shared.message
{
    public class UiMessage
    {
        private string m_code = null;
        private string m_text = null;
        private Hashtable m_parameters = new Hashtable();

        public UiMessage(int code)
        {
            m_code = Convert.ToString(code);
        }

        public UiMessage(string code)
        {
            m_code = code;
        }

        //parse a UI xml message
        public UiMessage(XmlDocument xml)
        {
            XmlNode error = xml.SelectSingleNode("//error");

            if (error == null)
            {//no error
                return;
            }

            XmlNode code = error.SelectSingleNode("code");
            // When there is no error element, no code, or code "0", m_code stays null, so HasError
            // returns false and the other fields stay empty.
            if (code == null || code.InnerText == "0")
            {//no error
                return;
            }
            m_code = code.InnerText;

            XmlNode text = error.SelectSingleNode("description");
            if (text != null)
            {
                m_text = text.InnerText;
            }

            XmlNodeList parameters = error.SelectNodes("parameters/parameter");
            for (int i = 0; i < parameters.Count; i++)
            {
                string name = GetAttributeOrChild(parameters[i],"name");
                string value = GetAttributeOrChild(parameters[i],"value");
                SetParameter(name, value);
            }
        }

        /// <summary>
        /// An attribute wins over a child element of the same name. When neither exists, the
        /// literal string "null" is returned, so such a parameter is still stored.
        /// </summary>
        private string GetAttributeOrChild(XmlNode node, string name)
        {
            XmlNode xnAttrib = node.Attributes.GetNamedItem(name);
            if (xnAttrib != null)
            {
                return xnAttrib.InnerText;
            }
            XmlNode xnChild = node.SelectSingleNode(name);
            if (xnChild != null)
            {
                return xnChild.InnerText;
            }
            return "null";
        }

        public void SetParameter(string name, string value)
        {
            // Setting the same name again overwrites the earlier value.
            m_parameters[name] = value;
        }

        public void SetParameter(string name, long value)
        {
            m_parameters[name] = Convert.ToString(value);
        }

        public bool HasError()
        {
            if (m_code == null)
            {
                return false;
            }
            return true;
        }

        public string getCode()
        {
            return m_code;
        }

        /// <summary>
        /// Returns names and values flattened as [name1, value1, name2, value2, ...]; the pair
        /// order follows Hashtable enumeration, which is not defined.
        /// </summary>
        public string[] getParametersAsArray()
        {
            string[] arr = new string[m_parameters.Count * 2];
            int i = 0;
            foreach (string name in m_parameters.Keys)
            {
                string value = (string)m_parameters[name];
                arr[i++] = name;
                arr[i++] = value;
            }
            return arr;
        }

        public string getText()
        {
            string text = m_text;
            // A resource entry for the code replaces any description taken from the XML.
            if (m_code != null && clsResource.ResExists(m_code))
            {
                text = clsResource.GetText(new string[1] { m_code }, true);
            }
            if (text == null)
            {
                text = "";
            }
            foreach (string name in m_parameters.Keys)
            {
                string value = (string)m_parameters[name];
                // Example: the text "Cannot open %file%" with parameter file=a.txt becomes "Cannot
                // open a.txt"; placeholders with no matching parameter stay as written.
                text = text.Replace("%" + name + "%", value);
            }
            text = clsResource.BreakLines(clsResource.TranslateString(text));
            return text;
        }
    }
}
