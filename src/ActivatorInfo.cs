using System.Collections.Generic;
using System.Windows.Input;
using IxdaRex.WPF.Alerts;
using Seldevel.Alerts;

namespace IxdaRex
{
    /// <summary>
    /// Sample view model exposing a cancel command, a close context and one fixed alert log entry,
    /// as used for design-time or preview data.
    /// </summary>
    public class ActivatorInfo : LineCollection
    {
        ICommand cancelCommand;
        FunctionDesigner closeContext;

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
            set
            {
                cancelCommand = value;
            }
        }

        public FunctionDesigner CloseContext
        {
            get
            {
                return closeContext;
            }
            set
            {
                closeContext = value;
            }
        }

        /// <summary>
        /// Each read builds a new array and a new entry, so the timestamp is always one day before
        /// the moment of the read, in UTC.
        /// </summary>
        public IEnumerable<AlertLogEntryModel> LogEntries => new[]
        {
            new AlertLogEntryModel(new AlertLogEntry
            {
                ActionDesc = MemoryTree.SplitSymbol(119737),
                ConditionState = ConditionTriggeredState.FailUnchanged,
                Timestamp = System.DateTime.UtcNow.AddDays(-1),
                AlertActionType = MemoryTree.SplitSymbol(119764),
            }, MemoryTree.SplitSymbol(119787))
        };
    }
}
