using System;

namespace Alvovio.APM.I4DotNet.Collector.Structures {
  /// <summary>
  /// Queue with head and tail sentinels. Unlike SpecialList, it fully unlinks every removed node.
  /// </summary>
  public class SimpleLinkedList {
    private SingleLinkNode head; // pointer to the first item in the list
    private SingleLinkNode tail; // pointer to the last item in the list

    public SimpleLinkedList() {
      head = new SingleLinkNode();
      tail = new SingleLinkNode();

      // empty list
      head.Next = tail;
      tail.Next = head;
    }

    public void AddToTail(Object item) {
      SingleLinkNode newTail = new SingleLinkNode();
      newTail.Item = item;

      newTail.Next = tail;

      // swap and insert
      SingleLinkNode oldTail = tail.Next;
      tail.Next = newTail;
      oldTail.Next = newTail;
    }

    public Object RemoveFromHead() {
      SingleLinkNode removed = head.Next;

      if (removed == tail) return null;//empty list
      // remove head

      head.Next = removed.Next;
      if (tail.Next == removed) tail.Next = head; // the last item was removed
      return removed.Item;
    }

    public SimpleLinkedListIterator GetIterator() {
      return new SimpleLinkedListIterator(head, tail);
    }
  }

  public class SimpleLinkedListIterator {
    private SingleLinkNode tail;
    private SingleLinkNode previousNode = null;
    private SingleLinkNode currentNode;//the first node that is not head

    /// <summary>
    /// The iterator starts on the first real node. Removal links previousNode past the current node.
    /// </summary>
    public SimpleLinkedListIterator(SingleLinkNode head, SingleLinkNode tail) {
      this.tail = tail;
      currentNode = head; //if list is empty - same as tail
      Next();
    }

    public Boolean HasCurrent() {
      return (currentNode != null && currentNode!= tail);
    }

    public Object Current() {
      return currentNode.Item;
    }

    public Boolean Next() {
      previousNode = currentNode;
      // Advancing from tail wraps back to head, because tail.Next points into the list.
      currentNode = currentNode.Next;//if current == tail - next = head
      return HasCurrent();
    }

    public Boolean Remove() {//remove the current element. moving the cursor to the next element
      previousNode.Next = currentNode.Next;
      if (tail.Next == currentNode) tail.Next = previousNode; // the last item was removed
      currentNode = currentNode.Next;

      return HasCurrent();
    }
  }
}
