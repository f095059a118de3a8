/*
 * Allocates an array of Actipro's Ordering type with the requested length; negative lengths throw.
 */
using ActiproSoftware.Text.Utility;

namespace IxdaRex
{
    internal sealed class ClientCollectionDeviceStream
    {
        internal static Ordering[] ReduceMethod(int keywordsList)
        {
            return new Ordering[keywordsList];
        }
    }
}
