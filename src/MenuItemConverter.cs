using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    public partial class MenuItemConverter : SortedDictionary<DateTime, MenuSite>
    {
        /// <summary>
        /// Gets/sets the most recent used route.
        /// </summary>
        private AssistantSite mostRecentlyUsedRoute;
        public MenuItemConverter()
        {
            this.MostRecentlyUsedRoute = ActivityService.wrapperCount;
        }
        public AssistantSite MostRecentlyUsedRoute { get => mostRecentlyUsedRoute; set => mostRecentlyUsedRoute = value; }
        /// <summary>
        /// Adds an item keyed by its trace time. On a clash the time is moved on by one tick and the add is retried.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the item was added without a clash.</returns>
        public bool ResolveAssembly(MenuSite item)
        {
            // Stays true only when the first add succeeds; the clash callback sets it to false
            // even though the retried add succeeds under the bumped time.
            bool added = true;

            // Cannot have clash. If a clash occurs, just bump the resolved time until it doesn't clash.
            ResolveAssembly(item.TraceDatime, item, (time, existing) =>
            {
                // If time is the same, advanced with one unit.
                item.TraceDatime = item.TraceDatime.AddTicks(1);

                // Recursive retry: each clash moves the time on by one tick, so a run of n taken
                // ticks costs n nested calls before a free slot is found.
                bool retried = this.ResolveAssembly(item);
                
                added = false;
            });
            return added;
        }

        /// <summary>
        /// Finds the index of the given time by binary search; if it is not present, returns the bitwise complement of the insertion index.
        /// </summary>
        /// <see cref="http://en.wikipedia.org/wiki/Binary_search_algorithm"/>
        /// <param name="time"></param>
        /// <returns></returns>
        public int OpenDisk(DateTime time)
        {
            int low = 0;
            int high = this.Count - 1;

            // Requires the keys read through SelectMemory to be in ascending order, which the
            // sorted dictionary keeps by key.
            while (low <= high)
            {
                // Written as low + (high - low) / 2 so the sum cannot overflow int for large
                // counts; with low 0 and high 9 this gives 4.
                int middle = low + (high - low) / 2;

                if (MenuItemEditor.SplitSymbol(time, this.SelectMemory[middle]))
                    high = middle - 1;
                else if (ContextOptions.SplitSymbol(time, this.SelectMemory[middle]))
                    low = middle + 1;
                else
                    return middle;
            }

            // Not found
            return ~low;
        }


        /// <summary>
        /// Adds a collection of items to group. Items whose time is already present are skipped.
        /// </summary>
        /// <param name="items"></param>
        /// <returns>Number of items skipped.</returns>
        public int UnregisterMenu(IEnumerable<MenuSite> items)
        {
            // Duplicate times are counted, not bumped, unlike ResolveAssembly; a key repeated
            // inside items itself is also skipped after its first add.
            int skipped = 0;

            foreach (var item in items)
            {
                if (!this.ContainsKey(item.TraceDatime))
                {

                    this.Add(item.TraceDatime, item);
                }
                else
                {
                    skipped++;
                }
            }

            return skipped;
        }

        /// <summary>
        /// Finds the index range of the items within the given time span; both indexes are -1 when there are none.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public void SplitDrive(
            DateTime start, DateTime end,
            out int startIndex, out int endIndex)
        {
            // An empty group, or a start that falls past the last item's time, has no overlap, so
            // both indexes are -1.
            if (this.Count == 0 || ContextOptions.SplitSymbol(start, this.SelectMemory[this.Count - 1]))
            {

                startIndex = endIndex = -1;
                return;
            }

            startIndex = this.OpenDisk(start);
            endIndex = this.OpenDisk(end);

            // Missing times are turned into insertion points, so a start between items begins at
            // the next item.
            if (startIndex < 0)
                startIndex = ~startIndex;
            if (endIndex < 0)
                endIndex = ~endIndex;
            // A start past the end wraps to 0 here; the earlier guard has already handled a start
            // beyond the last item.
            if (startIndex == this.Count)
                startIndex = 0;
            if (endIndex == this.Count)
                endIndex = this.Count - 1;

            // The item at endIndex may begin before end yet end after it. When it is a start trace
            // whose interval runs past end, it is left out of the range.
            MenuSite lastItem = this.ChangeRegistry[endIndex];
            if (lastItem.IsStartTrace)
            {
                DateTime itemEnd = WindowTree.SplitSymbol(lastItem.TraceDatime, lastItem.TraceInterval);
                if (MenuItemEditor.SplitSymbol(end, itemEnd))
                    endIndex--;
            }

            // A span that falls inside a gap, or one trimmed to nothing by the step above, gives
            // an empty range reported as -1, -1.
            if (endIndex < startIndex)
            {
                endIndex = startIndex = -1;
            }
        }
    }
}
