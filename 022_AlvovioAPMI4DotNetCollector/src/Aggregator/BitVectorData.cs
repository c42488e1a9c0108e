using System;
using System.Text;
using System.Collections;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    internal sealed class BitVectorData
    {
        private long aggStartTime = 0;
        private int aggInterval;
        private String instanceName;
        private int instanceId;
        /// <summary>
        /// Bit masks with the most significant bit first, so second 0 of each byte is 0x80.
        /// </summary>
        private static readonly sbyte[] MASKS = { unchecked((sbyte)(0x80)), 64, 32, 16, 8, 4, 2, 1 };

        private Hashtable data = Hashtable.Synchronized(new Hashtable());

        public BitVectorData(String instanceName, int instanceId, long aggStartTime, int aggInterval)
        {
            this.instanceName = instanceName;
            this.aggStartTime = aggStartTime;
            this.aggInterval = aggInterval;
            this.instanceId = instanceId;
        }
        #region public methods

        internal void Add(ClassMethod classMethod, MethodTypes methodType, long eventStartTime, double duration, double invocations,
            double slaOk, double slaBreach, double slaNearBreach)
        {
            if (!Config.isBitVectorEnabled(instanceName, instanceId))
            {
                return;
            }
            try
            {
                // calculate the intensity based on the event start time
                // in milliseconds we get how many millisecond did the event
                // start before or after the full second start of aggInterval
                // then we remove seconds, so we get a number between 0..59
                // thus allowing the add value to be easily "second" to the
                // position in an array of 8
                int intensity = (int)(eventStartTime - aggStartTime) / 1000;

                // story for BitVector entries
                // ###########################
                // lets say the agg interval is set to 60 seconds and last full seconds
                // of the system was 12:55:30, therefore bitvector table should contain
                // records for seconds from 12:54 - 12:55. 
                // now we can get a method invocation started in the past (12:54:30)
                // which means we GOT two records - the first one having duration of 30 seconds
                // starting at 12:54:30, the rest having a 12:55
                //  some of the invocations can even be started before 12:54 (that means
                //  intensity will be negative)
                // In that case we divide the invocation to two invocations - first one
                // 12:54-12:55:30 and the remains starting at 12:55. This happens
                // so on average the invocations would be evenly divided insted of
                // going only to the later interval.
                // The same applies if the invocation started after second 12:56 (it is
                // impossible for an invocation to happen later, since if the method
                // would've ended before 12:57, it wouldn't have a chance to be 
                // discovered
                if (intensity < 0)
                {
                    // event started in the past, maybe even before the start of ongoing aggregation
                    long firstIntervalStartTime = aggStartTime - aggInterval * 1000;

                    // Only the part before aggStartTime goes to the previous interval; the rest
                    // recurses with start time aggStartTime.
                    if (duration > (aggStartTime - eventStartTime) / 1000)
                    {
                        // take the desired part of the invocation
                        double firstIntervalDuration = (aggStartTime - eventStartTime) / 1000;
                        // calculate the ratio on how much duration, modify
                        double firstIterval = invocations * (firstIntervalDuration / duration);

                        double firstSlaOk = slaOk * (firstIntervalDuration / duration);
                        double firstSlaBreach = slaBreach * (firstIntervalDuration / duration);
                        double firstSlaNearBreach = slaNearBreach * (firstIntervalDuration / duration);

                        double secondDuration = duration - firstIntervalDuration;
                        // Subtracts the first interval's share of invocations from invocations.
                        double secondIntervalInvocations = invocations - firstIterval;
                        double secondSlaOk = slaOk - firstSlaOk;
                        double secondSlaBreach = slaBreach - firstSlaBreach;
                        double secondSlaNearBreach = slaNearBreach - firstSlaNearBreach;

                        BitVectorActivity newActivity = AddActivity(aggInterval, classMethod, methodType, firstIntervalStartTime,
                            firstIntervalDuration, firstIterval,
                            firstSlaOk, firstSlaBreach, firstSlaNearBreach);

                        // first interval
                        intensity =  aggInterval + intensity;
                        AddBit(intensity, newActivity);

                        // second time interval
                        Add(classMethod, methodType, aggStartTime, secondDuration, secondIntervalInvocations, secondSlaOk, secondSlaBreach, secondSlaNearBreach);
                    }
                    else
                    {
                        BitVectorActivity newActivity = AddActivity(aggInterval, classMethod, methodType, firstIntervalStartTime,
                            duration, invocations, slaOk, slaBreach, slaNearBreach);

                        intensity = aggInterval + intensity;
                        AddBit(intensity, newActivity);
                    }
                }
                else if (intensity < aggInterval)
                {
                    BitVectorActivity activity = AddActivity(aggInterval, classMethod, methodType, aggStartTime, duration,
                        invocations, slaOk, slaBreach, slaNearBreach);

                    // Fractional invocations add totals but set no bit.
                    if (invocations >= 1)
                    {
                        AddBit(intensity, activity);
                    }
                }
                else
                {
                    // this is hypotetical, since the duration of the agg is 1 minute
                    // means the second wasn't recorded due to purging
                    long nextIntervalStartTime = aggStartTime + aggInterval * 1000;

                    BitVectorActivity newActivity = AddActivity(aggInterval, classMethod, methodType, nextIntervalStartTime,
                        duration, invocations, slaOk, slaBreach, slaNearBreach);


                    // hypotetical scenario!
                    intensity -= aggInterval;
                    if (invocations >= 1)
                    {
                        AddBit(intensity, newActivity);
                    }
                }
            }
            catch (Exception ex)
            {
                Config.WriteToLog("BitVector calculation failed, " + ex.Message, global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG, 0);
            }
        }

        #endregion

        #region private methods


        private void AddBit(int second, BitVectorActivity activity)
        {
            // this algorithm calculates the position of the bit to be
            // set in the array of 8 bytes per one activity

            int index = second / 8;
            int offset = second % 8;
            long bit = MASKS[offset];
            // An index equal to the array length passes this check and throws, which Add catches.
            if (index > activity.bitVector.Length || index < 0)
            {
                Config.WriteToLog
                    ("BitVector calculation failed - got index:" + index + "- out of range",
                    global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG, 0);
                return;
            }
            activity.bitVector[index] |= (byte)bit;
            // note - why index is so short - max 60 seconds
        }

        public override String ToString()
        {
            if (data.Count == 0)
            {
                // Returns null rather than an empty string when no activity exists.
                return null;
            }
            StringBuilder buff = new StringBuilder();
            AppendString(buff);
            return buff.ToString();
        }

        private void AppendString(StringBuilder buff)
        {
            try
            {
                if (!Config.isBitVectorEnabled(instanceName, instanceId))
                {
                    return;
                }
                IEnumerator iter = data.Values.GetEnumerator();
                while (iter.MoveNext())
                {
                    IEnumerator activityIter = ((ArrayList)iter.Current).GetEnumerator();
                    while (activityIter.MoveNext())
                    {
                        BitVectorActivity activity = (BitVectorActivity)activityIter.Current;
                        if (buff.Length != 0)
                        {
                            buff.Append(Environment.NewLine);
                        }

                        // note - why 1000. MS pass us milliseconds, but we don't
                        // need them - only seconds
                        // and the column has format INTEGER, so only ints are allowed
                        long startTimeSeconds = activity.startTime / 1000;

                        buff.Append(instanceId).Append("\t");

                        // startTime 
                        buff.Append(startTimeSeconds).Append("\t");
                        buff.Append(activity.activityId.ToString()).Append("\t");
                        buff.Append(activity.activityType).Append("\t");
                        buff.Append(activity.duration.ToString("0.###")).Append("\t");
                        buff.Append(activity.invocations.ToString("0.###")).Append("\t");
                        buff.Append(activity.CreateHexString()).Append("\t");
                        buff.Append(activity.slaBreach.ToString("0.###")).Append("\t");
                        buff.Append(activity.slaNearBreach.ToString("0.###")).Append("\t");
                        buff.Append(activity.slaOk.ToString("0.###"));
                    }
                }
            }
            catch (Exception ex)
            {
                Config.WriteToLog("Cannot append line: " + ex.Message, global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG, 0);
            }
        }

        // get the number of classmethods in the current bitvector dataset
        internal int Size()
        {
            return data.Count;
        }



        /// <summary>
        /// An activity is identified by its method and start time; each interval start gets its own
        /// entry.
        /// </summary>
        private BitVectorActivity GetActivity(ClassMethod classmethod, long timestamp)
        {
            ArrayList list = (ArrayList)data[classmethod];

            // new activity for this activity id
            if (list == null)
            {
                return null;
            }
            IEnumerator iter = list.GetEnumerator();
            while (iter.MoveNext())
            {
                BitVectorActivity activity = (BitVectorActivity)iter.Current;
                if (activity.startTime == timestamp)
                {
                    return activity;
                }
            }
            return null;
        }


        private BitVectorActivity AddActivity(int aggInterval,
            ClassMethod activityId,
            Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes activityType,
            long startTime,
            double duration,
            double invocations,
            double slaOk, double slaBreach, double slaNearBreach)
        {
            BitVectorActivity activity = GetActivity(activityId, startTime);

            // new activity for this activity id
            if (activity == null)
            {
                BitVectorActivity newActivity;
                newActivity = new BitVectorActivity(aggInterval, activityId, activityType, startTime,
                    duration, invocations, slaOk, slaBreach, slaNearBreach);

                ArrayList list = (ArrayList)data[newActivity.activityId];
                // new activity for this activity id - create a new instance
                if (list == null)
                {
                    list = new ArrayList();
                }
                list.Add(newActivity);
                data[newActivity.activityId] = list;
                return newActivity;
            }
            else // this activity identified by activity id and timestamp already exists
            {
                // Activities already present accumulate totals for the same method and interval.
                activity.duration += duration;
                activity.invocations += invocations;
                activity.slaOk += slaOk;
                activity.slaBreach += slaBreach;
                activity.slaNearBreach += slaNearBreach;
                return activity;
            }
        }
        #endregion
    }
}
