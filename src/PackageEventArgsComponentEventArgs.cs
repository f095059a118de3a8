/*
 * Narrows an object to License with the as operator, so a null input or any other type yields
 * null.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class PackageEventArgsComponentEventArgs
    {
        internal static License PublishIcon(object nameID)
        {
            return nameID as License;
        }
    }
}
