/*
 * Holds one shared task that yields an ILookup from string keys to string values.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class BookmarkDesignerComponentEventArgs
    {
        internal static Task<System.Linq.ILookup<string, string>> nameID;
    }
}
