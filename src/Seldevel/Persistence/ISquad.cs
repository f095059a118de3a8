using System;

namespace Seldevel.Persistence
{
    /// <summary>
    /// A squad: a stored set of sessions and summaries that are opened and run together.
    /// </summary>
    public interface ISquad
    {
        int DbID { get; set; }
        Guid Guid { get; set; }
        string Description { get; set; }
        DateTime CreatedTimestamp { get; set; }
        bool IsNewlyCreated { get; set; }
        bool IsCurrentlyRunning { get; set; }
        bool HasDefaultDescription { get; }
    }
}
