/*
 * A small popup list that offers to copy either the selected text or all the text of an owner
 * control to the clipboard. ShowCopyList stores both texts and fills the list. It adds the
 * copy-selected option only when selected text is non-empty, and always adds the copy-all option.
 * It then places itself at the cursor inside the owner and sizes itself to fit. A click copies the
 * matching text, and HideCopyList takes the popup off the owner. ShowCopyList must run before any
 * click, since it sets the owner and both texts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.BaseControls;
using com.precise.shared.Shared;
using com.precise.shared.resource;

namespace com.precise.shared.BaseControls.internals
{
    /// <summary>
    /// Used for the copy to clipboard context menu.
    /// </summary>
    public class PreciseCopyToClipboard : PreciseListBox
    {
        /// <summary>
        /// Every line in the copy list needs to be prefixed by this string to be shown in an HTML window.
        /// </summary>
        public const string HTML_PREFIX = "<HTML><HEAD><script language='javascript'>function click(e){  if (event.button==2)   {     var range = document.selection.createRange();     var selected = range.text;    window.external.RightClickFromHtml(selected, document.body.innerText);  } else {    window.external.LeftClickFromHtml();  }}document.onmousedown=click </script></HEAD><BODY>";

        /// <summary>
        /// The control the popup was last added to; HideCopyList removes it from there.
        /// </summary>
        private Control m_owner;
        /// <summary>
        /// Localized option captions loaded in the constructor; the click handler tells the options
        /// apart by comparing the clicked item with the copy-selected caption.
        /// </summary>
        private string m_copyListOptionSelected;
        private string m_copyListOptionAll;
        private string m_copyListTextAll;
        private string m_copyListTextSelected;

        /// <summary>
        /// Background uses the table header color, the highlighted text is white and the hover
        /// color is blue; the popup starts hidden and appears only through ShowCopyList.
        /// </summary>
        public PreciseCopyToClipboard()
            : base(PreciseTable.COLOR_HEADER_BACK, Color.White, Color.Blue)
        {
            m_copyListOptionAll = clsResource.GetRes("UPDATE_10080");
            m_copyListOptionSelected = clsResource.GetRes("UPDATE_10081");
            Visible = false;
            this.MouseClick += new MouseEventHandler(PreciseCopyToClipboard_MouseClick);
        }

        void PreciseCopyToClipboard_MouseClick(object sender, MouseEventArgs e)
        {
            // A click with no selected item does nothing.
            if (SelectedIndex < 0)
            {
                return;
            }

            string textUse;
            string item = (string)Items[SelectedIndex];
            // Any item other than the copy-selected caption copies all of the text.
            if (item.Equals(m_copyListOptionSelected))
            {
                textUse = m_copyListTextSelected;
            }
            else
            {
                textUse = m_copyListTextAll;
            }

            // The true argument keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(textUse, true);
            HideCopyList();
        }

        public void HideCopyList()
        {
            if (m_owner != null)
            {
                m_owner.Controls.Remove(this);
            }

            Visible = false;
        }

        public void ShowCopyList(Control owner, string SelectedText, string AllText)
        {
            m_owner = owner;
            m_copyListTextAll = AllText;
            m_copyListTextSelected = SelectedText;
            Items.Clear();
            string longestItem = "";
            // With no selected text, the list holds only the copy-all option.
            if (!new EnhancedString(SelectedText).IsEmptyOrNull())
            {
                Items.Add(m_copyListOptionSelected);
                longestItem = m_copyListOptionSelected;
            }

            Items.Add(m_copyListOptionAll);
            if (longestItem.Length < m_copyListOptionAll.Length)
            {
                longestItem = m_copyListOptionAll;
            }

            // Position the context list.
            Point location = MousePosition;
            // MousePosition is in screen coordinates; it is converted to the owner's client
            // coordinates because the popup becomes a child of the owner.
            location = m_owner.PointToClient(location);
            Location = new Point(location.X, location.Y);

            m_owner.Controls.Add(this);
            // The size is estimated at 9 pixels per character of the longest caption and 20 pixels
            // per row; a 20-character caption with two options gives 180 by 40.
            Width = 9 * longestItem.Length;
            Height = 20 * Items.Count;
            Visible = true;

            // Puts the popup above the owner's other child controls.
            BringToFront();
        }
    }
}
