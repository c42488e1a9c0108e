/*
 * Wraps a WebBrowser so that mouse clicks in the shown HTML reach .NET code. Every assigned
 * DocumentText gets a script that calls back through window.external. ObjectForScripting is set to
 * this object, which ComVisible allows, so a right click shows the clipboard copy list and a left
 * click hides it.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace com.precise.shared.BaseControls
{
    [
    PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust"),
    ComVisibleAttribute(true)
    ]
    public class PreciseBrowser : System.Windows.Forms.WebBrowser
    {
        private com.precise.shared.BaseControls.internals.PreciseCopyToClipboard m_copyToClipboard;

        public PreciseBrowser()
        {
            base.IsWebBrowserContextMenuEnabled = false;
            ObjectForScripting = this;
            m_copyToClipboard = new com.precise.shared.BaseControls.internals.PreciseCopyToClipboard();
        }

        /// <summary>
        /// The setter ignores assignments, so the browser's own context menu stays off and does not
        /// compete with the copy list.
        /// </summary>
        public new bool IsWebBrowserContextMenuEnabled
        {
            get
            {
                return base.IsWebBrowserContextMenuEnabled;
            }

            set
            {
                // do nothing
            }
        }

        public new String DocumentText
        {
            get
            {
                return base.DocumentText;
            }

            set
            {
                // Button 2 (right) sends the current selection and the whole body text. Any other
                // button calls LeftClickFromHtml.
                string text = "<HTML><HEAD><script language='javascript'>function click(e){" +
                    "  if (event.button==2) " +
                    "  {     var range = document.selection.createRange();" +
                    "     var selected = range.text;" +
                     "    window.external.RightClickFromHtml(selected, document.body.innerText);" +
 "  } else {" +
        "    window.external.LeftClickFromHtml();" +
 "  }" +
"}" +
"document.onmousedown=click </script></HEAD><BODY>" +
 value + "</BODY></HTML>";

                base.DocumentText = text;
            }
        }

        public void LeftClickFromHtml()
        {
            m_copyToClipboard.HideCopyList();
        }

        public void RightClickFromHtml(string SelectedText, string AllText)
        {
            // The copy list is shown on the parent control.
            m_copyToClipboard.ShowCopyList(this.Parent, SelectedText, AllText);
        }
    }
}
