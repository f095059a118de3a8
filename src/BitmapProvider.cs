using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BitmapProvider
    {
        internal static CommandService ReduceMethod(object keywordsList)
        {
            // Returns null when the object is not a CommandService instead of throwing.
            return keywordsList as CommandService;
        }
    }
}
