/*
 * Returns the length of an ISessionAlertConfig array as UIntPtr; a null array throws
 * NullReferenceException.
 */
using System;

namespace IxdaRex {
    internal sealed class DatabaseTokenVectorSettings {

        internal static UIntPtr SplitSymbol(Seldevel.Alerts.ISessionAlertConfig[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
