/*
 * Casts an object to a Json.NET JArray; other objects throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class EditorToken {

        internal static Newtonsoft.Json.Linq.JArray SplitSymbol(object wrapperCount) {
            return (Newtonsoft.Json.Linq.JArray)wrapperCount;
        }
    }
}
