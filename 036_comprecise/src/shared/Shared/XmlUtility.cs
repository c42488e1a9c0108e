/*
 * Static helpers read attributes and child elements of an XmlNode. Each lookup either returns null
 * (or a given default) when the item is absent, or throws an Exception whose message names it. The
 * typed variants first call the mandatory readers and then convert the text with Convert.ToBoolean
 * or Convert.ToInt32, so a missing item and unparsable text fail with different exceptions. GetRow
 * maps one row element's children to their text.
 */
#region

using System;
using System.Xml;
using System.Collections;

#endregion

namespace com.precise.shared.Shared
{
    /// <summary>
    /// Simplify the XML reading of a node with the help of mandatory tags
    /// </summary>
    public class XmlUtility
    {
        /// <summary>
        /// An absent attribute gives null, while an attribute present with an empty value gives "".
        /// </summary>
        public static string GetAttribute(XmlNode node, string attributeName)
        {
            XmlAttribute attr = node.Attributes[attributeName];
            if (attr == null)
            {
                return null;
            }
            return attr.Value;
        }

        /// <summary>
        /// Only absence throws, and an empty value passes through. For a missing "port" the message
        /// is "attribute port is missing".
        /// </summary>
        public static string GetAttributeMandatory(XmlNode node, string attributeName)
        {
            string ret = GetAttribute(node, attributeName);
            if (ret == null)
            {
                throw new Exception("attribute " + attributeName + " is missing");
            }
            return ret;
        }

        /// <summary>
        /// childName is evaluated as an XPath expression relative to node, so the first match wins.
        /// InnerText joins the text of all its descendants.
        /// </summary>
        public static string GetChildText(XmlNode node, string childName)
        {
            XmlNode childNode = node.SelectSingleNode(childName);
            if (childNode == null)
            {
                return null;
            }
            return childNode.InnerText;
        }

        /// <summary>
        /// With mandatory false a missing child yields null; with true it throws "element
        /// &lt;name&gt; not found".
        /// </summary>
        public static XmlNode GetChild(XmlNode node, string childName, bool mandatory)
        {
            XmlNode childNode = node.SelectSingleNode(childName);
            if (childNode == null)
            {
                if (mandatory == false)
                {
                    return null;
                }
                throw new Exception("element " + childName + " not found");
            }
            return childNode;
        }

        public static string GetChildTextMandatory(XmlNode node, string childName)
        {
            string ret = GetChildText(node, childName);
            if (ret == null)
            {
                throw new Exception("element " + childName + " is missing");
            }
            return ret;
        }

        public static XmlNode GetChildMandatoryByXpath(XmlNode node, string xpath)
        {
            XmlNode childNode = node.SelectSingleNode(xpath);
            if (childNode == null)
            {
                throw new Exception("element " + xpath + " is missing");
            }
            return childNode;
        }

        public static string GetChildTextMandatoryByXpath(XmlNode node, string xpath)
        {
            XmlNode child = GetChildMandatoryByXpath(node, xpath);
            string childText = child.InnerText;
            if (childText == null)
            {
                throw new Exception("element " + xpath + " is empty");
            }
            return childText;
        }
        /// <summary>
        /// Convert.ToBoolean accepts only "true" or "false" in any letter case, ignoring
        /// surrounding white space; "1" or "yes" throws FormatException.
        /// </summary>
        public static bool GetChildTextMandatoryByXpathAsBool(XmlNode node, string xpath)
        {
            string val = GetChildTextMandatoryByXpath(node, xpath);
            return Convert.ToBoolean(val);
        }

        public static bool GetChildTextMandatoryAsBool(XmlNode node, string childName)
        {
            string val = GetChildTextMandatory(node, childName);
            return Convert.ToBoolean(val);
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
        /// outside the Int32 range, e.g. "3000000000".
        /// </summary>
        public static int GetChildTextMandatoryAsInt(XmlNode node, string childName)
        {
            string val = GetChildTextMandatory(node, childName);
            return Convert.ToInt32(val);
        }

        public static int GetAttributeMandatoryAsInt(XmlNode node, string attributeName)
        {
            string val = GetAttributeMandatory(node, attributeName);
            return Convert.ToInt32(val);
        }

        public static bool GetAttributeMandatoryAsBool(XmlNode node, string attributeName)
        {
            string val = GetAttributeMandatory(node, attributeName);
            return Convert.ToBoolean(val);
        }

        /// <summary>
        /// The default applies only when no child matches; a child whose text is not true/false
        /// still throws.
        /// </summary>
        public static bool GetTextAsBoolWithDefault(XmlNode node, string childName, bool defaultValue)
        {
            XmlNode childNode = node.SelectSingleNode(childName);
            if (childNode == null)
            {
                return defaultValue;
            }
            return Convert.ToBoolean(childNode.InnerText);
        }

        /// <summary>
        /// &lt;row&gt;&lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt;&lt;/row&gt; gives {a: "1", b: "2"}.
        /// A repeated child name makes Hashtable.Add throw ArgumentException, and text or comment
        /// children enter under names such as "#text".
        /// </summary>
        public static Hashtable GetRow(XmlNode row)
        {
            Hashtable hashtable = new Hashtable();
            foreach (XmlNode node in row.ChildNodes)
            {
                hashtable.Add(node.Name, node.InnerText);
            }
            return hashtable;
        }
    }
}
