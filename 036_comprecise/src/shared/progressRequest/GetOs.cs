/*
 * Handles the get-os user action. isRelavant tells whether an XML message asks for it, and handle
 * detects the OS through a session and returns the XML reply with the result and the session id.
 */
using System.Xml;
using System.Windows.Forms;

namespace com.precise.shared.progressRequest
{
    public class GetOs
    {
        private const string GET_OS = "get-os";

        public static bool isRelavant(XmlDocument xml)
        {
            // Takes the first user-action element anywhere in the document; if there is none, the
            // answer is false.
            XmlNode ua = xml.SelectSingleNode("//user-action");
            if (ua == null)
            {
                return false;
            }

            // Only the first child is checked, so if a text or whitespace node (name "#text")
            // comes first, the answer is false.
            XmlNode GetOsNode = ua.FirstChild;
            string action = GetOsNode.Name;
            if (action != GET_OS)
            {
                return false;
            }
            return true;
        }

        public static string handle(string sessionId, Form owner)
        {
            ad_installer_toolkit.AbstractSession session = GetFreeSpace.getSession();
            ad_installer_toolkit.commands.DetectOsCmd detectOs = new ad_installer_toolkit.commands.DetectOsCmd(session);
            string serverOs = detectOs.GetOs(owner);
            // The session is closed straight after detection, before the reply is built.
            session.closeSession();

            // serverOs and sessionId are put into the XML exactly as they are.
            string res = "<root><request type='__user_action'><get-os>" + serverOs + "</get-os><session-id>" + sessionId + "</session-id></request></root>";

            return res;


        }

      
    }
}
