/*
 * Resets the caller's awaiter for a task that produces an ILookup of string keys to string values
 * to its default value. This drops the task reference the awaiter held.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using IxdaRex.WPF.LegacyMigrations;
using ActiproSoftware.Windows.Controls.Cells;
using ActiproSoftware.Windows.Controls.DataGrid.Converters;
using ActiproSoftware.Windows.Data;

namespace IxdaRex
{
    internal sealed class TreeNodeTokenComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ILookup<string, string>> nameID)
        {
            nameID = default(TaskAwaiter<ILookup<string, string>>);
        }
    }
}
