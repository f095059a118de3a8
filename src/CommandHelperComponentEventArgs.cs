/*
 * Returns the number of EncodingInfo entries in an array as nuint.
 */
using System.Text;

namespace IxdaRex
{
    internal sealed class CommandHelperComponentEventArgs
    {
        internal static nuint PublishIcon(EncodingInfo[] array)
        {
            return (nuint) array.Length;
        }
    }
}
