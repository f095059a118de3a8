/*
 * Holds one static WPF AnimationClock, which is null until some code assigns it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;

namespace IxdaRex
{
    internal sealed class RegistryStack
    {
        internal static AnimationClock keywordsList;
    }
}
