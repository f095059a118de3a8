/*
 * Holds one shared static WPF AnimationClock reference, null until assigned.
 */
using System.Windows.Media.Animation;

namespace IxdaRex
{
    internal sealed class MenuItemSet
    {
        internal static AnimationClock nameID;
    }
}
