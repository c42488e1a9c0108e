/*
 * Base for one-shot remote commands run against a session. A subclass supplies _execute, which
 * returns raw output, and buildXmlResponse, which turns that output into XML. Named parameters are
 * kept in a table and replace ${NAME} placeholders in argument strings. execute runs the command
 * once, turns a clsI3Exception into an error response, and then closes the session.
 */
using System;
using System.Collections;
using System.Xml;
using com.precise.shared.logger;
using com.precise.shared.i3exception;

namespace com.precise.shared.ad_installer_toolkit
{
    public abstract class AbstractCmd
    {
        private Hashtable m_params;
        protected AbstractSession m_session;
        /// <summary>
        /// Set after the first completed run; later execute calls return null.
        /// </summary>
        private Boolean m_alreadyRan = false;

        protected abstract String _execute();
        protected abstract XmlDocument buildXmlResponse(String rawResponse);

        public AbstractCmd(AbstractSession session)
        {
            m_session = session;
            m_params = new Hashtable();
            // Every command starts with "SERVER NAME" in the table, so adding that key again
            // through addParam throws, because Hashtable.Add rejects duplicate keys.
            addParam("SERVER NAME", m_session.Hostname);
        }

        public XmlDocument execute()
        {
            clsLogger.log("Enter execute()", clsLogger.LogLevels.Info);
            if (m_alreadyRan)
            {
                clsLogger.log("Trying to run an a command that was already run before.", clsLogger.LogLevels.Warning);
                return null;
            }

            XmlDocument response;
            try
            {
                String rawResponse = _execute();
                response = buildXmlResponse(rawResponse);
            }
            catch (clsI3Exception ex)
            {
                // Only clsI3Exception becomes an error response with code -1; other exception
                // types propagate before the session is closed.
                XmlResponse errorResponse = new XmlResponse();
                errorResponse.setError(-1, "Detector execution failed. Exception: " + ex.Message);
                response = errorResponse.ResponseXml;
            }
            m_alreadyRan = true;
            // The session is closed after each run, so a session serves a single command.
            m_session.closeSession();
            return response;
        }

        public void addParam(String name, String value)
        {
            m_params.Add(name, value);
        }

        public void removeParam(String name)
        {
            m_params.Remove(name);
        }

        public void clearParameters()
        {
            m_params.Clear();
        }

        public String getParamValue(String key)
        {
            // A missing key or a null value both yield an empty string.
            Object value = m_params[key];
            if (value == null)
            {
                return "";
            }
            return value.ToString();
        }

        protected String parseParams(String args)
        {
            String result = args;
            foreach (DictionaryEntry entry in m_params)
            {
                // Each ${KEY} is replaced by its value, with null becoming ""; with DB USER =
                // "sa", "${DB USER} x" becomes "sa x", and placeholders without a matching key
                // stay as written.
                result = result.Replace("${" + entry.Key.ToString() + "}", Convert.ToString(entry.Value));
            }
            return result;
        }
    }
}
