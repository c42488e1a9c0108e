/*
 * Tracks nesting of tracked calls on one stack, grouping consecutive begins with the same handled
 * flag into one element that counts its depth. actualStackDepth counts all open calls and
 * handledStackDepth only handled ones; each begin needs one markEnd, and ending or querying with
 * nothing open throws.
 */
using System;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using System.Net.Sockets;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	public class HandledInvocationsStack
	{
		private int handledStackDepth;
		private int actualStackDepth;
		
		public int HandledStackDepth
		{
			get
			{
				return handledStackDepth;
			}			
		}


		public int ActualStackDepth
		{
			get
			{
				return actualStackDepth;
			}			
		}


		public bool wasCurrentHandled()
		{
			if (actualStackDepth == 0)
			{
				throw new Exception("Push/pop mismatch");
			}
			return ((StackElement)stack.Peek()).handled;
		}

		public void markHandledBegin()
		{
			// Example: handled, handled, not handled gives elements [handled depth 2, not handled
			// depth 1], actual depth 3, handled depth 2; one markEnd then pops the not-handled
			// element.
			if (stack.Count == 0 || !((StackElement)stack.Peek()).handled)
			{
				stack.Push(new StackElement());
				((StackElement)stack.Peek()).handled = true;
			}
			actualStackDepth++;
			((StackElement)stack.Peek()).depth++;
			handledStackDepth++;
		}

		public void  markNotHandledBegin()
		{
			if (stack.Count == 0 || ((StackElement)stack.Peek()).handled)
			{
				stack.Push(new StackElement());
				((StackElement)stack.Peek()).handled = false;
			}
			actualStackDepth++;
			((StackElement)stack.Peek()).depth++;
		}
		
		
		public void markEnd()
		{
			if (actualStackDepth == 0)
			{
				throw new Exception("Push/pop mismatch");
			}
			actualStackDepth--;
			if (((StackElement)stack.Peek()).handled)
			{
				handledStackDepth--;
			}
			((StackElement)stack.Peek()).depth--;
			if (((StackElement)stack.Peek()).depth == 0)
			{
				stack.Pop();
			}
		}
		private Stack stack = new Stack() ;
	}

	internal class StackElement
	{
		public bool  handled;
		public int depth;
	}

}
