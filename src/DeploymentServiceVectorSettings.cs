/*
 * Resets the caller's configured awaiter for an ICollector task to its default value, dropping
 * whatever awaiter the variable held.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex {
    internal sealed class DeploymentServiceVectorSettings {

        internal static void SplitSymbol(ref ConfiguredTaskAwaitable<ICollector>.ConfiguredTaskAwaiter wrapperCount) {
            wrapperCount = default(ConfiguredTaskAwaitable<ICollector>.ConfiguredTaskAwaiter);
        }
    }
}
