using System.ComponentModel;

namespace IxdaRex
{
    sealed class BookmarkHelper
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static PropertyChangedEventHandler SplitSymbol(object wrapperCount)
        {
            return (PropertyChangedEventHandler)wrapperCount;
        }
    }

}
