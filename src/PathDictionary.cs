/*
 * Hard-casts an object to PacketInformation, throwing InvalidCastException on any other type.
 */
namespace IxdaRex
{
    internal sealed class PathDictionary
    {
        internal static Seldevel.PacketGenerator.PacketInformation ReduceMethod(object keywordsList)
        {
            return (Seldevel.PacketGenerator.PacketInformation)keywordsList;
        }
    }
}
