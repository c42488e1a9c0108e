using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// Bounded cache ordered by recency. Dictionary maps each key to its list link, and hashList
	/// maps each link back to its key, so the tail entry can be evicted without a search.
	/// </summary>
	public class RecentlyUsedHash : DictionaryBase
	{
		// Private instance data
		private DoubleLinkedList linkedlist = new DoubleLinkedList();
		private HybridDictionary hashList = new HybridDictionary();
		private int maxSize;
		private int instanceId;
		
		public RecentlyUsedHash(int instanceId)
		{
			this.instanceId = instanceId;
			maxSize = Config.getMaxCacheSize();
		}
			
		/// <summary>
		/// Gets or Sets item with the specified key
		/// </summary>
		public object this[ object key ]
		{
			get
			{
				// A read counts as a use: a found entry moves to the head. A missing key returns
				// null rather than throwing.
				DoubleLinkedList.LinkItem li = (DoubleLinkedList.LinkItem)Dictionary[key];
				if (li == null)
					return null;
				linkedlist.MoveToHead(li);
				return li.Item;
			}
			set
			{
				DoubleLinkedList.LinkItem val = null;
				if (Dictionary.Contains(key) == true)
				{
					// An existing key keeps its link and only its value is replaced, so hashList
					// still points at the right key.
					val = (DoubleLinkedList.LinkItem) Dictionary[key];
					val.Item = value;
					linkedlist.MoveToHead(val);
					Dictionary[key] = val;
					hashList[val] = key;
				}
				else
					Add(key,value);
			}
		}
		
		/// <summary>
		/// Gets a collection containing the keys in the Dictionary
		/// </summary>
		public ICollection Keys
		{
			get { return (Dictionary.Keys); }
		}
		
		/// <summary>
		/// Gets a collection containing the values in the Dictionary
		/// </summary>
		public ICollection Values
		{
			get
			{
				ArrayList values = new ArrayList(Dictionary.Count);
				foreach (DoubleLinkedList.LinkItem li in Dictionary.Values)
					values.Add(li.Item);
				return (values);
			}
		}
		
		/// <summary>
		/// Add a new item with the specified key and value.
		/// </summary>
		public void Add( object key, object value)
		{
			// The new link is prepended before Dictionary.Add calls OnInsert. When there is more
			// than one link, eviction therefore takes the old tail and not the new entry.
			DoubleLinkedList.LinkItem li = linkedlist.Prepend(value);
			Dictionary.Add(key, li);
			hashList[li] = key;
		}
		
		/// <summary>
		/// Find item with specified key.
		/// </summary>
		public bool Contains( object key)
		{
			bool retVal;
			retVal = Dictionary.Contains(key);
			// Checking for a key also refreshes its recency.
			if (retVal == true)
				linkedlist.MoveToHead((DoubleLinkedList.LinkItem)Dictionary[key]);
            return retVal;
		}
		
		/// <summary>
		/// Removes item with specified key.
		/// </summary>
		public void Remove( object key)
		{
			// A missing key gives a null link. Removal is then a no-op on both maps.
			DoubleLinkedList.LinkItem li = (DoubleLinkedList.LinkItem)Dictionary[key];
			Dictionary.Remove(key);
			if (li != null)
			{
				linkedlist.RemoveItem(li);
				hashList.Remove(li);
			}
		}

		/// <summary>
		/// Called before an item is inserted 
		/// Need to delete old object
		/// </summary>
		protected override void OnInsert(Object key, Object value)
		{
			// Evicts at most one entry per insert, which holds the count at maxSize. Example: with
			// maxSize 3, adding a fourth key drops the least recently used one. A lowered Capacity
			// only takes effect as later inserts happen.
			if (Dictionary.Keys.Count >= maxSize )
			{
				DoubleLinkedList.LinkItem li = linkedlist.TailLink;
				if (li != null)
				{
					Object oldKey = hashList[li];
					Remove(oldKey);
				}
			}
		}
		

		/// <summary>
		/// Called when an item is removed
		/// </summary>
		protected override void OnRemove(Object key, Object value)
		{
		}
		
		/// <summary>
		/// Called when attempting to set an item
		/// </summary>
		protected override void OnSet(Object key, Object oldValue, 
			Object newValue)
		{
		}
		
		/// <summary>
		/// Called when attempting to validate an item
		/// </summary>
		protected override void OnValidate(Object key, Object value)
		{
		}

		/// <summary>
		/// Gets or sets the capacity of the cache
		/// </summary>
		public int Capacity
		{
			get { return (maxSize); }
			set { maxSize = value; }
		}

		/// <summary>
		/// Displays the last order of usage of this hash
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(Convert.ToInt32(maxSize));
			sb.Append("[");
			// Lists the values from most to least recently used.
			foreach(object li in linkedlist)
			{
				if (sb.Length > 1)
					sb.Append(", ");
				sb.Append(li.ToString());

			}
			sb.Append("]");
			return sb.ToString();
		}
	}
}
