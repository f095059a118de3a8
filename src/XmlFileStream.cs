/*
 * Picks a LineAttribute value for a socket address family: InterNetwork (IPv4) gives userData,
 * InterNetworkV6 gives pathHandle, and every other family falls back to keywordsList.
 */
namespace IxdaRex
{
    using System.Net.Sockets;

    /// <summary>Maps an address family to its line attribute.</summary>
    public class XmlFileStream
    {
        public XmlFileStream()
        {
        }

        public static LineAttribute ReduceMethod(AddressFamily family)
        {
            switch (family)
            {
                case AddressFamily.InterNetwork:
                    return LineAttribute.userData;
                case AddressFamily.InterNetworkV6:
                    return LineAttribute.pathHandle;
                default:
                    return LineAttribute.keywordsList;
            }
        }
    }
}
