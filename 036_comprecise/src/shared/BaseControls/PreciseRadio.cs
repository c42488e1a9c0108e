/*
 * Radio button that draws itself from named images and keeps the font set in its constructor.
 * Setting Text resizes the control to fit the measured text. Painting fills the clip area with
 * white, then draws the image chosen from Enabled and Checked. The text is drawn beside the image,
 * in the fore color when enabled or in a shared disabled color otherwise.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace com.precise.shared.BaseControls
{
    public class PreciseRadio : RadioButton
    {
        public const string IMAGE_SELECT_ENABLED = "radio_s";
        public const string IMAGE_SELECT_DISABLED = "radio_s_d";
        public const string IMAGE_CLEAR_ENABLED = "radio";
        public const string IMAGE_CLEAR_DISABLED = "radio_d";
        public string SetupName;

        /// <summary>
        /// Option to override Value in clsUserData According to the checked radio..
        /// </summary>
        public string ValueForChecked = null;
        /// <summary>
        /// Option to override Value in clsUserData According to the checked radio..
        /// </summary>
        public string ValueForClear = null;

        public PreciseRadio()
        {
            base.Font = PreciseLabel.FONT_NORMAL;
        }
        /// <summary>
        /// The setter ignores the assigned value, so the constructor's font stays in place; font
        /// assignments in designer code, such as in the uninstall error dialog, have no effect.
        /// </summary>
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
                // Resizing happens on every Text assignment, which includes translation of the
                // text after the control is created.
                UpdateWidth();
            }
        }
        private void UpdateWidth()
        {


            // A Graphics from a 1x1 bitmap is used only to measure the string in the control's
            // font.
            Graphics g = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
            SizeF sizeF = g.MeasureString(Text, this.Font);
            // Adds 40 pixels to the measured text width to leave room for the image and the gap
            // drawn in OnPaint; for example, text measured at 100.7 gives a width of 140.
            this.Width = 40 + (int)sizeF.Width;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Point ptStart = new Point(0, 0);
            Graphics grfx = pevent.Graphics;

            grfx.PageUnit = GraphicsUnit.Pixel;
            grfx.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // Clear graphics area with white
            grfx.FillRectangle(Brushes.White, pevent.ClipRectangle);

            // Draw radio image
            Bitmap bmp = GetImage();


            Rectangle rec;
            rec = new Rectangle(ptStart, bmp.Size);
            grfx.DrawImage(bmp, rec);

            // Draw text
            Point ptText = new Point(ptStart.X + bmp.Width + 5, ptStart.Y);

            // A disabled control uses PreciseTextBox's disabled text color instead of ForeColor.
            Brush bsh = new SolidBrush((this.Enabled) ? this.ForeColor : PreciseTextBox.COLOR_TEXT_DISABLED);
            grfx.DrawString(Text, Font, bsh, ptText);
        }

        /// <summary>
        /// Maps each of the four Enabled and Checked combinations to an image name; for example,
        /// disabled and checked gives IMAGE_SELECT_DISABLED.
        /// </summary>
        private Bitmap GetImage()
        {
            string imageName;
            if (Enabled)
            {
                if (Checked)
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
                if (Checked)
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
