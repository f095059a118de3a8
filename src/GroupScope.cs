/*
 * Casts an object to an Action taking CloseMessage; other delegate types throw
 * InvalidCastException.
 */
using System;
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex {
    internal sealed class GroupScope {

        internal static Action<CloseMessage> SplitSymbol(object wrapperCount) {
            return (Action<CloseMessage>)wrapperCount;
        }
    }
}
