/*
 * Returns the object as a WPF DependencyObject, or null otherwise.
 */
using System.Windows;

namespace IxdaRex {
    internal sealed class OutlineListVectorSettings {

        internal static DependencyObject SplitSymbol(object wrapperCount) => wrapperCount as DependencyObject;
    }
}
