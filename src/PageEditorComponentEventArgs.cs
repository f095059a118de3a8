/*
 * Holds one shared static array of DeploymentSet values, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class PageEditorComponentEventArgs
    {
        internal static DeploymentSet[] nameID;
    }
}
