/*
 * Hard casts from object to VectorContext, a themed data grid, a string-and-int handler and
 * OutlineDictionary, plus a reset of a Zeroconf host awaiter. Each cast throws
 * InvalidCastException on an object of another type.
 */
namespace IxdaRex
{
    internal sealed class NodeInvokerDeviceStream
    {
        internal static VectorContext ReduceMethod(object keywordsList)
        {
            return (VectorContext)keywordsList;
        }
    }
    internal sealed class NodeLayoutDeviceStream
    {
        internal static ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid ReduceMethod(object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid)keywordsList;
        }
    }
    internal sealed class NodeListDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Zeroconf.IZeroconfHost> keywordsList)
        {
            // Afterwards the variable refers to no task, so it no longer keeps the awaited task
            // reachable.
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<Zeroconf.IZeroconfHost>);
        }
    }
    internal sealed class NodeLoader
    {
        internal static System.Action<string, int> ReduceMethod(object keywordsList)
        {
            // The delegate type must match exactly: a different delegate type with the same
            // signature still fails.
            return (System.Action<string, int>)keywordsList;
        }
    }
    internal sealed class NodeQueue
    {
        internal static OutlineDictionary ReduceMethod(object keywordsList)
        {
            return (OutlineDictionary)keywordsList;
        }
    }
}
