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

        /// <summary>
        /// Reads a P++ file into a session of this squad (stored when importToDB), giving its
        /// session ID (the file's, or newSessionID) and target.
        /// </summary>
        string OrderVector(byte[] fileBytes, string loaderID, bool importToDB, int numOfSamples, string newSessionID, out System.Net.IPAddress targetIP, out string targetHostname);

        /// <summary>
        /// Adds a collector's session to this squad.
        /// </summary>
        void SaveBuilder(IxdaRex.ConditionAttribute collector, bool running);
    }
}
