/*
 * Hard-casts an object to DatabaseFactory, throwing on any other type.
 */
namespace IxdaRex
{
    internal sealed class NetworkResolverDeviceStream
    {
        internal static DatabaseFactory ReduceMethod(object keywordsList)
        {
            return (DatabaseFactory)keywordsList;
        }
    }
}
