using System;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.Protocol;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator {
    /// <summary>This class represents a data structure that holds the given bit vector activity values, and the possible hex representation.</summary>
	internal sealed class BitVectorActivity {
		internal ClassMethod activityId;
		internal Protocol.Utils.MethodTypes activityType;
		internal byte[] bitVector;
		internal long startTime;
		internal double duration;
		internal double invocations;
		internal double slaOk;
		internal double slaBreach;
		internal double slaNearBreach;
		internal int aggInterval;

		private static readonly char[] HEX_CHARS = new char[]{
			'0', '1', '2', '3', '4', '5', '6', '7',
			'8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
		};

        /// <summary>This builds a data structure that holds the given bit vector activity values with an empty bit vector.</summary>
        /// <param name="aggInterval"> The aggregation interval</param>
        /// <param name="activityId">The classmethod ID </param>
        /// <param name="activityType"> The Type of the activity</param>
        /// <param name="startTime">The start Time</param>
        /// <param name="duration">The total duration</param>
        /// <param name="invocations">The methodiinvocation count</param>
        /// <param name="slaOk">The SLALevelOk</param>
        /// <param name="slaBreach">The SLALevelBreach</param>
        /// <param name="slaNearBreach">The SLALevelNearBreach</param>
        
		internal BitVectorActivity(int aggInterval, ClassMethod activityId, Protocol.Utils.MethodTypes activityType, 
			long startTime,double duration, double invocations, double slaOk, double slaBreach, double slaNearBreach) {
            this.activityId = activityId;
            this.activityType = activityType;
            this.aggInterval = aggInterval;
            // One bit for each second of the interval, rounded up to whole bytes.
            this.bitVector = new byte[CalculateArraySize(aggInterval)];

            this.startTime = startTime;
            this.duration = duration;
            this.invocations = invocations;
            this.slaOk = slaOk;
            this.slaBreach = slaBreach;
            this.slaNearBreach = slaNearBreach;
		}

        /// <summary>This calculates the size of the bit vector, given the aggregation interval(seconds)</summary>
        /// <param name="aggInterval"> The aggregation interval</param>

        /// <returns>The size of the bit vector</returns>        
		private int CalculateArraySize(int aggInterval) {
			// Ceiling division. Example: a 60 s interval gives 7 remainder 4, so 8 bytes.
			int value = aggInterval / 8;
			if(aggInterval % 8 > 0) {
				value++;
			}
			return value;
		}

        /// <summary>This returns the hex string representation of the bit vector </summary>
        /// <returns>The hex string representation of the bit vector</returns>  
		internal String CreateHexString() {
			StringBuilder sb = new StringBuilder();
			for(int x = 0; x < bitVector.Length; x++) {
				// Each byte becomes two uppercase hex digits, high nibble first, so the string is
				// twice the array length.
				sb.Append(HEX_CHARS[(bitVector[x] & 0xF0) >> 4]);
				sb.Append(HEX_CHARS[bitVector[x] & 0x0F]);
			}

			return sb.ToString();
		}

	}
}
