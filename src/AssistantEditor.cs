/*
 * Returns the runtime type handle of ClrMD's ClrThread type.
 */
using Microsoft.Diagnostics.Runtime;

namespace IxdaRex
{
    internal sealed class AssistantEditor
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ClrThread).TypeHandle;
        }
    }
}
