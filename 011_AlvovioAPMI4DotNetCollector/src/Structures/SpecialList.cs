using System;

namespace Alvovio.APM.I4DotNet.Collector.Structures
{
   /// <summary>
   /// Node shared by both lists. Next on a list's tail sentinel points at the last real node, not
   /// at a successor.
   /// </summary>
   public class SingleLinkNode
   {
      public SingleLinkNode Next;
      public Object Item;
   }


   /// <summary>
   /// Queue with head and tail sentinels. The last remaining node is emptied but left linked, so
   /// concurrent iteration does not lose the link that appends use.
   /// </summary>
   public class SpecialList
   {
      private SingleLinkNode head;
      private SingleLinkNode tail;
      private Boolean lastNotRemoved;

      public SpecialList()
      {
         head = new SingleLinkNode();
         tail = new SingleLinkNode();
         lastNotRemoved = false;

         // empty list
         head.Next = tail;
         // tail.Next always points at the last real node, or at head when the list is empty.
         // AddToTail relies on this to append in O(1).
         tail.Next = head;
      }

      public void AddToTail(Object item)
      {
         SingleLinkNode newTail = new SingleLinkNode();
         newTail.Item = item;

         newTail.Next = tail;

         // swap and insert
         SingleLinkNode oldTail = tail.Next;
         tail.Next = newTail;
         // In an empty list, oldTail is head, so this also sets head.Next to the first node.
         oldTail.Next = newTail;
      }

      public void ThreadSafeAddToTail(Object item)
      {
         // Only appends are serialized. RemoveFromHead takes no lock.
         lock (tail) AddToTail(item);
      }

      /// <summary>
      /// Skips the node that was emptied but left in place by the previous removal.
      /// </summary>
      private SingleLinkNode NextNotRemoved()
      {
         if (!lastNotRemoved)
            return head.Next;
         else
         {
            SingleLinkNode current = head.Next;
            return current.Next;
         }
      }

      public Object RemoveFromHead()
      {
         // move head and remove 
         SingleLinkNode current = NextNotRemoved();
         if (current == tail)
            return null;
         else
         {
            if (head.Next != current)
            {
               // could not remove because the head
               // had already been moved but not yet removed
               // before the next iteration we must remove the current
               head.Next = current;
               lastNotRemoved = false;
            }

            // remove head
            SingleLinkNode removed = current;
            if (removed.Next == tail)
            {  // last node is about to be removed
               // The node stays attached as tail.Next's target. The next removal first unlinks it,
               // or a later append links past it.
               lastNotRemoved = true;

               // retrieve the item
               Object item = removed.Item;

               // remove the item but keep the node in the list
               // because we might be iterating
               removed.Item = null;

               return item;
            }

            // move head to next and return the item
            head.Next = removed.Next;
            return removed.Item;
         }
      }
   }
}
