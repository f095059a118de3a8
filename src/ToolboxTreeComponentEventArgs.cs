/*
 * Holds one shared static ExceptionBundle reference, null until it is assigned.
 */
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    internal sealed class ToolboxTreeComponentEventArgs
    {
        internal static ExceptionBundle nameID;
    }
}
