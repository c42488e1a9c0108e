using System;
using System.Xml;
using System.Windows.Forms;

using com.precise.shared.Shared;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.ad_installer_toolkit.commands;

namespace com.precise.shared.progressRequest
{
    /// <summary>
    /// The get-free-space user action: the server asks how many MB are free in a folder of this
    /// machine, and the answer goes back in the next request.
    /// </summary>
    public class GetFreeSpace
    {
        private const string GET_FREE_SPACE = "get-free-space";
        private const string FOLDER = "folder";
        private static string m_folder;

        public static bool isRelavant(XmlDocument xml)
        {
            XmlNode ua = xml.SelectSingleNode("//user-action");
            if (ua == null)
            {
                return false;
            }

            XmlNode cmd = ua.FirstChild;
            if (cmd.Name != GET_FREE_SPACE)
            {
                return false;
            }

            m_folder = XmlUtility.GetChildTextMandatory(cmd, FOLDER);
            return true;
        }

        public static string handle(string sessionId, Form owner)
        {
            AbstractSession session = getSession();
            VerifyFolder verifyFolder = new VerifyFolder(session);
            verifyFolder.addParam(CommandConsts.INSTALLATION_FOLDER, m_folder);
            long freeSpaceMb = verifyFolder.GetFreeSpaceMb(owner);
            session.closeSession();

            return "<root><request type='__user_action'><" + GET_FREE_SPACE + ">" + freeSpaceMb + "</" + GET_FREE_SPACE + "><session-id>" + sessionId + "</session-id></request></root>";
        }

        /// <summary>
        /// A session on this machine, as the logged-in user.
        /// </summary>
        public static AbstractSession getSession()
        {
            return SessionPool.getSession(Environment.MachineName, OSType.Local, "", "");
        }
    }
}
