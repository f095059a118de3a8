/*
 * Keeps one assembly-wide static OptionsProvider reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {


    internal sealed class SelectionSetVectorSettings {
        
        internal static OptionsProvider wrapperCount;
    }
}
