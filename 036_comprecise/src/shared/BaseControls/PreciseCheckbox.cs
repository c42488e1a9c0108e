/*
 * Paints a flat checkbox itself instead of calling the base painting. OnPaint fills the clip area
 * white, draws one of four images chosen by GetImage, and draws Text beside it in ForeColor, or in
 * the disabled text color when disabled. Setting Text resizes the control to fit the text. The
 * Font setter discards assignments, so the font stays the one set in the constructor.
 */
namespace com.precise.shared.BaseControls
{
    using System.Drawing;
    using System.Windows.Forms;
    
    public class PreciseCheckbox : CheckBox
    {
        public const string IMAGE_SELECT_ENABLED = "checkbox_select_enable";
        public const string IMAGE_SELECT_DISABLED = "checkbox_select_disable";
        public const string IMAGE_CLEAR_ENABLED = "checkbox_clear_enable";
        public const string IMAGE_CLEAR_DISABLED = "checkbox_clear_disable";

        public string SetupName;

        public PreciseCheckbox()
        {
            this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            base.Font = PreciseLabel.FONT_NORMAL;
        }

        public new Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.UpdateWidth();
            }
        }

        private void UpdateWidth()
        {
            // A throwaway 1x1 bitmap supplies a Graphics object to measure with. For example, text
            // measuring 60.7 px gives Width 40 + 60 = 100, because the cast truncates.
            Graphics graphics = Graphics.FromImage(new Bitmap(1, 1));
            SizeF ef = graphics.MeasureString(this.Text, this.Font);
            base.Width = 40 + ((int)ef.Width);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Point pt = new Point(0, 0);
            Graphics graphics = pevent.Graphics;
            graphics.PageUnit = GraphicsUnit.Pixel;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Only the clip rectangle is filled white. Since base.OnPaint is never called, this
            // fill and the drawing below are all that appears.
            graphics.FillRectangle(Brushes.White, pevent.ClipRectangle);
            Bitmap image = GetImage();
            Rectangle rect = new Rectangle();
            rect = new Rectangle(pt, image.Size);
            graphics.DrawImage(image, rect);
            // The text starts 5 pixels to the right of the image, on the same top line.
            Point point2 = new Point(pt.X + image.Width + 5, pt.Y);
            Color color;
            if (base.Enabled)
            {
                color = this.ForeColor;
            }
            else
            {
                color = PreciseTextBox.COLOR_TEXT_DISABLED;
            }
            Brush brush = new SolidBrush(color);
            graphics.DrawString(this.Text, this.Font, brush, point2);
        }

        private Bitmap GetImage()
        {
            string imageName;
            // Enabled picks the enable or disable image, and Checked picks select or clear. For
            // example, disabled and checked gives IMAGE_SELECT_DISABLED, which is resolved through
            // ImageManager.
            if (base.Enabled)
            {
                if (this.Checked)
                {
                    imageName = IMAGE_SELECT_ENABLED;
                }
                else
                {
                    imageName = IMAGE_CLEAR_ENABLED;
                }
            }
            else
            {
                if (this.Checked)
                {
                    imageName = IMAGE_SELECT_DISABLED;
                }
                else
                {
                    imageName = IMAGE_CLEAR_DISABLED;
                }
            }
            return ImageManager.GetImage(imageName);
        }
    }
}
