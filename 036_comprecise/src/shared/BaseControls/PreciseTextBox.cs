/*
 * Wraps a borderless WinForms TextBox inside a PrecisePanel, which draws the border, and fixes the
 * control's height at 18 pixels. The inner box's key, focus and text events are re-raised as the
 * wrapper's own events, so callers subscribe to the wrapper and not to the inner box. Input can be
 * filtered one keystroke at a time: every KeyPress builds the text that would result from the key
 * and rejects the key when an optional regex mask does not match that text. Enabled is mapped onto
 * ReadOnly so that disabled text stays visible, and colors follow ReadOnly. An optional italic
 * placeholder label covers the box while it is enabled and empty, and Return and Escape can be
 * redirected to SpecialKeyEvent.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.precise.shared.BaseControls.internals;
using com.precise.shared.resource;
using System.Drawing;

namespace com.precise.shared.BaseControls
{
    public class PreciseTextBox : PrecisePanel, InterfacePreciseControlWithValidation
    {
        /// <summary>
        /// Border and background colors that SetColors applies for the editable and read-only
        /// states.
        /// </summary>
        private static Color COLOR_BORDER_ENABLED = Color.FromArgb(190, 202, 229);
        private static Color COLOR_BACK_ENABLED = Color.White;

        private static Color COLOR_BORDER_DISABLED = Color.FromArgb(200, 200, 200);
        private static Color COLOR_BACK_DISABLED = Color.FromArgb(244, 244, 244);

        public static Color COLOR_TEXT_ENABLED = Color.Black;
        public static Color COLOR_TEXT_DISABLED = Color.FromArgb(0xE2, 0xE2, 0xE2);

        /// <summary>
        /// Gray that SetColors applies to the inner box's text while it is read-only.
        /// </summary>
        public static Color COLOR_TEXT_DISABLED_TEXTBOX = Color.FromArgb(0x6D, 0x6D, 0x6D);

        public static Font FONT = PreciseLabel.FONT_NORMAL;

        /// <summary>
        /// Fixed control height: the Height setter ignores its value, and OnSizeChanged forces the
        /// base height back to this.
        /// </summary>
        private const int HEIGHT = 18;

        /// <summary>
        /// Control characters that KeyPress reports for Ctrl+C (3) and Ctrl+V (22); IsAllowedByMask
        /// gives them special handling.
        /// </summary>
        private const int KEY_COPY = 3;
        private const int KEY_PASTE = 22;

        private const int PADDING_TEXT = 5;

        /// <summary>
        /// The mask is tested against partial input, so every part is optional; "", "12." and
        /// "123456.78" match, while "1234567" and "1.234" do not.
        /// </summary>
        public const string REGEX_REAL_6POINT2_DIGITS = @"^(\d{0,6}(\.\d{0,2})?)$";
        /// <summary>
        /// Accepts 100 with up to two zero decimals, or up to two digits with up to two decimals:
        /// "99.99" and "100.00" match, "100.5" and "101" do not.
        /// </summary>
        public const string REGEX_REAL_PERCENT_POINT2_DIGITS = @"^(100(\.0{0,2})?|\d{0,2}(\.\d{0,2})?)$";
        public const string REGEX_FILE = @"^[A-Za-z0-9_\-\.\%\\]+$";

        /// <summary>
        /// The + after the first class requires at least two characters in total, so "a" fails and
        /// "ab" matches.
        /// </summary>
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_DOLLAR_POUND = @"^[A-Za-z][A-Za-z0-9$#_]+$";  // // MUST START WITH A LETTER FOLLOWED BY LETTER/NUMBER/DOLLAR/#//_
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_DOLLAR_POUND_DOT = @"^[A-Za-z0-9][A-Za-z0-9$#_.]+$";  // // MUST START WITH A LETTER OR NUMBER followed by LETTER/NUMBER/DOLLAR/#//_/.
        /// <summary>
        /// One to 30 characters: a leading letter, then at most 29 letters, digits, $, # or _.
        /// </summary>
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_DOLLAR_POUND_30 = @"^[A-Za-z][A-Za-z0-9$#_]{0,29}$";
        /// <summary>
        /// One to 19 characters: a leading letter or digit, then at most 18 letters, digits, $, #
        /// or _.
        /// </summary>
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_DOLLAR_19 = @"^[A-Za-z0-9][A-Za-z0-9$#_]{0,18}$";
        /// <summary>
        /// The empty string matches; a 41st character makes the match fail.
        /// </summary>
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_MINUS_SPACE_40 = @"^[A-Za-z0-9_\- ]{0,40}$";

        public const string REGEX_ALPHANUMERIC_UNDERSCORE_MINUS_SPACE_50 = @"^[A-Za-z0-9_\- ]{0,50}$";

        public const string REGEX_ALPHANUMERIC_UNDERSCORE_MINUS_SPACE_200 = @"^[A-Za-z0-9_\- ]{0,200}$";

        public const string REGEX_SERVER_NAME = @"^[A-Za-z0-9_\-\.]+$";
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_MINUS_30 = @"^[A-Za-z0-9_-]{0,30}$";
        public const string REGEX_ALPHANUMERIC_UNDERSCORE_MINUS_DOT = @"^[A-Za-z0-9_\-\.]+$";  
        
        /// <summary>
        /// . does not match a newline, so these patterns accept any characters except newlines, up
        /// to the given count.
        /// </summary>
        public const string REGEX_LENGTH_100 = @"^.{0,100}$";
        public const string REGEX_LENGTH_1024 = @"^.{0,1024}$";

        /// <summary>
        /// Zero to two or three digits; the empty string matches.
        /// </summary>
        public const string REGEX_NUMBER_2_DIGITS = @"^[0-9]{0,2}$";
        public const string REGEX_NUMBER_3_DIGITS = @"^[0-9]{0,3}$";
        public const string REGEX_NUMBER = @"^[0-9]+$";
        /// <summary>
        /// Anchors apply to the whole group, so only a single digit 3-9 or a multi-digit number
        /// without a leading zero matches.
        /// </summary>
        public const string REGEX_NUMBER_3_OR_BIG = @"^([3-9]|[1-9][0-9]+)$";
        /// <summary>
        /// Accepts 1 to 65535 with no leading zero, with each alternative covering one range, for
        /// example 6[0-4]\d{3} for 60000–64999; "0", "0123" and "65536" fail.
        /// </summary>
        public const string REGEX_PORT = @"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$";
        public const string REGEX_IP = @"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";
        
        /// <summary>
        /// One or more letters, digits, $, #, -, _ or .; BaseStepOsAuthentication uses it as the
        /// mask for its user box.
        /// </summary>
        public const string REGEX_USER = @"^[A-Za-z0-9$#\-_.]+$"; 
        
        /// <summary>
        /// isEnter is true for Return and false for Escape; ProcessCmdKey raises the event.
        /// </summary>
        public delegate void SpecialKeyDelegate(bool isEnter);
        public event SpecialKeyDelegate SpecialKeyEvent;

        /// <summary>
        /// Created for this box in the constructor and handed out by getValidationHandler.
        /// </summary>
        private PreciseControlWithValidation m_validationControl;
        
        private TextBox m_textbox;

        /// <summary>
        /// Public name tag set by owners, for example "os-user" in BaseStepOsAuthentication; this
        /// class never reads it.
        /// </summary>
        public string SetupName;

        /// <summary>
        /// IsAllowedByMask sets this on every key press, before any filtering and even when no mask
        /// is set.
        /// </summary>
        public char LastChar;

        public bool IsPassword = false;

        /// <summary>
        /// While null, IsAllowedByMask lets every key through.
        /// </summary>
        private Regex m_mask = null;

        /// <summary>
        /// Set only by SetIp and reported by IsIp.
        /// </summary>
        private bool m_isIp = false;
        /// <summary>
        /// Created lazily by SetEmptyTextLabel; while it is null, HandleEmptyTextLabel does
        /// nothing.
        /// </summary>
        private PreciseLabel m_emptyText;

        public PreciseTextBox()
        {
            m_textbox = new TextBox();
            this.Controls.Add(m_textbox);

            // The (5,2) offset keeps the text clear of the border that the panel draws.
            m_textbox.Location = new Point(5,2);

            m_textbox.Font = PreciseTextBox.FONT;

            m_textbox.BorderStyle = BorderStyle.None;

            // Assigns base.Height because the new Height setter on this class discards its value.
            base.Height = HEIGHT;

            this.EnabledChanged += new EventHandler(PreciseTextBox_EnabledChanged);

            m_validationControl = new PreciseControlWithValidation(this);

            m_textbox.KeyPress += new KeyPressEventHandler(PreciseTextBox_KeyPress);
            m_textbox.TextChanged += new EventHandler(m_textbox_TextChanged);

            m_textbox.KeyPress += new KeyPressEventHandler(m_textbox_KeyPress);
            m_textbox.KeyDown += new KeyEventHandler(m_textbox_KeyDown);
            m_textbox.KeyUp += new KeyEventHandler(m_textbox_KeyUp);

           m_textbox.TabStop = true;

            m_textbox.GotFocus += new EventHandler(m_textbox_GotFocus);
            m_textbox.LostFocus += new EventHandler(m_textbox_LostFocus);
            m_textbox.MouseDown += new MouseEventHandler(m_textbox_MouseDown);

            // ReadOnly starts out false, so this applies the enabled colors.
            DrawBorder = true;
            SetColors();
        }

                                          

        /// <summary>
        /// Mono's X11 driver takes a click for a double click when the click before, on another box, was at the same
        /// spot inside it; its text box focuses itself only on a single click, so the click focuses it here.
        /// </summary>
        void m_textbox_MouseDown(object sender, MouseEventArgs e)
        {
            if (!m_textbox.Focused)
            {
                m_textbox.Focus();
            }
        }

        /// <summary>
        /// Clears DoGotFocus and repaints so the panel drops its focus look, then raises the
        /// wrapper's own LostFocus.
        /// </summary>
        void m_textbox_LostFocus(object sender, EventArgs e)
        {
            DoGotFocus = false;
            Refresh();
            OnLostFocus(e);
        }

        /// <summary>
        /// Sets DoGotFocus and repaints before raising the wrapper's GotFocus, mirroring the
        /// handler above.
        /// </summary>
        void m_textbox_GotFocus(object sender, EventArgs e)
        {
            DoGotFocus = true;
            Refresh();
            OnGotFocus(e);
        }


        /// <summary>
        /// Key handlers only re-raise the inner box's events as the wrapper's events.
        /// </summary>
        void m_textbox_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        void m_textbox_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        void m_textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        void m_textbox_TextChanged(object sender, EventArgs e)
        {


            // Updates the placeholder first, so TextChanged listeners see its visibility already
            // matching the new text.
            HandleEmptyTextLabel();
           
            
            
            OnTextChanged(e);
        }

        public void SetEmptyTextLabelDefault()
        {
            // Uses the text stored under resource key 3203 as the placeholder.
            string defaultMessage = clsResource.GetRes("3203");
            SetEmptyTextLabel(defaultMessage);
        }

        /// <summary>
        /// The label is created only once, but each call re-applies its text and its position. Its
        /// size is taken from the inner box at the time of the call, and OnSizeChanged does not
        /// update it.
        /// </summary>
        public void SetEmptyTextLabel(string value)
        {
            if (m_emptyText == null)
            {
                m_emptyText = new PreciseLabel();
                m_emptyText.FontType = PreciseLabel.LabelType.ITALIC_SMALL;
                m_emptyText.Click += new EventHandler(m_emptyText_Click);
            }
            this.Controls.Add(m_emptyText);

            int extraLeft = 5;
            // Sits 5 pixels right of the inner box: with the box at (5,2), the label goes to
            // (10,2) and is 5 pixels narrower.
            m_emptyText.Location = new Point(m_textbox.Location.X+extraLeft, m_textbox.Location.Y);
            m_emptyText.Size = new Size(m_textbox.Width - extraLeft, m_textbox.Height);

            // Brought to the front so it paints over the inner box.
            m_emptyText.BringToFront();

            m_emptyText.Text = value;

            HandleEmptyTextLabel();
        }

        /// <summary>
        /// A click lands on the label, not on the box, so the label hides itself;
        /// HandleEmptyTextLabel shows it again on the next text or enabled change while the text is
        /// empty.
        /// </summary>
        void m_emptyText_Click(object sender, EventArgs e)
        {
            m_emptyText.Visible = false;
        }

        

        private void HandleEmptyTextLabel()
        {
            if (m_emptyText == null)
            {
                return;
            }
            
            // Enabled here is this class's property, so a disabled ancestor also hides the
            // placeholder.
            if (Enabled && Text.Length == 0)
            {
                m_emptyText.Visible = true;
            }
            else
            {
                m_emptyText.Visible = false;
            }
        }

        /// <summary>
        /// The getter always returns 18.
        /// </summary>
        public new int Height
        {
            get
            {
                return HEIGHT;
            }
            set
            {

            }
        }

        /// <summary>
        /// Only the width is applied: assigning Size(325, 40) gives a 325 × 18 control.
        /// </summary>
        public new Size Size
        {
            get
            {
                return new Size(Width, HEIGHT);
            }
            set
            {
                Width = value.Width;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The inner width loses 12 pixels, 2 for the border and 10 for padding: a width of 325
            // gives an inner width of 313.
            m_textbox.Width = Width - 2 - 10; // border size
            m_textbox.Height = HEIGHT;
            base.Height = HEIGHT;
            m_textbox.Invalidate();
            Invalidate();
        }

        /// <summary>
        /// m_internalCall stops the Enabled setter and the EnabledChanged handler from re-entering
        /// each other; m_enabled holds the state the caller asked for.
        /// </summary>
        bool m_internalCall = false;
        bool m_enabled = true;
        public new bool Enabled
        {
            get
            {
                // True only when this control and every ancestor are enabled.
                return (m_enabled && ParentsEnabled());
            }
            set
            {
                m_enabled = value;
                // Disabling is done through ReadOnly, so the inner box itself is never disabled.
                m_textbox.Enabled = true; // don't set the text box to disabled because we won't be able to see the text
                m_textbox.ReadOnly = !m_enabled;
                

                if (!m_internalCall)
                {
                    // base.Enabled is only ever set to true here, so the panel stays enabled after
                    // Enabled is set to false.
                    if (m_enabled)
                    {
                        base.Enabled = true;
                    }

                    // Raises EnabledChanged for outside listeners; with the flag set, this class's
                    // own handler returns at once.
                    m_internalCall = true;
                    base.OnEnabledChanged(EventArgs.Empty);
                    m_internalCall = false;

                }
                SetColors();
            }
        }

        private bool ParentsEnabled()
        {
            // Walks up the chain of parents; a control with no parent counts as enabled.
            Control parent = Parent;

            while (parent != null)
            {
                if (!parent.Enabled)
                {
                    return false;
                }
                parent = parent.Parent;
            }

            return true;
        }

        /// <summary>
        /// When the framework reports an enabled change, re-applies m_enabled so ReadOnly and the
        /// colors stay in step, then updates the placeholder.
        /// </summary>
        void PreciseTextBox_EnabledChanged(object sender, EventArgs e)
        {
            if (m_internalCall)
            {
                return;
            }
            m_internalCall = true;
            Enabled = m_enabled;
            m_internalCall = false;

            HandleEmptyTextLabel();
        }

        private void SetColors()
        {
            // Chooses the colors by ReadOnly, not by m_enabled; the panel's ForeColor and
            // BackColor both get the background color.
            if (m_textbox.ReadOnly)
            {
                ColorBorder = COLOR_BORDER_DISABLED;

                m_textbox.BackColor = COLOR_BACK_DISABLED;
                m_textbox.ForeColor = COLOR_TEXT_DISABLED_TEXTBOX;

                ForeColor = COLOR_BACK_DISABLED;
                BackColor = COLOR_BACK_DISABLED;
            }
            else
            {
                ColorBorder = COLOR_BORDER_ENABLED;

                m_textbox.BackColor = COLOR_BACK_ENABLED;
                m_textbox.ForeColor = COLOR_TEXT_ENABLED;

                ForeColor = COLOR_BACK_ENABLED;
                BackColor = COLOR_BACK_ENABLED;
            }
        }

        void PreciseTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
             if (!IsAllowedByMask(e))
            {
                // Marking the key as handled keeps it out of the inner box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Replaces any earlier mask. Because each keystroke is tested against the whole resulting
        /// text, the pattern has to accept every prefix the user types on the way to a valid value.
        /// An invalid pattern makes the Regex constructor throw ArgumentException.
        /// </summary>
        public void SetMaskRegularExpression(string pattern)
        {
            m_mask = new Regex(pattern);
        }
      
       

        public void SetIp()
        {
            m_isIp = true;
            SetMaskRegularExpression(@"^(([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.?|([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.?|([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.([0-9]|[0-9][0-9]|(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))\.?|^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$)$");
            // Each call adds another TextChanged subscription.
            this.TextChanged += new EventHandler(PreciseTextBox_TextChanged);
        }
            
       

        void PreciseTextBox_TextChanged(object sender, EventArgs e)
        {
            PreciseTextboxIpHandler.HandleTextChange(this);
        }

        public bool IsIp()
        {
            return m_isIp;
        }

        public PreciseControlWithValidation getValidationHandler()
        {
            return m_validationControl; 
        }

        protected override bool ProcessCmdKey(ref Message message, Keys key)
        {
            // 0x100 is WM_KEYDOWN. Return and Escape are taken over only while SpecialKeyEvent has
            // subscribers, and returning true stops further processing of the key; all other keys
            // go to the base class.
            if (message.Msg == 0x100)
            {
                if (SpecialKeyEvent != null)
                {
                    if (key == Keys.Return)
                    {
                        SpecialKeyEvent(true);
                        return true;
                    }
                    else if (key == Keys.Escape)
                    {
                        SpecialKeyEvent(false);
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref message, key);
        }

        private bool IsAllowedByMask(KeyPressEventArgs e)
        {
            LastChar = e.KeyChar;
            if (m_mask == null)
            {
                return true;
            }

            if (e.KeyChar == KEY_COPY) // ctrl-c
            {
                return true;
            }
           
                       
            // Takes the text before and after the current selection, so the typed key replaces
            // whatever is selected.
            string firstpart = Text.Substring(0, SelectionStart);
            string lastpart = Text.Substring(SelectionStart + SelectionLength);
            string final;

            // Backspace (8): with no selection, the character before the caret is dropped.
            if (e.KeyChar == 8) // backspace) 
            {
                if (firstpart.Length > 0)
                {
                    firstpart = firstpart.Substring(0, firstpart.Length - 1);
                }
                final = firstpart+lastpart;
            }
            else if (e.KeyChar == KEY_PASTE) // paste
            {
                // Paste puts the clipboard text where the selection is: pasting "34" into "12|"
                // gives "1234".
                final = firstpart + Clipboard.GetText() + lastpart;           
            }
            else
            {
                // A normal key is inserted at the caret: with "12.3", the caret at the end and the
                // 6.2 mask, typing '4' gives "12.34", which is allowed, and a further '5' gives
                // "12.345", which is rejected.
                final = firstpart+e.KeyChar+ lastpart;
            }

            // An empty result is always allowed, so the box can be cleared even when the mask
            // needs at least one character.
            if (final == "")
            {
                return true;
            }

            return m_mask.IsMatch(final);
        }

        #region properties
        public void SelectAll()
        {
            m_textbox.SelectAll();
        }

        public new CharacterCasing CharacterCasing
        {
            get
            {
                return m_textbox.CharacterCasing;
            }
            set
            {
                m_textbox.CharacterCasing = value;
            }

        }

        /// <summary>
        /// These properties pass straight through to the inner box.
        /// </summary>
        public int SelectionLength
        {
            get
            {
                return m_textbox.SelectionLength;
            }
            set
            {
                m_textbox.SelectionLength = value;
            }

        }

        public int SelectionStart
        {
            get
            {
                return m_textbox.SelectionStart;
            }
            set
            {
                m_textbox.SelectionStart = value;
            }

        }

        public int MaxLength
        {
            get
            {
                return m_textbox.MaxLength;
            }
            set
            {
                m_textbox.MaxLength = value;
            }
        }

        public char PasswordChar
        {
            get
            {
                return m_textbox.PasswordChar;
            }
            set
            {
                m_textbox.PasswordChar = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public override string Text
        {
            get
            {
                return m_textbox.Text;
            }
            set
            {
                // An equal value returns early and leaves the placeholder unchanged.
                if (m_textbox.Text == value)
                {
                    return;
                }

                m_textbox.Text = value;
                HandleEmptyTextLabel();
            }
        }

        #endregion properties

        /// <summary>
        /// Exposes the inner box; changing Enabled, ReadOnly or colors through it bypasses the
        /// wrapper's m_enabled and SetColors.
        /// </summary>
        public TextBox GetOriginalTextbox()
        {
            return m_textbox;
        }
    }
}
