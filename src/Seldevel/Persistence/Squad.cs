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
        /// The squad store this squad saves its sessions through, and the service's progress info
        /// by loader ID; the service gives both to the squad it runs. Neither crosses the remoting.
        /// </summary>
        internal IxdaRex.ImageSerializer Storage { get; set; }

        internal Func<string, Seldevel.Model.ProgressInfo> Progress { get; set; }

        /// <summary>
        /// The data OrderVector read, until SaveBuilder hands it to the session's collector.
        /// </summary>
        private IxdaRex.SolutionInfo loaded;

        /// <summary>
        /// Reads the file with the P++ reader (ComponentQueue), keeping at most numOfSamples sample
        /// sets (-1 keeps all), and gives its target. The file holds no session ID, so the session
        /// takes newSessionID, or its collector's own ID when that is null. A file that FormLoader
        /// writes stops in the reader at its title check (StreamEventArgs.ReduceMethod, hidden
        /// title 54567).
        /// </summary>
        public string OrderVector(byte[] fileBytes, string loaderID, bool importToDB, int numOfSamples, string newSessionID, out System.Net.IPAddress targetIP, out string targetHostname)
        {
            var data = new IxdaRex.SolutionInfo();
            using (var stream = new System.IO.MemoryStream(fileBytes))
                IxdaRex.ComponentQueue.FindAddin(data, stream, Progress?.Invoke(loaderID), null, numOfSamples);
            targetIP = data.DisposeBitmap.IPAddress;
            targetHostname = data.DisposeBitmap.HostName;
            loaded = data;
            return newSessionID;
        }

        /// <summary>
        /// Adds the collector's session to this squad through the squad store; a collector made
        /// for the file OrderVector read first takes over its data.
        /// </summary>
        public void SaveBuilder(IxdaRex.ConditionAttribute collector, bool running)
        {
            if (loaded != null)
            {
                collector.TakeOver(loaded);
                loaded = null;
            }

            Storage.ClearTemplate(new SquadSession
            {
                SquadDbID = DbID,
                SessionID = collector.SessionID,
                ConfigID = collector.ConfigurationID ?? Guid.Empty.ToString(),
                TraceInterval = (int)collector.GetTraceInterval().TotalMilliseconds,
                RunningState = running ? CollectorRunningState.Running : CollectorRunningState.Paused
            });
        }
    }
}
