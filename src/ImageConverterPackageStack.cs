/*
 * Returns how many Func<string> delegates the array holds, as nuint.
 */
using System;

namespace IxdaRex
{
    internal sealed class ImageConverterPackageStack
    {
        internal static nuint HideFile(Func<string>[] queryPosition) => (nuint)queryPosition.Length;
    }
}
