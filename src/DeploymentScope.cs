/*
 * View model for the alert log dialog. On construction it reads every alert log entry and pairs
 * each with the display name of the target host of the collector that owns its session. Collectors
 * are looked up once per session ID and cached. The cancel command forwards to the close context
 * that the window registers.
 */
using IxdaRex.WPF.Alerts;
using System.Collections.Generic;
using System.Windows;
using Seldevel.Alerts;
using Seldevel.Controller;

namespace IxdaRex
{
   public class DeploymentScope : ToolboxSet
   {
      private DriveContext cloCtx;

      private readonly System.Windows.Input.ICommand cmdCancel;

      private readonly IList<AlertLogEntryModel> _logEntries = new List<AlertLogEntryModel>();

      public DeploymentScope(IAlertSystem alertSystem, IPingServer pingServer)
      {
         cmdCancel = new WindowInvoker(ReduceMethod);

         IEnumerable<AlertLogEntry> alertLogEntries = alertSystem.GetAlertLogEntries();

         // Cache keyed by session ID, so the ping server is queried at most once per session, even
         // when the lookup yields null.
         var collectors = new Dictionary<string, ICollector>();

         foreach (var item in alertLogEntries) {
            ICollector collector;
            if (collectors.ContainsKey(item.SessionID)) {
               collector = collectors[item.SessionID];
            }
            else {
               var collectorID = pingServer.GetCollectorIDBySessionID(item.SessionID);
               collector = pingServer.GetCollectorByID(collectorID);

               // If no collector is found, the session is loaded and the lookup is repeated with
               // the ID that LoadSession returns.
               if (collector == null) {
                  var loadedCollectorID = pingServer.LoadSession(item.SessionID);
                  collector = pingServer.GetCollectorByID(loadedCollectorID);
               }

               collectors.Add(item.SessionID, collector);
            }

            // Entries without a collector get an empty host name.
            var logEntry = new AlertLogEntryModel(item, collector?.TargetHost.FullDisplayName ?? string.Empty);

            _logEntries.Add(logEntry);
         }
      }

      public IEnumerable<AlertLogEntryModel> LogEntries => _logEntries;

      public DriveContext CloseContext
      {
         get => cloCtx;
         set => cloCtx = value;
      }

      public System.Windows.Input.ICommand CancelCommand => cmdCancel;


      private void ReduceMethod()
      {
         CloseContext.ReduceMethod();
      }

   }
}
