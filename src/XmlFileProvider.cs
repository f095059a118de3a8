/*
 * Holds one internal static DeploymentManager slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class XmlFileProvider
    {
        internal static DeploymentManager keywordsList;
    }
}
