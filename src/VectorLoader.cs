/*
 * Holds one assembly-wide static LineLayout slot, which starts at its type's default value.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class VectorLoader
    {
        internal static LineLayout keywordsList;
    }
}
