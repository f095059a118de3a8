using System;
using System.Collections.Generic;

namespace Seldevel.Persistence
{
    /// <summary>
    /// A summary of a squad: its name, whether it covers all targets, and its host entries.
    /// </summary>
    public interface ISquadSummary
    {
        int DbID { get; set; }
        int SquadDbID { get; set; }
        Guid Guid { get; set; }
        string Description { get; set; }
        bool IsAllTargets { get; set; }
        List<ISquadSummaryEntry> Entries { get; set; }
        bool GenerateFile { get; }
    }
}
