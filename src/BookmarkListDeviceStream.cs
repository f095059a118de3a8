/*
 * Converts a TextSnapshotRange to TextRange through the explicit conversion between those Actipro
 * types.
 */
using ActiproSoftware.Text;

namespace IxdaRex
{
    internal sealed class BookmarkListDeviceStream
    {
        internal static TextRange ReduceMethod(TextSnapshotRange keywordsList)
        {
            return (TextRange)keywordsList;
        }
    }
}
