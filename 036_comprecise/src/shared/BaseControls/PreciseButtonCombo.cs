/*
 * Adds a drop-down list to a PreciseButton. The panel holds the button at its top and a hidden
 * PreciseListBox right below it, and a mouse press on the button opens or closes the list. Each
 * item added grows both the list and the panel by 15 pixels, and items carrying the disabled
 * prefix cannot be chosen. Choosing an enabled item stores it as the value, shows it on the
 * button, hides the list and raises Changed. The hosting code calls addToParent first and then
 * initMouseListeners, so that clicks elsewhere on the step, the form or other combos close an open
 * list.
 */
namespace com.precise.shared.BaseControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// this is the class for adding combobox like behaviour to every PreciseButton instances.
    /// </summary>
    public class PreciseButtonCombo : PrecisePanel
    {
        #region private members and constructor
        /// <summary>
        /// Items starting with this text stay in the list but are ignored when chosen;
        /// addDisabledItem prepends it, so the stored item, and any default value set through it,
        /// keeps the prefix.
        /// </summary>
        private const string DISABLED_ITEM_PREFIX = @"\";

        private PreciseButton m_button;
        /// <summary>
        /// Last chosen or default item text; null until addItem marks a default or the user picks
        /// an enabled item.
        /// </summary>
        private string m_value;
        
        public PreciseStep m_parentStep;
        /// <summary>
        /// The drop-down is a child of this panel, so it only shows while the panel is tall enough
        /// to include it; addItem keeps this true by growing both by the same amount.
        /// </summary>
        private PreciseListBox m_list = new PreciseListBox(
            Color.White, Color.Black, Color.FromArgb(220, 230, 244));

        public PreciseButtonCombo()
        {
            m_button = new PreciseButton();
            Controls.Add(m_button);
            m_button.Location = new Point(0, 0);
            m_button.SetImagePrefix("down_arrow_");
            this.BackColor = System.Drawing.Color.Transparent;

            // The starting size covers only the button; the list area adds no height until items
            // are added.
            this.Size = new Size(m_button.Width, m_button.Height);

            Controls.Add(m_list);
            m_list.Location = new Point(m_button.Location.X, m_button.Height);
            m_list.ScrollAlwaysVisible = false;
            m_list.IntegralHeight = true;
            // Starts at zero height and hidden; each addItem adds 15 pixels.
            m_list.Size = new Size(this.Width, 0);
            m_list.Visible = false;
            m_button.MouseDown += new MouseEventHandler(Button_MouseDown);
            m_button.GotFocus += new EventHandler(Button_GotFocus);
            m_list.SelectedValueChanged += new EventHandler(List_SelectedValueChanged);
        }
        #endregion  constructor

        #region private implemented methods

        ///<summary>
        ///Sets the visible property of the list control to false.
        ///</summary>
        ///<param name="sender">The clicked control.</param>
        ///<param name="e">The event arguments.</param>
        private void step_Click(object sender, EventArgs e)
        {
            m_list.Visible = false;
        }

        private void Button_GotFocus(object sender, EventArgs e)
        {
            m_button.Focus();
        }

        #endregion
        #region public methods
        
        #region events

        public event ChangedEventHandler Changed;

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }
        #endregion

        public void SetEnabled(bool enabled)
        {
            m_button.Enabled = enabled;
            m_list.Enabled = enabled;
        }

        public void addToParent(PreciseStep step)
        {
            step.Controls.Add(this);
        }

        public void initMouseListenersForControl(Control control)
        {
            // Clicking the given control closes the list; the control and its direct children are
            // hooked.
            control.Click += new EventHandler(step_Click);
            ClickListen(control);
        }

        public void initMouseListeners(PreciseStep step)
        {
            ClickListen(step);
            // TopLevelControl is null until the combo sits under a form, and ClickListen then
            // hooks nothing, so this call needs addToParent to have run first.
            ClickListen(this.TopLevelControl);
        }

        /// <summary>
        /// Hooks step_Click on the given control and on its direct children only, not on deeper
        /// descendants. Other PreciseButtonCombo children also get their inner button and list
        /// hooked, so using another combo closes this list. This combo is skipped so that its own
        /// button does not close its list. The type check is exact, so subclasses are treated as
        /// plain controls.
        /// </summary>
        private void ClickListen(Control controlParent)
        {
            if (controlParent == null)
            {
                return;
            }

            // If subscribing fails, the children are left unhooked as well.
            try
            {
                controlParent.Click += new EventHandler(step_Click);
            }
            catch (Exception)
            {
                return;
            }

            foreach (Control childControl in controlParent.Controls)
            {
                if (childControl.GetType() == typeof(PreciseButtonCombo))
                {
                    if (childControl == this)
                    {
                        continue;
                    }

                    ListenPreciseButtonCombo((PreciseButtonCombo) childControl);
                }

                childControl.Click += new EventHandler(step_Click);
            }
        }

        private void ListenPreciseButtonCombo(PreciseButtonCombo buttonCombo)
        {
            buttonCombo.m_button.Click += new EventHandler(step_Click);
            buttonCombo.m_list.Click += new EventHandler(step_Click);
        }

        private void PreciseButtonCombo_LostFocus(object sender, EventArgs e)
        {
            m_list.Visible = false;
        }

        public void clearItems()
        {
            m_list.Items.Clear();
            // Resets the list to 150 by 0 and the panel to 100 wide at button height, leaving no
            // list area.
            m_list.Size = new Size(150, 0);
            this.Size = new Size(100, m_button.Height);
        }

        public void addDisabledItem(string item, bool defaultValue)
        {
            addItem(DISABLED_ITEM_PREFIX + item, defaultValue);
        }

        public void addItem(string item, bool defaultValue)
        {
            m_list.Items.Add(item);

            if (defaultValue == true)
            {
                m_value = item;
                m_button.Text = item;
            }

            // Both widths are fixed at 100 and both heights grow by 15 per item, so three items
            // give a 45-pixel list and a panel of button height plus 45.
            m_list.Size = new Size(100, m_list.Size.Height + 15);
            this.Size = new Size(100, this.Size.Height + 15);
        }

        private void List_SelectedValueChanged(object sender, EventArgs e)
        {
            // The sender is always m_list, the only control this handler is attached to.
            PreciseListBox listBox = (PreciseListBox) sender;
            if (listBox.SelectedItem == null)
            {
                return;
            }

            string strItem = (string) listBox.SelectedItem;
            // Choosing a disabled entry changes nothing: the list stays open, the value stays and
            // Changed is not raised.
            if (strItem.StartsWith(DISABLED_ITEM_PREFIX))
            {
                return;
            }

            m_value = (string) listBox.SelectedItem;
            m_button.Text = m_value;

            // The list is hidden before Changed fires, so handlers already see the closed combo
            // and the new value.
            m_list.Visible = false;
            OnChanged(e);
        }

        private void Button_MouseDown(object sender, EventArgs e)
        {
            m_list.Visible = !m_list.Visible;
        }

        private void Button_MouseClick(object sender, EventArgs e)
        {
            m_list.Visible = false;
            OnChanged(e);
        }

        public string getValue()
        {
            // Returns the text as stored, including the disabled prefix if a disabled default was
            // set.
            return m_value;
        }
        #endregion
    }
}
