/*
 * Allocates a Seldevel.Common.SerializableSettings array of the given length, with each element at
 * its default; a negative length throws.
 */
namespace IxdaRex
{
    internal sealed class ServerTable
    {
        internal static Seldevel.Common.SerializableSettings[] ReduceMethod(int keywordsList)
        {
            return new Seldevel.Common.SerializableSettings[keywordsList];
        }
    }
}
