/*
 * Turns a server error response into a message shown to the user and builds the reply to send
 * back. The message comes from the first child of the root element, and the text of error/code
 * becomes the dialog caption. With no button elements, an OK-only error box is shown and an empty
 * string is returned. Otherwise, a predefined-dialog element is handed to predfinedDialogCaller,
 * whose result is returned. Without one, a message box with the listed buttons is shown and a
 * "__user_action" request carrying the session ID and the chosen button is returned.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.progressRequest.clsRequestErrorHandler.predefinedDialogs;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.utils;

namespace com.precise.shared.progressRequest.clsRequestErrorHandler
{
    public static class clsRequestErrorHandler
    {
        public static string GetUserResponse(string strXMLResponse, string strSessionID, Form owner)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities referenced
            // by the response.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXMLResponse);

            string strMessage = clsResource.GetPercentRes(xmlDoc.DocumentElement.FirstChild);
            // The response must contain an error/code element; otherwise SelectSingleNode returns
            // null and reading InnerText throws.
            string strErrCode = Convert.ToString(xmlDoc.SelectSingleNode("//error/code").InnerText);

            string strCaption = "";
            XmlNodeList xmlNodes = xmlDoc.SelectNodes("//buttons/button");
            ListView lvButtons = new ListView();
            // No buttons means nothing to report back, so the empty return tells the caller to
            // send no user-action request.
            if (xmlNodes.Count == 0) //default OK Button
            {
                strCaption = clsResource.GetRes("OK");
                lvButtons.Items.Add(strCaption, "Ok");
                ShowMessageBox(strMessage, strErrCode,  lvButtons, owner, MessageBoxExIcon.Error);
                return "";
            }

            for (int i = 0; i < xmlNodes.Count; i++)
            {
                // The caption is the resource for the upper-cased button text, while the item key
                // keeps the text as sent, so the reply echoes the server's own button value.
                strCaption = clsResource.GetRes(clsUtils.upper(xmlNodes[i].InnerText));
                lvButtons.Items.Add(strCaption, xmlNodes[i].InnerText);
            }


            // A predefined dialog takes precedence over the generic message box.
            if (xmlDoc.SelectSingleNode(".//predefined-dialog") != null) //predefined-dialog
            {
                string strPDialogName = xmlDoc.SelectSingleNode(".//predefined-dialog").InnerText;
                predfinedDialogCaller tmpPDialogCaller = new predfinedDialogCaller(strPDialogName, strMessage, owner, strSessionID, xmlDoc);
                return tmpPDialogCaller.raisePredfineDialog();
            }
            else
            {
                MessageBoxExIcon icon = GetIcon(xmlDoc);
                string strUserAction = ShowMessageBox(strMessage, strErrCode, lvButtons, owner, icon);
                // The reply wraps the value returned by Show as the button element, next to the
                // session ID it belongs to.
                string strXMLResponse1 = "<root><request id=\"1\" type=\"__user_action\">" +
                                        "<session-id>" + strSessionID + "</session-id>" +
                                        "<button>" + strUserAction + "</button>" +
                                        "</request></root>";
                return strXMLResponse1;
            }
        }

        /// <summary>
        /// Maps the text of the first icon element to an icon by exact, case-sensitive match; a
        /// missing element or an unrecognised value gives Error.
        /// </summary>
        private static MessageBoxExIcon GetIcon(XmlDocument xml)
        {
            MessageBoxExIcon icon = MessageBoxExIcon.Error;
            XmlNode xmlIcon = xml.SelectSingleNode("//icon");
            if (xmlIcon == null)
            {
                return icon;
            }
            string strIcon = xmlIcon.InnerText;
            if (strIcon == null)
            {
                return icon;
            }

            if (strIcon == "ERROR")
            {
                return MessageBoxExIcon.Error;
            }
            if (strIcon == "WARNING")
            {
                return MessageBoxExIcon.Warning;
            }
            if (strIcon == "INFO")
            {
                return MessageBoxExIcon.Information;
            }
            if (strIcon == "QUESTION")
            {
                return MessageBoxExIcon.Question;
            }
            return icon;
        }


        private static string ShowMessageBox(string strMessage, string strCaption, ListView lvButtons, Form winOwner, MessageBoxExIcon icon)
        {
            clsMessage objMessage = new clsMessage();
            return objMessage.Show(strMessage, strCaption, lvButtons, icon, winOwner);
        }
    }
}
