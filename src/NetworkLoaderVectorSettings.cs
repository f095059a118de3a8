/*
 * Casts an object to DeploymentConverter; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class NetworkLoaderVectorSettings {

        internal static DeploymentConverter SplitSymbol(object wrapperCount) {
            return (DeploymentConverter)wrapperCount;
        }
    }
}
