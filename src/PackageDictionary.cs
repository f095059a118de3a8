/*
 * Keeps data-point buckets sorted by a long key and works out which key range still has to be
 * fetched for a requested view. OldestContained and NewestContained read the first and last keys
 * and return long.MinValue when nothing is held. UncheckGroup compares them with the requested and
 * available ranges and returns either a padded range or AddinFactory.ReduceMethod when nothing
 * needs loading. ReduceMethod empties the list, so the next UncheckGroup call treats the store as
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Seldevel.Model;

namespace IxdaRex
{
    public class PackageDictionary
    {
        private TimeSpan viewPeriod;
        private int plotPointCount;
        private bool jitterEnabled;
        public const int pathHandle = 3;
        public SortedList<long, IDataPointBucket> keywordsList = new SortedList<long, IDataPointBucket>();

        public PackageDictionary()
        {
        }

        public TimeSpan ViewPeriod { get => viewPeriod; set => viewPeriod = value; }
        public int PlotPointCount { get => plotPointCount; set => plotPointCount = value; }
        public bool JitterEnabled { get => jitterEnabled; set => jitterEnabled = value; }

        public long OldestContained
        {
            get
            {
                if (keywordsList.Count > 0)
                {
                    // SortedList keeps its keys ascending, so index 0 is the smallest key and the
                    // last index the largest.
                    return keywordsList.Keys[0];
                }

                return long.MinValue;
            }
        }

        public long NewestContained
        {
            get
            {
                if (keywordsList.Count > 0)
                {
                    return keywordsList.Keys[keywordsList.Count - 1];
                }

                return long.MinValue;
            }
        }

        public void ReduceMethod()
        {
            // Clearing under a lock on the list means other code locking the same list cannot see
            // it half cleared.
            lock (keywordsList)
            {
                keywordsList.Clear();
            }

        }

        public AddinFactory UncheckGroup(TimeSpan viewPeriod, int plotPointCount, bool jitterEnabled, DateTime rangeStart,
                                                        DateTime rangeEnd, DateTime dataStart, DateTime dataEnd,
                                                        long bucketTicks)
        {
            long a = PluginLoader.UncheckGroup(rangeStart, bucketTicks).Ticks;
            long b = PluginLoader.UncheckGroup(rangeEnd, bucketTicks).Ticks;

            // c is a padding margin: a third of the ticks from DirectoryLoader.ReduceMethod,
            // rounded down to whole buckets, so 1000 ticks with bucketTicks 100 gives 333, then
            // 300. bucketTicks must not be zero, because the modulo would throw.
            long c = DirectoryLoader.ReduceMethod(rangeEnd, rangeStart).Ticks / 3;
            c -= c % bucketTicks;

            AddinFactory result = new AddinFactory();


            // long.MinValue means nothing is held, so the whole requested range is fetched with c
            // added on both sides.
            if (OldestContained == long.MinValue)
            {
                // empty 
                result.Start = a - c;
                result.End = b + c;
            }
            else if (!MemorySettings.ReduceMethod(viewPeriod, ViewPeriod) && plotPointCount == PlotPointCount && jitterEnabled == JitterEnabled)
            {
                if (rangeStart.Ticks < OldestContained && OldestContained > dataStart.Ticks &&
                         rangeEnd.Ticks > NewestContained && NewestContained < dataEnd.Ticks)
                {
                    // Range contains current - Fetch the whole range.

                    result.Start = a - c;
                    result.End = b + c;
                }
                else if (rangeStart.Ticks - bucketTicks < OldestContained && OldestContained > dataStart.Ticks)
                {
                    // Range overlaps at beginning - Fetch from start to first contained.
                    result.Start = a - c;
                    result.End = OldestContained;
                }
                else if (rangeEnd.Ticks > NewestContained && NewestContained < dataEnd.Ticks)
                {
                    // Range overlaps at end - Fetch from last contained to end.
                    result.Start = NewestContained + bucketTicks;
                    result.End = b + c;
                }
                else
                {
                    return AddinFactory.ReduceMethod;
                }
            }
            else
            {
                // Options have changed, load entire range again
                result.Start = a - c;
                result.End = b + c;
            }

            // A zero-width range, such as a start overlap where a - c equals OldestContained, is
            // reported as nothing to fetch.
            if (result.End == result.Start)
            {
                return AddinFactory.ReduceMethod;
            }
            return result;
        }

    }




}
