/*
 * Keeps one assembly-wide static list of WPF GridLength values, which starts out null.
 */
namespace IxdaRex {
    using System.Collections.Generic;
    using System.Windows;


    internal sealed class TextFileType {
        
        internal static List<GridLength> wrapperCount;
    }
}
