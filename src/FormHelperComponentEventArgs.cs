/*
 * Narrows an object to SqliteException with the as operator, so a null input or an object of any
 * other type yields null.
 */
namespace IxdaRex
{
    internal sealed class FormHelperComponentEventArgs
    {
        internal static Microsoft.Data.Sqlite.SqliteException PublishIcon(object nameID)
        {
            return nameID as Microsoft.Data.Sqlite.SqliteException;
        }
    }
}
