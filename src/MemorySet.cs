/*
 * Wraps an int in a Json.NET token through JToken's implicit conversion from int.
 */
namespace IxdaRex {
    internal sealed class MemorySet {

        internal static Newtonsoft.Json.Linq.JToken SplitSymbol(int wrapperCount) {
            return (Newtonsoft.Json.Linq.JToken)wrapperCount;
        }
    }
}
