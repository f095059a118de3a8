namespace IxdaRex
{
    internal sealed class PathList
    {
        internal static ActivityProvider currentWrapper;
    }
}
