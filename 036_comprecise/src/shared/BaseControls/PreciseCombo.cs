/*
 * Builds a combo box out of panels, a text box, a label and a button. A separate
 * PreciseLabelsListBox serves as the drop-down and is attached to the top-level control while
 * open. Items keeps the real objects and passes each item's text to the list through AddItem.
 * Keystrokes in the text box or label build m_hiddenText, which drives either filtering or prefix
 * search in the list. Clicking a list label goes through SetComboText, which sets the text,
 * SelectedIndex and SelectedItem together. DropDownStyle and Enabled decide whether the editable
 * text box or the read-only label is shown, and FillFromXml keeps Rows so other columns of the
 * selected row can be read.
 */
namespace com.precise.shared.BaseControls
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using com.precise.shared.BaseControls.internals;
    using com.precise.shared.logger;
    using System.Xml;
    
    public class PreciseCombo : UserControl, InterfacePreciseControlWithValidation
    {
        public bool UseDisplayExtention = false;
        /// <summary>
        /// The first AddItem call sets this flag, so that call hooks ClickHandlerForClose across
        /// the top-level control tree.
        /// </summary>
        private bool m_closeEventRegistered = false;
        /// <summary>
        /// When false, UpdateClickEventForAll does nothing, so clicks elsewhere on the form do not
        /// close the list through ClickHandlerForClose.
        /// </summary>
        public bool UpdateClickEvent = true;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler DropDown;
        public event DropDownOpenEventHandler OnDropDownOpen;
        public event DropDownCloseEventHandler OnDropDownClose;
        public delegate void DropDownCloseEventHandler();
        public delegate void DropDownOpenEventHandler();
    
        public const string PREFIX_IMAGE_DROP_DOWN_RIGHT = "dropdown_Right_";
        /// <summary>
        /// Init, CloseMe, DoListEvent and Clear all reset base.Height to this value. The open list
        /// is placed DEFAULT_HEIGHT + 1 pixels below the combo's top.
        /// </summary>
        public const int    DEFAULT_HEIGHT = 18;
        
        private PrecisePanel m_comboBackGroundBorder;
        private PrecisePanel m_comboBackGround;
        
        private PreciseLabel m_labelTextBox;
        private PreciseButton m_comboButton;
        private PreciseLabelsListBox m_listBox;
        private PreciseTextBox m_textBox;

        public ComboItems Items;
        /// <summary>
        /// Assigned only by FillFromXml. GetSelectedValue reads it by SelectedIndex.
        /// </summary>
        private Rows m_rows;
        
        // combo values
        public string SetupName;        
        public string ValueMember;
        public string DisplayMember;
        public object SelectedItem;
        public string SelectedText;
        public bool FormattingEnabled;
        public int DropDownWidth;
        /// <summary>
        /// -1 means no selection. The setter stores any value, but only a value other than -1, with
        /// items present, changes the text and raises SelectedIndexChanged.
        /// </summary>
        private int m_selectedIndex = -1;
        private ComboBoxStyle m_dropDownStyle;
        /// <summary>
        /// Caret position just after the last typed character. It is used to re-select the
        /// completed tail of the text after a search match.
        /// </summary>
        private int m_selectionStart = 0;
        private PreciseControlWithValidation m_validationControl;
        private static Color ENABLED_BORDER_COLOR  = Color.FromArgb(190,202,229);

        private static Color BACKCOLOR_DISABLED = Color.FromArgb(244,244,244);
        private static Color COLOR_TEXT_DISABLED = Color.FromArgb(109, 109, 109);

        public string ForceSelectedText = null;
        /// <summary>
        /// When true, typing filters the list by m_hiddenText. When false in DropDownList mode,
        /// typing jumps to the first item that SearchItem returns.
        /// </summary>
        public bool AutoFilter = true;
        /// <summary>
        /// Set by m_comboTextBox_TextChanged to one below the matched item's index, so the next
        /// Down key lands on the match. For example, a match at 3 stores 2; Down sets SelectedIndex
        /// to 2, then increments it to 3.
        /// </summary>
        public int FilterSelectedIndex = -1;

        public PreciseCombo()
        {
            this.BorderStyle = BorderStyle.None;
            this.Items = new ComboItems(this);
            // Init must run before anything touches the inner parts, because the property setters
            // dereference them.
            this.Init();

            this.m_validationControl = new PreciseControlWithValidation(this);
        }

        protected override bool ProcessCmdKey(ref Message message, Keys key)
        {
            // 0x100 is the Win32 WM_KEYDOWN message. Return is consumed only when SendEnterUp
            // finds a form with an AcceptButton; otherwise base processing continues.
            if (message.Msg == 0x100)
            {
                if (key == Keys.Return)
                {
                    return SendEnterUp();
                }
            }
            return base.ProcessCmdKey(ref message, key);
        }

        private bool SendEnterUp()
        {
            // Walks up the parents and stops at the first Form found. It clicks that form's
            // AcceptButton if one is set and returns false if none is set, without looking at
            // outer forms.
            System.Windows.Forms.Control control = this.Parent;
            while (control != null)
            {
                if (control is Form)
                {
                    Form form = (Form)control;
                    if (form.AcceptButton != null)
                    {
                        form.AcceptButton.PerformClick();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                control = control.Parent;
            }
            return false;
        }

        protected virtual void ActivateOnDropDownClose()
        {
            if (this.OnDropDownClose != null)
            {
                this.OnDropDownClose();
            }
        }

        protected virtual void ActivateOnDropDownOpen()
        {
            if (this.OnDropDownOpen != null)
            {
                this.OnDropDownOpen();
            }
        }

        /**
         * Set if the control is dropped down or not
         */
        public bool DroppedDown
        {
            get
            {
                // The drop-down counts as open exactly when the list box is visible.
                return this.m_listBox.Visible;
            }
            set
            {
                if (value)
                {
                    // OpenDropDown works through DoListEvent, which toggles visibility, so the
                    // result depends on whether the list is already visible.
                    OpenDropDown();
                }
                else
                {
                    this.closeDropDown();
                }
            }
        }

        private void closeDropDown()
        {
            this.CloseMe();
            ActivateOnDropDownClose();
        }

        private void OpenDropDown()
        {
            DoListEvent();
            ActivateOnDropDownOpen();
        }

        /**
         * the Selected Index of the combo box
         */
        public int SelectedIndex
        {
            get
            {
                return this.m_selectedIndex;
            }

            set
            {
                // The index is stored even for -1 or an empty Items. In that case the text,
                // SelectedItem and the event are left as they were.
                this.m_selectedIndex = value;
                if ( (value != -1) && (Items.Count > 0) )
                {                    
                    SelectedItem = this.Items.getValueByIndex(this.m_selectedIndex);
                    this.m_textBox.Text = SelectedItem.ToString();
                    this.m_labelTextBox.Text = SelectedItem.ToString();
                    if (this.SelectedIndexChanged != null)
                    {
                        // Handlers receive null rather than EventArgs.Empty.
                        this.SelectedIndexChanged(this, (EventArgs) null);
                    }
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // Calling OnEnabledChanged explicitly makes PreciseCombo_EnabledChanged restyle
                // the parts even when the value is unchanged.
                this.OnEnabledChanged(EventArgs.Empty);
            }
        }

        /**
         * the Text shows in the combobox
         */
        public string Text
        {
            get
            {
                return this.m_textBox.Text;
            }
            set
            {
                string originalText = this.m_textBox.Text;
                // Assigning the text box's Text also runs m_comboTextBox_TextChanged, which
                // mirrors the label and searches the list. This setter raises TextChanged only
                // when the new value differs from the old one.
                this.m_textBox.Text = value;
                this.m_labelTextBox.Text = value;

                if (!originalText.Equals(value))
                {
                    raiseTextChange();
                }
            }
        }

        /**
         * overridden property height
         */
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // nothing to do
            }
        }

        /**
         * the DropDownStyle describes the behavior of the combobox
         */
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return this.m_dropDownStyle;
            }
            set
            {
                this.m_dropDownStyle = value;                                              
                this.setComboStyle();
            }            
        }

        /// <summary>
        /// The text box is shown by default. The label replaces it for DropDownList, or whenever
        /// the control is disabled. BringToFront is needed because the label sits over the same
        /// area as the text box.
        /// </summary>
        private void setComboStyle()
        {
            //Text mode
            m_textBox.Visible = true;
            m_labelTextBox.Visible = false;

            if ( (this.m_dropDownStyle == ComboBoxStyle.DropDownList) || (!this.Enabled) )
            {
                // DropDownList mode
                m_textBox.Visible = false;
                m_labelTextBox.Visible = true;
                m_labelTextBox.BringToFront();
            }
        }

        public new int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                this.setInnerElementsSize();
                this.Refresh();
            }
        }

        /**
         * set the visible size of the internal elements
         * the combobox background, the textbox and the button
         */
        private void setInnerElementsSize()
        {
            // Guards calls that arrive before Init has created the parts.
            if (this.m_comboBackGroundBorder == null)
            {
                return;
            }
            // Example with Width 120 and Height 18: the border is 120x18 and the background
            // 118x16. The text box is (120 minus the button width) by 18, and the label is (118
            // minus the button width minus 1) by 14. The button's X is the background's X plus 118
            // minus the button width.
            int borderThickness = 1;
            int doubleBorderThickness = borderThickness * 2;
            m_comboBackGroundBorder.Size = new Size(this.Width, this.Height);
            m_comboBackGround.Size = new Size(m_comboBackGroundBorder.Width - doubleBorderThickness, m_comboBackGroundBorder.Height - doubleBorderThickness);
            m_textBox.Size = new Size(m_comboBackGroundBorder.Width - m_comboButton.Width, m_comboBackGroundBorder.Height);
            m_textBox.DrawBorder = false;

            m_labelTextBox.Size = new Size(m_comboBackGround.Width - m_comboButton.Width - 1, m_comboBackGround.Height - doubleBorderThickness);

            // locating...
            m_comboBackGround.Location = new Point(m_comboBackGroundBorder.Location.X + borderThickness, m_comboBackGroundBorder.Location.Y + borderThickness);
            m_textBox.Location = new Point(m_comboBackGroundBorder.Location.X, m_comboBackGroundBorder.Location.Y);
            m_labelTextBox.Location = new Point(m_comboBackGround.Location.X + 1, m_comboBackGround.Location.Y);
            m_comboButton.Location = new Point(m_comboBackGround.Location.X + m_comboBackGround.Width - m_comboButton.Width, m_comboBackGroundBorder.Location.Y - borderThickness);

            // The list's width follows the combo's width each time the layout is recalculated.
            m_listBox.Width = this.Width;
        }

        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // Only the width is applied, so the height stays DEFAULT_HEIGHT.
                this.Width = value.Width;
            }
        }

        public void Init()
        {
            base.Height = DEFAULT_HEIGHT;
            this.BackColor = Color.Transparent;

            this.m_comboBackGroundBorder = new PrecisePanel();
            this.m_comboBackGroundBorder.BackColor = ENABLED_BORDER_COLOR;
            this.Controls.Add(this.m_comboBackGroundBorder);

            this.m_comboBackGround = new PrecisePanel();
            this.m_comboBackGround.BackColor = Color.White;
            this.m_comboBackGroundBorder.Controls.Add(this.m_comboBackGround);

            this.m_textBox = new PreciseTextBox();
            this.m_textBox.BorderStyle = BorderStyle.None;
            this.m_textBox.BackColor = Color.White;
            // The text box and the label share the KeyDown and KeyPress handlers, so arrows and
            // typing behave the same in either mode. A click on the label opens the list just like
            // the button.
            m_textBox.TextChanged += new EventHandler(m_comboTextBox_TextChanged);
            m_textBox.KeyDown += new KeyEventHandler(this.PreciseCombo_KeyDown);
            m_textBox.KeyPress += new KeyPressEventHandler(this.m_comboTextBox_KeyPress);
            m_textBox.LostFocus += new EventHandler(this.m_comboTextBox_LostFocus);
            m_textBox.SpecialKeyEvent += new PreciseTextBox.SpecialKeyDelegate(this.m_comboTextBox_SpecialKeyEvent);
            this.m_labelTextBox = new PreciseLabel();
            this.m_labelTextBox.BackColor = Color.White;
            this.m_labelTextBox.Click += new EventHandler(this.m_comboButton_Click);
            this.m_labelTextBox.KeyDown += new KeyEventHandler(this.PreciseCombo_KeyDown);
            this.m_labelTextBox.KeyPress += new KeyPressEventHandler(this.m_comboTextBox_KeyPress);
            this.m_labelTextBox.GotFocus += new EventHandler(this.m_labelTextBox_GotFocus);
            this.m_labelTextBox.LostFocus += new EventHandler(this.m_labelTextBox_LostFocus);
            this.m_labelTextBox.m_drawFocus = true;

            this.m_comboButton = new PreciseButton();
            this.m_comboButton.AllowResize = true;
            this.m_comboButton.SetImagePrefix(PreciseCombo.PREFIX_IMAGE_DROP_DOWN_RIGHT);
            this.m_comboButton.BackColor = Color.White;
            m_comboButton.Click += new EventHandler(m_comboButton_Click);
            m_comboButton.FlatAppearance.BorderSize = 0;
            m_comboButton.FlatStyle = FlatStyle.Standard;
            // Tabbing skips the button. The label is given TabStop further down so it can take
            // focus in list mode.
            m_comboButton.TabStop = false;

            this.m_comboBackGround.Controls.Add(this.m_textBox);
            this.m_comboBackGround.Controls.Add(this.m_labelTextBox);
            this.m_comboBackGround.Controls.Add(this.m_comboButton);

            // The list is not added to this control's Controls. DoListEvent adds it to the
            // top-level control when it opens and removes it when it closes.
            this.m_listBox = new PreciseLabelsListBox(this.Width, true);
            this.m_listBox.Location = new Point(0, 0);
            this.m_listBox.Width = this.Width;
            this.m_listBox.LabelClick += new PreciseLabelsListBox.ClickEventHandler(m_comboListBox_LabelClick);
            this.EnabledChanged +=new EventHandler(PreciseCombo_EnabledChanged);
            m_labelTextBox.TabStop = true;
            // The list starts hidden, and the layout is computed once all parts exist.
            CloseMe();
            this.setInnerElementsSize();
        }

        void m_comboTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // handleTyping must run first, because FilterList reads the m_hiddenText it computes.
            handleTyping(e);
            FilterList();
        }

        private void FilterList()
        {
            // Any key press opens the list if it is hidden.
            if (!this.m_listBox.Visible)
            {
                this.OpenDropDown();
            }
            if (AutoFilter)
            {
                m_listBox.SetFilter(m_hiddenText);
            }
        }

        void m_comboTextBox_SpecialKeyEvent(bool isEnter)
        {
            // The isEnter flag is not checked; every special key is passed to the list as Return.
            KeyEventArgs e = new KeyEventArgs(Keys.Return);
            m_listBox.handleKeyDown(e);
        }

        void m_labelTextBox_GotFocus(object sender, EventArgs e)
        {            
            m_comboBackGroundBorder.DoGotFocus = true;
            m_comboBackGroundBorder.DrawBorder = true;
            setInnerElementsSize();
            this.Refresh();
        }

        void m_labelTextBox_LostFocus(object sender, EventArgs e)
        {
            // Clears the typed search text, so typing after focus returns starts a new search.
            m_hiddenText = "";
            m_comboBackGroundBorder.DoGotFocus = false;
            m_comboBackGroundBorder.DrawBorder = false;
            setInnerElementsSize();
            this.Refresh();
        }

        void m_comboTextBox_LostFocus(object sender, EventArgs e)
        {
            // The selection is kept while focus stays inside the combo or its list. Otherwise all
            // the text is selected.
            if (this.ContainsFocus || m_listBox.ContainsFocus)
            {
                // do nothing
            }
            else
            {
                m_textBox.SelectionStart = 0;
                m_textBox.SelectionLength = m_textBox.Text.Length;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }
        #region events
        void PreciseCombo_KeyDown(object sender, KeyEventArgs e)
        {
            // Down and Up move SelectedIndex by one, limited to 0 through Count - 1, after
            // applying any pending FilterSelectedIndex. With nothing selected (-1), Down selects
            // item 0. The key is then passed to the list and raised as this control's KeyDown.
            if (e.KeyData == Keys.Down)
            {
                if (this.FilterSelectedIndex != -1)
                {
                    this.SelectedIndex = this.FilterSelectedIndex;
                    this.FilterSelectedIndex = -1;
                }
                if (this.SelectedIndex < this.Items.Count - 1)
                {
                    this.SelectedIndex++;
                }
            }
            else if (e.KeyData == Keys.Up)
            {
                if (this.FilterSelectedIndex != -1)
                {
                    this.SelectedIndex = this.FilterSelectedIndex;
                    this.FilterSelectedIndex = -1;
                }
                if (this.SelectedIndex > 0)
                {
                    this.SelectedIndex--;
                }
            }
            m_listBox.handleKeyDown(e);
            this.OnKeyDown(e);
        }

        private string m_hiddenText;

        private void handleTyping(KeyPressEventArgs e)
        {
            // Character 8 is backspace. With a selection, the selected span is removed. Otherwise
            // the character before the caret is removed; for example, "abc" with the caret at 2
            // becomes "ac". At caret 0 with no selection, m_hiddenText is left unchanged.
            if (e.KeyChar == 8)
            {
                if (m_textBox.SelectionLength > 0)
                {
                    m_hiddenText = m_textBox.Text.Substring(0, m_textBox.SelectionStart) + m_textBox.Text.Substring(m_textBox.SelectionStart + m_textBox.SelectionLength);
                }
                else if (m_textBox.SelectionStart > 0)
                {
                    m_hiddenText = m_textBox.Text.Substring(0, m_textBox.SelectionStart - 1) + m_textBox.Text.Substring(m_textBox.SelectionStart);
                }
            }
            else
            {
                // Inserts the typed character in place of the current selection. For example,
                // "abc" with start 1, length 2 and key 'x' gives "ax" and m_selectionStart 2.
                m_hiddenText = m_textBox.Text.Substring(0, m_textBox.SelectionStart) + e.KeyChar + m_textBox.Text.Substring(m_textBox.SelectionStart + m_textBox.SelectionLength);
                m_selectionStart = m_textBox.SelectionStart + 1;
                // In label mode the text box is hidden, so the search text becomes just the latest
                // character, for example "m", and does not build up.
                if (!m_textBox.Visible)
                {
                    m_hiddenText = e.KeyChar + "";
                }
                if (this.m_dropDownStyle == ComboBoxStyle.DropDownList)
                {
                        // Without AutoFilter, the first match replaces the text, the typed part
                        // stays unselected and the rest is selected. e.Handled stops the character
                        // from also being inserted. With no match, the key is left to default
                        // handling.
                        if (!this.AutoFilter)
                        {
                            string s = m_listBox.SearchItem(m_hiddenText);
                            if (s == null)
                            {
                                return;
                            }

                            this.SetComboText(s);
                            this.m_textBox.SelectionStart = m_selectionStart;
                            this.m_textBox.SelectionLength = m_textBox.Text.Length;
                            e.Handled = true;
                        }
                }
            }
        }

        void m_comboTextBox_TextChanged(object sender, EventArgs e)
        {
            // The label mirrors the text box, and TextChanged is raised on every text box change
            // before the list is searched.
            m_labelTextBox.Text = this.m_textBox.Text;
            raiseTextChange(e);
            
            string s = m_listBox.SearchItem(m_textBox.Text);
            if (s != null)
            {
                int selectedIndex = Items.IndexOf(s);
                // For example, a match at index 3 stores 2. The completed part after the typed
                // characters is then selected so further typing replaces it.
                FilterSelectedIndex = selectedIndex - 1;                
                this.m_textBox.Focus();
                this.m_textBox.SelectionStart = m_selectionStart;
                this.m_textBox.SelectionLength = m_textBox.Text.Length;
            }
            else
            {
                FilterSelectedIndex = -1;
            }
        }

        private void raiseTextChange(EventArgs e)
        {
            this.OnTextChanged(e);
            // The combo and the label are repainted along with the event so the shown text
            // updates.
            this.Invalidate();
            m_labelTextBox.Invalidate();
        }

        private void PreciseCombo_EnabledChanged(object sender, EventArgs e)
        {            
            setComboStyle();
            // Enabled restores white backgrounds and the normal border color. Disabled applies the
            // gray background, text color and border to every part.
            if (Enabled)
            {                                
                m_textBox.Enabled = true;
                m_textBox.ForeColor = PreciseTextBox.COLOR_TEXT_ENABLED;
                m_labelTextBox.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
                m_comboBackGroundBorder.BackColor = PreciseCombo.ENABLED_BORDER_COLOR;
                m_textBox.BackColor = Color.White;
                m_labelTextBox.BackColor = Color.White;
                m_comboBackGround.BackColor = Color.White;
                m_comboButton.BackColor = Color.White;
            }
            else
            {                
                m_textBox.Enabled = false;
                m_textBox.ForeColor = COLOR_TEXT_DISABLED;
                m_labelTextBox.ForeColor = COLOR_TEXT_DISABLED;             
                m_labelTextBox.FontType = PreciseLabel.LabelType.NORMAL_GRAY;                
                m_comboBackGroundBorder.BackColor = Color.FromArgb(200,200,200);
                m_textBox.BackColor = PreciseCombo.BACKCOLOR_DISABLED;
                m_labelTextBox.BackColor = PreciseCombo.BACKCOLOR_DISABLED;
                m_comboBackGround.BackColor = PreciseCombo.BACKCOLOR_DISABLED;
                m_comboButton.BackColor = PreciseCombo.BACKCOLOR_DISABLED;
            }
        }

        void m_comboButton_Click(object sender, EventArgs e)
        {
            // The click toggles the list. DropDown and OnDropDownOpen fire only if the list ended
            // up visible; otherwise OnDropDownClose fires.
            DoListEvent();

            if (m_listBox.Visible)
            {
                if (this.DropDown != null)
                {
                    this.DropDown(this,e);
                }
                ActivateOnDropDownOpen();
            }
            else
            {
                ActivateOnDropDownClose();
            }
        }
        #endregion

        public void DoListEvent()
        {
            // Visibility is toggled first. Becoming visible with no items takes the else branch,
            // so the list is neither placed nor added.
            bool visible = !m_listBox.Visible;

            m_listBox.Visible = visible;

            Control topParent = TopLevelControl;
            if (m_listBox.Visible && (Items.Count > 0))
            {
                this.BringToFront();

                // The combo's location is converted to top-level client coordinates. For example,
                // a combo at (50, 30) there puts the list at (50, 49).
                Point convertedLocation = topParent.PointToClient(Parent.PointToScreen(Location));

                m_listBox.Location = new Point(convertedLocation.X, convertedLocation.Y + DEFAULT_HEIGHT + 1);
                topParent.Controls.Add(m_listBox);
                if (AutoFilter)
                {
                    if (this.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        // Only the editable style filters by the current text when opening.
                        // DropDownList opens unfiltered.
                        m_listBox.SetFilter(m_textBox.Text);
                    }
                }
                m_listBox.BringToFrontAndFocus();
                // The top-level control tree is walked again on every open.
                UpdateClickEventForAll();                
            }
            else // if list is going to be invisible...
            {
                // The list is removed from the top-level control and the combo goes back to its
                // one-row height.
                topParent.Controls.Remove(m_listBox);
                base.Height = DEFAULT_HEIGHT;
                m_listBox.SendToBack();
            }
        }

        void m_comboListBox_LabelClick(object sender, EventArgs e, string text)
        {                        
            // The clicked label's text becomes the combo text, which also sets the selection, and
            // then the list is hidden.
            this.SetComboText(text);
            CloseMe();
        }

        /**
         * - set widget size
         */
        public void SetMaxDisplayedItemsBeforeScroll(int maxDisplayedItemsBeforeScroll)
        {
            m_listBox.SetMaxDisplayedItemsBeforeScroll(maxDisplayedItemsBeforeScroll);
        }

        /**
         * the add method for the values of the list
         */
        public void AddItem(string name)
        {
            // Only the first call hooks the close handlers.
            if (!m_closeEventRegistered)
            {
                UpdateClickEventForAll();
                this.m_closeEventRegistered = true;
            }
            if (AutoFilter)
            {
                // In AutoFilter DropDownList mode, SetSelfFilter(true) is applied to the list on
                // every add.
                if (this.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    m_listBox.SetSelfFilter(true);
                }
            }
            m_listBox.AddItem(name);
        }

        /**
         * this method set the combo text, related fields and components, and raise an TextChanged event
         */
        public void SetComboText(string text)
        {
            setComboTextInternal(text, true);
        }

        private void setComboTextInternal(string text, bool raiseTextChangeEvent)
        {
            // The selection is found by text through Items.IndexOf, so the first item whose
            // ToString equals text is chosen. If there is no match, SelectedIndex becomes -1
            // without touching the text, and SelectedItem becomes null. If there is a match, the
            // SelectedIndex setter rewrites the text from the item and raises
            // SelectedIndexChanged.
            string originalText = m_textBox.Text;
            this.m_textBox.Text = text;
            this.m_labelTextBox.Text = text;
            this.SelectedText = text;
            this.SelectedIndex = Items.IndexOf(text);
            SelectedItem = this.Items.getValueByIndex(SelectedIndex);
            if (raiseTextChangeEvent)
            {
                if (!originalText.Equals(text))
                {
                    raiseTextChange();
                }
            }
            // Focus goes to the text box on every call, even while it is hidden in list mode.
            m_textBox.Focus();
        }
        
        private void raiseTextChange()
        {
            this.raiseTextChange(EventArgs.Empty);
        }

        /// <summary>
        /// Hides the list but leaves it in the top-level control's Controls; only DoListEvent
        /// removes it.
        /// </summary>
        public void CloseMe()
        {            
            base.Height = DEFAULT_HEIGHT;
            m_listBox.Visible = false;
            m_listBox.SendToBack();
        }

        public void UpdateClickEventForAll()
        {
            if (UpdateClickEvent)
            {
                // Returns at once when the control has no top-level control, because the recursive
                // walk treats null as an empty tree.
                UpdateClickEventForAllRecursive(this.TopLevelControl);
            }
        }

        private void UpdateClickEventForAllRecursive(Control control)
        {
            if (control == null)
            {
                return;
            }
            // Returning here skips this combo and all of its children, so clicks inside the combo
            // never close the list through this handler.
            if (control.Equals(this))
            {
                return;
            }
            control.Click += new EventHandler(ClickHandlerForClose);
            foreach (Control insideControl in control.Controls)
            {
                UpdateClickEventForAllRecursive(insideControl);
            }
        }

        private void ClickHandlerForClose(object sender, EventArgs e)
        {
            if (m_listBox != null)
            {
                // Clicks that the list reports through IsClickFilter are ignored. Any other hooked
                // click closes the list.
                if (m_listBox.IsClickFilter(sender))
                {
                    return;
                }
            }
            CloseMe();
        }

        public void SetMaskRegularExpression(string pattern)
        {
            m_textBox.SetMaskRegularExpression(pattern);
        }

        public PreciseControlWithValidation getValidationHandler()
        {
            return m_validationControl;
        }

        public void Clear()
        {
            // Empties only the list box and the text. Items is not cleared here, so FillFromXml
            // clears it first.
            m_listBox.Clear();     
            SetComboText("");
            base.Height = DEFAULT_HEIGHT;
        }

        public void FillFromXml(XmlDocument xml, string DisplayColumn)
        {
            // Items is emptied here as well as the list box and the text, so the items match
            // the rows read from this XML.
            this.Items.Clear();
            this.Clear();
            m_rows = new Rows(xml);
            // Items.Add sends each row's DisplayColumn value to the list as well, so list position
            // i matches row i in m_rows.
            foreach (Row row in m_rows.getRows())
            {
                string valueToFillWith = row.getValue(DisplayColumn);

                this.Items.Add(valueToFillWith);
            }
            this.Refresh();
        }

        public string GetSelectedValue(String name)
        {
            // Depends on FillFromXml having set m_rows. The row is picked by the current
            // SelectedIndex.
            return m_rows.getValue(SelectedIndex, name);
        }

        public void FillFromXmlSpecific(XmlDocument xml, string fatherName, string sonName)        
        {
            //clear
            m_listBox.Clear();
            Items.Clear();
            base.Height = DEFAULT_HEIGHT;

            // fatherName is inserted into the XPath after "//", so the first matching node
            // anywhere in the document is used. Each direct child named sonName becomes one item.
            // The text is not cleared, and m_rows is not changed.
            XmlNode mediaName = xml.SelectSingleNode("//" + fatherName);
            if (mediaName == null)
            {
                return;
            }
            XmlNodeList titles = mediaName.SelectNodes(sonName);
            foreach (XmlNode title in titles)
            {
                this.Items.Add(title.InnerText);
            }

            //Enabled (if "enabled" tag doesnt exists, the Enabled flag will not change..)
            string sEnabled = GetEnabled(xml, fatherName);
            if (sEnabled != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws FormatException.
                this.Enabled = System.Convert.ToBoolean(sEnabled);
            }

        }

        public static string GetEnabled(XmlDocument xml, string fatherName)
        {
            XmlNode mediaName = xml.SelectSingleNode("//" + fatherName);
            if (mediaName == null)
            {
                return null;
            }
            // Returns the InnerText of the enabled child, or null when the parent node or that
            // child is missing.
            XmlNode enabledNode = mediaName.SelectSingleNode("enabled");
            if (enabledNode == null)
            {
                return null;
            }
            return enabledNode.InnerText;
        }

        public string Value
        {
            get
            {
                // The editable styles return the trimmed text whatever is selected.
                if (this.DropDownStyle == ComboBoxStyle.DropDown || this.DropDownStyle == ComboBoxStyle.Simple)
                {
                    // this option is only when it is a user entry type...
                    return this.Text.Trim();
                }

                // With no selected item in list mode, the value falls back to the trimmed text, or
                // "" when the text is blank.
                if (this.SelectedItem == null)
                {
                    if (this.Text != null && this.Text.Trim().Length > 0)
                    {
                        return this.Text.Trim();
                    }
                    return "";
                }
                return getItemValue(this.SelectedItem);
            }
            set
            {
                // Scans Items in order and stops at the first item whose getItemValue equals
                // value. That sets the index, the item and the text. With no match, nothing
                // changes.
                int index = 0;
                foreach (Object obj in Items)
                {
                    string currentValue = getItemValue(obj);
                    if (currentValue.Equals(value))
                    {
                        this.SelectedIndex = index;
                        this.SelectedItem = obj;
                        this.Text = currentValue;
                        break;
                    }
                    index++;
                }
            }
        }

        public string getItemValue(Object item)
        {
            try
            {
                // An empty ValueMember uses ToString. Otherwise reflection reads the member named
                // by ValueMember from the item.
                if (this.ValueMember == null || this.ValueMember == "")
                {
                    return item.ToString();
                }
                BindingFlags flag = BindingFlags.GetProperty;
                Type type = item.GetType();
                Object obj = type.InvokeMember(this.ValueMember, flag, null, item, null);
                return obj.ToString();
            }
            catch (Exception e)
            {
                // On any failure, such as a missing member or a null result, the error is logged
                // and the code falls back to ToString. If that also fails, for example on a null
                // item, it logs again and returns "".
                clsLogger.log("error in combobox #1", clsLogger.LogLevels.Severe, e);
                try
                {
                    return item.ToString();
                }
                catch
                {
                    clsLogger.log("error in combobox #2", clsLogger.LogLevels.Severe, e);
                    return "";
                }
            }
        }

        public int ListBoxSizeHeight()
        {
            // Reports the list's current height, which the list box itself manages.
            return m_listBox.Height;
        }

        public PreciseLabelsListBox GetComboListBox()
        {
            return m_listBox;
        }
    }
}
