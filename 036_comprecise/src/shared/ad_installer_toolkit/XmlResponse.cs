using System.Collections;
using System.Xml;

namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Adds an xml result to a response xml document
    /// </summary>
    class XmlResponse
    {
        /// <summary>
        /// The document takes this shape: &lt;responses&gt;&lt;response&gt;, then one element per
        /// detected name, then
        /// &lt;error&gt;&lt;code&gt;0&lt;/code&gt;&lt;description/&gt;&lt;/error&gt;, closing
        /// &lt;/response&gt;&lt;/responses&gt;.
        /// </summary>
        private static readonly string RESPONSES_TAG = "responses";
        private static readonly string RESPONSE_TAG = "response";
        private static readonly string DETECTED_TAG = "detected";
        private static readonly string ROWSET_TAG = "rowset";
        private static readonly string ROW_TAG = "row";
        private static readonly string ERROR_TAG = "error";
        private static readonly string CODE_TAG = "code";
        private static readonly string DESCRIPTION_TAG = "description";

        /// <summary>
        /// Maps each detected element name to its rowset, so repeated calls with the same name
        /// share one rowset.
        /// </summary>
        private Hashtable m_detectedresults;
        private XmlDocument m_doc;
        private XmlElement m_responseElement;
        private XmlElement m_errorElement;

        /// <summary>
        /// Constructor for the XmlResponse
        /// </summary>
        public XmlResponse()
        {
            m_doc = new XmlDocument();
            m_detectedresults = new Hashtable();
            _buildSkeleton();
        }

        /// <summary>
        /// Gets the xml response document for the detection event.
        /// </summary>
        public XmlDocument ResponseXml
        {
            get { return m_doc; }
        }

        /// <summary>
        /// Adds the error code and description to the response
        /// </summary>
        /// <param name="code">Error code detected</param>
        /// <param name="description">Error description</param>
        public void setError(int code, string description)
        {
            string errorcode = code.ToString();
            // This depends on the order set in _buildSkeleton: the error's first child is code,
            // and code's first child is its text node.
            m_errorElement.ChildNodes[0].ChildNodes[0].Value = errorcode;

            XmlElement descriptionElement = m_doc.CreateElement(DESCRIPTION_TAG);
            XmlText descriptionNode = m_doc.CreateTextNode(description);
            descriptionElement.AppendChild(descriptionNode);

            // The description is replaced as a whole node because the skeleton's description has
            // no text child to overwrite. A later call overwrites both the code and the
            // description.
            m_errorElement.ReplaceChild(descriptionElement, m_errorElement.ChildNodes[1]);
        }

        /// <summary>
        /// Adds a parameter value to the detection response
        /// </summary>
        /// <param name="detectedElement">the detected element, also used as the parameter name</param>
        /// <param name="paramValue">the parameter value</param>
        public void addDetectedResult(string detectedElement, string paramValue)
        {
            ArrayList list = new ArrayList();
            list.Add(new Pair<string, string>(detectedElement, paramValue));
            addDetectedResult(detectedElement, list);
        }

        /// <summary>
        /// Adds a row of parameters to the detected response.
        /// </summary>
        /// <param name="detectedElement">the detected element the row belongs to</param>
        /// <param name="parameters">name and value pairs of the row</param>
        public void addDetectedResult(string detectedElement, ArrayList parameters)
        {
            // The detected name and each parameter name become element names, so they must be
            // valid XML names or CreateElement throws.
            XmlElement rowSet = m_detectedresults[detectedElement] as XmlElement;
            if (rowSet == null)
            {
                XmlElement detected = m_doc.CreateElement(detectedElement);
                XmlElement detectedTagElement = m_doc.CreateElement(DETECTED_TAG);
                XmlElement newRowSet = m_doc.CreateElement(ROWSET_TAG);

                // Inserting before the error element keeps error as the last child of response.
                m_responseElement.InsertBefore(detected, m_errorElement);
                detected.AppendChild(detectedTagElement);
                detectedTagElement.AppendChild(newRowSet);

                m_detectedresults.Add(detectedElement, newRowSet);
                rowSet = newRowSet;
            }

            XmlElement paramRow = m_doc.CreateElement(ROW_TAG);
            XmlText valueText;
            XmlElement nameElement;
            // Every list item must be a Pair<string, string>, or the cast throws. First becomes
            // the element name and Second its text.
            foreach (Pair<string, string> parameter in parameters)
            {
                nameElement = m_doc.CreateElement(parameter.First);
                valueText = m_doc.CreateTextNode(parameter.Second);
                // Appending the same row again moves it rather than copying it, so one row holds
                // every pair. An empty list adds no row, though the rowset is still created on
                // first use.
                rowSet.AppendChild(paramRow);
                paramRow.AppendChild(nameElement);
                nameElement.AppendChild(valueText);
            }
        }

        private void _buildSkeleton()
        {
            XmlElement root = m_doc.CreateElement(RESPONSES_TAG);
            m_responseElement = m_doc.CreateElement(RESPONSE_TAG);
            m_errorElement = m_doc.CreateElement(ERROR_TAG);
            XmlElement code = m_doc.CreateElement(CODE_TAG);
            XmlElement description = m_doc.CreateElement(DESCRIPTION_TAG);
            XmlText zero = m_doc.CreateTextNode("0");

            m_doc.AppendChild(root);
            root.AppendChild(m_responseElement);
            m_responseElement.AppendChild(m_errorElement);
            m_errorElement.AppendChild(code);
            m_errorElement.AppendChild(description);
            code.AppendChild(zero);
        }
    }
}
