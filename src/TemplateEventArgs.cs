/*
 * Holds one static StackTrace array, which is null until some code assigns it.
 */
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class TemplateEventArgs
    {
        internal static StackTrace[] keywordsList;
    }
}
