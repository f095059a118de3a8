/*
 * Casts an object to an Action taking ICollectorStatusEventArgs and AspectToken; other delegate
 * types throw InvalidCastException.
 */
using System;
using Seldevel.Controller;

namespace IxdaRex {
    internal sealed class DockingPane {

        internal static Action<ICollectorStatusEventArgs, AspectToken> SplitSymbol(object wrapperCount) {
            return (Action<ICollectorStatusEventArgs, AspectToken>)wrapperCount;
        }
    }
}
