/*
 * Views an object as Remotable, yielding null for null or other types.
 */
using Remoting;

namespace IxdaRex
{
    sealed class FileOptions
    {
        internal static Remotable ReduceMethod (object keywordsList)
        {
            return keywordsList as Remotable;
        }
    }
}
