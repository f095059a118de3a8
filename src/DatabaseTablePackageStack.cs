/*
 * Casts the object to ClientConverter; an object of another type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class DatabaseTablePackageStack
    {
        internal static ClientConverter HideFile(object queryPosition) => (ClientConverter)queryPosition;
    }
}
