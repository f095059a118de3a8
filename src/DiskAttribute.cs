/*
 * Returns how many DirectoryInfo entries an array holds, as nuint.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class DiskAttribute
    {
        internal static nuint PublishIcon(DirectoryInfo[] array)
        {
            return (nuint) array.Length;
        }
    }
}
