/*
 * Read-only application context: operating-system and platform objects, about information, and
 * several strings such as the app-data folder path.
 */
using Seldevel.Common;

namespace IxdaRex
{
    public interface StubFactory
    {
        ProductOS ProductOS { get; }

        Plugin AboutInfo { get; }

        OptionsCollection PP2Platform { get; }

        string AppDataFolder { get; }

        string ReduceMethod { get; }

        string UncheckGroup { get; }

        string UpdateMemory { get; }
    }
}
