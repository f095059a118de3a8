/*
 * Keeps one static TaskCompletionSource for an EmulatorEditor; code awaiting its Task resumes once
 * a result is set.
 */
namespace IxdaRex {
    using OutlineService;
    using System.Threading.Tasks;


    internal sealed class SolutionProviderVectorSettings {
        
        internal static TaskCompletionSource<EmulatorEditor> wrapperCount;
    }
}
