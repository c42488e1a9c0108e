/*
 * A progress bar that adds nothing to the DevExpress ProgressBarControl it derives from.
 */
using DevExpress.XtraEditors;

namespace APMControls
{
    public class ProgressBar : ProgressBarControl
    {
        public ProgressBar()
        {
        }
    }
}
