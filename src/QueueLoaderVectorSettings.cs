/*
 * Keeps one assembly-wide static enumerator over SessionModel items, which stays null until
 * assigned.
 */
namespace IxdaRex {
    using IxdaRex.WPF.SessionManagement;
    using System.Collections.Generic;


    internal sealed class QueueLoaderVectorSettings {
        
        internal static IEnumerator<SessionModel> wrapperCount;
    }
}
