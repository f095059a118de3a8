using IxdaRex.WPF.Alerts;
using System.Collections.Generic;
using System.Windows;
using Seldevel.Alerts;
using Seldevel.Controller;

namespace IxdaRex
{
   /// <summary>
   /// Snapshots the alert log once at construction, so later alerts do not appear.
   /// </summary>
   public class DeploymentScope : ToolboxSet
   {
      private DriveContext cloCtx;

      private readonly System.Windows.Input.ICommand cmdCancel;

      private readonly IList<AlertLogEntryModel> _logEntries = new List<AlertLogEntryModel>();

      public DeploymentScope(IAlertSystem keywordsList, IPingServer pathHandle)
      {
         cmdCancel = new WindowInvoker(ReduceMethod);

         IEnumerable<AlertLogEntry> alertLogEntries = keywordsList.GetAlertLogEntries();

         var userData = new Dictionary<string, ICollector>();

         // Collectors are cached per session ID, so each session is resolved, and loaded, at most
         // once.
         foreach (var item in alertLogEntries) {
            ICollector collector;
            if (userData.ContainsKey(item.SessionID)) {
               collector = userData[item.SessionID];
            }
            else {
               var versionLength = pathHandle.GetCollectorIDBySessionID(item.SessionID);
               collector = pathHandle.GetCollectorByID(versionLength);

               // No collector means the session is not loaded yet; loading it yields the ID to
               // look up again.
               if (collector == null) {
                  var databaseState = pathHandle.LoadSession(item.SessionID);
                  collector = pathHandle.GetCollectorByID(databaseState);
               }

               userData.Add(item.SessionID, collector);
            }

            // Entries keep the order in which the alert system returned them.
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


      /// <summary>
      /// CloseContext must be set before this runs; StubCollection's constructor does that.
      /// </summary>
      private void ReduceMethod()
      {
         CloseContext.ReduceMethod();
      }

   }
}
