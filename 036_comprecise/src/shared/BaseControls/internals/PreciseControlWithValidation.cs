using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.BaseControls;

namespace com.precise.shared.BaseControls.internals
{
    /// <summary>
    /// This class is a utility and not a UI control.
    /// It can be associated to a control (label, combo, ect) and update the control:
    /// 1) Valid state
    /// 2) Error state
    /// </summary>
    public class PreciseControlWithValidation
    {
        /// <summary>
        /// Width freed on the left for an error icon.
        /// </summary>
        private const int ICON_SIZE = 16;
        private Control m_control;
        private Size m_originalSize;
        private Point m_originalLocation;
        private bool m_inErrorMode = false;

        /// <summary>
        /// Public Constructor
        /// </summary>
        /// <param name="control">The UI control to change</param>
        public PreciseControlWithValidation(Control control)
        {
            m_control = control;
        }

        /// <summary>
        /// Adjust the control for an error state
        /// </summary>
        public void UpdateForError()
        {
            lock (this)
            {
                if (m_inErrorMode)
                {
                    return;
                }

                m_originalSize = getControlSize();
                m_originalLocation = m_control.Location;
                // A 200 by 24 control becomes 184 by 24 and moves from X=10 to X=26.
                handleControlSize(new Size(m_originalSize.Width - ICON_SIZE, m_originalSize.Height));
                m_control.Location = new Point(m_originalLocation.X + ICON_SIZE, m_originalLocation.Y);
                m_inErrorMode = true;
            }
        }

        private Size getControlSize()
        {
            if (m_control is PreciseCombo)
            {
                PreciseCombo combo = (PreciseCombo)m_control;
                return combo.Size;
            }
            else if (m_control is PreciseTextBox)
            {
                PreciseTextBox text = (PreciseTextBox)m_control;
                return text.Size;
            }
            return m_control.Size;
        }

        private void handleControlSize(Size size)
        {
            if (m_control is PreciseCombo)
            {
                PreciseCombo combo = (PreciseCombo)m_control;
                combo.Size = size;
            }
            else if (m_control is PreciseTextBox)
            {
                PreciseTextBox text = (PreciseTextBox)m_control;
                text.Size = size;
            }
            else
            {
                m_control.Size = size;
            }
        }

        /// <summary>
        /// Adjust the control for a valid state
        /// </summary>
        public void UpdateForValid() 
        {
            lock (this)
            {
                if (!m_inErrorMode)
                {
                    return;
                }

                m_control.Location = m_originalLocation;
                handleControlSize(m_originalSize);
                m_inErrorMode = false;
            }
        }
    }
}
