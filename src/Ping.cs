/*
 * Returns type handles for ToolboxCollection and long, soft-casts to SummaryWindow, and hard-casts
 * to an Icon and the app's Settings class. Only the soft cast tolerates a mismatched object.
 */
namespace IxdaRex
{
    internal sealed class NodeService
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ToolboxCollection).TypeHandle;
        }
    }
    internal sealed class NodeStream
    {
        internal static IxdaRex.WPF.SummaryWindow ReduceMethod(object keywordsList)
        {
            return keywordsList as IxdaRex.WPF.SummaryWindow;
        }
    }
    internal sealed class NodeToken
    {
        internal static System.Drawing.Icon ReduceMethod(object keywordsList)
        {
            // A mismatched object throws InvalidCastException, and null passes through.
            return (System.Drawing.Icon)keywordsList;
        }
    }
    internal sealed class NodeTree
    {
        internal static IxdaRex.WPF.Properties.Settings ReduceMethod(object keywordsList)
        {
            return (IxdaRex.WPF.Properties.Settings)keywordsList;
        }
    }
    internal sealed class NodeType
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            // This is the same handle as typeof(System.Int64).
            return typeof(long).TypeHandle;
        }
    }
}
