/*
 * Keeps one assembly-wide static array of untyped objects, which stays null until assigned.
 */
namespace IxdaRex {


    internal sealed class ResourceDesignerVectorSettings {
        
        internal static object[] wrapperCount;
    }
}
