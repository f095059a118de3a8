using System.Runtime.CompilerServices;
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    sealed class ContextAttributeVectorSettings
    {
        /// <summary>
        /// Resets the MigrationResult awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<MigrationResult> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = default(TaskAwaiter<MigrationResult>);
        }
    }
}
