namespace IxdaRex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Holds a collection of the most recent <see cref="PcitureOptions"/> results.</summary>
    internal class WindowDesigner
    {
        /// <summary>
        /// Sorted by timestamp, so the earliest result is always at index 0 and the latest at the
        /// end, which PrintBitmap relies on.
        /// </summary>
        private readonly SortedList<DateTime, PcitureOptions> results = new SortedList<DateTime, PcitureOptions>();

        private DateTime lastUsedTime = DateTime.UtcNow; // The last used time of this instance.

        /// <summary>Gets or sets the start time of the data being kept in this instance (last requested).</summary>
        public DateTime LastRequestedStartTime { get; private set; }

        /// <summary>Gets or sets the end time of the data being kept in this instance (last requested).</summary>
        public DateTime LastRequestedEndTime { get; private set; }

        /// <summary>Gets the view session ID of this instance.</summary>
        public string ViewSessionID { get; private set; }

        /// <summary>Gets the bucket size of this instance.</summary>
        public TimeSpan BucketSize { get; private set; }

        /// <summary>Gets the host which this <see cref="WindowDesigner"/> is linked to.</summary>
        public FunctionDesigner Host { get; private set; }

        /// <summary>Gets the last used time.</summary>
        public DateTime LastUsedTime
        {
            get => lastUsedTime;
            private set => lastUsedTime = value;
        }

        public WindowDesigner(string viewSessionId, FunctionDesigner host, TimeSpan bucketSize)
        {
            ViewSessionID = viewSessionId;
            Host = host;
            BucketSize = bucketSize;
        }

        /// <summary>Adds ping results to this instance.</summary>
        /// <param name="startTime">Start time of request.</param>
        /// <param name="endTime">End time of request.</param>
        /// <param name="pingResults">Ping results to add.</param>
        public void ClearTextFile(DateTime startTime, DateTime endTime, IEnumerable<PcitureOptions> pingResults = null)
        {
            // Callers share this lock and it is re-entrant, so calling PrintBitmap inside it is
            // allowed.
            lock (this)
            {
                LastUsedTime = DateTime.UtcNow;
                if (pingResults != null)
                {
                    foreach (PcitureOptions result in pingResults)
                    {
                        // Indexer assignment, so a result with a timestamp already present
                        // replaces the old one instead of throwing.
                        results[result.Timestamp] = result;
                    }
                }

                LastRequestedStartTime = startTime;
                LastRequestedEndTime = endTime;
                // Trims after the window is updated, so any result just added outside the new
                // window is dropped at once.
                PrintBitmap();
            }
        }

        /// <summary>Gets the ping results of this instance for a given time interval.</summary>
        /// <param name="startTime">Start time of request.</param>
        /// <param name="endTime">End time of request.</param>
        /// <returns>Returns an enumeration of the results within the requested time interval.</returns>
        public List<PcitureOptions> CopyPciture(DateTime startTime, DateTime endTime)
        {
            lock (this)
            {
                LastUsedTime = DateTime.UtcNow;
                // Both ends are inclusive. ToList copies while the lock is held, so callers never
                // enumerate the live list.
                return results
                    .Where(pair => startTime <= pair.Key && pair.Key <= endTime)
                    .Select(pair => pair.Value)
                    .ToList();
            }
        }

        /// <summary>Removes outdated data from this instance.</summary>
        public void PrintBitmap()
        {
            lock (this)
            {
                // Until ClearTextFile sets the window both bounds are DateTime.MinValue, so
                // calling this first removes every result.
                while (results.Count > 0
                    && results.Keys[0] < LastRequestedStartTime)
                {
                    results.RemoveAt(0);
                }

                // Trims from the end because keys are sorted; stops at the first key that is in
                // range.
                while (results.Count > 0
                    && results.Keys.Last() > LastRequestedEndTime)
                {
                    results.RemoveAt(results.Count - 1);
                }
            }
        }
    }
}
