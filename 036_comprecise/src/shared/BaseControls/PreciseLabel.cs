/*
 * Draws a text label onto a panel, with its font and colour picked from a fixed set of styles.
 * Setting FontType calls UpdateFontByType, which fills the m_font and m_color fields that OnPaint
 * later reads. Setting Text stores the string, flags a re-measure and invalidates. The next
 * OnPaint then runs CalculateSize, which resizes the control only when this class's own AutoSize
 * flag is on. OnPaint then draws an optional dotted focus border and passes the text to the
 * overridable DrawLabelText, using the disabled text colour when EnableChangeColor is set and the
 * control is disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;

namespace com.precise.shared.BaseControls
{
    public class PreciseLabel : PrecisePanel
    {
        /// <summary>
        /// Style presets; UpdateFontByType has a case for every value, and each case sets both a
        /// font and a colour.
        /// </summary>
        public enum LabelType
        {
            TITLE_HUGE,
            TITLE_HUGE_APPLICATION,
            TITLE_SMALL,
            TITLE_SMALLER,
            TITLE_SMALL_INVERSE,
            EXPLANATION_APPLICATION,
            EXPLANATION_SMALL_APPLICATION,
            BIG_BOLD_APPLICATION,
            BIG_BOLD,
            BOLD,
            STEP_GRAY,
            SMALL_BLUE,
            STANDARD_BLACK,
            SMALLER_BLUE,
            BOLD_SMALL,
            NORMAL_GRAY,
            NORMAL_SMALL_GRAY,
            ITALIC_SMALL
        }

        /// <summary>
        /// These fonts are static, so one instance serves every label of a given style; because of
        /// GraphicsUnit.Pixel, the sizes are in pixels rather than points.
        /// </summary>
        private static Font FONT_BOLD_HUGE      = new Font("Arial", 20, FontStyle.Bold, GraphicsUnit.Pixel);
        private static Font FONT_BOLD_BIG       = new Font("Arial", 14, FontStyle.Bold, GraphicsUnit.Pixel);
        private static Font FONT_BOLD_SMALL     = new Font("Arial", 12, FontStyle.Bold, GraphicsUnit.Pixel);
        private static Font FONT_BOLD_SMALLER   = new Font("Arial", 11, FontStyle.Bold, GraphicsUnit.Pixel);

        private static Font FONT_NORMAL_BIG     = new Font("Arial", 13, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// Public, so other controls can draw with the same fonts as these labels.
        /// </summary>
        public static Font FONT_NORMAL          = new Font("Arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font FONT_NORMAL_SMALL    = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font FONT_ITALIC_SMALL    = new Font("Arial", 11, FontStyle.Italic, GraphicsUnit.Pixel);

        private static Color COLOR_BLUE         = Color.FromArgb(78, 105, 152);
        private static Color COLOR_BLACK        = Color.FromArgb(0, 0, 0);
    
        /// <summary>
        /// Current style; UpdateFontByType reads it to set m_font and m_color.
        /// </summary>
        private LabelType m_type;

        /// <summary>
        /// Backing value for the AutoSize override; only CalculateSize reads it, and the base panel
        /// never sees it.
        /// </summary>
        private bool m_autoSize;
       
        /// <summary>
        /// Set by the Text setter and cleared only after CalculateSize has resized the control.
        /// While AutoSize is off it stays set, so every paint calls CalculateSize, which returns at
        /// once.
        /// </summary>
        private bool m_calculateRequired;

        private String m_text;

        private Font m_font;

        private Color m_color;

        private bool m_showFocus = false;

        private bool m_changeColorEnable = false;

        /// <summary>
        /// Public field read by OnPaint: the dotted focus border is drawn only when this is true
        /// and the control has focus.
        /// </summary>
        public bool m_drawFocus = false;

        /// <summary>
        /// Starts in the STANDARD_BLACK style with empty text; base.AutoSize is set false so the
        /// panel does not size itself, and sizing comes only from CalculateSize.
        /// </summary>
        public PreciseLabel()
        {
            FontType            = LabelType.STANDARD_BLACK;
            UpdateFontByType();

            m_text				= "";
            m_calculateRequired = false;
            m_autoSize			= false;
            base.AutoSize		= false;

            // Repaints on focus changes so that the dotted border from OnPaint appears or
            // disappears; with TabStop false, the Tab key does not reach the control.
            this.GotFocus += PreciseLabel_GotFocus;
            this.LostFocus += PreciseLabel_LostFocus;
            this.TabStop = false;
        }

        private void PreciseLabel_LostFocus(object sender, EventArgs e)
        {
            Refresh();
        }

        private void PreciseLabel_GotFocus(object sender, EventArgs e)
        {
            Refresh();
        }

        public bool ShowFocus
        {
            get { return m_showFocus; }
            set { m_showFocus = value; }
        }

        /// <summary>
        /// Overrides the base property without forwarding to it; turning it on causes no resize
        /// until the next paint that finds a re-measure pending.
        /// </summary>
        public override bool AutoSize
        {
            get
            {
                return m_autoSize;
            }
            set
            {
                m_autoSize = value;
            }
        }

        [
         Browsable(true),
         Category("Appearance"),
         Description("Gets/Sets the label text"),
         EditorBrowsable(EditorBrowsableState.Always),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
        ]
        public override string Text
        {
            get
            {
                return m_text;
            }

            set
            {
                // Measuring is deferred: the flag makes the next OnPaint call CalculateSize before
                // it draws.
                m_text = value;
                m_calculateRequired = true;
                Invalidate();
            }
        }

        [Browsable(true), Category("Appearance"), Description("Change color in enable/disable"), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Boolean EnableChangeColor
        {
            get
            {
                return m_changeColorEnable;
            }

            set
            {
                // When true, OnPaint draws with PreciseTextBox's disabled text colour while the
                // control is disabled.
                m_changeColorEnable = value;
            }
        }

        /// <summary>
        /// Resizes the control to fit m_text in m_font, and only when AutoSize is on and a
        /// re-measure is pending. Width gets 5% extra and is truncated: a measured width of 100.4
        /// gives 105, and a height of 15.8 gives 15.
        /// </summary>
        private void CalculateSize()
        {
            if (!m_autoSize)
                return;

            if (!m_calculateRequired)
                return;
                       
            Graphics g = CreateGraphics();

            // Uses the same rendering hint as OnPaint, so the measurement matches how the text is
            // drawn.
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            SizeF size				= g.MeasureString(m_text, m_font);

            Width					= (int)(size.Width * 1.05);
            Height					= (int)size.Height;

            // This is the only place the flag is cleared, so another resize happens only after
            // Text is set again.
            m_calculateRequired     = false;
        }

        
        /// <summary>
        /// Changing the style replaces the font and colour together, but it neither invalidates nor
        /// flags a re-measure. The new look shows on the next paint, and the size changes only
        /// after Text is set again.
        /// </summary>
        public LabelType FontType
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                UpdateFontByType();
            }
        }


        /// <summary>
        /// Order matters: sizing runs before the rectangle is built, so the text is laid out in the
        /// updated Width and Height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_calculateRequired)
            {
                CalculateSize();
            }

            Graphics g = e.Graphics;

            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);

            if (this.Focused && m_drawFocus)
            {
                
                using (Pen borderDash = new Pen(Color.FromArgb(27, 49, 84), 1))
                {
                    borderDash.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    // Width - 1 and Height - 1 keep the right and bottom edges of the one-pixel
                    // border inside the client area.
                    e.Graphics.DrawRectangle(borderDash, 0, 0, this.Width - 1, this.Height - 1);
                }
            }

            // The style colour is the default; the disabled colour replaces it only when
            // EnableChangeColor is on and Enabled is false.
            Color useColor = m_color;
            if (m_changeColorEnable)
            {
                if (!Enabled)
                {
                    useColor = PreciseTextBox.COLOR_TEXT_DISABLED;
                }
            }

            DrawLabelText(g, m_text, m_font, useColor, rectangle);
            
        }

        /// <summary>
        /// Overridable drawing step; DrawString into the full client rectangle wraps text at its
        /// width and clips whatever falls outside it.
        /// </summary>
        protected virtual void DrawLabelText(Graphics graphics, String text, Font font, Color useColor, Rectangle rectangle)
        {
            using (SolidBrush brush = new SolidBrush(useColor)) graphics.DrawString(text, font, brush, rectangle);
        }

        /// <summary>
        /// Sets both m_font and m_color from m_type. BOLD_SMALL, SMALL_BLUE, STEP_GRAY,
        /// EXPLANATION_SMALL_APPLICATION and NORMAL_SMALL_GRAY all use FONT_NORMAL_SMALL and differ
        /// only in colour; SMALL_BLUE and EXPLANATION_SMALL_APPLICATION also get the same RGB
        /// values. A value outside the switch leaves both fields unchanged.
        /// </summary>
        private void UpdateFontByType()
        {
            switch (m_type)
            {
                case LabelType.STANDARD_BLACK:
                    {
                        m_font = FONT_NORMAL;
                        m_color = COLOR_BLACK;                    
                    }
                    break;

                case LabelType.BOLD_SMALL:
                    {
                        m_font = FONT_NORMAL_SMALL;
                        m_color = COLOR_BLACK;
                    }
                    break;

                case LabelType.BOLD:
                    {
                        m_font = FONT_BOLD_SMALL;
                        m_color = COLOR_BLACK;                    
                    }
                    break;

                case LabelType.TITLE_HUGE:
                    {
                        m_font  = FONT_BOLD_HUGE;
                        m_color = COLOR_BLUE;
                    }
                    break;

                case LabelType.SMALL_BLUE:
                    {
                        m_font = FONT_NORMAL_SMALL;
                        m_color = COLOR_BLUE;
                    }
                    break;

                case LabelType.SMALLER_BLUE:
                    {
                        m_font = FONT_BOLD_SMALLER;
                        m_color = COLOR_BLUE;
                    }
                    break;

                case LabelType.TITLE_HUGE_APPLICATION:
                    {
                        m_font  = FONT_BOLD_HUGE;
                        m_color = Color.FromArgb(116, 116, 116);
                    }
                    break;

                case LabelType.BIG_BOLD_APPLICATION:
                    {
                        m_font  = FONT_BOLD_BIG;
                        m_color = Color.FromArgb(21, 47, 103);
                    }
                    break;

                case LabelType.EXPLANATION_APPLICATION:
                    {
                        m_font = FONT_NORMAL_BIG;
                        m_color = Color.FromArgb(66, 66, 66);
                    }
                    break;

                case LabelType.EXPLANATION_SMALL_APPLICATION:
                    {
                        m_font = FONT_NORMAL_SMALL;
                        m_color = Color.FromArgb(78, 105, 152);
                    }
                    break;

                case LabelType.BIG_BOLD:
                    {
                        m_font = FONT_BOLD_SMALLER;
                        m_color = Color.FromArgb(43, 69, 121);
                    }
                    break;

                case LabelType.STEP_GRAY:
                    {
                        m_font = FONT_NORMAL_SMALL;
                        m_color = Color.FromArgb(43, 69, 121);
                    }
                    break;

                case LabelType.TITLE_SMALL:
                    {
                        m_font = FONT_BOLD_SMALL;
                        m_color = Color.FromArgb(78, 107, 152);
                    }
                    break;

                case LabelType.TITLE_SMALLER:
                    {
                        m_font = FONT_BOLD_SMALLER;
                        m_color = Color.FromArgb(78, 107, 152);
                    }
                    break;

                case LabelType.TITLE_SMALL_INVERSE:
                    {
                        m_font = FONT_BOLD_SMALL;
                        m_color = Color.FromArgb(59, 101, 153);
                    }
                    break;

                case LabelType.NORMAL_GRAY:
                    {
                        m_font = FONT_NORMAL;
                        m_color = Color.FromArgb(109, 109, 109);
                    }
                    break;

                case LabelType.NORMAL_SMALL_GRAY:
                    {
                        m_font = FONT_NORMAL_SMALL;
                        m_color = Color.FromArgb(137, 155, 188);
                    }
                    break;

                case LabelType.ITALIC_SMALL:
                    {
                        m_font = FONT_ITALIC_SMALL;
                        m_color = Color.FromArgb(128, 128, 128);
                    }
                    break;
            }
            
        }
    }
}
