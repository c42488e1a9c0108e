/*
 * Keeps a size-bounded map that evicts the least recently used key. The base dictionary maps each
 * key to a node of a doubly linked list whose head is the most recently touched entry, and
 * hashList maps each node back to its key. Reads through the indexer and Contains move a node to
 * the head, and inserting a new key at or above Capacity first drops the key of the tail node.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	public class RecentlyUsedHash: DictionaryBase
	{
		private int maxSize;
		private int instanceId;
		private DoubleLinkedList linkedlist = new DoubleLinkedList();
		// This hash table stores a reverse pointer to the key in the MRU
		private HybridDictionary hashList = new HybridDictionary();

		public RecentlyUsedHash(int instanceId)
		{
			this.instanceId = instanceId;
			maxSize = Config.getMaxCacheSize();
		}

		public Object this[object key]
		{
			get
			{
				DoubleLinkedList.LinkItem value = (DoubleLinkedList.LinkItem)Dictionary[key];

				if (value == null)
					return null;
				else
				{
					linkedlist.MoveToHead(value);
					return value.Item;
				}
			}
			set
			{
				DoubleLinkedList.LinkItem listnode = null;

				// An existing key is updated in place and moved to the head without any eviction;
				// only a new key goes through Add.
				if (Dictionary.Contains(key))
				{
					listnode = (DoubleLinkedList.LinkItem)Dictionary[key];
					listnode.Item = value;
					linkedlist.MoveToHead(listnode);
					Dictionary[key] = listnode;
					hashList[listnode] = key;
				}
				else
				{
					Add(key,value);
				}
			}
		}

		public ICollection Keys
		{
			get	{return Dictionary.Keys;}
		}

		public ICollection Values
		{
			get
			{
				ArrayList values = new ArrayList(Dictionary.Count);
				// Returns a snapshot of the stored items in the hash table's order, not in recency
				// order.
				foreach (DoubleLinkedList.LinkItem linkitem in Dictionary.Values)
					values.Add(linkitem.Item);
				return values;
			}
		}

		public void Add(object key, object value)
		{
			// The node is prepended before Dictionary.Add, whose OnInsert may evict, so when the
			// map is full the tail is the oldest existing entry rather than this one. For example,
			// with Capacity 3 and 3 keys, one key is removed and one added.
			DoubleLinkedList.LinkItem linkitem = linkedlist.Prepend(value);
			// Now we set up reverse pointers
			Dictionary.Add(key,linkitem);
			hashList[linkitem] = key;
		}

		public bool Contains(object key)
		{
			bool result = Dictionary.Contains(key);
			if (result)
			{
				linkedlist.MoveToHead((DoubleLinkedList.LinkItem)Dictionary[key]);
			}
			return result;
		}

		public void Remove(object key)
		{
			DoubleLinkedList.LinkItem linkitem = (DoubleLinkedList.LinkItem)Dictionary[key];

			Dictionary.Remove(key);
			if (linkitem != null) 
			{
				linkedlist.RemoveItem(linkitem);
				hashList.Remove(linkitem);
			}
		}

		protected override void OnInsert(object key, object value)
		{
			// adding new item, check if list is too large. 
			if (Dictionary.Keys.Count >= maxSize)
			{
				// Remove oldest
				DoubleLinkedList.LinkItem lasttail = linkedlist.TailLink;
				if (lasttail != null)
				{
					object lastKey = hashList[lasttail];
					Remove(lastKey);
				}
			}
		}

		protected override void OnRemove(object key, object value)
		{
		}

		protected override void OnSet(object key, object oldValue, object newValue)
		{
		}

		protected override void OnValidate(object key, object value)
		{
		}

		public int Capacity
		{
			get {return maxSize;}
			set {maxSize = value;}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(System.Convert.ToInt32(maxSize));

			sb.Append("[");

			foreach (object o in linkedlist)
			{
				if (sb.Length > 1)
				{
					sb.Append(", ");
				}

				sb.Append(o.ToString());
			}

			sb.Append("]");

			return sb.ToString();
		}
	}
}
