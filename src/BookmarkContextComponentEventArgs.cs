/*
 * Returns the ISquad array's length as nuint; a null array throws NullReferenceException.
 */
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class BookmarkContextComponentEventArgs
    {
        internal static nuint PublishIcon(ISquad[] array)
        {
            return (nuint) array.Length;
        }
    }
}
