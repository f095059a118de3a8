/*
 * Keeps one assembly-wide static AssistantFactory reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {


    internal sealed class ReferenceOptions {
        
        internal static AssistantFactory wrapperCount;
    }
}
