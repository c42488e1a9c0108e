/*
 * Represents the entry point of a tracked transaction in the smartlink call tree and writes it,
 * with its children, as text for an aggregation slice. createNode admits only begin events that
 * carry a non-blank coloring and whose invocation type is one of the five root kinds checked by
 * isValidSmartlinkTransactionRoot; anything else yields null.
 */
using System;
using System.Collections;
using System.Text;

using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	internal class SmartlinkIncomingNode : SmartlinkNode, ICloneable
	{
		
		private SmartlinkIncomingNode(Event e):base(e)
		{
		}

		public static SmartlinkIncomingNode createNode(Event e)
		{
			if (isValidSmartlinkBeginEvent(e) && isValidSmartlinkTransactionRoot(e))
				return new SmartlinkIncomingNode(e);
			else
				return null;
		}

		public static bool isValidSmartlinkTransactionRoot(Event e)
		{
			return e.InvocationType == MethodTypes.ASPNET ||
				 e.InvocationType == MethodTypes.REMOTING ||
				 e.InvocationType == MethodTypes.WCF ||
				 e.InvocationType == MethodTypes.WebService ||
				 e.InvocationType == MethodTypes.WF;
		}
		
		public static bool isValidSmartlinkBeginEvent(Event e)
		{
			return (e.Coloring.Trim() != "" && (e.EventType == EventTypes.EVENT_BEGIN));
		}
		

		internal override void printDetailedMode(StringBuilder retVal, bool debugMode, long startAggTime)
		{
			// Offset in seconds from the slice start, e.g. startTime 170000 ms and startAggTime
			// 100000 ms give 70.0.
			double startTimeDiff = (startTime - startAggTime) / 1000.0;
			
			// A node still open (endTime -1) that starts past the smartlink interval is left out
			// of this slice, and so are its children.
			if((startTimeDiff > Tracker.SmartlinkInterval ) &&
				endTime == -1)
			{
				if(!Tracker.disableLogger)
				{
					Tracker.WriteToLog("Active node will not be added to DSA as belongs to next slice. "
						+ "incomingColor=" + this.coloringFlag + ", CurrentAdditionColor=" + this.currColorAddition
						+ ", startTime=" + startTime + ", startAggTime=" + startAggTime
						, 0, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE);
				}
				return;
			}

			// Entry timestamp (based on offset from the start time)
			//
			retVal.Append(startTimeDiff).Append(SEPERATOR);
			
			//Time interval (offset-relative)
			//
			if (endTime == -1)
				retVal.Append(Tracker.SmartlinkInterval).Append(SEPERATOR);
			else
				retVal.Append((endTime - startAggTime) / 1000.0).Append(SEPERATOR);
			
			//Incoming Hash Bucket
			//
			retVal.Append(coloringFlag).Append(SEPERATOR);
			
			//Outgoing Hash Bucket
			//
			retVal.Append(currColorAddition).Append(SEPERATOR);

			//Kludge for IOTransactionValue
			if (type.Equals(MethodTypes.REMOTING))
			{
				// Appends what follows the first ':' of the outgoing color, or the whole string
				// when it holds no ':' since IndexOf then gives -1.
				retVal.Append(currColorAddition.Substring(currColorAddition.IndexOf(':') + 1));
			}
			
			//Incoming contributor+destination
			//
			retVal.Append(SEPERATOR).Append(SEPERATOR);
			
			if (debugMode)
				retVal.Append(DEBUG_SEPERATOR).Append(classMethod);
			
			// Each children value is a list of nodes; every node in every list appends its own
			// text with the same debug flag and slice start.
			System.Collections.IEnumerator it = children.Values.GetEnumerator();
			while (it.MoveNext()==true)
			{
				ArrayList arrList = (ArrayList) it.Current;
				
				System.Collections.IEnumerator enumerator = arrList.GetEnumerator();
				while (enumerator.MoveNext()==true)
				{
					SmartlinkNode node = (SmartlinkNode) enumerator.Current;
					node.AppendSmartlinkString(retVal, debugMode, startAggTime);
				}
			}
		}
	}
}
