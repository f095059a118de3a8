/*
 * Allocates a JsonConverter array of the given length, with every slot null.
 */
namespace IxdaRex
{
    internal sealed class DeviceEventArgs
    {
        internal static Newtonsoft.Json.JsonConverter[] ClearTextFile(int currentWrapper) => new Newtonsoft.Json.JsonConverter[currentWrapper];
    }
}
