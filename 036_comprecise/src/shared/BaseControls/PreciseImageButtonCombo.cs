/*
 * A button and a hidden list box share one panel, which grows to show the list under the button.
 * m_codes and the list items are filled together, so an item's index finds its code. Choosing an
 * item stores its code and text, hides the list and raises Changed. Pressing the button toggles
 * the list and raises BeforeShowListEvent before opening it, so handlers can refill it. Arrange
 * runs after every change to the button size, the item count or the list's visibility, because the
 * panel's size follows from them.
 */
namespace com.precise.shared.BaseControls
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// An image button that drops a list of items under itself, like PreciseButtonCombo. The items
    /// come from a response: each child element of the named element is one item, its "code" child
    /// the code and its "name" child the text shown. Choosing an item raises Changed; GetCode and
    /// GetValue then give the chosen item. A click elsewhere, or Escape, closes the list.
    /// </summary>
    public class PreciseImageButtonCombo : PrecisePanel
    {
        public delegate void BeforeShowListDelegate();

        private const string ITEM_CODE = "code";
        private const string ITEM_NAME = "name";
        /// <summary>
        /// Pixels per list row in Arrange's height formula.
        /// </summary>
        private const int ITEM_HEIGHT = 15;

        private PreciseButton m_button;
        private PreciseListBox m_list = new PreciseListBox(
            Color.White, Color.Black, Color.FromArgb(220, 230, 244));
        /// <summary>
        /// Codes in the same order as m_list.Items; both must change together, or an index gives
        /// the wrong code.
        /// </summary>
        private ArrayList m_codes = new ArrayList();
        /// <summary>
        /// Code and text of the last chosen item; null until one is chosen, and null again after
        /// ClearItems.
        /// </summary>
        private string m_code;
        private string m_value;

        public event ChangedEventHandler Changed;
        public event BeforeShowListDelegate BeforeShowListEvent;

        public PreciseImageButtonCombo()
        {
            m_button = new PreciseButton();
            Controls.Add(m_button);
            m_button.Location = new Point(0, 0);
            this.BackColor = System.Drawing.Color.Transparent;

            Controls.Add(m_list);
            m_list.ScrollAlwaysVisible = false;
            m_list.IntegralHeight = true;
            m_list.Visible = false;
            m_button.Click += new EventHandler(Button_Click);
            m_list.SelectedValueChanged += new EventHandler(List_SelectedValueChanged);
            Arrange();
        }

        public override string Text
        {
            get { return m_button.Text; }
            set { m_button.Text = value; }
        }

        public void SetImagePrefix(string prefix)
        {
            m_button.SetImagePrefix(prefix);
            Arrange();
        }

        public void SetSize(int width, int height)
        {
            m_button.Width = width;
            m_button.Height = height;
            Arrange();
        }

        /// <summary>
        /// Also forgets the chosen item, so GetCode and GetValue return null afterwards.
        /// </summary>
        public void ClearItems()
        {
            m_list.Items.Clear();
            m_codes.Clear();
            m_code = null;
            m_value = null;
            Arrange();
        }

        /// <summary>
        /// Appends to the current items without clearing them, so call ClearItems first to replace
        /// the list. An item that lacks a code or a name child is skipped as a whole, which keeps
        /// codes and names aligned.
        /// </summary>
        public void FillFromXml(XmlNode xml, string element)
        {
            // The first element with that name anywhere in the document is used; if there is none,
            // the list is left unchanged.
            XmlNode parent = xml.SelectSingleNode("//" + element);
            if (parent == null)
            {
                return;
            }
            foreach (XmlNode item in parent.ChildNodes)
            {
                XmlNode code = item.SelectSingleNode(ITEM_CODE);
                XmlNode name = item.SelectSingleNode(ITEM_NAME);
                if (code == null || name == null)
                {
                    continue;
                }
                m_codes.Add(code.InnerText);
                m_list.Items.Add(name.InnerText);
            }
            Arrange();
        }

        public string GetCode()
        {
            return m_code;
        }

        public string GetValue()
        {
            return m_value;
        }

        /// <summary>
        /// Clicks on the control, and on its children, close the list.
        /// </summary>
        public void AddToControlsInArea(Control control)
        {
            // Only the control and its direct children are wired; deeper descendants are not.
            control.Click += new EventHandler(Close_Click);
            foreach (Control child in control.Controls)
            {
                child.Click += new EventHandler(Close_Click);
            }
        }

        /// <summary>
        /// Escape in the form, and clicks on it, close the list.
        /// </summary>
        public void listenToEvents(PreciseMainForm mainForm)
        {
            mainForm.ProcessCmdKeyEvent += new PreciseForm.ProcessCmdKeyDelegate(MainForm_ProcessCmdKey);
            mainForm.Click += new EventHandler(Close_Click);
        }

        private bool MainForm_ProcessCmdKey(Keys keyData)
        {
            // Returns false so that other keys, and Escape while the list is hidden, are left to
            // the form.
            if (keyData != Keys.Escape || !m_list.Visible)
            {
                return false;
            }
            ShowList(false);
            return true;
        }

        private void Close_Click(object sender, EventArgs e)
        {
            ShowList(false);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Raised only when the list is about to open and before ShowList, so items a handler
            // adds are shown and sized.
            if (!m_list.Visible && BeforeShowListEvent != null)
            {
                BeforeShowListEvent();
            }
            ShowList(!m_list.Visible);
        }

        private void List_SelectedValueChanged(object sender, EventArgs e)
        {
            // -1 means no item is selected; nothing is stored or raised then.
            int index = m_list.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            m_code = (string)m_codes[index];
            m_value = (string)m_list.Items[index];
            // Clearing the selection lets the same item be chosen again next time and still raise
            // this event.
            m_list.ClearSelected();
            ShowList(false);
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        private void ShowList(bool show)
        {
            // An empty list is never shown, even when show is true.
            m_list.Visible = show && m_list.Items.Count > 0;
            Arrange();
            if (m_list.Visible)
            {
                // Brings the panel above the controls next to it, so they do not cover the list.
                BringToFront();
            }
        }

        /// <summary>
        /// The control takes the button's size, plus the list's while the list is shown.
        /// </summary>
        private void Arrange()
        {
            // The list is at least 150 wide. A 100 x 20 button with 3 items gives a 150 x 49 list
            // and, while it is shown, a 150 x 69 panel; while hidden, the panel is 100 x 20.
            int listWidth = Math.Max(m_button.Width, 150);
            m_list.Location = new Point(0, m_button.Height);
            m_list.Size = new Size(listWidth, m_list.Items.Count * ITEM_HEIGHT + 4);
            if (m_list.Visible)
            {
                this.Size = new Size(listWidth, m_button.Height + m_list.Height);
            }
            else
            {
                this.Size = new Size(m_button.Width, m_button.Height);
            }
        }
    }
}
