using System;

namespace IxdaRex {
    internal sealed class DialogConverter {
        /// <summary>Hidden string: an opaque token of its own for each number.</summary>
        internal static string DetachControl(int id) { return "d" + id.ToString(System.Globalization.CultureInfo.InvariantCulture); }


        /// <summary>
        /// A hard cast: the delegate type must match exactly, or InvalidCastException is thrown.
        /// </summary>
        internal static Action<DatabaseSite> SplitSymbol(object wrapperCount) {
            return (Action<DatabaseSite>)wrapperCount;
        }
    }
}
