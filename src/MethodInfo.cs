namespace IxdaRex
{
    internal sealed class MethodInfo
    {
        internal static WPF.TraceWindow currentWrapper;
    }
}
