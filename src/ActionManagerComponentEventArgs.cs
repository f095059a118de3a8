/*
 * Overwrites the caller's List<ICollector> enumerator, passed by ref, with its default value,
 * leaving it tied to no list.
 */
using System.Collections.Generic;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ActionManagerComponentEventArgs
    {
        internal static void PublishIcon(ref List<ICollector>.Enumerator enumerator)
        {
            enumerator = default(List<ICollector>.Enumerator);
        }
    }
}
