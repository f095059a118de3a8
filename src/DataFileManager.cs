/*
 * Converts untyped objects to OptionsStream, ConditionEventArgs and a docking ToolWindow, and
 * resets task awaiters to their default. PaneSettings uses a hard cast that throws on a mismatch,
 * while PartitionCollection and PartitionDictionary use soft casts that give null.
 */
namespace IxdaRex
{
    internal sealed class PaneSettings
    {
        internal static OptionsStream ReduceMethod(object keywordsList)
        {
            return (OptionsStream)keywordsList;
        }
    }
    internal sealed class PaneTokenDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ClientSentinelInfo> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ClientSentinelInfo>);
        }
    }
    internal sealed class PartitionCollection
    {
        internal static ConditionEventArgs ReduceMethod(object keywordsList)
        {
            return keywordsList as ConditionEventArgs;
        }
    }
    internal sealed class PartitionDesignerDeviceStream
    {
        /// <summary>
        /// This is the non-generic awaiter, used for tasks that produce no result.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter);
        }
    }
    internal sealed class PartitionDictionary
    {
        internal static ActiproSoftware.Windows.Controls.Docking.ToolWindow ReduceMethod(object keywordsList)
        {
            // A null argument also yields null.
            return keywordsList as ActiproSoftware.Windows.Controls.Docking.ToolWindow;
        }
    }
}
