/*
 * Casts an object to SqliteException; other types throw InvalidCastException, null stays null.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex {
    internal sealed class EmulatorProviderVectorSettings {

        internal static SqliteException SplitSymbol(object wrapperCount) {
            return (SqliteException)wrapperCount;
        }
    }
}
