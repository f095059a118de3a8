/*
 * Holds one shared static array of reflection FieldInfo entries, null until assigned.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class DomainTableComponentEventArgs
    {
        internal static FieldInfo[] nameID;
    }
}
