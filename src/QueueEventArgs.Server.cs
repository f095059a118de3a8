using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
    public partial class QueueEventArgs
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Notes a request this build cannot carry out.
        /// </summary>
        private void DisposeFilmstrip(string message)
        {
            Logger.Warn(message);
        }

        /// <summary>
        /// The hub session IDs of the sessions loaded here.
        /// </summary>
        private HashSet<long> GlobalHook()
        {
            return new HashSet<long>(Collectors.Values.Concat(sentinelCollectors.Values).Select(c => c.HubSessionID).Where(id => id != 0));
        }

        /// <summary>
        /// Aggregates the stored data of each collector that needs it.
        /// </summary>
        private void IncreaseTemplate(ProgressInfo progress)
        {
            foreach (var collector in Collectors.Values.Where(c => c.EntireDataAggregationRequired).ToArray())
                collector.SortDockingPane(progress);
        }

        /// <summary>
        /// Marks the progress of an aggregation done.
        /// </summary>
        private void SyncSession(IProgressInfo progress)
        {
            (progress as ProgressInfo)?.SetCurrentOperationCompleted();
        }
    }
}
