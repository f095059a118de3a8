/*
 * Resets the caller's configured awaiter for an IHostStatDef[] task to its default value, which
 * drops its reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class FunctionStreamComponentEventArgs
    {
        internal static void PublishIcon(ref ConfiguredTaskAwaitable<IHostStatDef[]>.ConfiguredTaskAwaiter nameID)
        {
            nameID = default;
        }
    }
}
