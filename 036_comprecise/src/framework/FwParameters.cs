/*
 * Loads name/value settings from parameters.xml in the application's startup folder and serves
 * them through a single lazily created instance. Each child element of the first parameters
 * element becomes an entry, keyed by element name with its inner text as the value. A lookup for a
 * missing name throws. getParameterLong converts the stored text to a 64-bit integer.
 */
using System;
using System.Collections ;
using System.Xml;
using System.Windows.Forms;

namespace com.precise.framework
{
	public class FwParameters
	{
        public const string PARAMETER_FREE_SPACE = "required-fw-disk-space";

        //---
        public static FwParameters getInstance()
        {
            // The file is read on first use. If the constructor throws, for example because the
            // file or the parameters element is missing, m_instance stays null and the next call
            // reads the file again.
            if(m_instance == null)
            {
                FwParameters instance = new FwParameters();
                m_instance = instance;
            }

            return m_instance;
        }

        //---
        private static FwParameters m_instance = null;
        private System.Collections.Hashtable m_parameters = new Hashtable();
            

        //---
        private FwParameters()
        {
            // load parameters from parameters.xml ...

            string fileName = Application.StartupPath + "\\parameters.xml";

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            XmlNodeList nodeList = doc.SelectSingleNode("//parameters").ChildNodes;
            for(int i=0; i<nodeList.Count; i++)
            {
                string paramName = nodeList[i].Name;
                string paramValue = nodeList[i].InnerText;
                // A repeated element name overwrites the earlier value, so the last one wins.
                m_parameters[paramName] = paramValue;
            }
        }

        //---
        public string getParameter(string name)
        {
            string res = (string)m_parameters[name];
            if(res == null)
            {
                throw(new Exception("parameter " + name + " not found"));
            }
            return(res);
        }

        //---
        public long getParameterLong(string name)
        {
            string value = this.getParameter(name);
            // Convert.ToInt64 turns "1024" into 1024 and throws FormatException for text such as
            // "10GB".
            return(System.Convert.ToInt64(value));
        }
    }
}
