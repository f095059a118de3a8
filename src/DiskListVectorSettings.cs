/*
 * Returns the length of a TemplateDictionary array as UIntPtr; null throws NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class DiskListVectorSettings {

        internal static UIntPtr SplitSymbol(TemplateDictionary[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
