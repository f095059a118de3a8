/*
 * Keeps one assembly-wide static ControlHtmlElement reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {


    internal sealed class StubResolverVectorSettings {
        
        internal static Seldevel.ScriptedDOMPage.ControlHtmlElement wrapperCount;
    }
}
