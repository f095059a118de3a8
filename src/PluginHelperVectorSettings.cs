/*
 * Keeps one assembly-wide static Jint script Engine instance, which stays null until assigned.
 */
namespace IxdaRex {
    using Jint;


    internal sealed class PluginHelperVectorSettings {
        
        internal static Engine wrapperCount;
    }
}
