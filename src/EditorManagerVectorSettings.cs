/*
 * Returns the length of a ConnectionSerializer.DriveSettings array as UIntPtr; a null array throws
 * NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class EditorManagerVectorSettings {

        internal static UIntPtr SplitSymbol(ConnectionSerializer.DriveSettings[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
