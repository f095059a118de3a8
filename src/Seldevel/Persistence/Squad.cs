using System;

namespace Seldevel.Persistence
{
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class Squad : ISquad
    {
        public int DbID { get; set; }
        public Guid Guid { get; set; }
        public string Description { get; set; }
        public DateTime CreatedTimestamp { get; set; }
        public bool IsNewlyCreated { get; set; }
        public bool IsCurrentlyRunning { get; set; }

        /// <summary>
        /// True while the squad keeps the name StartNewSquad gives when none is given.
        /// </summary>
        public bool HasDefaultDescription => Description != null && Description.StartsWith("Squad-");

        /// <summary>
        /// The P++ reader (ComponentQueue) is not in the build, and a file FormLoader writes stops
        /// at the reader's title check (StreamEventArgs.ReduceMethod, hidden title 54567).
        /// </summary>
        public string OrderVector(byte[] fileBytes, string loaderID, bool importToDB, int numOfSamples, string newSessionID, out System.Net.IPAddress targetIP, out string targetHostname)
        {
            throw new NotSupportedException("P++ reader");
        }

        /// <summary>
        /// The squad's sessions are kept by the squad storage, which this model does not reach.
        /// </summary>
        public void SaveBuilder(IxdaRex.ConditionAttribute collector, bool running)
        {
            throw new NotSupportedException(nameof(SaveBuilder));
        }
    }
}
