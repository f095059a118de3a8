/*
 * Reports whether the first decimal is at least the second, so 2.50 and 2.5 compare equal and give
 * true.
 */
using System.Security.Cryptography.X509Certificates;
using Seldevel.Common;

namespace IxdaRex
{
    sealed class ImageLoader
    {
        internal static bool ReduceMethod (decimal keywordsList, decimal pathHandle)
        {
            return keywordsList >= pathHandle;
        }
    }
}
