/*
 * Hard-casts to Remotable, soft-casts to ActionDesigner, and resets awaiters for a
 * DeploymentInvoker task and a ClientSite array task. The resets leave the caller's awaiters tied
 * to no task.
 */
namespace IxdaRex
{
    internal sealed class PaneAttribute
    {
        internal static Remoting.Remotable ReduceMethod(object keywordsList)
        {
            // Any other type throws InvalidCastException.
            return (Remoting.Remotable)keywordsList;
        }
    }
    internal sealed class PaneEditorDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<DeploymentInvoker> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<DeploymentInvoker>);
        }
    }
    internal sealed class PaneEventArgs
    {
        internal static ActionDesigner ReduceMethod(object keywordsList)
        {
            // Null or any other type gives null.
            return keywordsList as ActionDesigner;
        }
    }
    internal sealed class PaneInfoDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<ClientSite[]> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<ClientSite[]>);
        }
    }
}
