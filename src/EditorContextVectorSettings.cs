/*
 * Returns a bool array's length as UIntPtr; null throws NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class EditorContextVectorSettings {

        internal static UIntPtr SplitSymbol(bool[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
