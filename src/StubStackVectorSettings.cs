/*
 * Keeps one assembly-wide static enumerator over TemplateVariableNode items; once set, every
 * reader shares its position.
 */
namespace IxdaRex {
    using System.Collections.Generic;


    internal sealed class StubStackVectorSettings {
        
        internal static IEnumerator<Seldevel.Alerts.Actions.SendEmail.TemplateVariableNode> wrapperCount;
    }
}
