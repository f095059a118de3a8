/*
 * Keeps one assembly-wide static read-only collection of FileCollection items, which starts out
 * null.
 */
namespace IxdaRex {
    using System.Collections.ObjectModel;


    internal sealed class ToolbarStreamVectorSettings {
        
        internal static ReadOnlyCollection<FileCollection> wrapperCount;
    }
}
