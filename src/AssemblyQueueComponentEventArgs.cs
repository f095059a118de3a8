/*
 * Returns the object as FunctionLoader, or null when it is some other type.
 */
namespace IxdaRex
{
    internal sealed class AssemblyQueueComponentEventArgs
    {
        internal static FunctionLoader PublishIcon(object value)
        {
            return value as FunctionLoader;
        }
    }
}
