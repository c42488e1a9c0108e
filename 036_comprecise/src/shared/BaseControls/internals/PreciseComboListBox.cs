/*
 * Shows a list of panel images as the drop-down of a PreciseCombo. Items are PreciseComboItemPanel
 * objects added through AddPanel; they are measured and painted from their bitmaps in owner-draw
 * mode. The constructor places the list under the combo and hooks a close handler onto every
 * control in the combo's top-level tree that exists at that moment. StartWork toggles the list: it
 * is either added to the combo's parent and given focus, or removed. Picking an item copies its
 * text to the combo and closes the list, and a click elsewhere or a loss of focus also closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.precise.shared.BaseControls.internals
{
    public class PreciseComboListBox : System.Windows.Forms.ListBox
    {
        private int m_scrollWidth;
        
        private PreciseCombo m_combo;
        private int m_dropDownItemsAmount;
        private int m_listHeight;

        public PreciseComboListBox(PreciseCombo combo, int heightPerItem, int dropDownItemsAmount, int listHeight)
            : base()
        {
            m_combo = combo;
            m_listHeight = listHeight;
            m_dropDownItemsAmount = dropDownItemsAmount;

            // A scrollbar's width plus 3 pixels, taken off the drop-down width in AddPanel so that
            // item bitmaps fit beside the scrollbar, which is always shown.
            m_scrollWidth = new VScrollBar().Width + 3;

            this.ScrollAlwaysVisible = true;

            // The location is relative to the combo's parent, which is where StartWork adds the
            // list. Subtracting 1 makes the list overlap the combo's bottom edge by one pixel.
            this.Location = new System.Drawing.Point(m_combo.Location.X, m_combo.Location.Y + m_combo.Height - 1);

            // MeasureItem sets each item's real height. ItemHeight remains the default height in
            // AddPanel and is used for sizing in StartWork.
            this.ItemHeight = heightPerItem+4;
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.PreciseComboListBox_DrawItem);
            this.MeasureItem += new MeasureItemEventHandler(PreciseComboListBox_MeasureItem);

            this.Click+=new EventHandler(PreciseComboListBox_Click);
            this.LostFocus += new EventHandler(PreciseComboListBox_LostFocus);

            // If the combo is not on a form yet, TopLevelControl is null and nothing gets hooked.
            UpdateClickEventForAll();
        }

        private void PreciseComboListBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // The index is -1 when the list is empty.
            if (e.Index < 0)
                return;

            Object o = Items[e.Index];
            if (!(o is PreciseComboItemPanel))
            {
                throw new Exception("Wrong usage. Use combo.AddPanel(), and not combo.Items.Add()");
            }
            
            PreciseComboItemPanel panel = (PreciseComboItemPanel)o;

            Bitmap bitmap = panel.getBitmap();

            e.ItemHeight = bitmap.Height;            


        }

        private void UpdateClickEventForAll()
        {
            if (m_combo == null)
                return;

            UpdateClickEventForAllRecursive(m_combo.TopLevelControl);
            
        }

        private void UpdateClickEventForAllRecursive(Control control)
        {
            if (control == null)
                return;

            control.Click += ClickHandlerForClose;

            foreach(Control c in control.Controls)
            {
                UpdateClickEventForAllRecursive(c);
            }
        }

        private void ClickHandlerForClose(object sender, EventArgs e)
        {
            // Clicks on the list itself are left to PreciseComboListBox_Click, which needs to read
            // the selection before the list closes.
            if (sender == this)
                return;

            CompleteWork();
        }

        private void Parent_Click(Object sender, EventArgs e)
        {
            CompleteWork();
        }

        void PreciseComboListBox_LostFocus(object sender, EventArgs e)
        {
            CompleteWork();
        }

        private void PreciseComboListBox_Click(object sender, EventArgs e)
        {
            int selected = this.SelectedIndex;
            // SelectedIndex is -1 when no item is selected.
            if (selected < 0)
                return;

            PreciseComboItemPanel p  =(PreciseComboItemPanel) Items[selected]; 

            m_combo.Text = p.ToString();

            CompleteWork();
        }

        private void PreciseComboListBox_DrawItem(object sender, DrawItemEventArgs e)
        {

            if (e.Index < 0)
                return;

            Object o = Items[e.Index];
            if (!(o is PreciseComboItemPanel))
            {
                throw new Exception("Wrong usage. Use combo.AddPanel(), and not combo.Items.Add()");
            }

            PreciseComboItemPanel panel = (PreciseComboItemPanel)o;

            Bitmap bitmap = panel.getBitmap();

            int offset = 2;

            e.DrawBackground();

            // The bitmap is drawn inset by 2 pixels. The border below is drawn from the item's
            // corner and is one pixel shorter than the bitmap.
            e.Graphics.DrawImage(bitmap, e.Bounds.X + offset, e.Bounds.Y + offset, bitmap.Width, bitmap.Height); 
            
            System.Drawing.Pen borderP = new Pen(Color.Black, 1);
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, bitmap.Width, bitmap.Height-1);
            

            e.Graphics.DrawRectangle(borderP, rect);


            e.DrawFocusRectangle();                       
        }

       

        public void AddPanel(String name, PrecisePanel panel,bool usePanelHeight)
        {
            // Items use the default row height unless the caller asks for the panel's own height.
            int height = ItemHeight;

            if (usePanelHeight)
                height = panel.Height;

            PreciseComboItemPanel p = new PreciseComboItemPanel(name, panel, m_combo.DropDownWidth - m_scrollWidth, height);  
            Items.Add(p);
           
        }

        
        public void StartWork()
        {
            // If the list is already showing, calling StartWork again closes it.
            if (m_combo.Parent.Controls.Contains(this))
            {
                CompleteWork();
            }

            else
            {
                m_combo.Parent.Controls.Add(this);

                // For example, with listHeight 200, dropDownItemsAmount 5 and ItemHeight 24, Min
                // gives 120; with 10 items the final height is 120 + 30 = 150.
                int maxHeight = Math.Min(m_listHeight,m_dropDownItemsAmount * ItemHeight);

                //add 3 so scroll will be decided for us
                this.Size = new Size(m_combo.DropDownWidth, maxHeight + 3 * Items.Count);

                this.BringToFront();
                // Focus is needed so that LostFocus fires later and closes the list.
                this.Focus();
            }
            
        }

        public void CompleteWork()
        {
            // Only the parent link is removed; the items and handlers stay, so StartWork can show
            // the list again.
            m_combo.Parent.Controls.Remove(this);
        }
    }
}
