namespace IxdaRex
{
    class ToolboxInvokerDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<PackageSite> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<PackageSite>();
        }
    }
}
