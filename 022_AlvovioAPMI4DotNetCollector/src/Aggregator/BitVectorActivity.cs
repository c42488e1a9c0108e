/*
 * Holds one activity's totals for an aggregation interval (start time, duration, invocations and
 * SLA ok, near-breach and breach counts) together with a byte array that has one bit per interval
 * unit. The constructor sizes that array once through CalculateArraySize, so the bit count is
 * fixed when the object is created. CreateHexString renders the array as uppercase hex, two
 * characters per byte, in array order.
 */
using System;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// BitVectorActivity
	/// </summary>
	internal sealed class BitVectorActivity
	{
		internal ClassMethod activityId;

		internal MethodTypes activityType;

		internal byte[] bitVector;

		internal Int64 startTime;

		internal double duration;

		internal double invocations;

		internal double slaOk;

		internal double slaBreach;

		internal double slaNearBreach;

		internal int aggInterval;

		/// <summary>
		/// Lookup table indexed by a nibble value 0 to 15; it gives uppercase output without any
		/// format call.
		/// </summary>
		private static readonly char[] HEX_CHARS = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
  
		internal BitVectorActivity(int aggInterval, ClassMethod activityId, MethodTypes activityType, Int64 startTime, double duration, double invocations, double slaOk, double slaBreach, double slaNearBreach)
		{
			this.activityId = activityId;
			this.activityType = activityType;
			this.aggInterval = aggInterval;
			// The array is sized from aggInterval before any bit is set, so every byte starts at
			// zero.
			bitVector = new byte[CalculateArraySize(aggInterval)];
			this.startTime = startTime;
			this.duration = duration;
			this.invocations = invocations;
			this.slaOk = slaOk;
			this.slaBreach = slaBreach;
			this.slaNearBreach = slaNearBreach;
		}

		/// <summary>
		/// Rounds up to whole bytes: 20 gives 20 / 8 = 2 with remainder 4, so 3 bytes; 16 gives
		/// exactly 2; 0 gives an empty array, and then CreateHexString returns an empty string.
		/// </summary>
		private int CalculateArraySize(int aggInterval)
		{
			int arraySize = aggInterval / 8;
			if ((aggInterval % 8) > 0)
			{
				arraySize += 1;
			}
			return arraySize;
		}

		internal string CreateHexString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < bitVector.Length; i++)
			{
				// The high nibble is written first, so byte 0xA5 becomes "A5" and a 3-byte array
				// always yields 6 characters.
				sb.Append(HEX_CHARS[(bitVector[i] & 0xF0) >> 4]);
				sb.Append(HEX_CHARS[bitVector[i] & 0x0F]);
			}
			return sb.ToString();
		}
	}// class BitVectorActivity
} // namespace
