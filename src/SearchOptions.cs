using System;

namespace IxdaRex
{
    /// <summary>
    /// Which stored samples to read: a time range and at most so many.
    /// </summary>
    public class SearchOptions
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public int MaximumResults { get; set; }
    }
}
