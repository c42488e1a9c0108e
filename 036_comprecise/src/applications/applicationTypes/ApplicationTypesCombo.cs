/*
 * Wraps a drop-down list of application type names so that hovering a name in the open list shows
 * a preview bitmap in a side panel framed by two shadow strips. AddType registers each name with
 * an item built from its map. A hover stores the name in m_currentHoverType, which the side
 * panel's Paint handler uses to pick the bitmap. The side panel and the shadows are not children
 * of this control: they are added to its parent, so their positions are worked out from this
 * control's Location in the parent's coordinates. A click or Return commits through SetComboText,
 * which raises OnApplicationTypeChange only on a real change, and CloseMe hides the popups and
 * shrinks the panel back to the combo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using com.precise.applications.map;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.BaseControls.internals;

namespace com.precise.applications.applicationTypes
{
    public class ApplicationTypesCombo : PrecisePanel
    {
        
        #region members
        /// <summary>
        /// Fixed width of the combo and its list; also the x offset at which the preview panel and
        /// the right-side shadows start.
        /// </summary>
        private const int LIST_WIDTH = 161;
        public const String IMAGE_APPLICATION_TYPE_SHADOW_VERTICAL = "application_type_shadow_height";
        public const String IMAGE_APPLICATION_TYPE_SHADOW_HORIZONTAL = "application_type_shadow_width";
        /// <summary>
        /// Keyed by type name. AddType ignores a name that is already present, so each name has
        /// exactly one item.
        /// </summary>
        private Dictionary<String, PreciseComboItemPanel> m_maps = new Dictionary<string, PreciseComboItemPanel>();
        public String SelectedItem = null;
        public delegate void ChangeEventHandler();
        public event ChangeEventHandler OnApplicationTypeChange;

        private PreciseCombo m_combo;
        private PrecisePanel m_mapPanel;
        private PrecisePanel m_shadowHorizontal;
        private PrecisePanel m_shadowVertical;
        /// <summary>
        /// Name under the mouse in the open list. It is reset to null on each open, so Return
        /// without a hover keeps the current text and the preview paints nothing.
        /// </summary>
        private String m_currentHoverType;
        #endregion


        #region ctor/parent
        public ApplicationTypesCombo()
        {
            ComponentAddCombo();
            ComponentAddMapPanel();
            m_shadowHorizontal.Visible = false;
            m_shadowVertical.Visible = false;

            ParentChanged += ApplicationTypesCombo_ParentChanged;
        }

        void ApplicationTypesCombo_ParentChanged(object sender, EventArgs e)
        {
            
            if (Parent == null)
            {
                return;
            }
            // The popups become siblings of this panel so they can draw outside its bounds; every
            // position set for them adds this control's Location for that reason.
            Parent.Controls.Add(m_mapPanel);
            Parent.Controls.Add(m_shadowHorizontal);
            Parent.Controls.Add(m_shadowVertical);
        }
        #endregion


        #region properties
        /// <summary>
        /// Hides the base Width rather than overriding it, so the Refresh runs only when the
        /// property is set through this type.
        /// </summary>
        public new int Width
        {
            set
            {
                base.Width = value;
                Refresh();
            }
            get
            {
                return base.Width;
            }
        }
        #endregion

        #region create map
        private void ComponentAddMapPanel()
        {
            m_mapPanel = new PrecisePanel();
            m_mapPanel.ColorBorder = Color.Black;
            m_mapPanel.Paint += m_mapPanel_Paint;
            m_shadowHorizontal = new PrecisePanel();
            m_shadowHorizontal.BackColor = Color.FromArgb(182, 182, 182);
            m_shadowHorizontal.BackgroundImage = ImageManager.GetImage(IMAGE_APPLICATION_TYPE_SHADOW_HORIZONTAL);
            m_shadowHorizontal.Height = 5;
            m_shadowVertical = new PrecisePanel();
            m_shadowVertical.BackColor = Color.FromArgb(182, 182, 182);
            m_shadowVertical.BackgroundImage = ImageManager.GetImage(IMAGE_APPLICATION_TYPE_SHADOW_VERTICAL);
            m_shadowVertical.Width = 5;
        }
        #endregion

        #region create combo
        private void ComponentAddCombo()
        {
            m_combo = new PreciseCombo();
            m_combo.AutoFilter = false;
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_combo.Width = LIST_WIDTH;

            Controls.Add(m_combo);
            m_combo.Location = new Point(1, 1);
            // allow to put new listeners to click event
            m_combo.UpdateClickEvent = false;
            m_combo.OnDropDownOpen += m_combo_OnDropDownOpen;
            m_combo.OnDropDownClose += m_combo_OnDropDownClose;
            // Enable on hover
            m_combo.GetComboListBox().LabelClick += ApplicationTypesCombo_LabelClick;
            m_combo.GetComboListBox().LabelHover += ApplicationTypesCombo_LabelHover;
            m_combo.KeyDown += m_combo_KeyDown;
        }

        private void m_combo_OnDropDownClose()
        {
          
            CloseMe();
        }

        private void m_combo_OnDropDownOpen()
        {
            m_currentHoverType = null;
            BringToFront();
            // When the list opens, the shadows frame only the list; ShowShadowPanel moves them
            // around the preview panel on the first hover.
            SetShadowLocation( true);
            m_mapPanel.BringToFront();
        }

        private void SetShadowLocation(bool leftSide)
        {
            if (leftSide)
            {
                // Example: Location (10,20), combo height 21, list height 100 gives a vertical
                // strip at (172,41) that is 105 high, and a horizontal strip at (11,142) that is
                // 161 wide.
                m_shadowVertical.Location = new Point(Location.X + LIST_WIDTH + 1, Location.Y + m_combo.Height);
                m_shadowHorizontal.Location = new Point(Location.X+1, Location.Y + m_combo.Height + m_combo.ListBoxSizeHeight() + 1);
                m_shadowHorizontal.Width = LIST_WIDTH;
                m_shadowVertical.Height = m_combo.ListBoxSizeHeight() + m_shadowHorizontal.Height;
            }
            else
            {
                // Right side: the vertical strip sits past the preview panel's right edge, and the
                // horizontal strip starts at the preview's left edge with a fixed width of 508.
                m_shadowVertical.Location = new Point(Location.X + LIST_WIDTH + m_mapPanel.Width +1, Location.Y + m_combo.Height);
                m_shadowHorizontal.Location = new Point(Location.X + LIST_WIDTH + 1 , Location.Y + m_mapPanel.Height + m_combo.Height + 1);
                m_shadowHorizontal.Width = 508;
                m_shadowVertical.Height = m_mapPanel.Height + m_shadowHorizontal.Height+2;
            }
            m_shadowHorizontal.Visible = true;
            m_shadowVertical.Visible = true;
            m_shadowVertical.BringToFront();
            m_shadowHorizontal.BringToFront();
        }

        private void m_combo_KeyDown(object sender, KeyEventArgs e)
        {
            // While the list is open, only Return acts: it commits the hovered name, if any, and
            // closes. While it is closed, any key opens the list.
            if (m_combo.DroppedDown)
            {
                if (e.KeyCode == Keys.Return)
                {
                    if (m_currentHoverType != null)
                    {
                        SetComboText(m_currentHoverType);
                    }
                    CloseMe();
                }
            }
            else
            {
                m_combo.DroppedDown = true;
            }
        }

        public PreciseCombo getCombo()
        {
            return m_combo;
        }

        public void UpdateClickEventForAll()
        {
            // Each call adds one more ClickHandlerForClose subscription on every control reached
            // from the top-level window.
            UpdateClickEventForAllRecursive(TopLevelControl);
        }

        private void UpdateClickEventForAllRecursive(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Stops at any instance of this class, which also skips its whole subtree, so clicks
            // inside the combo do not close it.
            if (control.GetType() == GetType())
            {
                return;
            }

            control.Click += ClickHandlerForClose;

            foreach (Control itemControl in control.Controls)
            {
                UpdateClickEventForAllRecursive(itemControl);
            }
        }

        private void ClickHandlerForClose(Object sender, EventArgs e)
        {
            CloseMe();
        }

        public void CloseMe()
        {
            m_shadowHorizontal.Visible = false;
            m_shadowVertical.Visible = false;
            m_mapPanel.Visible = false;
            m_combo.CloseMe();
            // Shrinks back to the combo height plus the 1-pixel offset at which the combo is
            // placed.
            Height = m_combo.Height + 1;
        }
        #endregion

        public void AddType(String name, ApptiersMap map)
        {
            if (m_maps.ContainsKey(name))
            {
                return;
            }
            PreciseComboItemPanel item = new PreciseComboItemPanel(name, map, map.Width, map.Height);
            m_maps.Add(name, item);

            m_combo.Items.Add(name);
            // Placed right of the list and just under the combo. It is recomputed on each add, so
            // the last map's size decides: a 300x200 map gives a 301x201 panel.
            m_mapPanel.Location = new Point(Location.X + m_combo.Location.X + LIST_WIDTH, Location.Y + m_combo.Height + 1);
            m_mapPanel.Width = map.Width + 1;
            m_mapPanel.Height = map.Height + 1;
        }


        #region map paint
        private void m_mapPanel_Paint(object sender, PaintEventArgs e)
        {
             if (m_currentHoverType == null)
             {
                return;
             }

            // The hovered text is used directly as the dictionary key.
            PreciseComboItemPanel item = m_maps[m_currentHoverType];
            if (item == null)
            {
                return;
            }
            
            Bitmap b = item.getBitmap();
            // Drawn at its own size from the panel origin, with no scaling.
            e.Graphics.DrawImage(b, 0, 0, b.Width, b.Height);
        }

        
        private void ShowShadowPanel()
        {
            m_mapPanel.Visible = true;
            SetShadowLocation(false);
            // Invalidating the preview panel makes its Paint handler run again with the new
            // m_currentHoverType.
            this.Invalidate();
            m_shadowHorizontal.Invalidate();
            m_shadowVertical.Invalidate();
            m_mapPanel.Invalidate();
        }
        #endregion


        #region applicationtype list events
        private void ApplicationTypesCombo_LabelHover(Object sender, EventArgs e, String text)
        {
            m_currentHoverType = text;
            ShowShadowPanel();
        }

        private void ApplicationTypesCombo_LabelClick(Object sender, EventArgs e, String text)
        {
            SetComboText(text);
            CloseMe();
        }
        #endregion

        public void SetComboText(String text)
        {
            // Returns early only when both the stored selection and the combo text already match,
            // so re-picking the current type raises no event.
            if (text == SelectedItem && text == m_combo.Text)
            {
                return;
            }
            SelectedItem = text;
            m_combo.Text = text;
            ApplicationTypeChanged();
        }

        public Dictionary<String, PreciseComboItemPanel> GetTypes()
        {
            return m_maps;
        }


        protected virtual void ApplicationTypeChanged()
        {
            // Copying to a local first keeps the null check and the call on the same delegate,
            // even if a handler is removed in between.
            ChangeEventHandler handler = OnApplicationTypeChange;
            if (handler != null) handler();
        }
    }
}
