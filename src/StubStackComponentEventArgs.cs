/*
 * Holds one shared static NGraphics DrawingVisualImageCanvas reference, null until assigned.
 */
using NGraphics;

namespace IxdaRex
{
    internal sealed class StubStackComponentEventArgs
    {
        internal static DrawingVisualImageCanvas nameID;
    }
}
