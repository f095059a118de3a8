/*
 * Resets a caller's awaiter for a task of a bool and string pair to its default value, writing
 * through the ref parameter to the caller's variable.
 */
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using Seldevel;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class EmulatorTreeDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<(bool, string)> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<(bool, string)>);
        }
    }
}
