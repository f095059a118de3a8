/*
 * Holds one shared static reflection PropertyInfo reference, null until assigned.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ProcessSiteComponentEventArgs
    {
        internal static PropertyInfo nameID;
    }
}
