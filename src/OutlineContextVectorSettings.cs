/*
 * Returns the length of a MethodLayout.DataGridDeviceRow array as UIntPtr; null throws
 * NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class OutlineContextVectorSettings {

        internal static UIntPtr SplitSymbol(MethodLayout.DataGridDeviceRow[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
