namespace IxdaRex
{
    internal sealed class ImageTreeStreamSettings
    {
        internal static EmulatorConverter currentWrapper;
    }
}
