using System.Windows.Forms;
using com.precise.shared.utils;

namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// Common base of the installer's forms. It hands its command keys to the ProcessCmdKeyEvent
    /// subscribers first, and locks or unlocks its controls while the server is working.
    /// </summary>
    public class PreciseForm : Form
    {
        public const string IMAGE_LEFT_BAR = "application_left";

        public delegate bool ProcessCmdKeyDelegate(Keys keyData);

        /// <summary>
        /// Raised for each command key; a subscriber returns true when it handled the key.
        /// </summary>
        public event ProcessCmdKeyDelegate ProcessCmdKeyEvent;

        public PreciseForm()
        {
        }

        /// <summary>
        /// Hides the inherited AutoScaleMode, as PrecisePanel does: the forms keep their designed pixel sizes, which
        /// their steps are laid out for (Mono measures the substitute of Arial smaller and would shrink them).
        /// </summary>
        public new AutoScaleMode AutoScaleMode
        {
            get { return AutoScaleMode.None; }
            set { }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ProcessCmdKeyEvent != null)
            {
                foreach (ProcessCmdKeyDelegate handler in ProcessCmdKeyEvent.GetInvocationList())
                {
                    if (handler(keyData))
                    {
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Disabling the fields shows the wait cursor until they are enabled again.
        /// </summary>
        public void EnableFields(bool enable)
        {
            foreach (Control control in Controls)
            {
                control.Enabled = enable;
            }
            setWaitCursor(!enable);
        }

        protected void setWaitCursor(bool wait)
        {
            if (wait)
            {
                Cursor = clsUtils.getWaitCursor();
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
