/*
 * Shows one of several predefined dialogs chosen by a dialog code and turns the user's answer into
 * a follow-up __user_action request. raisePredfineDialog builds the dialog and shows it modally on
 * the owner's UI thread through Invoke. Once the dialog closes, it reads the dialog's request data
 * and wraps it with the session id in a <root><request> envelope. An unknown code returns the
 * string "error".
 */
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using System.Xml;

namespace com.precise.shared.progressRequest.clsRequestErrorHandler.predefinedDialogs
{
    public class predfinedDialogCaller
    {
        private string DIALOG_CODE;
        private string strErrorMessage;
        private Form owner;
        private delegate void raiseDialog(Form form, Form winOwner);
        /// <summary>
        /// Points at the static showDynamicDialog so Control.Invoke can marshal it. The owner must
        /// be a live form with a handle, since Invoke runs the call on that form's thread.
        /// </summary>
        private raiseDialog raise_dialog = new raiseDialog(showDynamicDialog);
        private string strSessionID;
        private XmlDocument xmlDoc;

        public predfinedDialogCaller(string dialogCode, string _strErrorMessage, Form _owner, string _strSessionID, XmlDocument _xmlDoc)
        {
            DIALOG_CODE = dialogCode;
            strErrorMessage = _strErrorMessage;
            owner = _owner;
            strSessionID = _strSessionID;
            xmlDoc = _xmlDoc;
        }

        public string raisePredfineDialog()
        {
            string response = "";
            switch (DIALOG_CODE)
            {
                case "ba-user-password":
                    dlgBAUserPassword actionDialog1 = new dlgBAUserPassword(strErrorMessage);
                    // Invoke blocks until the modal dialog closes, so GetRequestParams is read
                    // only after the user has answered, and the dialog is disposed after that
                    // read.
                    owner.Invoke(raise_dialog, actionDialog1, owner);
                    response = "<root><request id=\"1\" type=\"__user_action\"><session-id>" + strSessionID + "</session-id>"
                               + actionDialog1.GetRequestParams + "</request></root>";
                    actionDialog1.Dispose();
                    break;

                case "uninstall-error":
                    dlgUninstallError actionDialog = new dlgUninstallError(strErrorMessage);
                    owner.Invoke(raise_dialog, actionDialog, owner);
                    response = "<root><request id=\"1\" type=\"__user_action\"><session-id>" + strSessionID + "</session-id>"
                               + actionDialog.GetRequestParams + "</request></root>";
                    actionDialog.Dispose();
                    break;

                case "action-items-fields-grouped":
                // Both codes share the dynamic dialog, which receives the session id and the whole
                // response document.
                case "action-items-fields-specific":
                    dlgActionDynamic dynamicDialog = new dlgActionDynamic(strSessionID, xmlDoc);
                    owner.Invoke(raise_dialog, dynamicDialog, owner);
                    response = "<root><request id=\"1\" type=\"__user_action\"><session-id>" + strSessionID + "</session-id>"
                               + dynamicDialog.ReturnedData + "</request></root>";
                    dynamicDialog.Dispose();
                    break;

                default:
                    response = "error";
                    break;
            }

            return response;
        }

        private static void showDynamicDialog(Form dialog, Form owner)
        {
            // A manual start position lets the Location from Locator.Center take effect, so the
            // dialog is centered over its owner.
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Location = Locator.Center(owner, dialog);
            dialog.ShowDialog(owner);
        }
    }
}
