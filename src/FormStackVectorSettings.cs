/*
 * Returns the length of a ComboBoxItem array as UIntPtr; a null array throws
 * NullReferenceException.
 */
using System;
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class FormStackVectorSettings {

        internal static UIntPtr SplitSymbol(ComboBoxItem[] wrapperCount) {
            return (UIntPtr)wrapperCount.Length;
        }
    }
}
