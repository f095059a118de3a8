/*
 * Resets the caller's List<ViewLayout> enumerator to its default value, which leaves it tied to no
 * list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ProjectSiteComponentEventArgs
    {
        internal static void PublishIcon(ref List<ViewLayout>.Enumerator nameID)
        {
            nameID = default(List<ViewLayout>.Enumerator);
        }
    }
}
