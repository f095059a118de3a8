/*
 * Holds one static SqliteDataReader, which is null until some code assigns a reader.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal sealed class ProjectManagerDeviceStream
    {
        internal static SqliteDataReader keywordsList;
    }
}
