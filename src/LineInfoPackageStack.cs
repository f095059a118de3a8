/*
 * Resets the caller's List<Assistant> enumerator to default, detaching it from its list.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class LineInfoPackageStack
    {
        internal static void HideFile(ref List<Assistant>.Enumerator queryPosition) => queryPosition = default;
    }
}
