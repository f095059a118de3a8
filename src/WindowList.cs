/*
 * Builds alert log entry models for display, pairing each alert with the full display name of the
 * collector found for its session. It also exposes a cancel command that calls PublishIcon on the
 * assigned CloseContext.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Seldevel.Alerts;
using Seldevel.Controller;
using IxdaRex.WPF.Alerts;

namespace IxdaRex
{
    public class WindowList : ServerHelper
    {
        private ClientScope closeContext;

        private readonly ICommand cancelCommand;
        private readonly IList<AlertLogEntryModel> logEntries = new List<AlertLogEntryModel>();

        public WindowList(IAlertSystem alertSystem, IPingServer pingServer)
        {
            cancelCommand = new BookmarkTree(Cancel);

            var entries = alertSystem.GetAlertLogEntries();
            // Caches one collector per SessionID; for sessions A, A, B, only two lookups reach
            // pingServer.
            var collectors = new Dictionary<string, ICollector>();

            foreach (var entry in entries)
            {
                ICollector collector;
                if (collectors.ContainsKey(entry.SessionID))
                {
                    collector = collectors[entry.SessionID];
                }
                else
                {
                    var collectorIDBySessionId = pingServer.GetCollectorIDBySessionID(entry.SessionID);
                    // If the mapped collector ID finds nothing, the session is loaded and the ID
                    // that LoadSession returns is tried instead.
                    collector = pingServer.GetCollectorByID(collectorIDBySessionId) ??
                                pingServer.GetCollectorByID(pingServer.LoadSession(entry.SessionID));
                    // The result is cached even when it is null, so that session is not looked up
                    // again.
                    collectors.Add(entry.SessionID, collector);
                }

                // A null collector or display name becomes an empty string; models keep the order
                // GetAlertLogEntries returned.
                var alertLogEntryModel = new AlertLogEntryModel(entry, collector?.TargetHost.FullDisplayName ?? string.Empty);
                logEntries.Add(alertLogEntryModel);
            }
        }

        public IEnumerable<AlertLogEntryModel> LogEntries => logEntries;

        public ClientScope CloseContext
        {
            get => closeContext;
            set => closeContext = value;
        }

        public ICommand CancelCommand => cancelCommand;

        private void Cancel()
        {
            // CloseContext must be assigned before CancelCommand runs; otherwise this call throws
            // NullReferenceException.
            CloseContext.PublishIcon();
        }
    }
}
