/*
 * Casts an object to Remoting.RemoteError, imported under an alias, and throws when the object
 * does not match.
 */
using RemoteError = Remoting.RemoteError;

namespace IxdaRex
{
    internal sealed class ResourceTable
    {
        internal static RemoteError ReduceMethod(object keywordsList)
        {
            return (RemoteError)keywordsList;
        }
    }
}
