namespace IxdaRex
{
    internal sealed class XmlFileInfoStreamSettings
    {
        internal static DatabaseStack currentWrapper;
    }
}
