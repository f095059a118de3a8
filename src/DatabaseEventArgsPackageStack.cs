/*
 * Casts the object to SelectionResolver; an object of another type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class DatabaseEventArgsPackageStack
    {
        internal static SelectionResolver HideFile(object queryPosition) => (SelectionResolver)queryPosition;
    }
}
