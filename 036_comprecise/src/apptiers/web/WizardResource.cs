using System.Drawing;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.web
{
    /// <summary>
    /// Images of the web wizard's SSL grid cells: a ticked box for a set value, a clear one
    /// otherwise, taken from the shared image set.
    /// </summary>
    internal class WizardResource
    {
        internal static Bitmap ok
        {
            get { return ImageManager.GetImage("checkbox_select_enable"); }
        }

        internal static Bitmap empty
        {
            get { return ImageManager.GetImage("checkbox_clear_enable"); }
        }
    }
}
