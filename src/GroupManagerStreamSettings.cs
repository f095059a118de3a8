/*
 * Resets the caller's List<HopRow> enumerator to its default value through the ref parameter.
 */
using System.Collections.Generic;
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class GroupManagerStreamSettings
    {
        internal static void ClearTextFile(ref List<HopRow>.Enumerator currentWrapper) => currentWrapper = default(System.Collections.Generic.List<IxdaRex.WPF.HopRow>.Enumerator);
    }
}
