/*
 * Holds one assembly-wide static SecurityIdentifier, which is null until some code assigns it.
 */
using Microsoft.Win32;

namespace IxdaRex
{
    internal sealed class Pane
    {
        internal static System.Security.Principal.SecurityIdentifier keywordsList;
    }
}
