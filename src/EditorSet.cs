/*
 * True when two Guids hold the same 128-bit value.
 */
using System;

namespace IxdaRex
{
    internal sealed class EditorSet
    {
        internal static bool ClearTextFile(Guid currentWrapper, Guid handlerInitialized) => currentWrapper == handlerInitialized;
    }
}
