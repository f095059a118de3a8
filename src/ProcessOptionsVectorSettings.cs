/*
 * Keeps one assembly-wide static Json.NET JObject reference, which stays null until assigned.
 */
namespace IxdaRex {
    using Newtonsoft.Json.Linq;


    internal sealed class ProcessOptionsVectorSettings {
        
        internal static JObject wrapperCount;
    }
}
