/*
 * Holds one shared static SqliteDataReader reference, null until it is assigned.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal sealed class MemoryConverterComponentEventArgs
    {
        internal static SqliteDataReader nameID;
    }
}
