/*
 * Returns the object as a Storyboard, or null when it is another type.
 */
using System.Windows.Media.Animation;

namespace IxdaRex {
    internal sealed class DatabaseOptions {

        internal static Storyboard SplitSymbol(object wrapperCount) {
            return wrapperCount as Storyboard;
        }
    }
}
