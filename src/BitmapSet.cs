using System;

namespace IxdaRex
{
    sealed class BitmapSet
    {
        /// <summary>
        /// True when the first time is earlier than or equal to the second; DateTime Kind is not
        /// taken into account.
        /// </summary>
        internal static bool SplitSymbol(DateTime wrapperCount, DateTime addressAvailable)
        {
            return wrapperCount <= addressAvailable;
        }
    }

}
