/*
 * Keeps one assembly-wide static enumerator over BatchUpdateMessage items; it starts null, and
 * once set, every reader shares its position.
 */
namespace IxdaRex {
    using MagHubShared.Messaging.Messages.SentinelMessages;
    using System.Collections.Generic;


    internal sealed class PartitionSetVectorSettings {
        
        internal static IEnumerator<BatchUpdateMessage> wrapperCount;
    }
}
