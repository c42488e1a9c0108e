/*
 * Recognizes a server reply asking the user to restart and, once the user confirms, builds the
 * recovery request. isRelavant must run before handle, since it stores the timeout in a static
 * field that handle passes to the RestartI3fp dialog.
 */
using System;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.Shared;
using com.precise.shared.message;
using com.precise.shared.logger;
using com.precise.update.Dialogs;

namespace com.precise.shared.progressRequest
{
    public class ActionRestart
    {
        public const string RESTART = "restart";
        private static int m_timeout;
        
        public static bool isRelavant(XmlDocument xml)
        {
            XmlNode action = xml.SelectSingleNode("//user-action");
            if (action == null)
            {
                return false;
            }

            // Only the first child of the first user-action node decides whether the action is a
            // restart.
            XmlNode cmd = action.FirstChild;
            String type = cmd.Name;
            if (!type.Equals(RESTART))
            {
                return false;
            }

            m_timeout = XmlUtility.GetChildTextMandatoryAsInt(cmd, "timeout");
            return true;
        }

        public static string handle(string sessionId, System.Windows.Forms.Form owner)
        {
            if (PreciseMainForm.m_activeForm == null)
            {
                throw new Exception("no active form");
            }

            RestartI3fp dlg = new RestartI3fp(PreciseMainForm.m_activeForm, m_timeout, false);
            dlg.ShowDialog();
            // Anything short of complete success returns null instead of a request.
            if (!dlg.IsCompleteSuccess())
            {
                return null;
            }

            String request = "<root><request type='__restart_recover'>" +
                                        "<session-id>" + sessionId + "</session-id>" +
                                    "</request></root>";
            return request;
        }

    }//clsActionRestart
}
