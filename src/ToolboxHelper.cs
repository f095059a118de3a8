/*
 * Holds one assembly-wide static ServerConnection slot, which starts at its type's default value.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ToolboxHelper
    {
        internal static ServerConnection keywordsList;
    }
}
