/*
 * Holds one shared static ControlHtmlElement reference, null until it is assigned.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    internal sealed class StoreCollectionComponentEventArgs
    {
        internal static ControlHtmlElement nameID;
    }
}
