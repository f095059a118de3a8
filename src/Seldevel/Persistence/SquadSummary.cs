using System;
using System.Collections.Generic;

namespace Seldevel.Persistence
{
    public class SquadSummary : ISquadSummary
    {
        public int DbID { get; set; }
        public int SquadDbID { get; set; }
        public Guid Guid { get; set; }
        public string Description { get; set; }
        public bool IsAllTargets { get; set; }
        public List<ISquadSummaryEntry> Entries { get; set; } = new List<ISquadSummaryEntry>();

        /// <summary>
        /// True when the summary has host entries.
        /// </summary>
        public bool GenerateFile => Entries != null && Entries.Count > 0;
    }
}
