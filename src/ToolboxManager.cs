using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// One host record of a session file: address, name, unique id, and its latencies as Int16
    /// codes from sample StartOffset on.
    /// </summary>
    public class ToolboxManager
    {
        /// <summary>
        /// The host's index in the file, set by the reader (ComponentQueue); the writer numbers hosts by their place in its table.
        /// </summary>
        public int HostID { get; set; }

        public string IPAddress { get; set; }

        public string HostName { get; set; }

        public string UniqueID { get; set; }

        public int SampleCount { get; set; }

        public int StartOffset { get; set; }

        public List<Int16> Latencies { get; set; }

        /// <summary>
        /// Fills the series with the given code until it reaches the sample position, so the next
        /// latency lands at that position.
        /// </summary>
        public void ReduceMethod(int position, Int16 value)
        {
            while (StartOffset + SampleCount < position)
            {
                Latencies.Add(value);
                SampleCount++;
            }
        }
    }
}
