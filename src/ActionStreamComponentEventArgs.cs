/*
 * Returns how many ICollectorSessionData items an array holds, as nuint; a null array throws.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ActionStreamComponentEventArgs
    {
        internal static nuint PublishIcon(ICollectorSessionData[] array)
        {
            return (nuint) array.Length;
        }
    }
}
