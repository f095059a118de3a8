/*
 * Plain data holders: a log state with lists of bundles and occurrences, and an occurrence pairing
 * an exception hash with its timestamps. Each list starts empty, not null.
 */
using System.Collections.Generic;

namespace Seldevel.ExceptionManagement
{
    public class ExceptionLogState
    {

        public List<ExceptionBundle> Bundles { get; set; } =
            new List<ExceptionBundle>();

        public List<ExceptionOccurrence> Occurrences { get; set; } =
            new List<ExceptionOccurrence>();
    }

    public class ExceptionOccurrence
    {
        public string ExceptionHash { get; set; }

        public List<System.DateTime> OccurrenceTimestamps { get; set; } =
            new List<System.DateTime>();
    }
}
