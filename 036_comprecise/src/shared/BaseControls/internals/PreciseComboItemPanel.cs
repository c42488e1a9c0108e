/*
 * Holds a name and a bitmap snapshot of a panel, which the constructor renders once at the given
 * width and height. ToString returns the name, so a control that displays items by ToString shows
 * it, and getBitmap returns the stored image.
 */
using System.Drawing;

namespace com.precise.shared.BaseControls.internals
{
    public class PreciseComboItemPanel
    {
        private string m_name;
        private Bitmap m_bitmap;
        public PreciseComboItemPanel(string name, PrecisePanel panel,int width,int height)
        {
            m_name = name;
            m_bitmap = new Bitmap(width, height);
            panel.DrawToBitmap(m_bitmap, new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height));
        }
        public override string ToString()
        {
            return m_name;
        }
        public Bitmap getBitmap()
        {
            return m_bitmap;
        }
        
    }
}
