/*
 * Holds one assembly-wide static OptionsTable slot, which starts at its type's default value.
 */
using System.Windows.Media.Animation;

namespace IxdaRex
{
    internal sealed class ReferenceScope
    {
        internal static OptionsTable keywordsList;
    }
}
