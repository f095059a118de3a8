namespace IxdaRex
{
    internal sealed class FunctionSet
    {
        internal static PcitureSite currentWrapper;
    }
}
