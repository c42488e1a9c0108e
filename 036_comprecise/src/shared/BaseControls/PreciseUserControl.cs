using System.Windows.Forms;

namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// Common base of the installer's user controls: wizard steps, summaries, progress notifiers
    /// and the PreciseStep pages of the main forms.
    /// </summary>
    public class PreciseUserControl : UserControl
    {
    }
}
