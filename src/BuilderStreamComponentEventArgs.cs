/*
 * Holds one shared static array of IHostStatDef values, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class BuilderStreamComponentEventArgs
    {
        internal static Seldevel.Model.IHostStatDef[] nameID;
    }
}
