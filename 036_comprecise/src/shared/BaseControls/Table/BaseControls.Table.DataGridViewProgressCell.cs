/*
 * Draws a percentage label and a gradient progress bar inside a DataGridView image cell. Paint
 * reads the value, lets the base class draw background and border, and asks the owning table for a
 * colour name for this column and row. That name picks a palette. DrawText then writes the label
 * and returns the width it reserves, and DrawProgressBar fills the rest of the cell. Formatting
 * always yields one shared transparent bitmap, so the base image drawing adds nothing visible.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.precise.shared.BaseControls.Table
{
    //frm status progress
    public class DataGridViewProgressCell : DataGridViewImageCell
    {
        //set Margin for ProgressBar
        const int MARGIN = 4;
        /// <summary>
        /// Paint needs both fields to look up the row colour, so a cell must come from the
        /// two-argument constructor or be cloned from one.
        /// </summary>
        PreciseTable m_table;
        string m_name;

        /// <summary>
        /// One 1x1 bitmap with alpha, shared by every instance of this cell.
        /// </summary>
        static Image emptyImage;
        static DataGridViewProgressCell()
        {
            //transparency of pictures
            emptyImage = new Bitmap(1, 1,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        public DataGridViewProgressCell()
        {
        }

        public override Object Clone()
        {
            // base.Clone copies only the base cell state, so the table and column name are copied
            // by hand; without this, cloned cells would have no table for colour lookup.
            DataGridViewProgressCell cell = (DataGridViewProgressCell)base.Clone();
            cell.m_name = m_name;
            cell.m_table = m_table;
            return cell;
        }

       public DataGridViewProgressCell(PreciseTable Table, string name)
        {
            m_table = Table;
            m_name = name;
            this.ValueType = typeof(int);
        }

       //return value of type must be Image 
       protected override object GetFormattedValue(Object value, 
                    int rowIndex, ref DataGridViewCellStyle cellStyle, 
                    TypeConverter valueTypeConverter, 
                    TypeConverter formattedValueTypeConverter, 
                    DataGridViewDataErrorContexts context)
        {
            // The value is ignored here, so the base class renders a transparent image and the
            // real content comes from Paint.
            return emptyImage;
        }

        protected override void Paint(Graphics Graphics, 
                    Rectangle clipBounds, Rectangle cellBounds,
                    int rowIndex, DataGridViewElementStates cellState,
                    object value, object formattedValue, string errorText,
                    DataGridViewCellStyle cellStyle,
                    DataGridViewAdvancedBorderStyle advancedBorderStyle,
                    DataGridViewPaintParts paintParts)
        {
            int progressVal;
            // A non-null value is cast to string and parsed as an integer; null paints as 0%.
            if (value != null)
                progressVal = Convert.ToInt32((string)value);
            else
                progressVal = 0;

     // The base class's Paint method performs default border and
     // background painting.
     // We do the foreground painting ourselves.  
            // dissables the PaintParts.ContentForeground
            base.Paint(Graphics, clipBounds,
                        cellBounds, rowIndex, cellState, value,
                        formattedValue, errorText, cellStyle,
                        advancedBorderStyle, paintParts & 
                      ~DataGridViewPaintParts.ContentForeground
                        );
     
     // Paint the image in the cell.
            //Get color data background
            string color = m_table.GetProgressColumnColor(m_name, rowIndex);
            Color ColorText, ColorBorder, ColorBlendTop, ColorBlendBottom, ColorBarBack;
            // Only "red", "blue" and "green" are accepted; any other name throws while the cell is
            // painting.
            if (color.Equals("red"))
            {
                ColorText = Color.Black;
                ColorBorder = Color.FromArgb(159, 31, 31);
                ColorBlendTop = Color.FromArgb(255, 114, 114);
                ColorBlendBottom = Color.FromArgb(182, 1, 1);
                ColorBarBack = Color.White;
            }
            else if (color.Equals("blue"))
            {
                ColorText = Color.Black;
                ColorBorder = Color.FromArgb(59, 101, 153);
                ColorBlendTop = Color.FromArgb(154, 197, 234);
                ColorBlendBottom = Color.FromArgb(89, 144, 210);
                ColorBarBack = Color.White;                
            }
            else if (color.Equals("green"))
            {
                ColorText = Color.Black;
                ColorBorder = Color.FromArgb(10, 134, 19);
                ColorBlendTop = Color.FromArgb(170, 255, 114);
                ColorBlendBottom = Color.FromArgb(5, 182, 1);
                ColorBarBack = Color.White;
            }
            else
                throw new Exception("invalid color set (" + color + ")");

     // Progress bar size
     int h = cellBounds.Bottom - cellBounds.Top - 2 * MARGIN;
     // Example: a 100 by 24 cell gives w = 92 and h = 16. With a 30-pixel label, the bar starts 34
     // pixels in and is 62 wide and 17 high, one pixel above the margin.
     int w = cellBounds.Right - cellBounds.Left - 2 * MARGIN;
     //wide portion of the text % should be filled in the call
     int textWidth = DrawText(Graphics, cellStyle.Font, ColorText, progressVal, 
             cellBounds);
     //create Rectangle for ProhressBar 
     Rectangle rectProgressBar = 
         new Rectangle(cellBounds.X + MARGIN + textWidth, cellBounds.Y + MARGIN - 1, 
             w - textWidth, h + 1);            

     // The bottom colour goes in the top-colour parameter and the reverse. Because DrawProgressBar
     // lists them bottom first, the caller's top colour lands at the top edge.
     DrawProgressBar(Graphics, 
                 ColorBorder,
                ColorBarBack,
                ColorBlendBottom,
                ColorBlendTop,
                rectProgressBar, progressVal);
        }

        private void DrawProgressBar(Graphics Graphics, Color ColorBorder, Color ColorBarBack,  
                Color ColorBarBlendTop, Color ColorBarBlendBottom, 
                Rectangle AllRectangle, int progressVal)
        {
            // A cell narrower than its margins and label can leave zero width, so at least one
            // pixel is kept.
            if (AllRectangle.Width == 0)
                AllRectangle.Width = 1;
            //Drawing background for all progress bar
            SolidBrush brushBarBack = new SolidBrush(ColorBarBack);
            // Drawing order matters: background first, then the filled part, then the border last,
            // so the outline is not covered.
            Graphics.FillRectangle(brushBarBack, AllRectangle);
            //Count Witdh
            int dx = AllRectangle.Width * progressVal / 100;
            //out border
            Rectangle BarRectangle = new  Rectangle(AllRectangle.X, AllRectangle.Y, 
                dx, AllRectangle.Height);
            // At 0% dx is 0, so the width is forced to 1 to give the gradient brush a non-empty
            // rectangle.
            if (BarRectangle.Width == 0)
                BarRectangle.Width = 1;
            //using vertical mixing                   
            LinearGradientBrush brushBar = new
                            LinearGradientBrush(BarRectangle,
                             ColorBarBlendTop, ColorBarBlendBottom,
                            LinearGradientMode.Vertical);
            //Color having progress bar
            ColorBlend cb = new ColorBlend();
            // With LinearGradientMode.Vertical, position 0 is the top edge and 1 the bottom edge.
            // This explicit blend replaces the brush's two start colours.
            cb.Colors = new Color[2] { ColorBarBlendBottom, 
                                        ColorBarBlendTop };
            cb.Positions = new float[2] { 0f, 1f };
            brushBar.InterpolationColors = cb;
            Graphics.FillRectangle(brushBar, BarRectangle);
            //ProgressBar Border
            Pen penOutBarBorder = new Pen(ColorBorder);
            Graphics.DrawRectangle(penOutBarBorder, AllRectangle);
        }

        private int DrawText(Graphics Graphics, Font font, Color ColorText, int progressVal,
             Rectangle cellBounds)
        {
            //What width of %
            SizeF sizefTotal = Graphics.MeasureString("000%", font);
            // Measuring "000%" rather than the real text keeps the reserved width fixed, so the
            // bar starts at the same x for 7% and 100%.
            int widthProzent = (int)sizefTotal.Width;
            // The text sits at a fixed 3-pixel top offset, not centred vertically, and is drawn
            // before the bar.
            Graphics.DrawString(progressVal + "%", 
                font, 
                new SolidBrush(ColorText),
                cellBounds.X + MARGIN, 
                cellBounds.Y + 3);                    

            return (int)sizefTotal.Width;
        }
    }
}
