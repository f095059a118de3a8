/*
 * Sets the referenced nullable LicenseStatusMode to null, so afterwards HasValue is false and
 * reading Value would throw.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class StreamTable
    {
        internal static void ReduceMethod(ref LicenseStatusMode? keywordsList)
        {
            keywordsList = default(LicenseStatusMode?);
        }
    }
}
