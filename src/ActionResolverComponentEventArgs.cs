/*
 * Returns the length of a TraceWindow array as nuint; a null array throws NullReferenceException.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class ActionResolverComponentEventArgs
    {
        internal static nuint PublishIcon(TraceWindow[] array)
        {
            return (nuint) array.Length;
        }
    }
}
