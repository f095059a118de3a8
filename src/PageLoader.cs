/*
 * Holds one assembly-wide static SqliteConnection, which is null until some code assigns one.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal sealed class PageLoader
    {
        internal static SqliteConnection keywordsList;
    }
}
