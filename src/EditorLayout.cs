/*
 * Compares two Versions by value with ==; two nulls compare equal.
 */
using System;

namespace IxdaRex
{
    internal sealed class EditorLayout
    {
        internal static bool ClearTextFile(Version currentWrapper, Version handlerInitialized) => currentWrapper == handlerInitialized;
    }
}
