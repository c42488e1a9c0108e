/*
 * Filters Windows Forms messages so one shared instance can raise OnMouseUp on every left-button
 * release. The instance is created lazily by getInstance. Messages reach PreFilterMessage only
 * once the instance is added to the application's message filters. Left-button presses are
 * recognized but trigger nothing.
 */
using System.Windows.Forms;

namespace com.precise.applications.draw
{
    public class GlobalMouseHandler : IMessageFilter
    {
        public delegate void MouseDownEventDelegate();

        public delegate void MouseUpEventDelegate();

        public event MouseUpEventDelegate OnMouseUp;

        private static GlobalMouseHandler m_instance = null;

        /// <summary>
        /// Get a global mouse handler.
        /// </summary>
        public static GlobalMouseHandler getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GlobalMouseHandler();
            }

            return m_instance;
        }

        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN)
            {

            }
            else if (m.Msg == WM_LBUTTONUP)
            {
                if (this.OnMouseUp != null)
                {
                    this.OnMouseUp();
                }
            }

            // Returning false leaves every message unconsumed, so controls still get their own
            // clicks.
            return false;
        }
    }
}
