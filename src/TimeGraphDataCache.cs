/*
 * Caches data point buckets for a time graph, keyed by tick time in a SortedList, so the first and
 * last keys give the oldest and newest cached times. GetRangeToLoad compares a requested view
 * window, and the view settings, against what is cached. It returns a padded tick range to fetch,
 * or AssemblyOptions.ClearTextFile when nothing needs loading. It only reads ViewPeriod,
 * PlotPointCount and JitterEnabled and never updates them.
 */
using System;
using System.Collections.Generic;
using Seldevel.Model;

namespace IxdaRex
{
    public class TimeGraphDataCache
    {
        public const int RangePaddingDivisor = 3;
        /// <summary>
        /// Clear locks on this list itself, so any other thread that touches Buckets must lock on
        /// the same object for that lock to have any effect.
        /// </summary>
        public SortedList<long, IDataPointBucket> Buckets = new SortedList<long, IDataPointBucket>();

        private TimeSpan viewPeriod;
        public TimeSpan ViewPeriod
        {
            get
            {
                return viewPeriod;
            }

            set
            {
                viewPeriod = value;
            }
        }

        private int plotPointCount;
        public int PlotPointCount
        {
            get
            {
                return plotPointCount;
            }

            set
            {
                plotPointCount = value;
            }
        }

        private bool jitterEnabled;
        public bool JitterEnabled
        {
            get
            {
                return jitterEnabled;
            }

            set
            {
                jitterEnabled = value;
            }
        }

        /// <summary>
        /// The empty case returns long.MinValue as a sentinel, and GetRangeToLoad uses that value
        /// to detect an empty cache.
        /// </summary>
        public long OldestContained
        {
            get
            {
                if (Buckets.Count > 0)
                {
                    return Buckets.Keys[0];
                }
                else
                {
                    return long.MinValue;
                }
            }
        }

        public long NewestContained
        {
            get
            {
                if (Buckets.Count > 0)
                {
                    return Buckets.Keys[Buckets.Count - 1];
                }
                else
                {
                    return long.MinValue;
                }
            }
        }
        public void Clear()
        {
            lock (Buckets)
            {
                Buckets.Clear();
            }
        }

        public AssemblyOptions GetRangeToLoad(TimeSpan newViewPeriod, int newPlotPointCount, bool newJitterEnabled, DateTime startTime, DateTime endTime, DateTime earliestAvailable, DateTime latestAvailable, long interval)
        {
            // startTicks and endTicks come from passing each bound and the interval through
            // DirectoryEventArgs.CopyPciture, while the overlap tests below use the raw startTime
            // and endTime ticks.
            long startTicks = DirectoryEventArgs.CopyPciture(startTime, interval).Ticks;
            long endTicks = DirectoryEventArgs.CopyPciture(endTime, interval).Ticks;
            // Padding is a third of the view span, trimmed down to a whole multiple of the
            // interval. For example, a span of 10000 ticks with an interval of 1000 gives 3333,
            // which becomes 3000. A span shorter than three intervals gives a padding of 0.
            long padding = (endTime - startTime).Ticks / 3;

            //ensure offset is an exact multiple of the x interval. This reduces flickering in timegraphs caused by the points not lining up exactly with the same pixels as they did last refresh
            padding = padding - (padding % interval);
                                                      
            AssemblyOptions result = new AssemblyOptions();
            
            // An empty cache loads the whole padded window.
            if (OldestContained == long.MinValue)
            {
                result.Start = startTicks - padding;
                result.End = endTicks + padding;
            }
            else if (ViewPeriod != newViewPeriod || PlotPointCount != newPlotPointCount || JitterEnabled != newJitterEnabled)
            {
                result.Start = startTicks - padding;
                result.End = endTicks + padding;
            }
            else if ((startTime.Ticks < OldestContained && OldestContained > earliestAvailable.Ticks && endTime.Ticks > NewestContained && NewestContained < latestAvailable.Ticks)) //new range completely overlaps the contained data
            {
                result.Start = startTicks - padding;
                result.End = endTicks + padding;
            }
            else if ((startTime.Ticks - interval < OldestContained && OldestContained > earliestAvailable.Ticks)) //new range overlaps contained data behind it, doesn't reach the end
            {
                result.Start = startTicks - padding;
                result.End = OldestContained;
            }
            else if (endTime.Ticks > NewestContained && NewestContained < latestAvailable.Ticks) //new range overlaps contained data in front of it, doesn't reach the end
            {
                result.Start = NewestContained + interval;
                result.End = endTicks + padding;
            }
            else
            {
                return AssemblyOptions.ClearTextFile;
            }

            // A zero-width range, for example when the padded start equals OldestContained, is
            // treated the same as nothing to load.
            if (result.End == result.Start)
            {
                return AssemblyOptions.ClearTextFile;
            }

            return result;
        }
    }
}
