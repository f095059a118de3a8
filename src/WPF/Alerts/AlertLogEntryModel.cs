/*
 * Read-only view of an alert log entry for binding: it passes through the description, condition
 * state and timestamp and adds the host name given at construction.
 */
using System;
using Seldevel.Alerts;

namespace IxdaRex.WPF.Alerts
{
   public class AlertLogEntryModel
   {
      private readonly AlertLogEntry _entry;

      public AlertLogEntryModel(AlertLogEntry entry, string hostName)
      {
         _entry = entry;
         HostName = hostName;
      }

      public string Description => _entry.ActionDesc;

      public ConditionTriggeredState ConditionState => _entry.ConditionState;

      public DateTime Timestamp => _entry.Timestamp;

      public string HostName { get; }
   }
}
