/*
 * Declares an internal RichTextBox subclass that adds no behavior of its own.
 */
using System.Windows.Forms;



namespace com.precise.shared.BaseControls
{
    class PreciseRichTextBox : RichTextBox
    {
        public PreciseRichTextBox()
        {
        }
    }
}
