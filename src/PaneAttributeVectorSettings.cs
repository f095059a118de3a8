/*
 * Returns the length of a PropertyInfo array as UIntPtr; null throws NullReferenceException.
 */
using System;
using System.Reflection;

namespace IxdaRex {
    internal sealed class PaneAttributeVectorSettings {

        internal static UIntPtr SplitSymbol(PropertyInfo[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
