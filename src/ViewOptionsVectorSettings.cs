/*
 * Keeps one assembly-wide static array of ServerInvoker entries, which stays null until assigned.
 */
namespace IxdaRex {


    internal sealed class ViewOptionsVectorSettings {
        
        internal static ServerInvoker[] wrapperCount;
    }
}
