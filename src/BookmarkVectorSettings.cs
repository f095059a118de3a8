using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class BookmarkVectorSettings
    {
        /// <summary>
        /// A null or null-valued token gives null; a value that cannot be converted throws.
        /// </summary>
        internal static int? SplitSymbol(JToken wrapperCount)
        {
            return (int?)wrapperCount;
        }
    }

}
