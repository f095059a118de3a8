/*
 * Allocates a Newtonsoft JsonConverter array of the given length, all slots null.
 */
using Newtonsoft.Json;

namespace IxdaRex
{
    internal sealed class DriveResolver
    {
        internal static JsonConverter[] PublishIcon(int length)
        {
            return new JsonConverter[length];
        }
    }
}
