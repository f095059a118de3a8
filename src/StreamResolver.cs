/*
 * Holds one static SqliteTransaction, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class StreamResolver
    {
        internal static Microsoft.Data.Sqlite.SqliteTransaction keywordsList;
    }
}
