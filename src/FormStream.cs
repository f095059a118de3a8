/*
 * Supplies a single fixed alert log entry, timestamped one day before now in UTC with a
 * FailUnchanged state, along with a settable cancel command and close context; nothing is read
 * from an alert system.
 */
using IxdaRex.WPF.Alerts;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Seldevel.Alerts;

namespace IxdaRex
{
   public class FormStream : ToolboxSet
   {
      private ICommand cmdCancel;

      private DriveContext cloCtx;

      public FormStream()
      {
      }

      /// <summary>
      /// This command is settable and starts null, unlike DeploymentScope, which builds its own.
      /// </summary>
      public System.Windows.Input.ICommand CancelCommand {
         get => cmdCancel;
         set => cmdCancel = value;
      }

      public DriveContext CloseContext {
         get => cloCtx;
         set => cloCtx = value;
      }

      /// <summary>
      /// The getter builds a new array and model on every read, so each access gets a fresh
      /// timestamp.
      /// </summary>
      public IEnumerable<AlertLogEntryModel> LogEntries => new[] {
                                               new AlertLogEntryModel(
                                                   new AlertLogEntry {
                                                      ActionDesc = ImageStream.ReduceMethod(119737),
                                                      ConditionState = ConditionTriggeredState.FailUnchanged,
                                                      Timestamp = DateTime.UtcNow.AddDays(-1),
                                                      AlertActionType = ImageStream.ReduceMethod(119764)
                                                   },
                                                   ImageStream.ReduceMethod(119787))
                                            };
   }
}
