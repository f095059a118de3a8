/*
 * Holds one shared IEnumerator over OutlineEditor items in a static field.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class ActivityComponentEventArgs
    {
        internal static IEnumerator<OutlineEditor> nameID;
    }
}
