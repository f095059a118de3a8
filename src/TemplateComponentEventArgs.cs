/*
 * Holds one shared static ICollectorSessionData reference, null until it is assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class TemplateComponentEventArgs
    {
        internal static ICollectorSessionData nameID;
    }
}
