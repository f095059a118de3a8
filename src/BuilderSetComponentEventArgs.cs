/*
 * Casts an object to SqliteException; a non-matching type throws InvalidCastException.
 */
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    internal sealed class BuilderSetComponentEventArgs
    {
        internal static SqliteException PublishIcon(object value)
        {
            return (SqliteException) value;
        }
    }
}
