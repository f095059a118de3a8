using System.Diagnostics;

namespace IxdaRex
{
    sealed class BuilderList
    {
        /// <summary>
        /// Allocates an array of null entries; a negative size throws.
        /// </summary>
        internal static StackTrace[] SplitSymbol(int wrapperCount)
        {
            return new StackTrace[wrapperCount];
        }
    }
}
