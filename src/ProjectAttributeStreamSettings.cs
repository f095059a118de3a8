namespace IxdaRex
{
    internal sealed class ProjectAttributeStreamSettings
    {
        internal static IconHelper[] currentWrapper;
    }
}
