using System;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// Doubly linked list kept in order of use for RecentlyUsedHash: the head is the most
	/// recently used item, the tail the least recently used one. Enumerates the items head first.
	/// </summary>
	internal sealed class DoubleLinkedList : IEnumerable
	{
		internal sealed class LinkItem
		{
			public object Item;
			internal LinkItem Previous;
			internal LinkItem Next;

			internal LinkItem(object item)
			{
				Item = item;
			}
		}

		private LinkItem head;
		private LinkItem tail;

		internal LinkItem TailLink
		{
			get { return tail; }
		}

		internal LinkItem Prepend(object item)
		{
			LinkItem li = new LinkItem(item);
			li.Next = head;
			if (head != null)
				head.Previous = li;
			head = li;
			if (tail == null)
				tail = li;
			return li;
		}

		internal void MoveToHead(LinkItem li)
		{
			if (li == head)
				return;
			RemoveItem(li);
			li.Next = head;
			head.Previous = li;
			head = li;
		}

		internal void RemoveItem(LinkItem li)
		{
			if (li.Previous != null)
				li.Previous.Next = li.Next;
			else
				head = li.Next;
			if (li.Next != null)
				li.Next.Previous = li.Previous;
			else
				tail = li.Previous;
			li.Previous = null;
			li.Next = null;
		}

		public IEnumerator GetEnumerator()
		{
			for (LinkItem li = head; li != null; li = li.Next)
				yield return li.Item;
		}
	}
}
