/*
 * A one-pixel-wide separator whose layout comes entirely from its designer part.
 */
namespace com.precise.shared.I3Seperator
{
    public partial class HorSep : com.precise.shared.BaseControls.PreciseUserControl
    {
        public HorSep()
        {
            InitializeComponent();
        }
    }
}
