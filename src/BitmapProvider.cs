using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BitmapProvider
    {
        internal static PacketGeneratorSettings ReduceMethod(object keywordsList)
        {
            // Returns null when the object is not a PacketGeneratorSettings instead of throwing.
            return keywordsList as PacketGeneratorSettings;
        }
    }
}
