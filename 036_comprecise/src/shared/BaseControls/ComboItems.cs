/*
 * Keeps the real item objects in a private ComboBox.ObjectCollection while sending each item's
 * ToString text to the owning PreciseCombo's list through AddItem. Add and AddRange update both
 * sides, and Clear empties both. Lookups such as Contains, IndexOf and getValueByIndex read only
 * the object collection.
 */
namespace com.precise.shared.BaseControls
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    
    public class ComboItems
    {
        private PreciseCombo m_preciseCombo;
        private ComboBox.ObjectCollection m_realItems;

        /// <summary>
        /// A plain field, not computed on read. Add and AddRange copy the collection's count into
        /// it, and Clear sets it to 0.
        /// </summary>
        public int Count;

        public ComboItems(PreciseCombo preciseCombo)
        {
            this.m_preciseCombo = preciseCombo;
            // The new ComboBox is created only so the ObjectCollection has an owner. It is not
            // stored anywhere else.
            this.m_realItems = new ComboBox.ObjectCollection(new ComboBox());
        }

        public int Add(object item)
        {
            this.m_preciseCombo.AddItem(item.ToString());
            int count = this.m_realItems.Add(item);
            Count = m_realItems.Count;
            return count;
        }

        public void AddRange(object[] items)
        {
            foreach (Object o in items)
            {
                m_preciseCombo.AddItem(o.ToString());
            }
            m_realItems.AddRange(items);
            Count = m_realItems.Count;
        }

        public void Clear()
        {
            this.m_realItems.Clear();
            this.m_preciseCombo.Clear();
            Count = 0;
        }

        public bool Contains(object value)
        {
            return this.m_realItems.Contains(value);
        }

        public IEnumerator GetEnumerator()
        {
            return this.m_realItems.GetEnumerator();
        }

        public int IndexOf(object value)
        {
            for (int i = 0; i < m_realItems.Count; i++)
            {
                // The comparison uses each item's ToString text. A string argument finds the first
                // item whose text matches, so IndexOf("5") returns the index of an item that
                // prints as "5".
                if (m_realItems[i].ToString().Equals(value))
                {
                    return i;
                }
            }
            return -1;
        }

        public object getValueByIndex(int index)
        {
            // -1 or an empty collection gives null. Any other index goes straight to the
            // collection indexer.
            if (index == -1 || m_realItems.Count == 0)
            {
                return null;
            }
            return m_realItems[index];
        }
    }
}
