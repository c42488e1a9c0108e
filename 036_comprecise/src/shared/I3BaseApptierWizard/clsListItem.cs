using System;
using System.Xml;

namespace com.precise.shared.I3BaseApptierWizard
{
    /// <summary>
    /// An item of a combo filled from a server response: the text shown, the value sent back and
    /// the response row it came from (null for items built in code). Combos show ListItemDisplay.
    /// </summary>
    public class clsListItem
    {
        private string m_display;
        private object m_value;
        private XmlNode m_xmlItem;

        public clsListItem(string display, string value, XmlNode item)
        {
            m_display = display;
            m_value = value;
            m_xmlItem = item;
        }

        public string ListItemDisplay
        {
            get { return m_display; }
        }

        public object ListItemValue
        {
            get { return m_value; }
        }

        public XmlNode XmlItem
        {
            get { return m_xmlItem; }
        }

        public override string ToString()
        {
            return m_display;
        }
    }
}
