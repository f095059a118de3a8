/*
 * Returns the length of an ICollectorSessionData array as UIntPtr; a null array throws
 * NullReferenceException.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex {
    internal sealed class PackageCollectionVectorSettings {

        internal static UIntPtr SplitSymbol(ICollectorSessionData[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
