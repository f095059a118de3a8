using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// The sample sets of a collector that a session file is written from (FormLoader).
    /// </summary>
    public static class SampleRangeExtensions
    {
        /// <summary>
        /// The newest allSample sample sets, oldest first; all of them when allSample is below 1.
        /// </summary>
        public static IEnumerable<MenuList> EditPath(this ConditionAttribute collector, int allSample)
        {
            IList<MenuList> samples = collector.Entities.SampleSets.QuoteLine;
            return allSample > 0 && samples.Count > allSample ? samples.Skip(samples.Count - allSample).ToList() : samples.ToList();
        }

        /// <summary>
        /// The sample sets from the range's start to its end (ticks), oldest first; the writer
        /// itself keeps the newest allSample of them.
        /// </summary>
        public static IEnumerable<MenuList> EditPath(this ConditionAttribute collector, AddinFactory range, int allSample)
        {
            return collector.Entities.SampleSets.QuoteLine.Where(s => s.TraceDatime.Ticks >= range.Start && s.TraceDatime.Ticks <= range.End).ToList();
        }
    }
}
