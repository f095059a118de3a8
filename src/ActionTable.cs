/*
 * Holds one static BitmapPalette that any code in the assembly can reach; it stays null until
 * something assigns it.
 */
using System.Windows.Media.Imaging;

namespace IxdaRex
{
    class ActionTable
    {
        internal static BitmapPalette keywordsList;
    }
}
