/*
 * Holds a string-keyed collection of APM_BaseStep objects backed by a single Hashtable, with every
 * member delegating to innerHash. The explicit IDictionary members cast object keys and values to
 * string and APM_BaseStep, so a value of another type throws InvalidCastException; null passes the
 * cast. The nested enumerator wraps the hashtable's own enumerator and exposes typed Key and
 * Value. Clone and Synchronized each return a new wrapper whose innerHash is replaced by a cloned
 * or synchronized table.
 */
using System.Collections;

namespace com.precise.shared.i3WizardFramework
{
    /// <summary>
    /// Summary description for WizardSteps.
    /// </summary>
    public class APM_WizardStepDictionary : IDictionary, System.ICloneable
    {
        /// <summary>
        /// Hashtable order is unspecified, so enumeration does not follow insertion order.
        /// </summary>
        protected Hashtable innerHash;

        public class APM_WizardStepDictionaryEnumerator : IDictionaryEnumerator
        {
            IDictionaryEnumerator innerEnumerator;

            /// <summary>
            /// As with any Hashtable enumerator, changing the dictionary during enumeration makes
            /// the next MoveNext throw.
            /// </summary>
            internal APM_WizardStepDictionaryEnumerator(APM_WizardStepDictionary enumerable)
            {
                this.innerEnumerator = enumerable.innerHash.GetEnumerator();
            }

            public string Key
            {
                get
                {
                    // Throws InvalidCastException if a non-string key entered through the
                    // IDictionary constructor, which copies without type checks.
                    return (string)this.innerEnumerator.Key;
                }
            }

            object IDictionaryEnumerator.Key
            {
                get
                {
                    return Key;
                }
            }

            public APM_BaseStep Value
            {
                get
                {
                    return (APM_BaseStep)this.innerEnumerator.Value;
                }
            }

            object IDictionaryEnumerator.Value
            {
                get
                {
                    return Value;
                }
            }

            public DictionaryEntry Entry
            {
                get
                {
                    return this.innerEnumerator.Entry;
                }
            }

            #region IEnumerator members

            public void Reset()
            {
                this.innerEnumerator.Reset();
            }

            public bool MoveNext()
            {
                return this.innerEnumerator.MoveNext();
            }

            object IEnumerator.Current
            {
                get
                {
                    // For a Hashtable this is a boxed DictionaryEntry, the same pair that Entry
                    // returns.
                    return this.innerEnumerator.Current;
                }
            }

            public DictionaryEntry Current
            {
                get
                {
                    return Entry;
                }
            }

            #endregion
        }

        public APM_WizardStepDictionary()
        {
            innerHash = new Hashtable();
        }

        /// <summary>
        /// Entries are copied without checking their types; a mismatch only surfaces when read
        /// through the typed members.
        /// </summary>
        public APM_WizardStepDictionary(System.Collections.IDictionary dictionary)
        {
            innerHash = new Hashtable(dictionary);
        }

        /// <summary>
        /// The new table has its own entries but refers to the same step objects as the original.
        /// </summary>
        public APM_WizardStepDictionary(APM_WizardStepDictionary original)
        {
            innerHash = new Hashtable(original.innerHash);
        }

        public APM_WizardStepDictionary(int capacity)
        {
            innerHash = new Hashtable(capacity);
        }

        /// <summary>
        /// Skips the first index entries and adds the rest to wsc. Keys and Values of one Hashtable
        /// enumerate in matching order, so the pairs line up. For example, with Count 5 and index
        /// 2, the third to fifth entries are added. Index should lie between 0 and Count, and Add
        /// throws if wsc already holds one of the keys.
        /// </summary>
        public void CopyTo(APM_WizardStepDictionary wsc, int index)
        {
            IEnumerator keys = this.Keys.GetEnumerator();
            IEnumerator vals = this.Values.GetEnumerator();
            int sz = this.Count;

            for (int i = 0; i < index; ++i)
            {
                keys.MoveNext();
                vals.MoveNext();
            }
            for (int i = index; i < sz; ++i)
            {
                keys.MoveNext();
                vals.MoveNext();
                wsc.Add((keys.Current as string), (vals.Current as APM_BaseStep));
            }
        }

        /// <summary>
        /// foreach over this enumerator yields DictionaryEntry items through Current.
        /// </summary>
        public APM_WizardStepDictionaryEnumerator GetEnumerator()
        {
            return new APM_WizardStepDictionaryEnumerator(this);
        }

        System.Collections.IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return new APM_WizardStepDictionaryEnumerator(this);
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The clone is shallow: a new table whose values are the same step objects.
        /// </summary>
        public APM_WizardStepDictionary Clone()
        {
            APM_WizardStepDictionary htClone = new APM_WizardStepDictionary();
            htClone.innerHash = (Hashtable)this.innerHash.Clone();
            return htClone;
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region IDictionary Members
        /// <summary>
        /// Removing a key that is not present does nothing, as with Hashtable.
        /// </summary>
        public void Remove(string key)
        {
            this.innerHash.Remove(key);
        }

        void System.Collections.IDictionary.Remove(object key)
        {
            Remove((string)key);
        }
        public bool Contains(string key)
        {
            return this.innerHash.Contains(key);
        }

        bool System.Collections.IDictionary.Contains(object key)
        {
            return Contains((string)key);
        }
        public void Clear()
        {
            this.innerHash.Clear();
        }
        /// <summary>
        /// A duplicate key throws ArgumentException and a null key throws ArgumentNullException.
        /// </summary>
        public void Add(string key, APM_BaseStep value)
        {
            this.innerHash.Add(key, value);
        }

        void System.Collections.IDictionary.Add(object key, object value)
        {
            this.Add((string)key, (APM_BaseStep)value);
        }
        public bool IsReadOnly
        {
            get { return this.innerHash.IsReadOnly; }
        }

        /// <summary>
        /// Getting a missing key returns null, while setting adds a new entry or replaces the
        /// existing one.
        /// </summary>
        public APM_BaseStep this[string key]
        {
            get
            {
                return (APM_BaseStep)this.innerHash[key];
            }
            set
            {
                this.innerHash[key] = value;
            }
        }

        object System.Collections.IDictionary.this[object key]
        {
            get
            {
                return this[(string)key];
            }
            set
            {
                this[(string)key] = (APM_BaseStep)value;
            }
        }

        public ICollection Values
        {
            get { return this.innerHash.Values; }
        }

        public bool ContainsKey(string key)
        {
            return this.innerHash.ContainsKey(key);
        }

        public bool ContainsValue(APM_BaseStep value)
        {
            return this.innerHash.ContainsValue(value);
        }

        public ICollection Keys
        {
            get { return this.innerHash.Keys; }
        }

        public bool IsFixedSize
        {
            get { return this.innerHash.IsFixedSize; }
        }
        #endregion

        #region ICollection Members
        public void CopyTo(System.Array array, int index)
        {
            this.innerHash.CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return this.innerHash.IsSynchronized; }
        }

        public int Count
        {
            get { return this.innerHash.Count; }
        }

        public object SyncRoot
        {
            get { return this.innerHash.SyncRoot; }
        }

        /// <summary>
        /// Hashtable.Synchronized wraps the same table, so changes made through either wrapper are
        /// seen by both.
        /// </summary>
        public APM_WizardStepDictionary Synchronized()
        {
            APM_WizardStepDictionary syncWsc = new APM_WizardStepDictionary();
            syncWsc.innerHash = Hashtable.Synchronized(innerHash);
            return syncWsc;
        }
        #endregion
    }
}
