/*
 * Returns the length of a UnicastIPAddressInformation array as UIntPtr; a null array throws
 * NullReferenceException.
 */
using System;
using System.Net.NetworkInformation;

namespace IxdaRex {
    internal sealed class NetworkSettingsVectorSettings {

        internal static UIntPtr SplitSymbol(UnicastIPAddressInformation[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
