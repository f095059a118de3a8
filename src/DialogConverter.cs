using System;

namespace IxdaRex {
    internal sealed class DialogConverter {

        /// <summary>
        /// A hard cast: the delegate type must match exactly, or InvalidCastException is thrown.
        /// </summary>
        internal static Action<DatabaseSite> SplitSymbol(object wrapperCount) {
            return (Action<DatabaseSite>)wrapperCount;
        }
    }
}
