/*
 * Returns the length of a FieldInfo array as UIntPtr; null throws NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class MenuInfoVectorSettings {

        internal static UIntPtr SplitSymbol(System.Reflection.FieldInfo[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
