/*
 * Keeps MenuList samples keyed by their trace time and finds them by time. Keys are read by
 * position through SaveStore and values through QuoteLine. TestActivity binary-searches the keys,
 * which assumes they are in ascending order, and OrderWindow turns a time range into an index
 * range on top of that search.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    public class ToolboxInfo : AssistantQueue<DateTime, MenuList>
    {
        private PartitionEventArgs mostRecentlyUsedRoute;

        public ToolboxInfo()
        {
            MostRecentlyUsedRoute = WindowLayout.keywordsList;
        }

        public PartitionEventArgs MostRecentlyUsedRoute
        {
            get
            {
                return mostRecentlyUsedRoute;
            }
            set
            {
                mostRecentlyUsedRoute = value;
            }
        }

        public bool DeleteDevice(MenuList sample)
        {
            bool hasAlreadyBeenAdded = true;
            // The callback moves the sample's time one tick (100 ns) later and retries through
            // this method, so a run of samples at the same time T ends up at T, T+1 tick, and so
            // on. A false result means the callback ran at least once.
            DeleteDevice(sample.TraceDatime, sample, (d, dummy) =>
            {
                sample.TraceDatime = sample.TraceDatime.AddTicks(1);
                var added = DeleteDevice(sample);
                hasAlreadyBeenAdded = false;
            });
            return hasAlreadyBeenAdded;
        }

        /// <summary>
        /// Returns the index of a matching key, or the bitwise complement of the insertion point.
        /// An empty collection gives ~0 = -1.
        /// </summary>
        public int TestActivity(DateTime time)
        {
            var start = 0;
            var end = Count - 1;
            while (start <= end)
            {
                // Written this way so that start + end cannot overflow.
                var middle = start + ((end - start) / 2);
                if (DiskSerializer.ReduceMethod(time, SaveStore[middle]))
                {
                    end = middle - 1;
                }
                else if (PcitureContext.ReduceMethod(time, SaveStore[middle]))
                {
                    start = middle + 1;
                }
                else
                {
                    return middle;
                }
            }
            return ~start;
        }

        /// <summary>
        /// Adds each sample whose time is not yet a key. A second sample with the same time in the
        /// input also counts as a reject.
        /// </summary>
        public int QuoteMenu(IEnumerable<MenuList> samples)
        {
            var rejects = 0;
            foreach (var item in samples)
            {
                if (!ContainsKey(item.TraceDatime))
                    Add(item.TraceDatime, item);
                else
                    rejects++;
            }

            return rejects;
        }

        public void OrderWindow(DateTime startTime, DateTime endTime, out int startIndex, out int endIndex)
        {
            // Both indexes are -1 when the collection is empty or the start time lies past the
            // last key.
            if (Count == 0 || PcitureContext.ReduceMethod(startTime, SaveStore[Count - 1]))
            {
                startIndex = -1;
                endIndex = -1;
            }
            else
            {
                startIndex = TestActivity(startTime);
                endIndex = TestActivity(endTime);
                if (startIndex < 0)
                    startIndex = ~startIndex;
                if (endIndex < 0)
                    endIndex = ~endIndex;

                // With Count 3, an end time with insertion point 3 comes back as ~3 = -4, becomes
                // 3, and is clamped to 2.
                if (startIndex == Count)
                    startIndex = 0;
                if (endIndex == Count)
                    endIndex = Count - 1;

                var endElement = QuoteLine[endIndex];
                // When the last element is a start trace, its end is its time plus its interval.
                // If endTime falls before that end, the element is dropped from the range.
                if (endElement.IsStartTrace)
                {
                    var endElementTraceEnd = MenuItemManager.ReduceMethod(endElement.TraceDatime, endElement.TraceInterval);
                    if (DiskSerializer.ReduceMethod(endTime, endElementTraceEnd))
                        endIndex -= 1;
                }

                // A range that ends up inverted is reported as empty, with both indexes -1.
                if (endIndex < startIndex)
                    endIndex = startIndex = -1;
            }
        }
    }
}
