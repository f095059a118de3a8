/*
 * Asynchronous contract that produces PartitionInfo-derived settings from a StoreService,
 * extending StubType.
 */
using System.Threading.Tasks;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    public interface RegistryContext<TServerSettings> : StubType where TServerSettings : PartitionInfo {
        Task<TServerSettings> OrderSymbol(StoreService service);
    }
}
