using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Collections;
using Seldevel.Diagnostics;
using Seldevel.Extensions;
using Seldevel.Model;
using HostTraceDictionary = IxdaRex.ConfigDesigner<System.DateTime, IxdaRex.ToolboxHelper>;
namespace IxdaRex
{
    /// <summary>
    /// A collection of all <see cref="IHostTrace"/> items from a given <see cref="ICollector"/>
    /// instance
    /// </summary>
    /// <remarks>
    /// By design, this collection is sorted by the <see cref="IHostTrace.TraceDatime"/> value, which
    /// should be unique to each instance. If two traces are supposed to be at the same datime, only
    /// the first item will be stored (added) to collection
    /// </remarks>
    public class MethodLayout : HostTraceDictionary
    {
        private SolutionTree _MostRecentlyUsedRoute;

        /// <summary>
        /// Initializes a new instance of <see cref="MethodLayout"/>
        /// </summary>
        public MethodLayout()
        {
            // Ensure we're starting with a null value
            MostRecentlyUsedRoute = null;
        }

        /// <summary>
        /// Gets or sets the <see cref="IRoute"/> instance that was used to generate the
        /// <see cref="IHostTrace"/> the last time this collection changed
        /// </summary>
        public SolutionTree MostRecentlyUsedRoute
        {
            get => _MostRecentlyUsedRoute;
            set => _MostRecentlyUsedRoute = value;
        }

        /// <summary>
        /// Adds a single instance of <see cref="IHostTrace"/> to the collection
        /// </summary>
        /// <param name="Value">An <see cref="ToolboxHelper"/> instance to add to the
        /// collection</param>
        /// <returns>Returns true if the value was added successfully. The collection will not
        /// add values where the datime is already present (not unique). This is how the collection
        /// ensures uniqueness of <see cref="IHostTrace.TraceDatime"/> values</returns>
        /// <remarks>
        /// This (overriden) method will ensure that the
        /// <see cref="IHostTrace.TraceDatime"/> param is unique before adding to the
        /// base collection. In the event the datime is not unique, the new bookmark will be
        /// stored at one tick later on the timeline, and will be added as such.
        /// </remarks>
        public bool CheckAspect(ToolboxHelper Value)
        {
            bool result = true;

            // On a key collision the callback moves the trace forward one tick and retries, so it
            // ends at the first free tick; for example, two traces at 10:00:00.0000000 end at
            // ticks 0 and 1.
            CheckAspect(Value.TraceDatime, Value, (key, item) =>
            {
                // Uniqueness requirement fails, offset the datime by one tick first
                Value.TraceDatime = Value.TraceDatime.AddTicks(1);
                // The callback's result is the result of the whole call.
                result = CheckAspect(Value);
            });

            return result;
        }

        #region Public Members

        /// <summary>
        /// Searches for an <see cref="IHostTrace"/> instance (by datime) in the collection and
        /// returns the zero-based index of the value
        /// </summary>
        /// <param name="Value">A <see cref="DateTime"/> object to locate in
        /// the <see cref="ConfigDesigner{TKey,TValue}"/>.</param>
        /// <returns>The zero-based index of the bookmark with the given datime</returns>
        public int CopyOutline(DateTime Value)
        {
            int lo = 0;
            int hi = this.Count - 1;

            while (lo <= hi)
            {
                // This midpoint form avoids overflow of lo + hi.
                int i = lo + ((hi - lo) >> 1);
                int order = Value.CompareTo(PrintReference[i]);

                if (order == 0) return i;
                if (order > 0) lo = i + 1;
                else hi = i - 1;
            }

            return ~lo;
        }

        /// <summary>
        /// Adds multiple <see cref="IHostTrace"/> instances to the collection
        /// </summary>
        /// <param name="Value">A collection of <see cref="IHostTrace"/> instances</param>
        /// <returns>The number of items that failed to be added - these do not occur
        /// chronologically and should most likely be discarded (should never be the
        /// case the <see cref="ICollector"/> implementation is compliant)</returns>
        public int FreeComponent(IEnumerable<ToolboxHelper> Value)
        {
            int failures = 0;

            foreach (var item in Value)
            {
                if (!ContainsKey(item.TraceDatime))
                {
                    Add(item.TraceDatime, item);
                }
                else failures++;
            }

            return failures;
        }

        /// <summary>
        /// Both indexes are -1 when the collection is empty, when Start is after the last trace, or
        /// when the range holds no trace.
        /// </summary>
        public void UpdatePartition(DateTime Start, DateTime End, out int StartIndex, out int EndIndex)
        {
            // Setup some default index/garbage returns
            StartIndex = -1;
            EndIndex = -1;

            // Ensure we have items
            if (Count == 0) return;

            // Ensure we're within bounds
            if (Start.CompareTo(PrintReference[Count - 1]) > 0) return;

            // Locate the approximate spots using a binary search
            StartIndex = CopyOutline(Start);
            EndIndex = CopyOutline(End);

            // Normalize it if it needs it
            if (StartIndex < 0) StartIndex = ~StartIndex;
            if (EndIndex < 0) EndIndex = ~EndIndex;

            // Fix out-of-bounds errors
            if (StartIndex == Count) StartIndex = 0;
            if (EndIndex == Count) EndIndex = Count - 1;

            // If there are two or more on either side of the RangeEnd, and this existing item
            // had already "started" it's trace, we will need to get the previous item
            // as the searches may locate a _matching_ end range (exact match when last results
            // are still waiting for its EndTime to elapse)
            var next = DisableQueue[EndIndex];

            if (next.IsStartTrace)
            {
                var finalInterval = next.TraceDatime.Add(next.TraceInterval);

                if (End.CompareTo(finalInterval) < 0)
                {
                    // This passed the range end 
                    --EndIndex;
                }
            }

            // Make sure we aren't searching past the end (begin > end)
            if (EndIndex < StartIndex) StartIndex = EndIndex = -1;
        }

        #endregion
    }
}
