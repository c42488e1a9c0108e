using System;
using System.Windows.Forms;

using com.precise.shared.BaseControls;

namespace com.precise.applications.leftbar
{
    /// <summary>
    /// Label of one left-bar row. It paints its row panel with the row image and, when the row is
    /// clickable, moves the wizard to the step named by its text on a click of the label or of the
    /// status icon, showing the hover image of indented rows while the mouse is over it.
    /// </summary>
    public class StepLabel : PreciseLabel
    {
        public delegate void DelegateMoveToStep(String resourceTranslated, bool mandatory, bool reloadStep, bool recallByChange);

        private DelegateMoveToStep m_moveToStep;
        private PrecisePanel m_panel;
        private string m_imageName;
        private string m_hoverImageName;
        private ToolTip m_toolTip;

        public StepLabel(DelegateMoveToStep moveToStep, bool isClickable, PrecisePanel panel, string imageName, PrecisePicture statusIcon, string tooltip)
        {
            m_moveToStep = moveToStep;
            m_panel = panel;
            m_imageName = imageName;
            if (imageName == ApplicationsForm.APPLICATION_IMAGE_STEP_BAR_INDENT)
            {
                m_hoverImageName = ApplicationsForm.APPLICATION_IMAGE_STEP_BAR_INDENT_HOVER;
            }
            else if (imageName == ApplicationsForm.APPLICATION_IMAGE_STEP_BAR_INDENT_SMALL)
            {
                m_hoverImageName = ApplicationsForm.APPLICATION_IMAGE_STEP_BAR_INDENT_SMALL_HOVER;
            }
            BackColor = System.Drawing.Color.Transparent;
            m_panel.BackgroundImage = ImageManager.GetImage(imageName);

            if (tooltip != null && tooltip != "")
            {
                m_toolTip = new ToolTip();
                m_toolTip.SetToolTip(this, tooltip);
            }

            if (!isClickable)
            {
                return;
            }
            Cursor = Cursors.Hand;
            Click += new EventHandler(StepLabel_Click);
            MouseEnter += new EventHandler(StepLabel_MouseEnter);
            MouseLeave += new EventHandler(StepLabel_MouseLeave);
            if (statusIcon != null)
            {
                statusIcon.Cursor = Cursors.Hand;
                statusIcon.Click += new EventHandler(StepLabel_Click);
                statusIcon.MouseEnter += new EventHandler(StepLabel_MouseEnter);
                statusIcon.MouseLeave += new EventHandler(StepLabel_MouseLeave);
            }
        }

        private void StepLabel_Click(object sender, EventArgs e)
        {
            m_moveToStep(Text, true, true, false);
        }

        private void StepLabel_MouseEnter(object sender, EventArgs e)
        {
            if (m_hoverImageName != null)
            {
                m_panel.BackgroundImage = ImageManager.GetImage(m_hoverImageName);
            }
        }

        private void StepLabel_MouseLeave(object sender, EventArgs e)
        {
            m_panel.BackgroundImage = ImageManager.GetImage(m_imageName);
        }
    }
}
