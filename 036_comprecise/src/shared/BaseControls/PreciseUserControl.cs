using System.Windows.Forms;

namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// Common base of the installer's user controls: wizard steps, summaries, progress notifiers
    /// and the PreciseStep pages of the main forms.
    /// </summary>
    public class PreciseUserControl : UserControl
    {
        /// <summary>
        /// Hides the inherited AutoScaleMode, as PreciseForm does: the steps keep the pixel layout of their forms.
        /// </summary>
        public new AutoScaleMode AutoScaleMode
        {
            get { return AutoScaleMode.None; }
            set { }
        }
    }
}
