/*
 * Clears the caller's nullable DatabaseLayout variable to null by reference.
 */
namespace IxdaRex {
    internal sealed class EditorList {

        internal static void SplitSymbol(ref DatabaseLayout? wrapperCount) {
            wrapperCount = default(DatabaseLayout?);
        }
    }
}
