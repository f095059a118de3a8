namespace IxdaRex
{
    internal sealed class XmlFileList
    {
        internal static AssemblyOptions currentWrapper;
    }
}
